//ClickBattleUI.cs
using System;
using SmoothMoves;
using UnityEngine;

/// <summary>
/// Runs the battle screen's UI layer. It passes pause, skill-icon, combo and result events between
/// the HUD manager, the skill icons and the cube controller, and it runs an auto-play button with a
/// limited number of uses and a radial cooldown. PreBattleStart must run first, because it finds
/// the HUD manager, links the cameras and subscribes the handlers. BattleStart then lifts the event
/// mask, and BattleEnd turns auto-play off and unsubscribes. Pause clicks, resume clicks and the
/// fever pause calls all flip one shared IsPause flag. The event mask object is switched on around
/// pre-battle, pause, fever and continuous auto-play.
/// </summary>
public class ClickBattleUI : MonoBehaviour
{
	public TweenPosition _tweenPos;
	private UI_Battle_Function _uiBattleFunction;
	public UI_Settle_Function _uiSettle_Function;
	private bool _battleEnd;
	/// <summary>
	/// Pause toggles IsPause only when this event has a subscriber, so with no listener a pause
	/// click changes nothing.
	/// </summary>
	public event Action<bool> OnPauseClick;
	public event Action<AttackInfo> FeverComboCountUpdate;
	public event Action OnShowBattleResult;
	public event Action<BattleSkillIcon> OnUISkillIconClick;

	/// <summary>
	/// The array order defines the charge index used by UpdateCharge. RegistEvent and UnRegistEvent
	/// walk the array, so it must be assigned before PreBattleStart.
	/// </summary>
	public BattleSkillIcon[] playerSkillIcons = null;

	public bool IsPause { get; set; }

	private HUDManager _hudManager;
	public float PixelSizeAdjustment { get; set; }
	public UI2DSprite _bgSprite;
	public UISprite _groundSprite;
	public UIButton _pauseBtn;
	public Transform wallRoot;
	public UISprite _autoCoolDownSprite;
	public UISprite _autoCoolDownSpriteBackground;
	public UILabel _autoCoolDownLabel;

	private int _stageNameIndex = 1;

	public int StageNameIndex
	{
		get
		{
			return _stageNameIndex;
		}
		set
		{
			// Setting the value reloads the background at once, even when the value is unchanged.
			// Values outside 1..5 leave the current sprite in place.
			_stageNameIndex = value;
			ChangeBG();
		}
	}


	// Use this for initialization
	void Awake()
	{
		_uiBattleFunction = GetComponent<UI_Battle_Function>();

		if (UIRoot.list[0] != null)
		{
			PixelSizeAdjustment = UIRoot.list[0].pixelSizeAdjustment;
		}
		else
		{
			PixelSizeAdjustment = 1.0f;
		}

		InAutoPlay = false;
		// The fail cooldown is the first refill duration; each MoveOneStep call overwrites it.
		_autoPlayLockDownTime = BattleConst.AutoPlayCoolDownTime_Fail;
		_autoPlayCanUseCount = BattleConst.AutoPlayAmount;

		if(_autoCoolDownLabel != null)
		{
			_autoCoolDownLabel.text = _autoPlayCanUseCount.ToString();
		}

		if(_autoFullSpriteBackground != null)
		{
			_autoFullSpriteBackground.gameObject.SetActive(false);
			_autoFullSpriteBackground.color = Color.white;
		}

		_eventMask = GameObject.FindGameObjectWithTag("EventMask");
		_eventMask.SetActive(false);	
		_ferverMask = GameObject.FindGameObjectWithTag("FerverMask");
		_ferverMask.SetActive(false);	

		_fever = false;

		if(_pauseBtn != null)
		{
			_pauseBtn.isEnabled = false;
			// The pause button stays disabled for the first four seconds, then Invoke calls
			// EnablePasueButton by name to re-enable it.
			Invoke("EnablePasueButton", 4.0f);
		}
	}

