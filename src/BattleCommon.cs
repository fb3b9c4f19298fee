/// <summary>
/// Declares the value sets that battle code shares: unit groups, target kind and mode, facing, move
/// states, brick and element cube kinds, lasting types, settlement steps, battle outcome, damage
/// kinds, pet body and eye animations, and leader skill kinds. sLeaderSkill bundles a skill ID, its
/// Skill data and its leader skill kind. eBrickKind and eElementCubeType use the same number for
/// every member, so casting one to the other through int keeps the position, with Air becoming
/// WindCube.
/// </summary>
public enum eGroup
{
    Player, //Hero Unit & Unit
    Enemy,  //Enemy Unit      
    Tower,
    Wall,
}

public enum eTargetType
{
    Enemy,
    Friend,
}

public enum eTargetMode
{
    Closest,
    Front,
}

public enum eDirection
{
    Both,
    Left,
    Right,
}

public enum eMoveState
{
    /// <summary>
    /// The members are 3 and -4, not 0 and 1, so default(eMoveState), or an unset field, is 0 and
    /// names neither member.
    /// </summary>
    Closer = 3, // AttackRange
    KeepRange = -4, // BreakThroughRange
}

public enum eBrickKind
{
    /// <summary>
    /// None is -1, so an unset eBrickKind field defaults to 0, which is Earth, not None; the
    /// numbers 4 to 9 have no member.
    /// </summary>
    None = -1,

    Earth = 0,
    Water = 1,
    Fire = 2,
    Air = 3,
    SPBrick = 10,
    AllSameBrick = 11,

    AllEarth = 12,
    AllWater = 13,
    AllFire = 14,
    AllAir = 15,

    Cross = 16,
    Around = 17,

    Vertical = 18,
    Horizontal = 19,
    Fever = 20,
}

public enum eElementCubeType
{
    None = -1,
    EarthCube = 0,
    WaterCube = 1,
    FireCube = 2,
    WindCube = 3,
    SPBrick = 10,
    AllSameBrick = 11,

    AllEarth = 12,
    AllWater = 13,
    AllFire = 14,
    AllAir = 15,

    Cross = 16,
    Around = 17,

    Vertical = 18,
    Horizontal = 19,
    Fever=20,
}

public interface IVisibilityBinding
{
    // Whether the component is currently visible
    bool Visible { get; }

    // Whether this object is visible, per its widget
    bool ObjectVisible { get; }

    // Whether this behaviour is visible, only for components
    bool ComponentVisible { get; }

    // Invalidate the parent state - should be called if you add or remove any
    // parents of this component manually
    void InvalidateParent();
}

//===================== Skill Related =============================

public enum LastingType
{
    Time,
    Attack,
    Gethit,
    Forever
}

public enum eSettleStep
{
    Step_None,
    Step_PlayerLevelUpOpen,
    Step_PlayerLevelUpClose,
    Step_TreasureAppear,
    Step_TreasureRewardDisappear,
    Step_AskForFriendStart,
    Step_WaitForExit,
    Step_Exit,
}

/// <summary>
/// Stored in one byte; the default is InBattle, since it is 0.
/// </summary>
public enum eBattleState : byte
{
    InBattle,
    Win,
    Lose
}

public enum eDamageType
{
    Normal = 0,
    Cannon = 1,
    NormalPercent = 2,
}

//Pet Battle Animation
public enum eBattlePetAnimationState
{
    Idle = 0,
    Walk,
    Attack,
    Hurt,
    Cheer
}

public enum eBattlePetAnimationState_Eye
{
    /// <summary>
    /// The eye states carry explicit numbers 0 to 5, so reordering the lines does not change any
    /// value.
    /// </summary>
    Exp_Anger = 0,
    Exp_Blink_Slow = 1,
    Exp_Blink_Double = 2,
    Exp_Blink_Quick = 3,
    Exp_Dizzy = 4,
    Exp_Cheer = 5
}

#region LeaderSkill
public enum eLeaderSkillType : byte
{
    /// <summary>
    /// lst_None takes 0 implicitly; 7, 8 and 9 have no member, so casting those bytes gives an
    /// unnamed value.
    /// </summary>
    lst_None,     
    lst_AttackUp_XRate=1,
    lst_AttackUp_RemoveCubeXNumberAddYRate =2,
    lst_AttackUp_HpDownBelowXPercentAddYRate=3,
    lst_AttackUp_AddPointX=4,
    lst_HpUp_XRate=5,
    lst_HpUp_AddPointX = 6,
    lst_HpRecover_RemoveCubeAddPointX = 10,
    lst_FeverTimeUp_XSecond=11,
    lst_EnemySlowDown_XPercent = 12,
    lst_HurtDamageDown_XPercent = 13,
    lst_EarthUpWindDown_XPercent = 14,
    lst_WindUpEarthDown_XPercent = 15,
    lst_WaterUpFireDown_XPercent = 16,
    lst_FireUpWaterDown_XPercent = 17,
    lst_SkillRequireDownEarthWater_XNumer = 18,
    lst_SkillRequireDownEarthFire_XNumer = 19,
    lst_SkillRequireDownWindEarth_XNumer = 20,
    lst_SkillRequireDownWaterFire_XNumer = 21,
    lst_SkillRequireDownWaterWind_XNumer = 22,
    lst_SkillRequireDownFireWind_XNumer = 23,
    lst_SkillRequireDownEarthWaterFire_XNumer = 24,
    lst_SkillRequireDownWindEarthFire_XNumer = 25,
    lst_SkillRequireDownWaterFireWind_XNumer = 26,
    lst_SkillRequireDownAllElement_XNumber = 27,
}

/// <summary>
/// A default sLeaderSkill has ID 0 and kind lst_None, since both fields start at zero.
/// </summary>
public struct sLeaderSkill
{
    public ushort _skillID;
    public Skill _skillData;
    public eLeaderSkillType _leaderSkillType;
}
#endregion LeaderSkill
