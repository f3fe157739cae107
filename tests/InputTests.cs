/*
 * Drives game input through simulated frames: held keys become joystick moves and key actions,
 * screen touches are cast into the world unless a UI element lies under them, walls that block the
 * view are faded and restored, and drags turn a unit or a model. Input and Screen values set by
 * the test take effect on the next stepped frame or on the direct call that follows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class InputTests : CameraInputTest
{
    [Fact]
    public void InputManagerTurnsWasdIntoJoystickCallsAndRunsKeyActionsOnRelease()
    {
        new GameObject("GameRoot").AddComponent<GameMain>();
        var moves = new List<Vector2>();
        int ends = 0, jumps = 0;
        InputManager.Instance.OnKeyJoyStickUpdate = (x, y) => moves.Add(new Vector2(x, y));
        InputManager.Instance.OnKeyJoyStickEnd = () => ends++;
        InputManager.Instance.RegisterAction(KeyCode.Space, () => jumps++);

        // Sets all five watched keys on every call, down only if listed, so keys held by the
        // previous call are released; then runs one frame.
        void Hold(params KeyCode[] keys)
        {
            foreach (KeyCode k in new[] { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.Space })
            {
                Input.SetKey(k, System.Array.IndexOf(keys, k) >= 0);
            }
            Frames(1);
        }

        Hold(KeyCode.W, KeyCode.A);
        Hold(KeyCode.A);
        Hold(KeyCode.S, KeyCode.D);
        Hold();
        Hold();
        // W and A give (-1, 1), A alone (-1, 0), S and D (1, -1), so A and S count as -1 on their
        // axis. The first empty frame ends the stick once; the second adds neither a move nor a
        // second end.
        Assert.Equal(new[] { new Vector2(-1, 1), new Vector2(-1, 0), new Vector2(1, -1) }, moves);
        Assert.Equal(1, ends);
        // The Space action runs on release: the press frame leaves the count at 0 and the release
        // frame raises it to 1.
        Hold(KeyCode.Space);
        Assert.Equal(0, jumps);
        Hold();
        Assert.Equal(1, jumps);
    }

    [Fact]
    public void TouchInputHitsTheWorldUnlessOverUIAndOcclusionFadesWhatBlocksTheView()
    {
        // At 800 × 600 the touch at (400, 300) is the screen centre, so the ray from the camera at
        // z -10 runs along +z and meets the hero's unit box at its near face, z -0.5.
        Screen.width = 800;
        Screen.height = 600;
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var cam = new GameObject("cam").AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        var hero = new GameObject("hero");
        hero.AddComponent<BoxCollider>();
        hero.layer = LayerName.GetLayer("Actor");
        TouchInput.SetCamera(cam);

        Input.SetTouches(At(400, 300, TouchPhase.Began));
        Assert.True(TouchInput.TouchBegan && !TouchInput.TouchEnd && TouchInput.LastTouchObject == hero);
        Near(new Vector3(0, 0, -0.5f), TouchInput.TouchWorldPos);

        // A 100 × 100 image centred on (400, 300) covers that point but not (100, 100); a touch
        // ending over it is not reported as a touch end.
        var button = new GameObject("button").AddComponent<Image>();
        button.rectTransform.sizeDelta = new Vector2(100, 100);
        button.rectTransform.position = new Vector3(400, 300, 0);
        Input.SetTouches();
        Assert.True(TouchInput.IsOverUI(new Vector2(400, 300)));
        Assert.False(TouchInput.IsOverUI(new Vector2(100, 100)));
        Input.SetTouches(At(400, 300, TouchPhase.Ended));
        Assert.False(TouchInput.TouchEnd);

        var wall = new GameObject("wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
        wall.layer = LayerName.GetLayer("Occlusion");
        wall.transform.position = new Vector3(0, 0, -5);
        var look = wall.AddComponent<MeshRenderer>();
        look.sharedMaterial = new Material(Shader.Find("X/Wall")) { color = Color.white };
        TouchInput.OcclusionDetection();
        Assert.Equal(0.25f, look.material.color.a);
        // Moving the wall 9 to the right clears the line of sight: its colour returns to full
        // white while the new wall at the origin is faded instead.
        wall.transform.position += Vector3.right * 9;
        var next = new GameObject("next wall");
        next.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
        next.layer = wall.layer;
        var nextLook = next.AddComponent<MeshRenderer>();
        nextLook.sharedMaterial = new Material(Shader.Find("X/Wall")) { color = Color.white };
        TouchInput.OcclusionDetection();
        Assert.Equal(Color.white, look.material.color);
        Assert.Equal(0.25f, nextLook.material.color.a);
    }

    [Fact]
    public void DraggerRotationTurnsAUnitOrAModelAndCoastsToAStop()
    {
        BaseUnitProxy unit = Unit();
        var drag = new GameObject("drag").AddComponent<DraggerRotation>();
        drag.dragger = unit;
        PointerEventData Ev(float x) => new PointerEventData(null) { position = new Vector2(x, 0) };

        drag.OnBeginDrag(Ev(100));
        drag.OnDrag(Ev(130));
        // A 30 pixel drag to the right turns the angle by -30, kept as 330. After release it
        // coasts: 2.2 degrees in the first 0.05 s frame but only 2.0 more over the next five.
        Assert.Equal(330, unit.angle, 3);
        drag.OnEndDrag(Ev(130));
        Frames(1, 0.05f);
        Assert.Equal(327.8f, unit.angle, 3);
        Frames(5, 0.05f);
        Assert.Equal(325.8f, unit.angle, 3);

        var model = new ModelProxy();
        model.SetTransform(new GameObject("model").transform);
        // With no unit set the drag goes to the model, and 20 pixels to the left give +20.
        drag.dragger = null;
        drag.modeldragger = model;
        drag.OnBeginDrag(Ev(100));
        drag.OnDrag(Ev(80));
        Assert.Equal(20, model.angle, 3);
    }
}
