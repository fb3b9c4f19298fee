/*
 * Sets up the stage map screen. Awake logs the screen view, binds the draggable camera and
 * viewport to the scene's UI Root and Main Camera, creates the context, and tells the cash panel
 * which counters to show and which layer to use. Start asks the context for the mission list and
 * restores the map camera offset saved in PlayerPrefs. OnDestroy writes that offset back, hides
 * the Ponta counter and returns the cash panel to the UI layer. FixedUpdate keeps the lucky-time
 * text current. The stage-open flow starts in OpenNewStage, which sets the animator trigger, and
 * finishes with the StageOpenFinish key handled in SetViewData.
 */
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

namespace com.Lorvoro.PuzzleBattle
{
    public class ViewStageMapHUD : ViewBase
    {
        public ContextStageMapHUD Context;
        
        public UIViewport Viewport;

        public UIDraggableCamera DraggableCamera;

        public Transform ViewCamera;

        public GameObject MapEffect;

        public UIButton RouletteButton;

        public Transform RouletteText;

        public UIWidget RouletteWidget;
        
        public Animator StageOpen;
        public Transform StagePoint;
        

        public ViewStageMapHUD()
        {
        }

        void Awake()
        {
            GameOperator.GAv3.LogScreen("map");
            Debug.Log("GA Screen:map");

            if (DraggableCamera != null)
            {
                // GameObject.Find looks objects up by name, so the scene needs an object named UI
                // Root that carries a UIRoot. Drag bounds are then measured against that root.
                UIRoot root = GameObject.Find("UI Root").GetComponent<UIRoot>();
                DraggableCamera.rootForBounds = root.transform;
                DraggableCamera.enabled = true;
            }

            if (Viewport != null)
            {
                // The viewport is enabled only when the object named Main Camera has a camera
                // component.
                Camera cam = GameObject.Find("Main Camera").camera;
                if (cam != null)
                {
                    Viewport.sourceCamera = cam;
                    Viewport.enabled = true;
                }
            }

            Context = new ContextStageMapHUD(this);
            SetContext(Context);

            // Each call sends a key and value to the cash panel. Here all four counters are shown
            // and the panel moves to the TransparentFX layer. OnDestroy hides only the Ponta
            // counter again and restores the UI layer.
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewEnergy", true });
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewCoin", true });
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewDiamond", true });
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewPonta", true });
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "SetLayer", LayerSetting.TransparentFX });
        }

        void Start()
        {
            if (Context != null) 
            {
                Context.GetMissionList();
            }
            if (ViewCamera != null)
            {
                // PlayerPrefs.GetFloat returns 0 for a missing key, so the first visit starts the
                // camera at (0, 0).
                float x = PlayerPrefs.GetFloat(PlayerPrefsMethod.STAGE_OFFSET_X);
                float y = PlayerPrefs.GetFloat(PlayerPrefsMethod.STAGE_OFFSET_Y);
                // Converting the Vector2 to the Vector3 localPosition sets the camera's local z to
                // 0.
                ViewCamera.localPosition = new Vector2(x, y);
            }
            MapEffect.SetActive(true);
        }

        void FixedUpdate()
        {
            if (Context != null)
            {
                // ViewLuckyTime is recomputed only while OldMainType is positive; otherwise it
                // keeps its last value. The text below still updates on every fixed step.
                if(Context.OldMainType > 0)
                {
                    Context.ViewLuckyTime = DatabaseManager.playerData.user_luckytime.TotalSeconds > 0 ? true : false;
                }
                // Shows minutes and zero-padded seconds, so 3 minutes 7 seconds gives 3:07.
                // Minutes is the TimeSpan's minutes component, not its total minutes.
                Context.LuckyTime = string.Format("{0}:{1:00}", DatabaseManager.playerData.user_luckytime.Minutes, DatabaseManager.playerData.user_luckytime.Seconds);
            }
        }

        public override void SetViewData(object[] _data)
        {
            Debug.Log("SetViewData");

            // The first element selects the action. Only StageOpenFinish is handled, and any other
            // key is ignored.
            string key = _data[0].ToString();

            if (Context != null)
            {
                switch (key)
                {
                    case "StageOpenFinish":
                        if(Context.NewStageMapItem != null)
                        {
                            // Reveals the newly opened point as the last point, undoing the IsView
                            // = false that OpenNewStage set.
                            Context.NewStageMapItem.DisplayPointNumber = true;
                            Context.NewStageMapItem.IsLastPoint = true;
                            Context.NewStageMapItem.IsView = true;
                        }

                        if (Context.NewStageMapItem != null)
                        {
                            Pet data = DatabaseManager.playerData.GetPartyLeader();

                            // Builds the player's marker from the party leader's pet texture and
                            // the stored user ID, then puts it at the front of the new point's
                            // member list.
                            StageMemberItem member = new StageMemberItem();
                            member.HUDAtlas = Context.HUDAtlas;
                            member.ID = int.Parse(PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID));
                            member.PetTextureName = data.PetTextureName;
                            member.PetFrame = "ui_map_player_a";
                            member.PetFrameBG = "ui_map_player_b";
                            Context.NewStageMapItem.MemberList.Insert(0, member);
                        }
                        // Promotes the pending mission ID to the current one and saves it, so
                        // later reads of NOW_COMPLETE_MISSION_ID see the opened stage.
                        Context.NowCompleteMissionID = Context.NextCompleteMissionID;
                        PlayerPrefs.SetInt(PlayerPrefsMethod.NOW_COMPLETE_MISSION_ID, Context.NowCompleteMissionID);

                        if (RouletteButton != null)
                        {
                            // The roulette button appears only once the opening sequence has
                            // finished.
                            NGUITools.SetActive(RouletteButton.gameObject, true);
                        }

                        break;
                }
            }
        }


        public override void OnActive(bool isActive)
        {
            Debug.Log("OnActive:" + isActive);
        }

        void OnDestroy()
        {
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "ViewPonta", false });
            if (ViewCamera != null)
            {
                PlayerPrefs.SetFloat(PlayerPrefsMethod.STAGE_OFFSET_X, ViewCamera.localPosition.x);
                PlayerPrefs.SetFloat(PlayerPrefsMethod.STAGE_OFFSET_Y, ViewCamera.localPosition.y);
            }
            UIManager.Instance.SetViewData(EnumUI.CashPanelHUD, new object[] { "SetLayer", LayerSetting.UI });
        }

        /// <summary>
        /// With Conditional("DEBUG"), calls to this method are compiled out unless DEBUG is defined
        /// where the call is made. Unlike OpenNewStage, it always uses the normal texture and
        /// leaves the context's texture names unchanged.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void TestOpenNewStage()
        {
            if (Context != null)
            {
                if (StagePoint != null)
                {
                    if (Context.NewStageMapItem != null)
                    {
                        Context.NewStageMapItem.IsLastPoint = true;
                        Context.NewStageMapItem.IsView = false;
                        Context.NewStageMapItem.PointTextureName = "map_normal";
                        StagePoint.localPosition = Context.NewStageMapItem.position;
                    }
                }
                if (StageOpen != null)
                {
                    StageOpen.SetTrigger("StageOpen");
                    
                }
            }
        }

        /// <summary>
        /// Prepares the new point for the opening animation. It hides the point, picks textures by
        /// PointType (1 selects the normal ones and any other value the boss ones), records the
        /// point's ID, and moves StagePoint to its position.
        /// </summary>
        public void OpenNewStage()
        {
            if (Context != null)
            {
                if (StagePoint != null)
                {
                    if (Context.NewStageMapItem != null)
                    {
                        Context.NewStageMapItem.IsView = false;
                        Context.NewStageMapItem.PointTextureName = Context.NewStageMapItem.PointType == 1 ? "map_normal" : "map_boss";
                        Context.OpenStageNumber = Context.NewStageMapItem.ID;
                        Context.DisableTextureName = Context.NewStageMapItem.PointType == 1 ? "map_disable" : "map_disable_boss";
                        Context.NormalTextureName = Context.NewStageMapItem.PointType == 1 ? "map_normal" : "map_boss";
                        StagePoint.localPosition = Context.NewStageMapItem.position;
                    }
                }
                // The trigger is set whenever the animator exists, whether or not StagePoint was
                // moved above.
                if (StageOpen != null)
                {
                    StageOpen.SetTrigger("StageOpen");

                }
            }
        }
    }
}
