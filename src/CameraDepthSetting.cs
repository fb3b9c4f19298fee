/// <summary>
/// Camera深度的設定。
/// </summary>
public static class CameraDepthSetting
{

	/// <summary>
	/// 背景的用。
	/// </summary>
	public const int BACKGROUND = -99;
}
