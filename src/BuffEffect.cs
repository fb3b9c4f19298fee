/// <summary>
/// Describes a status effect by type, value and a duration, with LastType choosing timed or
/// Forever. Equality and hashing use only the effect type, so a hash set or dictionary holds one
/// effect per type. IsAvailable is true for Forever effects and while Duration is at least zero.
/// Clone makes a shallow member copy.
/// </summary>
public class BuffEffect
{
  public BuffEffect()
  {
    this.EffectType = SkillEffectType.None;
    this.LastType = LastingType.Time;
    this.Duration = 0.0f;
  }

  public BuffEffect(SkillEffectType type, float value, LastingType lType, float duration)
  {
    this.EffectType = type;
    this.EffectValue = value;
    this.LastType = lType;
    this.Duration = duration;
  }

  public LastingType LastType { get; protected set; }

  public float Duration { get; set; }

  public SkillEffectType EffectType { get; protected set; }

  public float EffectValue { get; protected set; }

  public bool IsAvailable => this.LastType == LastingType.Forever || this.Duration >= 0.0f;

  public override bool Equals(object obj)
  {
    return obj is BuffEffect ? this.EffectType == (obj as BuffEffect).EffectType : base.Equals(obj);
  }

  public override int GetHashCode() => this.EffectType.GetHashCode();

  public BuffEffect Clone() => this.MemberwiseClone() as BuffEffect;

  public static bool operator >(BuffEffect a, BuffEffect b)
  {
    // Only effects of the same type compare greater. For Slow a lower value ranks greater, e.g.
    // Slow 0.3 > Slow 0.5.
    return a.EffectType != b.EffectType ? false : (a.EffectType == SkillEffectType.Slow ? a.EffectValue < b.EffectValue : a.EffectValue > b.EffectValue);
  }

  public static bool operator <(BuffEffect a, BuffEffect b)
  {
    if (a.EffectType != b.EffectType)
      return true;
    return a.EffectType == SkillEffectType.Slow ? a.EffectValue > b.EffectValue : a.EffectValue < b.EffectValue;
  }
}
