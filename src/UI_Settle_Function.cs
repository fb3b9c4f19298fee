/*
 * Runs the post-battle results screen as a chain of steps tracked in _step. Start calls
 * ShowResult, which reads the outcome from DatabaseManager.playerData, fills the coin and level
 * text and starts the player experience bar tweens. When the panel slide-in ends, ShowCharacter
 * lays out the team and friend pets and animates their experience bars. When the player bar ends,
 * PlayerExpTweenEnd either opens the level-up panel (closed through HideHudLevelUp) or moves on to
 * ShowExtraAdd, ShowTreasure, the friend prompt and WaitForExit. Several hand-offs use HUDManager
 * events and Invoke by method name, so renaming those methods breaks the chain.
 */
using UnityEngine;
using com.Lorvoro.PuzzleBattle;
using LitJson;
public class UI_Settle_Function : MonoBehaviour
{
    [SerializeField]
    private TweenPosition SettlePannelMoveIn;
    [SerializeField]
    private PlayerProgressBar _playerProgressBar;
    [SerializeField]
    private PlayerLevelUpSettle _playerLevelUpSettle;
    [SerializeField]
    private UILabel Level;
    [SerializeField]
    private UILabel RewardCoin;
    [SerializeField]
    private UISprite RewardCoinIcon;
    [SerializeField]
    private GameObject[] EXPTitles;
    [SerializeField]
    private UILabel[] PetLevelLabels;
    [SerializeField]
    private PlayerProgressBar[] _petsProgressBar;
    [SerializeField]
    private UI2DSprite[] PetCharacter2DSprite;
    [SerializeField]
    private UI2DSprite PetPartner2DSprite;
    [SerializeField]
    private PetElementStyle[] _petElementStyles;
    [SerializeField]
    private TreasureContent _extraAward;
    [SerializeField]
    private TreasureContent _FriendAward;
    [SerializeField]
    private ExtraExpAddControl _extraExp;
    [SerializeField]
    private ExtraCoinAddControl _extraCoin;
    [SerializeField]
    private GameObject _finger;
    float expbarGrowDelayTime = 1.8f;
    /// <summary>
    /// Player bar fill fractions within the current level: before the reward, after it (may exceed
    /// 1), and the carried-over fraction in the new level after one level-up; _nextLevel is the
    /// level shown once the bar fills.
    /// </summary>
    private float _oldPlayerExpRate;
    private float _newPlayerExpRate;
    private float _nextLevelPlayerExpRate;
    private int _nextLevel;

    /// <summary>
    /// True only when ShowResult could compute rates from the level table; PlayerExpTweenEnd uses
    /// it to choose between the level-up checks and going straight to ShowExtraAdd.
    /// </summary>
    private bool bUpdateExpBar;
    private bool isWin;
    private HUDManager _hudManager;
    // 結算的步驟
    private eSettleStep _step;
    /// <summary>
    /// Hooks ShowCharacter to the end of the panel slide-in, so pet display starts only once the
    /// panel is in place; the HUDManager found by tag stays null when no such object exists.
    /// </summary>
    void Awake()
    {
        if (SettlePannelMoveIn != null)
        {
            EventDelegate.Add(SettlePannelMoveIn.onFinished, ShowCharacter);
        }
        // Pet experience titles start hidden and are switched on per slot by ShowCharacter.
        for (int i = 0; i < EXPTitles.Length; i++)
        {
            EXPTitles[i].SetActive(false);
        }
        GameObject hudManager = GameObject.FindGameObjectWithTag("BattleHUDManager");
        if (hudManager != null)
        {
            _hudManager = hudManager.GetComponent<HUDManager>();
        }
        _step = eSettleStep.Step_None;
    }

