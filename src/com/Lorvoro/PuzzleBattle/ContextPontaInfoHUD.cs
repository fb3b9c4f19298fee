/*
 * Backs the HUD that shows the player's linked Ponta ID and point balance and lets them unlink it.
 * The constructor loads the atlas and two fonts from asset bundles and fills the bindable
 * properties from PlayerPrefs and the cached player data; each public value wraps an EZData
 * Property that the view binds to. Unlinking runs in order: RemovePontaClick opens an OK/Cancel
 * box, its OK callback DefineRemovePonta calls the delete API, and APISucces clears the stored ID
 * and swaps this HUD for the login HUD. _LastUI, written by the view's SetViewData, is what
 * CloseClick restores as the current UI.
 */
using UnityEngine;
using EZData;
using thinkingLIB;

namespace com.Lorvoro.PuzzleBattle
{
    public class ContextPontaInfoHUD : Context
    {
        /// <summary>
        /// UI to make current again when this HUD closes; it keeps the enum's default until the
        /// view receives a "LastUI" command.
        /// </summary>
        public EnumUI _LastUI;
        private ViewPontaInfoHUD View;

        public ContextPontaInfoHUD(ViewPontaInfoHUD view)
        {
            View = view;
            HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "PontaHUDAtlas", typeof (UIAtlas)) as UIAtlas;
            HUDFont = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_font", "PontaFont32",  typeof (UIFont)) as UIFont;
            HUDFontNumber = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_font", "PontaFontNumber120", typeof (UIFont)) as UIFont;

            // Reads the locally stored ID rather than a server value; PlayerPrefs returns its
            // default when the key is absent.
            PontaId = PlayerPrefs.GetString(PlayerPrefsMethod.USER_PONTA_ID);

            // N0 adds group separators and drops decimals, then a P suffix follows: 12345 becomes
            // "12,345P" under a culture that groups with commas.
            PontaPoint = string.Format("{0:N0}P", DatabaseManager.playerData.user_ponta);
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

        private readonly Property<string> _privatePontaIdProperty = new Property<string>();

        public Property<string> PontaIdProperty
        {
            get { return (_privatePontaIdProperty); }
        }

        public string PontaId
        {
            get { return (PontaIdProperty.GetValue()); }
            set { PontaIdProperty.SetValue(value); }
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


        public void CloseClick()
        {
            Debug.Log("CloseClick");
            // Both guards must pass: no message box may be open and this HUD must be the current
            // UI, so a tap behind an open dialog or after focus moved elsewhere is ignored.
            if (!MsgManager.Instance.NotMsgBox)
            {
                return;
            }

            if (UIManager.Instance._NowUseUI != EnumUI.PontaInfoHUD)
            {
                return;
            }

            UIManager.Instance.DestroyUI(EnumUI.PontaInfoHUD);
            // Hands focus back to the UI recorded in _LastUI; without it _NowUseUI would still
            // name the destroyed HUD.
            UIManager.Instance._NowUseUI = _LastUI;
        }

        public void RemovePontaClick()
        {
            Debug.Log("CloseClick");
            MsgBoxData data = new MsgBoxData();
            data.Text = DataTableManager.GetString(5062);
            data.Type = (int)MsgBoxData.TYPE.OKCANCEL;
            // DefineRemovePonta runs only through this callback, so the delete request waits on
            // the player's confirmation.
            data.ButtonDefine = DefineRemovePonta;
            MsgManager.Instance.ShowMsgBox(data);
        }

        private void DefineRemovePonta()
        {
            Debug.Log("DefineRemovePonta");
            // Sends the stored user ID and auth key, with APISucces as the success callback.
            APIManager.Instance.Call(APIMethod.DEL_USER_PONTA_ID, APISucces,
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY));
        }

        private void APISucces(JSONObject data)
        {
            // Clears the local ID so a later ContextPontaInfoHUD constructor no longer reads the
            // unlinked value.
            PlayerPrefs.DeleteKey(PlayerPrefsMethod.USER_PONTA_ID);
            UIManager.Instance.DestroyUI(EnumUI.PontaInfoHUD);
            // Opens the login HUD with MenuHUD as its LastUI, so closing it returns focus to the
            // menu rather than to this destroyed HUD.
            UIManager.Instance.ShowUI(EnumUI.PontaLoginHUD, false, "LastUI", EnumUI.MenuHUD);
        }
    }
}
