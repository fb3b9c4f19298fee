using UnityEngine;
using System;
using System.Collections.Generic;

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// Opens and closes the HUDs of the main scene, one live view per EnumUI. Each view comes from
    /// the prefab Resources/Prefabs/MainScene/{EnumUI name} and is parented under this object, as
    /// MsgManager parents its dialogs. The views named in ExcludeUI are resident: they are made at
    /// start and outlive every screen change.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        public static UIManager Instance = null;

        /// <summary>
        /// The UI that owns the input: the last one shown, or the screen again after a popup is
        /// destroyed. Close handlers compare themselves with it.
        /// </summary>
        public EnumUI _NowUseUI = EnumUI.None;

        /// <summary>
        /// The screen under the popups: the one the next screen change destroys, and the one that
        /// gets the input back when a popup closes.
        /// </summary>
        public EnumUI _DestroyUI = EnumUI.None;

        private Dictionary<EnumUI, ViewBase> Views = new Dictionary<EnumUI, ViewBase>();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Makes the resident views first, since every screen sets the cash panel in its Awake.
        /// The battle sets GoToUI before it comes back here; the party screen lists its pets only
        /// on "UPDATE", which every other opener of it sends too.
        /// </summary>
        void Start()
        {
            foreach (ExcludeUI ui in Enum.GetValues(typeof(ExcludeUI)))
            {
                Views.Add((EnumUI)ui, CreateUI((EnumUI)ui));
            }

            EnumUI goToUI = GameOperator.Instance.GoToUI;
            if (goToUI == EnumUI.PartyHUD)
            {
                ShowUI(goToUI, true, "UPDATE");
            }
            else if (goToUI != EnumUI.None)
            {
                ShowUI(goToUI, true);
            }
            else
            {
                ShowUI(EnumUI.PrimaryHUD, true);
            }
        }

        /// <summary>
        /// With isScreen true the view replaces the screen and every popup; with false it opens as
        /// a popup over them. A view already open is kept and only gets the input and the data.
        /// The data goes to the view's SetViewData only when some is given.
        /// </summary>
        public void ShowUI(EnumUI ui, bool isScreen, params object[] data)
        {
            ViewBase view;
            if (isScreen)
            {
                // Destroyed at once, so the old screen's OnDestroy resets the cash panel before
                // the new screen's Awake sets it.
                foreach (EnumUI key in new List<EnumUI>(Views.Keys))
                {
                    if (key != ui && !Enum.IsDefined(typeof(ExcludeUI), (int)key))
                    {
                        view = Views[key];
                        Views.Remove(key);
                        DestroyImmediate(view.gameObject);
                    }
                }
                _DestroyUI = ui;
            }
            else if (Views.TryGetValue(_NowUseUI, out view))
            {
                view.OnActive(false);
            }

            if (!Views.TryGetValue(ui, out view))
            {
                view = CreateUI(ui);
                Views.Add(ui, view);
            }
            _NowUseUI = ui;

            if (data.Length > 0)
            {
                view.SetViewData(data);
            }
        }

        /// <summary>
        /// Passes the data on to the view; a UI that is not open ignores it.
        /// </summary>
        public void SetViewData(EnumUI ui, params object[] data)
        {
            ViewBase view;
            if (Views.TryGetValue(ui, out view) && view != null)
            {
                view.SetViewData(data);
            }
        }

        /// <summary>
        /// Closes the view and hands the input back to the screen. Popups over popups are not
        /// stacked: a popup that opened another one takes the input back itself.
        /// </summary>
        public void DestroyUI(EnumUI ui)
        {
            ViewBase view;
            if (Views.TryGetValue(ui, out view))
            {
                Views.Remove(ui);
                Destroy(view.gameObject);
            }

            _NowUseUI = _DestroyUI;
            if (Views.TryGetValue(_DestroyUI, out view))
            {
                view.OnActive(true);
            }
        }

        private ViewBase CreateUI(EnumUI ui)
        {
            ViewBase prefabResource = (ViewBase)Resources.Load("Prefabs/MainScene/" + ui.ToString(), typeof(ViewBase));
            ViewBase toView = UnityEngine.Object.Instantiate(prefabResource) as ViewBase;
            toView.transform.parent = this.transform;
            toView.transform.localPosition = Vector3.zero;
            toView.transform.localScale = Vector3.one;
            return toView;
        }
    }
}