	public void InitialAllAtlas(ref UIAtlas clickBattleAtlas)
	{
		BindingAtlasToAllCompoment tempBinding = GetComponent<BindingAtlasToAllCompoment>();

		if(tempBinding != null)
		{
			tempBinding.SetAtlas(ref clickBattleAtlas);
		}
	}

	void EnablePasueButton()
	{
		if(_pauseBtn != null)
		{
			_pauseBtn.isEnabled = true;
		}
	}

	void FixedUpdate()
	{
		// The cooldown advances only on physics steps and freezes while paused.
		if(IsPause == false)
		{
			AutoPlayCoolDown();
		}
	}

	void ChangeBG()
	{
		// Only stages 1 to 5 have a background; for example, index 3 loads the asset named
		// Stage_03.
		if((_stageNameIndex >= 1) && (_stageNameIndex <= 5))
		{
			string value = "Stage_0" +  _stageNameIndex.ToString();
			LoadUI2DSprite(value);
		}
	}

	/// <summary>
	/// Runs a two-phase radial animation. The fill drains at 8 per second, so a full bar empties in
	/// 1/8 s, and then it refills over _autoPlayLockDownTime seconds. When it reaches full,
	/// InAutoPlay ends, which re-enables the button collider and resets the background colour.
	/// </summary>
	void AutoPlayCoolDown()
	{
		if(_inAutoPlay == true)
		{
			if(_autoCoolDownSprite != null)
			{
				if(_fillDown == false)
				{
					{
						_autoCoolDownSprite.fillAmount -= Time.deltaTime * 8.0f;

						if(_autoCoolDownSprite.fillAmount <= 0.0f)
						{
							_autoCoolDownSprite.fillAmount = 0.0f;
							_fillDown = true;
						}
					}
				}
				else
				{
					{
						// Example: with a 2 s lockdown, a 0.02 s step adds 0.01, so the refill
						// takes about 2 s.
						float delta = Time.deltaTime / _autoPlayLockDownTime;
						_autoCoolDownSprite.fillAmount += delta;
						
						if(_autoCoolDownSprite.fillAmount >= 1.0f)
						{
							InAutoPlay = false;	
							_fillDown = false;

							if(_autoCoolDownSpriteBackground != null)
							{
								_autoCoolDownSpriteBackground.color = Color.white;
							}
						}
					}
				}
			}	
		}
	}

	void InitTweenUIPosition()
	{
		if(_tweenPos != null)
		{
			float screenWidth = Screen.width/2f;
			float screenHeight = Screen.height/2f;

			// The panel slides in from x = Screen.width/2 to zero, for example from 540 on a
			// screen 1080 pixels wide.
			_tweenPos.from = new Vector3(screenWidth,0,0);
			_tweenPos.to = new Vector3(0,0,0);
		}
	}

	/// <summary>
	/// Points every anchor and stretch under this object, inactive ones included, at the camera
	/// tagged HUDCamera. If that camera is missing, it does nothing.
	/// </summary>
	void LinkUICamera()
	{
		GameObject hudCamera = GameObject.FindGameObjectWithTag("HUDCamera");
		if (hudCamera != null)
		{
			Camera cam = hudCamera.GetComponent<Camera>();
			if (cam != null)
			{
				UIAnchor[] anchors = GetComponentsInChildren<UIAnchor>(true);
				foreach (UIAnchor anchor in anchors)
				{
					anchor.uiCamera = cam;
				}

				UIStretch[] uiStretchs = GetComponentsInChildren<UIStretch>(true);
				foreach (UIStretch stretch in uiStretchs)
				{
					stretch.uiCamera = cam;
				}
			}
		}
	}
	#region HUD
	/// <summary>
	/// Toggles pause, then passes the new state to the HUD so it shows or hides the leave-battle
	/// panel.
	/// </summary>
	public void PauseClick()
	{
		Pause();

		if (_hudManager != null)
		{
			_hudManager.ShowLeaveBattle(IsPause);
		}
	}

