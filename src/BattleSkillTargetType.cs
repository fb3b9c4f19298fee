/// <summary>
/// 技能目標類別。
/// </summary>
public enum BattleSkillTargetType
	: byte
{
	/// <summary>
	/// 全部。
	/// </summary>
	All = 0,
	
	/// <summary>
	/// 前半場。
	/// </summary>
	ForwardHalf = 1,

	/// <summary>
	/// 後半場。
	/// </summary>
	BackwardHalf = 2,
	
	/// <summary>
	/// 沒有目標。
	/// </summary>
	None = 255,
}
