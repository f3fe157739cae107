/*
 * Enumerations for a cutscene system: the kinds of timeline items and tracks, when playback may
 * run, which value type a property curve holds, whether state is restored afterwards, and how a
 * cutscene is started.
 */
namespace CinemaDirector
{
    public enum CutsceneItemGenre
    {
        ActorItem = 0,
        AudioClipItem = 1,
        CameraShot = 2,
        CurveClipItem = 3,
        GlobalItem = 4,
        MecanimItem = 5,
        MultiActorCurveClipItem = 6,
        TransformItem = 7,
        ComponentItem = 8,
    }

    public enum PlaybackMode
    {
        Disabled = 0,
        Runtime = 1,
        EditMode = 2,
        /// <summary>
        /// RuntimeAndEdit is 3, which equals Runtime (1) and EditMode (2) combined bitwise,
        /// although the enum has no Flags attribute.
        /// </summary>
        RuntimeAndEdit = 3,
    }

    public enum PropertyTypeInfo
    {
        Color = 0,
        Double = 1,
        Float = 2,
        Int = 3,
        Long = 4,
        None = 5,
        Quaternion = 6,
        Vector2 = 7,
        Vector3 = 8,
        Vector4 = 9,
    }

    public enum RevertMode
    {
        Revert = 0,
        Finalize = 1,
    }

    public enum StartMethod
    {
        OnStart = 0,
        OnTrigger = 1,
        None = 2,
    }

    public enum TimelineTrackGenre
    {
        GlobalTrack = 0,
        ActorTrack = 1,
        MultiActorTrack = 2,
        CharacterTrack = 3,
        ShotTrack = 4,
    }
}
