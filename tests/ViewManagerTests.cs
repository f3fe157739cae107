/*
 * Tests the UI loading managers against bundles that Bundle builds: views through ViewManager,
 * shared and always-cached textures in TextureManager, and components that show a loaded sprite or
 * texture. Loads finish in later frames, so each test advances with Frames or Until before
 * asserting on callbacks. Reference counts and cache lookups are read to check that a bundle or
 * texture stays alive only while something uses it, unless marked to be kept.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ViewManagerTests : BundleTest
{
    /// <summary>
    /// Empty component given as the controller type; the loaded view is expected to carry it and
    /// take its name.
    /// </summary>
    class PanelView : MonoBehaviour
    {
    }

    [Fact]
    public void ViewLoadsReusesItsBundleAndDisposes()
    {
        string url = Bundle("ui/ui/panel.ab", "panel.prefab");
        GameObject first = null, second = null;
        ViewLoadItem item = ViewManager.Instance.Load(url, go => first = go);
        // Setting the controller after Load returns works because the view is only created in a
        // later frame.
        item.uiController = typeof(PanelView);
        Until(() => first != null);
        Assert.Equal("PanelView", first.name);
        Assert.NotNull(first.GetComponent<PanelView>());
        // Loading an already loaded url returns no item but calls back at once with a new
        // instance, raising the bundle's reference count to 2.
        Assert.Null(ViewManager.Instance.Load(url, go => second = go));
        Assert.NotNull(second);
        Assert.NotSame(first, second);
        Assert.Equal(2, AssetBundleManager.GetLoadingAssetBundle(url).referencedCount);
        // Disposing destroys that instance by the next frame and drops one bundle reference.
        item.Dispose();
        Frames(1);
        Assert.True(first == null);
        Assert.Equal(1, AssetBundleManager.GetLoadingAssetBundle(url).referencedCount);
    }

    [Fact]
    public void ACachedViewLeavesTheViewInFlightTracked()
    {
        string cached = Bundle("ui/ui/cached.ab", "cached.prefab");
        string slow = Bundle("ui/ui/slow.ab", "slow.prefab");
        GameObject cachedView = null, slowView = null;
        ViewManager.Instance.Load(cached, go => cachedView = go);
        Until(() => cachedView != null);
        ViewLoadItem item = ViewManager.Instance.Load(slow, go => slowView = go);
        // The cached load returns null without disturbing the slow view's entry, which is removed
        // only when its own load finishes.
        Assert.Null(ViewManager.Instance.Load(cached, go => { }));
        Assert.Same(item, ViewManager.Instance.GetLoadingItem(slow));
        Until(() => slowView != null);
        Assert.Null(ViewManager.Instance.GetLoadingItem(slow));
    }

    [Fact]
    public void TexturesAreSharedReleasedWhenUnusedOrAlwaysKept()
    {
        string url = Bundle("ui/tex/shared.ab", "shared.png");
        string kept = Bundle("ui/tex/keep.ab", "keep.png");
        TextureManager textures = TextureManager.Instance;
        // The always-cache path is given without the .ab suffix.
        textures.SetAlwaysCache("ui/tex/keep");
        Texture first = null, second = null, third = null;
        var info = textures.LoadTexture(url, (tex, sp) => first = tex);
        var keptInfo = textures.LoadTexture(kept, (tex, sp) => third = tex);
        Until(() => first != null && third != null);
        var shared = textures.LoadTexture(url, (tex, sp) => second = tex);
        Assert.Same(first, second);
        // The second load still holds the shared texture, so the first release keeps it cached,
        // and it is dropped only after both are disposed. The always-cached texture survives with
        // no user.
        info.Dispose();
        keptInfo.Dispose();
        textures.ReleaseUnUsedTextures();
        Assert.NotNull(textures.GetTextureCache(url));
        shared.Dispose();
        textures.ReleaseUnUsedTextures();
        Assert.Null(textures.GetTextureCache(url));
        Assert.Same(third, textures.GetTextureCache(kept).mainTexture);
    }

    [Fact]
    public void ATextureThatFailedToLoadLoadsWhenAskedAgain()
    {
        string url = "ui/tex/late.ab";
        bool failed = false;
        Texture got = null;
        // No bundle exists yet, so the callback gets null; building it and asking again must load
        // it, so the failure is not remembered.
        TextureManager.Instance.LoadTexture(url, (tex, sp) => failed = tex == null);
        Until(() => failed);
        Bundle(url, "late.png");
        TextureManager.Instance.LoadTexture(url, (tex, sp) => got = tex);
        Until(() => got != null);
    }

    [Fact]
    public void ComponentsShowTheLoadedSpriteOrTexture()
    {
        string pic = Bundle("ui/tex/pic.ab", "pic.png");
        Bundle("ui/atlas.ab", "a.png", "b.png");
        var image = new GameObject("image").AddComponent<Image>();
        image.gameObject.AddComponent<GUIDynamicImage>().Load(pic);
        var quad = new GameObject("quad").AddComponent<MeshRenderer>();
        quad.sharedMaterial = new Material(Shader.Find("Standard"));
        var setter = quad.gameObject.AddComponent<ShaderTextureSetter>();
        var icon = new GameObject("icon").AddComponent<Image>();
        var atlas = icon.gameObject.AddComponent<GUIAltasIcon>();
        atlas.assetbundleUrl = "ui/atlas.ab";
        Frames(1);
        setter.SetMainTex(pic);
        atlas.SetIcon("b");
        Until(() => image.sprite != null && quad.sharedMaterial.mainTexture != null && icon.sprite != null);
        Assert.True(image.enabled);
        // The dynamic image and the material setter load the same url and end up with the same
        // texture.
        Assert.Same(image.sprite.texture, quad.sharedMaterial.mainTexture);
        Assert.Equal("b", icon.sprite.name);
        // An empty icon name hides the icon's object instead of showing a sprite.
        atlas.SetIcon("");
        Assert.False(icon.gameObject.activeSelf);
    }

    [Fact]
    public void AtlasIconsAndCommonBundlesOutliveTheTaskThatLoadedThem()
    {
        // Marking the common bundles keeps the common atlas loaded after its load task ends, so
        // its sprite can still be read at the end.
        ResUrl.SetCommonAssetBundles();
        string common = Bundle("ui/uiatlas/common_atlas.ab", "c.png");
        string url = Bundle("ui/icons.ab", "a.png", "b.png");
        var first = new GameObject("first").AddComponent<Image>();
        var second = new GameObject("second").AddComponent<Image>();
        first.gameObject.AddComponent<GUIAltasIcon>().assetbundleUrl = url;
        second.gameObject.AddComponent<GUIAltasIcon>().assetbundleUrl = url;
        bool loaded = false;
        LoaderManager.Instance.Load(common, (ab, args) => loaded = true);
        first.GetComponent<GUIAltasIcon>().SetIcon("a");
        Until(() => loaded && first.sprite != null);
        // Frames pass after the first icon loads, yet the next SetIcon calls resolve without
        // waiting, so the atlas bundle stays loaded for both components.
        Frames(3);
        first.GetComponent<GUIAltasIcon>().SetIcon("b");
        second.GetComponent<GUIAltasIcon>().SetIcon("a");
        Assert.Equal("b", first.sprite.name);
        Assert.Equal("a", second.sprite.name);
        Assert.NotNull(AssetBundleManager.GetLoadedAssetBundle(common).LoadAsset<Sprite>("c"));
    }
}
