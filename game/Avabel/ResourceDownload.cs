/*
 * The title's resource download (TitleWindowExec "ResourceDownloadButton"): downloads every asset
 * bundle of the revision list that is not cached yet, through AssetBundleManager, while a window
 * offers to interrupt (as WWWUtil.LoadWWWInterruption does); tells of an interruption or an error,
 * then ends itself, which is what the title waits for.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Avabel
{
    /// <summary>
    /// It works only through Start, which Unity runs as a coroutine once Create has added the
    /// component.
    /// </summary>
    public class ResourceDownload : MonoBehaviour
    {
        const string kBundleExtension = ".unity3d";

        /// <summary>
        /// The new GameObject has no parent; it lives until Start destroys it.
        /// </summary>
        public static ResourceDownload Create()
        {
            return new GameObject("ResourceDownload").AddComponent<ResourceDownload>();
        }

        IEnumerator Start()
        {
            AssetBundleManager manager = AssetBundleManager.inst;
            List<string> paths = new List<string>();
            // If there is no manager, paths stays empty: no download runs, but the interruption
            // window still opens and closes.
            if (manager != null)
            {
                foreach (string key in manager.versionTableKeys)
                {
                    // The ".unity3d" suffix is stripped before the cache check, e.g.
                    // "ui/title.unity3d" becomes "ui/title"; keys without it are used unchanged.
                    string path = key.EndsWith(kBundleExtension) ? key.Substring(0, key.Length - kBundleExtension.Length) : key;
                    if (!manager.isCachedFromPath(path))
                    {
                        paths.Add(path);
                    }
                }
            }

            bool interruption = false;
            // Pressing OK only sets a flag, which the loop reads between bundles.
            OkWindowExec window = OkWindowExec.Create((okRes) => { interruption = true; },
                "InterruptionWindow",
                StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_WINDOW_TITLE),
                StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_WINDOW_MESSAGE));

            string error_text = null;
            foreach (string path in paths)
            {
                // The check runs before each bundle, so an interruption or error stops the
                // download only after the current bundle finishes.
                if (interruption || error_text != null)
                {
                    break;
                }
                // An error reported by the callback is kept in error_text, and the next pass of
                // the loop ends the downloads.
                yield return manager.downloadResourceTask((string error) => { error_text = error; }, path, true);
            }
            // Unity's object test, so a window that is already gone is not destroyed twice.
            if (window)
            {
                Destroy(window.gameObject);
            }

            OkWindowExec wnd = null;
            // Interruption is checked first, so an error that also happened is not shown.
            if (interruption)
            {
                wnd = OkWindowExec.Create((okRes) => { }, "CancelWindow",
                    StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_CANCEL_TITLE),
                    StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_CANCEL_MESSAGE));
            }
            else if (error_text != null)
            {
                wnd = OkWindowExec.Create((okRes) => { }, "ErrorWindow",
                    StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_ERROR_TITLE),
                    StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_ERROR_MESSAGE));
            }
            // On success wnd is null and the wait ends at once; otherwise it lasts until the
            // window object is destroyed.
            yield return new WaitWhile(() => { return wnd; });

            // Destroying the object is the signal the title waits for.
            Destroy(gameObject);
        }
    }
}
