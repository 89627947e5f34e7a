/*
 * Drives a character preview shown in its own corner of the screen. A preview camera renders an
 * AvatarPreviewPlayer model that sits under this object, which is detached and parked far below
 * the scene. LateUpdate turns touch, mouse, key and pad input into model rotation, vertical camera
 * panning, zoom by orthographic size or viewport fullSize, and perspective dolly. The PreviewStart
 * overloads build an AvatarDisplay and hand it to the model: either the stored base avatar, or a
 * version of it with one or several items put on after gender, two-handed weapon, composite armour
 * and duplicate accessory checks. EmotionUpdate is a timed state machine that callers must pump,
 * and it plays up to three motions in sequence. Awake must run before anything else, because it
 * records the camera defaults that every reset restores.
 */
using System.Globalization;
using UnityEngine;

//----------------------------------------------------------------------------
//! ポートレート表示用クラス
//----------------------------------------------------------------------------
public class AvatarPreview : UiPanelControl
{
    /// <summary>
    /// Renders the model; its rect, orthographic size, field of view and local position are what
    /// the zoom, pan and reset code change. Awake and several methods use it without a null check,
    /// so it must be assigned.
    /// </summary>
    [SerializeField] private Camera m_previewCamera = null;
    /// <summary>
    /// Kept in step with the preview camera every LateUpdate: it gets the same rect, and its
    /// orthographic size is forced to 1.
    /// </summary>
    [SerializeField] private Camera m_previewUICamera = null;
    /// <summary>
    /// When assigned, pinch zoom changes only its fullSize instead of the camera, while the mouse
    /// wheel changes both. Awake points its sourceCamera at the NGUI camera current at that moment.
    /// </summary>
    [SerializeField] private UIViewport m_viewPort;
    [SerializeField] private bool m_enableZoom = false;
	/// <summary>
	/// Orthographic size range for key and wheel zoom, and for pinch when no viewport is set. The
	/// viewport limits are these values doubled, so 0.5 to 2.0 gives a fullSize range of 1.0 to
	/// 4.0.
	/// </summary>
	[SerializeField] private float ZoomUpOrthoLimit = 0.5f;
	[SerializeField] private float ZoomOutOrthoLimit = 2.0f;
	//プレビューモデル表示位置
	[SerializeField] private float DollyInLimit = 1.0f;
	/// <summary>
	/// Dolly moves the camera only when its new ground-plane distance to the model lies strictly
	/// between these two values. With 1 and 5, a target 0.8 or 5.2 away is refused.
	/// </summary>
	[SerializeField] private float DollyOutLimit = 5.0f;
    /// <summary>
    /// These turn a pinch distance change in pixels into zoom. A 100 pixel change alters
    /// orthographic size or fullSize by 0.5, and with the perspective slope it dollies by 5 units.
    /// </summary>
    private readonly float PinchZoomOrthoSlope = 0.005f;
    private readonly float PinchZoomPerseSlope = 0.05f;

    // デバイスのカメラ移動の移動感度
    [SerializeField] private bool EnableMoveCamera = true; // カメラ移動許可フラグ
    [SerializeField] private float CameraMoveSpeed = 1.0f; // カメラ移動の移動感度
    /// <summary>
    /// Base for vertical panning. Awake and UpdateDefaultCameraLocalPos overwrite this inline
    /// value, pan height is clamped around its y, and the reset button moves the camera back here.
    /// </summary>
    private Vector3 DefaultCameraLocalPos = new Vector3(0.0f, 0.5f, -2.0f);
    [SerializeField] private float CameraPosRelativeUpLimit = 1.0f;
    [SerializeField] private float CameraPosRelativeDownLimit = -1.0f;
    /// <summary>
    /// With y 0.5 and the default relative limits of plus and minus 1, panning keeps the camera's
    /// local y between -0.5 and 1.5.
    /// </summary>
    private float CameraPosAbsUpLimit { get { return DefaultCameraLocalPos.y + CameraPosRelativeUpLimit; } }
    private float CameraPosAbsDownLimit { get { return DefaultCameraLocalPos.y + CameraPosRelativeDownLimit; } }

    protected Camera previewCamera { get { return m_previewCamera; } }
    protected Camera previewUICamera { get { return m_previewUICamera; } }

    /// <summary>
    /// Chooses how a drag is tracked: by one touch fingerId, or by the m_rotStart flag with raw
    /// mouse or touch position, or not at all. NOT_CONTROL also skips key rotation and key zoom,
    /// but pinch still runs.
    /// </summary>
    public enum ModelRotCtrlType {
        USE_FINGER_ID,
        RAW_INPUT_POS,
		NOT_CONTROL,
    }

    /// <summary> DefaultCameraLocalPos を Prefabの初期値からResetを押した時の値に更新 </summary>
    public void UpdateDefaultCameraLocalPos()
    {
        // Takes the camera's current local position, so later resets return there and the pan
        // limits move with it.
        DefaultCameraLocalPos = m_previewCamera.transform.localPosition;
    }

    /// <summary>
    /// ビューポートの縦横サイズデフォルトのカメラを制御
    /// </summary>
    float ZoomUpViewPortLimit { get { return ZoomUpOrthoLimit * 2.0f; } }
    float ZoomOutViewPortLimit { get { return ZoomOutOrthoLimit * 2.0f; } }

    //二重起動禁止指のID格納用
    private int m_fingerId = INVALID_FINGER_ID;

    //モデル操作用
    private ModelRotCtrlType m_rotType = ModelRotCtrlType.USE_FINGER_ID;

    /// <summary>
    /// Null until CheckPreviewObj creates it, and null again after DestroyModel. The transform
    /// setters test for null before using it. Virtual so subclasses can supply their own model.
    /// </summary>
    protected virtual AvatarPreviewPlayer m_previewObj { get; set; }

    //キャラの位置、回転、サイズ
    protected Vector3	m_ModelPos		= Vector3.zero;
    /// <summary>
    /// Held here so values set while no model exists are applied when CheckPreviewObj creates one.
    /// The rotation is also reapplied to an existing model on every CheckPreviewObj.
    /// </summary>
    protected Vector3	m_ModelRot		= Vector3.zero;
    protected Vector3	m_ModelScale	= Vector3.one;

	//カメラの表示設定
	private readonly Rect DefaultPreviewViewPort = new Rect(0.507f, 0.13f, 0.35f, 0.65f);
	/// <summary>
	/// Fallbacks that are reported while the camera is missing. Awake replaces both with the
	/// camera's own values, and ResetPreviewCameraSize restores them.
	/// </summary>
	private float DefaultCameraSize = 1.1f;
    private float DefaultCmaeraFieldOfView = 55.0f;

	//モデルのデフォルト値
	protected virtual Vector3 DefaultModelPos { get { return new Vector3(0.0f, -0.4f, 0.5f); } }
	/// <summary>
	/// Virtual so subclasses can place the model differently. ResetModelTransform reads all three,
	/// and the reset button reads the rotation.
	/// </summary>
	protected virtual Vector3 DefaultModelRot { get { return new Vector3(0.0f, 180.0f, 0.0f); } }
	protected virtual Vector3 DefaultModelScale { get { return new Vector3(1.0f, 1.0f, 1.0f); } }

	/// <summary>
	/// Viewport fullSize that matches the default orthographic size, which is half the visible
	/// height; 1.1 gives 2.2.
	/// </summary>
	private float DefaultViewPortFullSize { get{ return DefaultCameraSize * 2.0f; } }

    //エモーションの終了時間
    public System.DateTime EmotionEndTime {
        // Lets callers set the deadline of the current emotion stage, which EmotionUpdate compares
        // with the local clock.
        set { m_EmotionEndTime = value; }
    }

