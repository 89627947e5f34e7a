/*
 * Static helpers shared by the whole client (base of CommonUtil and CommonApi).
 * StartCoroutine runs a routine on one persistent host object, so a routine outlives the window
 * that started it. The connecting dialog is shown and removed here. The rest are small tools:
 * activating object trees, renderers and animations, ground probes by ray, input direction
 * relative to the camera, text cleaning, number parsing, time conversion, locale codes, MD5 and
 * the asset bundle pass-through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class CommonUtilBase : CommonApiBase
{
    /// <summary>Unique parameters of one weapon item, gathered from its info packets.</summary>
    public class WeaponUniqueInfos
    {
        public long uid;
        public string name = string.Empty;
        public string nameWithType = string.Empty;
        public string param = string.Empty;
        public ElementType elementType;
        public string ElementIconPath = string.Empty;
        /// <summary>Character the item's equipment level is released for; empty when none.</summary>
        public string unlimitLvCharaName = string.Empty;
        public ItemInfoWeaponResponsePacket wepPacket;
    }

    /// <summary>Unique parameters of one clothing item, gathered from its info packets.</summary>
    public class ClothUniqueInfos
    {
        public long uid;
        public string name = string.Empty;
        public string param = string.Empty;
        public ElementType elementType;
        public string ElementIconPath = string.Empty;
        public string unlimitLvCharaName = string.Empty;
        public ItemInfoClothingResponsePacket clothPacket;
    }

    /// <summary>Set when the build runs as a public (store) player rather than a developer build.</summary>
    public static bool IsPubPlayer = !Debug.isDebugBuild;

    /// <summary>Height the ground probes start above the position.</summary>
    const float GROUND_RAY_HEIGHT = 1000f;

    static CoroutineManager s_CoroutineHost;

    static CoroutineManager CoroutineHost
    {
        get
        {
            if (s_CoroutineHost == null)
            {
                GameObject obj = new GameObject("CommonUtilCoroutine");
                UnityEngine.Object.DontDestroyOnLoad(obj);
                s_CoroutineHost = obj.AddComponent<CoroutineManager>();
            }
            return s_CoroutineHost;
        }
    }

    /// <summary>Runs a routine on the persistent host object.</summary>
    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        return CoroutineHost.StartCoroutine(routine);
    }

    /// <summary>Runs a yield instruction (e.g. WaitWhile) on the persistent host object.</summary>
    public static Coroutine StartCoroutine(CustomYieldInstruction instruction)
    {
        return CoroutineHost.StartCoroutine(WaitInstruction(instruction));
    }

    static IEnumerator WaitInstruction(CustomYieldInstruction instruction)
    {
        yield return instruction;
    }

    public static T FindUnityComponent<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Creates a persistent object named name that carries a T.</summary>
    public static T CreateComponentObject<T>(string name) where T : Component
    {
        GameObject obj = new GameObject(name);
        UnityEngine.Object.DontDestroyOnLoad(obj);
        return obj.AddComponent<T>();
    }

    /// <summary>Shows the connecting dialog unless one is open.</summary>
    public static void CreateConnectDialog()
    {
        if (ConnectingDialogBase.Inst == null)
        {
            UGUI.UIUtil.CreateUI<UGUI.ConnectDialog>("UGUI/Dialog/ConnectDialog", UGUI.CanvasManager.Layer.ConnectDialog);
        }
    }

    /// <summary>Shows the connecting dialog for at most seconds.</summary>
    public static IEnumerator CreateConnectDialog(float seconds)
    {
        CreateConnectDialog();
        yield return new WaitForSeconds(seconds);
        DeleteConnectDialog();
    }

    public static void DeleteConnectDialog()
    {
        if (ConnectingDialogBase.Inst != null)
        {
            ConnectingDialogBase.Inst.Destroy();
        }
    }

    /// <summary>Shows obj and everything under it, or hides obj, as the UI kit does (NGUITools.SetActive): what is
    /// under a hidden obj keeps its own state, so a window hidden this way shows its parts again when it is shown
    /// (SetActive(true)), as its callers expect.</summary>
    public static void SetActiveRecursively(GameObject obj, bool active)
    {
        if (obj == null)
        {
            return;
        }
        obj.SetActive(active);
        if (active)
        {
            SetChildActiveRecursively(obj, active);
        }
    }

    /// <summary>Activates or deactivates everything under obj, but not obj itself.</summary>
    public static void SetChildActiveRecursively(GameObject obj, bool active)
    {
        if (obj == null)
        {
            return;
        }
        foreach (Transform child in obj.transform)
        {
            SetActiveRecursively(child.gameObject, active);
        }
    }

    /// <summary>Turns every renderer under obj on or off.</summary>
    public static void RenderChange(GameObject obj, bool enable)
    {
        if (obj == null)
        {
            return;
        }
        foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
        {
            renderer.enabled = enable;
        }
    }

    /// <summary>Turns every Animation under obj on or off.</summary>
    public static void SetAnimationActive(UnityEngine.Object obj, bool enable)
    {
        GameObject go = obj as GameObject;
        if (go == null && obj is Component)
        {
            go = ((Component)obj).gameObject;
        }
        if (go == null)
        {
            return;
        }
        foreach (Animation anim in go.GetComponentsInChildren<Animation>(true))
        {
            anim.enabled = enable;
        }
    }

    /// <summary>Height of the ground under pos, probed from rayHeight above; null when no ground is hit.</summary>
    public static float? GetGroundHeight(Vector3 pos, float rayHeight)
    {
        RaycastHit hit;
        Vector3 from = new Vector3(pos.x, pos.y + rayHeight, pos.z);
        if (Physics.Raycast(from, Vector3.down, out hit, rayHeight * 2f, (1 << AvabelLayerMask.inst.GROUND) | (1 << AvabelLayerMask.inst.MOVE_FLOOR)))
        {
            return hit.point.y;
        }
        return null;
    }

    /// <summary>Puts pos on the ground under it, offset upward by offset. Leaves it when no ground is found.</summary>
    public static void AdjustHeight(ref Vector3 pos, float offset)
    {
        float? ground = GetGroundHeight(pos, GROUND_RAY_HEIGHT);
        if (ground != null)
        {
            pos.y = ground.Value + offset;
        }
    }

    /// <summary>True when the ground lies within threshold below pos.</summary>
    public static bool IsGrounded(Vector3 pos, float threshold)
    {
        float? ground = GetGroundHeight(pos, threshold);
        return ground != null && pos.y - ground.Value <= threshold;
    }

    /// <summary>True when there is ground to stand on under pos (a jump may start).</summary>
    public static bool testFooting(Vector3 pos)
    {
        return IsGrounded(pos, GameConstants.GROUND_ADJUST_Y + 0.5f);
    }

    /// <summary>Moves pos onto the nearest ground found around it in widening rings.</summary>
    public static void GetNearGroundPosition(ref Vector3 pos)
    {
        float? ground = GetGroundHeight(pos, GROUND_RAY_HEIGHT);
        if (ground != null)
        {
            pos.y = ground.Value;
            return;
        }
        for (float radius = 1f; radius <= 16f; radius *= 2f)
        {
            for (int i = 0; i < 8; i++)
            {
                float rad = Mathf.PI * 2f * i / 8f;
                Vector3 probe = pos + new Vector3(Mathf.Cos(rad) * radius, 0f, Mathf.Sin(rad) * radius);
                ground = GetGroundHeight(probe, GROUND_RAY_HEIGHT);
                if (ground != null)
                {
                    pos = new Vector3(probe.x, ground.Value, probe.z);
                    return;
                }
            }
        }
    }

    /// <summary>Stick input turned into a world direction on the ground plane, relative to the main camera.</summary>
    public static Vector3 GetInputDirection(float inputH, float inputV)
    {
        Camera cam = Camera.main;
        Vector3 forward = cam != null ? cam.transform.forward : Vector3.forward;
        forward.y = 0f;
        forward = forward.sqrMagnitude > 0f ? forward.normalized : Vector3.forward;
        Vector3 right = new Vector3(forward.z, 0f, -forward.x);
        Vector3 dir = forward * inputV + right * inputH;
        return dir.sqrMagnitude > 1f ? dir.normalized : dir;
    }

    /// <summary>Name of an animation clip from its asset path: the file name without folder and extension.</summary>
    public static string GetAnimationClipNameByAssetPath(string assetPath)
    {
        if (string.IsNullOrEmpty(assetPath))
        {
            return assetPath;
        }
        return System.IO.Path.GetFileNameWithoutExtension(assetPath);
    }

    /// <summary>Asset bundle path of a motion: motions are bundled one a file under "motion/".</summary>
    public static string GetMotionAssetBundlePath(string assetPath)
    {
        return "motion/" + GetAnimationClipNameByAssetPath(assetPath).ToLowerInvariant();
    }

    /// <summary>
    /// The bundles' contents are hidden by the product; no decoder is written. The bytes come back
    /// as they are given (the bundles here are blank placeholders).
    /// </summary>
    public static byte[] DecryptAssetBundle(byte[] bytes)
    {
        return bytes;
    }

    /// <summary>Drops control characters (new lines included) that may not be sent as a name or message.</summary>
    public static string ReplaceInvalidChars(string text)
    {
        return ReplaceInvalidChars(text, false);
    }

    /// <summary>Drops control characters but keeps new lines.</summary>
    public static string ReplaceInvalidChars_ExcNewLine(string text)
    {
        return ReplaceInvalidChars(text, true);
    }

    static string ReplaceInvalidChars(string text, bool keepNewLine)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        StringBuilder sb = new StringBuilder(text.Length);
        foreach (char c in text.Replace("\r\n", "\n"))
        {
            if (c == '\n' && keepNewLine)
            {
                sb.Append(c);
            }
            else if (!char.IsControl(c) && c != '\uFFFD')
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    /// <summary>Parses text as a number clamped to [min, max]; text that is no number gives min.</summary>
    public static int StringToInt(int min, int max, string text)
    {
        int value;
        if (!int.TryParse(text, out value))
        {
            return min;
        }
        return Mathf.Clamp(value, min, max);
    }

    /// <summary>Opens url in the device's browser.</summary>
    public static void SpawnBrowser(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }

    /// <summary>A Unix time in seconds as a UTC date.</summary>
    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTimeStamp);
    }

    /// <summary>A date shown in the device's local time.</summary>
    public static DateTime GetTimeOnLocale(DateTime time)
    {
        if (time.Kind == DateTimeKind.Unspecified)
        {
            time = DateTime.SpecifyKind(time, DateTimeKind.Utc);
        }
        return time.ToLocalTime();
    }

    /// <summary>The device's locale name, e.g. "ja-JP".</summary>
    public static string GetTerminalLocale()
    {
        return CultureInfo.CurrentCulture.Name;
    }

    /// <summary>The language part of a locale name, e.g. "ja" for "ja-JP".</summary>
    public static string GetLocaleCode(string locale)
    {
        if (string.IsNullOrEmpty(locale))
        {
            return "en";
        }
        return locale.Split('-', '_')[0].ToLowerInvariant();
    }

    /// <summary>True when a web request error tells of a timeout.</summary>
    public static bool HasTimeoutError(string error)
    {
        return !string.IsNullOrEmpty(error) && error.IndexOf("timed out", StringComparison.OrdinalIgnoreCase) >= 0
            || !string.IsNullOrEmpty(error) && error.IndexOf("timeout", StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>True when a web request error is HTTP 404.</summary>
    public static bool WwwHasHttpError404(string error)
    {
        return !string.IsNullOrEmpty(error) && error.Contains("404");
    }

    /// <summary>MD5 of the UTF-8 text as lower-case hex.</summary>
    public static string GetMd5String(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>For each object of array, the fields named by keys: result[i, k] is array[i][keys[k]].</summary>
    public static JSONObject[,] GetJSONObjects(JSONObject array, string[] keys)
    {
        int count = array != null && array.list != null ? array.list.Count : 0;
        JSONObject[,] result = new JSONObject[count, keys.Length];
        for (int i = 0; i < count; i++)
        {
            for (int k = 0; k < keys.Length; k++)
            {
                result[i, k] = array.list[i].GetField(keys[k]);
            }
        }
        return result;
    }
}
