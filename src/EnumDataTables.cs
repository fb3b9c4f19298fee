/// <summary>
/// 資料表的種類。
/// </summary>
public enum EnumDataTables
{
	/// <summary>
	/// Each member ties a row type to a string name through EnumClassValue; Null carries no type,
	/// only the string "null".
	/// </summary>
	[EnumClassValue(null, "null")]
	Null = 0,

	/// <summary>
	/// NPC is fixed at 1, and later members count up by one implicitly (StagePoint 2, StageEnemy
	/// 3), so inserting a member shifts every value after it.
	/// </summary>
	[EnumClassValue(typeof(NPCData), "NPC_C")]
	NPC = 1,

	[EnumClassValue(typeof(StagePoint), "Points_C")] 
	StagePoint,

	[EnumClassValue(typeof(StageEnemyData), "Enemies_C")]
	StageEnemy,

	[EnumClassValue(typeof(Skill), "Skill_C")]
	Skill,  

	[EnumClassValue(typeof(PetData), "Pet_C")]
	Pet,  

	[EnumClassValue(typeof(AwardData), "Award_C")]
	Award,

	[EnumClassValue(typeof(TowerData), "Tower_C")]
	Tower,

	[EnumClassValue(typeof(LVData), "LV_C")]
	LV,

	/// <summary>
	/// The string name here differs from the member name: BattleSetting maps to BattleRule_C.
	/// </summary>
	[EnumClassValue(typeof(BattleSettingData), "BattleRule_C")]
	BattleSetting,

	[EnumClassValue(typeof(FormulaData), "Formula_C")]
	FormulaData,

	[EnumClassValue(typeof(StringData), "String_C")]
	StringData,

	[EnumClassValue(typeof(PetRareData), "PetRare_C")]
	PetRareData,

	[EnumClassValue(typeof(CollectBookData), "CollectBook_C")]
	CollectBookData,

	[EnumClassValue(typeof(StoreData), "Store_C")]
	StoreData,

	[EnumClassValue(typeof(DrawCardData), "DrawCard_C")]
	DrawCardData,

	[EnumClassValue(typeof(ItemData), "Item_C")]
	ItemData,

	[EnumClassValue(typeof(LoginRewardData), "LoginReward_C")]
	LoginRewardData,

	[EnumClassValue(typeof(InAppPurchaseData), "InAppPurchase_C")]
	InAppPurchaseData,

	[EnumClassValue(typeof(PontaRouletteData), "PontaRoulette_C")]
	PontaRouletteData,

	/// <summary>
	/// By the implicit count, this last member holds value 20.
	/// </summary>
	[EnumClassValue(typeof(PontaRouletteSetupData), "PontaRouletteSetup_C")]
	PontaRouletteSetupData,
}
