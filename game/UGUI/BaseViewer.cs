/*
 * Provides the shared controls for a 3D model preview shown inside a UI panel: it holds the
 * preview camera, viewport, render area and previewed model, and turns touch, mouse, keyboard and
 * pad input into zoom, rotation and vertical movement. The render area's IsInRange gates pinch and
 * wheel input so that only gestures made over the preview count. Subclasses call the protected
 * helpers from their own input handlers and override DragFunc, DoubleTapFunc and ResetButtonFunc,
 * which do nothing here. The camera properties read and write the preview camera directly, so it
 * must be assigned before they are used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI
{
	/// <summary>
	/// 3Dモデル表示基礎部分
	/// </summary>
	public class BaseViewer : UiPanelControl
	{
		[SerializeField]
		private Camera previewCamera;
		public Camera PreviewCamera
		{
			get { return previewCamera; }
			set { previewCamera = value; }
		}
		[SerializeField]
		private UIViewport viewPort;
		/// <summary>
		/// Proxies the viewport's FullSize, which PinchZoom also writes after clamping it.
		/// </summary>
		public float ViewportSize
		{
			get { return viewPort.FullSize; }
			set { viewPort.FullSize = value; }
		}
		
		
		[SerializeField]
		private RenderBaseBehaviour renderBase;
		public RenderBaseBehaviour RenderBase
		{
			get { return renderBase; }
			set { renderBase = value; }
		}
		
		[SerializeField]
		private bool isPermitZoom;
		public bool IsPermitZoom
		{
			get { return this.isPermitZoom; }
			set { this.isPermitZoom = value; }
		}
		[SerializeField]
		private float zoomSpeed = 0.005f;
		public float ZoomSpeed
		{
			get { return zoomSpeed; }
			set { zoomSpeed = value; }
		}
		
		[SerializeField]
		private bool isPermitRotation;
		public bool IsPermitRotation
		{
			get { return this.isPermitRotation; }
			set { this.isPermitRotation = value; }
		}
		
		[SerializeField]
		private float rotSpeed = 1.0f;
		public float RotSpeed
		{
			get { return rotSpeed; }
			set { rotSpeed = value; }
		}
		
		private GameObject previewModelObj;
		public GameObject PreviewModelObj
		{
			get { return previewModelObj; }
			set { previewModelObj = value; }
		}
		
		/// <summary>
		/// Detaches the panel from its parent; passing false keeps the local position, rotation and
		/// scale values instead of the world ones.
		/// </summary>
		public virtual void Independent()
		{
			transform.SetParent(null, false);
		}

		public Rect CameraRect
		{
			get{ return PreviewCamera.rect; }
			set { PreviewCamera.rect = value; }
		}

		public float CameraOrthographicSize
		{
			get { return PreviewCamera.orthographicSize; }
			set { PreviewCamera.orthographicSize = value; }
		}

		public float CameraFieldOfView
		{
			get { return PreviewCamera.fieldOfView; }
			set { PreviewCamera.fieldOfView = value; }
		}

		public RenderTexture CameraTargetTexture
		{
			get { return previewCamera.targetTexture; }
			set {previewCamera.targetTexture = value; }
		}


		/// <summary>
		/// Zoom happens only when it is permitted and both of the first two touches lie inside the
		/// render area; the new size comes from GetPinchZoomOrthoSize.
		/// </summary>
		protected void PinchZoom(float speed, float upLimit, float outLimit)
		{
			if (!IsPermitZoom)
			{
				return;
			}

			if (!IsPinch())
			{
				return;
			}
			
			viewPort.FullSize = GetPinchZoomOrthoSize(speed, upLimit, outLimit);
		}

		protected bool IsPinch()
		{
			if (Input.touchCount < 2)
			{
				return false;
			}

			if (!this.RenderBase.IsInRange(Input.GetTouch(0).position) ||
			    !this.RenderBase.IsInRange(Input.GetTouch(1).position))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Adds the pinch change times speed to the current size and clamps the result to
		/// upLimit..outLimit; e.g. size 1, diff 40 and speed 0.005 give 1.2, so pinching the
		/// fingers together enlarges FullSize.
		/// </summary>
		private float GetPinchZoomOrthoSize(float speed, float upLimit, float outLimit)
		{
			float deltaPinchDistance = this.GetPinchDistanceDiff();
			return Mathf.Clamp(viewPort.FullSize + deltaPinchDistance * speed, upLimit, outLimit);
		}

		/// <summary>
		/// Positive when the first two touches moved closer since the last frame, because the
		/// previous positions are rebuilt as position minus deltaPosition; e.g. a previous distance
		/// of 300 and a current one of 250 give 50. Returns 0 with fewer than two touches.
		/// </summary>
		protected float GetPinchDistanceDiff()
		{
			float deltaPinchDistance = 0.0f;
			if (Input.touchCount >= 2)
			{
				Touch touchZero = Input.GetTouch(0);
				Touch touchOne = Input.GetTouch(1);

				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

				float prevDistance = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				float currentDistance = (touchZero.position - touchOne.position).magnitude;

				deltaPinchDistance = prevDistance - currentDistance;
			}

			return deltaPinchDistance;
		}

		protected float GetZoomValueKeyMouse()
		{
			// マウスホイールのほうが滑らかなため、タッチ端末では無効にします
			if (!IsPermitZoom || PreviewModelObj == null || PreviewCamera == null || Input.touchSupported)
			{
				return 0;
			}

			float zoom = 0.0F;

			if (Input.GetKey(KeyCode.I))
			{
				zoom = -0.05F;
			}
			else if (Input.GetKey(KeyCode.O))
			{
				zoom = 0.05F;
			}
			else if (this.RenderBase.IsInRange(Input.mousePosition))
			{
				zoom = Input.GetAxis("Mouse ScrollWheel");
			}

			return zoom;
		}

		protected void RotateModel(float delta)
		{
			if (!IsPermitRotation || PreviewModelObj == null)
			{
				return;
			}

			// A drag across the full screen width turns the model 360 degrees times RotSpeed; e.g.
			// width 1080, delta 54 and RotSpeed 1 give 18, applied as -18 degrees around the up
			// axis.
			float angle = 360 * ((delta * this.RotSpeed) / (float)Screen.width);
			previewModelObj.transform.Rotate(Vector3.up, -angle);
		}

		protected float CalcYPosition(float delta, float basePosY, float baseDirIndex, float speed, float upLimit, float dowmLimit)
		{
			// The offset is delta as a fraction of screen height, times baseDirIndex and speed;
			// e.g. height 1000, delta 50, index 2 and speed 1 add 0.1. The result is then clamped,
			// with upLimit checked first.
			float posY = basePosY + ((baseDirIndex * (Vector3.up * delta / (float)Screen.height) * speed)).y;

			if (upLimit < posY)
			{
				return upLimit;
			}
			else if (dowmLimit > posY)
			{
				return dowmLimit;
			}
			else
			{
				return posY;
			}
		}

		protected void RotateModelKeyMouse()
		{
			if (!IsPermitRotation || PreviewModelObj == null)
			{
				return;
			}

			int rotDirIndex = 0;

			if (Input.GetKey(KeyCode.L))
			{
				rotDirIndex = 1;
			}
			else if (Input.GetKey(KeyCode.K))
			{
				rotDirIndex = -1;
			}

			// The pad stick is checked after the keys, so it overrides them when both are held.
			if (PadController.inst.isDown(ControllerAnalogSticks.STICK_RIGHT))
			{
				rotDirIndex = 1;
			}
			else if (PadController.inst.isDown(ControllerAnalogSticks.STICK_LEFT))
			{
				rotDirIndex = -1;
			}

			// Turns at a fixed 180 degrees per second, independent of RotSpeed; L or stick right
			// gives the negative direction.
			if (rotDirIndex == 1)
			{
				PreviewModelObj.transform.Rotate(Vector3.up, -180.0F * Time.deltaTime);
			}
			else if (rotDirIndex == -1)
			{
				PreviewModelObj.transform.Rotate(Vector3.up, 180.0F * Time.deltaTime);
			}
		}

		public virtual void DragFunc(PointerEventData data) { }
		public virtual void DoubleTapFunc() { }
		public virtual void ResetButtonFunc() { }
	}
}
