/// <summary>
/// 伺服端→客戶端的協議定義。
/// </summary>
public enum CmdTypeS
	: int
{

	/// <summary>
	/// Empty is 0, the value of an unset command.
	/// </summary>
	Empty = 0,
	/// <summary>
	/// 回應吞吐量測試。
	/// </summary>
	ThroughputTest = 1,

	/// <summary>
	/// 伺服端的版本資料。
	/// </summary>
	AppVerS = 2,

	/// <summary>
	/// 進入戰鬥成功或失敗。
	/// </summary>
	EnterBattleResult = 3,

	/// <summary>
	/// 玩家的物品清單更新。
	/// </summary>
	RewardInfo = 4,

}
