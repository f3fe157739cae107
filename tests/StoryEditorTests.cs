/*
 * Tests that story editor cutscene items reach Lua. Each Lua-facing test starts Lua with a
 * StoryEditorWindow table whose functions append their name and arguments to the global calls,
 * separated by '|'. The test then builds a cutscene of items bound to actors, plays it and
 * compares that string. Other tests cover three things: the child named point that ResetPoint
 * places and UpdatePoint reads back, the renaming of editor objects each frame, and how dragging
 * an actor's point shifts positions stored elsewhere.
 */
using System.Collections.Generic;
using CinemaDirector;
using UnityEngine;
using XLua;
using Xunit;

public class StoryEditorTests : EngineTest
{
    // The game's start functions and a StoryEditorWindow whose functions record their calls in `calls`.
    const string StartScript = @"
function StartGame() end
function Update() end
function FixedUpdate() end
function LateUpdate() end
function OnApplicationFocus() end
function OnApplicationLostFocus() end
function ExitGame() end
function DestroyGame() end
StoryEditorWindow = {}
for _, name in ipairs({'SetAnimatorTrigger', 'PlayEffect', 'Say', 'UseSkill', 'PlayUIEffect', 'PlaySceneEffect', 'PauseUICall'}) do
    StoryEditorWindow[name] = function(...)
        local t = {name}
        for i = 1, select('#', ...) do t[#t + 1] = tostring((select(i, ...))) end
        calls = (calls and calls .. '|' or '') .. table.concat(t, ' ')
    end
end";

    /// <summary>
    /// Passes cutscene, actor and firetime unchanged to the shared CutsceneTests helper, so items
    /// here are built the same way as in the cutscene tests.
    /// </summary>
    static T Item<T>(Cutscene cutscene, GameObject actor, float firetime) where T : TimelineItem
    {
        return CutsceneTests.Item<T>(cutscene, actor, firetime);
    }

    /// <summary>
    /// The uid set here is the first argument the Lua calls record, e.g. 7 in 'Say 7 hello'.
    /// </summary>
    static StoryEditorActorItem Actor(string name, int uid, Vector3 position)
    {
        var actor = new GameObject(name).AddComponent<StoryEditorActorItem>();
        actor.uid = uid;
        actor.transform.position = position;
        return actor;
    }

    [Fact]
    public void ItemsCallTheStoryEditorWindowInLua()
    {
        // Every string in the expected call logs below is built by the Lua code in StartScript, so
        // numbers appear as Lua's tostring prints them, such as 1.5 or 1.0.
        var env = StartLua(StartScript);
        var actor = Actor("hero", 7, Vector3.zero).gameObject;
        var stranger = new GameObject("stranger");
        var cutscene = CutsceneTests.NewCutscene(2);
        var action = Item<S_CutsceneActionItem>(cutscene, actor, 0);
        action.trigger = 12;
        action.speed = 1.5f;
        var effect = Item<S_CutsceneEffectItem>(cutscene, actor, 0);
        effect.EffectID = "fire";
        effect.offest = new Vector3(1, 2, 3);
        effect.nodeName = "hand";
        Item<S_CutsceneSayItem>(cutscene, actor, 0).content = "hello";
        // Bound to a GameObject without StoryEditorActorItem, so no Say is recorded: 'unheard' is
        // absent from the expected log.
        Item<S_CutsceneSayItem>(cutscene, stranger, 0).content = "unheard";
        var skill = Item<S_CutsceneSkillItem>(cutscene, actor, 0);
        skill.SkillID = 300;
        skill.targetUID = 8;
        // A null actor is allowed here, and the recorded PlayUIEffect carries no uid.
        var ui = Item<S_CutsceneUIEffectItem>(cutscene, null, 0);
        ui.EffectID = "flash";
        ui.delay = 0.5f;

        cutscene.Play();
        // All items fire at 0, and the log lists them in the order they were added. The 1.0 after
        // 'fire' and after 'flash' is not set by the test.
        Assert.Equal("SetAnimatorTrigger 7 12 1.5|PlayEffect 7 fire 1.0 1.0 2.0 3.0 hand|Say 7 hello|UseSkill 7 300 8|PlayUIEffect flash 1.0 0.5",
            env.Global.Get<string>("calls"));

        // With Say removed from the table, the Lua call from Trigger fails, and the test expects
        // the logged message rather than an exception.
        env.DoString("StoryEditorWindow.Say = nil");
        new GameObject("say").AddComponent<S_CutsceneSayItem>().Trigger(actor);
        Assert.True(Logged("编辑启动失败，初始化错误"));
    }

    [Fact]
    public void SceneEffectMarkerIsDraggedAndPlayedWithItsOffsetAndDirection()
    {
        var env = StartLua(StartScript);
        var cutscene = CutsceneTests.NewCutscene(1);
        var effect = Item<S_CutsceneSceneEffectItem>(cutscene, null, 0);
        effect.transform.position = new Vector3(10, 0, 0);
        effect.EffectID = "rain";
        effect.offest = new Vector3(1, 2, 3);

        // The effect sits at (10,0,0), yet the point lands at (1,2,3), so offest is used as a
        // world position, not relative to the effect.
        effect.ResetPoint();
        var point = effect.transform.Find("point");
        Assert.Equal(new Vector3(1, 2, 3), point.position);
        point.position = new Vector3(4, 5, 6);
        point.localEulerAngles = new Vector3(0, 90, 0);
        // Reads the dragged point back: its world position becomes offest and its yaw becomes dir,
        // here 90 degrees.
        effect.UpdatePoint();
        Assert.Equal(new Vector3(4, 5, 6), effect.offest);
        Assert.Equal(90f, effect.dir.y, 3);

        cutscene.Play();
        // The zero rotation components may come back as -0.0 after the float round trip, so the
        // pattern allows a sign.
        Assert.Matches(@"^PlaySceneEffect rain 1\.0 4\.0 5\.0 6\.0 -?0\.0 90\.0 -?0\.0$", env.Global.Get<string>("calls"));
    }

    [Fact]
    public void PauseUIItemPausesTheCutsceneCallsLuaAndResumesAfterOverTime()
    {
        var env = StartLua(StartScript);
        var cutscene = CutsceneTests.NewCutscene(5);
        // The pause item starts at 0.5 of a 5-long cutscene and holds for overTime 1.
        var pause = Item<S_CutscenePauseUIItem>(cutscene, null, 0.5f);
        pause.uiName = "Choice";
        pause.pauseID = 3;
        pause.overTime = 1;

        cutscene.Play();
        // Three 0.25 frames pass the 0.5 mark. Playback must stop there exactly, and the Lua pause
        // call must be logged once.
        Frames(3, 0.25f);
        Assert.False(cutscene.IsPlaying);
        Assert.Equal(0.5f, cutscene.RunningTime);
        Assert.Equal("PauseUICall Choice 3", env.Global.Get<string>("calls"));

        // Five more 0.25 frames bring the total to 2.0, past 0.5 + overTime 1.0, so playback
        // resumes and running time moves on.
        Frames(5, 0.25f);
        Assert.True(cutscene.IsPlaying);
        Assert.True(cutscene.RunningTime > 0.5f);
    }

    [Fact]
    public void StoryEditorItemsNameThemselvesEachFrameAndTriggerSpeedReachesTheAnimator()
    {
        var actor = Actor("a", 1, Vector3.zero);
        actor.bName = "hero";
        var camera = new GameObject("c").AddComponent<StoryEditorCameraItem>();
        camera.bName = "main";
        var pos = new GameObject("p").AddComponent<StoryEditorPosItem>();
        pos.bName = "door";
        var animator = new GameObject("model").AddComponent<Animator>();
        animator.transform.SetParent(actor.transform);

        // The name changes after the first frame, and the asserts only pass if the second frame
        // rebuilds each name from its Actor_, Camera_ or Pos_ prefix and bName.
        Frames(1);
        actor.bName = "villain";
        Frames(1);
        Assert.Equal("Actor_villain", actor.name);
        Assert.Equal("Camera_main", camera.name);
        Assert.Equal("Pos_door", pos.name);

        // The setter is expected to reach the Animator on a child object and set its float
        // 'speed'.
        actor.C_trigger_speed = 2.5f;
        Assert.Equal(2.5f, animator.GetFloat("speed"));
    }

    [Fact]
    public void ActorUpdatePointMovesActorPositionsAndCurvesByTheDragOnce()
    {
        var hero = Actor("hero", 1, new Vector3(1, 0, 0));
        var other = Actor("other", 2, new Vector3(5, 0, 0));
        var cutscene = CutsceneTests.NewCutscene(2);
        var setPosition = Item<SetPositionEvent>(cutscene, hero.gameObject, 0);
        setPosition.Position = new Vector3(2, 0, 0);
        var curve = Item<CinemaActorClipCurve>(cutscene, other.gameObject, 0);
        curve.Positions = new List<Vector3> { new Vector3(5, 0, 0), new Vector3(6, 0, 0) };

        // Hero starts at (1,0,0), and its point is dragged to (1,0,3), a drag of (0,0,3).
        hero.ResetPoint();
        var point = hero.transform.Find("point");
        Assert.Equal(hero.transform.position, point.position);
        point.position = new Vector3(1, 0, 3);
        // Each stored position moves by the drag exactly once. The other actor goes
        // (5,0,0)→(5,0,3), the SetPositionEvent goes (2,0,0)→(2,0,3), and the curve's last point
        // goes (6,0,0)→(6,0,3).
        hero.UpdatePoint();

        Assert.Equal(new Vector3(1, 0, 3), hero.transform.position);
        Assert.Equal(new Vector3(5, 0, 3), other.transform.position);
        Assert.Equal(new Vector3(2, 0, 3), setPosition.Position);
        Assert.Equal(new Vector3(6, 0, 3), curve.Sample(curve.Duration));
    }
}
