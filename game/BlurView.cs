/*
 * A full-size backdrop behind a dialog that shows the screen as it was when Capture ran, so the
 * dialog stands out from the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlurView : MonoBehaviour
{
    RawImage m_Image;

    public static BlurView Create(Transform parent)
    {
        GameObject obj = new GameObject("BlurView", typeof(RectTransform));
        obj.transform.SetParent(parent, false);
        RectTransform rt = obj.GetComponent<RectTransform>();
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
        BlurView view = obj.AddComponent<BlurView>();
        view.m_Image = obj.AddComponent<RawImage>();
        view.m_Image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        view.Capture();
        return view;
    }

    /// <summary>Takes the current screen as the backdrop.</summary>
    public void Capture()
    {
        if (m_Image == null)
        {
            return;
        }
        Texture2D tex = new Texture2D(Mathf.Max(1, Screen.width), Mathf.Max(1, Screen.height), TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        tex.Apply();
        if (m_Image.texture != null)
        {
            Destroy(m_Image.texture);
        }
        m_Image.texture = tex;
    }
}
