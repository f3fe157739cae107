/*
 * Drives CameraControl, FreeCamera, FreeCameraTouch and CaptureScreen through the stepped player
 * loop. Keys, axes and touches go in through Input, and frames are stepped with chosen delta
 * times. Camera positions and angles are then checked against values worked out from the inputs.
 * CameraInputTest clears the CameraControl and InputManager singletons before and after each test,
 * so no camera or input state carries over. Follow builds the game root and a camera and lets one
 * frame place it. Nudge holds input for exactly one frame and then lets the camera settle.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ArtHelper;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Fresh CameraControl and InputManager singletons for each test.
public abstract class CameraInputTest : EngineTest
{
    protected CameraInputTest()
    {
        ResetSingletons();
    }

    static void ResetSingletons()
    {
        foreach (Type t in new[] { typeof(Singleton<CameraControl>), typeof(Singleton<InputManager>) })
        {
            // Sets the private static _instance of each Singleton<T> to null, so the next Instance
            // call builds a new object; this depends on the field keeping that name.
            t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    public override void Dispose()
    {
        ResetSingletons();
        // Screen size is global; CaptureScreenWritesAPngOnC shrinks it, and this puts it back to
        // 1280x720 for later tests.
        Screen.width = 1280;
        Screen.height = 720;
        base.Dispose();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        // Compares by distance, so a single tolerance (0.001 by default) bounds all three axes
        // together.
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
    }

    protected static Touch At(float x, float y, TouchPhase phase, float dx = 0)
    {
        // dx goes only into deltaPosition.x; the position itself does not have to move for a delta
        // to be reported.
        return new Touch { position = new Vector2(x, y), phase = phase, deltaPosition = new Vector2(dx, 0) };
    }

    protected static BaseUnitProxy Unit()
    {
        UnitProxyMgr.Instance.Init();
        var unit = new BaseUnitProxy();
        unit.Reset();
        return unit;
    }
}

public class CameraTests : CameraInputTest
{
    CameraControl cc;

    // The game's root (GameMain ticks CameraControl) and a camera that follows the target.
    Transform Follow(float angle, object target, float dist)
    {
        new GameObject("GameRoot").AddComponent<GameMain>();
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        cc = CameraControl.Instance;
        cc.SetCamera(cam);
        cc.angle = angle;
        cc.FollowLookAt(target, false, dist);
        // One frame lets CameraControl, ticked by GameMain, place the camera before callers read
        // its transform.
        Frames(1);
        return cam.transform;
    }

    // Holds the keys and the axis for one frame, then lets the camera settle.
    static void Nudge(string axis, float value, params KeyCode[] keys)
    {
        Array.ForEach(keys, k => Input.SetKey(k, true));
        Input.SetAxis(axis, value);
        Frames(1);
        Array.ForEach(keys, k => Input.SetKey(k, false));
        Input.SetAxis(axis, 0);
        // Thirty frames at the default 1/30 s give about one second for any smoothing to finish.
        Frames(30);
    }

    [Fact]
    public void CameraControlFollowsAGameObjectAUnitAndAPointAtItsDistance()
    {
        var hero = new GameObject("hero");
        hero.transform.position = new Vector3(2, 0, 3);
        Transform cam = Follow(45, hero, 10);
        // At angle 45 the camera sits up and behind along (0,1,-1) normalised, so at distance 10
        // it is about 7.07 above and 7.07 behind the target.
        Vector3 back = new Vector3(0, 1, -1).normalized;
        Near(hero.transform.position + back * 10, cam.position);
        hero.transform.position += Vector3.right;
        cc.lookAtOffset = Vector3.up;
        Frames(1);
        // The hero is now at (3,0,3); lookAtOffset raises the followed point to (3,1,3) before the
        // distance is applied.
        Near(new Vector3(3, 1, 3) + back * 10, cam.position);

        BaseUnitProxy unit = Unit();
        unit.position = new Vector3(5, 0, 5);
        cc.FollowLookAt(unit, false, 8);
        // With false as the second argument, the camera jumps straight to the unit; no frame is
        // stepped before the check.
        Near(new Vector3(5, 1, 5) + back * 8, cam.position);

        cc.lookAtOffset = Vector3.zero;
        cc.moveFactor = 3;
        cc.FollowLookAt(Vector3.zero, true, 8);
        Vector3 from = cam.position;
        Frames(1, 0.1f);
        // With true, the camera eases: moveFactor 3 times a 0.1 s frame gives a 0.3 lerp from the
        // old position toward back*8.
        Near(Vector3.Lerp(from, back * 8, 0.3f), cam.position);

        cc.FollowLookAt(Vector3.zero, false, 10);
        cc.SmoothViewDist(4, 0.5f);
        Frames(1, 0.25f);
        // From distance 10 to 4 over 0.5 s, a 0.25 s step lands halfway, at 7; a further 0.5 s
        // step finishes at 4.
        Assert.Equal(7, cc.viewDist, 3);
        Frames(1, 0.5f);
        Near(back * 4, cam.position);
    }

    [Fact]
    public void CameraControlFixedLookAtHoldsAndSetCameraDirectionTurnsOverTime()
    {
        Transform cam = Follow(0, Vector3.zero, 10);
        cc.FixedLookAt(Vector3.zero, Vector3.forward, 10, 2, -40);
        Frames(2);
        // dir is forward turned -40 degrees about y; end is Vector3.right pitched 30 degrees down,
        // since cos 30 is 0.866 and sin 30 is 0.5.
        Vector3 dir = Quaternion.Euler(0, -40, 0) * Vector3.forward, end = new Vector3(0.866f, -0.5f, 0);
        // The fixed view sits 10 back along dir and 2 up, and it looks along dir rather than at
        // the target point.
        Near(-dir * 10 + Vector3.up * 2, cam.position);
        Near(dir, cam.forward);

        cc.SetCameraDirection(Vector3.right, 30, 0.5f);
        Frames(3);
        // Three frames (0.1 s) into the 0.5 s turn the view is near neither end; 15 more frames
        // reach 0.6 s, past the duration.
        Assert.True(Vector3.Angle(dir, cam.forward) > 1 && Vector3.Angle(end, cam.forward) > 1);
        Frames(15);
        Near(end, cam.forward);
    }

    [Fact]
    public void CameraControlShakesAlongItsAxesAndStops()
    {
        Transform cam = Follow(0, Vector3.zero, 10);
        Vector3 rest = cam.position;
        cc.Shake(new Vector3(0.5f, 0.5f, 0.5f), 0.5f, 10);
        Frames(1, 0.1f);
        Assert.True((cam.position - rest).magnitude > 0.01f);
        Frames(5, 0.1f);
        // Six 0.1 s frames exceed the 0.5 s shake, so the camera is back at rest.
        Near(rest, cam.position);

        cc.ShakeH(1, 1, 10);
        Frames(1, 0.1f);
        // At angle 0 around the origin, rest has x and y of 0, so any nonzero x or y comes from
        // the shake; ShakeH moves only x and ShakeV only y.
        Assert.True(Math.Abs(cam.position.y) < 1e-5f && Math.Abs(cam.position.x) > 1e-5f);
        cc.ShakeV(1, 1, 10);
        Frames(1, 0.1f);
        Assert.True(Math.Abs(cam.position.x) < 1e-5f && Math.Abs(cam.position.y) > 1e-5f);
        cc.EndShake();
        // EndShake stops a running shake; one frame later the camera is back at rest.
        Frames(1, 0.1f);
        Near(rest, cam.position);
    }

    [Fact]
    public void CameraControlOffsetMotionFadesInHoldsAndFadesOutWithoutJumps()
    {
        Transform cam = Follow(0, Vector3.zero, 10);
        cc.SetOffsetMotion(new Vector3(0, 2, 0), 0.5f, 0.5f, 0.3f);
        // Eighteen 0.1 s frames sample 1.8 s of the motion.
        var ys = new float[18];
        for (int i = 0; i < ys.Length; i++)
        {
            Frames(1, 0.1f);
            ys[i] = cam.position.y;
        }
        int peak = Array.IndexOf(ys, ys.Max());
        Assert.Equal(2, ys[peak], 4);
        for (int i = 1; i < ys.Length; i++)
        {
            // Before the peak each sample must not fall; after it each must not rise. The 1e-5
            // slack allows float noise only.
            Assert.True(i <= peak ? ys[i] >= ys[i - 1] : ys[i] <= ys[i - 1] + 1e-5f, string.Join(", ", ys));
        }
        // At least three samples strictly between 0.1 and 1.9 after the peak mean the fade-out is
        // spread over frames rather than a jump.
        Assert.True(ys.Skip(peak).Count(y => y > 0.1f && y < 1.9f) >= 3);
        Assert.Equal(0, ys.Last(), 5);
    }

    [Fact]
    public void CameraControlFreeCameraOrbitsByTouchAndZoomsByPinch()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Transform cam = Follow(30, Vector3.zero, 10);
        cc.freeCamera = true;
        float yaw = cam.eulerAngles.y;
        Input.SetTouches(At(100, 100, TouchPhase.Began));
        Frames(1, 0.1f);
        Input.SetTouches(At(100, 100, TouchPhase.Stationary));
        Frames(2, 0.1f);
        Input.SetTouches(At(150, 100, TouchPhase.Moved));
        Frames(1, 0.1f);
        // A 50 px drag after the held touch turns the yaw by 10 degrees, 0.2 degrees per pixel in
        // this setup.
        Assert.Equal(yaw + 10, cam.eulerAngles.y, 2);
        // Orbiting keeps the camera viewDist (10) back along its own forward from the origin
        // target.
        Near(-cam.forward * 10, cam.position);

        var dists = new float[3];
        for (int i = 0; i < 3; i++)
        {
            // Half-spreads 50, 100 and 20 put the fingers 100, 200 and 40 px apart. Spreading must
            // shorten viewDist and pinching lengthen it.
            float half = new[] { 50, 100, 20 }[i];
            Input.SetTouches(At(150 - half, 100, TouchPhase.Moved), At(150 + half, 100, TouchPhase.Moved));
            Frames(1);
            dists[i] = cc.viewDist;
        }
        Assert.True(dists[1] < dists[0] && dists[2] > dists[1], string.Join(", ", dists));
        Near(-cam.forward * cc.viewDist, cam.position);
    }

    [Fact]
    public void FreeCameraMovesPansZoomsAndLooksByKeysAndMouse()
    {
        Camera cam = new GameObject("cam").AddComponent<Camera>();
        // The rig below is on a separate object, so the camera is reached through the MainCamera
        // tag.
        cam.tag = "MainCamera";
        new GameObject("rig").AddComponent<FreeCamera>();
        Frames(1);
        Transform t = cam.transform;
        Nudge("Mouse X", 0, KeyCode.W);
        // One frame of W moves the camera 0.1 along z.
        Near(new Vector3(0, 0, 0.1f), t.position);
        Nudge("Mouse X", 1, KeyCode.LeftShift, KeyCode.Mouse0);
        // Shift with the left mouse button turns Mouse X 1 into a pan of -0.5 on x.
        Near(new Vector3(-0.5f, 0, 0.1f), t.position);
        Nudge("Mouse ScrollWheel", 1);
        // A scroll of 1 moves the camera 5 along its forward.
        Near(new Vector3(-0.5f, 0, 5.1f), t.position);
        Nudge("Mouse X", 100, KeyCode.Mouse1);
        // Right mouse button with Mouse X 100 turns the yaw by 5 degrees.
        Assert.Equal(5, t.eulerAngles.y, 2);
    }

    [Fact]
    public void FreeCameraLooksPinchesAndPansByTouches()
    {
        Transform cam = new GameObject("cam").AddComponent<Camera>().transform;
        cam.gameObject.AddComponent<FreeCamera>();
        Frames(1);
        // FreeCamera creates this target object by name during its first frame.
        Transform target = GameObject.Find("_FreeCameraTarget").transform;
        Input.SetTouches(At(0, 0, TouchPhase.Began));
        Frames(1);
        Input.SetTouches(At(50, 0, TouchPhase.Moved, 5000));
        Frames(1);
        Input.SetTouches(At(50, 0, TouchPhase.Stationary));
        Frames(30);
        Assert.Equal(5, cam.eulerAngles.y, 2);
        // Clearing the touches first keeps the scroll nudge from being mixed with the last touch.
        Input.SetTouches();
        Nudge("Mouse ScrollWheel", 1);
        Near(cam.forward * 5, cam.position);

        Input.SetTouches(At(100, 100, TouchPhase.Moved), At(200, 100, TouchPhase.Moved));
        Frames(1);
        Input.SetTouches(At(50, 100, TouchPhase.Moved), At(250, 100, TouchPhase.Moved));
        Frames(1);
        Input.SetTouches();
        Frames(30);
        float spread = Vector3.Distance(cam.position, target.position);
        Input.SetTouches(At(140, 100, TouchPhase.Moved), At(160, 100, TouchPhase.Moved));
        Frames(1);
        Input.SetTouches();
        Frames(30);
        // After a wide spread, a pinch to 20 px apart adds exactly 0.5 to the distance once the
        // camera has settled.
        Assert.Equal(spread + 0.5f, Vector3.Distance(cam.position, target.position), 3);
    }

    [Fact]
    public void FreeCameraTouchOrbitsPinchesAndPansAroundItsTarget()
    {
        Transform target = new GameObject("target").transform;
        var ft = new GameObject("cam").AddComponent<FreeCameraTouch>();
        ft.target = target;
        Frames(1);
        // FreeCameraTouch starts 10 behind its target along z.
        Near(new Vector3(0, 0, -10), ft.transform.position);
        Input.SetAxis("Mouse X", 1);
        Input.SetTouches(At(10, 10, TouchPhase.Moved));
        Frames(1);
        Assert.Equal(5, ft.transform.eulerAngles.y, 3);

        Input.SetAxis("Mouse X", 0);
        Input.SetTouches(At(100, 100, TouchPhase.Moved), At(200, 100, TouchPhase.Moved));
        Frames(1);
        Input.SetTouches(At(90, 100, TouchPhase.Moved), At(210, 100, TouchPhase.Moved));
        Frames(1);
        // Spreading the fingers from 100 to 120 px apart brings the distance from 10 down to 9.
        Assert.Equal(9, ft.distance);
        Input.SetAxis("Mouse Y", 1);
        Input.SetTouches(At(93, 100, TouchPhase.Moved), At(207, 100, TouchPhase.Moved));
        Frames(1, 0.1f);
        // Moving both fingers with Mouse Y 1 pans the target up by 1. The camera stays 9 behind
        // it, even though the finger gap changed from 120 to 114.
        Near(Vector3.up, target.position);
        Near(target.position - ft.transform.forward * 9, ft.transform.position);
    }

    [Fact]
    public void CaptureScreenWritesAPngOnC()
    {
        // GetFiles below searches only the top level of dataDir, so the capture is expected beside
        // the Assets folder, not inside it.
        Application.SetDataPath(Directory.CreateDirectory(Path.Combine(dataDir, "Assets")).FullName);
        Screen.width = 40;
        Screen.height = 30;
        // superSzie 2 doubles the 40x30 screen, giving an 80x60 image.
        new GameObject("capture").AddComponent<CaptureScreen>().superSzie = 2;
        Frames(1);
        Input.PressKey(KeyCode.C);
        Frames(1);
        byte[] png = File.ReadAllBytes(Directory.GetFiles(dataDir, "*.png").Single());
        // These are the first four bytes of the PNG file signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        // Bytes 16 to 23 are the IHDR width and height as big-endian 32-bit values, 80 and 60.
        Assert.Equal(new byte[] { 0, 0, 0, 80, 0, 0, 0, 60 }, png.Skip(16).Take(8));
    }
}
