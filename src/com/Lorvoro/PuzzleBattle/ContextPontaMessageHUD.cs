/*
 * Backs a Ponta message popup showing a point figure with confirm and close buttons whose actions
 * come from the caller. The constructor loads the atlas and fonts and preformats the added-points
 * value; the view's SetViewData may then overwrite that text and subscribes the caller's handlers
 * to the two events. Each click raises its event, if anything is subscribed, and then tells the
 * view to destroy itself, so the popup closes after either button.
 */
using UnityEngine;
using EZData;
using thinkingLIB;

namespace com.Lorvoro.PuzzleBattle
{
    public class ContextPontaMessageHUD : Context
    {
        public ViewPontaMessageHUD View;

        public ContextPontaMessageHUD(ViewPontaMessageHUD view)
        {
            View = view;
            HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "PontaHUDAtlas",  typeof (UIAtlas)) as UIAtlas;
            HUDFont = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_font", "PontaFont32",  typeof (UIFont)) as UIFont;
            HUDFontNumber = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_font", "PontaFontNumber120", typeof (UIFont)) as UIFont;
            // Initial text only: N0 groups thousands and drops decimals, so 1500 shows as "1,500P"
            // with comma grouping; SetViewData replaces it with the caller's text.
            PontaPoint = string.Format("{0:N0}P", DatabaseManager.playerData.user_add_ponta);
        }

        private readonly Property<UIAtlas> _privateHUDAtlasProperty = new Property<UIAtlas>();

        public Property<UIAtlas> HUDAtlasProperty
        {
            get { return (_privateHUDAtlasProperty); }
        }

        public UIAtlas HUDAtlas
        {
            get { return (HUDAtlasProperty.GetValue()); }
            set { HUDAtlasProperty.SetValue(value); }
        }


        private readonly Property<UIFont> _privateHUDFontProperty = new Property<UIFont>();

        public Property<UIFont> HUDFontProperty
        {
            get { return (_privateHUDFontProperty); }
        }

        public UIFont HUDFont
        {
            get { return (HUDFontProperty.GetValue()); }
            set { HUDFontProperty.SetValue(value); }
        }

        private readonly Property<UIFont> _privateHUDFontNumberProperty = new Property<UIFont>();

        public Property<UIFont> HUDFontNumberProperty
        {
            get { return (_privateHUDFontNumberProperty); }
        }

        public UIFont HUDFontNumber
        {
            get { return (HUDFontNumberProperty.GetValue()); }
            set { HUDFontNumberProperty.SetValue(value); }
        }

        private readonly Property<string> _privatePontaPointProperty = new Property<string>();

        public Property<string> PontaPointProperty
        {
            get { return (_privatePontaPointProperty); }
        }

        public string PontaPoint
        {
            get { return (PontaPointProperty.GetValue()); }
            set { PontaPointProperty.SetValue(value); }
        }

        /// <summary>
        /// Filled from PontaMsgData by the view; each SetViewData call adds handlers rather than
        /// replacing them.
        /// </summary>
        public event System.Action _DefineClick;
        public event System.Action _CloseClick;

        public void CloseClick()
        {
            Debug.Log("CloseClick");
            // The null check covers a popup opened without handlers, since invoking a null event
            // throws.
            if (_CloseClick != null)
            {
                _CloseClick();
            }

            // Runs after the handler, so the caller's action fires before the popup is torn down
            // and MsgManager is notified.
            View.Destroy();
        }

        public void DefineClick()
        {
            Debug.Log("DefineClick");
            if (_DefineClick != null)
            {
                _DefineClick();
            }

            // Same teardown as CloseClick, reached after the confirm handler instead.
            View.Destroy();
        }
    }
}