    //モデルの位置
    public Vector3 ModelPos {
        get { return m_ModelPos; }
        // Stores the value first and moves the model only if it exists, so the value is kept until
        // a model is created.
        set
        {
            m_ModelPos = value;
            if (m_previewObj != null) m_previewObj.transform.localPosition = m_ModelPos;
        }
    }

    //モデルの回転
    public Vector3 ModelAngle {
        get { return m_ModelRot; }
        set {
            m_ModelRot = value;
            if (m_previewObj != null) {
                m_previewObj.transform.localEulerAngles = m_ModelRot;
            }
        }
    }

    //モデルのスケール
    public Vector3 ModelScale {
        get { return m_ModelScale; }
        set {
            m_ModelScale = value;
            if (m_previewObj != null) m_previewObj.transform.localScale = m_ModelScale;
        }
    }

    //プレビュー対象のオブジェクト
    public AvatarPreviewPlayer PreviewModel { get { return m_previewObj; } }

    //モデルロードが終わっているかどうか
    public bool ModelLoadEnd {
        get {
            // No model counts as loaded, so callers waiting on this do not stall when nothing is
            // shown.
            return m_previewObj == null ? true : !m_previewObj.isLoading;
        }
    }

    //表示領域Rect
    public Rect PreviewViewPort {
		// Without a camera, the built-in default rect is reported and the setter does nothing.
		get { return m_previewCamera == null ? DefaultPreviewViewPort : m_previewCamera.rect;}
        set { if (m_previewCamera != null) m_previewCamera.rect = value; }
    }

	//表示領域(モデル)のサイズ
	//Orthographicで調整
	public float PreviewCameraSize {
		get { return m_previewCamera == null ? DefaultCameraSize : m_previewCamera.orthographicSize; }
		set { if (m_previewCamera != null) m_previewCamera.orthographicSize = value; }
	}

    //表示領域(モデル)の視野角
	//Frustumで調整
    public float PreviewCameraFieldOfView {
        get { return m_previewCamera == null ? DefaultCmaeraFieldOfView : m_previewCamera.fieldOfView; }
        set { if (m_previewCamera != null) m_previewCamera.fieldOfView = value; }
    }

	//表示するモデルが所持しているアバターのステータスを取得・設定
	private AvatarDisplay m_baseAvatar = null;
	public AvatarDisplay BaseAvatar {
		get { return m_baseAvatar; }
		set { m_baseAvatar = value; }
	}

    //アクティブ状態
    public bool CameraActive {
        // Reports only the main preview camera's state, but the setter switches both cameras.
        get { return m_previewCamera ? m_previewCamera.gameObject.activeInHierarchy : false; }
        set {
            if (m_previewCamera != null)  m_previewCamera.gameObject.SetActive(value);
            if (m_previewUICamera != null) m_previewUICamera.gameObject.SetActive(value);
        }
    }

    public bool ModelDisp {
        get { return CameraActive; }
        set {
            if (value) {
                // Turning the display on is refused when there is no model or its object is
                // inactive, so the cameras stay off rather than render an empty view.
                CameraActive = (PreviewModel != null && PreviewModel.gameObject.activeSelf == true);
            }
            else {
                CameraActive = false;
            }
        }
    }

    private bool isRotateModel {
        // Rotation needs a model that has finished loading. ReleaseTouchCheck drops any tracked
        // finger or drag once this turns false.
        get { return (m_previewObj != null && ModelLoadEnd); }
    }

    private bool isUseFingerID {
        get { return m_rotType == ModelRotCtrlType.USE_FINGER_ID; }
    }

    /// <summary>
    /// Write-only. Awake switches the lights off, and they stay off until a caller sets this.
    /// </summary>
    public bool LightsActive
    {
        set
        {
            if (m_previewLights != null)
            {
                CommonUtilBase.SetActiveRecursively(m_previewLights, value);
            }
        }
    }

    [SerializeField] UILabel m_resetButtonLabel = null;
    [SerializeField] GameObject m_previewLights = null;

    public GameObject resetButton {
        // Expects the label to sit directly under the button object, and needs m_resetButtonLabel
        // to be assigned.
        get { return m_resetButtonLabel.transform.parent.gameObject; }
    }

    #region MonoBehavior
    protected override void Awake() {
        base.Awake();

        //ゲーム開始時の設定を保存
        DefaultCameraSize = m_previewCamera.orthographicSize;
        // These defaults come from the camera as it is set up in the scene and override the inline
        // values, so every later reset returns to this state.
        DefaultCmaeraFieldOfView = m_previewCamera.fieldOfView;

        DefaultCameraLocalPos = m_previewCamera.transform.localPosition;

        // ネットクラスの設定
        if ( SceneManager.netManager != null )
		{
			// Without a network manager the base avatar stays null, and equipment previews start
			// from CreateNull.
			m_netManager = SceneManager.netManager;
			m_baseAvatar = m_netManager.mainPlayer.FieldPlayerCtrl.GetAvatar;
		}

        // May still be null here; LateUpdate searches again every frame until one is found.
        m_touch = CommonUtilBase.FindUnityComponent<TouchManager>();

        // The original parent is remembered before the object is detached. Update destroys this
        // object once that parent is gone, so a preview created under a parent lives only as long
        // as that parent.
        if (transform.parent != null) {
            m_isParentSave = true;
            m_saveParent = transform.parent;
        }
        transform.parent = null;
        // Moved 1000 units below the origin, away from the rest of the scene. The scale is reset
        // because the parent's scale no longer applies.
        transform.position = new Vector3(0.0f, -1000.0f, 0.0f);
        transform.localScale = Vector3.one;

        LightsActive = false;

        // The camera rect and model transform defaults are stored before any model exists;
        // CheckPreviewObj applies them when the model is created.
        ResetPreviewCamera();
        ResetModelTransform();

        /* エモーションの攻撃硬直 */
        ConstElement constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find("EmotionEndTime");
        // The first value of this constant replaces the second-stage multiplier. float.Parse
        // throws if that text is not a number.
        if (constEle != null)
        {
            m_emotionEndTime = float.Parse(constEle.value[0], CultureInfo.InvariantCulture);
        }

        // The clip range is set after the defaults are captured, so resets never change it.
        m_previewCamera.farClipPlane = 300;
        m_previewCamera.nearClipPlane = 0.03f;

        if( m_viewPort )
        {
            // Set once; the viewport keeps whichever NGUI camera was current during Awake.
            m_viewPort.sourceCamera = UICamera.currentCamera;
        }
    }

    void Start() {
        if (m_resetButtonLabel != null)
        {
            m_resetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_RESET);	//リセットボタン
        }

