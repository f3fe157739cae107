/*
 * Exercises the unit proxy layer through the manager singleton. One test drives a movable proxy
 * through placement, heading, body parts, model loading, scaling, layers, shader swaps and
 * release. Another checks that animation triggers reach every animated part, and the last runs
 * proxies from a GameMain component. After Reset, a proxy is expected to be ticked by whatever
 * drives the manager, so counters on a minimal subclass show who updated it and when.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UnitProxyTests : EngineTest
{
    /// <summary>
    /// Minimal proxy that records how often and for how long it was ticked; time sums each dt, so
    /// two frames of 0.25 give 0.5.
    /// </summary>
    class CountingUnit : BaseUnitProxy
    {
        public int ticks;
        public float time;

        public override void Update(float dt)
        {
            ticks++;
            time += dt;
        }
    }

    /// <summary>
    /// Builds a model with the components a body part is given on its root and one child mesh using
    /// the body shader. Reading materials gives the renderer its own material instance, and that
    /// instance is what the shader checks later inspect.
    /// </summary>
    static GameObject Model(out Material material)
    {
        var model = new GameObject("model");
        model.AddComponent<SceneUnitInfo>();
        model.AddComponent<Animator>();
        model.AddComponent<SphereCollider>();
        var mesh = new GameObject("mesh");
        mesh.transform.SetParent(model.transform);
        var renderer = mesh.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("X/Role/Body"));
        material = renderer.materials[0];
        return model;
    }

    /// <summary>
    /// Directions come from float rotations, so an Euler turn of 180 gives roughly (0,0,-1) rather
    /// than exactly; 1e-3 allows for that, and the message shows both values.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
    }

    [Fact]
    public void ProxyMovesKeepsPartsAndGivesItsObjectBack()
    {
        UnitProxyMgr.Instance.Init();
        // A pathfinder and ground map are set up because SetPositionAndDir is expected to snap to
        // ground height: (3,4) ends at y = 1.
        new GameObject("map").AddComponent<XPathfinder>();
        WalkMap.Ground();
        var unit = new MoveUnitProxy();
        unit.Reset();
        GameObject go = unit.mainGo;
        int moved = 0, boundsChanged = 0;
        unit.lua_OnPositionChange = () => moved++;
        unit.lua_OnBoundsChange = () => boundsChanged++;

        unit.position = new Vector3(1, 0, 2);
        Assert.Equal(new Vector3(1, 0, 2), go.transform.position);
        // angle is degrees about y: 90 faces +x, and a forward of -x reads back as 270 rather than
        // -90.
        unit.angle = 90;
        Near(Vector3.right, unit.forward);
        unit.rotation = Quaternion.Euler(0, 180, 0);
        Near(Vector3.back, unit.forward);
        unit.forward = new Vector3(-1, 0, 0);
        Assert.Equal(270, unit.angle, 3);
        unit.SetPositionAndDir(3, 4, 45);
        Near(new Vector3(3, 1, 4), go.transform.position);
        Assert.Equal(45, unit.angle, 3);
        // Only the two position changes count; setting angle, rotation or forward does not fire
        // the position callback.
        Assert.Equal(2, moved);

        // Parts are looked up by their first argument: id 1 returns the same object, and id 2 is
        // gone after removal.
        BodyPart body = unit.CreateBodyPart(1, 1, true);
        BodyPart weapon = unit.CreateBodyPart(2, 1);
        Assert.Same(body, unit.GetBodyPart(1));
        unit.RemoveBodyPart(weapon);
        Assert.Null(unit.GetBodyPart(2));

        // size.y follows scale both before and after the model loads (2, then 3), and the test
        // expects exactly two bounds callbacks across these steps.
        unit.scale = 2;
        GameObject model = Model(out Material material);
        body.OnModelLoaded(model);
        Assert.Equal(BodyPart.BodyPartState.ACTIVE, body.state);
        Assert.Same(go.transform, model.transform.parent);
        Assert.Equal(2, unit.size.y, 3);
        unit.scale = 3;
        Assert.Equal(3, unit.size.y, 3);
        Assert.Equal(2, boundsChanged);

        // The layer reaches into the model hierarchy, so the mesh child ends up on the actor layer
        // as well as the root.
        unit.SetLayer(LayerName.GetLayer(LayerName.ACTOR), null);
        Assert.Equal(LayerName.GetLayer(LayerName.ACTOR), model.transform.GetChild(0).gameObject.layer);
        // The swap acts on the model's material instance, and RecoverShader restores the shader it
        // had before.
        unit.ReplaceShader("X/Role/XRay");
        Assert.Equal("X/Role/XRay", material.shader.name);
        unit.RecoverShader();
        Assert.Equal("X/Role/Body", material.shader.name);

        var other = new CountingUnit();
        other.Reset();
        UnitProxyMgr.Instance.Update(0.1f);
        Assert.Equal(1, other.ticks);

        // Release hands the object back inactive, and GetGameObject returns that same object.
        // Destroy then deactivates the remaining proxy, whose tick count rises from 1 to 2 across
        // these steps.
        unit.Release();
        Assert.Null(unit.mainGo);
        Assert.False(go.activeSelf);
        Assert.Same(go, UnitProxyMgr.Instance.GetGameObject());
        UnitProxyMgr.Instance.Destroy();
        Assert.Equal(BaseUnitProxy.State.DEACTIVE, other.state);
        Assert.Equal(2, other.ticks);
    }

    [Fact]
    public void EachAnimatedPartGetsItsOwnQueue()
    {
        UnitProxyMgr.Instance.Init();
        AnimatorControl.InitAnimationStates(new Dictionary<string, int> { { "idle", 1 }, { "skill", 50 } }, new List<int> { 1 });
        var unit = new MoveUnitProxy();
        unit.Reset();
        var animators = new List<Animator>();
        for (int i = 1; i <= 2; i++)
        {
            GameObject model = Model(out _);
            animators.Add(model.GetComponent<Animator>());
            // Each animator starts at 0, so a final value of 1 can only come from the queued
            // triggers.
            animators[^1].SetInteger("trigger", 0);
            unit.CreateBodyPart(i, i, i == 1).OnModelLoaded(model);
        }

        // Queuing 50 then 1 must leave trigger 1 on both animators, so each part applies the queue
        // to its own animator, not just the part flagged true.
        unit.SetAnimatorQueueTrigger(new List<AnimatorTriggerInfo> { new AnimatorTriggerInfo(50) });
        unit.SetAnimatorQueueTrigger(new List<AnimatorTriggerInfo> { new AnimatorTriggerInfo(1) });
        Assert.All(animators, a => Assert.Equal(1, a.GetInteger("trigger")));
    }

    [Fact]
    public void GameMainStartsTicksAndEndsTheUnits()
    {
        var main = new GameObject("GameRoot").AddComponent<GameMain>();
        var unit = new CountingUnit();
        unit.Reset();
        // Adding GameMain alone drives proxies: two frames of 0.25 seconds sum to 0.5, and
        // OnApplicationQuit deactivates the unit.
        Frames(2, 0.25f);
        Assert.Equal(0.5f, unit.time, 3);
        main.SendMessage("OnApplicationQuit");
        Assert.Equal(BaseUnitProxy.State.DEACTIVE, unit.state);
    }
}
