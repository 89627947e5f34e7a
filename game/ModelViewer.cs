/*
 * Shows a model in its own camera, drawn into a viewport rectangle of the UI, and lets the player
 * turn it, raise or lower it, and dolly the camera toward or away from it. Create instantiates the
 * panel and wires its owner, viewport corners and input collider. An IPreviewStarter then loads
 * the model, calls SetPreviewCameraInfo, and hands the model back through the PreviewStart
 * callback. Each step records a baseline, first for the camera and then for the model; ResetViewer
 * restores both, and the dolly and height limits are measured from them. Drags and scrolls on the
 * preview collider drive rotation, height and dolly, and Update destroys the panel once its owner
 * is gone.
 */
using UnityEngine;

public class ModelViewer : UiPanelControl
{
	// Inspector Setting
	[SerializeField] private Camera m_preview_camera = null;
	[SerializeField] private UIViewport m_view_port = null;

	// Resource Path
	private static readonly string kResourcePath = "ui/Common/ModelViewer";

	// GameObject
	private GameObject m_preview_object = null;
	private GameObject m_client = null;
	private GameObject m_preview_collider = null;

	// Variable
	private bool m_is_enabled_preview = true;
	public bool is_enabled_preview
	{
		set { m_is_enabled_preview = value; }
	}
	/// <summary>
	/// Running distance the camera has been dollied along its forward axis from the baseline. Dolly
	/// keeps it between dollyOutLimit and dollyInLimit, and it returns to zero whenever the camera
	/// is reset.
	/// </summary>
	private float dollyStatus = 0f;
	private float dollyInLimit;
	private float dollyOutLimit;
	/// <summary>
	/// The ends of the dolly range are the baseline position pushed along the camera's current
	/// forward axis by each limit.
	/// </summary>
	public Vector3 MaxDollyInPosition
	{
		get { return previewCameraInitialInfo.position + preview_camera.transform.forward * dollyInLimit; }
	}
	public Vector3 MaxDollyOutPosition
	{
		get { return previewCameraInitialInfo.position + preview_camera.transform.forward * dollyOutLimit; }
	}
	/// <summary>
	/// Largest distance, up or down, that the model may be moved from its baseline height.
	/// </summary>
	private float limitYAxis = 5f;
	public float LimitYAxis
	{
		set { limitYAxis = value; }
	}
	/// <summary>
	/// The camera baseline holds the local position but the world Euler angles, which matches how
	/// ResetCameraInfo writes them back.
	/// </summary>
	private struct PreviewCameraInfo
	{
		private Vector3 _position;
		private Vector3 _eulerAngle;
		private bool _isOrthographic;
		private float _fieldOfView;

		public PreviewCameraInfo(Camera previewCamera)
		{
			_position = previewCamera.transform.localPosition;
			_eulerAngle = previewCamera.transform.rotation.eulerAngles;
			_isOrthographic = previewCamera.orthographic;
			_fieldOfView = previewCamera.fieldOfView;
		}

		public PreviewCameraInfo(Vector3 position, Vector3 eulerAngle, bool isOrthographic, float fieldOfView)
		{
			_position = position;
			_eulerAngle = eulerAngle;
			_isOrthographic = isOrthographic;
			_fieldOfView = fieldOfView;
		}

		public Vector3 position { get { return _position; } }
		public Vector3 eulerAngle { get { return _eulerAngle; } }
		public bool isOrthographic { get { return _isOrthographic; } }
		public float fieldOfView { get { return _fieldOfView; } }
	}
	private PreviewCameraInfo previewCameraInitialInfo;

	/// <summary>
	/// Model baseline recorded when a model arrives. ResetModelTransform writes it back, and
	/// MoveModelPosition clamps the height around its y.
	/// </summary>
	private struct PreviewModelInfo
	{
		private Vector3 _position;
		private Vector3 _eulerAngle;
		private Vector3 _scale;

		public PreviewModelInfo(Transform transform)
		{
			_position = transform.localPosition;
			_eulerAngle = transform.eulerAngles;
			_scale = transform.localScale;
		}

		public Vector3 position { get { return _position; } }
		public Vector3 eulerAngle { get { return _eulerAngle; } }
		public Vector3 scale { get { return _scale; } }
	}
	private PreviewModelInfo previewModelInitialInfo;

