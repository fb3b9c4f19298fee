/*
 * Wraps a skill table row for use in battle. It turns the row's range and effect codes into enums
 * and keeps a charge counter against a maximum that the caster's skill booster shortens. When
 * cast, it turns the effect code into a DamageInfo. Charge rises through Fill or FullFill,
 * Castable reports when it reaches the maximum, and Emptying resets it to zero.
 */
using System;
using UnityEngine;

public class BattleSkill
{
  private Skill baseSkill;
  private Pet petCaster;

  public BattleSkill()
  {
    this.baseSkill = new Skill();
    this.TargetType = BattleSkillTargetType.None;
    this.SkillType = SkillEffectType.None;
  }

  public BattleSkill(Skill skill, Pet Caster)
  {
    this.baseSkill = skill;
    this.petCaster = Caster;
    // A code with no matching enum member falls back to None, so an undefined enum value is never
    // stored.
    if (Enum.IsDefined(typeof (BattleSkillTargetType), this.baseSkill.castrange))
      this.TargetType = (BattleSkillTargetType) this.baseSkill.castrange;
    else
      this.TargetType = BattleSkillTargetType.None;
    if (Enum.IsDefined(typeof (SkillEffectType), this.baseSkill.castwhat))
      this.SkillType = (SkillEffectType) this.baseSkill.castwhat;
    else
      this.SkillType = SkillEffectType.None;
  }

  public ushort ID => this.baseSkill.ID;

  public SkillEffectType SkillType { get; protected set; }

  public float ValueX => this.baseSkill.castvalue;

  public float ValueY => this.baseSkill.castvalue2;

  public string EffectName => this.baseSkill.AtkEff;

  public BattleSkillTargetType TargetType { get; protected set; }

  public int MaxCharge
  {
    get
    {
      // Each booster point removes one charge step, with a floor of 1: casthow 5 with booster 2
      // gives 3, and with booster 9 gives 1. Without a caster the raw casthow is used.
      return this.petCaster != null ? Mathf.Max(1, this.baseSkill.casthow - this.petCaster.SkillBooster) : this.baseSkill.casthow;
    }
  }

  public float ChargePercentage
  {
    get
    {
      // A zero maximum counts as full; otherwise 2 of 4 gives 0.5.
      return this.MaxCharge != 0 ? (float) this.CurrentCharge / (float) this.MaxCharge : 1f;
    }
  }

  public int CurrentCharge { get; protected set; }

  public bool Castable => this.CurrentCharge >= this.MaxCharge;

  public void Fill(int amount)
  {
    // Clamped to the maximum, so charge 3 plus amount 5 with maximum 4 leaves 4.
    this.CurrentCharge = Mathf.Min(this.CurrentCharge + amount, this.MaxCharge);
  }

  public void FullFill()
  {
    this.CurrentCharge = this.MaxCharge;
  }

  public void Emptying()
  {
    this.CurrentCharge = 0;
  }

  public DamageInfo GetSkillEffect()
  {
    DamageInfo damageInfo = new DamageInfo();
    switch (this.SkillType)
    {
      case SkillEffectType.Damage:
        if (this.petCaster != null)
        {
          // Scales the caster's attack power by ValueX and rounds, e.g. 120 × 1.5 = 180. With no
          // caster the value keeps its default.
          damageInfo.value = Mathf.RoundToInt(this.petCaster.GetAttackPower() * this.ValueX);
          break;
        }
        break;
      case SkillEffectType.Slow:
        // ValueX is the effect value and ValueY the time it lasts.
        damageInfo.ExtraEffect = new BuffEffect(this.SkillType, this.ValueX, LastingType.Time, this.ValueY);
        break;
      case SkillEffectType.Root:
        damageInfo.ExtraEffect = new BuffEffect(this.SkillType, this.ValueX, LastingType.Time, this.ValueX);
        break;
      case SkillEffectType.KnockBack:
        damageInfo.ExtraEffectAction = new KnockBackStatus();
        break;
      // Effect types without a case return the DamageInfo as constructed.
      case SkillEffectType.DamageAllPercent:
        damageInfo.Type = eDamageType.NormalPercent;
        damageInfo.value = Mathf.RoundToInt(this.ValueX);
        break;
    }
    return damageInfo;
  }

  public string GetAttackSkillName()
  {
    string attackSkillName = string.Empty;
    if (this.baseSkill != null)
      attackSkillName = this.baseSkill.AtkEff;
    return attackSkillName;
  }

  public string GetCastSkillName()
  {
    string castSkillName = string.Empty;
    if (this.baseSkill != null)
      castSkillName = this.baseSkill.CastEff;
    return castSkillName;
  }

  public string GetHitSkillName()
  {
    string hitSkillName = string.Empty;
    if (this.baseSkill != null)
      hitSkillName = this.baseSkill.HitEff;
    return hitSkillName;
  }
}