        // The cameras stay on only if a model already exists and is active in the hierarchy; &=
        // can switch them off but never on.
        CameraActive &= (m_previewObj != null && m_previewObj.gameObject.activeInHierarchy);
    }

    void Update() {

        // A preview created without a parent never enters this branch, so it is never destroyed
        // this way.
        if (m_isParentSave) {
            if (m_saveParent == null) {
                GameObject.Destroy(this.gameObject);
                return;
            }
        }
    }
 
    //Update → 操作(プレビューポジション更新) → カメラ処理 → LateUpdate にしたいため、LateUpdate
    protected override void LateUpdate() {
        // Searched again each frame because the TouchManager may only appear after Awake.
        if (m_touch == null) {
            m_touch = CommonUtilBase.FindUnityComponent<TouchManager>();
        }

        //UI用のカメラを合わせる。
        if (m_previewUICamera!= null && m_previewCamera != null) {
            // The UI camera copies the preview rect every frame, so it stays over the same area
            // after any viewport change.
            m_previewUICamera.rect = m_previewCamera.rect;
            m_previewUICamera.orthographicSize = 1;
        }

        // Pinch is handled first so that m_isPinch is current before the rotation branch reads it.
        // It runs even when rotation control is off.
        PinchZoom();

        if (m_rotType != ModelRotCtrlType.NOT_CONTROL)
        {
            //指のIDが確定していないならタッチチェック、1つの指を追跡中ならマウスチェックをしない
            //モデルが有効になっていないならチェック自体をしない
            if ((m_fingerId < 0 && isRotateModel && isUseFingerID) || (m_rotStart == false && isRotateModel && !isUseFingerID)) {
                // Nothing is tracked yet: TouchCheck looks for a new finger, or for the cursor
                // inside the preview.
                TouchCheck();
            }
            //回転開始時ではないから指を離した時の処理
            else {
                //対象の指を離した時に初期化（内部で判定して初期化）
                ReleaseTouchCheck();
                // ピンチイン、ピンチアウトのときはキャラクター回転は行わない.
                if ( m_isPinch == false )
                {
                    //対象の指が離れていないならタッチの動きでモデルを回転させる
                    if ((m_fingerId >= 0 && isUseFingerID) || (m_rotStart == true && !isUseFingerID)) {
                        if (m_touch != null && isRotateModel && !m_isPinch) {
                            // Ｘ：Ｙの移動量が、モデルの回転の移動量 > カメラの移動量で + EnableMoveCamera false なら回転
                            if (Mathf.Abs(m_touch.deltaMousePos.x) > Mathf.Abs(m_touch.deltaMousePos.y) || EnableMoveCamera == false) {
                                // Mostly horizontal drags rotate the model: a drag across the full
                                // screen width turns it 360 degrees, so 100 pixels on a 1000 pixel
                                // wide screen gives 36 degrees, applied as a negative angle about
                                // the up axis.
                                float rotAmount = 360f * (m_touch.deltaMousePos.x / Screen.width);
                                m_previewObj.transform.Rotate(Vector3.up, -rotAmount);
                            }
                            // カメラの移動量 > モデルの回転の移動量   
                            else {
                                // Mostly vertical drags pan only the camera height, through
                                // CalcYPosition; x and z are kept.
                                m_previewCamera.transform.localPosition =
                                    new Vector3(m_previewCamera.transform.localPosition.x,
                                                CalcYPosition(m_touch.deltaMousePos.y),
                                                m_previewCamera.transform.localPosition.z);
                            }
                        }
                    }
                }
            }
            // Key and pad rotation and key zoom run every frame in both tracking modes, alongside
            // touch handling.
            RotateModelKey();
            ZoomModelKey();
        }
    }

    /// <summary>
    /// Turns a vertical pixel delta into a clamped camera height. The delta divided by screen
    /// height and times CameraMoveSpeed is subtracted, so on a 1000 pixel high screen a 200 pixel
    /// upward drag at speed 1 lowers the camera by 0.2. The result is clamped to the pan limits.
    /// </summary>
    float CalcYPosition(float deltaPos)
    {
        float ret = -1.0f * (deltaPos / Screen.height) * CameraMoveSpeed
            + m_previewCamera.transform.localPosition.y;

        // 設定した上限下限の範囲に抑える
        if (CameraPosAbsUpLimit < ret) { return CameraPosAbsUpLimit; }
        else if (CameraPosAbsDownLimit > ret) { return CameraPosAbsDownLimit; }

        return ret;
    }

    protected virtual void OnDestroy() {
        // The model is released together with this component.
        DestroyModel();
    }

    #endregion

    /// <summary>
    /// エモーション更新関数
    /// </summary>
    public void EmotionUpdate()
    {
        // Weapon category and dual type stay 0 when no emotion entry is found. When the entry's
        // weapon_category is 0, the model's equipped weapon category and dual type are used;
        // otherwise 255 and 0 are passed to the motion lookup.
        byte weaponCategory = 0;
        byte dual_type = 0;
        string motion_name = null;
        float animLength = 0.0f;

        // Each state waits until m_EmotionEndTime has passed, then looks up its motion and sets a
        // new deadline, moving Start to Play to End to None. A missing motion sends the machine
        // straight to None and clears effects.
        switch (m_EmotionMode)
        {
            case EmotionState.StartState:
                //一個目のモーション再生待ち
                if (m_EmotionEndTime < System.DateTime.Now)
                {
                    emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.findShop(m_EmotionId, true);
                    if (emotionEle == null)
                    {
                        m_EmotionMode = EmotionState.NoneState;
                        //前回のエフェクトリセット
                        m_previewObj.EmotionEffectInit();
                        break;
                    }
                    // The state advances before the motion lookup, so a failed lookup below can
                    // still change it to None.
                    m_EmotionMode = EmotionState.PlayState;

                    m_previewObj.SetupEmotionEffectRandomValue();
                    m_previewObj.StartEmotion(emotionEle);
                    if (emotionEle != null)
                    {
                        weaponCategory = (emotionEle.weapon_category == 0 ? m_previewObj.equip_weapon_category : (byte)255);
                        dual_type = (emotionEle.weapon_category == 0 ? m_previewObj.dual_weapon_type : (byte)0);
                    }

                    SysmotionElement sysMotionElem = GlobalResources.GLOBAL_RESOURCES.sysMotionData.findElem
                        (
                            (byte)m_previewObj.GetAvatar.sex_no,
                            weaponCategory,
                            dual_type,
                            emotionEle.motion_type1
                        );
                    if (sysMotionElem == null)
                    {
                        m_EmotionMode = EmotionState.NoneState;
                        //前回のエフェクトリセット
                        m_previewObj.EmotionEffectInit();
                        break;
                    }
                    motion_name = (sysMotionElem.motion_name != null ? sysMotionElem.motion_name : null);
                    // Length order: the configured play time is used first, a matching
                    // AnimationState on the model replaces it, and the loaded clip's length is
                    // used only if the result is still 0.
                    animLength = emotionEle.motion1_playTime;
                    foreach (AnimationState state in m_previewObj.charAnim)
                    {
                        if (state.name == motion_name)
                        {
                            animLength = state.length;
                        }
                    }

                    // m_EmotionEndTime is written only when this clip callback runs, so until then
                    // the previous deadline stays in force.
                    sysMotionElem.GetAnimationClip((AnimationClip animation_clip) =>
                    {
                        if (animLength == 0.0f)
                        {
                            animLength = animation_clip.length;
                        }
                        m_EmotionEndTime = System.DateTime.Now.AddSeconds((double)(animLength));
                    });
                }
                break;
            case EmotionState.PlayState: 
                if(m_EmotionEndTime < System.DateTime.Now)
                {
                    emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.findShop(m_EmotionId, true);
                    m_EmotionMode = EmotionState.EndState;

                    if (emotionEle != null)
                    {
                        weaponCategory = (emotionEle.weapon_category == 0 ? m_previewObj.equip_weapon_category : (byte)255);
                        dual_type = (emotionEle.weapon_category == 0 ? m_previewObj.dual_weapon_type : (byte)0);

                        // An empty second motion ends the sequence here, with no second or third
                        // stage.
                        if (emotionEle.motion_type2 == "")
                        {
                            m_EmotionMode = EmotionState.NoneState;
                            //前回のエフェクトリセット
                            m_previewObj.EmotionEffectInit();
                            break;
                        }
                    }

                    SysmotionElement sysMotionElem = GlobalResources.GLOBAL_RESOURCES.sysMotionData.findElem
                        (
                            (byte)m_previewObj.GetAvatar.sex_no,
                            weaponCategory,
                            dual_type,
                            emotionEle.motion_type2
                        );

                    if (sysMotionElem == null)
                    {
                        m_EmotionMode = EmotionState.NoneState;
                        //前回のエフェクトリセット
                        m_previewObj.EmotionEffectInit();
                        break;
                    }

                    motion_name = (sysMotionElem.motion_name != null ? sysMotionElem.motion_name : null);

                    // Unlike the other stages, no configured play time is used, so the length
                    // comes only from the model's AnimationState or the clip.
                    animLength = 0.0f;
                    foreach (AnimationState state in m_previewObj.charAnim)
                    {
                        if (state.name == motion_name)
                        {
                            animLength = state.length;
                        }
                    }

                    sysMotionElem.GetAnimationClip((AnimationClip animation_clip) =>
                    {
                        if (animLength == 0.0f)
                        {
                            animLength = animation_clip.length;
                        }

                        // The second stage is held for its length times the multiplier, which is
                        // 2.0 unless Awake loaded another value; a 1.5 second motion is held for 3
                        // seconds. Weapon transforms are reset before the crossfade call, all
                        // inside the callback.
                        m_EmotionEndTime = System.DateTime.Now.AddSeconds((double)(animLength * m_emotionEndTime));

                        m_previewObj.InitWeaponTrans();
                        m_previewObj.AnimCrossFadeWrapper
                        (
                            GlobalResources.GLOBAL_RESOURCES.sysMotionData.findElem
                            (
                                (byte)m_previewObj.GetAvatar.sex_no,
                                weaponCategory,
                                dual_type,
                                emotionEle.motion_type2
                            )
                        );
                    });
                }
                break;
            case EmotionState.EndState:
                //三個目のエモーション再生待ち
                if (m_EmotionEndTime < System.DateTime.Now)
                {
                    emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.findShop(m_EmotionId, true);
                    // Effects are cleared and the state set to None before the third motion is
                    // looked up, so NoneState finishes the emotion once this motion's deadline
                    // passes.
                    m_EmotionMode = EmotionState.NoneState;

                    //前回のエフェクトリセット
                    m_previewObj.EmotionEffectInit();

                    if (emotionEle != null)
                    {
                        weaponCategory = (emotionEle.weapon_category == 0 ? m_previewObj.equip_weapon_category : (byte)255);
                        dual_type = (emotionEle.weapon_category == 0 ? m_previewObj.dual_weapon_type : (byte)0);
                    }

                    SysmotionElement sysMotionElem = GlobalResources.GLOBAL_RESOURCES.sysMotionData.findElem
                    (
                        (byte)m_previewObj.GetAvatar.sex_no,
                        weaponCategory,
                        dual_type,
                        emotionEle.motion_type3
                    );

                    if (sysMotionElem == null)
                    {
                        m_EmotionMode = EmotionState.NoneState;
                        //前回のエフェクトリセット
                        m_previewObj.EmotionEffectInit();
                        break;
                    }

                    motion_name = (sysMotionElem.motion_name != null ? sysMotionElem.motion_name : null);

                    animLength = emotionEle.motion3_playTime;
                    foreach (AnimationState state in m_previewObj.charAnim)
                    {
                        if (state.name == motion_name)
                        {
                            animLength = state.length;
                        }
                    }

                    sysMotionElem.GetAnimationClip((AnimationClip animation_clip) =>
                    {
                        if (animLength == 0.0f)
                        {
                            animLength = animation_clip.length;
                        }
                        m_previewObj.AnimPlayWrapper(sysMotionElem);
                        m_EmotionEndTime = System.DateTime.Now.AddSeconds((double)(animLength));
                        // Standby is queued to follow the third motion.
                        m_previewObj.charAnim.CrossFadeQueued(m_previewObj.GetAnimationName(FieldPlayerController.ActionAnimationType.Standby));
                    });
                }
                break;
            case EmotionState.NoneState:
                //暫く表示してエモーションを終了する。
                if (isEmotioning && m_EmotionEndTime < System.DateTime.Now)
                {
                    // isEmotioning keeps this branch idle after EmotionInit has run once.
                    m_previewObj.EmotionInit();
                    isEmotioning = false;
                }
                break;
        }
    }

    //対象UIカメラに触れているかの検査（子クラス側被りでもオーバーライド可能）
    protected virtual bool isPreviewCameraTouch(Vector2 _touchPos) {
		if (m_previewCamera != null) {
            // Viewport coordinates run from 0 to 1 across the camera rect, and the edges count as
            // inside. With rect x 0.507 and width 0.35 on a 1000 pixel wide screen, x from about
            // 507 to 857 pixels is inside.
            Vector3 judgePos = m_previewCamera.ScreenToViewportPoint(new Vector3( _touchPos.x, _touchPos.y,0));
			if (judgePos.x >= 0.0f && judgePos.x <= 1.0f && judgePos.y >= 0.0f && judgePos.y <= 1.0f) {
				return true;
			}
        }
		return false;
    }

    /// <summary>
    /// モデルをK/Lキーとパッドの左右で回転させる
    /// </summary>
    void RotateModelKey()
    {
        //<--方向に動かす
        if (m_previewObj == null)
        {
            return;
        }

        int input_lr = 0;
        if (Input.GetKey(KeyCode.L))
        {
            input_lr = 1;
        }
        else if (Input.GetKey(KeyCode.K))
        {
            input_lr = -1;
        }

        // The pad wins over the keys when both are held. Either input turns the model at 180
        // degrees per second; L and right turn it by a negative angle.
        if (PadController.inst.isDown(ControllerAnalogSticks.RIGHT))
        {
            input_lr = 1;
        }
        else if (PadController.inst.isDown(ControllerAnalogSticks.LEFT))
        {
            input_lr = -1;
        }

        if (input_lr == 1)
        {
            m_previewObj.transform.Rotate(Vector3.up, -180.0f * Time.deltaTime);
        }
        else if (input_lr == -1)
        {
            m_previewObj.transform.Rotate(Vector3.up, 180.0f * Time.deltaTime);
        }
    }

    /// <summary>
    /// モデルをI/Oキーとマウスホイールでズームする
    /// </summary>
    void ZoomModelKey()
    {
        // ズーム許可フラグ
        if (!m_enableZoom) { return; }
        if (m_previewObj == null) { return; }
        if (m_previewCamera == null) { return; }

        float nearClipPlane = m_previewCamera.orthographicSize;
        float fieldOfView = m_previewCamera.fieldOfView;    //2022/11/30 ViewPortのカメラのFullSize変更に伴い修正
        float amount = 0.0f;
        //ショートカットキーでのズーム操作
        if (Input.GetKey(KeyCode.I))
        {
            nearClipPlane -= 0.05f;
            amount = -0.5f;
        }
        else if (Input.GetKey(KeyCode.O))
        {
            nearClipPlane += 0.05f;
            amount = 0.5f;
        }
        //カーソルでのズーム操作
        else if (isPreviewCameraTouch(Input.mousePosition))   //090602ShopList修正 背景画像が小さくなるようにtouch([0,0]-[1,1])を補正
        {
            nearClipPlane += Input.GetAxis("Mouse ScrollWheel");
            amount = Input.GetAxis("Mouse ScrollWheel");
        }
        // The size is clamped on every call, even without input, so a size outside the limits
        // returns into range on the next frame.
        m_previewCamera.orthographicSize = Mathf.Clamp(nearClipPlane, ZoomUpOrthoLimit, ZoomOutOrthoLimit);

        if( m_viewPort != null ){
            // The viewport follows the wheel axis alone, whatever the keys or cursor position, and
            // is clamped to the doubled orthographic limits.
            m_viewPort.fullSize = Mathf.Clamp( m_viewPort.fullSize + Input.GetAxis( "Mouse ScrollWheel" ), ZoomUpViewPortLimit, ZoomOutViewPortLimit );    //2022/11/30 モデル表示部のカメラ変更に伴い修正
        }

        // Called even when amount is 0; the camera then stays where it is, though Dolly may still
        // report a move.
        Dolly(amount);
    }

    /// <summary>
    /// カメラとプレビューモデルの位置から近づける距離を算出
    /// </summary>

    protected bool Dolly(float delta)
    {
        Vector2 preview_pos_xz = new Vector2(m_previewObj.transform.position.x, m_previewObj.transform.position.z);
        Vector3 camera_forward = m_previewCamera.transform.forward.normalized;
        Vector3 camera_pos = m_previewCamera.transform.position;

        // The proposed camera position lies delta units along the camera's forward vector; a
        // negative delta moves the camera back.
        Vector3 move_target = camera_pos + camera_forward * delta;

        // The offset to the model is flattened to the ground plane. A negative dot product with
        // forward means the target has passed the model, and the move is refused.
        Vector3 diff_vec = m_previewObj.transform.position - move_target;
        Vector3 diff_xz_vec = new Vector3(diff_vec.x, 0.0f, diff_vec.z);

        //襟首を掴んでいるとき内積が0未満になる
        if (Vector3.Dot(camera_forward, diff_xz_vec) < 0.0f)
        {
            return false;
        }

        Vector2 new_preview_pos_xz = new Vector2(m_previewObj.transform.position.x, m_previewObj.transform.position.z);
        Vector2 new_camera_pos_xz = new Vector2(move_target.x, move_target.z);

        //近づく以上離れるとき(入力値が正)は遠くなるようにする
        if ((new_preview_pos_xz - new_camera_pos_xz).sqrMagnitude > DollyInLimit * DollyInLimit)
        {
            // The squared distances are compared. With limits 1 and 5, a squared distance of 4
            // passes, while 0.81 or 25 does not. Returns whether the camera moved.
            if ((new_preview_pos_xz - new_camera_pos_xz).sqrMagnitude < DollyOutLimit * DollyOutLimit)
            {
                m_previewCamera.transform.position = move_target;
                return true;
            }
        }
        return false;
    }
    
    //--- interface 関数群 ------------------------
    public void PreviewStart() {
        // Every overload switches the cameras on, restores the default zoom and makes sure a model
        // exists before passing it an avatar and the preview camera. This one shows the stored
        // base avatar, which may be null.
        CameraActive = true;
        ResetPreviewCameraSize();
        CheckPreviewObj();
        m_previewObj.DisplayStart(m_baseAvatar, previewCamera);
    }
    
    public void PreviewStart(AvatarDisplay _avatar) {
        CameraActive = true;
        ResetPreviewCameraSize();
        CheckPreviewObj();
        m_previewObj.DisplayStart(_avatar, previewCamera);
    }
    
    /// <summary>
    /// Shows the base avatar with one item put on in the given slot.
    /// </summary>
    public void PreviewStart(int _equipItemId, EquipSite _eqSite) {
        CameraActive = true;
        ResetPreviewCameraSize();
        CheckPreviewObj();
        AvatarDisplay avatar = CreateEquipChangeAvatar(_equipItemId, _eqSite);
        m_previewObj.DisplayStart(avatar, previewCamera);
    }

    /// <summary>
    /// Shows the base avatar with every non-zero id among the nine put on; 0 keeps the current
    /// slot.
    /// </summary>
    public void PreviewStart(int _equipItemIdRightHand, int _equipItemIdLeftHand, int _equipItemIdHead,
                             int _equipItemIdTops, int _equipItemIdBottoms,
                             int _equipItemIdAcce1, int _equipItemIdAcce2, int _equipItemIdAcce3, int _equipItemIdAcce4) {
        CameraActive = true;
        ResetPreviewCameraSize();
        CheckPreviewObj();
        AvatarDisplay avatar = UpdatePreviewAvatarDisplay(_equipItemIdRightHand, _equipItemIdLeftHand, _equipItemIdHead,
                                                          _equipItemIdTops, _equipItemIdBottoms,
                                                          _equipItemIdAcce1, _equipItemIdAcce2, _equipItemIdAcce3, _equipItemIdAcce4);
        m_previewObj.DisplayStart(avatar, previewCamera);
    }

    public void PreviewStart(ItemElement _item_info) {
        CameraActive = true;
        ResetPreviewCameraSize();

        // Items that are not equipment only switch the cameras on and reset zoom; no model is
        // created or changed.
        if (isEnableItemKind(_item_info)) {
            EquipSite eq_site = GetEquipSite(_item_info);
            // Armour items that map to an accessory slot are not shown either.
            if (eq_site == EquipSite.Accessory_3 || eq_site == EquipSite.Accessory_4 || eq_site == EquipSite.Accessory_5 || eq_site == EquipSite.Accessory_6) {
                if (_item_info.isArmor) {
                    return; //アーマーの場合、表示しない
                }
            }

            PreviewStart(_item_info.itemNo, eq_site);
        }
    }

    public void PreviewEnd() {
        // The cameras go off before the model is released.
        CameraActive = false;
        DestroyModel();
    }

    public void ResetRootPos() {
        // The world position resets the height, then local x and z are zeroed while the new local
        // y is kept.
        transform.position = new Vector3(0.0f, -1000.0f, 0.0f);
        transform.localPosition = new Vector3(0.0f, transform.localPosition.y, 0.0f);
    }
    
    public void ResetModelTransform() {
        ModelPos = DefaultModelPos;
        ModelAngle = DefaultModelRot;
        ModelScale = DefaultModelScale;
    }

	/// <summary>
	/// カメラを初期値にもどす
	/// </summary>
	public void ResetPreviewCamera()
	{
		ResetPreviewCamera( DefaultPreviewViewPort );
	}

	/// <summary>
	/// カメラを指定した値にもどす
	/// </summary>
	/// <param name="initialRect">カメラの表示領域</param>
	public void ResetPreviewCamera( Rect initialRect)
	{
		if (m_previewCamera != null) m_previewCamera.rect = initialRect;
	}

	/// <summary>
	/// カメラの表示領域をカメラの初期値にもどす
	/// </summary>
	public void ResetPreviewCameraSize()
	{
		// Restores zoom only; the camera position and model rotation are left as they are.
		PreviewCameraSize = DefaultCameraSize;

		if( m_viewPort != null ){
            m_viewPort.fullSize = DefaultViewPortFullSize;
		}

		PreviewCameraFieldOfView = DefaultCmaeraFieldOfView;
	}
    #region ショップアイテムのプレビューに対応
	/// <summary>
	/// カメラとモデルの表示位置を強制的に変える
	/// </summary>
	public void SetPreviewCameraSetting(Vector3 backSpritePos, Vector3 backSpriteScale)
	{
		// Placement is worked out by CommonUtil from the background sprite's position and scale.
		CommonUtil.SetPreviewCameraSetting( m_previewCamera, backSpritePos, backSpriteScale );
	}
    #endregion

	/// <summary>
	/// モデルを生成
	/// </summary>
    protected virtual void CheckPreviewObj() {

        GameObject preview_model = null;

        // Created once and reused. The model is a child of this object, so the stored position and
        // scale are local to the parked root.
        if (m_previewObj == null) {
            preview_model = new GameObject("PreviewModel");
            m_previewObj = preview_model.AddComponent<AvatarPreviewPlayer>();

            preview_model.transform.parent = this.transform;
            preview_model.transform.localRotation = Quaternion.identity;
            preview_model.transform.localPosition = m_ModelPos;
            preview_model.transform.localScale = m_ModelScale;
        }
        // Rotation is reapplied even to an existing model, so any drag rotation is undone when a
        // new preview starts.
        m_previewObj.transform.localEulerAngles = m_ModelRot;
    }

	/// <summary>
	/// アバターの状態を不正アクセサリ表示調整用に置き換え
	/// </summary>
	private void CheckOverlapAccessoryModelGroupId(ref AvatarDisplay avatarDisplay)
	{
		ItemData itemData = GlobalResources.GLOBAL_RESOURCES.itemData;

		EquipSite[] eqSite = {
			 EquipSite.Accessory_3,EquipSite.Accessory_4,
			 EquipSite.Accessory_5,EquipSite.Accessory_6
		};

		ItemElement[] acceItem = new ItemElement[] {
			 itemData.find(avatarDisplay.acce1_id_org),
			 itemData.find(avatarDisplay.acce2_id_org),
			 itemData.find(avatarDisplay.acce3_id_org),
			 itemData.find(avatarDisplay.acce4_id_org)
		};

		// When two accessories share a modelGroupID, the later one is dropped and the earlier one
		// kept. For example, if acce1 and acce3 share a group, Accessory_5 is cleared.
		for (int i = 0; i < acceItem.Length; i++) {
			if (acceItem[i] == null) { continue; }
			for (int j = i + 1; j < acceItem.Length; j++) {
				if (acceItem[j] == null) { continue; }
				if (acceItem[i].modelGroupID == acceItem[j].modelGroupID) {
					acceItem[j] = null;
				}
			}
		}

		// Every null entry clears its slot by setting id 0. This covers both duplicates and ids
		// for which find returned null.
		for (int i = 0; i < eqSite.Length && i < acceItem.Length; i++) {
			if (acceItem[i] == null) {
				avatarDisplay.SetEquipItemId(0, eqSite[i]);
			}
		}
	}

	/// <summary>
	/// 装備変更したアバターの情報を作る
	/// </summary>
	private AvatarDisplay CreateEquipChangeAvatar(int _equipItemId, EquipSite _eqSite) {

        // Starts from the base avatar's values through set when there is a base avatar, otherwise
        // from CreateNull.
        AvatarDisplay avatar = AvatarDisplay.CreateNull();

		if (m_baseAvatar != null) {
			avatar.set(m_baseAvatar);
		}

		// 性別に違う装備だった場合、性別を変更しデフォルト装備へ変更する。
		if (isEnableGender(_equipItemId, avatar.sex_no) == false) {
			// If the item does not fit the avatar's gender, the whole avatar is replaced by the
			// other gender's default avatar, so the base equipment is lost. Any other sex_no value
			// keeps the avatar as it is.
			if (avatar.sex_no == (int)SexType.Male) {
				avatar = CreateDefaultAvatar((int)SexType.Female);
			}
			else if (avatar.sex_no == (int)SexType.Female) {
				avatar = CreateDefaultAvatar((int)SexType.Male);
			}
		}

		//複合鎧を装備している場合外す
		SetupCompositeArmor(_equipItemId, ref avatar);
		//これから付けようとしている鎧と被る部分のある複合鎧を外す
		RemoveCheckCompositeArmor(_equipItemId, ref avatar);

		// 「両手持ち」の武器を選択した場合、左手に装備されている武器を解除する
		if ((_eqSite == EquipSite.LeftHand) && CheckTowHandWeapon(avatar.rightweapon_id_org)) {
			// Reached when the new item goes to the left hand while the right holds a two-handed
			// weapon: the default right weapon is put back first.
			avatar.SetEquipItemId(GameConstants.DEFAULT_RIGHT_WEAPON_NO, EquipSite.RightHand);
		}

        // The item goes on after the gender swap and the armour clean-up, so those steps cannot
        // remove it; the accessory pass that follows can still clear an accessory slot.
        avatar.SetEquipItemId(_equipItemId, _eqSite);

		// 耳栓型アクセサリを修正
		CheckOverlapAccessoryModelGroupId(ref avatar);

        return avatar;
    }

	/// <summary>
	/// 装備一新したアバターの情報を作る
	/// </summary>
	private AvatarDisplay UpdatePreviewAvatarDisplay(int _equipItemIdRightHand, int _equipItemIdLeftHand, int _equipItemIdHead,
                                                     int _equipItemIdTops, int _equipItemIdBottoms,
                                                     int _equipItemIdAcce1, int _equipItemIdAcce2, int _equipItemIdAcce3, int _equipItemIdAcce4) {

        AvatarDisplay avatar = AvatarDisplay.CreateNull();

		if (m_baseAvatar != null) {
			avatar.set(m_baseAvatar);
		}

		bool sexFlag = false;

		// One mismatched item among the nine switches the whole avatar to the other gender's
		// default. Ids the item table does not find pass the check.
		sexFlag = isEnableGender(_equipItemIdRightHand, avatar.sex_no) == false ||
				  isEnableGender(_equipItemIdLeftHand, avatar.sex_no) == false ||
				  isEnableGender(_equipItemIdHead, avatar.sex_no) == false ||
				  isEnableGender(_equipItemIdTops, avatar.sex_no) == false ||
				  isEnableGender(_equipItemIdBottoms, avatar.sex_no) == false ||
				  isEnableGender(_equipItemIdAcce1, avatar.sex_no) == false ||
				  isEnableGender(_equipItemIdAcce2, avatar.sex_no) == false ||
				  isEnableGender(_equipItemIdAcce3, avatar.sex_no) == false ||
				  isEnableGender(_equipItemIdAcce4, avatar.sex_no) == false;
		// Only Male and Female are swapped; any other sex_no value keeps the base avatar.
		if (sexFlag) {
			if (avatar.sex_no == (int)SexType.Male) {
				avatar = CreateDefaultAvatar((int)SexType.Female);
			}
			else if (avatar.sex_no == (int)SexType.Female) {
				avatar = CreateDefaultAvatar((int)SexType.Male);
			}
		}

		// A zero id leaves its slot unchanged.
		if (_equipItemIdRightHand != 0) {
            avatar.SetEquipItemId(_equipItemIdRightHand, EquipSite.RightHand);
        }
		if (_equipItemIdLeftHand != 0) {
			// 「両手持ち」の武器を選択した場合、左手に装備されている武器を解除する
			if (CheckTowHandWeapon(avatar.rightweapon_id_org)) {
				avatar.SetEquipItemId(GameConstants.DEFAULT_RIGHT_WEAPON_NO, EquipSite.RightHand);
			}

            avatar.SetEquipItemId(_equipItemIdLeftHand, EquipSite.LeftHand);
        }
		if( _equipItemIdHead != 0 ){
			avatar.SetEquipItemId(_equipItemIdHead, EquipSite.Head);
		}
		if( _equipItemIdTops != 0 ){
			avatar.SetEquipItemId(_equipItemIdTops, EquipSite.Tops);
		}
		if( _equipItemIdBottoms != 0 ){
			avatar.SetEquipItemId(_equipItemIdBottoms, EquipSite.Bottoms);
		}
		if( _equipItemIdAcce1 != 0 ){
			avatar.SetEquipItemId(_equipItemIdAcce1, EquipSite.Accessory_3);
		}
		if( _equipItemIdAcce2 != 0 ){
			avatar.SetEquipItemId(_equipItemIdAcce2, EquipSite.Accessory_4);
		}
		if( _equipItemIdAcce3 != 0 ){
			avatar.SetEquipItemId(_equipItemIdAcce3, EquipSite.Accessory_5);
		}
		if( _equipItemIdAcce4 != 0 ){
			avatar.SetEquipItemId(_equipItemIdAcce4, EquipSite.Accessory_6);
		}

        //IDで複合鎧かどうかを判別しいていたら設定
		if (_equipItemIdHead != 0 && SetupCompositeArmor(_equipItemIdHead, ref avatar)) {
		}
		else if (_equipItemIdTops != 0 && SetupCompositeArmor(_equipItemIdTops, ref avatar)) {
		}

		// Each new armour piece then clears any composite top it overlaps, checking head, then
		// tops, then bottoms.
		if (_equipItemIdHead != 0) {
			RemoveCheckCompositeArmor(_equipItemIdHead, ref avatar);
		}
		if (_equipItemIdTops != 0) {
			RemoveCheckCompositeArmor(_equipItemIdTops, ref avatar);
		}
		if (_equipItemIdBottoms != 0) {
			RemoveCheckCompositeArmor(_equipItemIdBottoms, ref avatar);
		}
		// 耳栓型アクセサリを修正
		CheckOverlapAccessoryModelGroupId(ref avatar);

        return avatar;
    }

    private AvatarDisplay CreateDefaultAvatar(int _sex_no) {

        return AvatarUtil.CreateDefaultAvatar(_sex_no);
    }

    private void DestroyModel() {
        if (m_previewObj == null) { return; }

        // The reference is dropped at once, so the next CheckPreviewObj builds a new model.
        m_previewObj.enabled = true;
		m_previewObj.DestroyRequest();
        m_previewObj = null;
    }

    private bool isEnableItemKind(ItemElement _item_info) {

        // Only equipment items are previewed. A null item throws here.
        return _item_info.isEquipItem;
    }

	private bool CheckTowHandWeapon(int _equipItemIdRightHand){
		//右手に装備している武器が２Handか判別する。
		ItemElement leftItem_data = GlobalResources.GLOBAL_RESOURCES.itemData.find(_equipItemIdRightHand);

        // Ids not found in the table count as one-handed.
        if (leftItem_data == null) {
            return false;
        }

        return ItemData.IsTwoHanded(leftItem_data);
	}

    private EquipSite GetEquipSite(ItemElement _item_info) {
        // Weapons, and items that are neither weapon nor armour, map to RightHand. Accessories
        // always map to Accessory_3, and every composite armour type maps to Tops.
        EquipSite eq = EquipSite.RightHand;
        if (_item_info.isWeaponCategory) {
            eq = EquipSite.RightHand;
        }
        else if (_item_info.isArmorCategory) {
            if (_item_info.isHead) {
                eq = EquipSite.Head;
            }
            else if (_item_info.isTop) {
                eq = EquipSite.Tops;
            }
            else if (_item_info.isBottom) {
                eq = EquipSite.Bottoms;
            }
            else if (_item_info.isAccessory) {
                eq = EquipSite.Accessory_3;
            }
            else if (_item_info.isShield) {
                eq = EquipSite.LeftHand;
            }
			else if (_item_info.isCompositeHTU) {
				eq = EquipSite.Tops;
			}
			else if (_item_info.isCompositeHT) {
				eq = EquipSite.Tops;
			}
			else if (_item_info.isCompositeTU) {
				eq = EquipSite.Tops;
			}
			else if (_item_info.isCompositeALL) {
				eq = EquipSite.Tops;
			}
        }

        return eq;
    }

    /// <summary>
    /// アバターの性別と一致しているかどうか
    /// </summary>
    private bool isEnableGender(int _equipItemId, int _sex_no) {

        if (m_itemData == null) {
            m_itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
        }

        if (m_itemData != null) {
            ItemElement itemEle = m_itemData.find(_equipItemId);
            // Gender 0 fits every avatar. Otherwise gender minus 1 must equal sex_no, so gender 1
            // matches sex_no 0 and gender 2 matches sex_no 1. Ids that are not found pass.
            if (itemEle != null && itemEle.gender != 0) {
                if (itemEle.gender - 1 != (byte)_sex_no) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Clears the slots that a composite piece covers besides Tops: HTU clears head and bottoms, HT
    /// clears head, TU clears bottoms, and ALL also clears the four accessory slots. Returns true
    /// for any composite armour, even one with none of these four flags.
    /// </summary>
    private bool SetupCompositeArmor(int _equipItemId, ref AvatarDisplay _disp) {

        bool isArmor = false;
        if (m_itemData == null) {
            m_itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
        }

        if (m_itemData != null) {
            ItemElement item_ele = m_itemData.find(_equipItemId);
            if (item_ele != null && item_ele.isCompositeArmor) {
                isArmor = true;

                if (item_ele.isCompositeHTU) {
                    _disp.SetEquipItemId(0, EquipSite.Head);
                    _disp.SetEquipItemId(0, EquipSite.Bottoms);
                }
                else if (item_ele.isCompositeHT) {
                    _disp.SetEquipItemId(0, EquipSite.Head);
                }
                else if (item_ele.isCompositeTU) {
                    _disp.SetEquipItemId(0, EquipSite.Bottoms);
                }
                else if (item_ele.isCompositeALL) {
                    _disp.SetEquipItemId(0, EquipSite.Head);
                    _disp.SetEquipItemId(0, EquipSite.Bottoms);
                    _disp.SetEquipItemId(0, EquipSite.Accessory_3);
                    _disp.SetEquipItemId(0, EquipSite.Accessory_4);
                    _disp.SetEquipItemId(0, EquipSite.Accessory_5);
                    _disp.SetEquipItemId(0, EquipSite.Accessory_6);
                }
            }
        }

        return isArmor;
    }

    /// <summary>
    /// Acts only when the current top is composite armour. A new item that lands in one of the
    /// slots it covers clears all of those slots, then puts the new item back into its own slot.
    /// The first matching flag wins and returns.
    /// </summary>
    private void RemoveCheckCompositeArmor(int _equipItemId, ref AvatarDisplay _disp) {
        if (m_itemData == null) {
            m_itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
        }

        if (m_itemData != null) {
            ItemElement item_ele = m_itemData.find(_disp.tops_id_org);
            if (item_ele != null && item_ele.isCompositeArmor) {
                ItemElement item = m_itemData.find(_equipItemId);
                if (item_ele.isCompositeHTU) {
                    if (item.isHead || item.isTop || item.isBottom) {
                        _disp.SetEquipItemId(0, EquipSite.Head);
                        _disp.SetEquipItemId(0, EquipSite.Tops);
                        _disp.SetEquipItemId(0, EquipSite.Bottoms);
                        if (item.isHead) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Head);
                        }
                        else if (item.isTop) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Tops);
                        }
                        else if (item.isBottom) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Bottoms);
                        }
                        return;
                    }
                }
                if (item_ele.isCompositeHT) {
                    if (item.isHead || item.isTop) {
                        _disp.SetEquipItemId(0, EquipSite.Head);
                        _disp.SetEquipItemId(0, EquipSite.Tops);
                        if (item.isHead) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Head);
                        }
                        else if (item.isTop) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Tops);
                        }
                        return;
                    }
                }
                if (item_ele.isCompositeTU) {
                    if (item.isTop || item.isBottom) {
                        _disp.SetEquipItemId(0, EquipSite.Tops);
                        _disp.SetEquipItemId(0, EquipSite.Bottoms);
                        if (item.isTop) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Tops);
                        }
                        else if (item.isBottom) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Bottoms);
                        }
                        return;
                    }
                }
                if (item_ele.isCompositeALL) {
                    // For ALL, accessories also count, and a new accessory goes into Accessory_3.
                    if (item.isHead || item.isTop || item.isBottom || item.isAccessory) {
                        _disp.SetEquipItemId(0, EquipSite.Head);
                        _disp.SetEquipItemId(0, EquipSite.Tops);
                        _disp.SetEquipItemId(0, EquipSite.Bottoms);
                        _disp.SetEquipItemId(0, EquipSite.Accessory_3);
                        _disp.SetEquipItemId(0, EquipSite.Accessory_4);
                        _disp.SetEquipItemId(0, EquipSite.Accessory_5);
                        _disp.SetEquipItemId(0, EquipSite.Accessory_6);

                        if (item.isHead) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Head);
                        }
                        else if (item.isTop) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Tops);
                        }
                        else if (item.isBottom) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Bottoms);
                        }
                        else if (item.isAccessory) {
                            _disp.SetEquipItemId(_equipItemId, EquipSite.Accessory_3);
                        }
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any running emotion is stopped first. The first stage then begins once startTime seconds
    /// have passed, as EmotionUpdate is called.
    /// </summary>
    public void StartEmotion(int emotionNo, float startTime)
    {
        ResetEmotion();
        m_EmotionId = (byte)emotionNo;
        m_EmotionMode = EmotionState.StartState;
        m_EmotionEndTime = System.DateTime.Now.AddSeconds((double)(startTime));
        isEmotioning = true;
    }

    public void ResetEmotion()
    {
        // Acts only while an emotion is running. It queues standby and resets the model's emotion
        // state, but leaves m_EmotionMode as it is.
        if (isEmotioning && m_previewObj.charAnim != null)
        {
            m_previewObj.charAnim.CrossFadeQueued(m_previewObj.GetAnimationName(FieldPlayerController.ActionAnimationType.Standby));
            m_previewObj.EmotionInit();
            isEmotioning = false;
        }
    }


    private void TouchCheck() {
        // ズーム許可＆タッチが２本以上ならキャラクター回転しない
        if (m_enableZoom && Input.touchCount > 1) {
            m_rotStart = false;
            return;
        }

        // Finger mode takes the first touch that is down inside the preview and records its
        // fingerId through TouchManager.AddUsedFingerId. Position mode only needs the cursor to be
        // inside the preview.
        if (isUseFingerID) {
            for (int i = 0; i < Input.touchCount; ++i) {
                Touch touch = Input.GetTouch(i);
                //1度被ったIDはスルーするためTouch.indexではなくfingerIdを使う
                if (touch.phase == TouchPhase.Began ||
                    touch.phase == TouchPhase.Moved ||
                    touch.phase == TouchPhase.Stationary) {
                    if (isPreviewCameraTouch(touch.position)) {
                        //被せているかを判別するためにidを格納
                        m_fingerId = touch.fingerId;
                        TouchManager.AddUsedFingerId(m_fingerId);
                        break;
                    }
                }
            }
        }
        else {
            if (isPreviewCameraTouch(Input.mousePosition)) {
                m_rotStart = true;
            }
        }
    }

    /// <summary>
    /// Tracking ends when TouchManager no longer lists the finger or the model is unavailable. In
    /// position mode it ends when Input.touchCount is 0 or the model is unavailable.
    /// </summary>
    private void ReleaseTouchCheck() {
        if (isUseFingerID) {
            if (!TouchManager.ContainsFingerId(m_fingerId)) {
                m_fingerId = INVALID_FINGER_ID;
            }

            //モデルのロードが再度開始するなどしたら内部変数の初期化を行う
            if (isRotateModel == false) {
                m_fingerId = INVALID_FINGER_ID;
            }

        }
        else {
            if (Input.touchCount <= 0) {
                m_rotStart = false;
            }

            //モデルのロードが再度開始するなどしたら内部変数の初期化を行う
            if (isRotateModel == false) {
                m_rotStart = false;
            }
        }
    }

    #region OnClickEvent
    /// <summary>
    /// Reset sets the default model rotation as a world rotation, restores the default zoom and
    /// moves the camera to its saved position. Model position and scale are untouched.
    /// </summary>
    public override void OnChildClick(GameObject component) {
        switch (component.name) {
            case "ResetButton":
                m_previewObj.transform.rotation = Quaternion.Euler(DefaultModelRot);
                ResetPreviewCameraSize();

                m_previewCamera.transform.localPosition = DefaultCameraLocalPos;
                break;
        }
    }
    #endregion

    #region ピンチイン ピンチアウト
    /// <summary>
    /// ピンチインとピンチアウトのズーム操作
    /// </summary>
    private void PinchZoom() {
        // ズーム許可フラグ
        if (m_enableZoom == false) { return; }
        // ピンチイン ピンチアウトの状態を更新.
        if (updatePinchState() == false) { return; }

        // With a viewport, only its fullSize changes. Spreading fingers from 200 to 300 pixels
        // apart gives -100, so the size drops by 0.5, and a perspective camera without a viewport
        // also dollies 5 units forward.
        if( m_viewPort != null ) {
            m_viewPort.fullSize = Mathf.Clamp(m_viewPort.fullSize + GetPinchDistanceDiff() * PinchZoomOrthoSlope, ZoomUpViewPortLimit, ZoomOutViewPortLimit);    //2022/11/30 モデル表示部のカメラ変更に伴い修正
        }
        else {
            m_previewCamera.orthographicSize = Mathf.Clamp(m_previewCamera.orthographicSize + GetPinchDistanceDiff() * PinchZoomOrthoSlope, ZoomUpOrthoLimit, ZoomOutOrthoLimit);
            // 引き戻すと良い感じに小さくなるので引き戻しするとき入力値を-1にいつも掛けとく
            if (!m_previewCamera.orthographic)
            {
                Dolly(GetPinchDistanceDiff() * PinchZoomPerseSlope * -1.0f);
            }
        }
    }

    // ピンチイン ピンチアウトの状態を更新.
    private bool updatePinchState() {
        // 現在処理中でなければ.
        if( m_isPinch == false ) {
            // タッチ入力のカウントを取得し 2 以上なら開始とする.
            m_isPinch = ( Input.touchCount >= 2	&&
						  isPreviewCameraTouch( Input.GetTouch( 0 ).position ) &&
						  isPreviewCameraTouch( Input.GetTouch( 1 ).position ) );
        }
        else {
            // タッチ入力のカウントを取得し 2 未満なら終了とする.
            m_isPinch = Input.touchCount >= 2;
        }
        // A pinch starts only when the first two touches are both inside the preview. Once started
        // it lasts while two or more touches exist anywhere, and it blocks rotation meanwhile.
        return m_isPinch;
    }

    // ２本の指の移動距離の差分を取得.
    // ピンチイン、ピンチアウトで値は変化する.
    private float GetPinchDistanceDiff() {
        // Last frame's spacing is rebuilt by subtracting deltaPosition and compared with this
        // frame's spacing. The result is positive when the fingers close, and 0 with fewer than
        // two touches.
        float diff = 0.0f;
        // タッチ入力のカウントは２以上.
        if ( Input.touchCount >= 2 ) {
            Touch touch_a = Input.GetTouch( 0 );	// １本目.
            Touch touch_b = Input.GetTouch( 1 );	// ２本目.

            // 前フレームの位置
            Vector2 current_pos_a = touch_a.position - touch_a.deltaPosition;
            Vector2 current_pos_b = touch_b.position - touch_b.deltaPosition;

            float current_diff = ( current_pos_a - current_pos_b ).magnitude;
            float new_diff = ( touch_a.position - touch_b.position ).magnitude;
            diff = current_diff - new_diff;
        }
        return diff;
    }
    #endregion

    /// <summary>
    /// Marks that no finger is tracked; LateUpdate treats any negative id as free.
    /// </summary>
    private const int INVALID_FINGER_ID = -255;

    private NetManager m_netManager = null;
    private ItemData m_itemData = null;
    private TouchManager m_touch = null;

    /// <summary>
    /// Drag flag for position mode, the counterpart of m_fingerId in finger mode.
    /// </summary>
    private bool m_rotStart = false;
    private bool m_isParentSave = false;
    private Transform m_saveParent = null;

    EmotionElement emotionEle = null;  //エモーションデータ    
    /// <summary>
    /// Absolute local-clock deadline of the current emotion stage.
    /// </summary>
    private System.DateTime m_EmotionEndTime;    //エモーションの破棄時間
    private int m_EmotionId = 0;    //エモーションID
    /// <summary>
    /// A multiplier, not a time: it scales only the second stage's hold.
    /// </summary>
    private float m_emotionEndTime = 2.0f;    //二個目のモーションの再生時間倍率
    /// <summary>
    /// Stages run Start, Play, End, then None, which finishes a running emotion once its deadline
    /// passes.
    /// </summary>
    public enum EmotionState : int
    {
        NoneState = 0,
        StartState,
        PlayState,
        EndState,
    }
    private bool isEmotioning = false;
    private EmotionState m_EmotionMode = EmotionState.NoneState;

    /* ピンチイン ピンチアウト対応 */
    private bool m_isPinch = false;
}
