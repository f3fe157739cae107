/// <summary>
/// Receives notice when an animation state ends and when a keyed animation event fires.
/// </summary>
public interface IAnimationEventHandler
{
    void OnAnimEnd(int animState);
    void OnAnimationKeyEvent(string strArg);
}
