/*
 * Builds cutscenes out of plain GameObjects and checks CinemaDirector items by playing, pausing
 * and stopping with fixed 0.25 s frames. Item puts every item on its own track, whose
 * ActorTrackGroup names the actor the item acts on. The checks cover actors shown and hidden at
 * their fire times, Stop restoring the earlier state, a behaviour disabled on the actor and
 * re-enabled by Reverse, and audio events. The audio checks follow clip time across pause, resume
 * and entry partway through.
 */
using CinemaDirector;
using UnityEngine;
using Xunit;

public class CutsceneTests : EngineTest
{
    internal static Cutscene NewCutscene(float duration)
    {
        var cutscene = new GameObject("Cutscene").AddComponent<Cutscene>();
        cutscene.Duration = duration;
        return cutscene;
    }

    // An item on its own track under the cutscene; the track holds the actor (none for a global item).
    internal static T Item<T>(Cutscene cutscene, GameObject actor, float firetime) where T : TimelineItem
    {
        var track = new GameObject("Track");
        track.transform.SetParent(cutscene.transform);
        track.AddComponent<ActorTrackGroup>().Actor = actor != null ? actor.transform : null;
        var item = new GameObject(typeof(T).Name).AddComponent<T>();
        item.transform.SetParent(track.transform);
        item.Firetime = firetime;
        return item;
    }

    static AudioClip Clip(float seconds)
    {
        // 1000 samples per second, mono, so Clip(2) holds 2000 samples and lasts 2 s.
        return AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false);
    }

    [Fact]
    public void EnableAndDisableGameObjectShowAndHideActorsAndStopRevertsThem()
    {
        var hidden = new GameObject("hidden");
        hidden.SetActive(false);
        var shown = new GameObject("shown");
        var cutscene = NewCutscene(3);
        var enable = Item<EnableGameObject>(cutscene, hidden, 0.5f);
        Item<DisableGameObject>(cutscene, shown, 1f);

        // Before playing, the enable item caches one entry: the actor's earlier active state,
        // false. Stop uses this to undo the change.
        Assert.Equal(false, Assert.Single(enable.CacheState()).Value);
        cutscene.Play();
        // 0.5 s in, the enable at 0.5 has fired, but the disable at 1.0 has not.
        Frames(2, 0.25f);
        Assert.True(hidden.activeSelf);
        Assert.True(shown.activeSelf);
        Frames(2, 0.25f);
        Assert.False(shown.activeSelf);

        cutscene.Stop();
        Assert.False(hidden.activeSelf);
        Assert.True(shown.activeSelf);
    }

    [Fact]
    public void DisableBehaviourDisablesTheActorsComponentAndReverseEnablesIt()
    {
        var template = new GameObject("template").AddComponent<AudioSource>();
        var actor = new GameObject("actor");
        var source = actor.AddComponent<AudioSource>();
        var cutscene = NewCutscene(1);
        var disable = Item<DisableBehaviour>(cutscene, actor, 0);
        // The item is given a component on another object; the checks show the actor's AudioSource
        // is disabled while the template stays enabled.
        disable.Behaviour = template;

        cutscene.Play();
        // The item fires at 0, so Play alone applies it without stepping a frame.
        Assert.False(source.enabled);
        Assert.True(template.enabled);

        disable.Reverse(actor);
        Assert.True(source.enabled);
    }

    [Fact]
    public void PlayAudioEventPlaysOverItsSpanPausesResumesAndEntersPartWay()
    {
        var actor = new GameObject("actor");
        var cutscene = NewCutscene(5);
        var play = Item<PlayAudioEvent>(cutscene, actor, 0.5f);
        play.audioClip = Clip(2);
        Frames(1);

        cutscene.Play();
        Frames(4, 0.25f);
        // The actor had no AudioSource before; this one comes from the play item.
        var source = actor.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        // Four 0.25 s frames reach 1.0 s; the item fired at 0.5, so the clip is 0.5 s in.
        Assert.Equal(0.5f, source.time, 3);

        cutscene.Pause();
        Frames(4, 0.25f);
        Assert.False(source.isPlaying);
        cutscene.Play();
        Assert.True(source.isPlaying);
        // A full second of paused frames leaves the clip time unchanged.
        Assert.Equal(0.5f, source.time, 3);
        Frames(6, 0.25f);
        // Six more frames reach 2.5 s, where the 2 s clip started at 0.5 has ended.
        Assert.False(source.isPlaying);

        cutscene.Stop();
        cutscene.RunningTime = 1.5f;
        cutscene.Play();
        Assert.True(source.isPlaying);
        // Entering at 1.5 s starts the clip 1.5 - 0.5 = 1 s in.
        Assert.Equal(1f, source.time, 3);
    }

    [Fact]
    public void OneShotAndStopAudioEventsPlayAndStop()
    {
        var actor = new GameObject("actor");
        var source = actor.AddComponent<AudioSource>();
        var cutscene = NewCutscene(3);
        Item<PlayOneShotAudioEvent>(cutscene, actor, 0.25f).Clip = Clip(2);
        Item<StopAudioEvent>(cutscene, actor, 1f);

        cutscene.Play();
        // The one-shot fires at 0.25 s, so nothing plays right after Play.
        Assert.False(source.isPlaying);
        Frames(2, 0.25f);
        Assert.True(source.isPlaying);
        Frames(2, 0.25f);
        // At 1.0 s the stop event has silenced the source.
        Assert.False(source.isPlaying);
    }
}
