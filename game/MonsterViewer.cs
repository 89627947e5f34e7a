/*
 * Preview of a monster model (guild guardians) in the pet viewer's frame: the model comes from its
 * asset bundle path instead of a pet row, and its scale and height correction come from the
 * guardian's table. InitModelNoWait starts the load without waiting.
 */
using System.Collections;
using UnityEngine;

public class MonsterViewer : PetViewer
{
    float m_Scale = 1f;
    int m_YCorrection;

    public void SetScale(float scale)
    {
        m_Scale = scale;
        ApplyTransform();
    }

    /// <summary>Raises the model by correction hundredths of its frame.</summary>
    public void SetYCorrection(int correction)
    {
        m_YCorrection = correction;
        ApplyTransform();
    }

    void ApplyTransform()
    {
        if (m_Model == null)
        {
            return;
        }
        m_Model.transform.localScale = MODEL_SCALE * m_Scale;
        m_Model.transform.localPosition = new Vector3(0f, m_YCorrection, 0f);
    }

    public void InitModelNoWait(string path)
    {
        StartCoroutine(InitTask(path));
    }

    /// <summary>Loads the model at path (replacing the one shown) and shows it as the old one was shown.</summary>
    public IEnumerator InitTask(string path)
    {
        bool visible = true;
        if (m_Model != null)
        {
            visible = m_Model.activeSelf;
            DestroyModel();
        }
        m_ModelPath = path;
        Object resObj = null;
        m_isLoadModel = true;
        yield return AssetBundleManager.LoadResourceStart((err, obj) => resObj = obj, path,
            AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.NORMAL);
        m_isLoadModel = false;
        if (resObj == null || m_ModelPath != path)
        {
            yield break;
        }
        m_Model = Instantiate(resObj) as GameObject;
        m_Model.transform.parent = m_ModelRoot.transform;
        m_Model.transform.localEulerAngles = Vector3.zero;
        ApplyTransform();
        m_AnimCom = m_Model.GetComponent<Animation>();
        ShaderChange();
        EnableModel = visible;
    }
}
