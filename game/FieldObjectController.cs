/*
 * An object placed on the field from the field object table (element): it registers with the
 * field's FieldObjectManager while it exists, and shows itself only while its quest (if any) is
 * accepted.
 */
using UnityEngine;

public class FieldObjectController : MonoBehaviour
{
    public FieldObjectElement element;

    void OnEnable()
    {
        if (SceneManager.fieldObjectManager != null)
        {
            SceneManager.fieldObjectManager.Register(this);
        }
    }

    void OnDisable()
    {
        if (SceneManager.fieldObjectManager != null)
        {
            SceneManager.fieldObjectManager.Unregister(this);
        }
    }

    /// <summary>Shows or hides the object for the state of its quest.</summary>
    public void SetQuestState(bool accepted)
    {
        CommonUtilBase.RenderChange(gameObject, accepted);
    }
}
