/*
 * Spawns and drives a pet model that follows a field player. Create clones a hidden template
 * object, links the new controller to its owner and starts InitTask, which loads the model asset
 * and parents it under the pet. Each Update then deletes the pet when login ends or the owner is
 * gone, applies the pet display option for OPC owners, and runs MoveTask. MoveTask steers the pet
 * toward an offset point beside and behind the owner and switches between standby and move
 * animations. Delete releases meshes and materials and clears the owner's PetCtrl link.
 */
using System.Collections;
using UnityEngine;

public class PetController : MonoBehaviour
{
	/// <summary>
	/// MoveTask moves the pet only in Move or AdjustMove and stops it in Idle.
	/// </summary>
	enum Action : int {
		Idle,
		MoveWait,
		Move,
		AdjustMove,
	}

	private static readonly string ANIM_STANDBY = "standby";
	private static readonly string ANIM_MOVE = "move";
	/// <summary>
	/// Template made once on the first Create and kept inactive with its controller disabled. Its
	/// clones therefore start inactive until Create turns them on.
	/// </summary>
	private static GameObject originPetObj;
	private Action m_Action;
	/// <summary>
	/// True while InitTask runs. It blocks Update and any second init.
	/// </summary>
	private bool m_IsIniting;
	private FieldPlayerController m_OwnerPlayer;
	private Animation m_CharAnim;
	private GameObject m_Model;
	private PetsElement m_Element;
	private bool m_IsVisible;
	/// <summary>
	/// Makes the low-quality reload happen once per switch to LOW.
	/// </summary>
	private bool m_IsLowReloaded;
	/// <summary>
	/// Owner-space offset, scaled by 1 + ScaleAdd: left, up and behind the owner.
	/// </summary>
	private readonly Vector3 m_PosOffset = new Vector3(-0.4f, 1.4f, -0.3f);

	public PetsElement Element
	{
		get { return m_Element; }
	}

	public bool IsVisible
	{
		get
		{
			return m_IsVisible;
		}
		set
		{
			// Showing the pet snaps it to the owner so it does not glide in from an old spot.
			m_IsVisible = value;
			if( m_Model != null )
			{
				m_Model.SetActive(m_IsVisible);
			}

			if(m_IsVisible)
			{
				PosInit();
			}
		}
	}

	public void DontDestroyOnLoad()
	{
		DontDestroyOnLoad(gameObject);
	}

	/**
	 * @brief 生成
	 * @return null if failed otherwise this.
	 */
	public static PetController Create(FieldPlayerController owner, PetsElement ele)
	{
		if (owner == null || ele == null) {
			return null;
		}
		if (originPetObj == null)
		{
			originPetObj = new GameObject("originPet");
			PetController originPetCtrl = originPetObj.AddComponent<PetController>();
			originPetObj.SetActive(false);
			originPetCtrl.enabled = false;
		}
		GameObject petObj = UnityEngine.Object.Instantiate(originPetObj);
		petObj.name = "Pet" + owner.seatId;
		PetController petCrtl = petObj.GetComponent<PetController>();
		petObj.SetActive(true);
		petCrtl.enabled = true;
		// The owner link is set before loading, so the owner holds the pet even while its model is
		// still loading.
		owner.PetCtrl = petCrtl;
		petCrtl.Init(owner, ele);

		return petCrtl;
	}

