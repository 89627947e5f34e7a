/*
 * Rotates a chosen GameObject toward a camera every Update, following one of eight BillBoardType
 * modes. Start fills in defaults, and Update passes the fields to the static BillBoardRotation
 * dispatcher. Each static Rotation method sets the rotation from the two transforms alone, so
 * other code can call them directly. The Parallel modes aim against the camera's view direction,
 * which gives every object the same orientation; the LookAt modes aim at the camera's position, so
 * orientation depends on where the object sits.
 */
using UnityEngine;

/// <summary>
/// 指定カメラにオブジェクトを向かせるビルボードスクリプト
/// </summary>
public class CustomBillBoardObject : MonoBehaviour
{
    /// <summary>
    /// BillBoard制御のタイプ
    /// </summary>
    public enum BillBoardType
    {
        Parallel,     //!< 平行(カメラ方向を向き続ける)
        ParallelSyncUp,     //!< 平行(カメラ方向を向き続ける)(Upをカメラに同期する)
        ParallelX,    //!< 平行X軸
        ParallelY,    //!< 平行Y軸
        LookAt,       //!< 視認(視野の中心点をカメラ方向に向く)
        LookAtSyncUp,       //!< 視認(視野の中心点をカメラ方向に向く)(Upをカメラに同期する)
        LookAtAxisX,  //!< 視認X軸
        LookAtAxisY,  //!< 視認Y軸
    }

    //===========================================
    // 変数
    //===========================================
    [SerializeField]
    GameObject m_billBoardObject;
    /// <summary>
    /// Only this object's transform position, forward and up are read, so any GameObject can serve
    /// as the camera.
    /// </summary>
    [SerializeField]
    GameObject m_targetCameraObject;
    /// <summary>
    /// Read every Update, so a change at runtime takes effect on the next frame.
    /// </summary>
    [SerializeField]
    BillBoardType m_billBoardType = BillBoardType.ParallelSyncUp; //!< bill board独自の設定

    // 視認(LookAtSyncUp)用にUpベクトル(Y軸)を同期する場合は回転方向が正面を向く状態に修正する必要がある
    private static Quaternion LOOK_AT_SYNC_UP_BASE = Quaternion.FromToRotation(new Vector3(0, 0, 1), new Vector3(0, 1, 0))
            * Quaternion.AngleAxis(-180, new Vector3(1, 0, 0))
            * Quaternion.AngleAxis(180, new Vector3(0, 1, 0));

    //===========================================
    // 関数
    //===========================================
    void Start()
    {
        // With nothing assigned, the component rotates its own GameObject toward the main camera.
        if (!m_billBoardObject)
        {
            m_billBoardObject = this.gameObject;
        }

        if (!m_targetCameraObject)
        {
            // Camera.main must exist here whenever no camera is assigned, since its gameObject is
            // read directly.
            m_targetCameraObject = Camera.main.gameObject;
        }
    }

    void Update()
    {
        BillBoardRotation(m_billBoardObject, m_targetCameraObject, m_billBoardType);
    }

    /// <summary>
    /// カメラに向けて回転
    /// </summary>
    /// <param name="billBoardObject">BillBoardされるオブジェクト</param>
    /// <param name="targetCameraObject">向き先のカメラ</param>
    /// <param name="billBoardType">BillBoardの種類</param>
    public static void BillBoardRotation(GameObject billBoardObject, GameObject targetCameraObject, BillBoardType billBoardType)
    {
        // Any value not listed in this switch leaves the rotation unchanged.
        switch (billBoardType)
        {
        /* billboardAの正面から見たbillboardオブジェクトが画像 */
        case BillBoardType.ParallelSyncUp: //正面から見るとカメラとbillboardオブジェクトのZ軸が重なる
            RotationParallelSyncUp(billBoardObject, targetCameraObject);
            break;
        case BillBoardType.Parallel: //正面から見るとカメラとbillboardオブジェクトのZ軸が重なる
            RotationParallel(billBoardObject, targetCameraObject);
            break;
        case BillBoardType.ParallelX: //X軸が常にカメラのX軸に対し平行
            RotationParallelX(billBoardObject, targetCameraObject);
            break;
        case BillBoardType.ParallelY: //Y軸が常にカメラのY軸に対し平行
            RotationParallelY(billBoardObject, targetCameraObject);
            break;
        /* billboardAの正面から見たbillboardオブジェクトが空 */
        case BillBoardType.LookAtSyncUp: //正面から見るとカメラとbillboardオブジェクトのZ軸が重なる
            RotationLookAtSyncUp( billBoardObject, targetCameraObject);
            break;
        case BillBoardType.LookAt: //正面から見るとカメラとbillboardオブジェクトのZ軸が重なる
            RotationLookAt( billBoardObject, targetCameraObject);
            break;
        case BillBoardType.LookAtAxisY: //Y軸が常にカメラのY軸に向く
            RotationLookAtAxisY(billBoardObject, targetCameraObject);
            break;
        case BillBoardType.LookAtAxisX: //X軸が常にカメラのX軸に向く
            RotationLookAtAxisX(billBoardObject, targetCameraObject);
            break;
        }
    }

