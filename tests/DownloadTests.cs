using System.IO;
using Xunit;

// Job 35 (downloads), so far: the revision list's cache (CacheUtil) is kept and counts as current only while the
// server's md5 of it matches.
public class DownloadTests
{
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