	// UIRoot直下にModelViewer-Prefabをインスタンスする
	public static ModelViewer Create(GameObject client, Transform top_left, Transform bottom_right, GameObject preview_collider)
	{
		// Returns null when the prefab can't be loaded from Resources. Otherwise the new
		// instance's ModelViewer is given its owner, viewport corners and input collider.
		var cObj = Resources.Load(kResourcePath);
		if(cObj)
		{
			var cInstance = Instantiate(cObj) as GameObject;
			var cModelViewer = cInstance.GetComponent<ModelViewer>();
			if(cModelViewer != null)
			{
				cModelViewer.client = client;
				cModelViewer.SetViewportRect(top_left, bottom_right);
				cModelViewer.preview_collider = preview_collider;
			}
			return cModelViewer;
		}
		else
		{
			return null;
		}
	}

	// プレビュー表示オブジェクトを返す
	public GameObject client { set { m_client = value; } }

	/// <summary>
	/// プレビューカメラの設定情報を更新する
	/// </summary>
	/// <param name="position">カメラ位置</param>
	/// <param name="eulerAngle">カメラ角度</param>
	/// <param name="isOrthographic">透視投影フラグ</param>
	/// <param name="fieldOfView">カメラの視野（透視投影の場合のみ有効）</param>
	/// <param name="dollyInLimit">最大の奥位置</param>
	/// <param name="dollyOutLimit">最大の手前位置</param>
	public void SetPreviewCameraInfo(Vector3 position, Vector3 eulerAngle, bool isOrthographic, float fieldOfView, float dollyInLimit, float dollyOutLimit)
	{
		m_preview_camera.transform.localPosition = position;
		m_preview_camera.transform.eulerAngles = eulerAngle;
		m_preview_camera.orthographic = isOrthographic;
		m_preview_camera.fieldOfView = fieldOfView;
		// The snapshot is taken after the new values are applied, so it becomes the baseline used
		// by ResetCameraInfo and by the dolly end points.
		previewCameraInitialInfo = new PreviewCameraInfo(m_preview_camera);

		this.dollyInLimit = dollyInLimit;
		this.dollyOutLimit = dollyOutLimit;
		// Reapplies the baseline and sets dollyStatus to zero, so a camera dollied for an earlier
		// model starts again from the new position.
		ResetCameraInfo();
	}

	/// <summary>
	/// ビューポートサイズを設定する
	/// </summary>
	/// <param name="top_left"></param>
	/// <param name="bottom_right"></param>
	public void SetViewportRect(Transform top_left, Transform bottom_right)
	{
		m_view_port.topLeft = top_left;
		m_view_port.bottomRight = bottom_right;
	}

	/// <summary>
	/// プレビューコライダーの設定
	/// </summary>
	public GameObject preview_collider
	{
		set
		{
			m_preview_collider = value;
			if(m_preview_collider != null)
			{
				// The collider is put on the UI layer and given a UiComponentControl linked to
				// this panel. OnChildDrag and OnChildScroll act only when the reporting object is
				// this collider.
				m_preview_collider.layer = AvabelLayerMask.inst.UI;
				UiComponentControl preview_controll = m_preview_collider.GetComponent<UiComponentControl> ();
				if (preview_controll == null) {
					preview_controll = m_preview_collider.AddComponent<UiComponentControl> ();
				}
				preview_controll.panelControll = this;
			}
		}
	}

	/// <summary>
	/// プレビューカメラの取得
	/// </summary>
	public Camera preview_camera
	{
		get { return m_preview_camera; }
	}

	/// <summary>
	/// ViewPort取得
	/// </summary>
	public UIViewport viewport
	{
		get { return m_view_port; }
	}

	void Start()
	{
		var cameraNode = GameObject.Find(GameConstants.UI_ROOT_PATH + "/Camera");
		if(cameraNode)
		{
			// When a camera exists under the UI root, the viewport uses it as its source camera.
			m_view_port.sourceCamera = cameraNode.GetComponent<Camera>();
		}
	}

