using System.IO;
using UnityEngine;
using Xunit;

// Downloads: the bundles of the revision list come from the server stand-in's web API into the engine's
// cache in the run folder; the revision list's own cache (CacheUtil) counts as current only while the server's md5
// of it matches.
public class DownloadTests
{
    /// <summary>Loads a map bundle as the field does: the error, or the names of the map's parts.</summary>
    static string LoadMap(string path)
    {
        string result = null;
        AssetBundleManager.loadMapResourceStart((error, asset, scene) => result = error ?? string.Join(",", System.Linq.Enumerable.Select(((GameObject)asset).GetComponentsInChildren<Transform>(true), t => t.name)), path);
        GameStart.Until(() => result != null, 600, "map " + path);
        return result;
    }

    /// <summary>Runs test while the web API serves a copy of the shipped bundles (the folder given), which it may change.</summary>
    static void ServingACopy(System.Action<string> test)
    {
        object web = GameStart.Web;
        var shipped = (string)GameStart.Field(web, "assetFolder");
        string served = Path.Combine(Path.GetTempPath(), "h22-assets-" + System.Guid.NewGuid().ToString("N"));
        foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(served, Path.GetRelativePath(shipped, file))));
            File.Copy(file, Path.Combine(served, Path.GetRelativePath(shipped, file)));
        }
        web.GetType().GetField("assetFolder").SetValue(web, served);
        try
        {
            test(served);
        }
        finally
        {
            web.GetType().GetField("assetFolder").SetValue(web, shipped);
            Directory.Delete(served, true);
        }
    }

    [Fact]
    public void TheTitlesDownloadKeepsTheListedBundlesAndTheNextStartLoadsThemFromTheCacheUnlessNewer()
    {
        ServingACopy(served =>
        {
            GameStart.ToTitle("Fetcher");
            Assert.False(AssetBundleManager.inst.isCachedFromPath("map/field_80"));
            GameStart.Tap("SceneTitle/ResourceDownloadButton");
            GameStart.Until(() => GameObject.Find("ResourceDownload") == null, 600, "download done");
            Assert.True(AssetBundleManager.inst.isCachedFromPath("map/field_80"));
            Assert.True(AssetBundleManager.inst.isCachedFromPath("map/field_1"));

            // the server loses the meadow's bundle and gets a newer starting town
            File.Delete(Path.Combine(served, "map", "field_80.unity3d"));
            File.WriteAllText(Path.Combine(served, "map", "field_1.prefab"), "Tower Transform\n");
            File.WriteAllText(Path.Combine(served, "RevisionInfo", "RevisionInfo.csv"), "path,revision\nmap/field_1.unity3d,2\nmap/field_80.unity3d,1\n");
            GameStart.Boot(GameStart.Folder);
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            GameStart.Tap("DirectionSkipPanel/_skipButton", 3000);
            GameStart.Until(() => EngineLoop.ActiveScene == "SceneTitle", 600, "title");
            Assert.Contains("Gate", LoadMap("map/field_80"));             // from the cache
            Assert.Equal("field_1,Tower", LoadMap("map/field_1"));         // fetched again
            Assert.Equal("404 Not Found", LoadMap("map/field_2"));        // neither served nor cached
        });
    }

    [Fact]
    public void TheGamesOwnCacheKeepsTheDownloadedBundlesInTheRunFolder()
    {
        ServingACopy(served =>
        {
            GameStart.ToTitle("Hoarder");
            AvabelSetting.Instance.MyCacheSystem = true;
            GameStart.Tap("SceneTitle/ResourceDownloadButton");
            GameStart.Until(() => GameObject.Find("ResourceDownload") == null, 600, "download done");
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "assets", CommonApi.ConversionFileName("map/field_80.unity3d"))));
            Assert.Equal(1, PlayerPrefs.GetInt("map/field_80.unity3d"));
            File.Delete(Path.Combine(served, "map", "field_80.unity3d"));
            Assert.Contains("Gate", LoadMap("map/field_80"));             // from the game's cache
        });
    }

    [Fact]
    public void APathThatIsNoAssetIsAnswered404AndTheWebApiKeepsAnswering()
    {
        var web = GameStart.Web;
        string root = "http://127.0.0.1:" + (GameStart.Port + 1);
        using (var http = new System.Net.Http.HttpClient())
        {
            Assert.Equal(System.Net.HttpStatusCode.NotFound, http.GetAsync(root + "/help/5").Result.StatusCode);
            Assert.True(http.GetAsync(root + "/ignition/reviewinformation").Result.IsSuccessStatusCode);
        }
    }

    static bool UpdateRequired(string md5Url, string cachedPath)
    {
        bool required = false;
        var task = CacheUtil.CheckUpdate(md5Url, cachedPath, r => required = r);
        while (task.MoveNext()) { }
        return required;
    }

    [Fact]
    public void CachedFileIsCurrentOnlyWhileTheServersMd5MatchesIt()
    {
        string folder = Path.Combine(Path.GetTempPath(), "h22-cache-" + System.Guid.NewGuid().ToString("N"));
        string cached = Path.Combine(folder, "sub", "RevisionInfo.zip.cache"), md5 = Path.Combine(folder, "RevisionInfo.zip.md5");
        Assert.False(CacheUtil.Load(cached, out _));
        Assert.True(CacheUtil.Save(cached, new byte[] { 1, 2, 3 }));
        Assert.True(CacheUtil.Load(cached, out var bytes));
        Assert.Equal(new byte[] { 1, 2, 3 }, bytes);
        Assert.True(UpdateRequired("file://" + md5, cached)); // no md5 on the server
        File.WriteAllText(md5, "5289df737df57326fcdd22597afb1fac\n");
        Assert.False(UpdateRequired("file://" + md5, cached));
        File.WriteAllText(md5, "00000000000000000000000000000000");
        Assert.True(UpdateRequired("file://" + md5, cached)); // a newer list
        Directory.Delete(folder, true);
    }
}
