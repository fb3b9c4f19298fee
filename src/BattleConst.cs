using UnityEngine;
/// <summary>
/// Battle const.
/// here put all immutable value
/// </summary>
public static class BattleConst 
{
	// duel human value

	// core cube width of battle scene
	public static float ElementCubeWidth = 100.0f;

	// actual cube width include effect
	// each cube edge have 40 ~ 50 pixels of on effect asset(cube prefab about 910 width)
	public static float ElementActualCubeWidth = 93.0f;


	// battle effect scene value

	// (delay) normal mode freeze the game time when detected num > 5
	public static float NormalFreezeTime = 0.01f;

	// (delay) fever mode freeze the game time when detected num > 5
	public static float FeverFreezeTime = 0.005f;

	// (delay) normal mode time which pause the game when wall open (use yield pause) 
	public static float WallOpenTime = 0.0f;

	// (delay) normal mode when touch cube and show time
	public static float DetectedTriggerOpenTime = 0.1f;

	// (delay) normal mode when detected cube and before close time
	public static float DetectedTriggerCloseTime = 0.05f;

	// normal mode detected show and cube begin to move time (*delay time only working when right and left has cube)
	public static float CheckUpperCubeResumeMoveTime = 0.13f;

	// normal mode scale cube when detected (control by prefab animation asset)
	public static float CubeTweenScaleSize = 1.05f;

	// (delay) normal mode play effect when cube detected
	public static float CubeScaleAndDisappearTime = 0.08f;

	// normal mode cube drop time
	public static float CubeDropTime = 0.5f;

	// value add attack damage when cube get attack by player
	public static float BrokenCubeAddAttackRate = 0.1f;

	// color of fever mode combo number (after fever transform to normal color)
	public static Color FeverModeComeboNumberColor = new Color(255.0f / 255.0f, 0.0f, 0.89f, 255.0f / 255.0f);

	// level combo +n attack damage (extra damage)
	public static int[] ComboActivateLevel = {10, 20, 30, 40, 50};

	// combo activate multiply value (protect > 50 combo still continue add damage), it will cause multiply dmage too high problem
	public static float[] ComboAddAttackRate = { 1.2f, 1.4f, 1.6f, 2f, 3f };

	// (delay)normal mode time value of combo multiple value
	public static float FeverComboDisplayTime = 0.05f;

	// (delay)normal mode time value of combo multiple value
	public static float NormalComboDisplayTime = 0.1f;

	// value of fever mode animation change mode when comebo number reach 50
	public static int FeverModeComboLine = 50;

	// (delay)value of fever mode animation change 
	public static float FeverGameEnterPresentTime = 1.5f;

	// (delay)value of fever mode animation change
	public static float FeverModeShowTouchTime = 1.5f;

	// keep double value of fever mode active time in update() Timer.DownTimes
	public static float FeverModeFeverTime = 8f;

	// normal mode = 1.0f
	public static float NormalModeGravity = 1f;

	// normal mode = 1.5f
	public static float FeverModeGravity = 1.5f;

	/// <summary>
	/// Normal mode cube switch time. Fever mode uses the shorter FeverModeCubeSwitchTime (0.15
	/// against 0.25).
	/// </summary>
	public static float NormalModeCubeSwitchTime = 0.25f;

	public static float FeverModeCubeSwitchTime = 0.15f;

	/// <summary>
	/// Normal mode time to scale a cube down before it is destroyed. Fever mode halves it to 0.03.
	/// </summary>
	public static float NormalModeCubeScaleDestroyTime = 0.06f;

	public static float FeverModeCubeScaleDestroyTime = 0.03f;

	// calculate count combo number time (show number of combo and delay check time)
	public static float ComboCalculateTime = 0.04f;



	// time(delay) of pet active skill prefab live time, not sure pet skill time are:
	// fr_skill_fx_ice.prefab [timelen:2.01]
	// fr_skill_fx_magic.prefab [timelen:1.91]
	// fr_skill_fx_rapid.prefab [timelen:4.65]
	// fr_skill_fx_smash.prefab [timelen:5.14]
	// fr_skill_fx_boom.prefab [timelen:4.65]
	public static float SkillEffectRecycleTime = 6f;

	// (delay)on win or lose, battle skip effect for this time and go scene
	public static float BattleSkipWinorLoseEffectTime = 1.5f;


	// (delay)time delay for lose effect, not sure exactly effect end time lenth, effect has 2 parts live and disappear
	public static float BattleExitDelayTime = 3.5f;

	// (path)prefab path of battle
	public static string BattlePrefabPath = "Prefabs/BattleScene/";

	// sound name of pet attack, must same as assets bundle sound fold name
	public static string PetAttackSoundName = "attack_01";

	// sound name of pet skill, must same as assets bundle sound fold name
	public static string PetSkillSoundName = "skill_01";

	// sound name of enemy die, must same as assets bundle sound fold name
	public static string EnemyDieSoundName = "die_01";

	// sound name of cube begin to move, must same as assets bundle sound fold name
	public static string FruitMoveSoundName = "fruit_move_01";

	// sound name of remove cube, must same as assets bundle sound fold name
	public static string FruitRemoveSoundName = "cartoon_sound_effects_pop";


	// battle auto play param

	// continue check time when battle not finish while continue
	public static float AutoPlayCoolDownTime_Fail = 0.1f;

	// continue check time when battle was end while continue
	public static float AutoPlayCoolDownTime_Success = 0.4f;

	// first arrive cube up move time and do second target move
	public static float AutoPlaySecondMoveTime = 0.1f;

	// auto play battle amount time value after pressed auto play testbutton
	public static int AutoPlayAmount = 999;

	// use cube name for make some random element
	public static string EarthName = "cube_yellow";

	// use cube name for make some random element
	public static string WaterName = "cube_blue";

	// use cube name for make some random element
	public static string FireName = "cube_red";

	// use cube name for make some random element
	public static string WindName = "cube_green";

	// random range for drop cube, min to say (1 <= cube < min) then cube = earth, but not reach max
	public static int CubeDropElementRateMin = 1;

	// random range for drop cube, because RANDOM.RANGE: min <= num < max
	public static int CubeDropElementRateMax = 97;

	// item steel on wall effect time
	public static float SteelWallOnTime = 10f;

	// item recover hp value
	public static int HPRecoverValue = 1500;

	// item combo count time, when after get extend combo item 10 sec continue count combo when no cube touch
	public static float ComboCountIntervalTime = 5.0f;

	// item combo count extend time
	public static float ComboCountIntervalExtendTime = 10.0f;
	
	// wall on item ID
	public static int BattleUseItemSteelOn = 1;
	
	// extend combo item ID
	public static int BattleUseItemComboExtend = 2;
	
	// change cube all type item ID
	public static int BattleUseItemCubeChangeType = 3;

	// hp recover item ID
	public static int BattleUseItemHpRecover = 22;

	// delay for change cube all type
	public static float ChangeCubePauseTime = 1.2f;
}