    public void InitialAllAtlas(ref UIAtlas clickBattleAtlas)
    {
        BindingAtlasToAllCompoment bindingAsset = GetComponent<BindingAtlasToAllCompoment>();
        if (bindingAsset != null)
        {
            bindingAsset.SetAtlas(ref clickBattleAtlas);
        }
    }
    void Start()
    {
        // Rates are cleared before ShowResult, so when the level table guard fails they stay at
        // zero and ShowResult treats that as the no-level-up case.
        _oldPlayerExpRate = 0f;
        _newPlayerExpRate = 0f;
        _nextLevelPlayerExpRate = 0f;
        bUpdateExpBar = false;
        expbarGrowDelayTime = 1.8f;        
        if (SettlePannelMoveIn != null)
        {
            // The slide-in is rewound and disabled here, then ShowResult rewinds and plays it, so
            // ShowCharacter fires when the panel arrives.
            SettlePannelMoveIn.ResetToBeginning();
            SettlePannelMoveIn.enabled = false;
        }
        if (_finger != null)
        {
            _finger.SetActive(false);
        }
        ShowResult();
    }
    /// <summary>
    /// Releases the global UI event handler only if this object still holds it, so a handler set by
    /// another screen is left alone.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
        if (UICamera.genericEventHandler == gameObject)
        {
            UICamera.genericEventHandler = null;
        }
    }

    /// <summary>
    /// Decides win or loss from the battle state; any state other than Win or Lose leaves the
    /// battle scene and skips the rest. When player data or battle info is missing, the state check
    /// is skipped and isWin stays false.
    /// </summary>
    void ShowResult()
    {
        if (_extraAward != null)
        {
            _extraAward.HideChilds();
        }

        isWin = false;
        if (DatabaseManager.playerData != null && DatabaseManager.playerData.CurrentBattleInfo != null)
        {
            if (DatabaseManager.playerData.CurrentBattleInfo.CurrentState == eBattleState.Win)
            {
                isWin = true;
            }
            else if (DatabaseManager.playerData.CurrentBattleInfo.CurrentState == eBattleState.Lose)
            {
                isWin = false;
            }
            else
            {
                CommonFunction.DebugError("無法顯示戰鬥結果，回到主畫面");
                GameObject clickIns = GameObject.FindGameObjectWithTag("ClickBattleManager");
                if (clickIns != null)
                {
                    ClickBattleManager clickBattleManager = clickIns.GetComponent<ClickBattleManager>();
                    clickBattleManager.ForceLeaveBattleScene();
                }

                return;
            }
        }

        if (SettlePannelMoveIn != null)
        {
            SettlePannelMoveIn.ResetToBeginning();
            SettlePannelMoveIn.PlayForward();
        }

        #region 計算數值
        if (DatabaseManager.playerData != null)
        {
            BattleInfo battleInfo = DatabaseManager.playerData.CurrentBattleInfo;
    
            //顯示獎勵金幣
            if (RewardCoin != null)
            {
                if (isWin)
                {
                    // The coin reward is scaled by the player's coin multiplier and truncated,
                    // e.g. 120 × 1.5 gives 180 and 101 × 1.5 = 151.5 gives 151.
                    RewardCoin.text = ((int)(battleInfo.rewardCoin * DatabaseManager.playerData.user_coin_add)).ToString();
                }
                else
                {
                    NGUITools.SetActive(RewardCoin.gameObject, false);
                    NGUITools.SetActive(RewardCoinIcon.gameObject, false);
                }
            }
            //顯示玩家等級
            if (Level != null)
            {
                Level.text = DatabaseManager.playerData.Level.ToString();
            }
            if (_playerProgressBar != null)
            {
                // A loss grants no player experience, so the old and new fractions are equal.
                float newPlayerExp = isWin ? battleInfo.rewardExp * DatabaseManager.playerData.user_exp_add : 0;
                ushort currentLevel = DatabaseManager.playerData.Level;
                ushort nextLevel = (ushort)(DatabaseManager.playerData.Level + 1);

                float currentPlayerExp = (float)DatabaseManager.playerData.CurrentExp;
                float currentPlayerLevelExp = (float)DataTableManager.GetLVData(currentLevel).Player;
                float nextPlayerLevelExp = (float)DataTableManager.GetLVData(nextLevel).Player;
                // 由於玩家會一直顯示最後一個等級，所以一旦添加經驗條長度超過最大值的時候會導致出現 Nan 的情況
                // 用來修正這個問題
                if (nextPlayerLevelExp != 0 && currentPlayerLevelExp != nextPlayerLevelExp)
                {
                    // Fractions are measured within the current level's span, e.g. thresholds 100
                    // and 200 with 150 exp give 0.5, and a reward of 80 makes 230, giving 1.3.
                    _oldPlayerExpRate = (currentPlayerExp - currentPlayerLevelExp) / (nextPlayerLevelExp - currentPlayerLevelExp);
                    _newPlayerExpRate = (currentPlayerExp + newPlayerExp - currentPlayerLevelExp) / (nextPlayerLevelExp - currentPlayerLevelExp);

                    // Only one level-up is handled: with the numbers above, leftover = 150 + 80 −
                    // 100 − 100 = 30, and with the new level's thresholds 200 and 350 the
                    // carried-over fraction is 30 / 150 = 0.2.
                    if (_newPlayerExpRate >= 1.0f)
                    {
                        currentLevel++;
                        nextLevel++;

                        currentPlayerExp = currentPlayerExp + newPlayerExp - currentPlayerLevelExp - (nextPlayerLevelExp - currentPlayerLevelExp);
                        currentPlayerLevelExp = (float)DataTableManager.GetLVData(currentLevel).Player;
                        nextPlayerLevelExp = (float)DataTableManager.GetLVData(nextLevel).Player;

                        _nextLevelPlayerExpRate = currentPlayerExp / (nextPlayerLevelExp - currentPlayerLevelExp);
                        _nextLevel = currentLevel;
                    }
                    else
                    {
                        // Zero marks the no-level-up case and steers the tween branch below.
                        _nextLevelPlayerExpRate = 0;
                    }

                    bUpdateExpBar = true;

                    _playerProgressBar.value = _oldPlayerExpRate;
                }
                else
                {
                    // This is the last-level case: the bar is shown full and bUpdateExpBar stays
                    // false, so PlayerExpTweenEnd goes straight to ShowExtraAdd.
                    _playerProgressBar.value = 1;
                }
                // 漸變顯示
                float playerExpRate = Mathf.Min(_newPlayerExpRate, 1);

                // A level-up whose leftover is exactly zero also takes this branch and plays one
                // tween up to full. Setting PlayerLevelUpClose lets PlayerExpTweenEnd continue to
                // ShowExtraAdd when the bar stops short of full.
                if (_nextLevelPlayerExpRate == 0)
                {
                    _step = eSettleStep.Step_PlayerLevelUpClose;
                    _playerProgressBar.AddProgressTween(_oldPlayerExpRate, playerExpRate, 1f, 2f);
                }
                else
                {
                    // On a level-up the first tween fills to 1 and the second restarts from 0 up
                    // to the carried-over fraction.
                    _playerProgressBar.AddProgressTween(_oldPlayerExpRate, playerExpRate, 0.5f, 2f);
                    _playerProgressBar.AddProgressTween(0, _nextLevelPlayerExpRate, 0.5f, 0);
                }

                _playerProgressBar.PlayGrowUpTween();
            }
        }

        // A loss overrides the step, so with a bar update pending PlayerExpTweenEnd schedules
        // WaitForExit instead of running ShowExtraAdd.
        if (isWin == false)
        {
            _step = eSettleStep.Step_WaitForExit;
        }

        AudioController.StopMusic();
        if (isWin)
        {
            AudioController.PlayMusic("Win");
        }
        else
        {
            AudioController.PlayMusic("Lose");
        }
    }
        #endregion
    

    /// <summary>
    /// 玩家經驗條動畫播放完成後處理事件
    /// </summary>
    public void PlayerExpTweenEnd()
    {
        // bUpdateExpBar false means the bar was never animated from table data, so the flow goes
        // straight to the bonus display.
        if(bUpdateExpBar)
        {
            // A full bar means the level-up target was reached: the label switches to _nextLevel
            // and the level-up panel opens, and the flow resumes only when HideHudLevelUp is
            // called.
            if(_playerProgressBar.value >= 1)
            {
                if (Level != null)
                {
                    Level.text = _nextLevel.ToString();
                    _step = eSettleStep.Step_PlayerLevelUpOpen;
                    ShowHudLevelUp();
                    //顯示 Flash 效果
                    TweenScale tweenScale = Level.GetComponent<TweenScale>();
                    if(tweenScale != null)
                    {
                        tweenScale.ResetToBeginning();
                        tweenScale.PlayForward();
                    }
                }
            }
            else if(_step == eSettleStep.Step_WaitForExit)
            {
                // Cancelling first leaves a single pending WaitForExit, two seconds out, however
                // often this runs.
                CancelInvoke("WaitForExit");
                Invoke("WaitForExit", 2f);
            }
            else if (_step == eSettleStep.Step_PlayerLevelUpClose)
            {
                ShowExtraAdd();
            }
        }
        else
        {
            ShowExtraAdd();
        }
    }

    /// <summary>
    /// 顯示小精靈
    /// </summary>
    private void ShowCharacter()
    {
        // 顯示獎勵寵物
        if (DatabaseManager.playerData != null)
        {
            // Nothing is shown unless the sprite array has exactly one entry per team member,
            // because the loops below index the label, bar and style arrays by the same slot.
            BattleInfo battleInfo = DatabaseManager.playerData.CurrentBattleInfo;
            if (PetCharacter2DSprite.Length != BattleSetting.TEAM_MEMBER_COUNT)
            {
                return;
            }
            // 顯示戰鬥的寵物增加的經驗屬於隊伍單人的， 因此顯示自己上陣的寵物就好
            for (ushort i = 0; i < Mathf.Min(battleInfo.teamPet.Length, BattleSetting.TEAM_MEMBER_COUNT); i++)
            {
                // Empty slots keep whatever sprite and element style they already had.
                Pet petData = battleInfo.teamPet[i];
                if (petData != null)
                {
                    PetCharacter2DSprite[i].sprite2D = LoadPet2DSprite(petData.PetTextureName);
                    if (_petElementStyles[i] != null)
                    {
                        _petElementStyles[i].PetID = petData.PetID;
                    }
                }
                
            }
            //顯示夥伴小精靈
            if (PetPartner2DSprite != null)
            {
                PetPartner2DSprite.sprite2D = LoadPet2DSprite(battleInfo.GetBattleFriendPetName());                
            }
            // The friend's pet uses index INDEX_FRIEND of the style and label arrays, so those
            // arrays must reach that index.
            if (_petElementStyles[BattleSetting.INDEX_FRIEND] != null)
            {
                _petElementStyles[BattleSetting.INDEX_FRIEND].PetID = (ushort)battleInfo.GetBattleFriendPetID();
            }
            if (PetLevelLabels[BattleSetting.INDEX_FRIEND] != null)
            {
                PetLevelLabels[BattleSetting.INDEX_FRIEND].text = string.Format("{0}", battleInfo.GetBattleFriendPetLv());
            }
            bool isFriend = false;
            // The friend bonus appears only on a win with a battle friend who is already on the
            // friend list.
            if (isWin && _hudManager != null && _hudManager.BattleFriend != null)
            {
                isFriend = DatabaseManager.Instance.IsFriend(_hudManager.BattleFriend.FriendID);
                if (isFriend)
                {                    
                    _FriendAward.Show(1, 1);
                }
            }
            for (ushort i = 0; i < PetCharacter2DSprite.Length; i++)
            {
                // Every slot gets the same amount, e.g. ExtraExpRate 50 and rewardPetExtraExp 30
                // give an extra 15, so with rewardPetExp 100 a win grants 115 and a loss round(10)
                // = 10 with no extra.
                if (battleInfo != null)
                {                    
                    // 取得額外增加的經驗量
                    ushort extraExp = (ushort)Mathf.RoundToInt((DatabaseManager.playerData.CurrentBattleInfo.ExtraExpRate / 100.0f) * battleInfo.rewardPetExtraExp);
                    // 取得獎勵的寵物經驗量
                    ushort rewardPetExp = isWin ? (ushort)(battleInfo.rewardPetExp + extraExp) : (ushort)Mathf.RoundToInt(battleInfo.rewardPetExp * 0.1f);                    
                    // 顯示寵物增加的經驗
                    if (EXPTitles[i] != null)
                    {
                        // The gain label is switched on for every slot, including slots without a
                        // pet.
                        EXPTitles[i].SetActive(true);
                        ExpIncreasLabel expTitleLabel = HelpTools.GetComponentInChildren<ExpIncreasLabel>(EXPTitles[i], true);
                        if (expTitleLabel != null)
                        {
                            expTitleLabel.GainExp(rewardPetExp);
                        }
                    }
                    // 顯示寵物等級 
                    if (PetLevelLabels[i] != null && battleInfo.teamPet[i] != null)
                    {
                        // Only slots that hold a pet get a level label.
                        PetLevelLabels[i].text = string.Format("{0}", battleInfo.teamPet[i].Level);
                    }
                    // 顯示寵物經驗
                    if (battleInfo.teamPet[i] != null && _petsProgressBar[i] != null)
                    {
                        // 目前下個等級的經驗量
                        uint petNextLevelNeedEXP = battleInfo.teamPet[i].RequireEXP;
                        // Rates are relative to the pet's RequireEXP for its current level; the
                        // starting rate is capped at 1 but the new one is not, so a value of 1 or
                        // more means at least one level-up.
                        uint petNewNowEXP = battleInfo.teamPet[i].CurrentEXP + rewardPetExp;
                        float petEXPRate = Mathf.Min(((float)battleInfo.teamPet[i].CurrentEXP) / (petNextLevelNeedEXP * 1.0f), 1);                        
                        float petNewEXPRate = petNewNowEXP / (((float)battleInfo.teamPet[i].RequireEXP) * 1.0f);

                        ushort targetLevel = (ushort)(battleInfo.teamPet[i].Level + 1);
                        ushort nextLevel = (ushort)(targetLevel + 1);

                        if (petNewEXPRate >= 1.0f)
                        {
                            bool reachMaxLevel = false;

                            // One tween fills the rest of the current level, then the loop adds
                            // one tween per further level.
                            _petsProgressBar[i].AddProgressTween(petEXPRate, 1, 0.5f, 0);

                            // Each pass subtracts the requirement just filled and measures the
                            // rest against the next one. E.g. RequireEXP 100, CurrentEXP 80,
                            // reward 150: 230 gives 2.3; pass one leaves 130 against
                            // GetRequestExpByLevel(7), say 120, so 0→1; pass two leaves 10
                            // against, say, 150, so 0→0.067 and the loop ends.
                            while (petNewEXPRate >= 1.0f && reachMaxLevel == false)
                            {
                                // Past MaxLevel the requirement is taken as 1, so any leftover of
                                // at least 1 fills the bar, and the loop stops after this pass.
                                reachMaxLevel = nextLevel > battleInfo.teamPet[i].MaxLevel;

                                uint nowExp = petNewNowEXP - petNextLevelNeedEXP;
                                uint nextNewNowEXP = (uint)(reachMaxLevel ? 1 : (int)battleInfo.teamPet[i].GetRequestExpByLevel(nextLevel));
                                float nextEXPRate = Mathf.Min((float)nowExp / (nextNewNowEXP * 1.0f), 1);

                                _petsProgressBar[i].AddProgressTween(0, nextEXPRate, 0.5f, 0);

                                // A full bar carries into another pass unless the following level
                                // would pass MaxLevel, which breaks out at once.
                                if (nextEXPRate >= 1.0f && reachMaxLevel == false)
                                {
                                    targetLevel = nextLevel;
                                    nextLevel++;
                                    if (nextLevel > battleInfo.teamPet[i].MaxLevel)
                                    {
                                        reachMaxLevel = true;
                                        break;
                                    }
                                    petNextLevelNeedEXP = nextNewNowEXP;
                                    petNewNowEXP = nowExp;
                                    petEXPRate = 0;
                                }

                                petNewEXPRate = nextEXPRate;
                            }

                            // Each levelling slot passes the viewport point of its pet sprite, as
                            // seen by the HUD camera, to the HUD manager with its slot index.
                            if (_hudManager != null)
                            {
                                GameObject hudCameraIns = GameObject.FindGameObjectWithTag("HUDCamera");
                                if (hudCameraIns != null)
                                {
                                    Camera hudCamera = hudCameraIns.GetComponent<Camera>();
                                    if (hudCamera != null)
                                    {
                                        Vector3 labelPosition = hudCamera.WorldToViewportPoint(PetCharacter2DSprite[i].transform.position);
                                        _hudManager.InitialPetLevelUpEffectPosition(i, labelPosition);                                       
                                    }

                                }
                            }
                        }
                        else
                        {
                            // Without a level-up a single tween runs from the old fraction to the
                            // new one.
                            _petsProgressBar[i].AddProgressTween(petEXPRate, petNewEXPRate, 1f, 0);
                        }
                        _petsProgressBar[i].PlayGrowUpTween();
                    }
                }
            }
        }
    }

    public void OnPet1LevelIncrease()
    {
        // The slot's level label goes up only when its bar is exactly full, so calls while the bar
        // is partly filled do nothing. The label must still hold the number ShowCharacter wrote,
        // since it is read back with int.Parse.
        if (PetLevelLabels[0] != null && _petsProgressBar[0] != null)
        {
            if (_petsProgressBar[0].value == 1)
            {
                int nextLevel = int.Parse(PetLevelLabels[0].text) + 1;
                PetLevelLabels[0].text = string.Format("{0}", nextLevel);
                if (_hudManager != null)
                {
                    _hudManager.ShowPetLevelUpEffect(0);
                }
            }
        }
    }
    public void OnPet2LevelIncrease()
    {
        // Same as OnPet1LevelIncrease, for slot 1.
        if (PetLevelLabels[1] != null && _petsProgressBar[1] != null)
        {
            if (_petsProgressBar[1].value == 1)
            {
                int nextLevel = int.Parse(PetLevelLabels[1].text) + 1;
                PetLevelLabels[1].text = string.Format("{0}", nextLevel);
                if (_hudManager != null)
                {
                    _hudManager.ShowPetLevelUpEffect(1);
                }
            }
        }
    }
    public void OnPet3LevelIncrease()
    {
        // Same as OnPet1LevelIncrease, for slot 2.
        if (PetLevelLabels[2] != null && _petsProgressBar[2] != null)
        {
            if (_petsProgressBar[2].value == 1)
            {
                int nextLevel = int.Parse(PetLevelLabels[2].text) + 1;
                PetLevelLabels[2].text = string.Format("{0}", nextLevel);
                if (_hudManager != null)
                {
                    _hudManager.ShowPetLevelUpEffect(2);
                }
            }
        }
    }
    public void OnPet4LevelIncrease()
    {
        // Same as OnPet1LevelIncrease, for slot 3.
        if (PetLevelLabels[3] != null && _petsProgressBar[3] != null)
        {
            if (_petsProgressBar[3].value == 1)
            {
                int nextLevel = int.Parse(PetLevelLabels[3].text) + 1;
                PetLevelLabels[3].text = string.Format("{0}", nextLevel);
                if (_hudManager != null)
                {
                    _hudManager.ShowPetLevelUpEffect(3);
                }
            }
        }
    }
    /// <summary>
    /// 讀取小精靈的圖
    /// </summary>
    /// <param name="unitName"></param>
    Sprite LoadPet2DSprite(string unitName)
    {
        // A sprite missing from the units_sprite bundle is only logged by name; null is returned
        // and the slot shows no sprite.
        Sprite sprite = AssetBundleManager.Instance.GetAssetBundleMainAsset("units_sprite", unitName, typeof(Sprite)) as Sprite;
        if (sprite == null)
        {
            Debug.LogWarning(unitName);
        }
        return sprite;
    }

    void ShowHudLevelUp()
    {
        if (_playerLevelUpSettle != null)
        {
            // Shows the level-up panel with the level computed in ShowResult.
            _playerLevelUpSettle.ShowLevelUp(_nextLevel);
        }
    }

    /// <summary>
    /// Closing the level-up panel is what continues the flow after a player level-up.
    /// </summary>
    public void HideHudLevelUp()
    {
        if (_playerLevelUpSettle != null)
        {
            _playerLevelUpSettle.Hide();
        }
        _step = eSettleStep.Step_PlayerLevelUpClose;
        ShowExtraAdd();
    }
    /// <summary>
    /// 顯示職業加成
    /// </summary>
    private void ShowExtraAdd()
    {
        // Bonus displays appear only for multipliers above 1; when either shows, the treasure
        // waits one second so the bonus is seen first.
        bool delayedShow = false;
        if (DatabaseManager.playerData.user_exp_add > 1.0f)
        {
            if (_extraExp != null)
            {                
                NGUITools.SetActive(_extraExp.gameObject, true);                
            }
            delayedShow = true;
        }
        if (DatabaseManager.playerData.user_coin_add > 1.0f)
        {
            if (_extraCoin != null)
            {
                NGUITools.SetActive(_extraCoin.gameObject, true);
            }
            delayedShow = true;
        }

        if (delayedShow)
        {
            Invoke("ShowTreasure", 1f);
        }
        else
        {
            ShowTreasure();
        }
    }
    private void ShowTreasure()
    {
        _step = eSettleStep.Step_TreasureAppear;
        if (_hudManager != null)
        {            
            // The hide event is subscribed before ShowTreasure so that the box closing drives the
            // next step.
            _hudManager.OnTreasureBoxHide += HandleOnTreasureBoxHide;
        }
        if (_hudManager != null)
        {
            _hudManager.ShowTreasure();
        }
    }

    void HandleOnTreasureBoxHide()
    {
        // Unsubscribing first stops a later hide event from rerunning this step. Friends get the
        // extra award and the exit prompt after one second; others are asked to add the friend
        // first.
        _step = eSettleStep.Step_TreasureRewardDisappear;
        if (_hudManager != null)
        {
            _hudManager.OnTreasureBoxHide -= HandleOnTreasureBoxHide;
        }
        //是好友
        bool isFriend = false;
        if (_hudManager != null && _hudManager.BattleFriend != null)
        {
            isFriend = DatabaseManager.Instance.IsFriend(_hudManager.BattleFriend.FriendID);
        }
        if (isFriend)
        {
            if (_hudManager != null && _extraAward != null)
            {
                _extraAward.Show(_hudManager.AwardType, _hudManager.AwardValue);
            }
            CancelInvoke("WaitForExit");
            Invoke("WaitForExit", 1f);
        }
        else
        {
            _step = eSettleStep.Step_AskForFriendStart;
            OnShowAskFriend();
        }
        
    }

    private void SkipDelayExitBattle()
    {
        // Acts only in the WaitForExit step, running the same exit as a click.
        if (_step == eSettleStep.Step_WaitForExit)
        {
            OnClick();
        }
    }

    /// <summary>
    /// 邀請好友
    /// </summary>
    private void OnShowAskFriend()
    {
        if (_hudManager != null)
        {
            _hudManager.ShowAskFriend();
            // Removing before adding keeps one subscription even when this runs more than once.
            _hudManager.OnCloseFriendAsk -= HandleOnCloseFriendAsk;
            _hudManager.OnCloseFriendAsk += HandleOnCloseFriendAsk;
        }        
    }

    void HandleOnCloseFriendAsk()
    {
        // Reached when the friend prompt closes; it shows the extra award and schedules the exit
        // prompt the same way as the friend path.
        if (_hudManager != null && _extraAward != null)
        {
            _extraAward.Show(_hudManager.AwardType, _hudManager.AwardValue);
        }

        _hudManager.OnCloseFriendAsk -= HandleOnCloseFriendAsk;

        CancelInvoke("WaitForExit");
        Invoke("WaitForExit", 1f);

    }
    /// <summary>
    /// 顯示結算結束可以點擊離開場景
    /// </summary>
    private void WaitForExit()
    {
        if (_finger != null)
        {
            // Shows the tap hint and opens the step that OnClick checks before leaving.
            _finger.SetActive(true);
        }
        _step = eSettleStep.Step_WaitForExit;
        CancelInvoke("SkipDelayExitBattle");
    }
    /// <summary>
    /// 結算時點擊畫面觸發
    /// </summary>
    public void OnClick()
    {
        if (_step == eSettleStep.Step_WaitForExit)
        {
            CancelInvoke("SkipDelayExitBattle");
            // Moving to Step_Exit first makes later clicks do nothing once the scene change has
            // started.
            _step = eSettleStep.Step_Exit;
            GameObject clickIns = GameObject.FindGameObjectWithTag("ClickBattleManager");
            if (clickIns != null)
            {
                ClickBattleManager clickBattleManager = clickIns.GetComponent<ClickBattleManager>();
                clickBattleManager.ForceLeaveBattleScene();
            }
            UICamera.genericEventHandler = null;
        }
    }
    /// <summary>
    /// 回復地圖離開戰鬥場景
    /// </summary>
    public void ButtonClickLeaveBattleToParty()
    {
        // Unlike OnClick, this leaves for the party screen without checking the step.
        UICamera.genericEventHandler = null;
        GameObject clickIns = GameObject.FindGameObjectWithTag("ClickBattleManager");
        if (clickIns != null)
        {
            ClickBattleManager clickBattleManager = clickIns.GetComponent<ClickBattleManager>();
            clickBattleManager.ForceLeaveBattleSceneToParty();
        }
    }

    void OnDestroy()
    {
        // Sprites loaded by LoadPet2DSprite are unloaded and their references cleared, then unused
        // assets are released and a garbage collection is forced.
        if (_hudManager != null)
        {
            _hudManager.OnCloseFriendAsk -= HandleOnCloseFriendAsk;
        }

        for (int i = 0; i < PetCharacter2DSprite.Length; i++)
        {
            if (PetCharacter2DSprite[i] != null && PetCharacter2DSprite[i].sprite2D != null)
            {
                Resources.UnloadAsset(PetCharacter2DSprite[i].sprite2D);
                PetCharacter2DSprite[i].sprite2D = null;
            }
        }

        if (PetPartner2DSprite != null && PetPartner2DSprite.sprite2D != null)
        {
            Resources.UnloadAsset(PetPartner2DSprite.sprite2D);
            PetPartner2DSprite.sprite2D = null;
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