	public void Delete()
	{
		ReleasePetResources();
		if (m_OwnerPlayer != null) {
			m_OwnerPlayer.PetCtrl = null;
		}
		DestroyImmediate(gameObject);
	}
	public Coroutine Init(FieldPlayerController owner, PetsElement ele)
	{
		return StartCoroutine(InitTask(owner, ele));
	}
	private IEnumerator InitTask(FieldPlayerController owner, PetsElement ele)
	{
		if (m_IsIniting || owner == null || SceneManager.inst == null)
		{
			yield break;
		}
		
		m_IsIniting = true;
		m_OwnerPlayer = owner;
		m_Element = ele;
		
		// On reload, the old model's resources are released and the model destroyed before the new
		// one loads.
		if (m_Model != null)
		{
			ReleasePetResources();
			DestroyImmediate(m_Model);
		}
		string suffixString = string.Empty;
		// OPC owners use LowSuffix_Player and LOCKON owners LowSuffix_OPC. Any other type uses no
		// suffix.
		switch (m_OwnerPlayer.fieldPlayer.playerType)
		{
			case GameConstants.PlayerType.OPC: suffixString = SceneManager.inst.LowSuffix_Player;	break;
			case GameConstants.PlayerType.LOCKON: suffixString = SceneManager.inst.LowSuffix_OPC;	break;
		}
		string path = GameConstants.RESOURCE_PATH_PET + ele.model_path + GameConstants.RESOURCE_PATH_SLASH + ele.model_path + suffixString;
		string err_text = string.Empty;
		yield return AssetBundleManager.LoadResourceStart(delegate(string error, UnityEngine.Object loaded)
		{
			err_text = error;
			// The model is only instantiated if the owner is still set when loading finishes.
			if (loaded != null && m_OwnerPlayer != null)
			{
				m_Model = (Instantiate(loaded) as GameObject);
			}
		}, path, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.LOW);

		// On a failed load, m_Model stays null and Update returns before MoveTask.
		if (m_Model)
		{
			Transform mdlTransform		= m_Model.transform;
			mdlTransform.parent			= transform;

			mdlTransform.localPosition	= Vector3.zero;
			mdlTransform.localRotation	= Quaternion.identity;
			mdlTransform.localScale		= Vector3.one;
			m_CharAnim					= m_Model.GetComponent<Animation>();
			ShaderChange();
			IsVisible					= m_OwnerPlayer.IsModelRender;
		}
		m_IsIniting				= false;
	}

	void ReleasePetResources()
	{
		if (!m_Model) { return; }

		var models = m_Model.GetComponentsInChildren<Renderer>();
		foreach (var m in models) {

			var sm = m as SkinnedMeshRenderer;
			if (sm) {
				// Clears the shared mesh reference and destroys the per-instance materials. The
				// GameObject itself is left to the caller.
				sm.sharedMesh = null;
			}

			AvatarUtil.DestroyInstancedMaterials(m);
		}
	}

	void Update()
	{
		if (m_IsIniting)
		{
			return;
		}

		// The pet removes itself when neither logged in nor logging in, or when its owner is gone.
		if ((!NetManager.inst.isLogin && !NetManager.inst.isLoginWorking) || m_OwnerPlayer == null)
		{
			Delete();
			return;
		}

		if (SceneManager.inst != null && m_OwnerPlayer.IsOPC) {
			switch (SceneManager.inst.PetDispSetting)
			{
				case OptionGraphicSettingWindow.PetDisp.NONE: break;
				case OptionGraphicSettingWindow.PetDisp.ALL:
					if (SceneManager.inst != null) {
						// Under ALL, switching OPC quality to LOW triggers a single reload to pick
						// up the low suffix. Leaving LOW resets the flag, so the next switch
						// reloads again.
						if (SceneManager.inst.GQAccess_Current.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW) {
							if (!m_IsLowReloaded) {
								m_IsLowReloaded = true;
								Init(m_OwnerPlayer, m_Element);
								return;
							}
						} else {
							m_IsLowReloaded = false;
						}
					}
					break;
				case OptionGraphicSettingWindow.PetDisp.PARTY:
					// Under PARTY, pets of non-party owners are deleted.
					if (PartyManager.inst != null && m_OwnerPlayer.IsPartyMember == false)
					{
						Delete();
						return;
					}
					break;

			}
		}
		if (!m_IsVisible || m_Model == null)
		{
			return;
		}
		MoveTask();
	}

