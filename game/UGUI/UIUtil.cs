/*
 * Helpers of the Unity UI screens: creating a UI prefab from Resources under a canvas layer or a
 * parent, creating a panel and registering it with CanvasManager, the fade in / fade out of a
 * panel (input is blocked while it runs), blocking the NGUI side while a dialog is open, turning
 * NGUI colour markup into rich text, dropping symbol characters, and building an NGUI atlas or a
 * sprite from a downloaded texture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public static class UIUtil
    {
        /// <summary>Smallest canvas size the screens are laid out for (landscape).</summary>
        public static readonly Vector2 minCanvasSize = new Vector2(1136f, 640f);

        public static readonly Color DefaultTintColor = new Color(0f, 0f, 0f, 0.5f);
        public static readonly Color DefaultSelectColor = Color.white;
        public static readonly Color DefaultNonSelectColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        /// <summary>Number of open dialogs that block the NGUI input.</summary>
        static int s_NGUIInputBlock;

        public static GameObject CreateUI(string path)
        {
            return CreateUI(path, (Transform)null);
        }

        public static GameObject CreateUI(string path, CanvasManager.Layer layer)
        {
            return CreateUI(path, CanvasManager.instance.GetLayer(layer));
        }

        public static GameObject CreateUI(string path, Transform parent)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError("UIUtil.CreateUI: no prefab at " + path);
                return null;
            }
            GameObject obj = UnityEngine.Object.Instantiate(prefab);
            obj.name = prefab.name;
            if (parent != null)
            {
                obj.transform.SetParent(parent, false);
            }
            return obj;
        }

        public static T CreateUI<T>(string path) where T : Component
        {
            return CreateUI<T>(path, (Transform)null);
        }

        public static T CreateUI<T>(string path, CanvasManager.Layer layer) where T : Component
        {
            GameObject obj = CreateUI(path, layer);
            return obj != null ? obj.GetComponent<T>() : null;
        }

        public static T CreateUI<T>(string path, Transform parent) where T : Component
        {
            GameObject obj = CreateUI(path, parent);
            return obj != null ? obj.GetComponent<T>() : null;
        }

        public static T CreatePanelUI<T>(string path) where T : UIPanel
        {
            return CreatePanelUI<T>(path, CanvasManager.Layer.Dialog);
        }

        /// <summary>Creates a panel and registers it on the layer, which makes it the layer's front panel.</summary>
        public static T CreatePanelUI<T>(string path, CanvasManager.Layer layer) where T : UIPanel
        {
            T panel = CreateUI<T>(path);
            if (panel != null)
            {
                CanvasManager.instance.RegistUI(layer, panel);
            }
            return panel;
        }

        /// <summary>Fades obj in over time; it takes no input until the fade ends.</summary>
        public static IEnumerator Display(GameObject obj, float time)
        {
            CanvasGroup group = obj.CanvasGroup();
            group.blocksRaycasts = false;
            for (float t = 0f; t < time && obj != null; t += Time.unscaledDeltaTime)
            {
                group.alpha = t / time;
                yield return null;
            }
            if (obj != null)
            {
                group.alpha = 1f;
                group.blocksRaycasts = true;
            }
        }

        /// <summary>Fades obj out over time; it takes no input from the start.</summary>
        public static IEnumerator Hide(GameObject obj, float time)
        {
            CanvasGroup group = obj.CanvasGroup();
            group.blocksRaycasts = false;
            for (float t = 0f; t < time && obj != null; t += Time.unscaledDeltaTime)
            {
                group.alpha = 1f - t / time;
                yield return null;
            }
            if (obj != null)
            {
                group.alpha = 0f;
            }
        }

        public static IEnumerator Wakeup(GameObject obj)
        {
            return Wakeup(obj, 0.25f);
        }

        /// <summary>Activates obj and fades it in.</summary>
        public static IEnumerator Wakeup(GameObject obj, float time)
        {
            obj.SetActive(true);
            yield return Display(obj, time);
        }

        public static IEnumerator Sleep(Action onEnd, GameObject obj)
        {
            return Sleep(onEnd, obj, 0.25f);
        }

        /// <summary>Fades obj out, deactivates it, then calls onEnd.</summary>
        public static IEnumerator Sleep(Action onEnd, GameObject obj, float time)
        {
            yield return Hide(obj, time);
            if (obj != null)
            {
                obj.SetActive(false);
            }
            if (onEnd != null)
            {
                onEnd();
            }
        }

        /// <summary>Blocks NGUI input while a dialog is open (counted, so nested dialogs work).</summary>
        public static void DisableNGUIInput()
        {
            s_NGUIInputBlock++;
            SetNGUIInput(false);
        }

        public static void EnableNGUIInput()
        {
            s_NGUIInputBlock = Math.Max(0, s_NGUIInputBlock - 1);
            if (s_NGUIInputBlock == 0)
            {
                SetNGUIInput(true);
            }
        }

        static void SetNGUIInput(bool enable)
        {
            foreach (UICamera cam in UnityEngine.Object.FindObjectsOfType<UICamera>())
            {
                cam.enabled = enable;
            }
        }

        static readonly Regex s_ColorTag = new Regex(@"\[([0-9A-Fa-f]{6}|[0-9A-Fa-f]{8})\]");

        /// <summary>A message written for NGUI labels as Unity UI rich text: [RRGGBB]..[-] become colour tags.</summary>
        public static string GetModifiedMessage(this string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return message;
            }
            string text = message.Replace("\\n", "\n");
            int open = 0;
            StringBuilder sb = new StringBuilder(text.Length);
            int pos = 0;
            while (pos < text.Length)
            {
                Match m = s_ColorTag.Match(text, pos);
                int close = text.IndexOf("[-]", pos, StringComparison.Ordinal);
                if (m.Success && (close < 0 || m.Index < close))
                {
                    sb.Append(text, pos, m.Index - pos).Append("<color=#").Append(m.Groups[1].Value).Append('>');
                    open++;
                    pos = m.Index + m.Length;
                }
                else if (close >= 0)
                {
                    sb.Append(text, pos, close - pos);
                    if (open > 0)
                    {
                        sb.Append("</color>");
                        open--;
                    }
                    pos = close + 3;
                }
                else
                {
                    sb.Append(text, pos, text.Length - pos);
                    pos = text.Length;
                }
            }
            for (; open > 0; open--)
            {
                sb.Append("</color>");
            }
            return sb.ToString();
        }

        /// <summary>Replaces symbol characters (emoji and other pictographs) of text with replacement.</summary>
        public static string StripSymbols(string text, string replacement)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsSurrogate(text[i]))
                {
                    if (char.IsHighSurrogate(text[i]) && i + 1 < text.Length)
                    {
                        i++;
                    }
                    sb.Append(replacement);
                    continue;
                }
                UnicodeCategory cat = char.GetUnicodeCategory(text[i]);
                if (cat == UnicodeCategory.OtherSymbol || cat == UnicodeCategory.PrivateUse || text[i] == '\uFE0F' || text[i] == '\u200D')
                {
                    sb.Append(replacement);
                    continue;
                }
                sb.Append(text[i]);
            }
            return sb.ToString();
        }

        /// <summary>Sets the text; a text of more than one line shrinks to fit its box.</summary>
        public static void SetTextWithMultiLineBestFit(Text label, string message)
        {
            label.text = message;
            label.resizeTextForBestFit = message != null && message.Contains("\n");
        }

        /// <summary>Scales texture to width x height in place (nearest sample).</summary>
        public static void ResizeTexture(Texture2D texture, int width, int height)
        {
            Color[] src = texture.GetPixels();
            int srcW = texture.width;
            int srcH = texture.height;
            Color[] dst = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int sx = Math.Min(srcW - 1, x * srcW / width);
                    int sy = Math.Min(srcH - 1, y * srcH / height);
                    dst[y * width + x] = src.Length == 0 ? Color.clear : src[sy * srcW + sx];
                }
            }
            texture.Resize(width, height);
            texture.SetPixels(dst);
            texture.Apply();
        }

        /// <summary>An NGUI atlas holding texture as one sprite named spriteName.</summary>
        public static UIAtlas CreateAtlas(Texture2D texture, string atlasName, string spriteName)
        {
            GameObject obj = new GameObject(atlasName);
            UIAtlas atlas = obj.AddComponent<UIAtlas>();
            Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
            mat.mainTexture = texture;
            atlas.spriteMaterial = mat;
            UIAtlas.Sprite sprite = new UIAtlas.Sprite();
            sprite.name = spriteName;
            sprite.outer = new Rect(0f, 0f, texture.width, texture.height);
            sprite.inner = sprite.outer;
            atlas.coordinates = UIAtlas.Coordinates.Pixels;
            atlas.spriteList.Add(sprite);
            return atlas;
        }

        /// <summary>Destroys an atlas made by CreateAtlas with its material.</summary>
        public static void DeleteAtlas(UIAtlas atlas)
        {
            if (atlas == null)
            {
                return;
            }
            if (atlas.spriteMaterial != null)
            {
                UnityEngine.Object.Destroy(atlas.spriteMaterial);
            }
            UnityEngine.Object.Destroy(atlas.gameObject);
        }

        /// <summary>A sliced NGUI sprite named name under parent, showing spriteName of atlas.</summary>
        public static UISlicedSprite CreateUIFilledSprite(UIAtlas atlas, string spriteName, GameObject parent, string name)
        {
            GameObject obj = new GameObject(name);
            obj.layer = parent.layer;
            obj.transform.parent = parent.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            UISlicedSprite sprite = obj.AddComponent<UISlicedSprite>();
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            return sprite;
        }
    }
}
