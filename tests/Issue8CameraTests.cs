using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ArtHelper;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Fresh CameraControl and InputManager singletons for each test.
public abstract class Issue8Test : EngineTest
{
    protected Issue8Test()
    {
        ResetSingletons();
    }

    static void ResetSingletons()
    {
        foreach (Type t in new[] { typeof(Singleton<CameraControl>), typeof(Singleton<InputManager>) })
        {
            t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    public override void Dispose()
    {
        ResetSingletons();
        Screen.width = 1280;
        Screen.height = 720;
        base.Dispose();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
    }

    protected static Touch At(float x, float y, TouchPhase phase, float dx = 0, float dy = 0)
    {
        return new Touch { position = new Vector2(x, y), phase = phase, deltaPosition = new Vector2(dx, dy) };
    }

    // The game's root (GameMain ticks CameraControl and InputManager) and a camera under CameraControl.
    protected static Camera StartWithCamera(float angle = 0)
    {
        new GameObject("GameRoot").AddComponent<GameMain>();
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        CameraControl.Instance.SetCamera(cam);
        CameraControl.Instance.angle = angle;
        return cam;
    }
}

public class Issue8CameraTests : Issue8Test
{
    [Fact]
    public void CameraControlFollowsAGameObjectAUnitAndAPointAtItsDistance()
    {
        Transform cam = StartWithCamera(45).transform;
        CameraControl cc = CameraControl.Instance;
        Vector3 back = new Vector3(0, 1, -1).normalized;
        var hero = new GameObject("hero");
        hero.transform.position = new Vector3(2, 0, 3);

        cc.FollowLookAt(hero, false, 10);
        Frames(1);
        Near(hero.transform.position + back * 10, cam.position);
        hero.transform.position += Vector3.right;
        cc.lookAtOffset = Vector3.up;
        Frames(1);
        Near(new Vector3(3, 1, 3) + back * 10, cam.position);

        var unit = new BaseUnitProxy();
        unit.Reset();
        unit.position = new Vector3(5, 0, 5);
        cc.FollowLookAt(unit, false, 8);
        Near(new Vector3(5, 1, 5) + back * 8, cam.position);

        cc.lookAtOffset = Vector3.zero;
        cc.moveFactor = 3;
        cc.FollowLookAt(Vector3.zero, true, 8);
        Vector3 from = cam.position;
        Frames(1, 0.1f);
        Near(Vector3.Lerp(from, back * 8, 0.3f), cam.position);

        cc.FollowLookAt(Vector3.zero, false, 10);
        cc.SmoothViewDist(4, 0.5f);
        Frames(1, 0.25f);
        Assert.Equal(7, cc.viewDist, 3);
        Frames(2, 0.25f);
        Near(back * 4, cam.position);
    }

    [Fact]
    public void CameraControlFixedLookAtHoldsAndSetCameraDirectionTurnsOverTime()
    {
        Transform cam = StartWithCamera().transform;
        CameraControl cc = CameraControl.Instance;
        cc.FollowLookAt(Vector3.zero, false, 10);
        cc.FixedLookAt(Vector3.zero, Vector3.forward, 10, 2, -40);
        Frames(2);
        Vector3 dir = Quaternion.Euler(0, -40, 0) * Vector3.forward;
        Near(-dir * 10 + Vector3.up * 2, cam.position);
        Near(dir, cam.forward);

        cc.SetCameraDirection(Vector3.right, 30, 0.5f);
        Frames(3);
        Assert.True(Vector3.Angle(dir, cam.forward) > 1 && Vector3.Angle(new Vector3(0.866f, -0.5f, 0), cam.forward) > 1);
        Frames(15);
        Near(new Vector3(0.866f, -0.5f, 0), cam.forward);
    }

    [Fact]
    public void CameraControlShakesAlongItsAxesAndStops()
    {
        Transform cam = StartWithCamera().transform;
        CameraControl cc = CameraControl.Instance;
        cc.FollowLookAt(Vector3.zero, false, 10);
        Vector3 rest = new Vector3(0, 0, -10);

        cc.Shake(new Vector3(0.5f, 0.5f, 0.5f), 0.5f, 10);
        Frames(1, 0.1f);
        Assert.True((cam.position - rest).magnitude > 0.01f);
        Frames(5, 0.1f);
        Near(rest, cam.position);

        cc.ShakeH(1, 1, 10);
        Frames(1, 0.1f);
        Assert.Equal(0, cam.position.y, 5);
        Assert.NotEqual(0, cam.position.x, 5);
        cc.ShakeV(1, 1, 10);
        Frames(1, 0.1f);
        Assert.Equal(0, cam.position.x, 5);
        Assert.NotEqual(0, cam.position.y, 5);
        cc.EndShake();
        Frames(1, 0.1f);
        Near(rest, cam.position);
    }

    [Fact]
    public void CameraControlOffsetMotionFadesInHoldsAndFadesOutWithoutJumps()
    {
        Transform cam = StartWithCamera().transform;
        CameraControl.Instance.FollowLookAt(Vector3.zero, false, 10);
        CameraControl.Instance.SetOffsetMotion(new Vector3(0, 2, 0), 0.5f, 0.5f, 0.3f);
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
            Assert.True(i <= peak ? ys[i] >= ys[i - 1] : ys[i] <= ys[i - 1] + 1e-5f, "jump at frame " + i + ": " + string.Join(", ", ys));
        }
        Assert.True(ys.Skip(peak).Count(y => y > 0.1f && y < 1.9f) >= 3);
        Assert.Equal(0, ys[ys.Length - 1], 5);
    }

    [Fact]
    public void CameraControlFreeCameraOrbitsByTouchAndZoomsByPinch()
    {
        Transform cam = StartWithCamera(30).transform;
        new GameObject("EventSystem").AddComponent<EventSystem>();
        CameraControl cc = CameraControl.Instance;
        cc.freeCamera = true;
        cc.FollowLookAt(Vector3.zero, false, 10);
        Frames(1);
        float yaw = cam.eulerAngles.y;

        Input.SetTouches(At(100, 100, TouchPhase.Began));
        Frames(1, 0.1f);
        Input.SetTouches(At(100, 100, TouchPhase.Stationary));
        Frames(2, 0.1f);
        Input.SetTouches(At(150, 100, TouchPhase.Moved));
        Frames(1, 0.1f);
        Assert.Equal(yaw + 10, cam.eulerAngles.y, 2);
        Near(-cam.forward * 10, cam.position);

        Input.SetTouches(At(100, 100, TouchPhase.Moved), At(200, 100, TouchPhase.Moved));
        Frames(1);
        float before = cc.viewDist;
        Input.SetTouches(At(50, 100, TouchPhase.Moved), At(250, 100, TouchPhase.Moved));
        Frames(1);
        float spread = cc.viewDist;
        Input.SetTouches(At(130, 100, TouchPhase.Moved), At(170, 100, TouchPhase.Moved));
        Frames(1);
        Assert.True(spread < before && cc.viewDist > spread, $"{before} {spread} {cc.viewDist}");
        Near(-cam.forward * cc.viewDist, cam.position);
    }

    [Fact]
    public void FreeCameraMovesPansZoomsAndLooksByKeysAndMouse()
    {
        Camera cam = new GameObject("cam").AddComponent<Camera>();
        cam.tag = "MainCamera";
        new GameObject("rig").AddComponent<FreeCamera>();
        Frames(1);
        Transform t = cam.transform;

        Input.SetKey(KeyCode.W, true);
        Frames(1);
        Input.SetKey(KeyCode.W, false);
        Frames(30);
        Near(new Vector3(0, 0, 0.1f), t.position);

        Input.SetKey(KeyCode.LeftShift, true);
        Input.SetMouseButton(0, true);
        Input.SetAxis("Mouse X", 1);
        Frames(1);
        Input.SetKey(KeyCode.LeftShift, false);
        Input.SetMouseButton(0, false);
        Input.SetAxis("Mouse X", 0);
        Frames(30);
        Near(new Vector3(-0.5f, 0, 0.1f), t.position);

        Input.SetAxis("Mouse ScrollWheel", 1);
        Frames(1);
        Input.SetAxis("Mouse ScrollWheel", 0);
        Frames(30);
        Near(new Vector3(-0.5f, 0, 5.1f), t.position);

        Input.SetMouseButton(1, true);
        Input.SetAxis("Mouse X", 100);
        Frames(1);
        Input.SetMouseButton(1, false);
        Input.SetAxis("Mouse X", 0);
        Frames(30);
        Assert.Equal(5, t.eulerAngles.y, 2);
    }

    [Fact]
    public void FreeCameraLooksPinchesAndPansByTouches()
    {
        Transform cam = new GameObject("cam").AddComponent<Camera>().transform;
        cam.gameObject.AddComponent<FreeCamera>();
        Frames(1);
        Transform target = GameObject.Find("_FreeCameraTarget").transform;

        Input.SetTouches(At(0, 0, TouchPhase.Began));
        Frames(1);
        Input.SetTouches(At(50, 0, TouchPhase.Moved, 5000));
        Frames(1);
        Input.SetTouches(At(50, 0, TouchPhase.Stationary));
        Frames(30);
        Assert.Equal(5, cam.eulerAngles.y, 2);
        Input.SetTouches();
        Input.SetAxis("Mouse ScrollWheel", 1);
        Frames(1);
        Input.SetAxis("Mouse ScrollWheel", 0);
        Frames(30);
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
        Assert.Equal(spread + 0.5f, Vector3.Distance(cam.position, target.position), 3);

        Vector3 from = cam.position;
        Touch[] three = { At(0, 0, TouchPhase.Moved, 100), At(9, 0, TouchPhase.Moved), At(99, 0, TouchPhase.Moved) };
        Input.SetTouches(three);
        Frames(2);
        Input.SetTouches();
        Frames(30);
        Near(from - cam.right * 0.005f * 10 * (spread + 0.5f), cam.position);
    }

    [Fact]
    public void FreeCameraTouchOrbitsPinchesAndPansAroundItsTarget()
    {
        Transform target = new GameObject("target").transform;
        var ft = new GameObject("cam").AddComponent<FreeCameraTouch>();
        ft.target = target;
        Frames(1);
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
        Assert.Equal(9, ft.distance);
        Input.SetAxis("Mouse Y", 1);
        Input.SetTouches(At(95, 100, TouchPhase.Moved), At(205, 100, TouchPhase.Moved));
        Frames(1, 0.1f);
        Near(new Vector3(0, 1, 0), target.position);
        Near(target.position - ft.transform.forward * 9, ft.transform.position);
    }

    [Fact]
    public void CaptureScreenWritesAPngOnC()
    {
        Directory.CreateDirectory(Path.Combine(dataDir, "Assets"));
        Application.SetDataPath(Path.Combine(dataDir, "Assets"));
        Screen.width = 40;
        Screen.height = 30;
        new GameObject("capture").AddComponent<CaptureScreen>().superSzie = 2;
        Frames(1);
        Input.PressKey(KeyCode.C);
        Frames(1);

        byte[] png = File.ReadAllBytes(Directory.GetFiles(dataDir, "*.png").Single());
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        Assert.Equal(80, (png[18] << 8) | png[19]);
        Assert.Equal(60, (png[22] << 8) | png[23]);
    }
}
