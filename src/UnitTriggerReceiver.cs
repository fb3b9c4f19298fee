/*
 * Forwards trigger-based hits to a bound character unit: Connect binds a unit, replacing any
 * earlier one with a warning; Unconnect clears it only for that same instance; IsAlive and Damaged
 * return false or do nothing while no unit is bound. Start puts the required 2D collider into
 * trigger mode.
 */
using UnityEngine;

/// <summary>
/// 单位触发受理角色，主要用于检测单位攻击或游戏元素的碰撞检测.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class UnitTriggerReceiver : MonoBehaviour
{
    private Unit_Charactor unit;

    /// <summary>
    /// 是否存活。
    /// 如果绑定的单位被释放，值为false.
    /// </summary>
    public bool IsAlive{
        get {
            if (unit != null) {
                return unit.IsAlive;
            }
            return false;
        }
    }

    /// <summary>
    /// 把本身关联到单位上.
    /// </summary>
    /// <param name="targetUnit">单位实例</param>
    public void Connect(Unit_Charactor targetUnit) {
		// A null target is ignored, so the current binding stays.
		if (targetUnit == null) {
			return;
		}
		if (unit != null) {
			Debug.LogWarning ("Unit " + unit.ID + " Lost TriggerReceiver");
		}
		unit = targetUnit;
    }

    /// <summary>
    /// 解除与单位的关联.
    /// </summary>
    /// <param name="targetUnit">单位实例</param>
    public void Unconnect(Unit_Charactor targetUnit) {
        // The casts to object compare references, so any overloaded == on the unit type is
        // skipped.
        if ((object)targetUnit == (object)unit) {
            unit = null;
        }
    }

    void Start ()
    {
        collider2D.isTrigger = true;
    }

    /// <summary>
    /// 受到伤害。
    /// 伤害管理交由unit本身解决.
    /// </summary>
    /// <param name="dmgInfo">伤害信息</param>
    public void Damaged(DamageInfo dmgInfo)
    {
        if (unit != null) {
            unit.Damaged(dmgInfo);
        }
    }
}
