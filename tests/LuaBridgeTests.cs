/*
 * Checks the bridge between the C# game loop and Lua run through XLua. StartLua is given
 * StartScript, whose global functions the game calls each frame, on focus changes and for SDK
 * messages; the script stores what it receives in globals or log lines, read back through
 * env.Global and Logged. Other tests call C# constructors, statics, struct fields, delegates and
 * the cjson module from Lua, and one runs Program.Main on the shipped data folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using Xunit;

public class LuaBridgeTests : EngineTest
{
    /// <summary>
    /// Update counts frames and keeps the last time and delta in globals, the focus functions flip
    /// focused, and SDK_CallBack logs "sdk method param", so every call can be checked from C#.
    /// </summary>
    const string StartScript = @"
function StartGame() CS.UnityEngine.Debug.Log('lua started') end
function Update(time, unscaledTime, deltaTime, unscaledDeltaTime) frames = (frames or 0) + 1; lastTime = time; lastDelta = deltaTime end
function FixedUpdate(fixedDeltaTime) end
function LateUpdate() end
function OnApplicationFocus() focused = true end
function OnApplicationLostFocus() focused = false end
function ExitGame() CS.UnityEngine.Application.Quit() end
function DestroyGame() end
function SDK_CallBack(method, param) CS.UnityEngine.Debug.Log('sdk ' .. method .. ' ' .. param) end";

    [Fact]
    public void StartCommandRunsTheShippedStartScriptAndEscapeQuits()
    {
        // Resets the private static SDK field to null before Program.Main runs.
        typeof(SDK).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // The data folder sits four levels above the test binaries and holds the shipped start
        // script.
        string data = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../data"));
        // Program.Main does not return until the game quits, so the Escape press comes from
        // another thread once five frames have run.
        var escape = new Thread(() =>
        {
            while (Time.frameCount < 5)
            {
                Thread.Sleep(10);
            }
            Input.PressKey(KeyCode.Escape);
        });
        escape.Start();

        Assert.Equal(0, Program.Main(new[] { data }));
        Assert.False(Logged("Lua Init failed"));
        Assert.True(Logged("setAndroidCallbackUnityObjectName(GameRoot)"));
    }

    [Fact]
    public void LuaStartsAndGetsTheFrameTimes()
    {
        var env = StartLua(StartScript);
        // Three frames of 0.25 s give frames = 3, lastTime = 3 × 0.25 = 0.75 and lastDelta = 0.25.
        Frames(3, 0.25f);

        Assert.True(Logged("lua started"));
        Assert.Equal(3L, env.Global.Get<long>("frames"));
        Assert.Equal(0.75, env.Global.Get<double>("lastTime"), 3);
        Assert.Equal(0.25, env.Global.Get<double>("lastDelta"), 3);
        // Losing focus reaches OnApplicationLostFocus and regaining it reaches OnApplicationFocus,
        // flipping the global each time.
        PlayerLoop.SendFocus(false);
        Assert.False(env.Global.Get<bool>("focused"));
        PlayerLoop.SendFocus(true);
        Assert.True(env.Global.Get<bool>("focused"));
    }

    [Fact]
    public void MissingStartScriptLeavesTheGameRunningWithoutLua()
    {
        // No start script was given, so Lua initialisation fails and is logged, yet frames still
        // run and no Lua environment exists.
        new GameObject("GameRoot").AddComponent<GameMain>();
        Frames(2);

        Assert.True(Logged("Lua Init failed"));
        Assert.Null(LuaModule.GetLuaEnv());
    }

    [Fact]
    public void ConsoleReturnsValuesAndTheLogLine()
    {
        var env = StartLua(StartScript);

        // CS_logRecord runs a chunk and returns each log line as " [Log]: text" followed by "\n(
        // values )", the returned values joined by two spaces; a syntax error comes back as text
        // rather than an exception.
        var fromLua = env.DoString("return CS_logRecord:DoString(\"CS.UnityEngine.Debug.Log('hello') return 1, 'two'\")");
        Assert.Equal(" [Log]: hello\n( 1  two )", fromLua[0]);
        var record = new LuaModule.LogRecord(env);
        Assert.Equal("\n( 3 )", record.DoString("return 1 + 2"));
        Assert.Contains("unexpected symbol", record.DoString("return +"));
    }

    [Fact]
    public void WrappedTypesWorkFromLua()
    {
        var env = StartLua(StartScript);
        // The script builds a VersionParser from JSON and changes a field, reads the major part of
        // "2_30_4", looks up gameApps by key and version, casts ShaderLOD from a number and a
        // name, and expects failures for an unknown name and for constructing Extensions.
        var results = env.DoString(@"
            local p = CS.VersionParser('{""platform"":""ios"",""appVersion"":""2_30_4"",""resVersion"":""2_30_5"",""forceUpdateVersion"":""1_0_0"",""gameApps"":{""k"":{""2_30_4"":""v""}}}')
            p.platform = p.platform .. '!'
            local parsed = CS.VersionParser.Parse('{""platform"":""pc"",""appVersion"":""1_0_0"",""resVersion"":""1_0_0"",""forceUpdateVersion"":""1_0_0""}')
            local lod = CS.ShaderLOD.__CastFrom(300)
            local named = CS.ShaderLOD.__CastFrom('Fantastic')
            local badName = pcall(CS.ShaderLOD.__CastFrom, 'Nothing')
            local ok, err = pcall(function() return CS.Extensions() end)
            local r = CS.UnityEngine.Resolution()
            r.width = 800
            return p.platform, p.appVersion.major, p:GetGameAppValue('k', '2_30_4'), parsed.platform,
                lod == CS.ShaderLOD.Good, named == CS.ShaderLOD.Fantastic, badName, ok, err, r.width, r:ToString()");

        Assert.Equal("ios!", results[0]);
        Assert.Equal(2L, results[1]);
        Assert.Equal("v", results[2]);
        Assert.Equal("pc", results[3]);
        Assert.Equal(true, results[4]);
        Assert.Equal(true, results[5]);
        Assert.Equal(false, results[6]);
        Assert.Equal(false, results[7]);
        Assert.Contains("Extensions does not have a constructor", (string)results[8]);
        Assert.Equal(800L, results[9]);
        Assert.Equal(new UnityEngine.Resolution { width = 800 }.ToString(), results[10]);
    }

    [Fact]
    public void ObjectsMethodsFieldsAndDelegatesByReflection()
    {
        var env = StartLua(StartScript);
        // Lua parents a new object under the game root, writes a static that C# then reads, and
        // registers a function run when the screen width changes.
        var results = env.DoString(@"
            local go = CS.UnityEngine.GameObject('child')
            go.transform:SetParent(CS.GameContext.root.transform, false)
            CS.ApplicationConfig.ResolutionW = 1000
            CS.GameContext.AddCallback(function() resized = CS.GameContext.width end)
            return CS.GameContext.root.transform:Find('child') ~= nil, CS.GameContext.ScreenSize().x");

        Assert.Equal(true, results[0]);
        Assert.Equal(1000, ApplicationConfig.ResolutionW);
        // ResolutionW is static, so it is set back to 1280 after the check.
        ApplicationConfig.ResolutionW = 1280;
        // Widening the screen by 10 and stepping one frame runs the Lua callback, which stores the
        // new width.
        Screen.width = Screen.width + 10;
        Frames(1);
        Assert.Equal((long)Screen.width, env.Global.Get<long>("resized"));

        // A function added and then removed with the same reference never runs, so removed stays
        // nil.
        env.DoString("local f = function() removed = false end CS.GameContext.AddCallback(f) CS.GameContext.RemoveCallback(f)");
        Screen.width = Screen.width + 10;
        Frames(1);
        Assert.Null(env.Global.Get<object>("removed"));
    }

    [Fact]
    public void LuaSetsTheForwardOfMovingAndFightingUnits()
    {
        var env = StartLua(StartScript);
        UnitProxyMgr.Instance.Init();
        var units = new BaseUnitProxy[] { new MoveUnitProxy(), new CombatUnitProxy() };
        foreach (BaseUnitProxy unit in units)
        {
            unit.Reset();
            env.Global.Set("unit", unit);
            // Facing -x from Lua gives an angle of 270 on both proxy kinds.
            env.DoString("unit.forward = CS.UnityEngine.Vector3(-1, 0, 0)");
            Assert.Equal(270, unit.angle, 3);
        }
    }

    /// <summary>
    /// Builds a child with a RectTransform under parent, keeping local placement, and adds each
    /// given component.
    /// </summary>
    static RectTransform Node(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (var type in components)
        {
            go.AddComponent(type);
        }
        return (RectTransform)go.transform;
    }

    [Fact]
    public void SdkCallbacksReachLuaAndInitFailureShowsTheAlert()
    {
        StartLua(StartScript);
        // With no parameter SDK_CallBack gets an empty param, so the log line ends in a space.
        GameContext.root.SendMessage("OnShareSucceed");
        Assert.True(Logged("sdk OnShareSucceed "));
        GameContext.root.SendMessage("OnPickImageFromCamera", "photo.png");
        Assert.True(Logged("sdk OnPickImageFromCamera photo.png"));

        // Builds the alert's named children first; UIAlert is added only after all of them exist.
        var alert = new GameObject("UIAlert", typeof(RectTransform));
        alert.AddComponent<PropsProxy>();
        foreach (var button in new[] { "OKButton", "CancelButton", "Btn_Close" })
        {
            Node(Node(alert.transform, button, typeof(Button)), "Label", typeof(Text));
        }
        Node(alert.transform, "Title", typeof(Text));
        Node(alert.transform, "Content", typeof(Text));
        Node(alert.transform, "AlertPanel", typeof(Image));
        Node(alert.transform, "Tog_NoRemindToggle", typeof(Toggle));
        Node(alert.transform, "Txt_TogLabel", typeof(Text));
        alert.AddComponent<UIAlert>();
        // Init failures are handled only while this flag is set. The first failure shows the
        // alert; OK hides it and logs initFNSDK, and after two more failures the content switches
        // to the longer message.
        SDKCallBack.instance.allowHandleSDKInitFailure = true;

        GameContext.root.SendMessage("FnSdkInitFailed", "no network");
        Assert.True(alert.activeSelf);
        Assert.Equal("SDK初始化失败", UIAlert.instance.contentText.text);
        UIAlert.instance.okButton.GetComponent<Button>().onClick.Invoke();

        Assert.False(alert.activeSelf);
        Assert.True(Logged("initFNSDK"));
        GameContext.root.SendMessage("FnSdkInitFailed", "no network");
        GameContext.root.SendMessage("FnSdkInitFailed", "no network");
        Assert.Equal("SDK初始化失败，建议退出重试", UIAlert.instance.contentText.text);
    }

    [Fact]
    public void CjsonEncodesAndDecodes()
    {
        var env = StartLua(StartScript);
        // Lua lists are 1-based, so list[2] is 5; the number's C# type can vary, hence
        // Convert.ToInt64.
        var results = env.DoString("local cjson = require 'cjson'; return cjson.encode({a = 'b'}), cjson.decode('{\"list\":[4,5]}').list[2]");

        Assert.Equal("{\"a\":\"b\"}", results[0]);
        Assert.Equal(5L, Convert.ToInt64(results[1]));
    }
}
