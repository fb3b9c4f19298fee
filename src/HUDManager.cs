/*
 * Drives the battle HUD through a single live instance reached by static calls. Floating damage
 * and heal numbers and unit HP meters are cloned from template objects and reused through per-kind
 * pools; each clone reports back through its disable callback, which returns it to its pool or
 * destroys it. The same component opens and closes the pause panel and forwards fever-mode and pet
 * level-up effects. It also runs the four battle item slots: a tap sends a server request, and
 * only a reply without an error spends the item and raises its event. Awake sets up the pools and
 * hides panels, then Start sets the layer and loads item counts from the current battle info.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using com.Lorvoro;
using com.Lorvoro.PuzzleBattle;

public class HUDManager : MonoBehaviour 
{
    /// <summary>
    /// Set by the first Awake; every static Show method does nothing while it is null.
    /// </summary>
    private static HUDManager instance;

    /// <summary>
    /// Templates per display kind. The kind index used by the Show methods is a position in this
    /// array, with 0 used for damage and 1 for heal.
    /// </summary>
    public NumberDisplayEffect[] SourceDMGTextObject = new NumberDisplayEffect[0];
    /// <summary>
    /// One pool per template, at the same indexes, holding inactive clones for reuse; each pool is
    /// capped at usedDMGTextSize.
    /// </summary>
    private List<NumberDisplayEffect>[] usedDMGTextObject;
    public int usedDMGTextSize = 30;
	public UnitHPMeterDisplay[] SourceHPMeterObject = new UnitHPMeterDisplay[0];
	/// <summary>
	/// Pools of inactive HP meter clones, indexed like SourceHPMeterObject and capped at
	/// usedHPMeterSize.
	/// </summary>
	private List<UnitHPMeterDisplay>[] usedHPMeterObject;
    public int usedHPMeterSize = 10;

    public UIWidget _leaveBattle;
    private TweenScale _leaveTween;
    /// <summary>
    /// True while the pause panel should stay visible; FinishTween reads it to decide whether to
    /// deactivate the panel.
    /// </summary>
    private bool _leaveOpen;

    private FeverMode _feverMode;

    public Treasurebox _treasurebox;

    public AskFriend _askFriend;
    /// <summary>
    /// Blocks repeated friend requests until a reply arrives or three seconds pass.
    /// </summary>
    private bool _sendAsk;

    public PetLevelUpEffect _petLevelUpEffect;

    /// <summary>
    /// Maps the Unity instance ID of each clone to its kind index, shared by both pools since
    /// instance IDs differ between objects. A hidden clone missing from it is destroyed instead of
    /// pooled.
    /// </summary>
    private Dictionary<int, int> InstanceIDMap = new Dictionary<int, int>();

    public event Action OnResumeClick;
    public event Action OnExitBattleClick;
    public event Action OnSteelWallOn;
    public event Action OnHPRecoverOn;
    public event Action OnChangeCubeTypeOn;
    public event Action OnComboTimeExtendOn;

    public event Action OnTreasureBoxHide;
    public int AwardType { get; set; }
    public int AwardValue { get; set; }

    public event Action OnCloseFriendAsk;
    public Friend BattleFriend { get; set; }

    public GameObject _countDownGO;

    private void Awake()
    {
        // A second manager removes only this component, leaving the first as the target of the
        // static calls.
        if (instance != null)
        {
            Destroy(this);
            return;
        }

        instance = this;

        // Pools are sized to the template array, so a kind index valid for one is valid for the
        // other.
        usedDMGTextObject = new List<NumberDisplayEffect>[SourceDMGTextObject.Length];
        for (int i = 0; i < usedDMGTextObject.Length; i++)
        {
            usedDMGTextObject[i] = new List<NumberDisplayEffect>();
        }
        // Templates are hidden because they only serve as sources for Instantiate.
        foreach (NumberDisplayEffect display in SourceDMGTextObject)
        {
            if (display != null)
            {
                display.gameObject.SetActive(false);
            }
        }
		
		usedHPMeterObject = new List<UnitHPMeterDisplay>[SourceHPMeterObject.Length];
        for (int i = 0; i < usedHPMeterObject.Length; i++)
        {
            usedHPMeterObject[i] = new List<UnitHPMeterDisplay>();
        }
        foreach (UnitHPMeterDisplay hpDisplay in SourceHPMeterObject)
        {
            if (hpDisplay != null)
            {
                hpDisplay.gameObject.SetActive(false);
            }
        }

        if (_leaveBattle != null)
        {
            _leaveOpen = false;
            _leaveTween = _leaveBattle.GetComponent<TweenScale>();
            NGUITools.SetActive(_leaveBattle.gameObject, _leaveOpen);
        }

        _feverMode = HelpTools.GetComponentInChildren<FeverMode>(this, true);

        if (_treasurebox != null)
        {
            // Subscribed here and removed in OnDestroy, so the box hiding reaches
            // OnTreasureBoxHide listeners.
            _treasurebox.OnTreasureHide += HandleOnTreasureHide;
            _treasurebox.gameObject.SetActive(false);
        }

        if (_askFriend != null)
        {
            _askFriend.Hide();
        }

        _battleEnd = false;
    }

    public void InitialAllAtlas(ref UIAtlas clickBattleAtlas)
    {
        BindingAtlasToAllCompoment allCompoment = GetComponent<BindingAtlasToAllCompoment>();
        if (allCompoment != null)
        {
            allCompoment.SetAtlas(ref clickBattleAtlas);
        }
    }
    private void Start()
    {
        // The layer set here decides which camera uiCamera finds and caches on first use.
        NGUITools.SetLayer(gameObject, LayerSetting.HUDManger);
        InitialItems();
    }

    /// <summary>
    /// Unsubscribes from every clone waiting in the pools and from the treasure box.
    /// </summary>
    private void OnDestroy()
    {
        if (usedDMGTextObject != null)
        {
            for (int i = 0; i < usedDMGTextObject.Length; i++)
            {
                foreach(NumberDisplayEffect display in usedDMGTextObject[i])
                {
                    display.UnregisterOnDisableEvent(OnDamageDisplayHide);
                }
            }
            for (int i = 0; i < usedHPMeterObject.Length; i++)
            {
                foreach(UnitHPMeterDisplay hpMeter in usedHPMeterObject[i])
                {
                    hpMeter.UnregisterOnDisableEvent(OnHPMeterHide);
                }
            }
        }
        if (_treasurebox != null)
        {
            _treasurebox.OnTreasureHide -= HandleOnTreasureHide;
        }
    }
	
	/// <summary>
	/// Returns the oldest pooled meter of the kind (index 0), or clones the template under the same
	/// parent and scale. Returns null for an out-of-range index or a missing template. A new clone
	/// is registered for the disable callback and mapped to its kind, so it can find its pool
	/// later.
	/// </summary>
	private UnitHPMeterDisplay GetHPMeterDisplay(int kindIndex)
    {
        if (HelpTools.ArrayBoundCheck(SourceHPMeterObject, kindIndex) && SourceHPMeterObject[kindIndex] != null)
        {
            UnitHPMeterDisplay display;
            if (usedHPMeterObject[kindIndex].Count > 0)
            {
                display = usedHPMeterObject[kindIndex][0];
                usedHPMeterObject[kindIndex].RemoveAt(0);
                return display;
            }
            display = Instantiate(SourceHPMeterObject[kindIndex]) as UnitHPMeterDisplay;
            display.transform.parent = SourceHPMeterObject[kindIndex].transform.parent;
            display.transform.localScale = SourceHPMeterObject[kindIndex].transform.localScale;
            NGUITools.MarkParentAsChanged(display.gameObject);
            display.gameObject.SetActive(false);
            display.RegisterOnDisableEvent(OnHPMeterHide);
            // Add would throw on an existing key, so an existing entry is overwritten instead.
            if (!InstanceIDMap.ContainsKey(display.GetInstanceID()))
            {
                InstanceIDMap.Add(display.GetInstanceID(), kindIndex);
            }
            else
            {
                InstanceIDMap[display.GetInstanceID()] = kindIndex;
            }
            return display;
        }
        return null;
    }
    private void ShowHPMeter_Instance(int kindIndex, Unit_Charactor unit)
    {
        UnitHPMeterDisplay display = GetHPMeterDisplay(kindIndex);
        if (display != null)
        {
			// Widens the meter with the unit's size, so x becomes template x times Size. For
			// example, template x 1.2 and Size 3 give 1.2 + 1.2 × 2 = 3.6, while y and z stay at
			// the template values.
			display.transform.localScale = SourceHPMeterObject[kindIndex].transform.localScale + 
				new Vector3(SourceHPMeterObject[kindIndex].transform.localScale.x * (unit.Size - 1), 0);
            display.Show(unit);
        }
    }
    /// <summary>
    /// Runs when a meter is disabled and keeps it for reuse while its pool holds fewer than
    /// usedHPMeterSize. With the default of 10, a meter hidden while ten already wait is destroyed
    /// and dropped from the map.
    /// </summary>
    private void OnHPMeterHide(UnitHPMeterDisplay hpMeter)
    {
        if (hpMeter == null)
        {
            return;
        }
        int id = hpMeter.GetInstanceID();
        int kindIndex;
        if (!InstanceIDMap.TryGetValue(id, out kindIndex))
        {
            Destroy(hpMeter.gameObject);
            return;
        }

        if (usedHPMeterObject[kindIndex].Count < usedHPMeterSize)
        {
            usedHPMeterObject[kindIndex].Add(hpMeter);
            if (hpMeter.gameObject.activeSelf)
            {
                hpMeter.gameObject.SetActive(false);
            }
        }
        else
        {
            InstanceIDMap.Remove(id);
            Destroy(hpMeter.gameObject);
        }
    }
    /// <summary>
    /// Static entry points do nothing when no manager exists; the unit-only form uses kind 0.
    /// </summary>
    public static void ShowHPMeter(int kindIndex, Unit_Charactor unit)
    {
        if (instance != null)
        {
            instance.ShowHPMeter_Instance(kindIndex, unit);
        }
    }
    public static void ShowHPMeter(Unit_Charactor unit)
    {
        if (instance != null)
        {
            instance.ShowHPMeter_Instance(0, unit);
        }
    }

    /// <summary>
    /// Same pooling scheme as GetHPMeterDisplay, applied to number displays.
    /// </summary>
    private NumberDisplayEffect GetValueDisplay(int kindIndex)
    {
        if (HelpTools.ArrayBoundCheck(SourceDMGTextObject, kindIndex) && SourceDMGTextObject[kindIndex] != null)
        {
            NumberDisplayEffect display;
            if (usedDMGTextObject[kindIndex].Count > 0)
            {
                display = usedDMGTextObject[kindIndex][0];
                usedDMGTextObject[kindIndex].RemoveAt(0);
                return display;
            }
            display = Instantiate(SourceDMGTextObject[kindIndex]) as NumberDisplayEffect;
            display.transform.parent = SourceDMGTextObject[kindIndex].transform.parent;
            display.transform.localScale = SourceDMGTextObject[kindIndex].transform.localScale;
            NGUITools.MarkParentAsChanged(display.gameObject);
            display.gameObject.SetActive(false);
            display.RegisterOnDisableEvent(OnDamageDisplayHide);
            if (!InstanceIDMap.ContainsKey(display.GetInstanceID()))
            {
                InstanceIDMap.Add(display.GetInstanceID(), kindIndex);
            }
            else
            {
                InstanceIDMap[display.GetInstanceID()] = kindIndex;
            }
            return display;
        }
        return null;
    }
    private void ShowValue_Instance(int kindIndex, int value, Vector3 screenPosition)
    {
        // Returns before touching the pool when the HUD is inactive, so no clone is taken or
        // created.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        NumberDisplayEffect display = GetValueDisplay(kindIndex);
        if (display != null)
        {
            Vector3 worldPos = screenPosition;
            // Without a UI camera, the screen position is used directly as a world position.
            if (uiCamera != null)
            {
                worldPos = uiCamera.ScreenToWorldPoint(screenPosition);
            }
            display.Show(value, worldPos);
        }
    }
    /// <summary>
    /// Same pooling rule as OnHPMeterHide, capped at usedDMGTextSize: with the default 30, a
    /// display hidden while 30 already wait is destroyed.
    /// </summary>
    private void OnDamageDisplayHide(NumberDisplayEffect dmgDisplay)
    {
        if (dmgDisplay == null)
        {
            return;
        }
        int id = dmgDisplay.GetInstanceID();
        int kindIndex;
        if (!InstanceIDMap.TryGetValue(id, out kindIndex))
        {
            Destroy(dmgDisplay.gameObject);
            return;
        }

        if (usedDMGTextObject[kindIndex].Count < usedDMGTextSize)
        {
            usedDMGTextObject[kindIndex].Add(dmgDisplay);
            if (dmgDisplay.gameObject.activeSelf)
            {
                dmgDisplay.gameObject.SetActive(false);
            }
        }
        else
        {
            InstanceIDMap.Remove(id);
            Destroy(dmgDisplay.gameObject);
        }
    }
    public static void ShowValue(int kindIndex, int value, Vector3 screenPosition)
    {
        if (instance != null)
        {
            instance.ShowValue_Instance(kindIndex, value, screenPosition);
        }
    }
    /// <summary>
    /// Kind 1 is the heal style and kind 0 the damage style.
    /// </summary>
    public static void ShowHealValue(int value, Vector3 screenPosition)
    {
        if (instance != null)
        {
            instance.ShowValue_Instance(1, value, screenPosition);
        }
    }
    public static void ShowDamageValue(int value, Vector3 screenPosition)
    {
        if (instance != null)
        {
            instance.ShowValue_Instance(0, value, screenPosition);
        }
    }
    /// <summary>
    /// Negative values are shown as healing, so -25 appears as 25 in the heal style; zero or
    /// positive values show as damage. The unit's world position is projected to screen with the
    /// main camera and z is cleared, before ShowValue_Instance maps it into the UI camera's world.
    /// </summary>
    public static void ShowDamageValue(Unit_Charactor unit, int value)
    {
        if (instance != null)
        {
            Vector3 pos = unit.WorldPos;
            if (Camera.main != null)
            {
                pos = Camera.main.WorldToScreenPoint(pos);
            }
            pos.z = 0.0f;
            if (value < 0)
            {
                ShowHealValue(Mathf.Abs(value), pos);
            }
            else
            {
                ShowDamageValue(value, pos);
            }
        }
    }
    private Camera _ucCamera;
    /// <summary>
    /// Looked up lazily and cached; the lookup repeats on each access while no camera is found.
    /// </summary>
    private Camera uiCamera
    {
        get
        {
            if (_ucCamera == null)
            {
                _ucCamera = NGUITools.FindCameraForLayer(gameObject.layer);
            }
            return _ucCamera;
        }
    }

    private bool _battleEnd = false;
    /// <summary>
    /// Setting true hides the HP recover slot's parent and makes UseItemDefine ignore further
    /// requests; setting false shows nothing again.
    /// </summary>
    public bool BattleEnd
    {
        get
        {
            return _battleEnd;
        }
        set
        {
            _battleEnd = value;
            if (_battleEnd)
            {
                BattleEndHideUI();
            }
        }
    }

    /// <summary>
    /// Opening activates the panel before playing the tween forward. Closing only plays it backward
    /// and leaves deactivation to FinishTween.
    /// </summary>
    public void ShowLeaveBattle(bool IsPause)
    {
        if (_leaveBattle != null && _leaveTween != null)
        {
            _leaveOpen = IsPause;
            if (_leaveOpen)
            {
                NGUITools.SetActive(_leaveBattle.gameObject, true);
                _leaveTween.PlayForward();
            }
            else
            {
                _leaveTween.PlayReverse();
            }
        }
    }

    /// <summary>
    /// Listeners run before the panel starts closing; ExitBattle uses the reverse order.
    /// </summary>
    public void ResumeClick()
    {
        if (OnResumeClick != null)
        {
            OnResumeClick();
        }

        if (_leaveBattle != null)
        {
            _leaveOpen = false;
            if (_leaveTween != null)
            {
                _leaveTween.PlayReverse();
            }
        }
    }

    public void ExitBattle()
    {
        if (_leaveBattle != null)
        {
            _leaveOpen = false;
            if (_leaveTween != null)
            {
                _leaveTween.PlayReverse();
            }
        }

        if (OnExitBattleClick != null)
        {
            OnExitBattleClick();
        }
    }

    /// <summary>
    /// Deactivates the panel only when it is closed, so it stays active after an opening tween.
    /// </summary>
    public void FinishTween()
    {
        if (!_leaveOpen)
        {
            NGUITools.SetActive(_leaveBattle.gameObject, false);
        }
    }

    public void ShowFeverMode(Vector3 groundSpritePosition)
    {
        if (_feverMode != null)
        {
            _feverMode.Show(groundSpritePosition);
        }
    }

    public void CloseFeverMode()
    {
        if (_feverMode != null)
        {
            _feverMode.Close();
        }
    }

    public void PlayerTouchScreen()
    {
        if (_feverMode != null)
        {
            _feverMode.PlayerTouchScreen();
        }
    }
	
	/// <summary>
	/// Returns viewport positions in fixed slots: 0 HP recover, 1 steel wall, 2 cube type change, 3
	/// combo extend. A missing item leaves its slot at Vector3.zero.
	/// </summary>
	public Vector3[] GetItemsViewPositions()
	{
        Vector3[] positions = new Vector3[4];
		if (_itemHpRecover != null)
		{
			positions[0] = uiCamera.WorldToViewportPoint(_itemHpRecover.transform.position);
		}
		if (_itemSteelOn != null)
		{
            positions[1] = uiCamera.WorldToViewportPoint(_itemSteelOn.transform.position);
		}
		if (_itemCubeChangeType != null)
		{
            positions[2] = uiCamera.WorldToViewportPoint(_itemCubeChangeType.transform.position);
		}
		if (_itemComboExtend != null)
		{
            positions[3] = uiCamera.WorldToViewportPoint(_itemComboExtend.transform.position);
		}
        return positions;
	}

    private void BattleEndHideUI()
    {
        if (_itemHpRecover != null && _itemHpRecover.transform.parent != null)
        {
            NGUITools.SetActive(_itemHpRecover.transform.parent.gameObject, false);
        }
    }

    public BattleItem _itemHpRecover;
    public BattleItem _itemSteelOn;
    public BattleItem _itemCubeChangeType;
    public BattleItem _itemComboExtend;
    /// <summary>
    /// ID of the item whose request is pending, matched against each slot by UseItemSucces; 0 means
    /// none.
    /// </summary>
    private int _userItemID = 0;
    /// <summary>
    /// Lock so only one item request is in flight; cleared by the reply or by the three-second
    /// timer.
    /// </summary>
    private bool _currentSendUseItemAPI = false;
    /// <summary>
    /// Drops the request while another is pending or once the battle has ended. If no reply comes,
    /// the timer reopens the lock after three seconds; a reply arriving after that still runs
    /// APISucces.
    /// </summary>
    private void UseItemDefine(int userItemID)
    {
        if (_currentSendUseItemAPI || _battleEnd)
        {
            return;
        }
        _currentSendUseItemAPI = true;
        _userItemID = userItemID;
        APIManager.ShowLoading = false;
        // Each reply restores the ID it was sent with before the result is matched to a slot
        // by _userItemID.
        APIManager.Instance.Call(APIMethod.USE_USER_ITEM, data => { _userItemID = userItemID; APISucces(data); },
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY),
                _userItemID
                );
        // Restarts the timer so an earlier pending Invoke cannot clear the lock early.
        CancelInvoke("CanSendUseItemAPI");
        Invoke("CanSendUseItemAPI", 3.0f);
    }
    private void CanSendUseItemAPI()
    {
        _currentSendUseItemAPI = false;
    }
    /// <summary>
    /// Any reply clears the lock and the pending ID; only a reply without an error field spends the
    /// item.
    /// </summary>
    private void APISucces(JSONObject data)
    {
        if (!data.HasField("error"))
        {
            UseItemSucces();
        }
        CancelInvoke("CanSendUseItemAPI");
        _currentSendUseItemAPI = false;
        _userItemID = 0;
    }

    /// <summary>
    /// Checks slots in the order steel wall, HP recover, cube type, combo extend. The first match
    /// wins, and an ID matching none does nothing.
    /// </summary>
    private void UseItemSucces()
    {
        if (_userItemID == _itemSteelOn.UserItemID)
        {
            SteelWallOnSuccess();
        }
        else if (_userItemID == _itemHpRecover.UserItemID)
        {
            HPRecoverOnSuccess();
        }
        else if (_userItemID == _itemCubeChangeType.UserItemID)
        {
            ChangeCubeTypeOnSuccess();
        }
        else if (_userItemID == _itemComboExtend.UserItemID)
        {
            ComboTimeExtendOnSuccess();
        }
    }

    /// <summary>
    /// Loads count, level and ownership for each present slot from the current battle info; without
    /// battle info the slots keep their existing state.
    /// </summary>
    private void InitialItems()
    {
        _currentSendUseItemAPI = false;
        _userItemID = 0;

        BattleInfo battleInfo = DatabaseManager.playerData.CurrentBattleInfo;
        if (battleInfo == null)
        {
            return;
        }

        // These locals are reused as out targets for each slot in turn.
        int itemID = 0;
        int haveCount = 0;
        int level = 0;
        bool haveItem = false;
        if (_itemHpRecover != null)
        {
            itemID = BattleConst.BattleUseItemHpRecover;
            battleInfo.GetItemState(itemID, out haveCount, out level, out haveItem);
            _itemHpRecover.SetItemInfo(itemID, haveCount, level, haveItem);
        }
        if (_itemSteelOn != null)
        {
            itemID = BattleConst.BattleUseItemSteelOn;
            battleInfo.GetItemState(itemID, out haveCount, out level, out haveItem);
            _itemSteelOn.SetItemInfo(itemID, haveCount, level, haveItem);
        }
        if (_itemCubeChangeType != null)
        {
            itemID = BattleConst.BattleUseItemCubeChangeType;
            battleInfo.GetItemState(itemID, out haveCount, out level, out haveItem);
            _itemCubeChangeType.SetItemInfo(itemID, haveCount, level, haveItem);
        }
        if (_itemComboExtend != null)
        {
            itemID = BattleConst.BattleUseItemComboExtend;
            battleInfo.GetItemState(itemID, out haveCount, out level, out haveItem);
            _itemComboExtend.SetItemInfo(itemID, haveCount, level, haveItem);
        }
    }

    /// <summary>
    /// Each item button sends a request only if its slot exists and reports CanUse; the item is
    /// spent and its event raised only in the matching Success method.
    /// </summary>
    public void SteelWallOn()
    {
        if (_itemSteelOn != null)
        {
            if (_itemSteelOn.CanUse)
            {
                UseItemDefine(_itemSteelOn.UserItemID);
            }
        }
    }
    private void SteelWallOnSuccess()
    {
        _itemSteelOn.UseItem();
        if (OnSteelWallOn != null)
        {
            OnSteelWallOn();
        }
    }

    public void HPRecoverOn()
    {
        if (_itemHpRecover != null)
        {
            if (_itemHpRecover.CanUse)
            {
                UseItemDefine(_itemHpRecover.UserItemID);
            }
        }
    }
    private void HPRecoverOnSuccess()
    {
        _itemHpRecover.UseItem();
        if (OnHPRecoverOn != null)
        {
            OnHPRecoverOn();
        }
    }

    public void ChangeCubeTypeOn()
    {
        if (_itemCubeChangeType != null)
        {
            if (_itemCubeChangeType.CanUse)
            {
                UseItemDefine(_itemCubeChangeType.UserItemID);
            }
        }
    }
    private void ChangeCubeTypeOnSuccess()
    {
        _itemCubeChangeType.UseItem();
        if (OnChangeCubeTypeOn != null)
        {
            OnChangeCubeTypeOn();
        }
    }

    public void ComboTimeExtendOn()
    {
        if (_itemComboExtend != null)
        {
            if (_itemComboExtend.CanUse)
            {
                UseItemDefine(_itemComboExtend.UserItemID);
            }
        }
    }
    private void ComboTimeExtendOnSuccess()
    {
        _itemComboExtend.UseItem();
        if (OnComboTimeExtendOn != null)
        {
            OnComboTimeExtendOn();
        }
    }

    public void HandleOnTreasureHide()
    {
        if (OnTreasureBoxHide != null)
        {
            OnTreasureBoxHide();
        }
    }

    /// <summary>
    /// Opens the box with AwardType and AwardValue, which must be set before this call.
    /// </summary>
    public void ShowTreasure()
    {
        if (_treasurebox != null)
        {
            _treasurebox.BoxAppear(AwardType, AwardValue);
        }
    }

    /// <summary>
    /// Sends one friend request for BattleFriend, with a three-second timer that reopens the guard
    /// if no reply comes.
    /// </summary>
    public void AskFriendAccept()
    {
        if (_sendAsk)
        {
            return;
        }
        _sendAsk = true;
        APIManager.ShowLoading = false;
        APIManager.Instance.Call(APIMethod.ADD_USER_FRIEND_LIST, AskFriendSuccess,
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
                BattleFriend.FriendID,
                PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY));
        CancelInvoke("CancelAsk");
        Invoke("CancelAsk", 3.0f);
    }
    private void CancelAsk()
    {
        _sendAsk = false;
    }
    /// <summary>
    /// A reply with a non-empty message shows nothing; otherwise an error field is shown in a
    /// 1.5-second OK box. In every case the ask box scales out, OnCloseFriendAsk fires and the
    /// guard reopens.
    /// </summary>
    private void AskFriendSuccess(JSONObject data)
    {
        CancelInvoke("CancelAsk");
        if (data.HasField("message") && data.GetField("message").str != string.Empty)
        {
        }
        else if (data.HasField("error"))
        {
            MsgBoxData boxData = new MsgBoxData();
            boxData.Text = data.GetField("error").str;
            boxData.Time = 1.5f;
            boxData.Type = (int)MsgBoxData.TYPE.OK;
            MsgManager.Instance.ShowMsgBox(boxData);
        }
        if (_askFriend != null)
        {
            _askFriend.BoxScaleOut();
        }
        if (OnCloseFriendAsk != null)
        {
            OnCloseFriendAsk();
        }
        _sendAsk = false;
    }

    public void AskFriendCancel()
    {
        if (_askFriend != null)
        {
            _askFriend.BoxScaleOut();
        }
        if (OnCloseFriendAsk != null)
        {
            OnCloseFriendAsk();
        }
    }

    public void ShowAskFriend()
    {
        if (_askFriend != null)
        {
            _askFriend.ShowAskFriend(BattleFriend);
        }
    }

    /// <summary>
    /// Converts a viewport position through the UI camera into world space for the effect slot at
    /// index.
    /// </summary>
    public void InitialPetLevelUpEffectPosition(int index, Vector3 viewportPosition)
    {
        if (_petLevelUpEffect != null)
        {
            Vector3 world = uiCamera.ViewportToWorldPoint(viewportPosition);
            _petLevelUpEffect.InitPosition(index, world);
        }
    }
    public void ShowPetLevelUpEffect(int index)
    {
        if (_petLevelUpEffect != null)
        {
            _petLevelUpEffect.ShowPetLevelUpEffect(index);
        }
    }

    public void ShowCountDown()
    {
        if (_countDownGO != null)
        {
            _countDownGO.SetActive(true);
        }
    }
    public void HideCountDown()
    {
        if (_countDownGO != null)
        {
            _countDownGO.SetActive(false);
        }
    }
}
