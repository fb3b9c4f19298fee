using UnityEngine;

/// <summary>
/// 戰鬥單位基礎類別：身分、陣營、格子位置與大小、世界座標、生命與增益狀態
/// </summary>
public class Unit_Charactor
{
    /// <summary>
    /// 單位編號
    /// </summary>
    public int ID { get; set; }
    /// <summary>
    /// 陣營
    /// </summary>
    public eGroup Group { get; set; }
    /// <summary>
    /// 單位大小，佔 Size x Size 格
    /// </summary>
    public int Size { get; set; }

    private GridPos _basePos;
    /// <summary>
    /// 基準格子 (所佔格子群的左上角)
    /// </summary>
    public virtual GridPos BasePos
    {
        get { return _basePos; }
        set { _basePos = value; }
    }
    /// <summary>
    /// 世界座標 (所佔格子群的中心)
    /// </summary>
    public Vector3 WorldPos { get; set; }
    /// <summary>
    /// 顯示位置相對於世界座標的偏移
    /// </summary>
    public Vector3 WorldPosOffset { get; set; }

    private GameObject _entity;
    /// <summary>
    /// 顯示用的實體
    /// </summary>
    public virtual GameObject Entity
    {
        get { return _entity; }
        set { _entity = value; }
    }
    /// <summary>
    /// 面向方向
    /// </summary>
    public eDirection Direction { get; set; }
    /// <summary>
    /// 繪製順序
    /// </summary>
    public int RenderIndex { get; set; }

    /// <summary>
    /// 屬性與增益效果
    /// </summary>
    public UnitAttribute Attribute { get; set; }
    /// <summary>
    /// 目前生命
    /// </summary>
    public int Life { get; set; }
    /// <summary>
    /// 最大生命
    /// </summary>
    public int MaxLife
    {
        get { return (int)Attribute.MaxHP; }
    }
    /// <summary>
    /// 移動速度 (含減速與纏繞)，單位為每秒格數
    /// </summary>
    public float MoveSpeed
    {
        get { return Attribute.MoveSpeed; }
    }
    /// <summary>
    /// 是否存活
    /// </summary>
    public virtual bool IsAlive
    {
        get { return Life > 0; }
    }

    /// <summary>
    /// The HP meter is asked for once, on the first hit; HUDManager keeps it on the unit until it
    /// dies.
    /// </summary>
    private bool _hpMeterShown;

    public Unit_Charactor()
    {
        // A unit made without data, such as a wall, still takes one cell and has attributes.
        Size = 1;
        Attribute = new UnitAttribute(this);
    }

    #region 位置
    public Vector3 WorldCenter
    {
        get { return WorldPos + WorldPosOffset; }
    }
    public Vector3 WorldLeft
    {
        get { return WorldCenter + HalfExtent(-1, 0); }
    }
    public Vector3 WorldUpperCenter
    {
        get { return WorldCenter + HalfExtent(0, 1); }
    }
    public Vector3 WorldUpperLeft
    {
        get { return WorldCenter + HalfExtent(-1, 1); }
    }
    public Vector3 WorldUpperRight
    {
        get { return WorldCenter + HalfExtent(1, 1); }
    }
    public Vector3 WorldLowerCenter
    {
        get { return WorldCenter + HalfExtent(0, -1); }
    }
    public Vector3 WorldLowerLeft
    {
        get { return WorldCenter + HalfExtent(-1, -1); }
    }
    public Vector3 WorldLowerRight
    {
        get { return WorldCenter + HalfExtent(1, -1); }
    }
    /// <summary>
    /// Half the unit's cell block along each asked axis, e.g. size 2 on 1x1 cells gives (±1, ±1).
    /// </summary>
    private Vector3 HalfExtent(int x, int y)
    {
        return new Vector3(x * UnitManager.Get_GridWidth() * Size / 2f, y * UnitManager.Get_GridHeight() * Size / 2f, 0);
    }
    #endregion

    #region 行動
    /// <summary>
    /// 每個 FixedUpdate 由 UnitManager 呼叫
    /// </summary>
    public virtual void Run()
    {
        Attribute.UpdateBuff(LastingType.Time, Time.deltaTime);
        RefreshEntity();
    }
    public virtual void Pause()
    {
    }
    public virtual void Unpause()
    {
    }
    /// <summary>
    /// 把實體放到目前的世界座標
    /// </summary>
    public virtual void RefreshEntity()
    {
        if (Entity != null)
            Entity.transform.position = WorldPos + WorldPosOffset;
    }
    public virtual void Show()
    {
        if (Entity != null)
            Entity.SetActive(true);
    }
    public virtual void Hide()
    {
        if (Entity != null)
            Entity.SetActive(false);
    }
    #endregion

    #region 受傷
    /// <summary>
    /// 受到攻擊：先套用增益效果，再扣除生命
    /// </summary>
    public virtual void Damaged(DamageInfo info)
    {
        // A dead unit takes no more hits while it waits to be removed.
        if (!IsAlive)
            return;

        int value = info.value;
        // NormalPercent carries a share of the maximum life: 13 takes 13% of it, rounded up.
        if (info.Type == eDamageType.NormalPercent)
            value = Mathf.CeilToInt(MaxLife * info.value / 100f);

        Attribute.AddBuff(info.ExtraEffect);
        Damaged(value);
    }
    /// <summary>
    /// 扣除生命 (負值為治療)，生命維持在 0 到最大生命之間
    /// </summary>
    public virtual void Damaged(int value)
    {
        Life = Mathf.Clamp(Life - value, 0, MaxLife);
        UnitManager.Unit_Damaged(this, value);

        if (!_hpMeterShown)
        {
            _hpMeterShown = true;
            HUDManager.ShowHPMeter(this);
        }
    }
    /// <summary>
    /// 增益效果加入或移除時由 UnitAttribute 呼叫
    /// </summary>
    public virtual void StatusChange(bool isAdd, SkillEffectType effType)
    {
    }
    public virtual void UnitUpdateColor()
    {
    }
    #endregion

    /// <summary>
    /// 回收時解除對實體的參照
    /// </summary>
    public virtual void ClearReference()
    {
        Entity = null;
    }
}
