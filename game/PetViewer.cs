/*
 * Shows one pet's 3D model in a UI panel through its own camera and viewport, and lets the player
 * turn and zoom it. Create builds the panel and starts InitTask, which replaces any earlier model
 * with one loaded from the pet's model path (the low variant below the highest graphics quality),
 * scales it, applies the pet's preview setting to the camera and zoom range, and gives it a copied
 * material with a preview shader. Each LateUpdate then turns the model by auto-rotation, a claimed
 * touch drag, or keys and pad stick, and zooms by pinch, keys or wheel within those limits.
 * DestroyModel and OnDestroy release the copied material.
 */
using UnityEngine;
using System.Collections;

public class PetViewer : UiPanelControl
{
	/// <summary>
	/// Local scale given to every loaded model under the model root.
	/// </summary>
	public static readonly Vector3 MODEL_SCALE = new Vector3(800.0f, 800.0f, 800.0f);
	/// <summary>
	/// Factor applied to the start size of the first particle system under the viewer after a model
	/// loads.
	/// </summary>
	public static readonly float EFFECT_SCALE = 2.0f;

	/// <summary>
	/// Value of m_FingerID while no touch is turning the model.
	/// </summary>
	const int INVALID_FINGER_ID = -255;
	[SerializeField]
	private float m_RotSpeed;
	[SerializeField]
	protected string m_ModelPath;
	[SerializeField]
	private Camera m_Camera;
	[SerializeField]
	protected GameObject m_ModelRoot;
	[SerializeField]
	private UIViewport m_ViewPort;
	[SerializeField]
	private UIViewport m_UIViewPort;
	[SerializeField]
	private Camera m_UICamera;
	[SerializeField]
	private bool m_enableZoom = false;
	[SerializeField]
	private UILabel m_resetButtonLabel;
	
	/// <summary>
	/// Zoom limits are the default view size times these: a view size of 1.6 gives fullSize limits
	/// 0.8 and 3.2.
	/// </summary>
	private static readonly float ZOOMIN_COEFFICIENT = 0.5f;
	private static readonly float ZOOMOUT_COEFFICIENT = 2.0f;
	
	/// <summary>
	/// Rotation the model gets on load and on reset.
	/// </summary>
	private readonly  Vector3 DefaultModelRotation = new Vector3(0, 20, 0);
	/// <summary>
	/// Viewport size the reset restores; InitTask replaces it with the preview setting's view_size
	/// times 0.01.
	/// </summary>
	private float DefalutViewpotSize = 1.6f;

	private float m_ZoomInLimit = 1.0f;
	private float m_ZoomOutLimit = 2.0f;

	private TouchManager m_TouchMane;

	protected GameObject m_Model;	// 生成したモデル
	protected Animation m_AnimCom;	// アニメーションコンポーネント
	protected Material m_Mat;

	/// <summary>
	/// Finger held for drag rotation, registered with TouchManager.AddUsedFingerId while held.
	/// </summary>
	private int m_FingerID;
	private bool m_IsTouchRot;
	public bool IsLoadModel { get { return m_isLoadModel; } }
	protected bool m_isLoadModel = false;
	/// <summary>
	/// Set once two touches start inside the camera viewport, kept while two touches remain.
	/// </summary>
	private bool m_isPinch = false;
	private bool isAutoRotate;
	public bool EnableAutoRotate
	{
		get { return this.isAutoRotate; }
		set { this.isAutoRotate = value; }
	}

	public GameObject ModelRoot { get { return m_ModelRoot; } }
	
	public GameObject Model { get { return m_Model; } }

	/// <summary>
	/// The getter returns false with no model and the setter then does nothing; otherwise the UI
	/// camera is switched along with the model.
	/// </summary>
	public bool EnableModel
	{
		get { return m_Model != null ? m_Model.gameObject.activeSelf : false; }
		set
		{
			if (m_Model != null)
			{
				m_Model.gameObject.SetActive(value);

				if (m_UICamera != null)
				{
					m_UICamera.gameObject.SetActive(value);
				}
			}
		}
	}

    private GraphicsQualityDetailAccess.DETAIL_CATEGORY? gQuality = null;
    /// <summary>
    /// Reads the player's graphics quality from SceneManager on first use and caches it; every
    /// level but HIGHEST counts as low and selects FullLowModelPath.
    /// </summary>
    protected bool isLowGraphic
    {
        get
        {
            if( !gQuality.HasValue )
            {
                gQuality = SceneManager.inst.GQAccess_Current.player;
            }
            return gQuality.Value != GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST;
        }
    }

