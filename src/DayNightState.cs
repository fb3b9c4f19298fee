/// <summary>
/// 日夜的狀態。
/// </summary>
public enum DayNightState
{
	/// <summary>
	/// 白天。
	/// </summary>
	Day,
	
	/// <summary>
	/// 晚上。
	/// </summary>
	Night
}
