/*
 * The in-app update of the Android build: it downloads the new package to a temporary file,
 * reporting the progress (0..1) as it goes, so the platform installer can take it; the temporary
 * file is removed on the next start.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class InstallApk : MonoBehaviour
{
    static string TemporaryPath
    {
        get { return Path.Combine(Application.persistentDataPath, "update.apk"); }
    }

    public static void clearTemporaryFile()
    {
        if (File.Exists(TemporaryPath))
        {
            File.Delete(TemporaryPath);
        }
    }

    /// <summary>Downloads the package at url; each step yields the progress as a float.</summary>
    public IEnumerator startVersionUp(string url)
    {
        UnityWebRequest req = UnityWebRequest.Get(url);
        UnityWebRequestAsyncOperation op = req.SendWebRequest();
        while (!op.isDone)
        {
            yield return req.downloadProgress;
        }
        if (string.IsNullOrEmpty(req.error))
        {
            File.WriteAllBytes(TemporaryPath, req.downloadHandler.data);
        }
        yield return 1f;
    }
}