    protected override void Awake()
	{
		base.Awake();

		// The UI camera stays off until InitTask has placed a model.
		if(m_UICamera!=null){
			m_UICamera.gameObject.SetActive(false);
		}
		m_TouchMane = CommonUtilBase.FindUnityComponent<TouchManager>();
		this.m_ViewPort.sourceCamera = UICamera.mainCamera;
		if(this.m_UIViewPort != null){
			this.m_UIViewPort.sourceCamera = UICamera.mainCamera;
		}
		this.m_RotSpeed = 36f;
		this.EnableAutoRotate = false;
		this.m_FingerID = INVALID_FINGER_ID;
		this.m_IsTouchRot = false;
		// Moves the model root's parent to a fixed point far down the y axis.
		this.m_ModelRoot.transform.parent.position = new Vector3(x: 0.0f, y: -6553600.0f, z: 0.0f);
	}
	
	public static PetViewer	Create(PetsElement petsElement)
	{
		var go = CreateUi(GameConstants.UI_ROOT_PATH, "ui/Pet/PetViewer", false);
		PetViewer petViewer = null;
		
		// Returns null when the panel object was not created; otherwise model loading starts at
		// once.
		if (go != null)
		{
			petViewer = go.GetComponent<PetViewer>();

			petViewer.Init(petsElement);
		}
		
		return (petViewer);
	}

