/*
 * Models a pet's stats and the team it fights in. A Pet loads its static row through PetID,
 * derives HP and attack from level formulas in RefreshValue, and picks up leader-skill bonuses
 * from its PetTeam. PetID must be set before Level, because the Level setter reads Rare and runs
 * RefreshValue against the loaded row. PetTeam sums its members' HP into wall durability, then
 * assigns itself to each member, and each assignment refreshes that pet so team bonuses apply.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Pet
{
    private PetData petData;
    private PetTeam _team;

    public Pet()
    {
        petData = new PetData();
        // The attack multiplier defaults to 1, so GetAttackPower leaves the base value unchanged
        // until a caller sets it.
        user_atk_add = 1f;
    }

    #region 属性
    public int UserPetID { get; set; }

    public int UserPetEnhanced { get; set; }

    public PetTeam Team
    {
        get { return _team; }
        // Reassigning the team recomputes stats so its flat attack bonus and skill booster take
        // effect.
        set { _team = value; RefreshValue(); }
    }

    public UInt16 PetID
    {
        get { return petData.ID; }
        set
        {
            // Replaces the whole data row and reloads the name and description. Level-derived
            // stats are not recomputed here, so Level must be set or RefreshValue called
            // afterwards.
            petData = DataTableManager.GetPetData(value);
            this.PetName = DataTableManager.GetString(petData.PetNAME);
            this.PetInfo = DataTableManager.GetString(petData.PetInfo);
        }
    }

    public void UpdateLanguage()
    {
        this.PetName = DataTableManager.GetString(petData.PetNAME);
        this.PetInfo = DataTableManager.GetString(petData.PetInfo);
    }

    protected UInt16 level;
    public UInt16 Level
    {
        get { return level; }
        set
        {
            level = value;
            // BasicEXP comes from this level's row and RequireEXP from the next level's row, each
            // in the column for the pet's rarity. A rarity outside 1 to 5 leaves both unchanged.
            LVData data = DataTableManager.GetLVData(this.Level);
            LVData nextData = DataTableManager.GetLVData((ushort)(this.Level + 1));
            RefreshValue();
            switch (this.Rare)
            {
                case 1:
                    this.BasicEXP = data.rare1;
                    this.RequireEXP = nextData.rare1;
                    break;
                case 2:
                    this.BasicEXP = data.rare2;
                    this.RequireEXP = nextData.rare2;
                    break;
                case 3:
                    this.BasicEXP = data.rare3;
                    this.RequireEXP = nextData.rare3;
                    break;
                case 4:
                    this.BasicEXP = data.rare4;
                    this.RequireEXP = nextData.rare4;
                    break;
                case 5:
                    this.BasicEXP = data.rare5;
                    this.RequireEXP = nextData.rare5;
                    break;
            }
        }
    }

    /// <summary>
    /// Clamps the level to MaxLevel before the lookup, so asking for level 120 on a pet capped at
    /// 80 reads row 80. A rarity outside 1 to 5 returns 1.
    /// </summary>
    public uint GetRequestExpByLevel(UInt16 lv)
    {
        if (lv > MaxLevel)
            lv = (UInt16)MaxLevel;
        LVData data = DataTableManager.GetLVData(lv);
        uint exp = 1;
        switch (this.Rare)
        {
            case 1:
                exp = data.rare1;
                break;
            case 2:
                exp = data.rare2;
                break;
            case 3:
                exp = data.rare3;
                break;
            case 4:
                exp = data.rare4;
                break;
            case 5:
                exp = data.rare5;
                break;
        }
        return exp;
    }

    public int MaxLevel
    {
        // The cap depends on both rarity and enhancement count.
        get { return GameConst.GetMaxLv(Rare, (ushort)UserPetEnhanced); }
    }

    public UInt32 BasicEXP
    {
        get;
        set;
    }

    public UInt32 CurrentEXP
    {
        get;
        set;
    }

    public UInt32 RequireEXP
    {
        get;
        protected set;
    }

    public string PetName
    {
        get;
        protected set;
    }

    public string PetInfo
    {
        get;
        protected set;
    }

    public int PetKind
    {
        get { return petData.PetKind; }
    }

    public string PetKindName
    {
        // PetKind is used directly as an index into SpriteNameConst.Elements.
        get { return SpriteNameConst.Elements[(int)petData.PetKind]; }
    }

    public string PetTextureName
    {
        get { return petData.PetTextureName; }
    }


    public int PetHP
    {
        get { return baseHP; }
    }

    protected int baseHP;
    /// <summary>
    /// Per-pet attack multiplier that GetAttackPower applies on top of the team rates.
    /// </summary>
    public float user_atk_add  { get; set; }

    public int AttackPower
    {
        get { return baseAttack; }
    }

    protected int baseAttack;
    /// <summary>
    /// Final attack is baseAttack, which already includes the team's flat bonus, times
    /// user_atk_add. With a team it is also multiplied by the leader skill's attack rate and the
    /// frenzy rate from wall durability, then rounded up. Example: base 100, user_atk_add 1, team
    /// rate 1.5 and frenzy rate 1 give 150.
    /// </summary>
    public int GetAttackPower()
    {

        if (Team != null)
        {
            float teamAttackRate = Team.attackBonusRate;
            float frenryRate = Team.FrenzyModeAddAttackRate;

            return Mathf.CeilToInt(baseAttack * user_atk_add * teamAttackRate * frenryRate);
        }

        return Mathf.CeilToInt(baseAttack * user_atk_add);
    }

    public UInt16 SkillID
    {
        get { return petData.PetSkill; }
    }

    public UInt16 AbilityID
    {
        get { return petData.LeaderSkill; }
    }


    public string ProjectilePrefab
    {
        get { return BattleSetting.GetProjetileName(petData.PetKind); }
    }
    #endregion

    public int ProjectileSpeed { get; protected set; }
    public int SkillBooster { get; protected set; }

    public Boolean IsStranger { get; set; }

    public byte Rare { get { return petData.PetRare; } } 

    public PetElementType Element { get { return (PetElementType)petData.PetKind; } }

    #region 方法

    /// <summary>
    /// Recomputes base HP and attack from the level formulas, rounding each up. For example, a
    /// formula value of 10.2 with HpInt 2 gives 20.4, stored as 21.
    /// </summary>
    public void RefreshValue()
    {
        ///计算等级属性
        float hp_Formula = DataTableManager.GetFormulaValue(petData.HPFormula, this.level);
        float hp_int = petData.HpInt;
        this.baseHP = Mathf.CeilToInt(hp_Formula * hp_int);

        float atk_Formula = DataTableManager.GetFormulaValue(petData.AtkFormula, this.level);
        float atk_int = petData.AtkInt;
        this.baseAttack = Mathf.CeilToInt(atk_Formula * atk_int);

        this.ProjectileSpeed = petData.BulletSpeed;

        // Without a team, no flat attack bonus is added and SkillBooster keeps whatever value it
        // already had.
        if (Team != null)
        {
            this.baseAttack += Team.attackBonus;
            this.SkillBooster = Team.GetSkillBooster(petData.PetKind);
        }

    }
    #endregion
}


/// <summary>
/// Team of pets sharing one leader skill. Most of its bonus properties forward to that skill, and
/// Pet reads them when it refreshes or computes attack.
/// </summary>
public class PetTeam
{
    LeaderSkill _leaderSkill;
    Pet[] pets;
    PlayerData playerData;

    float MaxWallDurability;

    public PetTeam()
    {
        // Empty team with no player data and no leader skill.
        pets = new Pet[0];
    }

    public PetTeam(Pet[] members, PlayerData data, LeaderSkill leaderSkill)
    {
        pets = members;
        playerData = data;
        this._leaderSkill = leaderSkill;
        // Durability is computed before the pets know their team. Assigning Team afterwards
        // refreshes each pet again, this time with team bonuses.
        ReflashValue();
        foreach (var each in pets)
        {
            if (each != null)
                each.Team = this;
        }
    }

    public float HPBonuseRate
    {
        get { return _leaderSkill.GetHpUp_XRate(); }
    }

    public float HPBonuseAddPointX
    {
        get { return _leaderSkill.GetHpUp_AddPointX(); }
    }

    public float HPRecover
    {
        get { return _leaderSkill.GetHpRecover_RemoveCubeAddPointX(); }
    }

    public int attackBonus
    {
        get { return (int)_leaderSkill.GetAttackUp_AddPointX(); }
    }

    public float attackBonusRate
    {
        get { return _leaderSkill.GetAttackUp_XRate(); }
    }

    public float resistantRate //敌人伤害降低消耗的是队长技能的“抵抗率”
    {
        get { return _leaderSkill.GetHurtDamageDown_XPercent(); }
    }

    public float FrenzyModeAddAttackRate
    {
        get
        {
            // Current durability as a whole percent of the maximum, passed to the leader skill's
            // check; for example, 300 of 600 gives 50.
            int wallRate = (int)((float)WallDurability / (float)MaxWallDurability * 100f);
            return _leaderSkill.CheckAttackUp_HpDownBelowXPercentAddYRate(wallRate);
        }
    }

    public float CheckAttackUp_RemoveCubeXNumberAddYRate(int xNumber)
    {
        return _leaderSkill.CheckAttackUp_RemoveCubeXNumberAddYRate(xNumber);
    }

    public int[] GetElementCubeAppearRate()
    {
        return _leaderSkill.GetElementCubeAppearRate();
    }

    public float FeverExtend
    {
        get { return _leaderSkill.GetFeverTimeUp_XSecond(); }
    }

    public float EnemySlowDown
    {
        get { return _leaderSkill.GetEnemySlowDown_XPercent(); }
    }

    /// <summary>
    /// Set only in ReflashValue.
    /// </summary>
    public int WallDurability { get; private set; }

    /// <summary>
    /// 刷新数值 
    /// </summary>
    public void ReflashValue()
    {
        // Wall durability is the player's bonus plus every member's HP; the leader skill's flat
        // bonus is then added, the sum is scaled by its rate, and the result is rounded up.
        // Example: members with 100 and 200 HP and a player bonus of 50 give 350; a flat bonus of
        // 50 and a rate of 1.2 turn that into 480.
        WallDurability = 0;
        MaxWallDurability = 0f;
        if (playerData != null)
            WallDurability += playerData.WallDurabilityBonus;
        foreach (var each in pets)
        {
            if (each != null)
                WallDurability += each.PetHP;
        }

        float wallHP = ((float)WallDurability + HPBonuseAddPointX) * HPBonuseRate;
        WallDurability = Mathf.CeilToInt(wallHP);
        // The maximum resets to the new total, so after a refresh durability stands at 100 percent
        // of it.
        MaxWallDurability = WallDurability;

        // Each member then recomputes its own stats.
        foreach (var each in pets)
            if (each != null) each.RefreshValue();
    }

    List<BuffEffect> buffer = new List<BuffEffect>();   // 属性效果     

    /// <summary>
    /// 获取伤害系数，需在队伍数组初始化后调用
    /// </summary>
    /// <param name="pet"></param>
    /// <returns></returns>
    public float GetHPRate(Pet pet)
    {
        float rate = 1;

        foreach (var each in buffer)
        {
            if (each == null)
                continue;

           
        }
        return rate;
    }

    public void AddTeamBuffer(BuffEffect buff)
    {
        buffer.Add(buff);
    }

    public void RemoveTeamBuffer(BuffEffect buff)
    {
        buffer.Remove(buff);
    }

    /// <summary>
    /// 获取技能获取条件减少量
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    public int GetSkillBooster(byte element)
    {
        // Maps an element byte to the leader skill's per-element requirement reduction; any other
        // value returns 0.
        if(element == (byte)PetElementType.Earth)
            return _leaderSkill.GetSkillRequireDown_Earth();
        if(element == (byte)PetElementType.Water)
            return _leaderSkill.GetSkillRequireDown_Water();
        if(element == (byte)PetElementType.Fire)
            return _leaderSkill.GetSkillRequireDown_Fire();
        if (element == (byte)PetElementType.Wind)
            return _leaderSkill.GetSkillRequireDown_Wind();

        return 0;
    }

}
