/// <summary>
/// 戰鬥場景使用的 Layer 編號 (見 LayerSetting)
/// </summary>
public enum GameLayer
{
    /// <summary>
    /// 戰鬥 HUD (ClickBattleHUD)，由 NGUI 攝影機繪製
    /// </summary>
    UIBattle = LayerSetting.NGUI,
    /// <summary>
    /// 城牆破壞特效，與城牆單位同一層
    /// </summary>
    kWallBreakEffect = LayerSetting.WALL,
    /// <summary>
    /// 寵物攻擊的彈道
    /// </summary>
    kBallEffect = LayerSetting.PROJECTILE,
}
