/*
 * Extension methods that copy NPC, pet and tower data into UnitInfo records, converting table
 * attack speed with ATTACK_INTERVAL_UNIT.
 */
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

public static class UnitInfoGenerator
{
    #region GetUnitInfo
    public static UnitInfo GetUnitInfo(this NPCData npc)
    {
        // Attack speed is NPCAtkSpeed / 60, so 30 becomes 0.5.
        UnitInfo unit = new UnitInfo
        {
            DataID = npc.ID,
            UnitName = npc.NPCNAME,
            MaxHP = npc.NPCHP,
            MoveMode = npc.NPCMoveMode,
            MoveSpeed = npc.NPCMoveSpeed,
            AttackPower = npc.NPCAtk,
            AttackMode = 3,   // 目前敌人暂时都是攻击3城墙
            AttackRange = npc.NPCAtkRange,
            AttackSpeed = (float)npc.NPCAtkSpeed / BattleSetting.ATTACK_INTERVAL_UNIT,
            prefabName = npc.NPCTextureName,
            Size = npc.NPCSize
        };
        return unit;
    }

    public static UnitInfo GetUnitInfo(this Pet pet)
    {
        // A pet unit carries only its identity, name and prefab. MaxHP is fixed at 1, and the
        // attack fields keep their defaults.
        UnitInfo unit = new UnitInfo
        {
            DataID = pet.PetID,
            UnitName = pet.PetName,
            MaxHP = 1,
            prefabName = pet.PetTextureName
        };

        return unit;
    }

    public static UnitInfo GetUnitInfo(this Tower td)
    {
        UnitInfo unit = new UnitInfo();
        unit.DataID = td.ID;
        unit.UnitName = td.NAME;
        unit.MaxHP = td.HP;
        unit.Size = td.Size;
        unit.AttackPower = td.Attack;
        unit.AttackRange = td.atkrange;
        unit.AttackSpeed = (float)td.atkspeed / BattleSetting.ATTACK_INTERVAL_UNIT;
        unit.prefabName = td.TextureName;

        // Logs the prefab name on every call.
        Debug.Log(unit.prefabName);

        return unit;
    }
    #endregion
}
