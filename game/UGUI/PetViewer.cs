/*
 * Shows one pet model in its own preview camera. Create makes the viewer UI, and PreviewStartTask
 * loads the model from an asset bundle, choosing the low model unless graphics quality is HIGHEST.
 * The model is placed under modelRoot at a fixed angle and scale, and the camera's position and
 * zoom range are taken from the pet's preview setting. ShaderChange then gives it a copied
 * material with the preview shader. After loading, LateUpdate auto-rotates the model unless a drag
 * happened that frame, applies key or mouse rotation, and clamps zoom between the limits.
 * Dragging, double tap and reset share those limits and defaults.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

namespace UGUI
{
	/// <summary>
	/// ペットモデルのビューワ
	/// </summary>
	public class PetViewer : BaseViewer
	{
		/// <summary>
		/// Independent applies this scale to the viewer's own transform.
		/// </summary>
		private static readonly Vector3 VIEWER_SCALE = new Vector3(0.005f, 0.005f, 0.005f);	// ビューワ全体のスケール
		public static readonly Vector3 DEFAULT_MODEL_SCALE = new Vector3(600.0f, 600.0f, 600.0f);	// モデルのデフォルトスケール
		private static readonly Vector3 DEFAULT_MODEL_ROTATION = new Vector3(0.0f, 20.0f, 0.0f);	// デフォルトの角度
		public static readonly float EFFECT_SCALE = 2f;	// エフェクトのスケール
		private static readonly float ZOOMIN_COEFFICIENT	= 0.5f;		// ズーム時にどのくらいモデルが大きく見えるかの係数
		private static readonly float ZOOMOUT_COEFFICIENT	= 2.0f;		// ズーム時にどのくらいモデルが小さく見えるかの係数
		[SerializeField] private float autoRotSpeed;					// 自動回転速度
		public bool IsLoadModel { get { return isLoadModel; } }

		public bool EnableAutoRotate { get; set; }	// モデルの自動回転を行うかのフラグ
		[SerializeField] protected GameObject modelRoot;	// モデルをペアレント下にするオブジェクト
		public GameObject ModelRoot { get { return modelRoot; } }

		public GameObject Model { get { return PreviewModelObj; } }

		protected string modelPath;	// モデルのパス(重複確認用です)

		private float zoomInLimit;
		private float zoomOutLimit;

		/// <summary>
		/// This is the view_size from the preview setting times 0.01. Example: view_size 200 gives
		/// 2, so zoom runs from 1 (times 0.5) to 4 (times 2.0). Reset and double tap return to it.
		/// </summary>
		private float DefalutViewpotSize; // モデル初回ロード時のカメラサイズ

		protected Animation animCom;	// ペットのアニメーション取得用
		protected Material material;	// モデルに貼り付けるマテリアル

		private bool isTouchRot;		// ユーザーの意思で操作しているか

		protected bool isLoadModel;

		/// <summary>
		/// The quality is read once on first use and then cached, so later quality changes do not
		/// switch model paths.
		/// </summary>
		private GraphicsQualityDetailAccess.DETAIL_CATEGORY? gQuality;

		public bool IsEnableModel {
			get {
				if (PreviewModelObj)
				{
					return PreviewModelObj.gameObject.activeSelf;
				}
				return false;
			}
			set {
				if (PreviewModelObj)
				{
					PreviewModelObj.gameObject.SetActive(value);
				}
			}
		}

		protected bool isLowGraphic {
			get {
				if (!gQuality.HasValue)
				{
					gQuality = global::SceneManager.inst.GQAccess_Current.player;
				}
				return gQuality.Value != GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST;
			}
		}

		/// <summary>
		/// Returns null when the UI object cannot be made. Otherwise loading has only started, and
		/// IsLoadModel tells when it is running.
		/// </summary>
		public static PetViewer Create(PetsElement petsElement)
		{
			var go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Pet/PetViewer", false);
			PetViewer viewer = null;
			if (go)
			{
				viewer = go.GetComponent<PetViewer>();
				viewer.PreviewStart(petsElement);
			}
			return viewer;
		}

		protected override void Awake()
		{
			base.Awake();
			this.autoRotSpeed = 36.0f;
			this.EnableAutoRotate = false;
			this.isTouchRot = false;

			// ロード前は無効にしておく
			PreviewCamera.enabled = false;
		}

		public override void Independent()
		{
			base.Independent();

			this.transform.localScale = PetViewer.VIEWER_SCALE;
		}

		public void PreviewStart(global::PetsElement petsElement)
		{
			StartCoroutine(PreviewStartTask(petsElement));
		}

		public virtual IEnumerator PreviewStartTask(global::PetsElement petsElement)
		{
			bool visible = true;

			// NOTE:
			//モデルロード時と再ロード時の差分が
			//使用用シェーダとプレビュー用シェーダの違いのみの実装。
			//PetViewerを継承して使う場合は注意。

			if (PreviewModelObj)
			{
				// A reload keeps the old model's shown or hidden state for the new one.
				visible = PreviewModelObj.gameObject.activeSelf;
				Destroy(PreviewModelObj);
				// Only the material copy made by ShaderChange is destroyed here, never the asset's
				// shared material.
				if (material)
				{
					Destroy(material);
				}
			}
			PreviewModelObj = null;
			material = null;

			this.modelPath = isLowGraphic ? petsElement.FullLowModelPath : petsElement.FullModelPath;
			string err_text = string.Empty;

			// モデル作成開始
			UnityEngine.Object resObj = null;
			// isLoadModel is true only while the bundle request is pending.
			this.isLoadModel = true;
			yield return AssetBundleManager.LoadResourceStart(
				( err, asset ) => {
					err_text = err;
					resObj = asset;
				},
				modelPath,
				AssetBundleManager.UnloadTiming.SceneLoad,
				AssetBundleManager.LOAD_PRIORITY.NORMAL
			);
			// If the load fails, resObj stays null and no model is created. The camera then keeps
			// its state, which is off on the first load.
			if ( resObj )
			{
				PreviewModelObj = Instantiate(resObj) as GameObject;
			}
			this.isLoadModel = false;
			// モデル作成終了
			if (PreviewModelObj)
			{
				PreviewModelObj.transform.parent = modelRoot.transform;
				PreviewModelObj.transform.localPosition = Vector3.zero;
				PreviewModelObj.transform.localEulerAngles = PetViewer.DEFAULT_MODEL_ROTATION;
				PreviewModelObj.transform.localScale = PetViewer.DEFAULT_MODEL_SCALE;

				PreviewCamera.enabled = true;

				global::PreviewSettingElement preview_setting = GlobalResources.GLOBAL_RESOURCES.previewSettingData.Find(petsElement.preview_setting);
				PreviewCamera.transform.localPosition = preview_setting.camera_position;
				// The limits below are built from this value, so zoom stays within half to double
				// the pet's default size.
				this.DefalutViewpotSize = preview_setting.view_size * 0.01f;
				this.zoomInLimit = DefalutViewpotSize * ZOOMIN_COEFFICIENT;
				this.zoomOutLimit = DefalutViewpotSize * ZOOMOUT_COEFFICIENT;
				ViewportSize = DefalutViewpotSize;

               animCom = PreviewModelObj.GetComponent<Animation>();

				ShaderChange();
				// ShaderChange shows the model on its own, so the kept visibility is applied only
				// after it.
				IsEnableModel = visible;

				ParticleSystem effect = this.gameObject.GetComponentInChildren<ParticleSystem>();
				if (effect)
				{
					effect.startSize *= EFFECT_SCALE;
				}
			}
		}

		protected virtual void ShaderChange()
		{
			bool visible = PreviewModelObj.gameObject.activeSelf;
			// The model is shown briefly because GetComponentInChildren skips inactive objects and
			// would otherwise find no renderer.
			IsEnableModel = true;

			//残りGameObject系はこれで変えられる
			//モデルにShaderをあてる
			SkinnedMeshRenderer renderer = PreviewModelObj.GetComponentInChildren<SkinnedMeshRenderer>();
			if (renderer)
			{
				//コピーして付けないととnullの部分を参照してしまう
				material = new Material(renderer.sharedMaterial);
				// The preview shader is looked up by the original shader's name. Only the first
				// skinned renderer, or failing that the first mesh renderer, is changed.
				material.shader = avatargen.shaders.GetPrevModelShader(renderer.sharedMaterial.shader.name);
				renderer.sharedMaterial = material;

			}
			else
			{
				MeshRenderer renderer2 = PreviewModelObj.GetComponentInChildren<MeshRenderer>();
				if (renderer2)
				{
					material = new Material(renderer2.sharedMaterial);
					material.shader = avatargen.shaders.GetPrevModelShader(renderer2.sharedMaterial.shader.name);
					renderer2.sharedMaterial = material;
				}
			}

			IsEnableModel = visible;
		}

		protected void LateUpdate()
		{
			if (PreviewModelObj)
			{
				// 剛体はモデルの回転には関係しないのでここで回します
				AutoRotate();
				RotateModelKeyMouse();
				ViewportSize = Mathf.Clamp(ViewportSize + GetZoomValueKeyMouse(), this.zoomInLimit, this.zoomOutLimit);
				// isTouchRot is cleared at the end of each frame. A drag in a frame pauses auto
				// rotation only for that frame.
				this.isTouchRot = false;
			}
		}

		private void AutoRotate()
		{
			// 回るのはいいけど、アイテムは何もしない状態も見たい
			if (this.EnableAutoRotate && !this.isTouchRot)
			{
				// The model turns around the world Y axis by autoRotSpeed times deltaTime degrees.
				// At 36 a full turn takes 10 seconds.
				PreviewModelObj.transform.forward = Quaternion.Euler(0.0f, autoRotSpeed * Time.deltaTime, 0.0f) * PreviewModelObj.transform.forward;
			}
		}

		public override void DragFunc( PointerEventData data ) 
		{
			if (PreviewModelObj == null)
			{
				return;
			}

			this.isTouchRot = true;

			this.RotateModel(data.delta.x);
			// The drag both rotates the model by the pointer's horizontal movement and pinch-zooms
			// within the same limits LateUpdate uses.
			this.PinchZoom(this.ZoomSpeed, this.zoomInLimit, this.zoomOutLimit);
		}

		private void DestroyModel()
		{
			if (PreviewModelObj)
			{
				Destroy(PreviewModelObj);
			}
			if (material)
			{
				Destroy(material);
			}
			PreviewModelObj = null;
			material = null;
			// The path is cleared so the next load is not treated as a duplicate of the destroyed
			// model.
			this.modelPath = string.Empty;
			animCom = null;
		}

		void OnDestroy()
		{
			 this.DestroyModel();
		}

		public override void DoubleTapFunc()
		{
			this.ResetButtonFunc();
		}

		public override void ResetButtonFunc()
		{
			// A reset is ignored while no model is loaded or while it is hidden.
			if (!PreviewModelObj || !PreviewModelObj.gameObject.activeInHierarchy)
			{
				return;
			}

			PreviewModelObj.transform.rotation = Quaternion.Euler(PetViewer.DEFAULT_MODEL_ROTATION);
			ViewportSize = DefalutViewpotSize;
		}
	}
}
