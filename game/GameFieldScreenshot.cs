/*
 * A screenshot of the field: at the end of the frame the screen is read and saved as a PNG under
 * the persistent data folder ("Screenshot/yyyyMMdd_HHmmss.png"); dst gets whether it worked and
 * the file's name (or the error).
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class GameFieldScreenshot
{
    public Coroutine StartScreenshot(Action<bool, string> dst)
    {
        return CommonUtilBase.StartCoroutine(ScreenshotTask(dst));
    }

    IEnumerator ScreenshotTask(Action<bool, string> dst)
    {
        yield return new WaitForEndOfFrame();
        bool ok = false;
        string text;
        try
        {
            Texture2D tex = new Texture2D(Mathf.Max(1, Screen.width), Mathf.Max(1, Screen.height), TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
            tex.Apply();
            string dir = Path.Combine(Application.persistentDataPath, "Screenshot");
            Directory.CreateDirectory(dir);
            string name = DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
            File.WriteAllBytes(Path.Combine(dir, name), tex.EncodeToPNG());
            UnityEngine.Object.Destroy(tex);
            text = name;
            ok = true;
        }
        catch (Exception e)
        {
            text = e.Message;
        }
        dst(ok, text);
    }
}
