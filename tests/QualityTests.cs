/*
 * Checks how a resolution is chosen from the screen size, dpi and a scale, and how QualityManager
 * starts at the stored level. Each quality change is expected to save its level under
 * QUALITY_SETTINGS, set the engine's quality level and resize the screen. The test restores the
 * screen dpi and resolution at its end.
 */
using UnityEngine;
using Xunit;

public class QualityTests : EngineTest
{
    [Fact]
    public void ResolutionRules()
    {
        Resolution wide = new Resolution(1280, 720), normal = new Resolution(960, 720);
        Assert.Equal("2400x1080", Resolution.MatchDpi(new Resolution(2400, 1080), 100f, 250).ToString());
        // A 4:3 screen of 2048x1536 gets the 960x720 candidate rather than the wide one.
        Assert.Equal("960x720", Resolution.FindGood(wide, normal, new Resolution(2048, 1536), 0.1f, 0f, 0).ToString());
        // 2160x972 is the 2400x1080 screen scaled by 0.9.
        Assert.Equal("2160x972", Resolution.FindGood(wide, normal, new Resolution(2400, 1080), 0.9f, 400f, 200).ToString());
        Assert.Equal("2400x1080", Resolution.FindGood(wide, normal, new Resolution(2400, 1080), 0.1f, 96f, 200).ToString());
    }

    [Fact]
    public void QualityStartsAtStoredLevelAndAppliesResolution()
    {
        Screen.SetResolution(2400, 1080, true);
        Screen.dpi = 500f;
        QualityManager quality = QualityManager.Instance;
        Assert.Equal(QualityLevel.Medium, quality.CurrentQuality);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        // At dpi 500, Medium turns 2400x1080 into 1600x720, two thirds of each side, while Low
        // below gives 1200x540, half of each side.
        Assert.Equal("1600x720", Screen.width + "x" + Screen.height);

        quality.CurrentQuality = QualityLevel.Low;
        Assert.Equal((int)QualityLevel.Low, PlayerPrefs.GetInt("QUALITY_SETTINGS"));
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal("1200x540", Screen.width + "x" + Screen.height);

        quality.CurrentQuality = QualityLevel.High;
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal("1600x720", Screen.width + "x" + Screen.height);
        // The static screen state is put back so later tests start from 96 dpi and 1280x720.
        Screen.dpi = 96f;
        Screen.SetResolution(1280, 720, false);
    }
}
