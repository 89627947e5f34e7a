/*
 * Displays a furniture model through a preview camera and lets the user rotate the model, move it
 * vertically and dolly the camera along its forward axis. PreviewStart clears the previous model
 * and hands this viewer to a starter. The starter sets the camera through SetPreviewCameraInfo,
 * then delivers the loaded model through a callback that records the model's initial transform.
 * Resets, dolly limits and vertical limits are all measured from these recorded camera and model
 * states. Input arrives from LateUpdate for keys, wheel and pad, and from DragFunc for drags and
 * pinches.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI
{
	/// <summary>
	/// 家具モデルのビューワ
	/// </summary>
	public class FurnitureViewer : BaseViewer
	{
		// 引数なしの生成
		private static readonly string kResourcePath = "ui/Common/ModelViewer"; 
		/// <summary>
		/// Returns null when no prefab can be loaded from kResourcePath.
		/// </summary>
		public static FurnitureViewer Create()
		{
			var prefab = Resources.Load(kResourcePath);
			if (prefab)
			{
				return (Instantiate(prefab) as GameObject).GetComponent<FurnitureViewer>();
			}

			return null;
		}

		// ----------------------------------------------------
		// カメラの状態

		private struct CameraInfo
		{
			private Vector3 _position;
			private Vector3 _eulerAngle;
			private bool _isOrthographic;
			private float _fieldOfView;

			/// <summary>
			/// Captures the local position but the world rotation, matching how ResetCameraInfo
			/// writes them back.
			/// </summary>
			public CameraInfo(Camera PreviewCamera)
			{
				_position			= PreviewCamera.transform.localPosition;
				_eulerAngle			= PreviewCamera.transform.rotation.eulerAngles;
				_isOrthographic		= PreviewCamera.orthographic;
				_fieldOfView		= PreviewCamera.fieldOfView;
			}

			public CameraInfo(Vector3 position, Vector3 eulerAngle, bool isOrthographic, float fieldOfView)
			{
				_position			= position;
				_eulerAngle			= eulerAngle;
				_isOrthographic		= isOrthographic;
				_fieldOfView		= fieldOfView;
			}

			public Vector3 position 	{ get { return _position; } }
			public Vector3 eulerAngle	{ get { return _eulerAngle; } }
			public bool isOrthographic	{ get { return _isOrthographic; } }
			public float fieldOfView	{ get { return _fieldOfView; } }
		};


		// ----------------------------------------------------
		// モデルの状態

		private struct ModelInfo
		{
			private Vector3 _position;
			private Vector3 _eulerAngle;
			private Vector3 _scale;

			public ModelInfo(Transform transform)
			{
				_position			= transform.localPosition;
				_eulerAngle			= transform.eulerAngles;
				_scale				= transform.localScale;
			}

			public Vector3 position 	{ get { return _position; } }
			public Vector3 eulerAngle	{ get { return _eulerAngle; } }
			public Vector3 scale		{ get { return _scale; } }
		};

		/// <summary>
		/// OnEnable and OnDisable use this setter, so the camera and the current model are switched
		/// together with the component.
		/// </summary>
		public bool IsEnabledPreview
		{
			set {
				this.isEnabledPreview = value;
				this.PreviewCamera.enabled = this.isEnabledPreview;
				if( this.PreviewModelObj ) {
					this.PreviewModelObj.SetActive( this.isEnabledPreview );
				}
			}
		}

		private bool isEnabledPreview = true;


		/// <summary>
		/// Dolly offset accumulated since the last camera reset; Dolly keeps it between the two
		/// limits.
		/// </summary>
		private float dollyStatus;
		private float dollyInLimit;
		private float dollyOutLimit;

		private CameraInfo cameraInitialInfo;
		private ModelInfo modelInitialInfo;

		public Vector3 MaxDollyInPosition
		{
			get { return cameraInitialInfo.position + this.PreviewCamera.transform.forward * this.dollyInLimit; }
		}

		public Vector3 MaxDollyOutPosition
		{
			get { return cameraInitialInfo.position + this.PreviewCamera.transform.forward * this.dollyOutLimit; }
		}

		private float limitYAxis = 5f;
		public float LimitYAxis
		{
			set { limitYAxis = value; }
		}

		/// <summary>
		/// The snapshot is taken after the values are applied, so later resets return the camera to
		/// exactly these settings; ResetCameraInfo then zeroes the dolly offset.
		/// </summary>
		public void SetPreviewCameraInfo(
			Vector3 position, Vector3 eulerAngle,
			bool isOrthographic, float fieldOfView,
			float dollyInLimit, float dollyOutLimit)
		{
			this.PreviewCamera.transform.localPosition = position;
			this.PreviewCamera.transform.eulerAngles = eulerAngle;
			this.PreviewCamera.orthographic = isOrthographic;
			this.CameraFieldOfView = fieldOfView;
			this.cameraInitialInfo = new CameraInfo(this.PreviewCamera);

			this.dollyInLimit = dollyInLimit;
			this.dollyOutLimit = dollyOutLimit;

			this.ResetCameraInfo();
		}

		protected override void Awake()
		{
			base.Awake();
		}

		public override void Independent()
		{
			base.Independent();
		}

		void OnEnable()
		{
			this.IsEnabledPreview = true;
		}

		void OnDisable()
		{
			this.IsEnabledPreview = false;
		}

		private void LateUpdate()
		{
			this.RotateModelKeyMouse();
			// The key and wheel step is scaled by -2, so I (-0.05) dollies forward by 0.1 and O
			// dollies back by 0.1.
			this.Dolly(this.GetZoomValueKeyMouse() * -2);
		}


		public void PreviewStart(IPreviewStarter preview_starter)
		{
			Clear();
			preview_starter.PreviewStart((preview_object) =>
			{
				this.PreviewModelObj = preview_object;
				// Records the model's starting transform, which ResetModelTransform and the
				// vertical move limits depend on.
				this.modelInitialInfo = new ModelInfo(PreviewModelObj.transform);
			}, this);
		}



		public void Clear()
		{
			if (this.PreviewModelObj)
			{
				Renderer[] renderers = this.PreviewModelObj.GetComponentsInChildren<Renderer>();
				if (renderers != null)
				{
					for (int i = 0; i < renderers.Length; i++)
					{
						// Reading materials yields per-renderer instances; these are destroyed
						// immediately, before the model object itself is destroyed.
						Material[] mats = renderers[i].materials;
						if (mats != null)
						{
							for (int j = mats.Length - 1; 0 <= j; j--)
							{
								DestroyImmediate(mats[j]);
							}
						}
						mats = null;
					}
				}
				Destroy(this.PreviewModelObj);
			}
		}


		public override void ResetButtonFunc()
		{
			this.ResetCameraInfo();
			this.ResetModelTransform();
		}

		public override void DoubleTapFunc()
		{
			this.ResetButtonFunc();
		}

		protected virtual void ResetCameraInfo()
		{
			this.PreviewCamera.transform.localPosition	= this.cameraInitialInfo.position;
			this.PreviewCamera.transform.eulerAngles	= this.cameraInitialInfo.eulerAngle;
			this.PreviewCamera.orthographic				= this.cameraInitialInfo.isOrthographic;
			this.CameraFieldOfView						= this.cameraInitialInfo.fieldOfView;
			this.dollyStatus							= 0;
		}

		protected virtual void ResetModelTransform()
		{
			if (this.PreviewModelObj == null)
			{
				return;
			}
			this.PreviewModelObj.transform.localPosition = this.modelInitialInfo.position;
			this.PreviewModelObj.transform.eulerAngles = this.modelInitialInfo.eulerAngle;
			this.PreviewModelObj.transform.localScale = this.modelInitialInfo.scale;
		}

        public override void DragFunc(PointerEventData data) 
		{
			if (this.PreviewModelObj == null)
			{
				return;
			}

			// モデルの操作
			if (Mathf.Abs(data.delta.y) < Mathf.Abs(data.delta.x))
			{
				this.RotateModel(data.delta.x);
			}
			else
			{
				this.MoveModelPosY(data.delta.y);
			}

			// カメラの操作
			PinchDolly();
		}

		protected virtual void MoveModelPosY(float delta)
		{
			float basePosY = this.PreviewModelObj.transform.localPosition.y;
			// The model may move at most limitYAxis above or below its recorded starting height.
			float upLimit = this.modelInitialInfo.position.y + limitYAxis;
			float dowmLimit = this.modelInitialInfo.position.y - limitYAxis;

			this.PreviewModelObj.transform.SetLocalPosY(this.CalcYPosition(delta, basePosY, 2.0f, 1.0f, upLimit, dowmLimit));
		}

		protected virtual void PinchDolly()
		{
			if (IsPinch())
			{
				// Spreading the fingers gives a negative diff; with ZoomSpeed 0.005, a spread from
				// 300 to 400 dollies forward by 0.5.
				this.Dolly(this.GetPinchDistanceDiff() * -this.ZoomSpeed);
			}
		}

		protected virtual void Dolly(float delta)
		{
			if (!this.IsPermitZoom)
			{
				return;
			}

			this.dollyStatus += delta;

			// An offset above dollyInLimit or below dollyOutLimit snaps the camera to that limit's
			// position and stores the limit as the offset. E.g. limits 2 and -3, offset 1.5 and
			// delta 1 give 2.5, so the camera goes to MaxDollyInPosition and the offset becomes 2.
			// Otherwise the camera moves delta along its forward axis.
			bool isInLimit	= this.dollyStatus > this.dollyInLimit;
			bool isOutLimit	= this.dollyStatus < this.dollyOutLimit;

			Vector3 destination = isInLimit ? this.MaxDollyInPosition :
								  isOutLimit ? this.MaxDollyOutPosition :
								  this.PreviewCamera.transform.localPosition + this.PreviewCamera.transform.forward * delta;

			this.dollyStatus = isInLimit ? this.dollyInLimit : isOutLimit ? this.dollyOutLimit : this.dollyStatus;

			this.PreviewCamera.transform.localPosition = destination;
		}
	}
}