    /// <summary>
    /// Parallel(正面から見た時カメラとX軸、Z軸を合わせる)
    /// </summary>
    /// <param name="billBoardObject">BillBoardされるオブジェクト</param>
    /// <param name="targetCameraObject">向き先のカメラ</param>
    public static void RotationParallelSyncUp(GameObject billBoardObject, GameObject targetCameraObject)
    {
        // Subtracting the camera's forward sets the target one unit back along the view, so LookAt
        // points +Z against the camera's view direction. For example, camera forward (0,0,1) and
        // object at (5,0,10) give target (5,0,9) and +Z = (0,0,-1), the same for every object on
        // screen.
        Vector3 target = billBoardObject.transform.position - targetCameraObject.transform.forward;

        // Using the camera's up as the up hint keeps the object's roll equal to the camera's.
        billBoardObject.transform.LookAt(target, targetCameraObject.transform.up);
    }
    public static void RotationParallel(GameObject billBoardObject, GameObject targetCameraObject)
    {
        Vector3 target = billBoardObject.transform.position - targetCameraObject.transform.forward;

        // The object's own current up is the hint here, so its roll carries over from the previous
        // frame instead of following the camera.
        billBoardObject.transform.LookAt(target, billBoardObject.transform.up);
    }

    /// <summary>
    /// ParallelX(X軸の回転を行わない)
    /// </summary>
    /// <param name="billBoardObject">BillBoardされるオブジェクト</param>
    /// <param name="targetCameraObject">向き先のカメラ</param>
    public static void RotationParallelX(GameObject billBoardObject, GameObject targetCameraObject)
    {
        Vector3 target = billBoardObject.transform.position - targetCameraObject.transform.forward;
        // Replacing X with the object's own X removes the X part of the aim direction: camera
        // forward (0.6,0,0.8) gives aim (0,0,-0.8), so +Z stays in the world YZ plane.
        target.x = billBoardObject.transform.position.x;

        billBoardObject.transform.LookAt(target, billBoardObject.transform.up);
    }

    /// <summary>
    /// ParallelY(Y軸の回転を行わない)
    /// </summary>
    /// <param name="billBoardObject">BillBoardされるオブジェクト</param>
    /// <param name="targetCameraObject">向き先のカメラ</param>
    public static void RotationParallelY(GameObject billBoardObject, GameObject targetCameraObject)
    {
        Vector3 target = billBoardObject.transform.position - targetCameraObject.transform.forward;
        // Replacing Y keeps the aim horizontal: a downward-looking camera forward of (0,-0.6,0.8)
        // gives aim (0,0,-0.8), so +Z never tilts up or down.
        target.y = billBoardObject.transform.position.y;

        billBoardObject.transform.LookAt(target, billBoardObject.transform.up);
    }

    /// <summary>
    /// LookAt(視野の中心点をカメラが向く方向に向く)
    /// </summary>
    /// <param name="billBoardObject">BillBoardされるオブジェクト</param>
    /// <param name="targetCameraObject">向き先のカメラ</param>
    public static void RotationLookAtSyncUp(GameObject billBoardObject, GameObject targetCameraObject)
    {
        // Uses the same construction as BillBoardObject's full rotation. LookRotation makes the
        // camera's up the forward and the direction to the camera the up, and LOOK_AT_SYNC_UP_BASE
        // then swaps them, so +Z faces the camera and +Y equals the camera's up.
        Vector3 target = (targetCameraObject.transform.position - billBoardObject.transform.position).normalized;

        billBoardObject.transform.rotation = Quaternion.LookRotation(targetCameraObject.transform.up, target)
            * LOOK_AT_SYNC_UP_BASE;
    }
    public static void RotationLookAt(GameObject billBoardObject, GameObject targetCameraObject)
    {
        // +Z points straight at the camera's position, and since the previous up is the hint, roll
        // carries over between frames.
        billBoardObject.transform.LookAt(targetCameraObject.transform.position, billBoardObject.transform.up);
    }
    /// <summary>
    /// LookAtX(視野の中心点をカメラが向く方向に向く回転をX軸固定で行わない)
    /// </summary>
    /// <param name="billBoardObject">BillBoardされるオブジェクト</param>
    /// <param name="targetCameraObject">向き先のカメラ</param>
    public static void RotationLookAtAxisX(GameObject billBoardObject, GameObject targetCameraObject)
    {
        Vector3 target = targetCameraObject.transform.position;
        // Aims at the camera with the X difference removed, so +Z stays in the world YZ plane
        // through the object.
        target.x = billBoardObject.transform.position.x;

        billBoardObject.transform.LookAt(target, billBoardObject.transform.up);
    }

    /// <summary>
    /// LookAtY(視野の中心点をカメラが向く方向に向く回転をY軸固定で行わない)
    /// </summary>
    /// <param name="billBoardObject">BillBoardされるオブジェクト</param>
    /// <param name="targetCameraObject">向き先のカメラ</param>
    public static void RotationLookAtAxisY(GameObject billBoardObject, GameObject targetCameraObject)
    {
        Vector3 target = targetCameraObject.transform.position;
        // Aims at the camera at the object's own height, so +Z stays horizontal.
        target.y = billBoardObject.transform.position.y;

        billBoardObject.transform.LookAt(target, billBoardObject.transform.up);
    }
}
