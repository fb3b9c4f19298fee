/// <summary>
/// 客戶端→伺服端的協議定義。
/// </summary>
public enum CmdTypeC
	: int
{

	/// <summary>
	/// Empty is 0, so an unset command reads as Empty.
	/// </summary>
	Empty = 0,
	/// <summary>
	/// 登入。
	/// </summary>
	Login = 1,

	/// <summary>
	/// 登入完要比較資料版本。
	/// </summary>
	AppVerC = 2,

	/// <summary>
	/// 進入戰鬥。
	/// </summary>
	EnterBattle = 3,

	/// <summary>
	/// 結束戰鬥。
	/// </summary>
	FinishBattle = 4,

	/// <summary>
	/// 複合指令。
	/// </summary>
	Composite = 5,

}
