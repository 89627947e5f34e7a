/*
 * Root of the static helper chain CommonApi : CommonUtil : CommonUtilBase : CommonApiBase; it
 * derives from the engine's MonoBehaviour, whose statics (FindObjectOfType, Destroy) the chain calls.
 * CreateUi instantiates a UI prefab (from Resources, or a prefab object that is handed in) under a
 * parent, or under the root object found by name; unless multipleOk is set, an earlier copy with
 * the same name under that parent is destroyed first, so a window exists once. CreatePreUI clones a
 * bar prefab under a transform. MessageBoxTask / YesNoDialogTask show a dialog and end when it is
 * answered, then hand the answer on. AddDeleteUIObject keeps the list of windows that are
 * closed together when play leaves the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommonApiBase : MonoBehaviour
{
    /// <summary>Windows registered to be destroyed together.</summary>
    static readonly List<GameObject> s_DeleteUIObjects = new List<GameObject>();

    public static GameObject CreateUi(string rootPath, string resourcePath)
    {
        return CreateUi(null, rootPath, resourcePath, false);
    }

    public static GameObject CreateUi(string rootPath, string resourcePath, bool multipleOk)
    {
        return CreateUi(null, rootPath, resourcePath, multipleOk);
    }

    public static GameObject CreateUi(string resourcePath, bool multipleOk)
    {
        return CreateUi(null, GameConstants.UI_ROOT_PATH, resourcePath, multipleOk);
    }

    public static GameObject CreateUi(GameObject parent, string rootPath, string resourcePath)
    {
        return CreateUi(parent, rootPath, resourcePath, false);
    }

    public static GameObject CreateUi(GameObject parent, string rootPath, string resourcePath, bool multipleOk)
    {
        GameObject prefab = Resources.Load(resourcePath) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("CreateUi: no prefab at " + resourcePath);
            return null;
        }
        return CreateUi(parent != null ? parent : FindRoot(rootPath), prefab, multipleOk);
    }

    public static GameObject CreateUi(string rootPath, GameObject prefab)
    {
        return CreateUi(FindRoot(rootPath), prefab, false);
    }

    /// <summary>Clones a prefab under parent, beside earlier clones of it: its callers make a list's rows.</summary>
    public static GameObject CreateUi(GameObject parent, GameObject prefab)
    {
        return CreateUi(parent, prefab, true);
    }

    public static GameObject CreateUi(GameObject parent, GameObject prefab, bool multipleOk)
    {
        if (prefab == null)
        {
            return null;
        }
        if (!multipleOk && parent != null)
        {
            Transform old = parent.transform.Find(prefab.name);
            if (old != null)
            {
                UnityEngine.Object.DestroyImmediate(old.gameObject);
            }
        }
        GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
        obj.name = prefab.name;
        if (parent != null)
        {
            obj.transform.parent = parent.transform;
            obj.transform.localPosition = prefab.transform.localPosition;
            obj.transform.localRotation = prefab.transform.localRotation;
            obj.transform.localScale = prefab.transform.localScale;
            obj.layer = parent.layer;
        }
        return obj;
    }

    /// <summary>Clones a bar prefab under parent, keeping the prefab's local placement.</summary>
    public static GameObject CreatePreUI(GameObject prefab, Transform parent)
    {
        return CreateUi(parent != null ? parent.gameObject : null, prefab, true);
    }

    static GameObject FindRoot(string rootPath)
    {
        if (string.IsNullOrEmpty(rootPath))
        {
            return null;
        }
        GameObject root = GameObject.Find(rootPath);
        if (root == null)
        {
            // The UI root of the engine scene: made on first use when no scene holds it.
            root = new GameObject(rootPath);
            UnityEngine.Object.DontDestroyOnLoad(root);
        }
        return root;
    }

    /// <summary>Registers a window to be destroyed with the others.</summary>
    public static void AddDeleteUIObject(GameObject obj)
    {
        s_DeleteUIObjects.RemoveAll(o => o == null);
        if (obj != null && !s_DeleteUIObjects.Contains(obj))
        {
            s_DeleteUIObjects.Add(obj);
        }
    }

    /// <summary>A text of a web API response; null when the value is missing.</summary>
    public static string GetWebAPIResponseText(string text)
    {
        if (text == null)
        {
            return null;
        }
        return Uri.UnescapeDataString(text.Replace("+", " "));
    }

    /// <summary>Sets the layer of a transform and all its children.</summary>
    public static void SetLayer(Transform trans, int layer)
    {
        if (trans == null)
        {
            return;
        }
        trans.gameObject.layer = layer;
        foreach (Transform child in trans)
        {
            SetLayer(child, layer);
        }
    }

    /// <summary>Shows an OK window and ends when it is closed; then runs onOk.</summary>
    public static IEnumerator MessageBoxTask(Action onOk, string title, string message, bool opacity)
    {
        return MessageBoxTask(onOk, title, message, opacity, null);
    }

    public static IEnumerator MessageBoxTask(Action onOk, string title, string message, bool opacity, GameObject parent)
    {
        bool closed = false;
        OkWindowExec window = OkWindowExec.Create(_ => closed = true, title, message, opacity, true);
        if (parent != null && window != null)
        {
            window.transform.parent = parent.transform;
        }
        while (!closed && window != null)
        {
            yield return null;
        }
        if (onOk != null)
        {
            onOk();
        }
    }

    /// <summary>As above, with okText on the button (null: the usual one); such a dialog sits on the dialog layer. name, when given, names the dialog's object.</summary>
    public static IEnumerator MessageBoxTask(Action onOk, string title, string message, string okText, bool opacity, GameObject parent, string name = null, bool multiOk = true)
    {
        if (okText == null)
        {
            yield return MessageBoxTask(onOk, title, message, opacity, parent);
            yield break;
        }
        bool closed = false;
        UGUI.OkDialog dialog = UGUI.OkDialog.Create(_ => closed = true, title, message, okText,
            opacity ? UGUI.DialogBase.BackgroundType.BlurButton : UGUI.DialogBase.BackgroundType.Invisible);
        if (name != null && dialog != null)
        {
            dialog.gameObject.name = name;
        }
        while (!closed && dialog != null)
        {
            yield return null;
        }
        if (onOk != null)
        {
            onOk();
        }
    }

    public static Coroutine MessageBoxStart(string message)
    {
        return MessageBoxStart(null, string.Empty, message, true);
    }

    public static Coroutine MessageBoxStart(string message, bool opacity)
    {
        return MessageBoxStart(null, string.Empty, message, opacity);
    }

    public static Coroutine MessageBoxStart(Action onOk, string title, string message)
    {
        return MessageBoxStart(onOk, title, message, true);
    }

    public static Coroutine MessageBoxStart(Action onOk, string title, string message, bool opacity)
    {
        return CommonUtilBase.StartCoroutine(MessageBoxTask(onOk, title, message, opacity));
    }

    /// <summary>Starts YesNoDialogTask (no title, opaque background).</summary>
    public static Coroutine YesNoDialogStart(Action<bool> dst, string message)
    {
        return YesNoDialogStart(dst, string.Empty, message);
    }

    public static Coroutine YesNoDialogStart(Action<bool> dst, string title, string message)
    {
        return CommonUtilBase.StartCoroutine(YesNoDialogTask(dst, title, message, true));
    }

    /// <summary>Shows a yes/no dialog and ends when it is answered; dst gets true for yes.</summary>
    public static IEnumerator YesNoDialogTask(Action<bool> dst, string title, string message, bool opacity)
    {
        return YesNoDialogTask(dst, title, message,
            StringTable.GetStringTable(StringTable.TableData.YesNoUI1), StringTable.GetStringTable(StringTable.TableData.YesNoUI2), opacity, null);
    }

    public static IEnumerator YesNoDialogTask(Action<bool> dst, string title, string message, string yesText, string noText)
    {
        return YesNoDialogTask(dst, title, message, yesText, noText, true, null);
    }

    public static IEnumerator YesNoDialogTask(Action<bool> dst, string title, string message, string yesText, string noText, bool opacity, GameObject parent = null)
    {
        bool answered = false;
        bool result = false;
        UGUI.YesNoDialog dialog = UGUI.YesNoDialog.Create(yes =>
        {
            result = yes;
            answered = true;
        }, title, message, yesText, noText,
        opacity ? UGUI.DialogBase.BackgroundType.BlurButton : UGUI.DialogBase.BackgroundType.Invisible);
        if (parent != null && dialog != null)
        {
            dialog.transform.SetParent(parent.transform, false);
        }
        while (!answered && dialog != null)
        {
            yield return null;
        }
        if (dst != null)
        {
            dst(result);
        }
    }

    /// <summary>Shows the text entry dialog and ends when it closes; dst gets the text on OK (left), null on cancel or back.</summary>
    public static Coroutine InputTextStart(Action<string> dst, string title, string defaultText)
    {
        return CommonUtilBase.StartCoroutine(InputTextTask(dst, title, defaultText));
    }

    static IEnumerator InputTextTask(Action<string> dst, string title, string defaultText)
    {
        string result = null;
        InputWindowExec ui = InputWindowExec.Create();
        ui.titleLabelText = title;
        ui.inputText = defaultText;
        ui.leftButtonAction = text => { result = text; GameObject.Destroy(ui.gameObject); };
        ui.rightButtonAction = text => GameObject.Destroy(ui.gameObject);
        ui.backKeyAction = text => GameObject.Destroy(ui.gameObject);
        while (ui)
        {
            yield return null;
        }
        if (dst != null)
        {
            dst(result);
        }
    }
}