	public void PosInit()
	{
		if( m_OwnerPlayer != null )
		{
			transform.position = m_OwnerPlayer.transform.position + m_OwnerPlayer.transform.rotation * ( m_PosOffset * ( 1 + m_OwnerPlayer.ScaleAdd ) );
			transform.forward = m_OwnerPlayer.transform.forward;
		}
	}

	private void MoveTask()
	{
		//! キャラクターの真後ろにするための座標
		Transform thisTransform = transform;
		Transform ownTransform = m_OwnerPlayer.transform;
		// Target point for this frame, computed the same way as in PosInit.
		Vector3 basePos = ownTransform.position + ownTransform.rotation * ( m_PosOffset * ( 1 + m_OwnerPlayer.ScaleAdd ) );
		Vector3 posDir = basePos - thisTransform.position;
		float distanceSqrt = posDir.sqrMagnitude;
		// Skips work when idle and within about 0.032 units, the square root of 0.001.
		if (distanceSqrt <= 0.001f && m_Action == Action.Idle)
		{
			return;
		}
		if (float.IsNaN(distanceSqrt) || Mathf.Abs(distanceSqrt) < 0.0001f)
		{
			distanceSqrt = 0.001f;
		}
		// The pet stops when the owner does nothing besides emotions, the pet is within 0.25 units
		// (0.0625 squared), and the owner's horizontal move direction is under 0.1.
		bool isStop = !m_OwnerPlayer.isAnyActionNotEmotion() && distanceSqrt < 0.0625f
			&& new Vector2(m_OwnerPlayer.moveDirection.x, m_OwnerPlayer.moveDirection.z).sqrMagnitude < Mathf.Pow(0.1f, 2f);
		if (isStop) {
			// Still stopped but more than about 0.032 away: AdjustMove keeps closing the gap;
			// otherwise the pet goes Idle.
			if (distanceSqrt > 0.001f) {
				m_Action = Action.AdjustMove;
			} else {
				m_Action = Action.Idle;
			}
			if (m_CharAnim != null && m_CharAnim.GetClipCount() > 0 && m_CharAnim.GetClip(ANIM_STANDBY) && !m_CharAnim.IsPlaying(ANIM_STANDBY))
			{
				m_CharAnim.CrossFade(ANIM_STANDBY);
			}
		}
		else
		{
			// Leaving Idle only changes the state this frame. The move animation starts on the
			// next frame.
			if (m_Action == Action.Idle)
			{
				m_Action = Action.Move;
			}
			else if (m_CharAnim != null && m_CharAnim.GetClipCount() > 0 && m_CharAnim.GetClip(ANIM_MOVE) && !m_CharAnim.IsPlaying(ANIM_MOVE))
			{
				m_CharAnim.CrossFade(ANIM_MOVE);
			}
		}

		{
			thisTransform.forward = ownTransform.forward;
			if (m_Action == Action.Move || m_Action == Action.AdjustMove)
			{
				// The step is the gap times deltaTime times runSpeed, so the pet slows as it
				// nears. For example, a gap of 2, runSpeed 5 and deltaTime 0.02 give a step of
				// 0.2. If deltaTime times runSpeed exceeds 1, the step would overshoot, so the pet
				// snaps to basePos.
				posDir *= Time.deltaTime;
				posDir *= m_OwnerPlayer.runSpeed;
				if (posDir.sqrMagnitude > (basePos - thisTransform.position).sqrMagnitude)
				{
					thisTransform.position = basePos;
				}
				else
				{
					thisTransform.position += posDir;
				}
			}
		}
	}

	void ShaderChange()
	{
		// Uses the first skinned renderer, or else a mesh renderer. Reading material gives that
		// renderer its own material instance before the shader is swapped.
		Renderer smr = m_Model.GetComponentInChildren<SkinnedMeshRenderer>();
		if (!smr) {
			smr = m_Model.GetComponentInChildren<MeshRenderer>();
		}
		if (smr) {
			Material mat = smr.material;
			mat.shader = avatargen.shaders.GetShaderFromDic(mat.shader.name);
		}
	}
}
