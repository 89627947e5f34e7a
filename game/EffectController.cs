using UnityEngine;

/// <summary>
/// class for count effect time.
/// </summary>

public class EffectController : MonoBehaviour
{

    #region FIELD
    //effect start time.
    public float startTime;
    //effect will stay this time before stop.
    public float stayTime = 1.0f;
    //effect stay start time.
    public float stayStartTime;
    //se this to true to destroy effect automaticlly once stay.
    public bool autoDestroy = true;
    //target to bind position
    [HideInInspector]
    public GameObject bind_target;
    //target to bind rotation
    [HideInInspector]
    public Quaternion bind_rotation;
    //bind target's offset
    [HideInInspector]
    public Vector3 bind_offset;
    //status condition target controller.
    private FieldPlayerController targetController;
    //is status condition effect.
    private bool isConditionEffect;
    private bool m_is_bind_rotation = true;
    #endregion

    #region PROPERTY
    public bool is_bind_rotation
    {
       set { m_is_bind_rotation = value; }
    }
    #endregion

    public void Show()
    {
        if (!this.gameObject.activeSelf)
        {
            CommonUtilBase.SetActiveRecursively(this.gameObject, true);
        }
    }

    #region FUNC
    void Update()
    {
        if (bind_target != null && bind_target)
        {
            this.transform.position = bind_target.transform.position + bind_offset;
            if (m_is_bind_rotation) this.transform.rotation = bind_target.transform.rotation * bind_rotation;
        }

        bool destroyEffect = isConditionEffect && targetController == null;
        if (targetController != null)
        {
            destroyEffect |= targetController.isDead;
            destroyEffect |= isConditionEffect && !targetController.IsCondtion();
        }

        if (destroyEffect)
        {
            DestroyImmediate(this.gameObject);
        }
    }

    //set targetController.
    public void SetTargetController( FieldPlayerController in_target )
    {
        targetController = in_target;
    }

    //set targetController.
    public void SetTargetController( FieldPlayerController in_target, bool isCondition )
    {
        targetController = in_target;
        isConditionEffect = isCondition;
    }

    void OnDestroy()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        for (int i = 0; i < renderers.Length; i++)
        {
            AvatarUtil.DestroyInstancedMaterials(renderers[i]);
        }
    }

    #endregion FUNC
}