	private void Pause()
	{
		if (OnPauseClick != null)
		{
			// The flag is flipped before the event is invoked, so listeners receive the new state.
			// The cube controller and the mask are synced only when a cube controller is assigned.
			IsPause = !IsPause;
			OnPauseClick(IsPause);

			if(_cubeController != null)
			{
				if(IsPause == true)
				{
					_cubeController.Pause();
				}
				else
				{
					_cubeController.Unpause();
				}
				
				if(_eventMask != null)
				{
					_eventMask.SetActive(IsPause);
				}
			}
		}
	}

	/// <summary>
	/// FeverPause and FeverUnPause both just toggle, so they work only when called in pairs.
	/// Calling either one twice reverses it.
	/// </summary>
	public void FeverPause()
	{
		Pause();
	}

	public void FeverUnPause()
	{
		Pause();
	}

	/// <summary>
	/// Subscribed to the HUD's resume event in RegistEvent; toggling here undoes the pause set by
	/// PauseClick.
	/// </summary>
	void HandleOnResumeClick()
	{
		Pause();
	}

	public void UpdateRestEnemyCount(int resetAmount)
	{
		if(_uiBattleFunction != null)
		{
			_uiBattleFunction.SetEnemyRestAmount(resetAmount);
		}
	}
	#endregion

	/// <summary>
	/// Must come before BattleStart. It re-enables this component and finds the HUD manager by tag,
	/// which RegistEvent needs before it can hook the resume event. It then slides the UI in and
	/// keeps input masked until BattleStart.
	/// </summary>
	public void PreBattleStart()
	{
		this.enabled = true;
		_hudManager = GameObject.FindGameObjectWithTag("BattleHUDManager").GetComponent<HUDManager>();
		LinkUICamera();
		InitTweenUIPosition();
		// start battle playing ui move animation
		_battleEnd = false;
		if (_tweenPos != null)
		{
			_tweenPos.PlayForward();
		}

		IsPause = false;
		RegistEvent();

		if (_cubeController != null)
		{
			_cubeController.PreBattleStart();
		}

		if(_eventMask != null)
		{
			_eventMask.SetActive(true);
		}
	}

	public void BattleStart()
	{
		if (_cubeController != null)
		{
			_cubeController.BattleStart();
		}

		// The mask stays up if the player paused during the intro.
		if(IsPause == false)
		{
			if(_eventMask != null)
			{
				_eventMask.SetActive(false);
			}
		}
	}

	public void BattleEnd()
	{
		// SetAutoPlay is a toggle, so this turns continuous auto-play off and cancels its
		// repeating MoveOneStep.
		if(_auto == true)
		{
			SetAutoPlay();
		}

		// Once set, HandleComboCountUpdate ignores any combo events that arrive later.
		_battleEnd = true;
		if (_cubeController != null)
		{
			_cubeController.BattleEnd();
		}

		UnRegistEvent();
	}

	#region BattleScene

	public void InitialCube()
	{
		if(_cubeController)
		{
			_cubeController.Initialize();
		}
	}

	#endregion


	public CubeController _cubeController;

	#region EventRegist
	/// <summary>
	/// Each call adds the handlers again, so every call must be matched by UnRegistEvent in
	/// BattleEnd; otherwise callbacks fire more than once.
	/// </summary>
	private void RegistEvent()
	{
		if (_cubeController)
			_cubeController.ComboCountUpdate += HandleComboCountUpdate;
		

		for (int i = 0; i < playerSkillIcons.Length; i++)
		{
			playerSkillIcons[i].OnSkillClick += HandleOnSkillClick;
		}

		if (_hudManager != null)
		{
			_hudManager.OnResumeClick += HandleOnResumeClick;
		}
	}

