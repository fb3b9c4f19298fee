/// <summary>
/// 各模型的動畫資料
/// </summary>
public static class AnimationInfo
{
    /// <summary>
    /// 戰鬥結束時清除動畫資料。
    /// No animation data is kept per model in this build, so there is nothing to drop.
    /// </summary>
    public static void ClearData()
    {
    }
}
