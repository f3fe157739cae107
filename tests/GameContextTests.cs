/*
 * Checks that GameContext ignores a second registration of the same resize callback and logs
 * "duplicate". A screen change must run the callback once, and ScreenSize must scale the screen to
 * cover the 1280x720 design.
 */
using UnityEngine;
using Xunit;

public class GameContextTests : EngineTest
{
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
        // 1000x1000 is scaled by 1.28 to reach the design width. 2000x500 is scaled by 1.44 to
        // reach the design height, the larger factor in each case.
        Assert.Equal(new Vector2(2880, 720), GameContext.ScreenSize());
    }
}
