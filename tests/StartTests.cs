using System.Threading;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void ProgramBootsGameMainTicksAndQuits()
    {
        typeof(SDK).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Screen.width = 1024;
        Screen.height = 768;
        var quitter = new Thread(() =>
        {
            while (Time.frameCount < 5)
            {
                Thread.Sleep(10);
            }
            Application.Quit();
        });
        quitter.Start();

        Assert.Equal(0, Program.Main(new[] { dataDir }));

        Assert.Equal("GameRoot", GameContext.root.name);
        Assert.NotNull(GameContext.root.GetComponent<GameMain>());
        Assert.Equal(1024, GameContext.width);
        Assert.True(Logged("setAndroidCallbackUnityObjectName(GameRoot)"));
    }

    [Fact]
    public void ScreenResizeCallbackRunsOnceAndScreenSizeFitsTheDesign()
    {
        Screen.width = 1280;
        Screen.height = 720;
        new GameObject("GameRoot").AddComponent<GameMain>();
        Frames(1);
        int calls = 0;
        GameContext.OnScreenResize callback = () => calls++;
        GameContext.AddCallback(callback);
        GameContext.AddCallback(callback);
        Assert.True(Logged("duplicate"));

        Screen.width = 1000;
        Screen.height = 1000;
        Frames(2);

        Assert.Equal(1, calls);
        Assert.Equal(new Vector2(1280, 1280), GameContext.ScreenSize());
        Screen.width = 2000;
        Screen.height = 500;
        Frames(1);
        Assert.Equal(new Vector2(2880, 720), GameContext.ScreenSize());
    }
}
