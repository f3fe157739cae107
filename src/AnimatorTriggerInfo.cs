/// <summary>
/// One queued request: state id, seconds to hold it (a negative value waits for one full play), and
/// playback speed.
/// </summary>
public class AnimatorTriggerInfo
{
    public int trigger;
    public float time;
    public float speed = 1f;
    public string paramter = "Trigger";

    public AnimatorTriggerInfo() { }

    public AnimatorTriggerInfo(int trigger, float playTime = -1, float speed = 1.0f)
    {
        this.trigger = trigger;
        this.time = playTime;
        this.speed = speed;
    }
}
