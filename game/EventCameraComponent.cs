/*
 * Runs a cutscene view on the camera attached to this object. Setting eventStart, or calling
 * EventStart, raises this camera above the main camera or the highest non-UI camera and lifts the
 * UI camera above it; EventEnd restores both. While the event runs, FixedUpdate steps a one-shot
 * field-of-view zoom and a triangle-wave rotation shake, each starting at its own delay after the
 * event start. LateUpdate applies the shake on top of the camera's pose and first undoes the
 * previous frame's offset, so the offsets never accumulate.
 */
using UnityEngine;

public class EventCameraComponent : MonoBehaviour
{
	public enum ZoomType
	{
		Not,
		ZoomOut,
		ZoomIn
	}

	public enum PlayType
	{
		Time,
		/// <summary>
		/// Notice events have no timer and end only when EventEnd is called.
		/// </summary>
		Notice
	}

	public ZoomType zoomType;

	public PlayType playType;

	public bool eventStart;

	public bool isEventEndedDestroy;

	private bool isEventing;

	private Camera eventCamera;

	private float eventStartTime;

	public float eventPlayTime = 10f;

	public float zoomStartTime;

	public float zoomTime;

	/// <summary>
	/// Field-of-view degrees added when zooming out; zoomInMax is likewise subtracted when zooming
	/// in.
	/// </summary>
	public float zoomOutMax;

	public float zoomInMax;

	/// <summary>
	/// Field-of-view change applied on each fixed step.
	/// </summary>
	private float zoomDir;

	private float numZoomValue;

	private float zoomEndTime;

	private bool isZooming;

	private bool isZoomSetEnd;

	private float zoomDefaultValue;

	public bool isCameraShake;

	public float shakeStartTime;

	public float shakeVerticalAmp = 0.05f;

	public float shakeVerticalInterval = 0.04f;

	public float shakeHorizontalAmp = 0.15f;

	public float shakeHorizontalInterval = 0.05f;

	public float shakingTime = 8f;

	private float shakeEndTime;

	private float shakeVerticalDir;

	private float shakeHorizontalDir;

	private float shakeVerticalVal;

	private float shakeHorizontalVal;

	private bool isShaking;

	private bool isShakeSetEnd;

	/// <summary>
	/// Position captured in Awake and reapplied every shaking frame, so the shake only rotates the
	/// camera and never moves it.
	/// </summary>
	private Vector3 camLookAt;

	private Quaternion frameEndQuat;

	private bool enableFrameEndQuat;

	private float uiCameraBeforeDepth;

	private float moveDelay = 10f;

	public bool IsEventing()
	{
		return this.isEventing;
	}

	/// <summary>
	/// Kept at depth -10 and disabled until an event starts. The zoom limits are measured from the
	/// field of view saved here, and only the ground, background and moving-floor layers are drawn.
	/// </summary>
	private void Awake()
	{
		this.eventCamera = base.GetComponent<Camera>();
		this.camLookAt = this.eventCamera.transform.position;
		this.eventCamera.depth = -10f;
		this.zoomDefaultValue = this.eventCamera.fieldOfView;
		this.eventCamera.cullingMask = (1 << AvabelLayerMask.inst.GROUND | 1 << AvabelLayerMask.inst.BACKGROUND | 1 << AvabelLayerMask.inst.MOVE_FLOOR);
		this.eventCamera.enabled = false;
	}

	private void LateUpdate()
	{
		if (!(this.eventCamera == null) && this.isCameraShake)
		{
			// Restores the unshaken rotation saved last frame before a new offset is applied.
			if (this.enableFrameEndQuat)
			{
				this.eventCamera.transform.rotation = this.frameEndQuat;
			}
			if (this.isShaking)
			{
				this.frameEndQuat = this.eventCamera.transform.rotation;
				this.eventCamera.transform.Rotate(this.shakeVerticalVal, this.shakeHorizontalVal, 0f);
				this.eventCamera.transform.position = this.camLookAt;
			}
			this.enableFrameEndQuat = this.isShaking;
		}
	}

	private void FixedUpdate()
	{
		if (this.eventStart)
		{
			this.eventStart = false;
			this.EventStart();
		}
		if (!this.isEventing)
		{
			return;
		}
		if (this.playType == PlayType.Time && Time.fixedTime >= this.eventStartTime + this.eventPlayTime)
		{
			this.EventEnd();
			return;
		}
		this.CameraZoomExec();
		if (!this.isCameraShake)
		{
			return;
		}
		this.CameraShakeExec();
	}

