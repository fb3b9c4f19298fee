/*
 * Runs one click-battle scene. Awake and Start load the battle HUD, the item HUD and the settle UI
 * under the UI root, then read the pending BattleInfo and build the team, the wall row, the wave
 * list and the pooled effects. After a one-second delay and a three-second countdown,
 * isBattleStart is set. FixedUpdate invokes UpdateFunction, which advances the stage clock and
 * fever timer and spawns enemies wave by wave through UnitManager. Attack reports from the UI
 * drive combos and fever, and one second later charge the matching pet's skill and fire a
 * projectile. BattleEnd records win or loss and hands off to the result screen or the main scene.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using com.Lorvoro;
using com.Lorvoro.PuzzleBattle;
using UnityEngine;
using Object = UnityEngine.Object;

public class ClickBattleManager : MonoBehaviour
{
    /// <summary>
    /// Instantiated in LoadUIFromResource. Most callers null-check it, but InitializeAllAtlas,
    /// IniPetData, FillSkillCharge and both attack handlers use it directly, so they need that
    /// prefab load to have succeeded.
    /// </summary>
    private ClickBattleUI _clickBattleUI;
    private HUDManager _battleHUDManagerUI;
    private UI_Settle_Function _uiSettle_Function;
    /// <summary>
    /// The three instantiated UI objects are parented, zeroed and layered under this root only when
    /// it is assigned; otherwise they stay wherever Instantiate put them.
    /// </summary>
    public UIRoot _UIRoot;

    private int _wallDurability;

    public int WallDurability
    {
        get { return _wallDurability; }
        set
        {
            // Clamps into [0, WallMaxDurability] before the UI sees the value. With a maximum of
            // 200, setting 250 stores 200 and setting -5 stores 0, so additions from recovery and
            // subtractions from hits never leave the range.
            _wallDurability = Mathf.Clamp(value, 0, WallMaxDurability);
            if (_clickBattleUI != null)
            {
                // Multiplying by 1.0f forces float division. For 150 of 200 this gives 0.75
                // instead of the integer result 0.
                var percentage = _wallDurability/(_wallMaxDurability*1.0f);
                _clickBattleUI.UpdateWallValue(percentage, _wallDurability);
            }
        }
    }

    private int _wallMaxDurability;

    public int WallMaxDurability
    {
        get { return _wallMaxDurability; }
        // IniPetData sets this before assigning WallDurability. The durability setter clamps
        // against this value, so assigning in the other order would clamp the starting durability
        // to the old maximum.
        protected set { _wallMaxDurability = value; }
    }

    /// <summary>
    /// Waves whose WaveTime has been reached, held as clones taken from restEnemyWaves.
    /// ProcessEnemySpawn decrements the clones' counters and removes each wave once its
    /// EnemyAmountTotal reaches zero.
    /// </summary>
    private List<WaveInfo> currentWaves = new List<WaveInfo>();
    /// <summary>
    /// Upper bound, in seconds, of the random gap ProcessEnemySpawn waits between spawn ticks.
    /// </summary>
    public int SpawnDelay = 2;
    /// <summary>
    /// Indexed by team slot. The attack and skill code index it with (int)eElementCubeType, so the
    /// element order of the enum must match the slot order of the team.
    /// </summary>
    private Pet[] petInfo;
    private BattlePet[] _battlePets;
    private FriendPet _friendPet;
    // Where the helper's pet stands under the battle manager; effects take its depth.
    private static readonly Vector3 FriendPetLocalPosition = new Vector3(2f, 2.6f, 20f);
    /// <summary>
    /// Sent as the pet id in MissionCheckReward.
    /// </summary>
    private Int32 _friendID;

    private PetTeam TeamInfo;
    private BattleSkill[] playerSkills;
    private LeaderSkill _leaderSkill;
    /// <summary>
    /// Copied from the battle UI in PreBattleStart and used as the divisor in
    /// CalculateWorldPositionFromCenter. Until then it stays 1, so conversions done earlier are
    /// unscaled.
    /// </summary>
    private float pixelSizeAdjustment = 1f;

    /// <summary>
    /// The grid settings are passed to UnitManager.IniGridInfo in Start and are also used by
    /// IniAreaPoint to size the skill target rectangles.
    /// </summary>
    public Vector3 unitGridStartPosition = new Vector3(-4.5f, 3f, 10f);
    public float battleFieldGridWidth = 1f;
    public float battleFieldGridHeight = 1f;
    public int battleFieldGridColumnCount = 15;
    public int battleFieldGridRowCount = 4;
    /// <summary>
    /// Grid column holding the wall units. IniAreaPoint also uses it as the number of columns,
    /// counted from the grid start, that make up the enemy area.
    /// </summary>
    public int WallGridPosition = 4;

    /// <summary>
    /// Stage clock compared with each wave's WaveTime. ProcessTime advances it only while no enemy
    /// is alive, and OnAllDead can jump it forward.
    /// </summary>
    float StageSpawnTime;
    List<WaveInfo> restEnemyWaves;
    /// <summary>
    /// Smallest WaveTime still waiting in restEnemyWaves, or float.MaxValue once none are left. It
    /// starts at 0, so the first spawn tick checks the waves at once.
    /// </summary>
    float nextCheckNewWaveTime;
    StagePoint currentStagePoint;
    /// <summary>
    /// Sum of EnemyAmountTotal over all waves, computed once in IniWaveData. It is the denominator
    /// of StageProgress.
    /// </summary>
    int TotalEnemyAmount;

    private int _restEnemyAmount;
    public int RestEnemyAmount
    {
        get { return _restEnemyAmount; }
        protected set { _restEnemyAmount = value; }
    }

    public float StageProgress
    {
        get
        {
            // Fraction of enemies still to defeat. With 30 left of 120 this returns 0.25; it falls
            // toward 0 as OnUnitDead decrements RestEnemyAmount.
            return (float)RestEnemyAmount / (float)TotalEnemyAmount;
        }
    }

    /// <summary>
    /// Finished combo popups kept for reuse by GetComboEffect. OnComboEffectFinished adds to it up
    /// to maxUsedComboEffectSize and destroys any popup beyond that.
    /// </summary>
    List<ComboDisplayEffect> usedComboEffect = new List<ComboDisplayEffect>();
    int maxUsedComboEffectSize = 10;
    public int IntoFeverModeComboCount = 15;
    
    public float FeverModeFeverTime = 15.0f;

    /// <summary>
    /// Time.time before which ProcessEnemySpawn returns without doing anything.
    /// </summary>
    float NextSpawnTime;
    /// <summary>
    /// Multicast delegate assembled in Awake (ProcessTime, then ProcessEnemySpawn) and invoked each
    /// FixedUpdate. Disabling the component stops FixedUpdate, so both stop together while paused.
    /// </summary>
    System.Action UpdateFunction;
    
    /// <summary>
    /// True only between BattleStart and BattleEnd. It gates spawning, the all-dead check, and
    /// Pause and UnPause.
    /// </summary>
    bool isBattleStart;

    /// <summary>
    /// Static so EnterBattle can store it before the scene loads and the new scene's manager can
    /// read it in StartStage. StartStage clears it after use.
    /// </summary>
    private static BattleInfo _battleInfo = null;

    /// <summary>
    /// Static cache of prefabs loaded from the "battle_effect" bundle, keyed by asset name and
    /// shared by GetProjectile and GetSkillEffect. A name that failed to load is cached as null and
    /// is not looked up again. BattleEnd empties it.
    /// </summary>
    public static Dictionary<string, GameObject> _resourcesGameObjects = new Dictionary<string, GameObject>();
    private UICamera _hudCamera;
    private bool _isWin;

    /// <summary>
    /// Total-combo display. Awake caches its blending-speed component, animator and sprites,
    /// including inactive ones, and then hides it.
    /// </summary>
    [SerializeField] 
    private GameObject ComboDisplayTween;
    
    /// <summary>
    /// Sprites whose alpha TweenComboTotalAlpha fades out and ResetComboTotalAlpha restores.
    /// </summary>
    private SpriteRenderer[] ComboTotalSprites;

    [SerializeField] 
    private ComboDisplayEffect comboDisplayEffect;

    [SerializeField]
    private List<Sprite> _numberSprites;

    /// <summary>
    /// Latest combo count from ComboCountUpdate. SetComboDisplay shows the total display only while
    /// it is above zero.
    /// </summary>
    private Int32 _comboCount;

    private CountDownBlendingSpeed _comboTotalCountDownBlendingSpeed;

    private Animator _comboCountAnimator;

    [SerializeField] 
    private Number2DSprite ComboCount;

    private int _feverComboCounter;

    public int FeverComboCounter
    {
        get { return _feverComboCounter; }
        protected set
        {
            _feverComboCounter = value;
            // Fever starts only when the count reaches the combo line, no fever is running, and
            // the two-second cooldown after the last fever is over. If the line were 15, a count
            // of 15 would set FeverTime to the base fever time plus the team's FeverExtend.
            if (!IsFever && !skipFewSecondAfterFeverMode && _feverComboCounter >= BattleConst.FeverModeComboLine)
            {
                FeverTime = BattleConst.FeverModeFeverTime + TeamInfo.FeverExtend;
            }
        }
    }

    /// <summary>
    /// Set by DeactivateFever and cleared two seconds later by ResetSkipFewSecondAfterFeverMode.
    /// While set, combos cannot start a new fever.
    /// </summary>
    private bool skipFewSecondAfterFeverMode;

    private float _feverTime;

    public float FeverTime
    {
        get { return _feverTime; }
        protected set
        {
            // Side effects run only when the value crosses zero. Rising from zero starts the
            // PauseFewSec entrance; falling to zero or below calls DeactivateFever. Ordinary
            // per-tick decrements take the else branch and only store the value.
            if ((_feverTime <= 0 && value > 0) || ((value <= 0) && _feverTime > 0))
            {
                // Stored before branching, so a re-entrant set from DeactivateFever sees the new
                // value and takes the plain branch. A tick from 0.01 to -0.01 crosses zero, and
                // DeactivateFever then resets the field to 0.
                _feverTime = value;

                if (_feverTime > 0)
                {
                    StartCoroutine(PauseFewSec());
                }
                else
                {
                    DeactivateFever();
                }
            }
            else
            {
                _feverTime = value;
            }
        }
    }

    public bool IsFever
    {
        get
        {
            return FeverTime > 0;
        }
    }

    /// <summary>
    /// One WallUnit per grid row, built in IniWall. UnRegistEvent and OnDestroy iterate it, so both
    /// rely on IniWall having created the list.
    /// </summary>
    private List<WallUnit> _walls;
    /// <summary>
    /// While true, WallDamaged ignores all damage and wall-hit effects are shown in their steel
    /// form.
    /// </summary>
    private bool _steelOn;
    /// <summary>
    /// Scene effects for the items, indexed 0 HP recover, 1 steel wall, 2 cube change, 3 combo time
    /// extend. Each index is hidden by the matching DeactivateUseItemN method.
    /// </summary>
    public GameObject _hpRestoreEffect;
    public List<GameObject> _useItemEffects;
    public UIAtlas _clickBattleAtlas;
    public AudioClip[] OnWallHitClip = new AudioClip[0];

    private void Awake()
    {
		// The HUD camera's SetCameraAspect component is turned off for the battle scene.
		GameObject HUDCam = GameObject.FindGameObjectWithTag("HUDCamera");
		if(HUDCam != null)
		{
			SetCameraAspect setCamSize = HUDCam.GetComponent<SetCameraAspect>();
			if(setCamSize != null)
			{
				setCamSize.enabled = false;
			}
		}

        // Within each fixed tick the stage clock and fever timer advance before the spawn check
        // reads the clock.
        UpdateFunction += ProcessTime;
        UpdateFunction += ProcessEnemySpawn;

        // Created here so that Start can use UnitManager.Instance for the grid, the walls and
        // event registration.
        if (UnitManager.Instance == null)
            gameObject.AddComponent<UnitManager>();

        isBattleStart = false;

        GameObject hudCameraObj = GameObject.FindGameObjectWithTag("HUDCamera");
        if (hudCameraObj != null)
        {
            _hudCamera = hudCameraObj.GetComponent<UICamera>();
            // The HUD camera uses 2D events during the battle; BattleEnd switches it back to
            // UI_3D.
            _hudCamera.eventType = UICamera.EventType.UI_2D;
        }

        if (comboDisplayEffect != null)
        {
            comboDisplayEffect.gameObject.SetActive(false);
        }

        if (ComboDisplayTween != null)
        {
            // Looked up with inactive children included, because the display is hidden just below.
            _comboTotalCountDownBlendingSpeed = HelpTools.GetComponentInChildren<CountDownBlendingSpeed>(ComboDisplayTween, true);
            
            _comboCountAnimator = HelpTools.GetComponentInChildren<Animator>(ComboDisplayTween, true);

            ComboDisplayTween.gameObject.SetActive(false);

            ComboTotalSprites = ComboDisplayTween.GetComponentsInChildren<SpriteRenderer>(true);
        }
        
        // Sized by team member count here and filled later: petInfo and playerSkills in
        // IniPetData, _battlePets in PreInstantiate.
        petInfo = new Pet[BattleSetting.TEAM_MEMBER_COUNT];
        _battlePets = new BattlePet[BattleSetting.TEAM_MEMBER_COUNT];
        playerSkills = new BattleSkill[BattleSetting.TEAM_MEMBER_COUNT];

        Number2DSprite[] numberSprites = GetComponentsInChildren<Number2DSprite>(true);
        // Digit sprites are distributed only when both this object's Number2DSprites and the
        // serialized sprite list are non-empty.
        if (numberSprites.Length > 0 && _numberSprites.Count > 0)
        {
            for (int i = 0; i < numberSprites.Length; i++)
            {
                numberSprites[i].SetNumberSprite(_numberSprites.ToArray());
            }
        }

        // One queue per element. QueueAttack fills them and ClearQueueAttack empties all four.
        _petAttackQueueEarth = new Queue<int>();
        _petAttackQueueWater = new Queue<int>();
        _petAttackQueueFire = new Queue<int>();
        _petAttackQueueWind = new Queue<int>();
        
        // Passed by reference to the three UI objects in InitializeAllAtlas and released in
        // BattleEnd.
        _clickBattleAtlas = (UIAtlas)Resources.Load("Atlas/ClickBattle/ClickBattleAtlas", typeof(UIAtlas));
    }
    
    private void Start()
    {
        // UI loads first because StartStage needs it: IniPetData sets cube rates on the cube
        // controller and PreInstantiate calls InitialCube.
        LoadUIFromResource();
        
        UnitManager.LAYER_UNIT = LayerSetting.UNIT;
        UnitManager.LAYER_WALL = LayerSetting.WALL;
        // The grid must exist before StartStage, since IniWall creates one wall per
        // UnitManager.Get_GridRows row.
        UnitManager.Instance.IniGridInfo(unitGridStartPosition,
                                         battleFieldGridWidth,
                                         battleFieldGridHeight,
                                         battleFieldGridColumnCount,
                                         battleFieldGridRowCount);

        // Both pools are attached before StartStage, whose PreInstantiate fills them through
        // GetProjectile and GetSkillEffect.
        gameObject.AddComponent<ProjectilePool>().poolCapacity = 12;
        gameObject.AddComponent<SimpleEffectPool>();
        UnitManager.Instance.RegeisterAllDeadEvent(OnAllDead);
        UnitManager.Instance.RegeisterUnitDeadEvent(OnUnitDead);
        UnitManager.Instance.RegeisterUnitDropGoldEvent(OnUnitDeadDropGold);
        UnitManager.Instance.RegeisterOnUnitDamaged(HUDManager.ShowDamageValue);

        RegistEvent();

        StartStage();

        InitializeAllAtlas();

        // Keeps FixedUpdate off during setup, so neither the stage clock nor spawning runs until
        // PreBattleStart enables the component.
        enabled = false;

        _isWin = false;
        
        // After one second PreBattleStart enables the component and starts the countdown;
        // BattleStart follows three seconds after that.
        Invoke("PreBattleStart",1);
    }

    private void LoadUIFromResource()
    {
        // Each of the three prefabs is loaded, instantiated, parented under the UI root at zero
        // position and unit scale, and moved to its layer. The local prefab reference is then
        // dropped.
        ClickBattleUI clickBattleUIPrefab = (ClickBattleUI)Resources.Load("Prefabs/BattleScene/ClickBattleHUD", typeof(ClickBattleUI));
        _clickBattleUI = Instantiate(clickBattleUIPrefab) as ClickBattleUI;
        if (_UIRoot != null && _clickBattleUI != null)
        {
            _clickBattleUI.transform.parent = _UIRoot.transform;
            _clickBattleUI.transform.localPosition = Vector3.zero;
            _clickBattleUI.transform.localScale = Vector3.one;
            NGUITools.SetLayer(_clickBattleUI.gameObject, (int)GameLayer.UIBattle);
            if (_clickBattleUI.wallRoot != null)
            {
                NGUITools.SetLayer(_clickBattleUI.wallRoot.gameObject, (int)GameLayer.kWallBreakEffect);
            }
        }

        clickBattleUIPrefab = null;

        HUDManager battleHUDManagerPrefab = (HUDManager)Resources.Load("Prefabs/BattleScene/BattleHUDManager", typeof(HUDManager));
        _battleHUDManagerUI = Instantiate(battleHUDManagerPrefab) as HUDManager;
        if (_UIRoot != null && _battleHUDManagerUI != null)
        {
            _battleHUDManagerUI.transform.parent = _UIRoot.transform;
            _battleHUDManagerUI.transform.localPosition = Vector3.zero;
            _battleHUDManagerUI.transform.localScale = Vector3.one;
            NGUITools.SetLayer(_battleHUDManagerUI.gameObject, LayerSetting.HUDManger);
        }

        battleHUDManagerPrefab = null;

        UI_Settle_Function uiSettle_FunctionPrefab = (UI_Settle_Function)Resources.Load("Prefabs/BattleScene/SettleUI", typeof(UI_Settle_Function));
        _uiSettle_Function = Instantiate(uiSettle_FunctionPrefab) as UI_Settle_Function;
        if (_UIRoot != null && _uiSettle_Function != null)
        {
            _uiSettle_Function.transform.parent = _UIRoot.transform;
            _uiSettle_Function.transform.localPosition = Vector3.zero;
            _uiSettle_Function.transform.localScale = Vector3.one;
            NGUITools.SetLayer(_uiSettle_Function.gameObject, (int)GameLayer.UIBattle);
            if (_clickBattleUI != null)
            {
                // The settle UI is handed to the battle UI and kept hidden until the result is
                // shown.
                _clickBattleUI._uiSettle_Function = _uiSettle_Function;
            }
            NGUITools.SetActive(_uiSettle_Function.gameObject, false);
        }
        
        uiSettle_FunctionPrefab = null;

        // After the prefab references are dropped, unused assets are unloaded and a garbage
        // collection is forced while the scene is still loading.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

    }

    private void InitializeAllAtlas()
    {
        // Every UI receives the same atlas. All three references are dereferenced without null
        // checks, so each prefab load must have succeeded.
        _clickBattleUI.InitialAllAtlas(ref _clickBattleAtlas);
        _battleHUDManagerUI.InitialAllAtlas(ref _clickBattleAtlas);
        _uiSettle_Function.InitialAllAtlas(ref _clickBattleAtlas);
    }

    private void RegistEvent()
    {
        // Every subscription added here has a matching removal in UnRegistEvent, which OnDestroy
        // calls. A handler added in one place must be removed in the other.
        if (_clickBattleUI != null)
        {
            _clickBattleUI.OnPauseClick += HandleOnPauseClick;
            _clickBattleUI.FeverComboCountUpdate += HandleFeverComboCountUpdate;

            _clickBattleUI.OnShowBattleResult += HandleOnShowBattleResult;

            _clickBattleUI.OnUISkillIconClick += HandleOnUISkillIconClick;

            if (_clickBattleUI._cubeController != null)
            {
                _clickBattleUI._cubeController.OnCubeSPIGain += HandleOnCubeSPIGain;
                _clickBattleUI._cubeController.OnCubeChangeType += HandleOnCubeChangeType;
                _clickBattleUI._cubeController.OnComboFadeOut += HandleOnComboFadeOut;
            }
        }

        if (_battleHUDManagerUI != null)
        {
            _battleHUDManagerUI.OnExitBattleClick += HandleOnExitBattleClick;
            _battleHUDManagerUI.OnSteelWallOn += HandleOnSteelWallOn;
            _battleHUDManagerUI.OnHPRecoverOn += HandleOnHPRecoverOn;

            _battleHUDManagerUI.OnChangeCubeTypeOn += HandleOnChangeCubeTypeOn;
            _battleHUDManagerUI.OnComboTimeExtendOn += HandleOnComboTimeExtendOn;
        }
    }

    private void UnRegistEvent()
    {
        if (_clickBattleUI != null)
        {
            _clickBattleUI.OnPauseClick -= HandleOnPauseClick;
            _clickBattleUI.FeverComboCountUpdate -= HandleFeverComboCountUpdate;

            _clickBattleUI.OnShowBattleResult -= HandleOnShowBattleResult;

            _clickBattleUI.OnUISkillIconClick -= HandleOnUISkillIconClick;

            if (_clickBattleUI._cubeController != null)
            {
                _clickBattleUI._cubeController.OnCubeSPIGain -= HandleOnCubeSPIGain;
                _clickBattleUI._cubeController.OnCubeChangeType -= HandleOnCubeChangeType;
                _clickBattleUI._cubeController.OnComboFadeOut -= HandleOnComboFadeOut;
            }
        }

        if (_battleHUDManagerUI != null)
        {
            _battleHUDManagerUI.OnExitBattleClick -= HandleOnExitBattleClick;
            _battleHUDManagerUI.OnSteelWallOn -= HandleOnSteelWallOn;
            _battleHUDManagerUI.OnHPRecoverOn -= HandleOnHPRecoverOn;

            _battleHUDManagerUI.OnChangeCubeTypeOn -= HandleOnChangeCubeTypeOn;
            _battleHUDManagerUI.OnComboTimeExtendOn -= HandleOnComboTimeExtendOn;
        }

        // Wall subscriptions were added in IniWall rather than RegistEvent, so they are removed
        // here as well.
        for (int i = 0; i < _walls.Count; i++)
        {
            _walls[i].OnWallIndexHit -= HandleOnWallIndexHit;
        }
    }

    private void PreBattleStart()
    {
        enabled = true;

        if (_clickBattleUI != null)
        {
            // The UI's pixel scale is read here and then used for every UI-to-world conversion
            // after this point.
            pixelSizeAdjustment = _clickBattleUI.PixelSizeAdjustment;
            _clickBattleUI.PreBattleStart();
        }

        InitialItemUse();

        if (_battleHUDManagerUI != null)
        {
            _battleHUDManagerUI.ShowCountDown();
        }
        
        // Units may not spawn and the battle does not count as started until three seconds after
        // the countdown appears.
        Invoke("BattleStart", 3);
    }

    private void BattleStart()
    {
        isBattleStart = true;
        
        if (_clickBattleUI != null)
        {
            _clickBattleUI.BattleStart();
        }

        if (_battleHUDManagerUI != null)
        {
            _battleHUDManagerUI.HideCountDown();
        }
    }

    private void ClearQueueAttack()
    {
        _petAttackQueueEarth.Clear();
        _petAttackQueueWater.Clear();
        _petAttackQueueFire.Clear();
        _petAttackQueueWind.Clear();
    }

    private Queue<int> _petAttackQueueEarth;
    private Queue<int> _petAttackQueueWater;
    private Queue<int> _petAttackQueueFire;
    private Queue<int> _petAttackQueueWind;

    /// <summary>
    /// Appends the cube count to the queue of its element. Any other cube type is dropped.
    /// </summary>
    private void QueueAttack(eElementCubeType cubeType, int cubeCount)
    {
        if (cubeType == eElementCubeType.EarthCube)
        {
            _petAttackQueueEarth.Enqueue(cubeCount);
        }
        else if (cubeType == eElementCubeType.WaterCube)
        {
            _petAttackQueueWater.Enqueue(cubeCount);
        }
        else if (cubeType == eElementCubeType.FireCube)
        {
            _petAttackQueueFire.Enqueue(cubeCount);
        }
        else if (cubeType == eElementCubeType.WindCube)
        {
            _petAttackQueueWind.Enqueue(cubeCount);
        }
    }

    private void HandleAllAttack(eElementCubeType cubeType, int cubeCount, Vector3 worldPos)
    {
        // Nothing is fired when no enemy is alive or no cubes were cleared; in that case the
        // wall's HP recovery is also skipped.
        if (UnitManager.EnemyCount <= 0 || cubeCount == 0)
            return;

        // The cube type is used directly as the team slot. _battlePets is indexed without a bounds
        // check, so that slot's pet must have been loaded.
        int pet = (int)cubeType;

        _battlePets[pet].Attack(false);

        if (HelpTools.ArrayBoundCheck(petInfo, pet) && petInfo[pet] != null)
        {
            ProjectileAttack projectile = GetProjectile(petInfo[pet].ProjectilePrefab);
            if (projectile == null)
                return;

            projectile.Type = ProjectileAttack.eProjectileType.Normal;
            projectile.transform.position = worldPos;
            projectile.transform.right = Vector3.left; //小白球飛行的方向
            projectile.Enable();
            // A new DamageInfo per shot keeps no value from the projectile's earlier use.
            projectile.DMGInfo = new DamageInfo();
            
            int attackPowerBase = petInfo[pet].GetAttackPower();
            
            float attackUpResult = TeamInfo.CheckAttackUp_RemoveCubeXNumberAddYRate(cubeCount);
            
            // Base power is scaled by the team's cube-count bonus and rounded. A base of 100 with
            // a rate of 1.2 gives 120, and the combo-aware formula then uses the UI's current
            // combo count.
            int attackPowerNew = Mathf.RoundToInt(attackPowerBase*attackUpResult);

            projectile.DMGInfo.value = BattleSetting.AttackPowerFormula_WithBrickCount(attackPowerNew, cubeCount, _clickBattleUI.ComboCount);

            projectile.Speed = petInfo[pet].ProjectileSpeed;

            Vector3 projectilePosition = projectile.transform.position;
        }

        // The team's HPRecover is added to the wall on every attack that gets this far; the setter
        // clamps the result. A missing projectile returns before this step.
        if (TeamInfo.HPRecover > 0)
        {
            WallDurability += (int)TeamInfo.HPRecover;
        }
    }

    /// <summary>
    /// Same damage path as HandleAllAttack, but the projectile starts 2.5 units to the right of the
    /// nearest enemy instead of at a given point. The early return guarantees at least one enemy,
    /// and only the first returned position is used.
    /// </summary>
    private void HandleAttack(eElementCubeType cubeType, int cubeCount)
    {
        if (UnitManager.EnemyCount <= 0 || cubeCount == 0)
        {
            return;
        }
        int pet = (int)cubeType;

        _battlePets[pet].Attack(false);

        Vector3[] enemyPos = UnitManager.GetNearestEnemysWorldPos(cubeCount);

        if (HelpTools.ArrayBoundCheck(petInfo, pet) && petInfo[pet] != null)
        {
            ProjectileAttack projectile = GetProjectile(petInfo[pet].ProjectilePrefab);
            if (projectile == null)
                return;

            projectile.Type = ProjectileAttack.eProjectileType.Normal;
            projectile.transform.position = enemyPos[0] + Vector3.right * 2.5f; //由地面的特效 射出武器
            projectile.transform.right = Vector3.left;
            projectile.Enable();
            projectile.DMGInfo = new DamageInfo();

            int attackPowerBase = petInfo[pet].GetAttackPower();

            float attackUpResult = TeamInfo.CheckAttackUp_RemoveCubeXNumberAddYRate(cubeCount);

            int attackPowerNew = Mathf.RoundToInt(attackPowerBase*attackUpResult);

            projectile.DMGInfo.value = BattleSetting.AttackPowerFormula_WithBrickCount(attackPowerNew, cubeCount, _clickBattleUI.ComboCount);

            projectile.Speed = petInfo[pet].ProjectileSpeed;

            Vector3 projectilePosition = projectile.transform.position;
        }

        if (TeamInfo.HPRecover > 0)
        {
            WallDurability += (int)TeamInfo.HPRecover;
        }
    }

    private void StartStage()
    {
        // A BattleInfo stored by EnterBattle takes precedence; otherwise the player's current
        // battle is used.
        if (_battleInfo == null && DatabaseManager.playerData != null)
        {
            _battleInfo = DatabaseManager.playerData.CurrentBattleInfo;
        }

        // Setup runs only once per manager, because currentStagePoint stays set afterwards.
        if (_battleInfo != null && currentStagePoint == null)
        {
            StageSpawnTime = 0;
            currentStagePoint = _battleInfo.Stage;

            // The order matters. IniPetData builds TeamInfo, which IniWall reads for resistance.
            // IniWaveData fills restEnemyWaves, which PreInstantiate walks. InitialBackground
            // reads _battleInfo before it is cleared below.
            IniPetData();
            IniWall();

            IniWaveData();

            PreInstantiate();

            IniAreaPoint();

            InitialBackground();
        }

        // Cleared so that a later battle must supply its own info.
        _battleInfo = null;
    }

    void InitBattleItemAddBuff()
    {
    }

    private void IniWaveData()
    {
        if (currentStagePoint == null)
        {
            Debug.LogError("Something wrong");
            return;
        }

        // Works on a copy, because ProcessEnemySpawn removes waves from this list as they are
        // released.
        restEnemyWaves = new List<WaveInfo>(DataTableManager.GetStageWaves(currentStagePoint.ID));

        if (restEnemyWaves.Count == 0)
        {
            // A stage with no waves is won immediately.
            BattleEnd(true);
        }

        TotalEnemyAmount = 0;
        foreach (WaveInfo w in restEnemyWaves)
            TotalEnemyAmount += w.EnemyAmountTotal;

        RestEnemyAmount = TotalEnemyAmount;
    }

    private void IniWall()
    {
        if (UnitManager.Instance != null)
        {
            UnitManager unitMgr = UnitManager.Instance;

            float resistantRate = 1.0f;

            _walls = new List<WallUnit>();
            if (TeamInfo != null)
            {
                // The team stores resistance as a percentage: 80 becomes 0.8. Without a team the
                // walls keep 1.0.
                resistantRate = TeamInfo.resistantRate / 100f;
            }
            for (int row = 0; row < UnitManager.Get_GridRows(); row++)
            {
                // One wall per grid row at column WallGridPosition, with the row number as its
                // wall index. Rows where AddWall returns null get no wall and no hit subscription.
                WallUnit wu = unitMgr.AddWall(new GridPos(WallGridPosition, row), resistantRate, row);
                if (wu != null)
                {
                    wu.OnWallIndexHit += HandleOnWallIndexHit;
                    _walls.Add(wu);
                }
            }

            // Registered once for all walls, so every wall hit lowers the same shared durability.
            unitMgr.RegeisterOnWallHit(WallDamaged);
        }
    }

    void WallDamaged(int dmg)
    {
        // Steel wall makes every hit harmless while it lasts.
        if (_steelOn)
            return;

        if (OnWallHitClip != null && OnWallHitClip.Length > 0)
        {
        }

        WallDurability -= dmg;
        // The callback is unregistered before BattleEnd, so hits arriving after the loss cannot
        // end the battle a second time.
        if (WallDurability <= 0)
        {
            if (UnitManager.Instance != null)
            {
                UnitManager.Instance.UnregeisterOnWallHit(WallDamaged);
            }
            BattleEnd(false);
        }
    }

    void HandleOnWallIndexHit(int wallIndex)
    {
        if (_clickBattleUI != null)
        {
            // The UI gets the index of the wall that was hit and whether the steel effect should
            // be shown.
            _clickBattleUI.OnWallIndexHit(wallIndex, _steelOn);
        }
    }

    void PreInstantiate()
    {
        // Cap on the number of pre-created enemies per texture name.
        int maxPre = 30;

        if (UnitManager.Instance != null && restEnemyWaves.Count != 0)
        {
            Dictionary<string, int> enemyNameAmount = new Dictionary<string,int>(); 
            foreach (WaveInfo wi in restEnemyWaves)
            {
                int maxEnemy = 0;

                foreach (StageEnemyData ed in wi.EnemyDatas)
                {
                    // Each StageEnemyData holds three id and amount pairs; i picks the pair.
                    for (int i = 0; i < 3; i++)
                    {
                        ushort id = ed.enemies1;
                        byte amount = ed.no1;

                        if (i == 1)
                        {
                            id = ed.enemies2;
                            amount = ed.no2;
                        }
                        else if (i == 2)
                        {
                            id = ed.enemies3;
                            amount = ed.no3;
                        }

                        NPCData npcData = DataTableManager.GetNPCData(id);
                        if (!string.IsNullOrEmpty(npcData.NPCTextureName))
                        {
                            if (enemyNameAmount.ContainsKey(npcData.NPCTextureName))
                            {
                                // Each pair adds max(1, amount / entries) using integer division,
                                // and the totals are summed per texture across all waves. Amount
                                // 10 with 4 entries adds 2; amount 3 with 4 entries adds 0, raised
                                // to 1.
                                enemyNameAmount[npcData.NPCTextureName] += Mathf.Max(1, amount / wi.EnemyDatas.Count);
                            }
                            else
                            {
                                enemyNameAmount.Add(npcData.NPCTextureName, Mathf.Max(1, amount / wi.EnemyDatas.Count));
                            }
                        }
                    }
                }
            }

            foreach (var pair in enemyNameAmount)
            {
                // Totals above maxPre are cut to 30.
                UnitManager.Instance.PreInstantiate(pair.Key, Mathf.Min(maxPre, pair.Value));
            }
        }

        if (_clickBattleUI != null)
        {
            _clickBattleUI.InitialCube();
        }

        Vector3[] battlePetSkillHintPointArray = new Vector3[BattleSetting.TEAM_MEMBER_COUNT];
        // Each slot's pet is loaded and its position kept as a skill hint point for the helper's
        // skills.
        for ( int i = 0; i < BattleSetting.TEAM_MEMBER_COUNT; i++)
        {
            _battlePets[i] = LoadBattlePet2DSprite(i, petInfo[i].PetTextureName, string.Empty);
            battlePetSkillHintPointArray[i] = _battlePets[i].transform.position;
        }

        if (_battleHUDManagerUI != null)
        {
            // The helper's data all comes from _battleInfo, which StartStage clears only after
            // this method returns.
            _battleHUDManagerUI.BattleFriend = _battleInfo.GetBattleFriend();
        }

        _friendID = _battleInfo.GetBattleFriendID();

        _friendPet = LoadFriendPet2DSprite(_battleInfo.GetBattleFriendPetName(),
                                           _battleInfo.GetBattleFriendType(),
                                           _battleInfo.GetBattleFriendSkillID());

        FriendSkillBase[] friendSkillArray;
        if (_friendPet != null)
        {
            friendSkillArray = _friendPet.GetComponentsInChildren<FriendSkillBase>(true);
        }
        else
        {
            friendSkillArray = null;
        }

        // Every FriendSkillBase on the helper, including inactive ones, receives the team pets'
        // positions.
        if (friendSkillArray != null && friendSkillArray.Length != 0)
        {
            for (int i = 0; i < friendSkillArray.Length; i++)
            {
                FriendSkillBase friendSkillBase = friendSkillArray[i];
                friendSkillBase.Initialize(battlePetSkillHintPointArray);
            }
        }

        int maxProjectilePre = 3;

        for (int i = 0; i < BattleSetting.TEAM_MEMBER_COUNT; i++)
        {
            // Three projectiles per pet are created up front; the returned objects are discarded,
            // so only the loading and instantiation matter here.
            for (int j = 0; j < maxProjectilePre; j++)
            {
                GetProjectile(petInfo[i].ProjectilePrefab);
            }
        }

        ProjectileAttack.ClearAll();

        string skillName = string.Empty;

        for (int i = 0; i < BattleSetting.TEAM_MEMBER_COUNT; i++)
        {
            // Preloads each equipped skill's effect, sets the name of its hit effect and gives it
            // the skill recycle time as its lifetime.
            if (playerSkills[i] != null)
            {
                SimpleEffectPlayer effect = GetSkillEffect(playerSkills[i].EffectName);
                BattleEffectTrigger effectTrigger = HelpTools.GetComponentInChildren<BattleEffectTrigger>(effect.gameObject, true);

                if (effectTrigger != null)
                {
                    effectTrigger.hit_FX_Name = playerSkills[i].GetHitSkillName();
                }

                effect.Duration = BattleConst.SkillEffectRecycleTime;
            }
        }
        
        // Shared effects are preloaded in fixed counts. Most lifetimes match the ones set when the
        // same effects are played later.
        for (int i = 0; i < preLoadSpiFxNum; i++)
        {
            SimpleEffectPlayer effect = GetSkillEffect(SPI_FX_Name);
            effect.Duration = 1.0f;
        }

        for (int i = 0; i < preLoadSpiFxSmallNum; i++)
        {
            SimpleEffectPlayer effect = GetSkillEffect(SPI_FX_SMALL_Name);
            effect.Duration = 0.4f;
        }

        for (int i = 0; i < preLoadSpiritSuckInNum; i++)
        {
            SimpleEffectPlayer effect = GetSkillEffect(SPIRIT_SUCK_IN_Name);
            effect.Duration = 1.3f;
        }

        for (int i = 0; i < preLoadFruitDestroyNum; i++)
        {
            SimpleEffectPlayer effect = GetSkillEffect(FRUIT_DESTROIED);
            effect.Duration = 1.6f;
        }

        // The colour-change effect is preloaded using the fruit-destroy count.
        for (int i = 0; i < preLoadFruitDestroyNum; i++)
        {
            SimpleEffectPlayer effect = GetSkillEffect(FRUIT_CHANGECOLOR);
            effect.Duration = 1.6f;
        }

        for (int i = 0; i < preLoadGoldFxNum; i++)
        {
            SimpleEffectPlayer effect = GetSkillEffect(GOLD_FX_Name);
            if(effect != null)
            {
                effect.Duration = 2.0f;
            }
        }
    }
    
    private BattlePet LoadBattlePet2DSprite(int petIndex,string extraUnitName, string skillReadyName)  
    {
        BattlePet petSprite = null;

        Color bloodColorMask = Color.white;

        // Slots 0 to 3 each replace the passed ready-effect name and get their own blood tint. Any
        // other index keeps the argument and a white tint.
        switch (petIndex)
        {
            case 0:
            {
                skillReadyName = "th_skill_fx_ready";
                bloodColorMask = new Color(0.98f, 1f, 0.47f, 1f);
                
                break;
            }
            case 1:
            {
                skillReadyName = "wt_skill_fx_ready";
                bloodColorMask = new Color(0.549f, 0.745f, 1f, 1f);
                
                break;
            }
            case 2:
            {
                skillReadyName = "fr_skill_fx_ready";
                bloodColorMask = new Color(1f, 0.666f, 0.509f, 1f);

                break;
            }
            case 3:
            {
                skillReadyName = "tr_skill_fx_ready";
                bloodColorMask = new Color(0.431f, 1f, 0.352f, 1f);

                break;
            }
        }

        string skillReadyType = "Skill_Hint";

        // LoadPet2DSprite always returns a holder object, even when the asset is missing, so a
        // missing asset gives an empty pet. Only an empty name returns null.
        if (!string.IsNullOrEmpty(extraUnitName))
        {
            GameObject sprite = LoadPet2DSprite(extraUnitName);
            if (sprite == null)
            {
                Debug.LogWarning(extraUnitName);
            }
            if (sprite != null)
            {
                petSprite = sprite.AddComponent<BattlePet>();
                petSprite.transform.parent = transform;
                petSprite.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                // Pets are stacked down the left side 1.5 units apart: slot 0 at y 2, slot 1 at
                // 0.5, slot 2 at -1, slot 3 at -2.5.
                petSprite.transform.localPosition = new Vector3(0.3f, 2f - 1.5f*petIndex, 20f);

                petSprite.InitialSkillReadyEffect(skillReadyName, skillReadyType, bloodColorMask);
            }
        }
        return petSprite;

    }

    private FriendPet LoadFriendPet2DSprite(string extraUnitName, int petKind, int friendSkillID)
    {
        FriendPet petSprite = null;

        if (!string.IsNullOrEmpty(extraUnitName))
        {
            GameObject sprite = LoadPet2DSprite(extraUnitName);
            if (sprite == null)
            {
                Debug.LogWarning(extraUnitName);
            }
            if (sprite != null)
            {
                petSprite = sprite.AddComponent<FriendPet>();
                petSprite.transform.parent = transform;
                petSprite.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                petSprite.transform.localPosition = FriendPetLocalPosition;

                // A kind of -1 means the helper has no skill. Any other kind goes to
                // AddFriendSkillKind.
                if (petKind != -1)
                {
                    AddFriendSkillKind(ref sprite, petKind, friendSkillID);
                }
            }
        }
        return petSprite;
    }

    private void AddFriendSkillKind(ref GameObject unitGO, int petKind, int friendSkillID)
    {
        // Kinds 0 to 3 each attach their skill component(s) initialised with the skill id. Kind 3
        // attaches both the single and the multi energy skill. Kind 0 also preloads its attack
        // effect. Other kinds attach nothing.
        if (petKind == 0)
        {
            FriendSkill_AllEnemyDamageHP friendSkill = unitGO.AddComponent<FriendSkill_AllEnemyDamageHP>();
            friendSkill.InitializeBattleSkill(friendSkillID);

            SimpleEffectPlayer effect = GetSkillEffect("th_skill_fx_attack01");
            effect.Duration = BattleConst.SkillEffectRecycleTime;
        }
        else if (petKind == 1)
        {
            FriendSkill_RecoverHp friendSkill = unitGO.AddComponent<FriendSkill_RecoverHp>();
            friendSkill.InitializeBattleSkill(friendSkillID);
        }
        else if (petKind == 2)
        {
            FriendSkill_ChangeCubeColorToOthers friendSkill = unitGO.AddComponent<FriendSkill_ChangeCubeColorToOthers>();
            friendSkill.InitializeBattleSkill(friendSkillID);
        }
        else if (petKind == 3)
        {
            FriendSkill_RecoverEnergySingle friendSkillSingle = unitGO.AddComponent<FriendSkill_RecoverEnergySingle>();
            friendSkillSingle.InitializeBattleSkill(friendSkillID);

            FriendSkill_RecoverEnergyMulti friendSkillMulti = unitGO.AddComponent<FriendSkill_RecoverEnergyMulti>();
            friendSkillMulti.InitializeBattleSkill(friendSkillID);
        }
    }

    public GameObject LoadPet2DSprite(string extraUnitName)  //原本存在 Resources 現存在 assetbundle
    {
        // The empty holder named after the unit is what gets returned. The bundle asset, when
        // found, becomes its child at the local origin.
        GameObject unitGO = new GameObject(extraUnitName); 
        Object assetMainObject = AssetBundleManager.Instance.GetAssetBundleMainAsset("units_chr", extraUnitName,typeof(GameObject)) as GameObject;       
        
        GameObject sprite = null;

        if(assetMainObject == null)
        {
            Debug.LogWarning(extraUnitName);
        }
        else
        {
            sprite = Instantiate(assetMainObject) as GameObject;
            if (sprite != null)
            {
                sprite.name = extraUnitName;
                sprite.transform.parent = unitGO.transform;
                sprite.transform.localPosition = Vector3.zero;
                sprite.transform.localRotation = Quaternion.identity;
            }
            assetMainObject = null;
        }
        return unitGO;
    }

    public static ProjectileAttack GetProjectile(string pInfo)
    {
        // A pooled projectile is reused first. Otherwise the prefab comes from the static cache or
        // the bundle and is instantiated.
        ProjectileAttack projectileAttack = ProjectilePool.GetProjectile(pInfo);

        if (projectileAttack == null)
        {
            GameObject projectilePrefab = null;

            if (!_resourcesGameObjects.TryGetValue(pInfo, out projectilePrefab))
            {
                projectilePrefab = AssetBundleManager.Instance.GetAssetBundleMainAsset("battle_effect", pInfo, typeof(GameObject)) as GameObject;

                // The lookup result is cached even when it is null, so a missing asset is reported
                // once and then skipped.
                _resourcesGameObjects.Add(pInfo, projectilePrefab);
            }
            
            if (projectilePrefab != null)
            {
                projectilePrefab = Instantiate(projectilePrefab) as GameObject;

                projectileAttack = projectilePrefab.GetComponent<ProjectileAttack>();

                // Prefabs without ProjectileAttack get one, plus a CircleCollider2D when they have
                // no 2D collider. New projectiles start inactive on the ball-effect layer.
                if (projectileAttack == null)
                {
                    if (projectilePrefab.collider2D == null)
                        projectilePrefab.AddComponent<CircleCollider2D>();

                    projectileAttack = projectilePrefab.AddComponent<ProjectileAttack>();
                }

                projectileAttack.gameObject.SetActive(false);

                HelpTools.ChangeLayer(projectileAttack, (int)GameLayer.kBallEffect);
            }
        }
        return projectileAttack;
    }

    private void OnAllDead(eGroup group)
    {
        // Runs only once the battle has started, the enemy group is empty and no released wave is
        // still spawning.
        if (isBattleStart && group == eGroup.Enemy && currentWaves.Count == 0)
        {
            UpdateRestEnemyCount();
            if (restEnemyWaves.Count == 0)
            {
                // Forced to 0 so the counter reads zero at the win even if deaths were miscounted.
                RestEnemyAmount = 0;
                UpdateRestEnemyCount();
                BattleEnd(true);
            }
            else
            {
                // Jumps the clock to half a second before the next wave. With the next wave at 30
                // and the clock at 12, it becomes 29.5, and the wave appears after 0.5 s more of
                // enemy-free time.
                StageSpawnTime = nextCheckNewWaveTime - 0.5f;
            }
        }
    }

    private void OnUnitDead(eGroup group)
    {
        if (group == eGroup.Enemy)
        {
            AudioController.Play(BattleConst.EnemyDieSoundName);

            // Each enemy death lowers the remaining count. The UI is refreshed only while the
            // count is not negative.
            RestEnemyAmount--;

            if (RestEnemyAmount >= 0)
            {
                UpdateRestEnemyCount();
            }
        }
    }

    private void OnUnitDeadDropGold(Vector3 goldDrop)
    {
        SimpleEffectPlayer goldEffect = GetSkillEffect(GOLD_FX_Name);
        if (goldEffect != null)
        {
            // The coin effect is placed 0.1 further along z than the point where the unit died.
            goldEffect.transform.position = new Vector3(goldDrop.x, goldDrop.y, goldDrop.z + 0.1f);
            goldEffect.Play();
        }
    }

    private void Update()
    {
    }

    private void IniAreaPoint()
    {
        Vector3 areaCenter;
        // The area spans the columns from the grid start up to the wall column and every row. With
        // the defaults the size is 4 by 4 and the center is (-2.5, 1): All spans (-0.5, 3) to
        // (-4.5, -1), Forward covers x -0.5 to -2.5 on the wall side, and Backward covers x -4.5
        // to -2.5.
        Vector3 areaSize = new Vector3(battleFieldGridWidth*WallGridPosition,
                                       battleFieldGridHeight*battleFieldGridRowCount,
                                       0);
        areaCenter = unitGridStartPosition;
        areaCenter.x += areaSize.x*0.5f;
        areaCenter.y -= areaSize.y*0.5f;
        
        // Each array holds two opposite corners; PetCastSkill and PlayAllDamageTween place the
        // effect at their midpoint. Vector2 storage drops z.
        AllSceneEnemy[0] = areaCenter + areaSize*0.5f;
        AllSceneEnemy[1] = areaCenter - areaSize*0.5f;

        ForwardHalfSceneEnemy[0] = areaCenter + areaSize*0.5f;
        ForwardHalfSceneEnemy[1] = areaCenter;
        ForwardHalfSceneEnemy[1].y -= areaSize.y*0.5f;

        BackwardHalfSceneEnemy[0] = areaCenter - areaSize*0.5f;
        BackwardHalfSceneEnemy[1] = areaCenter;
        BackwardHalfSceneEnemy[1].y += areaSize.y*0.5f;
    }

    void InitialBackground()
    {
        if (_clickBattleUI != null)
        {
            // Stage ids are grouped in twelves: ids 1 to 12 give 1 and 13 gives 2. _battleInfo is
            // read directly, so this works only inside StartStage.
            _clickBattleUI.StageNameIndex = Mathf.CeilToInt(_battleInfo.Stage.ID/12.0f);
        }
    }

    void BattleEnd(bool IsWin)
    {
        _isWin = IsWin;

        // Fever is shut down first so the normal battle music and UI are restored.
        if (IsFever)
        {
            DeactivateFever();
        }

        if (_clickBattleUI != null)
        {
            _clickBattleUI.BattleEnd();
        }

        if (_friendPet != null) 
        {
            if (_isWin)
                _friendPet.PlayCheer();
            else
                _friendPet.PlaySad();
        }

        // Every team pet cheers on a win or plays hurt on a loss; every slot must hold a pet.
        for (int i = 0; i < _battlePets.Length; i ++)
        {
            if (_isWin)
                _battlePets[i].Cheer();
            else
                _battlePets[i].Hurt();
        }

        if (_isWin)
        {
            if (DatabaseManager.playerData != null && DatabaseManager.playerData.CurrentBattleInfo != null)
            {
                DatabaseManager.playerData.CurrentBattleInfo.CurrentState = eBattleState.Win;
                // ExtraExpRate is later sent to the server by MissionCheckReward.
                DatabaseManager.playerData.CurrentBattleInfo.ExtraExpRate = 100;
            }
        }
        else 
        {
            if (DatabaseManager.playerData != null && DatabaseManager.playerData.CurrentBattleInfo != null)
            {
                DatabaseManager.playerData.CurrentBattleInfo.CurrentState = eBattleState.Lose;
            }
            
            ProjectileAttack.ClearAll();
        }

        // Keys are copied to an array so values can be overwritten without enumerating the live
        // key collection, and the cache is then emptied.
        string[] _allResourcesGameObjectKeys = new string[_resourcesGameObjects.Count];
        _resourcesGameObjects.Keys.CopyTo(_allResourcesGameObjectKeys, 0);
        for (int i = 0; i < _allResourcesGameObjectKeys.Length; i++)
        {
            string key = _allResourcesGameObjectKeys[i];
            _resourcesGameObjects[key] = null;
        }

        _resourcesGameObjects.Clear();
        isBattleStart = false;

        if (_hudCamera != null)
        {
            _hudCamera.eventType = UICamera.EventType.UI_3D;
        }

        _clickBattleAtlas = null;

        // Without the battle-function UI there is no result screen, so the player goes straight
        // back to the stage map.
        if (!UI_Battle_Function.IsExist)
        {
            ForceLeaveBattleScene();
        }
        else
        {
            UI_Battle_Function.DisplayBattleResult();
        }
    }

    public void ForceLeaveBattleScene()
    {
        // The target HUD is set before the main scene loads.
        GameOperator.Instance.GoToUI = EnumUI.StageMapHUD;
        LoadScene.Instance.LoadLevelByName(GLOBALCONST.SceneID.MainScene);
    }

    public void ForceLeaveBattleSceneToParty()
    {
        GameOperator.Instance.GoToUI = EnumUI.PartyHUD;
        LoadScene.Instance.LoadLevelByName(GLOBALCONST.SceneID.MainScene);
    }

    private void FixedUpdate()
    {
        // UpdateFunction is built in Awake; FixedUpdate runs only while the component is enabled.
        UpdateFunction();
    }

    void ProcessEnemySpawn()
    {
        // Nothing happens before the battle starts or once every wave has been released and
        // emptied.
        if (!isBattleStart || (currentWaves.Count == 0 && restEnemyWaves.Count == 0))
            return;

        if (Time.time < NextSpawnTime)
            return;

        // Ticks are spaced by a random 0 to SpawnDelay seconds of real time.
        NextSpawnTime = Time.time + UnityEngine.Random.Range(0f, (float)SpawnDelay);

        if (StageSpawnTime >= nextCheckNewWaveTime)
        {
            // Releases every wave whose time has come, as a clone, and recomputes the earliest
            // pending WaveTime. With waves at 0, 20 and 45 and a clock of 0, the first is released
            // and nextCheckNewWaveTime becomes 20.
            nextCheckNewWaveTime = float.MaxValue;
            // Iterates a copy, because released waves are removed from the list.
            foreach (WaveInfo wi in restEnemyWaves.ToArray())
            {
                if (wi.WaveTime <= StageSpawnTime)
                {
                    restEnemyWaves.Remove(wi);
                    currentWaves.Add(wi.Clone());
                }
                else
                    nextCheckNewWaveTime = Mathf.Min(nextCheckNewWaveTime, wi.WaveTime);
            }
            if (currentWaves.Count == 0)
            {
                // With nothing released, the next tick is pushed past Time.time by the next
                // pending wave's stage time.
                NextSpawnTime = Time.time + nextCheckNewWaveTime;
            }
        }
        bool bSpawned = false;
        foreach (WaveInfo wi in currentWaves.ToArray())
        {
            int whichType = -1;
            ushort id = 0;
            // Spawn ids come only from the wave's first StageEnemyData entry.
            StageEnemyData stageEnemyData = wi.EnemyDatas[0];
            while (whichType == -1)
            {
                // Picks one of three slots at random, retrying until it finds one with enemies
                // left. When all three are empty it sets -2, which ends the whole tick at the
                // check below.
                whichType = UnityEngine.Random.Range(0, 3);
                if (whichType == 0 && wi.EnemyAmount1 > 0)
                {
                    id = stageEnemyData.enemies1;
                    wi.EnemyAmount1--;
                }
                else if (whichType == 1 && wi.EnemyAmount2 > 0)
                {
                    id = stageEnemyData.enemies2;
                    wi.EnemyAmount2--;
                }
                else if (whichType == 2 && wi.EnemyAmount3 > 0)
                {
                    id = stageEnemyData.enemies3;
                    wi.EnemyAmount3--;
                }
                else if (wi.EnemyAmount1 == 0 &&
                         wi.EnemyAmount2 == 0 &&
                         wi.EnemyAmount3 == 0)
                {
                    whichType = -2;
                }
                else
                {
                    whichType = -1;
                }
            }

            if (whichType < 0)
                return;
                
            NPCData npcData = DataTableManager.GetNPCData(id);
            UnitInfo unitinfo = UnitInfoGenerator.GetUnitInfo(npcData);

            // EnemySlowDown is a percentage, with a floor at UnitMinSpeed. A speed of 2 with 25
            // slowdown gives 2 × 75 × 0.01 = 1.5.
            if (TeamInfo != null && TeamInfo.EnemySlowDown != 0f)
            {
                unitinfo.MoveSpeed = Mathf.Max(BattleSetting.UnitMinSpeed
                                               , unitinfo.MoveSpeed
                                                 * (100 - TeamInfo.EnemySlowDown)
                                                 * 0.01f);
            }

            NPCUnit newMonster;
            // Each released wave tries to spawn one enemy per tick at a random position on the
            // left edge. A spawn counts toward the wave's total only if a unit was created.
            newMonster = UnitManager.Instance.RandomEnemy<NPCUnit>(unitinfo, UnitManager.UnitAppearMode.LeftRandom);
            if (newMonster != null)
            {
                newMonster.Data = npcData;
                wi.EnemyAmountTotal--;
                if (wi.EnemyAmountTotal <= 0)
                {
                    // Removing here is allowed because the loop runs over a copy.
                    currentWaves.Remove(wi);
                }
                bSpawned = true;
            }
        }
        // The UI counter is refreshed once per tick, not once per spawn.
        if (bSpawned)
        {
            UpdateRestEnemyCount();
        }
        return;
    }

    private void UpdateRestEnemyCount()
    {
        if (_clickBattleUI != null)
        {
            _clickBattleUI.UpdateRestEnemyCount(RestEnemyAmount);
        }
    }

    void ProcessTime()
    {
        // Waves are timed by enemy-free time, because the clock only advances while the field is
        // empty.
        if (UnitManager.EnemyCount == 0)
        {
            StageSpawnTime += Time.deltaTime;
        }

        // Called from FixedUpdate, where Time.deltaTime is the fixed step. The FeverTime setter
        // ends fever when this crosses zero.
        if (IsFever)
        {
            FeverTime -= Time.deltaTime;
        }
    }

    private void OnDestroy()
    {
        // UnRegistEvent and the wall cleanup below dereference _walls, so IniWall must have run.
        UnRegistEvent();

        if (comboDisplayEffect != null)
        {
            // Pooled combo popups are separate scene objects, so they are destroyed explicitly.
            foreach (ComboDisplayEffect displayEffect in usedComboEffect)
            {
                if (displayEffect != null)
                {
                    Destroy(displayEffect.gameObject);
                }
            }
            usedComboEffect.Clear();
        }

        UpdateFunction -= ProcessTime;
        UpdateFunction -= ProcessEnemySpawn;

        _walls.Clear();
        // Every UnitManager callback registered in Start and IniWall is removed here, except the
        // wall-hit callback, which WallDamaged removes on a loss.
        UnitManager.Instance.UnregeisterAllDeadEvent(OnAllDead);
        UnitManager.Instance.UnregeisterUnitDeadEvent(OnUnitDead);
        UnitManager.Instance.UnregeisterUnitDropGoldEvent(OnUnitDeadDropGold);
        UnitManager.Instance.UnregeisterOnUnitDamaged(HUDManager.ShowDamageValue);

        ResourceCenter.ClearAll();
    }

    public void EnterBattle(BattleInfo battleInfo)
    {
        // Ignored while another level is loading. The static _battleInfo survives the load and is
        // consumed by the new scene's StartStage.
        if (!Application.isLoadingLevel)
        {
            _battleInfo = battleInfo;
            Application.LoadLevel("ClickBattle");

            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }

	private void IniPetData()
	{
        // The maximum is zeroed before the team is built, then recomputed from it.
        WallMaxDurability = 0;
        for (int i = 0; i < BattleSetting.TEAM_MEMBER_COUNT; i ++)
        {
            petInfo[i] = _battleInfo.teamPet[i]; 
        }

        // The leader skill must exist before PetTeam is built, because the team takes it as an
        // argument.
        InitialLeaderSkill();

        TeamInfo = new PetTeam(petInfo, DatabaseManager.playerData, _leaderSkill);
        
        // Team wall durability is scaled by the player's HP bonus and rounded up: 1000 × 1.15
        // gives 1150.
        WallMaxDurability = Mathf.CeilToInt(TeamInfo.WallDurability * DatabaseManager.playerData.user_hp_add);

        for (int i = 0; i < playerSkills.Length; i ++)
        {
            // A skill is created only for pets with a nonzero SkillID; slots without one stay
            // null. Each is put through Emptying, the same call PetCastSkill makes after a cast.
            if (petInfo[i].SkillID != 0)
            {
                playerSkills[i] = new BattleSkill(DataTableManager.GetSkillData(petInfo[i].SkillID), petInfo[i]);
                playerSkills[i].Emptying();
            }
        }

        for (int i = 0; i < petInfo.Length; i++)
        {
            petInfo[i].user_atk_add = DatabaseManager.playerData.user_atk_add;
        }
        // Starts the wall at full durability; this must follow the maximum assignment above.
        WallDurability = WallMaxDurability;

        if (_clickBattleUI._cubeController != null)
        {
            // Cube spawn rates come from the leader skill, so the leader skill must be initialised
            // first.
            _clickBattleUI._cubeController.SetCubeAppearRate(_leaderSkill.GetElementCubeAppearRate());
        }
    }

    private void InitialLeaderSkill()
    {
        GameObject skillGO = new GameObject("LeaderSkill");
        skillGO.transform.parent = transform;
        skillGO.transform.localPosition = Vector3.zero;
        skillGO.transform.localRotation = Quaternion.identity;

        _leaderSkill = skillGO.AddComponent<LeaderSkill>();
        // The id is assigned before Initialize, which runs on the new component.
        _leaderSkill.LeaderSkillID = _battleInfo.LeaderSkillID;
        _leaderSkill.Initialize();
    }

    private void HandleOnPauseClick(bool bPause)
    {
        if (bPause)
        {
            Pause();
        }
        else
        {
            UnPause();
        }
    }

    public void Pause()
    {
        // Outside a running battle, pause and unpause do nothing. Disabling the component freezes
        // the stage clock, the fever timer and spawning through FixedUpdate.
        if (isBattleStart)
        {
            enabled = false;
            UnitManager.UnitPause();
            ProjectileAttack.PauseAll();

            if (_friendPet != null)
            {
                _friendPet.Pause();
            }
        }
    }

    public void UnPause()
    {
        if (isBattleStart)
        {
            enabled = true;
            UnitManager.UnitUnpause();
            ProjectileAttack.UnpauseAll();

            if (_friendPet != null)
            {
                _friendPet.UnPause();
            }
        }
    }

    private void HandleFeverComboCountUpdate(AttackInfo attackInfo)
    {
        int comboCount;
        eElementCubeType cubeType;
        int cubeCount = 0;
        attackInfo.Get(out comboCount, out cubeType, out cubeCount);

        // Combos feed the fever counter only outside fever, so a running fever cannot be restarted
        // by combos.
        if (!IsFever)
        {
            FeverComboCounter = comboCount;
        }

        ComboCountUpdate(comboCount, _clickBattleUI.ComboPosition());
        // The combo display updates at once, while the attack waits one second in DelayAttack.
        StartCoroutine(DelayAttack(cubeType, cubeCount));
    }
    
    private IEnumerator DelayAttack(eElementCubeType attackType, int cubeCount)
    {
        yield return new WaitForSeconds(1f);
        // The skill charges before the projectile fires. HandleAttack reads the UI's combo count
        // at firing time, not at report time.
        FillSkillCharge(attackType, cubeCount);
        HandleAttack(attackType, cubeCount);
    }

    private void HandleOnShowBattleResult()
    {
        // All units, team pets and the helper pet are removed before the result screen. Each pet
        // slot must hold a pet.
        UnitManager.ClearUnit();

        for (int i = 0; i < _battlePets.Length; i++)
        {
            Destroy(_battlePets[i].gameObject);
            _battlePets[i] = null;
        }
        if (_friendPet != null)
        {
            Destroy(_friendPet.gameObject);
        }
        _friendPet = null;
         
        if (ComboDisplayTween != null)
        {
            ComboDisplayTween.SetActive(false);
        }

        if (_battleHUDManagerUI != null)
        {
            _battleHUDManagerUI.BattleEnd = true;
        }

        MissionCheckReward();
    }

    private void MissionCheckReward()
    {
        string missionID = PlayerPrefs.GetInt(PlayerPrefsMethod.LAST_MISSION_ID).ToString();
        // Result code 1 means a win and 2 a loss. The mission id and the user credentials come
        // from PlayerPrefs.
        string missionResult = _isWin ? "1" : "2";
        string missionExpRate = String.Format("{0}",DatabaseManager.playerData.CurrentBattleInfo.ExtraExpRate);
        string petID = String.Format("{0}", _friendID);

        APIManager.Instance.Call(APIMethod.MISSION_CHECK_REWARD,
            onMissionCheckRewardSuccess, PlayerPrefs.GetString(PlayerPrefsMethod.USER_ID),
            PlayerPrefs.GetString(PlayerPrefsMethod.USER_AUTHKEY), missionID, missionResult,
            missionExpRate, petID
            );
    }

    public void onMissionCheckRewardSuccess(JSONObject data)
    {
        if (_battleHUDManagerUI != null)
        {
            // Award type and value are copied to the HUD only when user_award and each field are
            // present; missing fields leave the HUD values unchanged.
            JSONObject UserAward = data.GetField("user_award");

            if (UserAward != null)
            {
                if (UserAward.HasField("Type"))
                {
                    _battleHUDManagerUI.AwardType = APIMethod.JSONReturnInt(UserAward.GetField("Type"));
                }
                if (UserAward.HasField("Award_Value"))
                {
                    _battleHUDManagerUI.AwardValue = APIMethod.JSONReturnInt(UserAward.GetField("Award_Value"));
                }

            }
        }
    }

    private void ActivateFever()
    {
        if (_clickBattleUI != null)
        {
            _clickBattleUI.ActivateFever();
        }
        AudioController.PlayMusic("Music_fever");
    }

    private void DeactivateFever()
    {
        if (_clickBattleUI != null)
        {
            _clickBattleUI.DeactivateFever();
        }

        if (_battleHUDManagerUI != null)
        {
            _battleHUDManagerUI.CloseFeverMode();
        }
        AudioController.PlayMusic("Music_Battle");

        // Starts a two-second window in which combos cannot start fever. Cancelling first lets a
        // repeated call restart the window.
        skipFewSecondAfterFeverMode = true;
        CancelInvoke("ResetSkipFewSecondAfterFeverMode");
        Invoke("ResetSkipFewSecondAfterFeverMode", 2);

        // Backing fields are written directly, so neither property setter runs its fever checks
        // again.
        _feverComboCounter = 0;
        _feverTime = 0.0f;
    }

    private void ResetSkipFewSecondAfterFeverMode()
    {
        skipFewSecondAfterFeverMode = false;
    }

    IEnumerator PauseFewSec()
    {
        if (_clickBattleUI != null)
        {
            // The UI pauses for the fever entrance. FeverTime keeps counting down in ProcessTime
            // during the wait, so the entrance time comes out of the fever's length.
            _clickBattleUI.FeverPause();
        }

        if(_battleHUDManagerUI != null && _clickBattleUI != null)
        _battleHUDManagerUI.ShowFeverMode(_clickBattleUI.GetGroundSpritePosition());

        yield return new WaitForSeconds(BattleConst.FeverGameEnterPresentTime);

        if (_clickBattleUI != null)
        {
            _clickBattleUI.FeverUnPause();
        }
        // A fever ended during its entrance, e.g. by the battle's end, is not activated.
        if (IsFever)
        {
            ActivateFever();
        }
    }

    public void FillSkillCharge(eElementCubeType cubeType, int cubeCount)
    {
        int pet = (int)cubeType;
        // The cube type doubles as the skill slot. Out-of-range types and slots without a skill
        // are ignored.
        if (pet >= 0 && pet < playerSkills.Length && playerSkills[pet] != null)
        {
            playerSkills[pet].Fill(cubeCount);
            float value = playerSkills[pet].ChargePercentage;

            if (cubeType == eElementCubeType.EarthCube)
            {
                _clickBattleUI.UpdateCharge(pet, value);
            }
            else if (cubeType == eElementCubeType.WaterCube)
            {
                _clickBattleUI.UpdateCharge(pet, value);
            }
            else if (cubeType == eElementCubeType.FireCube)
            {
                _clickBattleUI.UpdateCharge(pet, value);
            }
            else if (cubeType == eElementCubeType.WindCube)
            {
                _clickBattleUI.UpdateCharge(pet, value);
            }

            // The ready effect plays only at an exact charge of 1.0.
            if (value == 1.0f)
            {
                if (pet < _battlePets.Length)
                {
                    _battlePets[pet].OnSkillReady();
                }
            }
        }
    }

    private void HandleOnUISkillIconClick(BattleSkillIcon skillIcon)
    {
        int pet = (int)skillIcon._cubeType;

        // OnSkillEmpty runs on the pet for any valid slot, including when PetCastSkill returns
        // without casting.
        if (pet >= 0)
        {
            if (pet < playerSkills.Length)
                PetCastSkill(pet);
            if (pet < _battlePets.Length)
            {
                _battlePets[pet].OnSkillEmpty();
            }
        }
    }

    void HandleOnExitBattleClick()
    {
        // Leaving from the HUD counts as a loss.
        BattleEnd(false);
    }
    
    void InitialItemUse()
    {
        if (_clickBattleUI != null && _hpRestoreEffect != null)
        {
            // The HP effect is moved to the HP bar's viewport position through the main camera,
            // keeping its own z so it stays at its depth.
            Vector3 effectViewportPosition = _clickBattleUI.HpProgressBarViewportPosition();
            Vector3 effectWorldPosition = Camera.main.ViewportToWorldPoint(effectViewportPosition);

            Vector3 effectWorldPositionToBackGround = _hpRestoreEffect.transform.position;
            effectWorldPositionToBackGround.x = effectWorldPosition.x;
            effectWorldPositionToBackGround.y = effectWorldPosition.y;

            _hpRestoreEffect.transform.position = effectWorldPositionToBackGround;
        }

        if (_battleHUDManagerUI != null && _useItemEffects.Count > 0 && _useItemEffects[0] != null)
        {
            Vector3[] itemViewportPositions = _battleHUDManagerUI.GetItemsViewPositions();

            // Item effects are placed only when the HUD reports exactly one viewport position per
            // effect and a camera tagged TopEffectCamera exists.
            if (itemViewportPositions.Length != _useItemEffects.Count)
            {
                return;
            }

            GameObject topEffectCamera = GameObject.FindGameObjectWithTag("TopEffectCamera");
            if (topEffectCamera == null)
            {
                return;
            }

            Camera effectUIRootCamera = topEffectCamera.GetComponent<Camera>();
            if (effectUIRootCamera == null)
            {
                return;
            }

            for (int i = 0; i < _useItemEffects.Count; i++)
            {
                if (_useItemEffects[i] != null)
                {
                    Vector3 effectWorldPosition = effectUIRootCamera.ViewportToWorldPoint(itemViewportPositions[i]);

                    Vector3 effectWorldPositionToBackground = _useItemEffects[i].transform.position;
                    effectWorldPositionToBackground.x = effectWorldPosition.x;
                    effectWorldPositionToBackground.y = effectWorldPosition.y;

                    _useItemEffects[i].transform.position = effectWorldPositionToBackground;
                }
            }
        }
    }

    void HandleOnHPRecoverOn()
    {
        // The recovery amount is clamped by the WallDurability setter.
        WallDurability += BattleConst.HPRecoverValue;

        if (_clickBattleUI != null)
        {
            _clickBattleUI.OnHPRecoverOn();
        }

        if (_hpRestoreEffect != null)
        {
            // Particles are cleared and the object is toggled off and on to restart the effect.
            // The pending hide is cancelled so each use gets a full 2.5 s.
            ParticleSystem[] particleSystemArray =  _hpRestoreEffect.GetComponentsInChildren<ParticleSystem>(true);

            for (int i = 0; i < particleSystemArray.Length; i++)
            {
                particleSystemArray[i].Clear();
            }

            if (_hpRestoreEffect.activeSelf)
            {
                _hpRestoreEffect.SetActive(false);
            }
            _hpRestoreEffect.SetActive(true);
            CancelInvoke("DeactivateHpRestoreEffect");
            Invoke("DeactivateHpRestoreEffect", 2.5f);
        }

        PlayUseItemEffect(0);
    }

    void DeactivateHpRestoreEffect()
    {
        if (_hpRestoreEffect != null)
        {
            _hpRestoreEffect.SetActive(false);
        }
    }

    void HandleOnSteelWallOn()
    {
        if (_clickBattleUI != null)
        {
            _clickBattleUI.SteelWallActivate();
        }

        if (_walls != null)
        {
            for (int i = 0; i < _walls.Count; i++)
            {
                // During steel, every wall uses a resistance of 1 and WallDamaged ignores hits.
                // After SteelWallOnTime seconds the team's rate is restored; repeated use restarts
                // the timer.
                _walls[i].ResistantRate = 1f;
            }
        }
        
        _steelOn = true;

        CancelInvoke("DeactivateSteelWallOn");
        Invoke("DeactivateSteelWallOn", BattleConst.SteelWallOnTime);
        
        PlayUseItemEffect(1);
    }

    void DeactivateSteelWallOn()
    {
        if (_walls != null)
        {
            for (int i = 0; i < _walls.Count; i++)
            {
                _walls[i].ResistantRate = TeamInfo.resistantRate/100f;
            }
        }
        
        _steelOn = false;
    }

    void HandleOnChangeCubeTypeOn()
    {
        if (_clickBattleUI != null)
        {
            _clickBattleUI.OnChangeCubeTypeOn();
        }

        PlayUseItemEffect(2);

        // The battle is paused while the cubes change colour and resumes after
        // ChangeCubePauseTime.
        Pause();
        CancelInvoke("WaitChangeCubeColorFinish");
        Invoke("WaitChangeCubeColorFinish", BattleConst.ChangeCubePauseTime);
    }

    void WaitChangeCubeColorFinish()
    {
        UnPause();
    }

    void HandleOnComboTimeExtendOn()
    {
        if (_clickBattleUI != null)
        {
            _clickBattleUI.OnComboTimeExtendOn();
        }
        PlayUseItemEffect(3);
    }

    void PlayUseItemEffect(int index)
    {
        if (index >= 0 && index < _useItemEffects.Count)
        {
            if (_useItemEffects[index] != null)
            {
                ParticleSystem[] particleSystemArray =  _useItemEffects[index].GetComponentsInChildren<ParticleSystem>(true);

                for (int i = 0; i < particleSystemArray.Length; i++)
                {
                    particleSystemArray[i].Clear();
                }

                if (_useItemEffects[index].activeSelf)
                {
                    _useItemEffects[index].SetActive(false);
                }
                _useItemEffects[index].SetActive(true);
                // The hide method is found by name: index 0 calls DeactivateUseItem1, and so on up
                // to index 3, which calls DeactivateUseItem4.
                string methodName = string.Format("DeactivateUseItem{0}", index + 1);
                CancelInvoke(methodName);
                Invoke(methodName, 2.5f);
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke from PlayUseItemEffect.
    /// </summary>
    void DeactivateUseItem1()
    {
        _useItemEffects[0].SetActive(false);
    }

    void DeactivateUseItem2()
    {
        _useItemEffects[1].SetActive(false);
    }

    void DeactivateUseItem3()
    {
        _useItemEffects[2].SetActive(false);
    }

    void DeactivateUseItem4()
    {
        _useItemEffects[3].SetActive(false);
    }

    /// <summary>
    /// Effect asset names, used as keys for SimpleEffectPool and the bundle cache, with preload
    /// counts used by PreInstantiate.
    /// </summary>
    private string SPI_FX_Name = "spi_fx";
    private string SPI_FX_SMALL_Name = "spi_fx_small";
    private string SPIRIT_SUCK_IN_Name = "spirit_suck_in";
    private string FRUIT_DESTROIED = "fruit_destroied";
    private int preLoadSpiFxNum = 8;
    private int preLoadSpiFxSmallNum = 20;
    private int preLoadSpiritSuckInNum = 36;
    private int preLoadFruitDestroyNum = 36;
    
    /// <summary>
    /// Step, in seconds, used to stagger the small spirit effects and to delay the large one.
    /// </summary>
    private float addDelayTime = 0.15f;

    private string GOLD_FX_Name = "coin_fx";
    private int preLoadGoldFxNum = 10;

    private string FRUIT_CHANGECOLOR = "change_color";

    void HandleOnCubeSPIGain(List<ElementCube> objs)
    {
        int i = 0;
        // The element is taken from the first cube, so the list must not be empty.
        int pet = (int)objs[0]._cubeType;

        Vector3 cubeUIPosition = Vector3.zero;

        Vector3 cubeWorldPosition = Vector3.zero;

        Vector3 petWorldPosition = Vector3.zero;

        if (pet >= 0 && pet < _battlePets.Length)
        {
            petWorldPosition = _battlePets[pet].transform.position;
        }
        
        for (i = 0; i < objs.Count; i++)
        {
            SimpleEffectPlayer effect = GetSkillEffect(FRUIT_DESTROIED);
            if (effect != null)
            {
                if (objs[i] == null)
                {
                    continue;
                }

                // A burst plays on every cube, converted from UI to world space at the pet's
                // depth.
                Vector3 cubeCenterWorldPosition = CalculateWorldPositionFromCenter(objs[i].transform.localPosition);
                cubeCenterWorldPosition.z = petWorldPosition.z;
                effect.transform.position = cubeCenterWorldPosition;
                effect.Duration = 1.6f;
                effect.Play();
            }

            cubeUIPosition += objs[i].transform.localPosition;
        }

        if (objs.Count > 0)
        {
            cubeUIPosition /= (objs.Count*1.0f);
        }
        
        // Picks a gathering point one third of the way from the cubes' average position to the
        // pet. With the cubes centred at x 0 and the pet at x 3, it lands at x 1.
        cubeUIPosition = CalculateWorldPositionFromCenter(cubeUIPosition);
        cubeUIPosition.z = petWorldPosition.z;
        cubeWorldPosition = cubeUIPosition + (petWorldPosition - cubeUIPosition)/3.0f;

        Vector3 cubeCenterUiPosition = Vector3.zero;
        Vector3 cubeCenterWorldPositionSmalls = Vector3.zero;
        Vector3 cubeCenterWorldPositionSmallsPath = Vector3.zero;

        float SPIFXSmallDuration = 0.0f;

        for (i = 0; i < objs.Count; i++)
        {
            cubeCenterWorldPositionSmallsPath = cubeWorldPosition;

            cubeCenterUiPosition = objs[i].transform.localPosition;
            cubeCenterWorldPositionSmalls = CalculateWorldPositionFromCenter(cubeCenterUiPosition);
            cubeCenterWorldPositionSmalls.z = cubeCenterWorldPositionSmallsPath.z;

            SimpleEffectPlayer effect = GetSkillEffect(SPI_FX_SMALL_Name);

            if (effect != null)
            {
                BattleSPI_FX battleSPI_FX = effect.GetComponent<BattleSPI_FX>();
                if (battleSPI_FX != null)
                {
                    // Each small effect flies from its cube to the gathering point, starting 0.15
                    // s after the previous one. Its lifetime covers its tween plus its own delay.
                    battleSPI_FX.PlayTween(cubeCenterWorldPositionSmalls, cubeCenterWorldPositionSmallsPath, addDelayTime * i);

                    if (SPIFXSmallDuration == 0)
                    {
                        SPIFXSmallDuration = battleSPI_FX.Duration;
                    }
                }
                effect.Duration = battleSPI_FX.Duration + addDelayTime * (i + 1);
                effect.Play();
            }
        }

        // The large effect waits 0.15 × (count + 3) seconds; with 4 cubes that is 1.05 s.
        float SPIFXSmallAddDelay = addDelayTime*(objs.Count + 3);

        // Extra hold time grows by 0.3 per cube above three, between 0.3 and 1.0: 3 cubes give
        // 0.3, 4 give 0.6, 5 give 0.9, 6 or more give 1.0.
        float addDelay = 0.3f + (objs.Count - 3) * 0.3f;
        addDelay = Mathf.Clamp(addDelay, 0.3f, 1.0f);

        SimpleEffectPlayer effectBig = GetSkillEffect(SPI_FX_Name);

        if (effectBig != null)
        {
            BattleSPI_FX battleSPI_FXBig = effectBig.GetComponent<BattleSPI_FX>();

            if (battleSPI_FXBig != null)
            {
                battleSPI_FXBig.PlayTween(cubeWorldPosition, petWorldPosition, SPIFXSmallAddDelay);

                battleSPI_FXBig.PlayAcceptScale(addDelayTime);

                // Removed before being added, so a reused pooled effect never has the handler
                // twice.
                battleSPI_FXBig.OnTweenEnd -= HandleOnTweenEnd;
                battleSPI_FXBig.OnTweenEnd += HandleOnTweenEnd;
            }
            effectBig.Duration = battleSPI_FXBig.Duration + SPIFXSmallDuration + SPIFXSmallAddDelay + addDelay;
            effectBig.Play();
        }
    }

    public void PlayFriendCastEffect(Vector3 startPosition)
    {
        SimpleEffectPlayer effect = GetSkillEffect(FRUIT_DESTROIED);

        if (effect != null)
        {
            effect.transform.position = startPosition;
            effect.Duration = 1.6f;
            effect.Play();
        }
    }

    public float PlaySPIEnergyTween(Vector3 startPosition, Vector3 endPosition, bool smallEffect)
    {
        PlayFriendCastEffect(startPosition);

        SimpleEffectPlayer effect = GetSkillEffect(SPI_FX_Name);
        
        // Fixed delay of 0.6 s. The clamp leaves 0.3 unchanged, and the small variant doubles the
        // accept-scale time to 0.3 s.
        float SPIFXSmallAddDelay = addDelayTime * 4;
        float addDelay = 0.3f;
        addDelay = Mathf.Clamp(addDelay, 0.3f, 1.0f);

        float addTime = addDelayTime;
        if (smallEffect)
        {
            addTime *= 2.0f;
        }

        if (effect != null)
        {
            BattleSPI_FX battleSPI_FX = effect.GetComponent<BattleSPI_FX>();

            if (battleSPI_FX != null)
            {
                battleSPI_FX.PlayTween(startPosition, endPosition, SPIFXSmallAddDelay);

                battleSPI_FX.PlayAcceptScale(addTime);

                battleSPI_FX.OnTweenEnd -= HandleOnTweenEnd;
                battleSPI_FX.OnTweenEnd += HandleOnTweenEnd;
            }
            
            effect.Duration = battleSPI_FX.Duration + SPIFXSmallAddDelay + addDelay;
            effect.Play();
            // Returns the effect's lifetime, or -1 when no effect could be obtained.
            return effect.Duration;
        }

        return -1;
    }

    public float PlayRecoverHPTween(Vector3 startPosition, Vector3 endPosition)
    {
        PlayFriendCastEffect(startPosition);

        SimpleEffectPlayer effect = GetSkillEffect(SPIRIT_SUCK_IN_Name);
                
        if (effect != null)
        {
            effect.transform.position = endPosition;
            effect.Duration = 1.3f;
            effect.Play();
        }

        // Returns a fixed 1.6 s whether or not the effect played.
        return 1.6f;
    }

    public float PlayAllDamageTween(Vector3 startPosition, BattleSkill _friendSkill)
    {
        PlayFriendCastEffect(startPosition);

        DamageInfo effectInfo = _friendSkill.GetSkillEffect();

        Vector2[] effectArray = AllSceneEnemy;

        string effname = "th_skill_fx_attack01";

        SimpleEffectPlayer effect = GetSkillEffect(effname);
        if (effect != null)
        {
            effect._dmgInfo = effectInfo;

            Vector3 localEffect3DTopLeft = new Vector3(effectArray[0].x, effectArray[0].y, 10);
            Vector3 localEffectBottomRight = new Vector3(effectArray[1].x, effectArray[1].y, 10);

            // The damage effect uses the helper skill's damage info and sits at the center of the
            // whole enemy area at z 10.
            effect.transform.position = Vector3.Lerp(localEffect3DTopLeft, localEffectBottomRight, 0.5f);

            effect.gameObject.SetActive(true);
            effect.Play();
        }

        return 0.0f;
    }

    public void HandleOnCubeChangeType(List<ElementCube> objs)
    {
        int i;
        for (i = 0; i < objs.Count; i++)
        {
            SimpleEffectPlayer effect = GetSkillEffect(FRUIT_CHANGECOLOR);

            if (effect != null)
            {
                if (objs[i] == null)
                {
                    continue;
                }

                Vector3 cubeCenterWorldPosition = CalculateWorldPositionFromCenter(objs[i].transform.localPosition);
                // Effects take the helper pet's depth. Without a helper they use the depth its
                // spawn point would have.
                cubeCenterWorldPosition.z = _friendPet != null ? _friendPet.transform.position.z : transform.TransformPoint(FriendPetLocalPosition).z;
                effect.transform.position = cubeCenterWorldPosition;
                effect.Duration = 1.3f;
                effect.Play();

                SimpleEffectPlayer changeEffect = GetSkillEffect(FRUIT_DESTROIED);
                if (changeEffect != null)
                {
                    changeEffect.transform.position = cubeCenterWorldPosition;
                    changeEffect.Duration = 1.6f;
                    changeEffect.Play();
                }
            }
        }
    }

    private void HandleOnComboFadeOut()
    {
        TweenComboTotalAlpha();
    }

    private Vector3 CalculateWorldPositionFromCenter(Vector3 uiPosition)
    {
        // cube pos - backgroundPivot - pixelSizeAdjustment
        Vector3 backgroundOffset = new Vector3(76, -28, 0);
        // Adds a fixed offset to the cube's UI position, divides by pixelSizeAdjustment, and
        // treats the result as an offset from screen center. At scale 1 on a 1280×720 screen, (0,
        // 0) maps to screen (716, 332). Callers overwrite the returned z.
        uiPosition += backgroundOffset;
        Vector3 centerPosition = uiPosition/pixelSizeAdjustment;
        Vector3 halfDisplay = new Vector3(Screen.width/2f, Screen.height/2f, 0);
        Vector3 screenPosition = centerPosition + halfDisplay;
        return Camera.main.ScreenToWorldPoint(screenPosition);
    }
    
    //PetIndex = 0, 1, 2, 3 PetCastSkill
    private void PetCastSkill(int petIndex)
    {
        // Only castable skills act. Emptying runs first, so the charge is spent even when the
        // target type below returns early. Skill types outside the four listed only spend the
        // charge.
        Debug.Log("PetCastSkill petIndex=" + petIndex);
        var _skill = playerSkills[petIndex];
        if (_skill != null && _skill.Castable)
        {
            _skill.Emptying();
            switch (_skill.SkillType)
            {
                case SkillEffectType.Damage:
                case SkillEffectType.Root:
                case SkillEffectType.Slow:
                case SkillEffectType.KnockBack:
                    {
                        DamageInfo effectInfo = _skill.GetSkillEffect();                                     
                        Vector2[] effectArray = new Vector2[2];
                        switch (_skill.TargetType)
                        {
                            case BattleSkillTargetType.All:
                                {
                                    effectArray = AllSceneEnemy;
                                    break;
                                }
                            case BattleSkillTargetType.ForwardHalf:
                                {
                                    effectArray = ForwardHalfSceneEnemy;
                                    break;
                                }
                            case BattleSkillTargetType.BackwardHalf:
                                {
                                    effectArray = BackwardHalfSceneEnemy;
                                    break;
                                }

                            case BattleSkillTargetType.None:
                            default:
                                {
                                    return;
                                }
                        }

                        // The effect name is lowercased to match the pool and bundle keys. With
                        // the default grid, an All skill lands at (-2.5, 1, 10).
                        string effname = _skill.EffectName.ToLower();

                        SimpleEffectPlayer effect = GetSkillEffect(effname);
                        if (effect != null)
                        {
                            effect._dmgInfo = effectInfo;

                            Vector3 localEffectTopLeft = new Vector3(effectArray[0].x, effectArray[0].y, 10);
                            Vector3 localEffectBottomRight = new Vector3(effectArray[1].x, effectArray[1].y, 10);

                            effect.transform.position = Vector3.Lerp(localEffectTopLeft, localEffectBottomRight, 0.5f);

                            Animator[] animators = effect.GetComponentsInChildren<Animator>(true);

                            if (animators != null && animators.Length > 0)
                            {
                                for (int i = 0; i < animators.Length; i++)
                                {
                                    // Child animators are reset to the effect's origin so the
                                    // animation plays at the computed center.
                                    animators[i].gameObject.transform.localPosition = Vector3.zero;
                                }
                            }

                            effect.gameObject.SetActive(true);
                            effect.Play();
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Corner pairs filled by IniAreaPoint: index 0 is one corner and index 1 the opposite corner.
    /// </summary>
    private Vector2[] AllSceneEnemy = new Vector2[2];
    private Vector2[] ForwardHalfSceneEnemy = new Vector2[2];
    private Vector2[] BackwardHalfSceneEnemy = new Vector2[2];

    void HandleOnTweenEnd(BattleSPI_FX spiFx)
    {
        SimpleEffectPlayer effect = GetSkillEffect(SPIRIT_SUCK_IN_Name);
        if (effect != null)
        {
            effect.transform.position = spiFx.transform.position;
            effect.Duration = 1.3f;
            effect.Play();
        }
        // The handler removes itself after one use, so a pooled effect does not fire twice on
        // later tweens.
        spiFx.OnTweenEnd -= HandleOnTweenEnd;
    }

    private SimpleEffectPlayer GetSkillEffect(string effname)
    {
        // A pooled effect is reused first. Otherwise the prefab comes from the shared cache or the
        // bundle, and null is returned when the asset is missing. New instances get a
        // SimpleEffectPlayer if needed and start stopped.
        SimpleEffectPlayer effect = SimpleEffectPool.GetParticle(effname);

        if (effect == null)
        {
            GameObject effectPrefab = null;

            if (!_resourcesGameObjects.TryGetValue(effname, out effectPrefab))
            {
                effectPrefab = AssetBundleManager.Instance.GetAssetBundleMainAsset("battle_effect", effname, typeof(GameObject)) as GameObject;

                _resourcesGameObjects.Add(effname, effectPrefab);
            }

            if (effectPrefab == null)
            {
                return null;
            }

            effectPrefab = Instantiate(effectPrefab) as GameObject;

            effect = effectPrefab.GetComponent<SimpleEffectPlayer>();
            if (effect == null)
            {
                effect = effectPrefab.AddComponent<SimpleEffectPlayer>();
            }

            effect.Stop();
        }

        // Every returned effect, pooled or new, is put back under the pool's watch.
        SimpleEffectPool.KeepWatch(effect);

        return effect;
    }

    public void OnComboEffectFinished(GameObject tweener)
    {
        tweener.SetActive(false);

        ComboDisplayEffect comboDisplayEffect = tweener.GetComponent<ComboDisplayEffect>();

        if (comboDisplayEffect != null)
        {
            // Updates the total display with the finished popup's value, then keeps the popup for
            // reuse up to ten. Beyond ten, the object is destroyed.
            SetComboDisplay(comboDisplayEffect.Value);
        
            if (!usedComboEffect.Contains(comboDisplayEffect))
            {
                if (usedComboEffect.Count < maxUsedComboEffectSize)
                {
                    usedComboEffect.Add(comboDisplayEffect);
                }
                else
                {
                    Destroy(tweener);
                }
            }
        }
    }

    private ComboDisplayEffect GetComboEffect()
    {
        if (comboDisplayEffect == null)
        {
            return null;
        }

        ComboDisplayEffect tweener = null;
        // Reuses the oldest kept popup; otherwise clones the template under the same parent,
        // inactive, with digit sprites assigned.
        if (usedComboEffect.Count > 0)
        {
            tweener = usedComboEffect[0];
            usedComboEffect.RemoveAt(0);
        }
        else
        {
            tweener = Instantiate(comboDisplayEffect) as ComboDisplayEffect;
            tweener.gameObject.SetActive(false);
            tweener.transform.parent = comboDisplayEffect.transform.parent;
            tweener.transform.localScale = comboDisplayEffect.transform.localScale;

            Number2DSprite number2DSprite = HelpTools.GetComponentInChildren<Number2DSprite>(tweener, true);

            if (number2DSprite != null)
            {
                number2DSprite.SetNumberSprite(_numberSprites.ToArray());
            }
        }

        return tweener;
    }

    private void SetComboDisplay(int comboValue)
    {
        if (ComboCount != null)
        {
            ComboCount.Value = comboValue;
        }

        if (ComboDisplayTween != null)
        {
            ResetComboTotalAlpha();
            
            // The first show fires the Combo_Total trigger and later updates fire Combo_Total2,
            // both at the speed from the blending component. A count of zero hides the display.
            if (_comboCount > 0 && _comboCountAnimator != null)
            {
                float ComboSpeed = _comboTotalCountDownBlendingSpeed.CheckBlendingSpeed();

                if (!ComboDisplayTween.activeSelf)
                {
                    ComboDisplayTween.gameObject.SetActive(true);

                    _comboCountAnimator.SetFloat("ComboSpeed", ComboSpeed);
                    _comboCountAnimator.SetTrigger("Combo_Total");
                }
                else
                {
                    _comboCountAnimator.SetFloat("ComboSpeed", ComboSpeed);
                    _comboCountAnimator.SetTrigger("Combo_Total2");
                }
            }
            else
            {
                ComboDisplayTween.gameObject.SetActive(false);
            }
        }
    }

    private void ResetComboTotalAlpha()
    {
        // Restores full opacity, undoing a fade from TweenComboTotalAlpha.
        if (ComboTotalSprites != null && ComboTotalSprites.Length > 0)
        {
            for (int i = 0; i < ComboTotalSprites.Length; i++)
            {
                Color color = ComboTotalSprites[i].color;
                color.a = 1.0f;
                ComboTotalSprites[i].color = color;
            }
        }
    }

    public void TweenComboTotalAlpha()
    {
        if (ComboTotalSprites != null && ComboTotalSprites.Length > 0)
        {
            for (int i = 0; i < ComboTotalSprites.Length; i++)
            {
                TweenAlpha tweenAlpha = ComboTotalSprites[i].GetComponent<TweenAlpha>();

                if (tweenAlpha != null)
                {
                    // Each sprite's alpha tween restarts from the beginning.
                    tweenAlpha.ResetToBeginning();
                    tweenAlpha.PlayForward();
                }
            }
        }
    }

    void ComboCountUpdate(int comboCount, Vector3 comboPosition)
    {
        _comboCount = comboCount;

        if (ComboDisplayTween != null)
        {
            // A zero count hides and resets the total at once, with no popup.
            if (_comboCount == 0)
            {
                ComboDisplayTween.gameObject.SetActive(false);
                ResetComboTotalAlpha();
                ComboCount.Value = _comboCount;
            }
            
        }

        if (_comboCount != 0)
        {
            ComboDisplayEffect tweener = GetComboEffect();
            if (tweener != null)
            {
                // The popup flies from the combo's world position to the total counter. The total
                // itself changes only when OnComboEffectFinished receives the finished popup.
                Vector3 comboFinalPos = CalculateWorldPositionFromCenter(comboPosition);
                comboFinalPos.z = 0;
                tweener.gameObject.SetActive(true);

                if (ComboCount != null)
                {
                    tweener.PlayEffect(_comboCount, comboFinalPos, ComboCount.transform.position);
                }
                else
                {
                    tweener.PlayEffect(_comboCount, comboFinalPos, comboFinalPos);
                }
            }
        }
    }
}
