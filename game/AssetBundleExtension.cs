/*
 * Picks one asset from a loaded AssetBundle and loads it, in one of two ways: by trying every
 * asset as type T, or by taking the first asset name that ends in "prefab" or "spriteatlas". The
 * name-based pick runs either synchronously or as a coroutine that hands its result to a callback.
 * Both synchronous helpers return null when nothing matches.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class AssetBundleExtension
{
    /// <summary>
    /// AssetBundleから型Tとして読み込める最初のAssetを取得する
    /// 検索はAssetBundleからすべてのアセットを取り出し総当たりするため、低速
    /// </summary>
    public static T GetMainAsset<T>(this AssetBundle assetBundle) where T : Object
    {
        // Stays null when the bundle lists no names or no asset loads as T, and that null is what
        // is returned.
        T targetAsset = null;
        var assetNames = assetBundle.GetAllAssetNames();
        foreach (var assetName in assetNames)
        {
            if (assetName == null)
                continue;
            // Each pass loads that asset from the bundle, and the first non-null result ends the
            // loop, so the order of GetAllAssetNames decides which asset wins.
            targetAsset = assetBundle.LoadAsset<T>(assetName);
            if (targetAsset != null)
                break;
        }
        return targetAsset;
    }
    public static UnityEngine.Object GetMainAsset(this AssetBundle assetBundle)
    {
        var assetNames = assetBundle.GetAllAssetNames();

        var mainName = Array.Find(assetNames, item => item.EndsWith("prefab") || item.EndsWith("spriteatlas"));

        if (string.IsNullOrEmpty(mainName))
        {
            return null;
        }

        return assetBundle.LoadAsset(mainName);
    }
    public static IEnumerator GetMainAssetAsync(this AssetBundle assetBundle, string assetName, Action<Object> dest)
    {
        var assetNames = assetBundle.GetAllAssetNames();

        var targetName = Array.Find(assetNames, item => item.EndsWith("prefab") || item.EndsWith("spriteatlas"));

        if (string.IsNullOrEmpty(targetName))
        {
            dest?.Invoke(null);
            yield break;
        }

        // This only runs when the enumerator is driven as a coroutine, and dest is called only
        // after this load finishes.
        var request = assetBundle.LoadAssetAsync(targetName, typeof(Object));
        request.priority = 0;
        yield return request;

        // Falls back to the bundle's mainAsset when the asynchronous load produced no asset, so
        // dest can still get a non-null value here.
        if (!request.asset)
        {
            dest?.Invoke(assetBundle.mainAsset);
            yield break;
        }

        dest?.Invoke(request.asset);
    }
}
