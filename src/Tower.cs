/*
 * Builds a tower's runtime stats from its TowerData row and a level. The constructor resolves the
 * name and derives the tower type from the row's ID. It then adds a level formula to the base
 * attack and HP, choosing the formula pair by type. Other properties read straight from the row.
 */
using System;

using UnityEngine;
using com.Lorvoro.PuzzleBattle;

public class Tower
{
    private TowerData data;

    public int LV;
    /// <summary>
    /// Defaults to level 1.
    /// </summary>
    public Tower(TowerData towerData) : this(towerData,1)
    {
    }

    /// <param name="towerLevel">等级</param>
    public Tower(TowerData towerData, int towerLevel)
    {
        // A null row is replaced by an empty one, so every field reads as its default.
        if (towerData == null)
        {
            data = new TowerData();
        }
        else
        {
            data = towerData;
        }
        this.LV = towerLevel;

        NAME = DataTableManager.GetString(data.NAME);

        // The row ID doubles as the type. An ID that is not a defined TowerType leaves Type at 0,
        // no case below matches, and Attack and HP stay 0.
        if (Enum.IsDefined(typeof(TowerType), data.ID))
        {
            Type = (TowerType)data.ID;
        }

        switch(Type)
        {
            case TowerType.Damage:
                // The formula value is added to the base stat and truncated by the UInt16 cast.
                // Stats are computed once here, so changing LV later does not update them.
                Attack = (UInt16)(data.atk + DataTableManager.GetFormulaValue(FormulaData.TOWER_ATTACK_ATKLV_ID, LV));
                HP = (UInt16)(data.hp + DataTableManager.GetFormulaValue(FormulaData.TOWER_ATTACK_HPLV_ID, LV));
                break;
            case TowerType.Defend:
                Attack = (UInt16)(data.atk + DataTableManager.GetFormulaValue(FormulaData.TOWER_BLOCK_ATKLV_ID, LV));
                HP = (UInt16)(data.hp + DataTableManager.GetFormulaValue(FormulaData.TOWER_BLOCK_HPLV_ID, LV));
                break;
            case TowerType.Ice:
                Attack = (UInt16)(data.atk + DataTableManager.GetFormulaValue(FormulaData.TOWER_ICE_ATKLV_ID, LV));
                HP = (UInt16)(data.hp + DataTableManager.GetFormulaValue(FormulaData.TOWER_ICE_HPLV_ID, LV));
                break;
            case TowerType.Heal:
                Attack = (UInt16)(data.atk + DataTableManager.GetFormulaValue(FormulaData.TOWER_HEAL_ATKLV_ID, LV));
                HP = (UInt16)(data.hp + DataTableManager.GetFormulaValue(FormulaData.TOWER_HEAL_HPLV_ID, LV));
                break;
        }
    }

    public UInt16 ID
    {
        get
        {
            return data.ID;
        }
    }

    public TowerType Type
    {
        get;
        protected set;
    }

    public string NAME
    {
        get;
        protected set;
    }

    public string TextureName
    {
        get
        {
            return data.TextureName;
        }
    }

    public string BulletName
    {
        get
        {
            return data.BulletName;
        }
    }

    public Byte Size
    {
        get
        {
            return data.Size;
        }
    }

    public UInt16 Attack
    {
        get;
        protected set;
    }

    public byte atkspeed
    {
        get
        {
            return data.atkspeed;
        }
    }

    public byte atkrange
    {
        get
        {
            return data.atkrange;
        }
    }

    public UInt16 HP
    {
        get;
        protected set;
    }

    /// <summary>
    /// Values run Damage 1, Defend 2, Heal 3, Ice 4, and these are the tower IDs that select each
    /// type.
    /// </summary>
    public enum TowerType : UInt16
    {
        Damage = 1,
        Defend,
        Heal,
        Ice
    }
}
