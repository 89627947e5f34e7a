using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;


public static class CacheUtil
{
    public static IEnumerator CheckUpdate(string md5Url, string cachedPath, Action<bool> callback)
    {
        callback(true);
        yield break;
    }
    public static bool Load(string path, out byte[] bytesData)
    {
        bytesData = null;
        return false;
    }
    public static bool Save(string path, byte[] bytesData)
    {
        return false;
    }
}
