/*
 * Backs the HUD where the player types a Ponta ID to link it. The constructor loads the atlas and
 * font from asset bundles into bindable properties. OnPontaLoginClick reads the text from the
 * view's input field, checks it locally with VerifyPontaId, and either raises the error flag or
 * calls the set-ID API, whose success handler replaces this HUD with the info HUD. CloseClick
 * restores _LastUI, which the view fills from a "LastUI" command.
 */
using UnityEngine;
using EZData;
using thinkingLIB;

namespace com.Lorvoro.PuzzleBattle
{
    public class ContextPontaLoginHUD : Context
    {
        public EnumUI _LastUI;
        private ViewPontaLoginHUD View;

        public ContextPontaLoginHUD(ViewPontaLoginHUD view)
        {
            View = view;
            HUDAtlas = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_atlas", "PontaHUDAtlas",typeof (UIAtlas)) as UIAtlas;
            HUDFont = AssetBundleManager.Instance.GetAssetBundleMainAsset("ui_font", "PontaFont32",typeof (UIFont)) as UIFont;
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

        /// <summary>
        /// Bound error indicator, starting false; OnPontaLoginClick sets it when the entered ID
        /// fails the local check.
        /// </summary>
        private readonly Property<bool> _privateerrorProperty = new Property<bool>(false);

        public Property<bool> errorProperty
        {
            get { return (_privateerrorProperty); }
        }

        public bool error
        {
            get { return (errorProperty.GetValue()); }
            set { errorProperty.SetValue(value); }
        }

        public void CloseClick()
        {
            Debug.Log("CloseClick");
            if (!MsgManager.Instance.NotMsgBox)
            {
                return;
            }

            if (UIManager.Instance._NowUseUI != EnumUI.PontaLoginHUD)
            {
                return;
            }

            UIManager.Instance.DestroyUI(EnumUI.PontaLoginHUD);
            UIManager.Instance._NowUseUI = _LastUI;
        }

        public void OnPontaLoginClick()
        {
            Debug.Log("OnPontaLoginClick");

            string id = null;
            // A missing input field leaves id null, which VerifyPontaId rejects.
            if (View._UiInput != null)
            {
                id = View._UiInput.value;
            }

            if (!VerifyPontaId(id))
            {
                error = true;
                return;
            }

            // Only IDs that pass the local check reach the server.
            APIManager.Instance.Call(APIMethod.SET_USER_PONTA_ID, APISucces,
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID), PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
                id);
        }

        private void APISucces(JSONObject data)
        {
            UIManager.Instance.DestroyUI(EnumUI.PontaLoginHUD);
            // Opens the info HUD with MenuHUD as its return target, the same hand-off the info HUD
            // makes when unlinking.
            UIManager.Instance.ShowUI(EnumUI.PontaInfoHUD, false, "LastUI", EnumUI.MenuHUD);
        }

        private bool VerifyPontaId(string PontaId)
        {
            // At least 15 characters: 14 or more body digits plus one check digit.
            if (string.IsNullOrEmpty(PontaId) || PontaId.Length < 15)
            {
                return false;
            }

            int Check;
            ulong Body;
            // The last character must parse as an int and the rest as a ulong, so letters, or a
            // body above ulong's maximum of about 1.8×10^19, fail.
            if (!int.TryParse(PontaId.Substring(PontaId.Length - 1), out Check) ||
                !ulong.TryParse(PontaId.Remove(PontaId.Length - 1), out Body))
            {
                return false;
            }

            // The check digit must equal the body modulo 7, so only 0 to 6 can pass: for
            // "700000000000000" the body 70000000000000 leaves remainder 0, matching the final 0.
            return (int)(Body % 7) == Check ? true : false;
        }
    }
}
