/// <summary>
/// A fighting unit: a MoveUnitProxy that a MotionControl can push (knock-back, dash).
/// </summary>
public class CombatUnitProxy : MoveUnitProxy
{
    protected MotionControl mMotionControl = new MotionControl();

    public MotionControl motionControl
    {
        get { return mMotionControl; }
    }

    // True while its MotionControl moves this unit.
    public bool IsMotion()
    {
        return mMotionControl.active && mMotionControl.executor == this;
    }

    public override void Update(float dt)
    {
        base.Update(dt);
        mMotionControl.OnUpdate(dt);
    }

    public override void Release()
    {
        mMotionControl.End(false);
        mMotionControl.Reset();
        base.Release();
    }
}