	void Update()
	{
		if(m_client)
		{
			// The preview camera renders only while preview is allowed and the owner is active in
			// the hierarchy, and the model is shown or hidden along with it.
			m_preview_camera.enabled = m_is_enabled_preview && m_client.activeInHierarchy;
			if(m_preview_object)
			{
				m_preview_object.SetActive(m_preview_camera.enabled);
			}
		}
		else
		{
			// Unity's null check also holds for a destroyed owner, so the panel removes itself
			// once its owner is destroyed.
			Destroy(gameObject);
		}
	}

	public void PreviewStart(IPreviewStarter preview_starter)
	{
		preview_starter.PreviewStart((GameObject preview_object) =>
		{
			// Any earlier model is cleared before the new one is stored. The new model's transform
			// at this moment becomes the baseline for ResetModelTransform and for the height
			// clamp.
			Clear();
			m_preview_object = preview_object;
			previewModelInitialInfo = new PreviewModelInfo (m_preview_object.transform);
		}, this);
	}

	public void Clear()
	{
		if(m_preview_object != null)
		{
			var renderers = m_preview_object.GetComponentsInChildren<Renderer>();
			if(renderers != null)
			{
				foreach(var renderer in renderers)
				{
					// Material instances returned by renderer.materials are destroyed right away,
					// because destroying the GameObject does not remove them.
					var materials = renderer.materials;
					if(materials != null)
					{
						for(int j = materials.Length - 1; j >= 0; --j)
						{
							DestroyImmediate(materials[j]);
						}
					}
				}
			}
			Destroy(m_preview_object);
		}
	}

	public virtual void ResetViewer()
	{
		ResetCameraInfo();
		ResetModelTransform();
	}

	protected virtual void ResetCameraInfo()
	{
		m_preview_camera.transform.localPosition = previewCameraInitialInfo.position;
		m_preview_camera.transform.eulerAngles = previewCameraInitialInfo.eulerAngle;
		m_preview_camera.orthographic = previewCameraInitialInfo.isOrthographic;
		m_preview_camera.fieldOfView = previewCameraInitialInfo.fieldOfView;
		dollyStatus = 0f;
	}

	/// <summary>
	/// Expects a model delivered through PreviewStart, since the stored baseline belongs to that
	/// model.
	/// </summary>
	protected virtual void ResetModelTransform()
	{
		if(!m_preview_object)
		{
			return;
		}
		m_preview_object.transform.localPosition = previewModelInitialInfo.position;
		m_preview_object.transform.eulerAngles = previewModelInitialInfo.eulerAngle;
		m_preview_object.transform.localScale = previewModelInitialInfo.scale;
	}

	// ボタンアクションハンドリング
	public override void OnChildClick(GameObject component)
	{
		// A click on a child runs that child's ButtonCommandComponent; children without one are
		// ignored.
		var cButton = component.GetComponent<ButtonCommandComponent>();
		if(cButton != null)
		{
			cButton.Execute();
		}
	}

	public override void OnChildDrag(GameObject component, Vector2 delta)
	{
		// プレビュー用のコライダーだった時、プレビューをコントロールする
		if(component == m_preview_collider)
		{
			// Every drag goes to all three handlers. RotateModel acts only on mostly horizontal
			// moves, MoveModelPosition only on mostly vertical ones, and PinchDolly only when two
			// touches are down.
			RotateModel(delta);
			MoveModelPosition(delta);
			PinchDolly();
		}
	}

	public override void OnChildScroll(GameObject component, float delta)
	{
		// プレビュー用のコライダーだった時、プレビューをコントロールする
		if(component == m_preview_collider)
		{
			// Wheel input is halved and negated before dollying. A scroll delta of 2 calls
			// Dolly(-1), which moves the camera one unit against its forward axis.
			Dolly(delta * -0.5f);
		}
	}

	/// <summary>
	/// モデルの回転処理
	/// </summary>
	/// <param name="delta"></param>
	protected virtual void RotateModel(Vector2 delta)
	{
		if(!m_preview_object)
		{
			return;
		}

		if(Mathf.Abs(delta.y) < Mathf.Abs(delta.x))
		{
			// A drag across the full screen width turns the model 360 degrees about the world up
			// axis. On a 1080-pixel-wide screen, a 108-pixel drag to the right gives -36 degrees.
			m_preview_object.transform.Rotate(Vector3.up, 360f * -delta.x / Screen.width);
		}
	}