	private void UnRegistEvent()
	{
		if (_cubeController)
			_cubeController.ComboCountUpdate -= HandleComboCountUpdate;

		 
		for (int i = 0; i < playerSkillIcons.Length; i++)
		{
			playerSkillIcons[i].OnSkillClick -= HandleOnSkillClick;
		}

		if (_hudManager != null)
		{
			_hudManager.OnResumeClick -= HandleOnResumeClick;
		}
	}
	#endregion

	void HandleComboCountUpdate(AttackInfo attackInfo)
	{
		// Combo updates reach fever listeners only until BattleEnd sets _battleEnd.
		if (_battleEnd == false)
		{
			if (_uiBattleFunction != null && _cubeController != null)
			{
				int combo;
				eElementCubeType cubeType;
				int cubeCount;
				attackInfo.Get(out combo, out cubeType, out cubeCount);
			}

			if (FeverComboCountUpdate != null)
			{
				FeverComboCountUpdate(attackInfo);
			}
		}
	}

	void ClickShowBattleResult()
	{
		if (_uiSettle_Function != null)
		{
			NGUITools.SetActive(_uiSettle_Function.gameObject, true);
		}

		if (_uiBattleFunction != null)
		{
			_uiBattleFunction.CloseResultEffect();
		}
		
		if (OnShowBattleResult != null)
		{
			OnShowBattleResult();
		}
	}


	public int ComboCount
	{
		// Unlike the other members, this has no null check, so _cubeController must be assigned.
		get{ return _cubeController.ComboCount; }
	}

	public void ActivateFever()
	{
		if (_cubeController != null)
		{
			_cubeController.ActivateFever();
		}	

		// Records whether continuous auto-play was on; DeactivateFever reads this to restore it.
		_tempauto = _auto;
		if(_auto == true)
		{
			SetAutoPlay();	
		}

		// The order matters: SetAutoPlay above may have hidden the event mask, and this turns it
		// back on for fever.
		if(_eventMask != null)
		{
			_eventMask.SetActive(true);
		}	
		if(_ferverMask != null)
		{
			_ferverMask.SetActive(true);
		}	

		_fever = true;
	}

	public void DeactivateFever()
	{
		if (_cubeController != null)
		{
			_cubeController.DeactivateFever();
		}

		// SetAutoPlay flips the flag, so this turns auto-play back on only because ActivateFever
		// left _auto off.
		if(_tempauto == true)
		{
			SetAutoPlay();				
		}

		if(_eventMask != null)
		{
			// Leaves the event mask matching the restored auto-play state.
			_eventMask.SetActive(_auto);
		}	
		if(_ferverMask != null)
		{
			_ferverMask.SetActive(false);
		}	

		_fever = false;
	}


	public void UpdateCharge(int chargeIndex, float chargeAmount)
	{
		// Out-of-range indices are ignored; with three icons, index 3 or -1 does nothing.
		if (chargeIndex >= 0 &&
		    chargeIndex < playerSkillIcons.Length)
		{
			playerSkillIcons[chargeIndex].UpdateCharge(chargeAmount);
		}
	}

	void HandleOnSkillClick (BattleSkillIcon obj)
	{

		// Clicks are re-raised only for icons in playerSkillIcons; a click from any other icon
		// leaves index at -1 and is dropped.
		int index = -1;
		for (int i = 0; i < playerSkillIcons.Length; i++)
		{
			if (playerSkillIcons[i] == obj)
			{
				index = i;
				break;
			}
		}
		if (index != -1 &&
		    OnUISkillIconClick != null)
		{
			OnUISkillIconClick(obj);
		}
	}

	public Vector3 ComboPosition()
	{
		if (_cubeController != null)
		{
			return _cubeController.ComboPosition;
		}
		return Vector3.zero;
	}

