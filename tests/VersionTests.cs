/*
 * Checks version handling: parsing a version JSON into numeric codes and per-version lookups,
 * rejecting malformed codes, detecting a changed cached version mark, and loading the same JSON
 * from Resources. Versions are written as three underscore-separated numbers, and the resource
 * version carries a colon suffix read as codeMode.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

public class VersionTests : EngineTest
{
    /// <summary>
    /// resVersion 1_20_7:7 yields resCode 7 and codeMode 7. notice has entries for 1_10_0 and
    /// 1_30_0 but none for 1_20_3, yet the lookup returns old, while url has an exact match.
    /// </summary>
    const string Json = @"{""platform"":""android"",""appVersion"":""1_20_3"",""resVersion"":""1_20_7:7"",""resListNum"":4,
        ""forceUpdateVersion"":""1_10_0"",""appInfos"":{""notice"":{""1_10_0"":""old"",""1_30_0"":""new""}},
        ""gameApps"":{""url"":{""1_20_3"":""exact""}}}";

    [Fact]
    public void ParseReadsCodesAndPicksValuesByVersion()
    {
        var parser = VersionParser.Parse(Encoding.UTF8.GetBytes(Json));

        Assert.Equal("android", parser.platform);
        Assert.Equal(1, parser.appVersion.major);
        Assert.Equal(2, parser.appVersion.versionCode);
        Assert.Equal(3, parser.appVersion.resCode);
        Assert.Equal(7, parser.resVersion.codeMode);
        Assert.Equal(4, parser.resListNum);
        Assert.Equal("old", parser.GetAppInfoValueByVersion("notice", "1_20_3"));
        Assert.Equal("exact", parser.GetGameAppValue("url", "1_20_3"));
        // A code parsed without a suffix prints with :10 appended, so 10 is the mode it receives.
        Assert.Equal("1_20_3:10", VersionCode.Create(parser.appVersion.ToString()).ToString());

        var list = VersionParser.ParseVersionList(Encoding.UTF8.GetBytes("[" + Json + "]"));
        Assert.Equal(2, list["android"].appVersion.versionCode);
    }

    [Fact]
    public void MalformedCodeThrows()
    {
        // Two parts give a plain Exception and non-numeric parts a FormatException; Parse, here
        // given the string form, lets the plain Exception through for a bad appVersion.
        Assert.Throws<Exception>(() => VersionCode.Create("1_20"));
        Assert.Throws<FormatException>(() => VersionCode.Create("a_b_c"));
        Assert.Throws<Exception>(() => VersionParser.Parse(Json.Replace("1_20_3", "1_20")));
    }

    [Fact]
    public void CheckNewVerUpdateOnlyWhenTheMarkDiffers()
    {
        ApplicationConfig.appVersion = VersionCode.Create("1_20_3");
        Directory.CreateDirectory(ApplicationConfig.cacheVersionPath);
        string mark = ApplicationConfig.cacheVersionPath + "/ver_mark.txt";
        File.WriteAllText(mark, ApplicationConfig.appVersion.ToString());

        // A mark equal to the current app version means no update. A different mark reports one,
        // and the repeat call returns false, so the check rewrites the mark.
        Assert.False(GameContext.CheckNewVerUpdate());

        File.WriteAllText(mark, "1_10_3");
        Assert.True(GameContext.CheckNewVerUpdate());
        Assert.False(GameContext.CheckNewVerUpdate());
    }

    [Fact]
    public void VersionParserLoadsAVersionFileFromResources()
    {
        Directory.CreateDirectory(dataDir + "/Resources");
        File.WriteAllText(dataDir + "/Resources/version.txt", Json);
        // The name is given without extension and read from the Resources folder under the test
        // data directory.
        VersionParser parser = VersionParser.LoadResources("version");
        Assert.Equal("android", parser.platform);
        Assert.Equal(7, parser.resVersion.resCode);
    }
}