	/// <summary>
	/// モデルの位置を移動する
	/// </summary>
	/// <param name="delta"></param>
	protected virtual void MoveModelPosition(Vector2 delta)
	{
		if(!m_preview_object)
		{
			return;
		}

		// A drag with equal x and y movement neither rotates nor moves the model.
		if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) {
			// The drag is scaled to two units per screen height. On a 1920-pixel-tall screen, a
			// 96-pixel upward drag raises the model by 0.1.
			float y = m_preview_object.transform.localPosition.y + ((2f * (Vector3.up * delta.y) / Screen.height).y);
			// The new height is clamped to the baseline height plus or minus limitYAxis. With the
			// default limit of 5 and a baseline of 0, a height of 5.3 becomes 5.
			if (y - previewModelInitialInfo.position.y > limitYAxis) {
				y = previewModelInitialInfo.position.y + limitYAxis;
			} else if (y - previewModelInitialInfo.position.y < -1f * limitYAxis) {
				y = previewModelInitialInfo.position.y - limitYAxis;
			}
			m_preview_object.transform.localPosition = new Vector3 (m_preview_object.transform.localPosition.x, y, m_preview_object.transform.localPosition.z);
		}
	}

	protected virtual void Dolly(float delta)
	{
		dollyStatus = dollyStatus + delta;

		bool isDollyInLimit = dollyStatus > dollyInLimit;
		bool isDollyOutLimit = dollyStatus < dollyOutLimit;

		// When the running total passes a limit, the camera jumps to that end point and the total
		// is pinned to the limit; otherwise the camera moves by delta along its forward axis. For
		// example, with limits 3 and -3 and a total of 2.5, Dolly(1) gives 3.5, so the camera goes
		// to MaxDollyInPosition and dollyStatus becomes 3.
		var proceedPosition = isDollyInLimit ? MaxDollyInPosition :
			isDollyOutLimit ? MaxDollyOutPosition : m_preview_camera.transform.localPosition + m_preview_camera.transform.forward * delta;

		dollyStatus = isDollyInLimit ? dollyInLimit : isDollyOutLimit ? dollyOutLimit : dollyStatus;

		m_preview_camera.transform.localPosition = proceedPosition;
	}

	protected virtual void PinchDolly()
	{
		if (Input.touchCount >= 2)
		{	
			//　ピンチのタッチがプレビュー領域外のとき、ドリーをかけない
			if ((isPreviewCameraTouch (Input.GetTouch (0).position)) && (isPreviewCameraTouch (Input.GetTouch (1).position))) {
				// Fingers spreading apart give a negative difference, which is negated here into a
				// dolly inward along the forward axis.
				Dolly(GetPinchDistanceDiff() * -1f);				
			}
		}
	}

	/// <summary>
	/// タッチ座標がプレビュー用カメラ内か判定する
	/// </summary>
	/// <param name="_touchPos">タッチ座標　Input.touches.position</param>
	/// <returns>true:ヒット　false:ヒットなし</returns>
	private bool isPreviewCameraTouch(Vector2 _touchPos)
	{
		if (m_preview_camera != null)
		{	
			// ScreenToViewportPoint maps the camera's rectangle to the range 0 to 1, so the check
			// includes all four edges.
			var pos = m_preview_camera.ScreenToViewportPoint(new Vector3(_touchPos.x, _touchPos.y, 0f));
			if (0.0f <= pos.x && pos.x <= 1.0f && 0.0f <= pos.y && pos.y <= 1.0f) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ピンチ操作による移動距離を算出する
	/// </summary>
	/// <returns></returns>
	private float GetPinchDistanceDiff()
	{
		float result = 0f;
		if (Input.touchCount >= 2) {
			Touch t1 = Input.GetTouch (0);
			Touch t2 = Input.GetTouch (1);
			Vector2 t1PrevPos = t1.position - t1.deltaPosition;
			Vector2 t2PrevPos = t2.position - t2.deltaPosition;
			float prevMag = (t1PrevPos - t2PrevPos).magnitude;
			float currentMag = (t1.position - t2.position).magnitude;
			// Difference in pixels between the finger distance one frame earlier and the distance
			// now. Fingers moving from 300 to 400 pixels apart give -100.
			result = prevMag - currentMag;
		}

		return result;
	}
}
