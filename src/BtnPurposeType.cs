/// <summary>
/// 按鈕的用途。
/// </summary>
public enum BtnPurposeType
{
	//UI切換用
	IntoLevel = 1,
	GotoStageSelectUI = 2,
	GotoMainUI = 3,
	GotoPartyUI = 4,

	/// <summary>
	/// These values are explicit and not in declaration order (18, 20, 19, 28), so moving a line
	/// keeps its number.
	/// </summary>
	GotoTowerSelectUI = 18,
	BackToTowerSelectUI = 20,
	GotoFriendSelectUI = 19,
	GotoUpgradeUI = 28,

	//戰鬥中對戰鬥區域的操作
	BattleTogglePause = 5,
	BattlePause = 6,
	BattleUnpause = 7,

	CastSkill = 8,
	LunchCanon = 9,
	//戰鬥中按鈕
	LeaveBattle = 10,
	LeaveBattleAndGotoUpgrade = 11,

	//排序
	SwitchByElementDirection = 12,
	SwitchByLevelDirection = 13,
	SwitchByRareDirection = 14,
	SwitchByAtkDirection = 15,
	SwitchByGetDirection = 16,
	ShowPetInfo = 17,

	

	/// <summary>
	/// Value 21 fills the gap left between 20 and 22.
	/// </summary>
	HideThisUI = 21,	//關UI

	StrengthenSelectAnimal = 22,	//精靈強化畫面，強化按鈕
	SellSelectAnimal = 23,	//精靈強化畫面，販賣按鈕

	UpgradeWall = 24,
	UpgradeTower = 25,
	UpgradeCannon = 26,
	UpgradeReward = 27,
	/// <summary>
	/// NextValue is 29, one above the highest other value, 28.
	/// </summary>
	NextValue = 29,
}
