/*
 * Holds the battle tuning values and Unity layer indices as static state shared across the battle
 * code, plus a few helpers that read them. SetBattleSettingData overwrites the defaults from a
 * loaded record and then rebuilds the special-brick trigger tables. Code that reads
 * SPBrickTriggerCount or SPBrickTriggerKind sees loaded values only after that call.
 * AttackPowerFormula_WithBrickCount turns a brick clear and the current combo into damage.
 * GetProjetileName maps an element index to a projectile prefab name.
 */
using System;
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

/// <summary>
/// Indices into Unity's 32 layers; 1 and 5 match Unity's built-in TransparentFX and UI layers.
/// TransparentFX is a mutable static while the rest are compile-time constants.
/// </summary>
public static class LayerSetting
{
    public static int TransparentFX = 1;
    public const int UI = 5;
    public const int NGUI = 8;
    public const int NGUI_BACKGROUND = 9;
    public const int BoxWall = 15;
    public const int ElementCube = 16;
    public const int BRICK = 20;
    public const int UNIT = 21;
    public const int PROJECTILE = 22;
    public const int WALL = 23;

    public const int HUDManger = 24;
}

public static class BattleSetting
{
    #region 设置
    /// <summary>
    /// Divisor that turns table attack-speed values into UnitInfo.AttackSpeed; a table value of 30
    /// becomes 30 / 60 = 0.5.
    /// </summary>
    public const float ATTACK_INTERVAL_UNIT = 60f;

    public static float BrickSpeed = 5;  // 砖块落下速度
    public static int BrickColumnCount = 6;  // 砖块堆叠列数
    public static int BrickRowCount = 6;
    public static float BrickDefaultFillInteval = 5f; // 砖块默认填充时间
    public static int BrickDefaultFillLines = 3; // 砖块默认填充行数
    public static float MinBrickFillInteval = 0.2f;

    public static float FeverComboRestTime = 4f;  // fever计时
    public static float FeverTime = 10f;   // fever持续时间
    /// <summary>
    /// Defaults to Int32.MaxValue until SetBattleSettingData replaces it with the loaded FeverHow
    /// value.
    /// </summary>
    public static int FeverTriggerCounts = Int32.MaxValue;  // 触发Fever的消除次数
    public static float FeverFillIntevalDecrease = 2f; // fever状态下加速时间

    public static float UnitMinSpeed = 0.01f;

    #region Special Brick Settings
    /* 特殊方块设置 */
    public static int SPBrickCount_Fever = 13;
    public static int SPBrickCount_SameColor = 8;
    public static int SPBrickCount_Cross = 7;
    public static int SPBrickCount_Around = 6;
    public static int SPBrickCount_SameColumn = 5;
    public static int SPBrickCount_SameRow = 4;

    /// <summary>
    /// Clear counts that spawn each special brick, paired by index with SPBrickTriggerKind. This
    /// initializer copies the SPBrickCount_ values once when the type loads, so later changes to
    /// those fields reach the array only when SetBattleSettingData rebuilds it.
    /// </summary>
    public static int[] SPBrickTriggerCount = new int[] { SPBrickCount_Fever, SPBrickCount_SameColor, SPBrickCount_Cross, 
        SPBrickCount_Around, SPBrickCount_SameColumn, SPBrickCount_SameRow };

    public static eBrickKind[] SPBrickTriggerKind = new eBrickKind[] { eBrickKind.Fever, eBrickKind.AllSameBrick, eBrickKind.Cross,
        eBrickKind.Around, eBrickKind.Vertical, eBrickKind.Horizontal };
    #endregion

    public static int WallCannonChargeAmount = 1;   // 城加农炮充能动作的单位方块消除数
    public static int WallCannonAttackPower = 100;      // 城加农炮的攻击力

    // 加农炮对各种敌人的抵抗率
    public static float CannonResist_NPCType_0 = 1f;
    public static float CannonResist_NPCType_1 = 0.5f;
    public static float CannonResist_NPCType_2 = 0.1f;
    public static float CannonResist_NPCType_3 = 0.01f;

    // 战斗场地数据
    public static int BattlefieldColumnCount = 23;
    public static int BattlefieldRowCount = 7;

    public static int TowerSettingColumnIndexMin = 4;
    public static int TowerSettingColumnIndexMax = 7;
    #endregion

    #region 函数
    /// <summary>
    /// Returns 0 for fewer than 3 bricks. Otherwise the base attack grows by
    /// BrokenCubeAddAttackRate for each brick beyond 3, is scaled by the combo rate, and is rounded
    /// up.
    /// </summary>
    public static int AttackPowerFormula_WithBrickCount(int baseAtk, int BrickCount, int comboCount)
    {
        // The rate stays 1 when the combo is below ComboActivateLevel[0]. The checks scan from
        // index 4 down, so the first threshold met picks the rate.
        float resultRate = 1f;
        if (comboCount >= BattleConst.ComboActivateLevel[4])
            resultRate = BattleConst.ComboAddAttackRate[4];
        else if (comboCount >= BattleConst.ComboActivateLevel[3])
            resultRate = BattleConst.ComboAddAttackRate[3];
        else if (comboCount >= BattleConst.ComboActivateLevel[2])
            resultRate = BattleConst.ComboAddAttackRate[2];
        else if (comboCount >= BattleConst.ComboActivateLevel[1])
            resultRate = BattleConst.ComboAddAttackRate[1];
        else if (comboCount >= BattleConst.ComboActivateLevel[0])
            resultRate = BattleConst.ComboAddAttackRate[0];

        // Example: baseAtk 100, 5 bricks and a combo below every level give CeilToInt(100 * (1 + 2
        // * BrokenCubeAddAttackRate) * 1); exactly 3 bricks give 100 times the combo rate.
        if (BrickCount >= 3)
            return Mathf.CeilToInt(baseAtk * (1 + Mathf.Max(0, BrickCount - 3) * BattleConst.BrokenCubeAddAttackRate) * resultRate);
        else
            return 0;
    }
    