	private void CameraZoomExec()
	{
		if (this.zoomType == ZoomType.Not)
		{
			return;
		}
		// isZoomSetEnd is set once and is not cleared by EventStart, so this setup runs at most
		// once for the component.
		if (!this.isZoomSetEnd && Time.fixedTime >= this.eventStartTime + this.zoomStartTime)
		{
			if (this.zoomType == ZoomType.ZoomOut)
			{
				this.zoomEndTime = Time.fixedTime + this.zoomTime;
				this.numZoomValue = this.eventCamera.fieldOfView;
				// The step is sized so the full range is covered in zoomTime. For example, a
				// maximum of 20, a zoomTime of 2 and a fixed step of 0.02 give 100 steps of 0.2
				// degrees.
				this.zoomDir = this.zoomOutMax / (this.zoomTime / Time.fixedDeltaTime);
				this.isZooming = true;
				this.isZoomSetEnd = true;
			}
			else if (this.zoomType == ZoomType.ZoomIn)
			{
				this.zoomEndTime = Time.fixedTime + this.zoomTime;
				this.numZoomValue = this.eventCamera.fieldOfView;
				this.zoomDir = this.zoomInMax / (this.zoomTime / Time.fixedDeltaTime);
				this.isZooming = true;
				this.isZoomSetEnd = true;
			}
		}
		if (!this.isZooming)
		{
			return;
		}
		if (this.zoomType == ZoomType.ZoomOut)
		{
			// Stops adding once the limit is reached; the last step may pass it by less than one
			// step.
			if (this.numZoomValue < this.zoomDefaultValue + this.zoomOutMax)
			{
				this.numZoomValue += this.zoomDir;
			}
		}
		else if (this.zoomType == ZoomType.ZoomIn && this.numZoomValue > this.zoomDefaultValue - this.zoomInMax)
		{
			this.numZoomValue -= this.zoomDir;
		}
		this.eventCamera.fieldOfView = this.numZoomValue;
		// The zoom ends by time, not by reaching the limit.
		if (Time.fixedTime >= this.zoomEndTime)
		{
			this.isZooming = false;
		}
	}

	private void CameraShakeExec()
	{
		if (!this.isShakeSetEnd && Time.fixedTime >= this.eventStartTime + this.shakeStartTime)
		{
			this.shakeEndTime = Time.fixedTime + this.shakingTime;
			this.shakeVerticalVal = 0f;
			this.shakeHorizontalVal = 0f;
			// For example, an amplitude of 0.05, an interval of 0.04 and a fixed step of 0.02 give
			// 0.025 per step. The value climbs from 0 to 0.05 in two steps and then reverses,
			// swinging between plus and minus the amplitude.
			this.shakeVerticalDir = this.shakeVerticalAmp / (this.shakeVerticalInterval / Time.fixedDeltaTime);
			this.shakeHorizontalDir = this.shakeHorizontalAmp / (this.shakeHorizontalInterval / Time.fixedDeltaTime);
			this.isShaking = true;
			this.isShakeSetEnd = true;
		}
		if (!this.isCameraShake || !this.isShaking)
		{
			return;
		}
		this.shakeVerticalVal += this.shakeVerticalDir;
		if (this.shakeVerticalVal >= this.shakeVerticalAmp)
		{
			this.shakeVerticalDir = 0f - this.shakeVerticalDir;
		}
		else if (this.shakeVerticalVal <= 0f - this.shakeVerticalAmp)
		{
			this.shakeVerticalDir = 0f - this.shakeVerticalDir;
		}
		this.shakeHorizontalVal += this.shakeHorizontalDir;
		if (this.shakeHorizontalVal >= this.shakeHorizontalAmp)
		{
			this.shakeHorizontalDir = 0f - this.shakeHorizontalDir;
		}
		else if (this.shakeHorizontalVal <= 0f - this.shakeHorizontalAmp)
		{
			this.shakeHorizontalDir = 0f - this.shakeHorizontalDir;
		}
		// The offsets are zeroed at the end, so LateUpdate's last restore leaves a neutral pose.
		if (Time.fixedTime >= this.shakeEndTime)
		{
			this.isShaking = false;
			this.shakeVerticalVal = 0f;
			this.shakeHorizontalVal = 0f;
		}
	}

	public void EventStart()
	{
		this.eventStartTime = Time.fixedTime;
		float topDepth = 0f;
		// With a main camera, this camera sits one above it. Otherwise the search starts at 0 and
		// skips UI-tagged cameras; if every other camera is below zero, this camera gets depth 1.
		if (Camera.main != null)
		{
			topDepth = Camera.main.depth;
			this.eventCamera.depth = topDepth + 1f;
		}
		else
		{
			foreach (Camera camera in Camera.allCameras)
			{
				if (topDepth < camera.depth && camera.tag != "UI")
				{
					topDepth = camera.depth;
				}
			}
		}
		this.eventCamera.depth = topDepth + 1f;
		this.eventCamera.clearFlags = CameraClearFlags.Skybox;
		// The UI camera's depth is saved and raised above this camera only if it is not already
		// above it, so the UI stays visible over the cutscene.
		Camera uiCamera = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
		if (uiCamera != null)
		{
			this.uiCameraBeforeDepth = uiCamera.depth;
			if (uiCamera.depth <= this.eventCamera.depth)
			{
				uiCamera.depth = this.eventCamera.depth + 1f;
			}
		}
		this.isEventing = true;
		this.eventCamera.enabled = true;
	}

	public void EventEnd()
	{
		// Drops back to depth -5 instead of the -10 set in Awake; the camera stays enabled.
		this.eventCamera.depth = -5f;
		Camera uiCamera = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
		if (uiCamera != null)
		{
			uiCamera.depth = this.uiCameraBeforeDepth;
		}
		this.isEventing = false;
		this.isShaking = false;
		this.shakeVerticalVal = 0f;
		this.shakeHorizontalVal = 0f;
		if (this.isEventEndedDestroy)
		{
			Object.DestroyImmediate(base.gameObject);
		}
	}
}
