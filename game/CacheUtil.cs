/*
 * Decides whether a cached file is stale by comparing its MD5 with a hex digest downloaded from a
 * URL, and reads or writes the cached bytes on disk.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;


public static class CacheUtil
{
    /// <summary>Update required unless the md5 (hex) that md5Url holds is the cached file's.</summary>
    public static IEnumerator CheckUpdate(string md5Url, string cachedPath, Action<bool> callback)
    {
        using (WWW www = new WWW(md5Url))
        {
            yield return www;
            byte[] cached;
            // Passes true (update needed) on a download error, a missing cache file or a digest
            // mismatch. The hex built here is uppercase, so OrdinalIgnoreCase lets a lowercase
            // remote digest, such as GetMd5Sum output, match.
            callback(www.error != null || !Load(cachedPath, out cached)
                || !string.Equals(www.text.Trim(), BitConverter.ToString(System.Security.Cryptography.MD5.HashData(cached)).Replace("-", ""), StringComparison.OrdinalIgnoreCase));
        }
    }
    public static bool Load(string path, out byte[] bytesData)
    {
        // A missing file yields null and false rather than an exception.
        bytesData = System.IO.File.Exists(path) ? System.IO.File.ReadAllBytes(path) : null;
        return bytesData != null;
    }
    public static bool Save(string path, byte[] bytesData)
    {
        try
        {
            // Creates any missing parent folders first; only IOException becomes false, and other
            // exceptions reach the caller.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            System.IO.File.WriteAllBytes(path, bytesData);
            return true;
        }
        catch (System.IO.IOException)
        {
            return false;
        }
    }
}
