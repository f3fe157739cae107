/*
 * Runs LoaderManager against asset bundles written by the Bundle helper, polling frames with Until
 * until callbacks arrive. It covers single, named-asset and list loads, the priority queue with at
 * most five loads running, failing tasks, progress, a missing bundle, reuse of pooled tasks,
 * back-to-back loads of one bundle and scene loads. Load hands back its task at once, so fields
 * such as sceneName or OnAssetLoadProgress are set on it before any frame runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

public class LoaderManagerTests : BundleTest
{
    [Fact]
    public void LoadsABundleANamedAssetAndAList()
    {
        // An entry written as "name=text" comes back as a TextAsset with that text; the pics
        // bundle also holds a sprite whose texture is 4 wide.
        string one = Bundle("ui/one.ab", "one.txt=hello");
        string pics = Bundle("ui/pics.ab", "a.txt=x", "pic.png");
        string two = Bundle("ui/two.ab", "two.txt=world");
        var got = new List<string>();
        // The last argument of Load is passed back unchanged as args to the callback.
        LoaderManager.Instance.Load(one, (ab, args) => got.Add(args + ":" + ab.GetAsset<TextAsset>().text), "one");
        LoaderManager.Instance.Load(pics, "pic", typeof(Sprite), (ab, args) => got.Add(args + ":" + ab.GetAsset<Sprite>().texture.width), "pic");
        // A list load runs the item callback once per bundle and the done callback once; here the
        // done callback's bundle name equals the first URL.
        LoaderManager.Instance.Load(new List<string> { one, two },
            (ab, args) => got.Add(args + " done:" + ab.name),
            (ab, args) => got.Add(args + " item:" + ab.GetAsset<TextAsset>().text), "list");
        Until(() => got.Count == 5);
        // Loads finish in no fixed order, so the lines are sorted ordinally before the comparison.
        got.Sort(string.CompareOrdinal);
        Assert.Equal(new[] { "list done:" + one, "list item:hello", "list item:world", "one:hello", "pic:4" }, got);
    }

    [Fact]
    public void LowerPriorityStartsFirstAndAtMostFiveRun()
    {
        var names = new List<string>();
        for (int i = 0; i < 7; i++)
        {
            names.Add(Bundle("ui/q" + i + ".ab", "q" + i + ".txt"));
        }
        int done = 0;
        for (int i = 0; i < 7; i++)
        {
            // q0 to q4 get priority 5, q5 and q6 get 0. After one frame the two priority-0 loads
            // and q0 to q2 are running: lower values start first and the limit of five leaves q3
            // and q4 waiting until a slot frees.
            LoaderManager.Instance.Load(names[i], (ab, args) => done++, null, i < 5 ? 5 : 0);
        }
        Frames(1);
        var started = names.FindAll(n => AssetBundleManager.GetLoadingAssetBundle(n) != null);
        Assert.Equal(new[] { names[0], names[1], names[2], names[5], names[6] }, started);
        Until(() => done == 7);
    }

    [Fact]
    public void TasksThatFailFreeTheirLoaders()
    {
        for (int i = 0; i < 5; i++)
        {
            // Five null-URL tasks take all five slots; the later load can only finish if each
            // failed task releases its loader.
            LoaderManager.Instance.Load((string)null, (ab, args) => { });
        }
        bool done = false;
        LoaderManager.Instance.Load(Bundle("ui/after.ab", "after.txt"), (ab, args) => done = true);
        Until(() => done);
    }

    [Fact]
    public void ProgressRisesToOne()
    {
        var urls = new List<string> { Bundle("ui/progress.ab", "progress.txt"), Bundle("ui/progress2.ab", "progress2.txt"), Bundle("ui/progress3.ab", "progress3.txt") };
        var seen = new List<float>();
        bool done = false;
        var task = LoaderManager.Instance.Load(urls, (ab, args) => done = true, null, null);
        // Hooked after Load returns and still sees the starting 0; the ordered comparison below
        // proves the values never fall.
        task.OnAssetLoadProgress = p => seen.Add(p);
        Until(() => done);
        Assert.Equal(0f, seen[0]);
        Assert.Equal(1f, seen[seen.Count - 1]);
        Assert.Equal(seen.OrderBy(p => p), seen);
    }

    [Fact]
    public void MissingBundleEndsWithAnErrorAndTheCallback()
    {
        bool called = false;
        LoadedAssetBundle got = null;
        // No bundle exists at this path: the callback still runs, with a null bundle, and the
        // manager keeps an error text for the URL.
        LoaderManager.Instance.Load("ui/missing.ab", (ab, args) => { called = true; got = ab; });
        Until(() => called);
        Assert.Null(got);
        string error;
        Assert.Null(AssetBundleManager.GetLoadedAssetBundle("ui/missing.ab", out error));
        Assert.Contains("not a valid asset bundle", error);
    }

    [Fact]
    public void PooledTasksStartCleanAndKeepTheirOrder()
    {
        string url = Bundle("ui/pool.ab", "pool.txt");
        var first = LoaderManager.Instance.Load(url, "pool", typeof(TextAsset), (ab, args) => { }, "x");
        int pooled = PoolManager<LoadTaskItem>.GetSize();
        // Waits until the finished task has gone back to the pool, so the next Load receives that
        // same object.
        Until(() => PoolManager<LoadTaskItem>.GetSize() > pooled);
        int id = first.loadID;
        var second = LoaderManager.Instance.Load(url, (ab, args) => { });
        Assert.Same(first, second);
        // The reused task keeps only the new URL, and its asset name and args from the first load
        // are cleared, while loadID grows with every Load.
        Assert.Equal(new[] { url }, second.urls);
        Assert.Null(second.assetName);
        Assert.Null(second.args);
        Assert.True(LoaderManager.Instance.Load(url, (ab, args) => { }).loadID > id);
    }

    [Fact]
    public void ALoadRightAfterAnotherOfTheSameBundleGetsTheAsset()
    {
        string url = Bundle("ui/again.ab", "again.txt=again");
        // A direct AssetBundleManager load of the same bundle is already under way, and the second
        // LoaderManager load is issued inside the first one's callback; both still get the text.
        AssetBundleManager.LoadAssetAsync(url, "again", typeof(TextAsset), null, false);
        var texts = new List<string>();
        LoaderManager.Instance.Load(url, (ab, args) =>
        {
            texts.Add(ab.GetAsset<TextAsset>().text);
            LoaderManager.Instance.Load(url, (ab2, args2) => texts.Add(ab2.GetAsset<TextAsset>().text));
        });
        Until(() => texts.Count == 2);
        Assert.Equal(new[] { "again", "again" }, texts);
    }

    [Fact]
    public void SceneTasksLoadTheirLevelSingleOrAdditive()
    {
        string town = Bundle("ui/scenes/town.ab", "town.unity");
        string cave = Bundle("ui/scenes/cave.ab", "cave.unity");
        var seen = new List<string>();
        UnityAction<Scene, LoadSceneMode> onLoaded = (scene, mode) => seen.Add(scene.name + ":" + mode);
        SceneManager.sceneLoaded += onLoaded;
        try
        {
            // Town loads as a single scene and cave as additive: both sceneLoaded events come
            // before both done callbacks, and the active scene stays town.
            LoaderManager.Instance.Load(town, (ab, args) => seen.Add("town done")).sceneName = town;
            var task = LoaderManager.Instance.Load(cave, (ab, args) => seen.Add("cave done"));
            task.sceneName = cave;
            task.additive = true;
            Until(() => seen.Count == 4);
            // Three more frames make sure no extra events and no unfinished-load warning follow.
            Frames(3);
            Assert.Equal(new[] { "town:Single", "cave:Additive", "town done", "cave done" }, seen);
            Assert.Equal("town", SceneManager.GetActiveScene().name);
            Assert.False(Logged("有资源加载未完成"));
        }
        finally
        {
            // Removed in finally so the handler never outlives this test.
            SceneManager.sceneLoaded -= onLoaded;
        }
    }
}
