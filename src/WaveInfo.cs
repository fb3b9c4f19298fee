/*
 * Groups the enemy rows of one stage wave and summarizes their counts and wave time.
 */
using System;
using System.Collections.Generic;

public class WaveInfo
{
    #region members
    public UInt16 StageID;
    public byte WaveNo;
    public UInt16 WaveTime;
    public byte EnemyAmountTotal;
    public byte EnemyAmount1;
    public byte EnemyAmount2;
    public byte EnemyAmount3;

    private List<StageEnemyData> WaveEnemy = new List<StageEnemyData>();
    #endregion

    #region constructor
    /// <summary>
    /// 生成关卡Wave信息
    /// </summary>
    /// <param name="allWaveEnemy">
    /// 同一个Wave的数据，多个Wave数据需要进行筛选
    /// </param>
    public WaveInfo(List<StageEnemyData> allWaveEnemy)
    {
        // Starts at UInt16.MaxValue so the smallest row time wins. With no non-null rows it stays
        // at MaxValue, and StageID and WaveNo stay 0.
        WaveTime = UInt16.MaxValue;
        foreach(var each in allWaveEnemy)
        {
            if (each == null)
                continue;
            EnemyAmountTotal = Math.Max(each.no, EnemyAmountTotal);
            // Each row overwrites the per-type amounts, so the last non-null row's values remain,
            // while the total keeps the largest no.
            EnemyAmount1 = each.no1;
            EnemyAmount2 = each.no2;
            EnemyAmount3 = each.no3;
            WaveTime = Math.Min(WaveTime, each.WaveTime);
            WaveEnemy.Add(each);
        }
        if (WaveEnemy.Count != 0 && WaveEnemy[0] != null)
        {
            StageID = WaveEnemy[0].Point;
            WaveNo = WaveEnemy[0].Wave;
        }
    }

    #endregion

    public List<StageEnemyData> EnemyDatas
    {
        get { return WaveEnemy; }
    }

    public WaveInfo Clone()
    {
        // Shallow copy: the clone shares the same enemy list, so edits through EnemyDatas affect
        // both objects.
        return MemberwiseClone() as WaveInfo;
    }
}
