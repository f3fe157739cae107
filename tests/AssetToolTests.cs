/*
 * Checks two asset tools by stepping frames. LoadAssetBundle instantiates a prefab from a
 * streaming-assets bundle each time its url changes. AssetList writes its two TextAssets as .bytes
 * files under the cache root, named after each asset.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class AssetToolTests : BundleTest
{
    [Fact]
    public void LoadAssetBundleLoadsTheEffectWhenItsUrlChanges()
    {
        // The bundles are written under Android/sfx, but the urls below are only the bare names,
        // so the tool has to build that path itself.
        Bundle("Android/sfx/fire.ab", "fire.prefab");
        Bundle("Android/sfx/ice.ab", "ice.prefab");
        var tool = new GameObject("tool").AddComponent<LoadAssetBundle>();
        Frames(2);
        tool.url = "fire";
        Frames(2);
        tool.url = "ice";
        Frames(1);
        // The fire clone is still found after the switch to ice, so changing url adds a new
        // instance and leaves the earlier one in the scene.
        Assert.NotNull(GameObject.Find("fire(Clone)"));
        Assert.NotNull(GameObject.Find("ice(Clone)"));
    }

    [Fact]
    public void AssetListWritesItsTextAssetsIntoTheCache()
    {
        var list = new GameObject("list").AddComponent<AssetList>();
        list.bytes1 = new TextAsset("one") { name = "first" };
        list.bytes2 = new TextAsset("two") { name = "second" };
        Frames(1);
        Assert.Equal("one", File.ReadAllText(ApplicationConfig.cacheRootPath + "/first.bytes"));
        Assert.Equal("two", File.ReadAllText(ApplicationConfig.cacheRootPath + "/second.bytes"));
    }
}
