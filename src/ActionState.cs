/// <summary>
/// 行動狀態。
/// </summary>
public enum ActionState
{
	/// <summary>
	/// Idle is 0, the default for an unset field.
	/// </summary>
	Idle,

	Busy,
	
	Unavailable,
}
