/*
 * Turns this GameObject every LateUpdate to face a camera, either turning only about world Y or
 * turning fully with its +Y matched to the camera's up. The camera comes from TargetCamera, which
 * falls back to Camera.main, and the full-rotation correction m_base is built once in Start.
 */
using UnityEngine;

/// <summary>
/// 指定カメラにオブジェクトを向かせるビルボードスクリプト
/// </summary>
public class BillBoardObject : MonoBehaviour
{
    //===========================================
    // 変数
    //===========================================
    public bool m_yRotation; //!< y軸回転のみするかどうか
    Transform m_transform;

    /// <summary>
    /// 制御するカメラ
    /// </summary>
    [SerializeField]
    private Camera targetCamera;

    /// <summary>
    /// 制御するカメラ
    /// </summary>
	public Camera TargetCamera
	{
		// Unity's bool test on a Camera is false for both null and destroyed cameras, so either
		// case falls back to Camera.main, which can itself be null.
		get { return targetCamera ? targetCamera : Camera.main ; }
		set { targetCamera = value; }
	}

    private Quaternion m_base;

    //===========================================
    // 関数
    //===========================================
    void Start()
    {
        m_transform = gameObject.transform;
        // Fixed correction applied after LookRotation below: it sends local +Z to that rotation's
        // up and local +Y to its forward, so the object's +Z faces the camera and its +Y equals
        // the camera's up.
        m_base = Quaternion.FromToRotation( new Vector3(0, 0, 1), new Vector3(0, 1, 0))
            * Quaternion.AngleAxis(-180, new Vector3(1, 0, 0))
            * Quaternion.AngleAxis(180, new Vector3(0, 1, 0));
    }

    /// <summary>
    /// LateUpdate runs after every Update, so any camera movement made this frame is already
    /// applied.
    /// </summary>
    void LateUpdate()
    {
        var camera = TargetCamera;

        if (camera == null)
        {
            return;
        }

        //y軸回転のみ
        if (m_yRotation)
        {
            Vector3 target = camera.transform.position - m_transform.position;
            Vector3 forward = Vector3.forward;
            target.y = 0;
            target = target.normalized;

            Vector3 normal = Vector3.Cross(forward, target);
            var angle = Vector3.Angle(forward, target);
            // Vector3.Angle is unsigned (0 to 180), so the Y sign of the cross product picks the
            // side: a camera at +X gives target (1,0,0), cross (0,1,0) and angle +90, turning +Z
            // to +X; a camera at -X flips the sign to -90.
            if (normal.y < 0)
            {
                angle = -angle;
            }
            // Sets the world rotation, so any parent rotation or earlier tilt is discarded.
            m_transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
        }
        //全方向回転
        else
        {
            Vector3 target = (camera.transform.position - m_transform.position).normalized;

            m_transform.rotation = Quaternion.LookRotation(camera.transform.up, target) * m_base;
        }
    }
}