    private void Start()
	{
		if( m_resetButtonLabel != null ){
			m_resetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Settings.Modeling_Reset);
		}
    }

	public void Init(PetsElement petsElement)
	{
		StartCoroutine(InitTask(petsElement));
	}
	
	/// <summary>
	/// Can run again on the same viewer: the previous model and its copied material are destroyed
	/// first, and the new model takes over the old one's active state (active when there was none).
	/// </summary>
	public virtual IEnumerator InitTask(PetsElement petsElement)
	{
		if(m_UICamera!=null){
			m_UICamera.gameObject.SetActive(false);
		}
		bool visible = true;
		if (m_Model != null)
		{
            visible = m_Model.gameObject.activeSelf;
			Destroy(m_Model);

			if (m_Mat != null)
			{
				Destroy(m_Mat);
			}
		}
		m_Model = null;
		m_Mat = null;

		m_ModelPath = isLowGraphic ?
				petsElement.FullLowModelPath :
				petsElement.FullModelPath;

		string err_text = string.Empty;
		UnityEngine.Object resObj = null;
		
		m_isLoadModel = true;
		// On a failed load resObj stays null, so no model is placed, though the UI camera is still
		// switched on below.
		yield return AssetBundleManager.LoadResourceStart(
		                                                  delegate(string error, UnityEngine.Object loaded) {
			err_text = error;
			resObj = loaded;
		},
		                                                  m_ModelPath,	// _path 動的ロード path
		                                                  AssetBundleManager.UnloadTiming.SceneLoad,
		                                                  AssetBundleManager.LOAD_PRIORITY.NORMAL);

		if (resObj != null) {
			m_Model = GameObject.Instantiate(resObj) as GameObject;
		}
		m_isLoadModel = false;
		
		
		
		m_ViewPort.sourceCamera = UICamera.mainCamera;
		if(this.m_UIViewPort != null){
			this.m_UIViewPort.sourceCamera = UICamera.mainCamera;
		}
		
		
		if(m_UICamera!=null){
			m_UICamera.gameObject.SetActive(true);
		}
        if (m_Model) {
            m_Model.transform.parent = m_ModelRoot.transform;
			m_Model.transform.localPosition = Vector3.zero;
			m_Model.transform.localEulerAngles = this.DefaultModelRotation;
			m_Model.transform.localScale = MODEL_SCALE;
			
			// The preview setting row named by the pet gives the camera's local position and the
			// view size; e.g. view_size 160 gives a default fullSize of 1.6 and zoom limits 0.8 to
			// 3.2.
			PreviewSettingElement preview_element = GlobalResources.GLOBAL_RESOURCES.previewSettingData.Find( petsElement.preview_setting );
			this.m_Camera.transform.localPosition = preview_element.camera_position;
			this.DefalutViewpotSize = preview_element.view_size * 0.01f;
			
			this.m_ZoomInLimit = this.DefalutViewpotSize * PetViewer.ZOOMIN_COEFFICIENT;
			this.m_ZoomOutLimit = this.DefalutViewpotSize * PetViewer.ZOOMOUT_COEFFICIENT;
			
			this.m_ViewPort.fullSize = this.DefalutViewpotSize;
			
			m_AnimCom = m_Model.GetComponent<Animation>();
			
			this.ShaderChange();
			
			this.EnableModel = visible;

			// Only the first particle system in the viewer's hierarchy is scaled, once per
			// successful load.
			var ex = this.gameObject.GetComponentInChildren<ParticleSystem>();
			if (ex != null)
			{
				ex.startSize *= PetViewer.EFFECT_SCALE;
			}
		}
		
		
	}
	
	
	/// <summary>
	/// GetComponentInChildren skips inactive objects, so the model is switched on while its
	/// renderer is looked up and then put back. A SkinnedMeshRenderer is preferred over a
	/// MeshRenderer, and only the first found gets a copied material whose shader is the preview
	/// shader matched by the original shader's name; the copy is kept in m_Mat for destruction.
	/// </summary>
	protected virtual void ShaderChange()
	{
		var active_store = m_Model.gameObject.activeSelf;
		this.EnableModel = true;
		var skinned_mesh = m_Model.GetComponentInChildren<SkinnedMeshRenderer>();
		if (skinned_mesh != null)
		{
			m_Mat = new Material(skinned_mesh.sharedMaterial);
			m_Mat.shader = avatargen.shaders.GetPrevModelShader(skinned_mesh.sharedMaterial.shader.name);
			skinned_mesh.sharedMaterial = m_Mat;
		}
		else
		{
			var mesh_renderer = m_Model.GetComponentInChildren<MeshRenderer>();
			if (mesh_renderer != null)
			{
				m_Mat = new Material(mesh_renderer.sharedMaterial);
				m_Mat.shader = avatargen.shaders.GetPrevModelShader(mesh_renderer.sharedMaterial.shader.name);
				mesh_renderer.sharedMaterial = m_Mat;
			}
		}
		this.EnableModel = active_store;
	}
	
	protected override void LateUpdate ()
	{
		// Rotation needs a model; the zoom methods check their own conditions.
		if (m_Model != null)
		{

            RotateModel();
            RotateModelKey ();
        }
        this.PinchZoom();
		this.ZoomModelKey ();
	}

	private void RotateModel()
	{
		// With no held finger, look for a touch that starts a drag; auto-rotation turns the model
		// about world up at m_RotSpeed degrees per second.
		if (!m_IsTouchRot)
		{
			this.TouchCheck();

			if (this.EnableAutoRotate)
			{
				m_Model.transform.forward = Quaternion.Euler(0.0f, m_RotSpeed * Time.deltaTime, 0.0f) * m_Model.transform.forward;
			}
		}
		else
		{
			this.ReleaseTouchCheck();
			this.RotateTouch();
		}
	}

	private void RotateTouch()
	{
		if (m_TouchMane != null)
		{
			// A drag across the full screen width turns the model once: on a 1080-pixel-wide
			// screen a 108-pixel move gives 36 degrees, applied as a negative angle about its up
			// axis.
			float rot = 360.0f * (m_TouchMane.deltaMousePos.x / (Screen.width));
			m_Model.transform.Rotate(Vector3.up, -rot);
		}
	}

	private void TouchCheck()
	{
		// The first touch that is down and lies within the model camera's viewport is claimed;
		// ended or cancelled touches are skipped.
		for (int touchCount = 0; touchCount < Input.touchCount; ++touchCount)
		{
			Touch	touch = Input.GetTouch(touchCount);
			if (touch.phase == TouchPhase.Began ||
			    touch.phase == TouchPhase.Moved ||
			    touch.phase == TouchPhase.Stationary)
			{
				if (IsTouchCameraViewPort(touch.position))
				{
					m_FingerID = touch.fingerId;
					TouchManager.AddUsedFingerId(m_FingerID);
					m_IsTouchRot = true;
					break;
				}
			}
		}
	}

	private void ReleaseTouchCheck()
	{
		// The drag ends once TouchManager no longer lists the finger.
		if (!TouchManager.ContainsFingerId(m_FingerID))
		{
			m_IsTouchRot = false;
			m_FingerID = INVALID_FINGER_ID;
		}
	}

	private bool IsTouchCameraViewPort(Vector2 in_touchPos)
	{
		if (m_Camera != null)
		{
			// Viewport coordinates span 0 to 1 over the camera's rect, bounds included; with no
			// camera every point counts as outside.
			Vector3 pos = m_Camera.ScreenToViewportPoint(new Vector3(in_touchPos.x, in_touchPos.y, 0));
			if (pos.x >= 0f && pos.x <= 1f && pos.y >= 0f && pos.y <= 1f)
			{
				return (true);
			}
		}
		return (false);
	}

	/// <summary>
	/// Model, copied material, path and animation reference are all cleared; a repeated call finds
	/// nothing left to destroy.
	/// </summary>
	public void DestroyModel()
	{
		if (m_Model != null)
		{
			Destroy(m_Model);
		}
		
		if (m_Mat != null)
		{
			Destroy(m_Mat);
		}
		m_Model = null;
		m_Mat = null;
		
		m_ModelPath = string.Empty;
		m_AnimCom = null;
	}


	// 右に回す
	private void RotateModelKey()
	{
		if (m_Model == null)
		{
			return;
		}
		
		int speed = 0;
		if (Input.GetKey(KeyCode.L))
		{
			speed = 1;
		}
		else if (Input.GetKey(KeyCode.K))
		{
			speed = -1;
		}
		
		
		// The pad stick, checked after the keys, overrides them; L or RIGHT_TO_LEFT turn -180
		// degrees per second about the model's up axis, K or LEFT_TO_RIGHT +180.
		if ( PadController.inst.isDown(ControllerAnalogSticks.RIGHT_TO_LEFT) )
		{
			speed = 1;
		} else if( PadController.inst.isDown(ControllerAnalogSticks.LEFT_TO_RIGHT) ){
			speed = -1;
		}
		
		
		
		
		if (speed == 1)
		{
			m_Model.transform.Rotate(Vector3.up, -180.0f * Time.deltaTime);
		}
		else if (speed == -1)
		{
			m_Model.transform.Rotate(Vector3.up, 180.0f * Time.deltaTime);
		}
	}

	void OnDestroy()
	{
		if (m_Mat != null)
		{
			Destroy(m_Mat);
		}
		m_Mat = null;
	}

	// 表示中のモデルをズーム
	private void ZoomModelKey()
	{
        if( !m_enableZoom ){
            return;
        }

		if (m_Model == null)
		{
			return;
		}
		
		if (m_Camera == null)
		{
			return;
		}
		
		if (Input.GetKey(KeyCode.I)){
			this.m_ViewPort.fullSize = Mathf.Clamp(this.m_ViewPort.fullSize + 0.05f, this.m_ZoomInLimit, this.m_ZoomOutLimit);
		}else if(Input.GetKey(KeyCode.O)){
			this.m_ViewPort.fullSize = Mathf.Clamp(this.m_ViewPort.fullSize - 0.05f, this.m_ZoomInLimit, this.m_ZoomOutLimit);
		}else if(this.IsTouchCameraViewPort(Input.mousePosition)){
			this.m_ViewPort.fullSize = Mathf.Clamp(this.m_ViewPort.fullSize + Input.GetAxis("Mouse ScrollWheel"), this.m_ZoomInLimit, this.m_ZoomOutLimit);
		}
	}
	
	// Touch ピンチズーム
	private void PinchZoom()
	{
		if( !m_enableZoom ){
			return;
		}

		if( !this.updatePinchState() ){
			return;
		}
		
		// The change in finger distance, as a share of screen height, scales the whole zoom range:
		// with limits 0.8 and 3.2 on a 1000-pixel-high screen, fingers spreading by 50 pixels give
		// -50 / 1000 * 2.4 = -0.12.
		float pinchDiff = this.GetPinchDistanceDiff() / Screen.height * (this.m_ZoomOutLimit - this.m_ZoomInLimit);
		this.m_ViewPort.fullSize = Mathf.Clamp(this.m_ViewPort.fullSize + pinchDiff, this.m_ZoomInLimit, this.m_ZoomOutLimit);
	}
	
	// Touch ピンチ状態の判定
	private bool updatePinchState()
	{
		if(!this.m_isPinch){
			// A pinch must start with both of the first two touches in the viewport, but continues
			// while at least two touches exist, wherever they are.
			this.m_isPinch = (2 <= Input.touchCount && this.IsTouchCameraViewPort(Input.GetTouch(0).position) && this.IsTouchCameraViewPort(Input.GetTouch(1).position));
		}else{
			this.m_isPinch = (2 <= Input.touchCount);
		}
		
		return this.m_isPinch;
	}
	
	// Touch ピンチ距離の差分
	private float GetPinchDistanceDiff()
	{
        float diff = 0f;
		if (2 <= Input.touchCount){
			Touch	touch1 = Input.GetTouch(0);
			Touch	touch2 = Input.GetTouch(1);
			
			// Each previous position is the current one minus its frame delta; the result is
			// positive when the fingers close and 0 with fewer than two touches.
			Vector2 prePosition0 = touch1.position - touch1.deltaPosition;
			Vector2 prePosition1 = touch2.position - touch2.deltaPosition;
			
			float prevMagnitude = (prePosition0 - prePosition1).magnitude;
			float currentMagnitude = (touch1.position - touch2.position).magnitude;
			
			
			diff = prevMagnitude - currentMagnitude;
		}
		
		return diff;
	}

	/// <summary>
	/// ボタンが押されたときの処理
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// Only the object named ResetButton is handled, and only while the model is active in the
		// hierarchy; it restores the load-time rotation and viewport size.
		switch (component.name)
		{
			case "ResetButton":
			{
				if (this.m_Model == null || !this.m_Model.gameObject.activeInHierarchy)
				{
					return;
				}
				m_Model.transform.rotation = Quaternion.Euler(this.DefaultModelRotation);
				
				this.m_ViewPort.fullSize = this.DefalutViewpotSize;
			}
				break;
		}
	}
}
