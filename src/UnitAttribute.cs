using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 单位数据的克隆类
/// 主要用于传递初始化信息数据.
/// 初始化后数据则无效了.
/// </summary>
public class UnitInfo {
	/// <summary>
	/// 数据索引ID
	/// </summary>
	public ushort DataID;
	/// <summary>
	/// 单位名字.
	/// </summary>
	public string UnitName;
	/// <summary>
	/// 等级
	/// </summary>
	public ushort LV;
	/// <summary>
	/// 最大生命
	/// </summary>
	public uint MaxHP;
	/// <summary>
	/// 攻击力.
	/// </summary>
	public ushort AttackPower;
	/// <summary>
	/// 攻击方式.
	/// </summary>
	public ushort AttackMode;
	/// <summary>
	/// 攻击范围.
	/// </summary>
	public ushort AttackRange;
	/// <summary>
	/// 攻击速度.
	/// </summary>
	public float AttackSpeed;
	/// <summary>
	/// 防御力.
	/// </summary>
	public ushort Defend;
	/// <summary>
	/// 移动模式.
	/// </summary>
	public byte MoveMode;
	/// <summary>
	/// 移动速度.
	/// </summary>
	public float MoveSpeed = 1f;
	/// <summary>
	/// 体型.
	/// </summary>
	public byte Size;
	/// <summary>
	/// 资源加载名字.
	/// </summary>
	public string prefabName = "TestMonster";

	/// <summary>
	/// Every field is a value type or string, so this shallow copy shares no mutable state with the
	/// source.
	/// </summary>
	public UnitInfo Clone() {
		return base.MemberwiseClone () as UnitInfo;
	}
}

/// <summary>
/// 单位属性类.
/// 计算单位的各种属性数值.
/// </summary>
public class UnitAttribute {

	/// <summary>
	/// 数据索引ID
	/// </summary>
	public uint DataID {
		get;
		protected set;
	}

	/// <summary>
	/// 单位名字.
	/// </summary>
	public string UnitName {
		get;
		protected set;
	}

	/// <summary>
	/// 等级
	/// </summary>
	public ushort LV {
		get;
		protected set;
	}

	/// <summary>
	/// 移动方式.
	/// </summary>
	public byte MoveMode {
		get;
		protected set;
	}
	/// <summary>
	/// 移动速度.
	/// </summary>
	public float MoveSpeed {
		get;
		protected set;
	}
	/// <summary>
	/// 最大生命
	/// </summary>
	public uint MaxHP {
		get;
		protected set;
	}
	/// <summary>
	/// 攻击方式.
	/// </summary>
	public ushort AttackMode {
		get;
		protected set;
	}
	/// <summary>
	/// 攻击力.
	/// </summary>
	public virtual int AttackPower {
		get;
		protected set;
	}
	/// <summary>
	/// 攻击速度。
	/// </summary>
	public virtual float AttackSpeed {
		get;
		protected set;
	}
	/// <summary>
	/// 攻击范围.
	/// </summary>
	public virtual ushort AttackRange {
		get;
		protected set;
	}

	// 连接的游戏单位
	protected Unit_Charactor ConnectUnit;
	// 基础数据
	private float baseMoveSpeed;
	private uint baseMaxHP;
	private int baseAttackPower;
	private float baseAttackSpeed;
	private ushort baseAttackRange;

	// 增益效果与技能启用状态集合
	List<BuffEffect> buffs = new List<BuffEffect>();

	/// <summary>
	/// 只关联单位,不初始化属性数据.
	/// </summary>
	public UnitAttribute(Unit_Charactor connectUnit) {
		// Base values stay zero here, so a later ReflashValue sets MoveSpeed to 0.
		ConnectUnit = connectUnit;
	}

	/// <summary>
	/// 使用数据初始化属性.
	/// </summary>
	/// <param name="info">数据.</param>
	public UnitAttribute(Unit_Charactor connectUnit, UnitInfo info) {
		ConnectUnit = connectUnit;
		DataID = info.DataID;
		UnitName = info.UnitName;
		MaxHP = baseMaxHP = info.MaxHP;
		MoveMode = info.MoveMode;
		MoveSpeed = baseMoveSpeed = info.MoveSpeed;
		AttackPower = baseAttackPower = info.AttackPower;
		AttackMode = info.AttackMode;
		AttackRange = baseAttackRange = info.AttackRange;
		AttackSpeed = baseAttackSpeed = info.AttackSpeed;
		// The buff list is still empty, so this leaves MoveSpeed at its base value.
		ReflashValue ();
	}

