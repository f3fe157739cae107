/*
 * Tests UI components and GameUtility helpers. Each test builds its own RectTransform tree with
 * Node, drives it with pointer events through ExecuteEvents or with frames, and asserts positions,
 * active flags, mesh vertices or recorded callbacks. Scroll builds the four-child scroll views
 * used by the centring and snapping tests. Covered checks graphic effects by asking whether any
 * triangle of the generated mesh contains a point. Many asserts pack several values into one tuple
 * so a single comparison shows every mismatch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using XLua;
using Xunit;
using U = GameUtility;

public class UITests : EngineTest
{
    /// <summary>
    /// SetParent with worldPositionStays false keeps the given size and local position relative to
    /// the parent; a null parent leaves the node at the root.
    /// </summary>
    static RectTransform Node(string name, Transform parent, float w, float h, float x = 0f, float y = 0f)
    {
        var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rt.SetParent(parent, false);
        rt.sizeDelta = new Vector2(w, h);
        rt.localPosition = new Vector3(x, y, 0f);
        return rt;
    }

    static T Add<T>(string name, float w, float h, Transform parent = null) where T : Component
    {
        return Node(name, parent, w, h).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Compares by distance with a 0.001 tolerance; Vector2 arguments convert to Vector3 with z =
    /// 0.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
    }

    /// <summary>
    /// The event data is created with no EventSystem and carries only the pointer position, so
    /// handlers see that position and nothing else.
    /// </summary>
    static void Send<T>(Component target, ExecuteEvents.EventFunction<T> handler, float x = 0f, float y = 0f) where T : IEventSystemHandler
    {
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(null) { position = new Vector2(x, y) }, handler);
    }

    /// <summary>
    /// Sends only down and up. Components that report a click must derive it from this pair, since
    /// no click event is sent.
    /// </summary>
    static void Tap(Component target)
    {
        Send(target, ExecuteEvents.pointerDownHandler);
        Send(target, ExecuteEvents.pointerUpHandler);
    }

    // A scroll view whose content holds four 100x100 children at place(i), laid out by L with spacing 20.
    static ScrollRect Scroll<L>(float w, float h, Vector2 pivot, Func<int, Vector2> place, out List<RectTransform> items) where L : HorizontalOrVerticalLayoutGroup
    {
        // Both the view and the content get the same pivot, so child positions and the centre
        // tests measure from the same edge. Inertia is off, so after a drag only the component
        // under test moves the content.
        var scroll = Node("View", null, w, h).gameObject.AddComponent<ScrollRect>();
        (scroll.transform as RectTransform).pivot = pivot;
        (scroll.content = Node("Content", scroll.transform, w, h)).pivot = pivot;
        scroll.content.gameObject.AddComponent<L>().spacing = 20f;
        scroll.inertia = false;
        // With 100-wide children and spacing 20, neighbours are 120 apart. For example, i * 120 -
        // 70 gives -70, 50, 170 and 290.
        items = Enumerable.Range(0, 4).Select(i => Node("Item" + i, scroll.content, 100f, 100f, place(i).x, place(i).y)).ToList();
        return scroll;
    }

    // Whether a triangle of the graphic's mesh covers the point: it lies on the same side of the three edges.
    static bool Covered(Graphic g, float x, float y)
    {
        // Vertices are taken as 2D positions, and indices are read three at a time as triangles.
        var v = g.vertices.ConvertAll(u => (Vector2)u.position);
        var t = g.indices;
        // side is the sign of the cross product of edge a→b with a→point. The sum of the three
        // signs has magnitude 3 only when all agree, which puts the point inside the triangle for
        // either winding.
        Func<int, int, float> side = (a, b) => Mathf.Sign((v[b].x - v[a].x) * (y - v[a].y) - (v[b].y - v[a].y) * (x - v[a].x));
        return Enumerable.Range(0, t.Count / 3).Select(i => 3 * i).Any(i => Mathf.Abs(side(t[i], t[i + 1]) + side(t[i + 1], t[i + 2]) + side(t[i + 2], t[i])) == 3f);
    }

    [Fact]
    public void CenterGoToIndexCentresTheActiveChild()
    {
        var scroll = Scroll<HorizontalLayoutGroup>(600f, 100f, new Vector2(0f, 0.5f), i => new Vector2(i * 120f - 70f, 0f), out var items);
        // With item 0 inactive, only three children remain, so GoToIndex counts active children:
        // index 2 is items[3].
        items[0].gameObject.SetActive(false);
        var center = scroll.gameObject.AddComponent<GUIScrollRectCenter>();
        center.movementType = ScrollRect.MovementType.Unrestricted;
        center.UpdateChildPos();
        center.GoToIndex(2);
        // With a left pivot and a 600-wide view, the view centre is at x = 300.
        Assert.Equal(300f, scroll.transform.InverseTransformPoint(items[3].position).x, 3);
        // Only indices 0 to 2 exist among the active children.
        Assert.Throws<ArgumentOutOfRangeException>(() => center.GoToIndex(3));
    }

    [Fact]
    public void CenterGoToIndexCentresAVerticalRow()
    {
        // Top pivot and a 300-high view put the centre line at y = -150.
        var scroll = Scroll<VerticalLayoutGroup>(200f, 300f, new Vector2(0.5f, 1f), i => new Vector2(0f, -50f - i * 120f), out var items);
        // preferredHeight makes the vertical layout keep each child 100 high.
        items.ForEach(item => item.gameObject.AddComponent<LayoutElement>().preferredHeight = 100f);
        var center = scroll.gameObject.AddComponent<GUIScrollRectCenter>();
        center.dirType = GUIScrollRect.DirectionType.Vertical;
        center.UpdateChildPos();
        center.GoToIndex(1);
        Assert.Equal(-150f, scroll.transform.InverseTransformPoint(items[1].position).y, 3);
        center.GoToIndex(2);
        Assert.Equal(-150f, scroll.transform.InverseTransformPoint(items[2].position).y, 3);
        center.GoToIndex(3);
        // The last child cannot be centred. Its centre stops at -250, which puts its bottom edge
        // on the view's bottom at -300.
        Assert.Equal(-250f, scroll.transform.InverseTransformPoint(items[3].position).y, 3);
    }

    [Fact]
    public void CenterAndSnapHaveNoPositionsForARowOfInactiveChildren()
    {
        var scroll = Scroll<HorizontalLayoutGroup>(600f, 100f, new Vector2(0f, 0.5f), i => new Vector2(i * 120f - 70f, 0f), out var items);
        // With every child inactive, neither component records a position, so even index 0 throws.
        items.ForEach(item => item.gameObject.SetActive(false));
        var center = scroll.gameObject.AddComponent<GUIScrollRectCenter>();
        var snap = scroll.gameObject.AddComponent<GUIScrollRectSnap>();
        center.UpdateChildPos();
        snap.UpdateChildPos();
        Assert.Throws<ArgumentOutOfRangeException>(() => center.GoToIndex(0));
        Assert.Throws<ArgumentOutOfRangeException>(() => snap.GoToIndex(0));
    }

    [Fact]
    public void SnapEasesToTheIndexAndSnapsToTheNearestChildAfterADrag()
    {
        var scroll = Scroll<VerticalLayoutGroup>(200f, 300f, new Vector2(0.5f, 1f), i => new Vector2(0f, -50f - i * 120f), out var items);
        scroll.horizontal = false;
        var snap = scroll.gameObject.AddComponent<GUIScrollRectSnap>();
        var centred = new List<int>();
        snap.onCenter += centred.Add;
        snap.dirType = GUIScrollRect.DirectionType.Vertical;
        snap.UpdateChildPos();
        // Called twice on purpose. The throw on index 4 at the end shows the second call does not
        // add to the four positions.
        snap.UpdateChildPos();
        Func<int, float> offCentre = i => scroll.transform.InverseTransformPoint(items[i].position).y + 150f;
        snap.GoToIndex(2);
        Frames(2);
        // After two frames the child is still more than 1 away from the centre, so GoToIndex eases
        // rather than jumping.
        Assert.True(Mathf.Abs(offCentre(2)) > 1f);
        Frames(60);
        Assert.Equal(0f, offCentre(2), 1);
        // The pointer moves 90 up, from -150 to -60. If the content follows that far, item 2 ends
        // 90 above the centre and item 3 only 30 below it, so the release should snap to index 3.
        Send(scroll, ExecuteEvents.beginDragHandler, 0f, -150f);
        Send(scroll, ExecuteEvents.dragHandler, 0f, -60f);
        Send(scroll, ExecuteEvents.endDragHandler, 0f, -60f);
        Frames(60);
        Assert.Equal(0f, offCentre(3), 1);
        // onCenter fires once per finished snap: 2 from GoToIndex, then 3 from the drag.
        Assert.Equal(new[] { 2, 3 }, centred);
        Assert.Throws<ArgumentOutOfRangeException>(() => snap.GoToIndex(4));
    }

    [Fact]
    public void TabBarOfThreeButtonsSwitchesPages()
    {
        var bar = Node("Bar", null, 300f, 50f);
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        var tabs = Enumerable.Range(0, 3).Select(i =>
        {
            Add<Image>("Tab" + i, 80f, 40f, bar).color = Color.gray;
            var b = bar.GetChild(i).gameObject.AddComponent<GUITabButton>();
            b.iconImage = Add<Image>("Icon", 20f, 20f, b.transform);
            b.contentPanel = new GameObject("Page" + i);
            b.selectedSprite = b.selectedIcon = sprite;
            (b.selectedColor, b.selectedImageColor, b.selectedWidth, b.selectedOffset) = (Color.red, Color.green, 120f, Vector3.up);
            return b;
        }).ToList();
        var tabBar = bar.gameObject.AddComponent<GUITabBar>();
        var changes = new List<int>();
        tabBar.buttonSelectedChange = (b, i) => changes.Add(i);
        // Tab 2 is refused. Tapping it later leaves tab 1 selected and adds no change entry.
        tabBar.tabButtonCanSelected = (b, i) => i != 2;
        // Lets the bar and buttons run their first frame before anything is selected.
        Frames(1);
        Func<string> shown = () => string.Concat(tabs.Select(b => b.contentPanel.activeSelf ? "1" : "0"));
        Func<int, object> look = i => (tabs[i].image.sprite, tabs[i].image.color, tabs[i].iconImage.sprite, tabs[i].iconImage.color, tabs[i].transform.localPosition.y, ((RectTransform)tabs[i].transform).sizeDelta.x);
        using var env = new LuaEnv();
        ((LuaFunction)env.DoString("return function(bar) bar.selectedIndex = 0 end")[0]).Call(tabBar);
        // A selected tab shows its sprite, red image, green icon, a y offset of 1 from Vector3.up
        // and a width of 120.
        Assert.Equal(("100", (object)(sprite, Color.red, sprite, Color.green, 1f, 120f)), (shown(), look(0)));
        Tap(tabs[1]);
        Tap(tabs[2]);
        // Tab 0 returns to its plain look: gray image, no sprites, the Image default white icon, y
        // 0 and width 80.
        Assert.Equal(("010", tabs[1], (object)((Sprite)null, Color.gray, (Sprite)null, Color.white, 0f, 80f)), (shown(), tabBar.selectedButton, look(0)));
        // Selecting tab 0 directly clears tab 1, so at most one tab stays selected.
        tabs[0].selected = true;
        Assert.False(tabs[1].selected);
        tabBar.toggle = true;
        tabBar.selectedIndex = 0;
        // With toggle on, selecting the tab that is already selected deselects it: the index
        // becomes -1 and every page hides.
        Assert.Equal(("000", -1), (shown(), tabBar.selectedIndex));
        // The changes come, in order, from Lua, from the tap on tab 1, from tabs[0].selected, and
        // from the toggle.
        Assert.Equal(new[] { 0, 1, 0, -1 }, changes);
    }

    [Fact]
    public void UButtonGivesClickDoubleClickLongClickAndPress()
    {
        var button = Add<UButton>("Button", 100f, 40f);
        var events = new List<string>();
        UButton.VoidDelegate click = go => events.Add("click");
        button.AddListener(click);
        Func<string, UButton.VoidDelegate> log = name => go => events.Add(name);
        (button.onDoubleClick, button.onLongClick, button.onPress, button.onDown) = (log("double"), log("long"), log("press"), log("down"));
        (button.onUp, button.onEnter, button.onExit) = (log("up"), log("enter"), log("exit"));
        Send(button, ExecuteEvents.pointerEnterHandler);
        // The two taps are three frames apart. The second tap gives click and then double.
        Tap(button);
        Frames(3);
        Tap(button);
        Frames(15);
        // A press held for 20 frames yields one press per frame. The long click fires during the
        // hold, and the release that follows gives no click.
        Send(button, ExecuteEvents.pointerDownHandler);
        Frames(20);
        Send(button, ExecuteEvents.pointerUpHandler);
        Send(button, ExecuteEvents.pointerExitHandler);
        Assert.Equal(20, events.RemoveAll(e => e == "press"));
        Assert.Equal("enter down up click down up click double down long up exit", string.Join(" ", events));
        events.Clear();
        button.RemoveListener(click);
        Tap(button);
        button.AddListener(click);
        button.RemoveAllListeners();
        // Fifteen frames separate the taps, as before the long press above.
        Frames(15);
        Tap(button);
        Assert.DoesNotContain("click", events);
    }

    [Fact]
    public void TransformUtilWalksAndFindsNodes()
    {
        var root = Node("Root", null, 1f, 1f);
        Node("B", Node("A", root, 1f, 1f), 1f, 1f);
        Node("C", root, 1f, 1f);
        var visited = new List<string>();
        // TravelNodeFirstStop goes depth first and stops once the callback returns true, here at
        // B, after visiting Root, A and B. Foreach goes on through C because the callback returns
        // false.
        Assert.True(TransformUtil.TravelNodeFirstStop(root, t => { visited.Add(t.name); return t.name == "B"; }));
        TransformUtil.Foreach(root, t => { visited.Add(t.name); return false; });
        Assert.Equal("Root A B Root A B C", string.Join(" ", visited));
        Assert.Equal((root.Find("C"), (Transform)null), (TransformUtil.FindNode(root, "C"), TransformUtil.FindNode(root, "D")));
    }

    [Fact]
    public void DragDropItemFollowsThePointerInsideItsParent()
    {
        (Screen.width, Screen.height) = (1280, 720);
        var cam = new GameObject("UIRoot").AddComponent<Camera>();
        (cam.orthographic, cam.orthographicSize, cam.transform.position) = (true, 360f, new Vector3(0f, 0f, -10f));
        cam.gameObject.AddComponent<UIRoot>();
        var item = Node("Item", Node("Parent", null, 400f, 300f), 100f, 100f);
        item.pivot = Vector2.zero;
        item.gameObject.AddComponent<GUIDragDropItem>();
        // (690,380) maps to (50,20). With a zero pivot, that becomes the item's anchoredPosition
        // inside the 400x300 parent.
        Input.mousePosition = new Vector3(690f, 380f, 0f);
        Send(item, ExecuteEvents.dragHandler);
        Near(new Vector2(50f, 20f), item.anchoredPosition);
        // (1270,10) would put the item at (630,-350). The asserted result has its right edge at
        // 200 and its bottom at -150, the parent's half extents.
        Input.mousePosition = new Vector3(1270f, 10f, 0f);
        Send(item, ExecuteEvents.dragHandler);
        var corners = new Vector3[4];
        item.GetLocalCorners(corners);
        Near(new Vector2(200f, -150f), new Vector2(item.localPosition.x + corners[2].x, item.localPosition.y + corners[0].y));
    }

    [Fact]
    public void ButtonPressedTellsAHeldPointer()
    {
        var pressed = Add<UIButtonPressed>("Button", 50f, 50f);
        Send(pressed, ExecuteEvents.pointerEnterHandler);
        // IsPressed holds only while the pointer is both down and inside. Exiting clears it even
        // though no up event is sent.
        Send(pressed, ExecuteEvents.pointerDownHandler);
        bool held = pressed.IsPressed();
        Send(pressed, ExecuteEvents.pointerExitHandler);
        Assert.Equal((true, false), (held, pressed.IsPressed()));
    }

    [Fact]
    public void LayoutCircleSpreadsActiveChildrenOnAnArc()
    {
        var circle = Node("Circle", null, 10f, 10f);
        var dots = Enumerable.Range(0, 4).Select(i => Node("Dot" + i, circle, 10f, 10f)).ToList();
        // The inactive dot is skipped, leaving three on the arc.
        dots[1].gameObject.SetActive(false);
        circle.gameObject.AddComponent<UILayoutCircle>().radius = 100f;
        circle.GetComponent<UILayoutCircle>().UpdateLayout();
        // Three active dots at radius 100 sit 30 degrees apart around 90. The first active dot
        // takes the largest angle.
        foreach (var (i, angle) in new[] { (0, 120f), (2, 90f), (3, 60f) })
        {
            Near(new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * 100f, dots[i].localPosition);
        }
    }

    [Fact]
    public void PageBarShowsPageCountDotsAndMovesTheMarker()
    {
        var bar = Node("PageBar", null, 200f, 20f);
        var dots = Node("Dots", bar, 200f, 20f);
        for (int i = 0; i < 5; i++)
        {
            Node("Dot" + i, dots, 10f, 10f, i * 20f);
        }
        var marker = Node("Marker", bar, 10f, 10f);
        var pages = bar.gameObject.AddComponent<UIPageBar>();
        // A page count of 3 shows the first three dots. Page numbers start at 1, so page 2 parents
        // the marker to dot index 1.
        pages.pageCount = 3;
        pages.currentPage = 2;
        // Page 4 is beyond the count of 3, and the marker stays on dot 1, centred at
        // anchoredPosition zero.
        pages.currentPage = 4;
        Assert.Equal(("11100", dots.GetChild(1), Vector2.zero), (string.Concat(Enumerable.Range(0, 5).Select(i => dots.GetChild(i).gameObject.activeSelf ? "1" : "0")), marker.parent, marker.anchoredPosition));
        pages.pageCount = 8;
        pages.currentPage = 6;
        // Ending on page 5 puts the marker on dot index 4.
        pages.currentPage = 5;
        Assert.Same(dots.GetChild(4), marker.parent);
    }

    [Fact]
    public void ScaleAnimationPulsesWhileEnabled()
    {
        var anim = new GameObject("Pulse").AddComponent<UIScaleAnimation>();
        var scales = new List<float>();
        for (int i = 0; i < 3; i++)
        {
            // Each loop runs 27 frames of 0.9/27, so samples come at 0.9, 1.8 and 2.7 seconds. The
            // scale reads 0.75, then 1, then 0.75 again.
            Frames(27, 0.9f / 27f);
            scales.Add((float)Math.Round(anim.transform.localScale.x, 2));
        }
        Assert.Equal(new[] { 0.75f, 1f, 0.75f }, scales);
        // Once disabled, the scale must be back at one.
        anim.enabled = false;
        Frames(10);
        Assert.Equal(Vector3.one, anim.transform.localScale);
    }

    [Fact]
    public void SoulItemEffectDrawsTheGlowForItsValue()
    {
        var image = Add<Image>("Soul", 100f, 100f);
        var glow = image.gameObject.AddComponent<SoulItemEffect>();
        // A value of 0 emits no vertices, and a value of 1 gives a plain four-vertex quad.
        glow.value = 0f;
        int none = image.vertices.Count;
        glow.value = 1f;
        int full = image.vertices.Count;
        glow.value = 0.6f;
        var v = image.vertices;
        // At 0.6 the mesh has 9 vertices and 12 triangles. The inner corner sits at 30, that is
        // 0.6 of the 50 half-size, and the outer one at 45. Alpha falls from 255 at the centre
        // through 122 to 0 at the rim, so (40,0) is covered and (47,0) is not.
        Assert.Equal((0, 4, 9, 36), (none, full, v.Count, image.indices.Count));
        Near(new Vector3(30f, 30f, 0f), v[3].position);
        Near(new Vector3(45f, 45f, 0f), v[7].position);
        Assert.Equal(((byte)255, (byte)122, (byte)0, true, false), (v[0].color.a, v[3].color.a, v[7].color.a, Covered(image, 40f, 0f), Covered(image, 47f, 0f)));
    }

    [Fact]
    public void GuideItemBgLeavesTheHoleUndrawn()
    {
        var image = Add<Image>("Guide", 400f, 400f);
        // HoleSize is read as xMin, yMin, xMax, yMax in local coordinates, so the hole spans x
        // -50..50 and y -20..80. Points inside it stay uncovered, while points around it and near
        // the corner are covered.
        image.gameObject.AddComponent<GuideItemBgRenderer>().HoleSize = new Vector4(-50f, -20f, 50f, 80f);
        Assert.Equal((false, false, true, true, true), (Covered(image, 0f, 0f), Covered(image, 40f, 70f), Covered(image, 60f, 0f), Covered(image, 0f, -30f), Covered(image, -190f, 190f)));
        var corner = Add<Image>("GuideFromCorner", 400f, 400f);
        corner.rectTransform.pivot = Vector2.zero;
        // With a zero pivot the rect spans 0..400. The hole at 150..250 by 180..280 leaves
        // (200,200) bare, and (-10,-10) lies outside the rect altogether.
        corner.gameObject.AddComponent<GuideItemBgRenderer>().HoleSize = new Vector4(150f, 180f, 250f, 280f);
        Assert.Equal((false, true, true, false), (Covered(corner, 200f, 200f), Covered(corner, 390f, 390f), Covered(corner, 10f, 10f), Covered(corner, -10f, -10f)));
    }

    [Fact]
    public void NicerOutlineOutlinesInItsColour()
    {
        var image = Add<Image>("Label", 100f, 100f);
        // The half alpha rounds to the byte own.a, and the outline copies take that alpha instead
        // of their colour's own.
        image.color = new Color(1f, 1f, 1f, 0.5f);
        var outline = image.gameObject.AddComponent<NicerOutline>();
        (outline.effectColor, outline.effectDistance) = (Color.red, new Vector2(2f, -3f));
        var v = image.vertices;
        Color32 own = image.color;
        // 54 = 9 × 6 vertices and 48 = 8 × 6 of them are red. The last vertex keeps the image
        // colour.
        Assert.Equal((54, 48, own), (v.Count, v.Count(x => x.color.Equals(new Color32(255, 0, 0, own.a))), v[53].color));
        // The corner (50,50) moved by (2,3) shows the distance is applied with positive signs too,
        // even though its y is -3.
        Assert.Contains(v, x => x.position == new Vector3(52f, 53f, 0f));
    }

    [Fact]
    public void BatchProcessCopiesPositionsAndSizesBetweenGroups()
    {
        var root = Node("Root", null, 500f, 500f);
        RectTransform src = Node("Src", root, 100f, 100f), dst = Node("Dst", root, 100f, 100f);
        Node("S0", src, 10f, 20f, 5f, 6f);
        Node("S1", src, 30f, 40f, 7f, 8f);
        var d = Enumerable.Range(0, 3).Select(i => Node("D" + i, dst, 1f, 1f)).ToList();
        var editor = root.gameObject.AddComponent<UIBatchProcessEditor>();
        editor.SaveValue("Src");
        editor.Do("Dst");
        // Saved values are applied to destination children by index. D1 gets S1's position and
        // size, and D2, which has no source, keeps its size of 1.
        Assert.Equal((new Vector2(7f, 8f), new Vector2(30f, 40f), Vector2.one), (d[1].anchoredPosition, d[1].sizeDelta, d[2].sizeDelta));
    }

    [Fact]
    public void AlertShowsTheAskedButtonsAndCallsTheHandler()
    {
        var window = Node("Alert", null, 400f, 300f);
        window.gameObject.AddComponent<PropsProxy>();
        // UIAlert looks up its children by these names, so each one must exist before the
        // component is added.
        var b = new[] { "OKButton", "CancelButton", "Btn_Close" }.Select(n => Add<Button>(n, 100f, 40f, window)).ToArray();
        foreach (var (name, parent) in b.Select(x => ("Label", x.transform)).Concat(new[] { "Title", "Content", "Txt_TogLabel" }.Select(n => (n, (Transform)window))))
        {
            Add<Text>(name, 100f, 40f, parent);
        }
        Add<Image>("AlertPanel", 400f, 300f, window);
        var toggle = Add<Toggle>("Tog_NoRemindToggle", 20f, 20f, window);
        window.gameObject.AddComponent<UIAlert>();
        var calls = new List<string>();
        UIAlert.CloseHandler handler = (flag, args, on) => calls.Add(flag + " " + args + " " + on);
        Func<int, float> x = i => ((RectTransform)b[i].transform).anchoredPosition.x;
        UIAlert.Alert("msg", "title", UIAlert.OK | UIAlert.CLOSE, handler, "Yes", args: "a", togText: "Don't ask");
        // OK plus CLOSE with a toggle text shows the window, OK, close and the toggle, and hides
        // cancel. The lone OK button sits centred at x = 0 with the custom label 'Yes'.
        Assert.Equal("11011", string.Concat(new Component[] { window, b[0], b[1], b[2], toggle }.Select(c => c.gameObject.activeSelf ? "1" : "0")));
        Assert.Equal(("Yes", 0f), (b[0].GetComponentInChildren<Text>().text, x(0)));
        Send(toggle, ExecuteEvents.pointerClickHandler);
        Send(b[0], ExecuteEvents.pointerClickHandler);
        Assert.False(window.gameObject.activeSelf);
        UIAlert.Alert("msg", "title", UIAlert.OK | UIAlert.CANCEL | UIAlert.CLOSE, handler, args: "b");
        // Without toggle text the toggle hides. With three buttons, cancel moves to x = -120.
        Assert.Equal((false, -120f), (toggle.gameObject.activeSelf, x(1)));
        toggle.isOn = false;
        Send(b[2], ExecuteEvents.pointerClickHandler);
        // The handler receives 1 for the OK click, together with the toggle turned on by the
        // click, and 4 for the close click with the toggle off.
        Assert.Equal("1 a True|4 b False", string.Join("|", calls));
    }

    [Fact]
    public void InputFiltersKeepLengthsAndCharacterSets()
    {
        // A lone high surrogate, the first half of a surrogate pair.
        const char e = '\uD83D';
        // Each filter returns the character to accept or '\0' to refuse. Six ASCII letters still
        // accept a seventh for a guild name, but five CJK characters refuse one. The announcement
        // refuses at 168, mail accepts at 199, and GM input refuses at 200 CJK characters.
        Assert.Equal("a\0a\0\0a\0", new string(new[] { U.OnChatIput("", 0, 'a'), U.OnChatIput("", 0, e), U.OnGuildNameInput("ABCDEF", 0, 'a'),
            U.OnGuildNameInput("中文中文中", 0, 'a'), U.OnGuildAnnInput(new string('x', 168), 0, 'a'), U.OnMailInput(new string('x', 199), 0, 'a'), U.OnGMIput(new string('中', 200), 0, 'a') }));
        // A nickname accepts CJK after ten letters but refuses '_'. Note names refuse surrogates,
        // and a note with a pair already in it refuses more. Role IDs take digits only, and codes
        // take letters but not '-'.
        Assert.Equal("中\0Z\0\07\0q\0", new string(new[] { U.OnNickNameInput("abcdefghij", 0, '中'), U.OnNickNameInput("", 0, '_'), U.OnNoteNameInput("abc", 0, 'Z'),
            U.OnNoteNameInput("", 0, e), U.OnNoteNameInput("abcdefgh\uD83D\uDE00abcd", 0, 'a'), U.OnRoleIDInput("", 0, '7'), U.OnRoleIDInput("", 0, 'a'), U.OnCodeInput("", 0, 'q'), U.OnCodeInput("", 0, '-') }));
    }

    [Fact]
    public void TimeHelpersCountLocalDaysAndHours()
    {
        // 10:00 local on 4 March 2021.
        int t = (int)new DateTimeOffset(new DateTime(2021, 3, 4, 10, 0, 0, DateTimeKind.Local)).ToUnixTimeSeconds();
        // 10:00 plus 13 h is 23:00 the same day; plus 14 h reaches midnight, the next day.
        Assert.Equal(("2021-03-04 10:00", true, false), (U.TimeStampToLocalTime(t, "yyyy-MM-dd HH:mm"), U.IsSameDay(t, t + 13 * 3600), U.IsSameDay(t, t + 14 * 3600)));
        // t - 36000 is that day's local midnight, and adding 3600 gives t - 32400. Day 63 is 31 +
        // 28 + 4. The tower values fit the time left until the next 05:00: 19 h from 10:00 and 1 h
        // from 04:00.
        Assert.Equal((t - 36000, t - 32400, 63, 19 * 3600, 3600),
            (U.GetServerStartSecondTime(t), U.GetTodayTimeSecond(t, 3600), U.GetDayOfYear(t), U.GetDTowerTimeSecond(t), U.GetDTowerTimeSecond(t - 6 * 3600)));
    }

    [Fact]
    public void AngleHelpersMeasureAndWrap()
    {
        // WrapAngle maps -90 into the 0..360 range as 270.
        Assert.Equal((90f, -90f, 270f), (U.GetAngle(Vector3.forward, Vector3.right), U.GetAngle(new Vector3(-1f, 0f, 0f)), U.WrapAngle(-90f)));
    }

    [Fact]
    public void BezierGivesPointAndTangent()
    {
        Vector3 p0 = Vector3.zero, p1 = new Vector3(1f, 2f, 0f), p2 = new Vector3(2f, 0f, 0f);
        // The quadratic curve at 0.5 is 0.25·p0 + 0.5·p1 + 0.25·p2 = (1,1,0). The derivative there
        // is (1,2) + (1,-2) = (2,0), and it is returned normalised as right.
        Assert.Equal((new Vector3(1f, 1f, 0f), Vector3.right), (U.GetBezierPoint(p0, p1, p2, 0.5f), U.GetBezierTangent(p0, p1, p2, 0.5f)));
    }

    [Fact]
    public void ColourHelpersParseHexAndPremultiply()
    {
        // 0x80 is 128/255. Premultiplying scales r, g and b by alpha 0.5 and leaves alpha as it
        // is.
        Assert.Equal((new Color(1f, 128f / 255f, 0f), new Color(0.5f, 0.25f, 0f, 0.5f)), (U.HexToColor("#FF8000"), U.ApplyPMA(new Color(1f, 0.5f, 0f, 0.5f))));
    }

    [Fact]
    public void HierarchyHelpersFindAddLayerAndActivate()
    {
        var root = Node("Root", null, 1f, 1f).gameObject;
        var child = Node("Child", root.transform, 1f, 1f).gameObject;
        var leaf = Node("Leaf", child.transform, 1f, 1f).gameObject;
        // FindChild takes a slash path, and a null root gives null.
        Assert.Equal((leaf, (GameObject)null), (U.FindChild(root, "Child/Leaf"), U.FindChild(null, "Child")));
        var added = Add<Image>("Added", 1f, 1f);
        added.transform.position = new Vector3(3f, 4f, 5f);
        root.layer = 5;
        U.AddChild(root, added.gameObject);
        // AddChild reparents, zeroes the local position and copies the parent's layer 5.
        Assert.Equal((root.transform, Vector3.zero, 5), (added.transform.parent, added.transform.localPosition, added.gameObject.layer));
        // The change to layer 8 walks the whole tree, but the filter skips the node named Added.
        U.SetLayer(root, 8, true, (n, layer) => n.name != "Added");
        Assert.Equal((8, 8, 8, 5), (root.layer, child.layer, leaf.layer, added.gameObject.layer));
        child.SetActive(false);
        leaf.SetActive(false);
        // Activating child also turns leaf back on. Deactivating root clears only root's own flag.
        U.SetActive(child, true);
        U.SetActive(root, false);
        Assert.Equal((false, true, true), (root.activeSelf, child.activeSelf, leaf.activeSelf));
    }

    [Fact]
    public void DestroyDetachesAndDropsTheSprite()
    {
        var added = Add<Image>("Added", 1f, 1f, Node("Root", null, 1f, 1f));
        added.sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        // The parent and sprite are cleared at once. The object itself is gone only after the next
        // frame.
        U.Destroy(added.gameObject);
        Assert.Equal(((Transform)null, (Sprite)null), (added.transform.parent, added.sprite));
        Frames(1);
        Assert.True(added == null);
    }

    [Fact]
    public void TypesAreFoundByNameInTheThreeAssemblies()
    {
        // Finds types from game code, UnityEngine.UI and UnityEngine by short name.
        Assert.Equal(new[] { typeof(GUITabBar), typeof(Image), typeof(Camera) }, new[] { "GUITabBar", "Image", "Camera" }.Select(U.GetTypeFromAssembly));
        var go = new GameObject("Holder");
        var billboard = Assert.IsType<Billboard>(U.AddMissingComponent(go, "Billboard"));
        // A second call returns the existing component. An unknown type name gives null and logs
        // that name.
        Assert.Equal(((Component)billboard, (Component)null), (U.AddMissingComponent(go, "Billboard"), U.AddMissingComponent(go, "NoSuchType")));
        Assert.True(Logged("NoSuchType"));
    }

    [Fact]
    public void ScreenPosAndMeshToUIFollowTheCameraAndCanvas()
    {
        (Screen.width, Screen.height) = (1280, 720);
        var canvas = new GameObject("UIRoot").AddComponent<Canvas>();
        canvas.sortingOrder = 7;
        var scaler = canvas.gameObject.AddComponent<CanvasScaler>();
        (scaler.uiScaleMode, scaler.referenceResolution) = (CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(640f, 360f));
        canvas.gameObject.AddComponent<UIRoot>();
        Frames(1);
        var cam = new GameObject("Camera").AddComponent<Camera>();
        (cam.transform.position, cam.orthographic, CameraControl.Instance.viewDist) = (new Vector3(0f, 0f, -27f), true, 13.5f);
        RectTransform rect = Node("Name", null, 100f, 100f), label = Node("Label", null, 10f, 10f);
        U.CaculateScreenPos(cam, Vector3.zero, rect, label);
        // Name and label land on the same anchored position, and the label is drawn at half scale.
        Assert.Equal((new Vector2(295f, 155f), new Vector2(295f, 155f), Vector3.one * 0.5f), (rect.anchoredPosition, label.anchoredPosition, label.localScale));
        var slot = Node("Slot", canvas.transform, 1f, 1f);
        slot.position = new Vector3(1f, 2f, 0f);
        var renderer = new GameObject("Effect").AddComponent<MeshRenderer>();
        U.SetMeshToUI(renderer.gameObject, slot, 50f);
        // The renderer is scaled to 0.5, placed at the slot's position with z -5, and takes the
        // canvas sorting order 7.
        Assert.Equal((Vector3.one * 0.5f, new Vector3(1f, 2f, -5f), 7), (renderer.transform.localScale, renderer.transform.position, renderer.sortingOrder));
    }

    [Fact]
    public void DropdownOptionsComeFromALuaTable()
    {
        using var env = new LuaEnv();
        var drop = new GameObject("Drop").AddComponent<Dropdown>();
        U.AddOption(drop, "old");
        // The Lua array replaces the options in order, and 'old' is dropped.
        U.SetDropdownOptions(drop, env.DoString("return {'a', 'b', 'c'}")[0] as LuaTable);
        Assert.Equal("a b c", string.Join(" ", drop.options.Select(o => o.text)));
    }

    [Fact]
    public void CaptureScreenShotWritesAPngToTheCache()
    {
        string path = null;
        Texture2D shot = null;
        U.CaptureScreenShot(32, 16, (p, t) => (path, shot) = (p, t));
        // The capture needs a few frames before the callback sees a path and texture.
        Frames(4);
        Assert.StartsWith(Application.temporaryCachePath, path);
        // A PNG file begins with byte 0x89 followed by 'PNG'.
        Assert.Equal(("\x89PNG", 32, 16), (string.Concat(File.ReadAllBytes(path)[..4].Select(c => (char)c)), shot.width, shot.height));
    }

    [Fact]
    public void OSInfoSplitsNameAndVersion()
    {
        string old = SystemInfo.operatingSystem;
        SystemInfo.operatingSystem = "iPhone OS 10.2.1/iPhone9,1";
        U.GetOSInfo(out string name, out string version);
        // Restored before the assert, so a failing test cannot leave the fake value behind.
        SystemInfo.operatingSystem = old;
        // The name is the text before ' OS', and the version is the text up to the '/'.
        Assert.Equal(("iPhone", "10.2.1"), (name, version));
    }

    [Fact]
    public void ButtonSetEnabledGreysAndRestoresWithTheSharedMaterial()
    {
        var image = Add<Image>("Button", 100f, 40f);
        var button = image.gameObject.AddComponent<Button>();
        var text = Add<Text>("Label", 100f, 40f, image.transform);
        var plain = image.material;
        // Disabling gives the image a material with the gray shader, gives the text that same
        // material, and turns interaction off.
        button.SetEnabled(false);
        var grey = image.material;
        Assert.Equal((ShaderManager.GRAY_SHADER, grey, false), (grey.shader.name, text.material, button.interactable));
        button.SetEnabled(true);
        // Enabling restores the original material on both; the grey material is destroyed one
        // frame later.
        Assert.Equal((plain, plain, true), (image.material, text.material, button.interactable));
        Frames(1);
        Assert.True(grey == null);
    }

    [Fact]
    public void PositionalSettersFadesArraysAndLists()
    {
        var t = Node("Node", null, 10f, 10f, 1f, 2f);
        t.SetPositionX(5f);
        t.SetAnchoredPositionY(-3f);
        // SetPositionX changes the world x from 1 to 5, and SetAnchoredPositionY then sets y to
        // -3.
        Assert.Equal((5f, -3f, new Vector2(5f, -3f)), (t.GetPositionX(), t.GetPositionY(), t.anchoredPosition));
        var group = t.gameObject.AddComponent<CanvasGroup>();
        var image = t.gameObject.AddComponent<Image>();
        image.color = Color.red;
        var text = Add<Text>("Label", 10f, 10f, t);
        group.DOFade(0f, 1f);
        image.DOFade(0.5f, 1f);
        text.DOFade(0f, 0.5f);
        Frames(15);
        // The values fit fifteen frames reaching half a second. The half-second text fade has
        // ended, and the one-second group fade under DOTween's default OutQuad ease has covered 1
        // - 0.5² = 0.75 of its way.
        Assert.Equal((0.25f, 0f), (MathF.Round(group.alpha, 2), MathF.Round(text.color.a, 2)));
        Frames(15);
        Assert.Equal((0f, new Color(1f, 0f, 0f, 0.5f)), (MathF.Round(group.alpha, 2), image.color));
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 1 }.ArrayConcat(new[] { 2, 3 }));
        List<List<int>> list = null;
        // A null list becomes three new inner lists.
        ArrayUtils.InitList(ref list, 3);
        list[0].Add(9);
        Assert.Equal(3, list.Count(l => l != null));
        // Shrinking to 1 keeps the first inner list, which still holds its 9.
        ArrayUtils.InitList(ref list, 1);
        Assert.Equal(new[] { 9 }, Assert.Single(list));
    }
}
