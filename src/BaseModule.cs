/// <summary>
/// Base of the game's modules: GameMain forwards every frame, focus and quit event to them.
/// </summary>
public class BaseModule
{
    public virtual void Init()
    {
    }

    public virtual void Destroy()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void LateUpdate()
    {
    }

    public virtual void OnApplicationFocus()
    {
    }

    public virtual void OnApplicationLostFocus()
    {
    }

    public virtual void OnApplicationQuit()
    {
    }
}
