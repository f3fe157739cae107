/*
 * Checks that bundles load together with the dependencies their manifest lists, that references
 * are counted so a bundle unloads only at its last release unless it is common, and that a loaded
 * asset stays readable after a load task releases the engine bundle. Bundles are built by the
 * Bundle helper from name=text entries. Coroutines are driven by polling Until on a flag or a
 * result.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class AssetBundleManagerTests : BundleTest
{
    /// <summary>
    /// Runs a coroutine to its end and then raises done[0], giving Until something to poll while
    /// Initialize only yields.
    /// </summary>
    IEnumerator Wait(IEnumerator routine, bool[] done)
    {
        yield return routine;
        done[0] = true;
    }

    [Fact]
    public void InitializeLoadsTheManifestAndDependenciesLoadWithTheirBundle()
    {
        // The manifest entry names ui/dep.ab as the dependency of ui/main.ab.
        Bundle("StreamingAssets", "AssetBundleManifest.txt=ui/main.ab: ui/dep.ab");
        Bundle("ui/main.ab", "main.txt=main");
        Bundle("ui/dep.ab", "dep.txt=dep");
        var done = new bool[1];
        try
        {
            LoaderManager.Instance.StartCoroutine(Wait(LoaderManager.Instance.Initialize(), done));
            Until(() => done[0]);
            Assert.Equal(new[] { "ui/dep.ab" }, AssetBundleManager.AssetBundleManifestObject.GetAllDependencies("ui/main.ab"));
            LoadedAssetBundle got = null;
            // Loading main also loads dep, which is read below though it is never asked for.
            LoaderManager.Instance.Load("ui/main.ab", (ab, args) => got = ab);
            Until(() => got != null);
            Assert.Equal("dep", AssetBundleManager.GetLoadedAssetBundle("ui/dep.ab").LoadAsset<TextAsset>("dep").text);
            AssetBundleManager.ReferenceAssetBundle("ui/main.ab");
            // One reference and one unload release main, and with it dep, which then no longer
            // shows as loading.
            AssetBundleManager.UnloadAssetBundle("ui/main.ab");
            Assert.Null(AssetBundleManager.GetLoadingAssetBundle("ui/dep.ab"));
        }
        finally
        {
            // The manifest is static, so it is cleared even when an assert fails, keeping it out
            // of later tests.
            AssetBundleManager.AssetBundleManifestObject = null;
        }
    }

    [Fact]
    public void CommonBundlesStayLoadedAndOthersUnloadAtTheirLastReference()
    {
        ResUrl.SetCommonAssetBundles();
        string common = Bundle(ResUrl.ShaderPath, "shader.txt");
        string plain = Bundle("ui/plain.ab", "plain.txt");
        AssetBundleManager.LoadAssetAsync(common, "shader", typeof(TextAsset), null, false);
        AssetBundleManager.LoadAssetAsync(plain, "plain", typeof(TextAsset), null, false);
        Until(() => AssetBundleManager.GetLoadedAssetBundle(plain) != null && AssetBundleManager.GetLoadedAssetBundle(common) != null);
        AssetBundle plainBundle = AssetBundleManager.GetLoadedAssetBundle(plain).assetBundle;
        // Two references take two unloads: after the first, plain keeps its engine bundle; after
        // the second, its entry is gone and the engine bundle is destroyed, which == null detects
        // through Unity's object comparison.
        AssetBundleManager.ReferenceAssetBundle(plain);
        AssetBundleManager.ReferenceAssetBundle(plain);
        AssetBundleManager.UnloadAssetBundle(plain);
        Assert.NotNull(AssetBundleManager.GetLoadedAssetBundle(plain).assetBundle);
        AssetBundleManager.UnloadAssetBundle(plain);
        AssetBundleManager.UnloadAssetBundle(common);
        Assert.Null(AssetBundleManager.GetLoadedAssetBundle(plain));
        Assert.True(plainBundle == null);
        // The shader bundle, marked common by SetCommonAssetBundles, keeps its engine bundle after
        // an unload.
        Assert.NotNull(AssetBundleManager.GetLoadedAssetBundle(common).assetBundle);
    }

    [Fact]
    public void ATaskUnloadsItsBundlesWhenItEnds()
    {
        string url = Bundle("ui/task.ab", "task.txt=kept");
        AssetBundle loaded = null;
        LoaderManager.Instance.Load(url, (ab, args) => loaded = ab.assetBundle);
        Until(() => loaded != null);
        Assert.Contains(loaded, AssetBundle.GetAllLoadedAssetBundles());
        // Within three frames the load task ends and unloads the engine bundle, yet the entry
        // still hands out the asset it loaded.
        Frames(3);
        Assert.DoesNotContain(loaded, AssetBundle.GetAllLoadedAssetBundles());
        Assert.Equal("kept", AssetBundleManager.GetLoadedAssetBundle(url).GetAsset<TextAsset>().text);
    }
}