	void LoadUI2DSprite(string value)
	{
		// Swaps in the background from the battle_bg bundle, then unloads unreferenced assets and
		// forces a collection so the previous sprite can be freed. This is costly work.
		_bgSprite.sprite2D = AssetBundleManager.Instance.GetAssetBundleMainAsset("battle_bg", value, typeof(Sprite)) as Sprite;
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	#region Auto Click
	/// <summary>
	/// Seconds the cooldown sprite takes to refill; the last MoveOneStep chooses the success or
	/// fail duration.
	/// </summary>
	float _autoPlayLockDownTime;
	bool _inAutoPlay;
	/// <summary>
	/// True while one step's cooldown runs. The setter disables the button's collider for that
	/// time, which blocks clicks.
	/// </summary>
	bool InAutoPlay
	{
		get
		{
			return _inAutoPlay;
		}
		set
		{
			_inAutoPlay = value;
			if(_autoCoolDownSprite!=null)
			{
				BoxCollider2D tempCollider = _autoCoolDownSprite.GetComponent<BoxCollider2D>();
				if(tempCollider!=null)
				{
					tempCollider.enabled = ! _inAutoPlay;
				}
			}
		}
	}
	/// <summary>
	/// False while the sprite drains, true while it refills.
	/// </summary>
	bool _fillDown = false;
	/// <summary>
	/// Remaining steps; Awake seeds this from BattleConst.AutoPlayAmount, and only successful steps
	/// decrement it.
	/// </summary>
	int _autoPlayCanUseCount;
	public void ClickAutoPlayByStep()
	{
		// A manual single step is ignored while continuous auto-play is on, during a cooldown, or
		// once the uses run out.
		if(_auto == true || InAutoPlay == true || _autoPlayCanUseCount <= 0)
		{
			return;
		}
		MoveOneStep();
		// During fever, a manual step also counts as a screen touch for the HUD.
		if(_fever && _hudManager!=null){
			_hudManager.PlayerTouchScreen();
		}
	}

	void MoveOneStep()
	{
		if(InAutoPlay == true || _autoPlayCanUseCount <= 0)
		{
			return;
		}

		if(_cubeController != null)
		{
			// A successful spawn costs one use and sets the success cooldown. A failed spawn costs
			// no use but sets the fail cooldown. Either way, the animation restarts from draining.
			bool bSpawnCubeSuccess = _cubeController.AutoPlayPerStep();
			if(bSpawnCubeSuccess == true)
			{
				_autoPlayLockDownTime = BattleConst.AutoPlayCoolDownTime_Success;

				_autoPlayCanUseCount -- ;
				if(_autoCoolDownSpriteBackground != null)
				{
					_autoCoolDownSpriteBackground.color = Color.cyan;
				}

				if(_autoCoolDownLabel != null)
				{
					_autoCoolDownLabel.text = _autoPlayCanUseCount.ToString();
					TweenScale tempScale = _autoCoolDownLabel.GetComponent<TweenScale>();
					if(tempScale!=null){
						tempScale.ResetToBeginning();
						tempScale.PlayForward();
					}

					// The label turns red once the last use is spent.
					if(_autoPlayCanUseCount == 0)
					{
						_autoCoolDownLabel.color = Color.red;
					}

				}
			}
			else
			{
				if(_autoCoolDownSpriteBackground != null)
				{
					_autoCoolDownSpriteBackground.color = Color.red;
				}
				_autoPlayLockDownTime = BattleConst.AutoPlayCoolDownTime_Fail;
			}

			InAutoPlay = true;	
			_fillDown = false;
		}
	}

	// auto play  ---------------------------	
	bool _auto =  false;
	bool _tempauto;
	public UISprite _autoFullSpriteBackground;

	/// <summary>
	/// Converts the HP icon position from HUD-camera world space to main-camera world space through
	/// viewport coordinates. Without a HUD camera, it returns the position unconverted.
	/// </summary>
	public Vector3 HPIconPos
	{
		get
		{
			Vector3 tempPos = _uiBattleFunction.HPIconPos;	

			GameObject hudCamera = GameObject.FindGameObjectWithTag("HUDCamera");
			if (hudCamera != null)
			{
				Camera cam = hudCamera.GetComponent<Camera>();
				if (cam != null)
				{
					Vector3 tempViewPosition =  cam.WorldToViewportPoint(tempPos);
					tempPos = Camera.main.ViewportToWorldPoint(tempViewPosition);	
				}
			}

			return tempPos;
		}
	}
	public void SetAutoPlay()
	{
		// Each call flips _auto, which is why callers pair their calls.
		_auto = ! _auto;
		if(_eventMask != null)
		{
			_eventMask.SetActive(_auto);
		}	

		// Cancelling first keeps repeated toggles from stacking several repeating invokes.
		CancelInvoke("MoveOneStep");
		if(_auto == true)
		{
			// The 0.1 s margin makes the repeat run later than the drain plus success cooldown; during a fail
			// cooldown MoveOneStep returns early.
			InvokeRepeating("MoveOneStep",0.0f, BattleConst.AutoPlayCoolDownTime_Success + 1.0f / 8.0f + 0.1f);	
			if(_autoFullSpriteBackground != null)
			{
				_autoFullSpriteBackground.gameObject.SetActive(true);
				_autoFullSpriteBackground.color =new Color(0,1,0,1);
			}
		}
		else
		{
			if(_autoFullSpriteBackground != null)
			{
				_autoFullSpriteBackground.gameObject.SetActive(false);
				_autoFullSpriteBackground.color = Color.white;
			}
		}
	}
	#endregion

	public Vector3 GetGroundSpritePosition()
	{
		if(_groundSprite != null)
		{
			return _groundSprite.transform.localPosition;
		}
		else
		{
			return Vector3.zero;
		}
	}
	#region Wall
	public FrontWall _frontWall;
	public void SteelWallActivate()
	{
		if(_frontWall!=null)
		{
			_frontWall.SteelWallActivate();
		}		
	}
	public void OnWallIndexHit(int wallIndex,bool steelOn)
	{
		if(_frontWall != null)
		{
			_frontWall.OnWallIndexHit(wallIndex,steelOn);
		}
	}
	#endregion

	public void UpdateWallValue(float WallValue,int wallDurability)
	{
		if(_uiBattleFunction!= null)
		{
			_uiBattleFunction.WallValue(WallValue,wallDurability);
		}
	}

	/// <summary>
	/// Returns the HP bar's viewport position (0..1 on x and y) from the NGUI camera that renders
	/// its layer, or zero when there is no such camera.
	/// </summary>
	public Vector3 HpProgressBarViewportPosition(){
		if(_uiBattleFunction == null){
			return Vector3.zero;
		}
		
		Camera cam = NGUITools.FindCameraForLayer (_uiBattleFunction.HPBar.gameObject.layer);

		if (cam != null)
		{
			return cam.WorldToViewportPoint(_uiBattleFunction.HPBar.transform.position);
		}
		return Vector3.zero;
	}
	#region PowerUP

	public void OnHPRecoverOn ()
	{
	}

	public void OnChangeCubeTypeOn ()
	{
		
		// The integer overload of Random.Range excludes its upper bound, so this picks one of the
		// enum values 0 to 3.
		eElementCubeType randValue = (eElementCubeType)UnityEngine.Random.Range(0, 4);

		if(_cubeController != null)
		{
			_cubeController.ChangeCubeTypeToOthers(randValue);	
		}
		
	}

	public void OnComboTimeExtendOn ()
	{
		if(_cubeController != null)
		{
			_cubeController.isComboExtendTime = true;
		}
	}

	#endregion
	#region FerverTime
	GameObject _eventMask;
	GameObject _ferverMask;
	bool _fever = false;

	#endregion

	void OnDestroy()
	{
		AssetBundleManager.Instance.ClearBundleData(true);//把内存中的bundle资源都清掉
	}

}