    /// <summary>
    /// A null record is ignored and every current value stays.
    /// </summary>
    public static void SetBattleSettingData(BattleSettingData data)
    {
        if (data == null)
            return;

        BrickDefaultFillInteval = data.BrickFillTime;       // 砖块落下时间
        FeverTime = data.FeverTime;                         // Fever的持续时间
        FeverTriggerCounts = data.FeverHow;                 // 触发Fever的消除次数
        // FeverHow feeds both the Fever trigger count and the Fever entry of the special-brick
        // table.
        SPBrickCount_Fever = data.FeverHow;
        FeverComboRestTime = data.PowerTime;                // powertime字段被是为当作fever加速时间检测了
        SPBrickCount_SameRow = data.Hbrick;                 // 横向出现特殊方块的条件
        SPBrickCount_SameColumn = data.Vbrick;              // 竖向出现特殊方块的条件
        SPBrickCount_Around = data.Nbrick;                  // 周围得点触发条件
        SPBrickCount_Cross = data.Xbrick;                   // 交叉点触发条件
        SPBrickCount_SameColor = data.Ubrick;               // 同色触发条件
        BrickDefaultFillLines = data.castwhat;              // 砖块默认填充行数
        WallCannonChargeAmount = data.CannonHow;            // 加农炮触发条件
        // CanonPower is rounded up, so 99.1 becomes 100.
        WallCannonAttackPower = Mathf.CeilToInt(data.CanonPower);   // 加农炮攻击力

        // The count array and the kind array are both rebuilt in their fixed default order.
        // Both arrays must start out aligned by index.
        SPBrickTriggerCount = new int[] { SPBrickCount_Fever, SPBrickCount_SameColor, SPBrickCount_Cross,
            SPBrickCount_Around, SPBrickCount_SameColumn, SPBrickCount_SameRow };
        SPBrickTriggerKind = new eBrickKind[] { eBrickKind.Fever, eBrickKind.AllSameBrick, eBrickKind.Cross,
            eBrickKind.Around, eBrickKind.Vertical, eBrickKind.Horizontal };

        // 对出现特殊方块的触发条件和种类数据进行排序，确保触发种类和条件一一对应
        for (int i = 0; i < SPBrickTriggerCount.Length - 1; i++)
        {
            // Bubble sort into descending count order. The strict comparison keeps equal counts in
            // their default order. Example: with Hbrick set to 9 and the other defaults, counts
            // 13,8,7,6,5,9 become 13,9,8,7,6,5, and Horizontal moves to second place.
            for (int j = 0; j < SPBrickTriggerCount.Length - i - 1; j++)
            {
                if (SPBrickTriggerCount[j] < SPBrickTriggerCount[j + 1])
                {
                    int Count = SPBrickTriggerCount[j];
                    SPBrickTriggerCount[j] = SPBrickTriggerCount[j + 1];
                    SPBrickTriggerCount[j + 1] = Count;

                    eBrickKind Kind = SPBrickTriggerKind[j];
                    SPBrickTriggerKind[j] = SPBrickTriggerKind[j + 1];
                    SPBrickTriggerKind[j + 1] = Kind;
                }

            }
        }
    }

    /// <summary>
    /// Prefab names by element, ordered to match INDEX_EARTH through INDEX_AIR.
    /// </summary>
    public static string[] BrickObjectName = new string[] { "EarthBrick", "WaterBrick", "FireBrick", "AirBrick", };
    /// <summary>
    /// The strings are passed positionally to the AnimatorSetting constructor, so their order
    /// decides which constructor argument each one fills.
    /// </summary>
    public static AnimUnit.AnimatorSetting AnimationSetting =
        new AnimUnit.AnimatorSetting(AnimUnit.AnimatorSetting.UnitPivot.Bottom,
            "Idle", "Walk", "MoveSpeed",
            "Attack", "AttackSpeed",
            "Hurt",
            "Start",
            "End",
            "AttackStart",
            "HitPoint",
            "Hurt",
            "Cheer",
            "Exp_Anger",
            "Exp_Blink_Slow",
            "Exp_Blink_Double",
            "Exp_Blink_Quick",
            "Exp_Dizzy",
            "Exp_Cheer");
    
    /// <summary>
    /// Pet.ProjectilePrefab calls this with the pet's PetKind. Any value other than 0 to 3,
    /// including INDEX_FRIEND, yields an empty string.
    /// </summary>
    public static string GetProjetileName(Byte type)
    {
        switch (type)
        {
            case INDEX_EARTH:
                return "EarthBall";
            case INDEX_WATER:
                return "WaterBall";
            case INDEX_FIRE:
                return "FireBall";
            case INDEX_AIR:
                return "AirBall";
            default:
                return string.Empty;
        }

    }
    #endregion


    #region Constant
    public const int TEAM_MEMBER_COUNT = 4;
    /// <summary>
    /// Element indices 0 to 3 are shared by GetProjetileName and BrickObjectName; INDEX_FRIEND
    /// follows them.
    /// </summary>
    public const int INDEX_EARTH = 0;
    public const int INDEX_WATER = 1;
    public const int INDEX_FIRE = 2;
    public const int INDEX_AIR = 3;
    public const int INDEX_FRIEND = 4;

    #endregion
}