	/// <summary>
	/// 添加一个增益效果.
	/// </summary>
	/// <param name="buff">Buff.</param>
	public void AddBuff(BuffEffect buff) {
		if (buff == null) {
			return;
		}
		if (buffs.Contains (buff)) {
			BuffEffect oldBuff = buffs.Find(eff => eff.EffectType == buff.EffectType);
			if (buff > oldBuff) {
				buffs.Remove (oldBuff);
				buffs.Add (buff);
			}
		} else {
			buffs.Add (buff.Clone());
		}
		// Runs even when the new buff did not replace the old one.
		ReflashValue (buff.EffectType);
		// 播放特效
		if (ConnectUnit != null) {
			ConnectUnit.StatusChange (true, buff.EffectType);
		}
	}

	/// <summary>
	/// 重新应用所有的增益数值.
	/// </summary>
	public void ReflashValue() {
		// Only Root and Slow change anything; other types fall through the switch.
		foreach(SkillEffectType tmp in System.Enum.GetValues(typeof(SkillEffectType))) {
			ReflashValue (tmp);
		}
	}

	/// <summary>
	/// 重新应用一项的增益数值.
	/// 增益数值效果有叠加性,取值只使用作用最强的效果.
	/// </summary>
	/// <param name="effectType">效果类型id.</param>
	private void ReflashValue(SkillEffectType effectType) {
		switch(effectType) {
		case SkillEffectType.Root:
			case SkillEffectType.Slow:
			// Reset to the base first so repeated refreshes do not compound the multiplier.
			MoveSpeed = baseMoveSpeed;
			float mulValue = 1f;
			foreach (BuffEffect tmp in buffs) {
				if (tmp.EffectType == SkillEffectType.Slow) {
					// Slows do not stack; the strongest wins, floored at UnitMinSpeed. E.g. base 2
					// with slows of 50 and 30 gives min 0.3, so MoveSpeed is 0.6 when the floor is
					// below 0.3.
					mulValue = Mathf.Max(BattleSetting.UnitMinSpeed, Mathf.Min(mulValue, tmp.EffectValue * 0.01f));
				} else if(tmp.EffectType == SkillEffectType.Root) {
					// Root overrides every slow and the floor, so no further buffs need checking.
					mulValue = 0f;
					break;
				}
			}
			MoveSpeed *= mulValue;
			break;
		}
	}

	/// <summary>
	/// 获取当前单位应该呈现的色调.
	/// </summary>
	/// <returns>色调值</returns>
	public Color GetStatusColor() {
		Color spriteColor = Color.white;
		foreach (BuffEffect tmp in buffs) {
			// Root takes precedence over Slow regardless of list order; with no buffs the tint
			// stays white.
			if (tmp.EffectType == SkillEffectType.Root) {
				return new Color32 (122, 118, 69, 255); // 被缠绕特有色调
			} else if (tmp.EffectType == SkillEffectType.Slow) {
				spriteColor = new Color32 (128, 128, 255, 255); // 被减速特有色调
			}
		}
		return spriteColor;
	}

	/// <summary>
	/// 更新增益列表的持续时间。
	/// 并将过期的效果移除.
	/// </summary>
	/// <param name="type">要更新的持续类型.</param>
	/// <param name="deltaValue">变化值.</param>
	public void UpdateBuff(LastingType type, float deltaValue) {
		// Expired buffs are collected first because removing from the list inside its foreach
		// would throw. The list is created only when something expires.
		List<BuffEffect> removeBuff = null;
		foreach (BuffEffect tmp in buffs) {
			if (tmp.LastType == type) {
				tmp.Duration -= deltaValue;
				if (!tmp.IsAvailable) {
					if (removeBuff == null) {
						removeBuff = new List<BuffEffect>();
					}
					removeBuff.Add (tmp);
				}
			}
		}

		if (removeBuff != null) {
			// Each type is refreshed and reported once, after all expired buffs are gone, so
			// removed buffs no longer count.
			List<SkillEffectType> reflashType = new List<SkillEffectType>();
			foreach (BuffEffect tmp in removeBuff) {
				if (!reflashType.Contains(tmp.EffectType)) {
					reflashType.Add (tmp.EffectType);
				}
				buffs.Remove (tmp);
			}
			foreach (SkillEffectType reflashID in reflashType) {
				ReflashValue(reflashID);
				if (ConnectUnit != null) {
					ConnectUnit.StatusChange(false, reflashID);
				}
			}
		}
	}
}
