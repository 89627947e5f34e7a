/*
 * Extends the avatar preview with a SkillAvatarPreviewPlayer model, button-driven zoom, and a
 * touch area limited to a viewport rectangle. On Awake it mutes the local player's AudioListener,
 * hooks up the zoom buttons and starts a zoom-in; OnDestroy hands the listener back to the sound
 * manager. After the base update, each LateUpdate moves the camera with Dolly in the current zoom
 * direction. This continues until Dolly returns false, which puts the state back to Idle.
 * StartSkill forwards to the model when one exists.
 */
using UnityEngine;

/// <summary>
/// ショップ用アバタープレビュー.
/// </summary>
public class SkillAvatarPreview : AvatarPreview
{
	#region InspectorEdit

	/// <summary>
	/// Compared with the output of ScreenToViewportPoint, so its values are in viewport units,
	/// where 0 to 1 spans the camera's view.
	/// </summary>
	[SerializeField]
	private Rect _touchEnableRect;

	[SerializeField]
	private GameObject _zoomInButton;

	[SerializeField]
	private GameObject _zoomOutButton;

	[SerializeField]
	private UITweener _zoomInTween;

	[SerializeField]
	private UITweener _zoomOutTween;

	/// <summary>
	/// Multiplied by 0.025 on every LateUpdate: the default of 10 moves Dolly by 0.25 each frame.
	/// </summary>
	[SerializeField]
	private float _buttonZoomSpeed = 10.0f;

	#endregion

	private Rect touchEnableRect
	{
		get
		{
			return _touchEnableRect;
		}
	}

	public bool isTouchEnabled
	{
		get;
		set;
	}
	
	protected override Vector3 DefaultModelPos	
	{
		get
		{
			return new Vector3(0.0f, -0.4f, 0.5f);
		}
	}

	protected override Vector3 DefaultModelRot		
	{
		get
		{
			return new Vector3(0.0f, 155, 0.0f);
		}
	}

	protected override Vector3 DefaultModelScale	
	{
		get
		{
			return new Vector3(1.0f, 1.0f, 1.0f);
		}
	}

	private SkillAvatarPreviewPlayer skillPreviewObj
	{
		set;
		get;
	}

	/// <summary>
	/// The as cast stores null for any model that is not a SkillAvatarPreviewPlayer, so the base
	/// class sees no model in that case.
	/// </summary>
	protected override AvatarPreviewPlayer m_previewObj
	{
		get
		{
			return skillPreviewObj;
		}
		set
		{
			skillPreviewObj = value as SkillAvatarPreviewPlayer;
		}
	}

	public bool isAttacking
	{
		get
		{
			// Unity's bool conversion treats a missing or destroyed model as false.
			return skillPreviewObj && skillPreviewObj.isAttacking;
		}
	}

	AudioListener	defaultAudioListener
	{
		get;
		set;
	}

	enum ZoomState
	{
		Idle,
		In,
		Out,
	}

	float buttonZoomSpeed
	{
		get
		{
			return _buttonZoomSpeed;
		}
	}

	GameObject zoomInButton
	{
		get
		{
			return _zoomInButton;
		}
	}

	GameObject zoomOutButton
	{
		get
		{
			return _zoomOutButton;
		}
	}

	UITweener zoomInTween
	{
		get
		{
			return _zoomInTween;
		}
	}

	UITweener zoomOutTween
	{
		get
		{
			return _zoomOutTween;
		}
	}

	ZoomState buttonZoomState
	{
		get;
		set;
	}

	protected override void Awake()
	{
		base.Awake();

		// The preview model adds its own AudioListener, so the local player's listener is turned
		// off while the preview exists.
		defaultAudioListener = PlayerController.inst.GetComponent<AudioListener>();
		if( defaultAudioListener )
		{
			defaultAudioListener.enabled = false;
		}

		buttonZoomState = ZoomState.Idle;

		zoomOutButton.AddComponent<UiDelegateComponent>().OnClickEvent += OnClickZoomOutButton;
		zoomInButton.AddComponent<UiDelegateComponent>().OnClickEvent += OnClickZoomInButton;
		// Zooms in as soon as the preview opens, which also sets both tweens to their zoom-in
		// direction.
		OnClickZoomInButton();
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		ButtonZoomUpdate();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if( defaultAudioListener )
		{
			defaultAudioListener.enabled = true;
			// Points the sound manager back at the local player, undoing the preview model's own
			// assignment.
			SceneManager.soundManager.audioListenerTransform = defaultAudioListener.transform;
		}
	}

	protected override void CheckPreviewObj()
	{
		GameObject a_character = null;
		// Creates the skill model subclass rather than the base preview player, parented here with
		// the stored position and scale; the rotation is reapplied on every call.
		if( m_previewObj == null )
		{
			a_character = new GameObject("PreviewModel");
			m_previewObj = a_character.AddComponent<SkillAvatarPreviewPlayer>();
			a_character.transform.parent = transform;
			a_character.transform.localRotation = Quaternion.identity;
			a_character.transform.localPosition = m_ModelPos; 
			a_character.transform.localScale = m_ModelScale;
		}
		m_previewObj.transform.localEulerAngles = m_ModelRot;
	}

	public void StartSkill(SkillItemElement tSkill , byte chainType)
	{
		if( !skillPreviewObj )
		{
			return;
		}
		skillPreviewObj.StartSkill(tSkill , chainType);
	}

	/// <summary>
	/// Edges count as inside. With a rect of x 0.2, y 0.1, width 0.6 and height 0.8, a touch at
	/// viewport (0.5, 0.95) fails because 0.95 exceeds 0.9.
	/// </summary>
	protected override bool isPreviewCameraTouch(Vector2 _touchPos)
	{
		if(previewCamera != null && isTouchEnabled )
		{
			Vector3 a_pos = previewCamera.ScreenToViewportPoint(_touchPos);
			if(a_pos.x >= touchEnableRect.x ){
				if(a_pos.x <= touchEnableRect.x + touchEnableRect.width){
					if(a_pos.y >= touchEnableRect.y ){
						if(a_pos.y <= touchEnableRect.y + touchEnableRect.height){
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	void OnClickZoomInButton()
	{
		// Clicks are ignored while a zoom is still running; the state returns to Idle only in
		// ButtonZoomUpdate, once Dolly returns false.
		if( buttonZoomState == ZoomState.Idle )
		{
			buttonZoomState = ZoomState.In;

			if(zoomInTween)
			{
				// NGUI's Play(true) runs a tween forward and Play(false) runs it in reverse, so
				// the two tweens always move in opposite directions.
				zoomInTween.Play(true);
			}
			if(zoomOutTween)
			{
				zoomOutTween.Play(false);
			}
		}
	}

	void OnClickZoomOutButton()
	{
		if( buttonZoomState == ZoomState.Idle )
		{
			buttonZoomState = ZoomState.Out;

			if(zoomInTween)
			{
				zoomInTween.Play(false);
			}
			if(zoomOutTween)
			{
				zoomOutTween.Play(true);
			}
		}
	}

	void ButtonZoomUpdate()
	{
		if( !m_previewObj || !previewCamera )
		{
			return;
		}

		float a_moveValue = 0.0f;

		if( buttonZoomState == ZoomState.Out )
		{
			a_moveValue = -0.025f * buttonZoomSpeed;
		}
		else if( buttonZoomState == ZoomState.In )
		{
			a_moveValue = 0.025f * buttonZoomSpeed;
		}
		else
		{
			return;	//早期リターン
		}

		if( !Dolly(a_moveValue) )
		{
			buttonZoomState = ZoomState.Idle;
		}
	}
}
