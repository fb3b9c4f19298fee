/// <summary>
/// 追蹤目標的移動：目的地跟著 unit.TargetUnit 的位置
/// </summary>
public class TracingComponent : SimpleMoveComponent
{
    public TracingComponent()
    {
    }

    public override void Active()
    {
        // The goal follows the target; it is reset only when the target has moved.
        if (unit.TargetUnit != null && unit.TargetUnit.IsAlive && Target != unit.TargetUnit.BasePos)
            Target = unit.TargetUnit.BasePos;
        base.Active();
    }
}
