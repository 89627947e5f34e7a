/*
 * The character creation window. Its buttons step through the choices of the manager's
 * CharacterSetting (gender, face, skin colour, hair style, hair colour) and dress the preview
 * model (TargetPlayer) again after each change; the name field sets the name. Create registers
 * the character with the server and goes on to character select (a name the server refuses keeps the
 * window, after a notice); back (and the back key, while
 * IsBackKey) returns to the title.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterCreateMainWindow : UiPanelControl
{
	[SerializeField]
	GameObject m_GenderButton;
	[SerializeField]
	GameObject m_FaceButton;
	[SerializeField]
	GameObject m_SkinButton;
	[SerializeField]
	GameObject m_HairStyleButton;
	[SerializeField]
	GameObject m_HairColorButton;
	[SerializeField]
	UIInput m_NameInput;
	[SerializeField]
	GameObject m_CreateButton;
	[SerializeField]
	GameObject m_BackButton;

	CharacterCreateWindowManager m_Mane;
	bool m_IsTask;

	public CharacterSelectPlayer TargetPlayer { get; set; }
	/// <summary>バックキーを受け付けるか</summary>
	public bool IsBackKey { get; set; }

	protected override void Awake()
	{
		base.Awake();
		foreach (GameObject button in new GameObject[] { m_GenderButton, m_FaceButton, m_SkinButton, m_HairStyleButton, m_HairColorButton, m_CreateButton, m_BackButton })
		{
			AddRedirectComponentToChild(button);
		}
		// The back key is accepted by default; setting IsBackKey to false makes OnBackKey ignore
		// it.
		IsBackKey = true;
	}

	public void SetMane(CharacterCreateWindowManager mane)
	{
		m_Mane = mane;
	}

	/// <summary>
	/// Focus targets are the five choice buttons, the name field and Create; the back button is
	/// left out.
	/// </summary>
	public List<GameObject> GetLeftFocusObjList()
	{
		return new List<GameObject> { m_GenderButton, m_FaceButton, m_SkinButton, m_HairStyleButton, m_HairColorButton, m_NameInput.gameObject, m_CreateButton };
	}

	/// <summary>
	/// The face and hair style indexes point into this subset of one sex, which is how
	/// CharacterCreateSelectionData.GetIdBySex filters the same tables.
	/// </summary>
	static int CountOfSex(CharactorPartsData parts, int sex)
	{
		return System.Array.FindAll(parts.elements, p => p.sex == sex).Length;
	}

	/// <summary>
	/// Wraps to 0 past the last choice: with count 3 the steps are 0, 1, 2, 0; a count of 0 gives
	/// 0, so an empty list never divides by zero.
	/// </summary>
	static int Next(int value, int count)
	{
		return count > 0 ? (value + 1) % count : 0;
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks are ignored while a server call or scene change is under way or the preview is
		// still being dressed, so changes can't overlap.
		if (m_Mane == null || m_IsTask || m_Mane.IsAvatarUpdating)
		{
			return;
		}
		// The setting is stored back below only after a choice button changed it; Create, back and
		// unknown clicks return before that.
		CharacterCreateWindowManager.CharacterSetting setting = m_Mane.m_CharaSetting;
		GlobalResources res = GlobalResources.GLOBAL_RESOURCES;
		if (component == m_GenderButton)
		{
			// Only two genders, so this toggles between 0 and 1; face and hair style go back to 0
			// because the other sex may have fewer of them.
			setting.curGender = Next(setting.curGender, 2);
			setting.curFace = 0;
			setting.curHairStyle = 0;
		}
		else if (component == m_FaceButton)
		{
			// Counted within the current sex, so the index stays inside that sex's faces.
			setting.curFace = Next(setting.curFace, CountOfSex(res.charaFaceTypeList, setting.curGender));
		}
		else if (component == m_SkinButton)
		{
			setting.curSkin = Next(setting.curSkin, m_Mane.selDat.skinColorList.Length);
		}
		else if (component == m_HairStyleButton)
		{
			setting.curHairStyle = Next(setting.curHairStyle, CountOfSex(res.charaHairTypeList, setting.curGender));
		}
		else if (component == m_HairColorButton)
		{
			setting.curHairColor = Next(setting.curHairColor, m_Mane.selDat.hairColorList.Length);
		}
		else if (component == m_CreateButton)
		{
			CreateCharacter();
			return;
		}
		else if (component == m_BackButton)
		{
			// m_IsTask is not cleared here, so every later click and the back key stay blocked.
			m_IsTask = true;
			m_Mane.StartCoroutine(m_Mane.ChangeTitle());
			return;
		}
		else
		{
			return;
		}
		m_Mane.m_CharaSetting = setting;
		if (TargetPlayer != null)
		{
			// The coroutine runs on the manager, not on this window, and the new setting is passed
			// in.
			m_Mane.StartCoroutine(m_Mane.UpdateAvatar(TargetPlayer, setting));
		}
	}

	void CreateCharacter()
	{
		CharacterCreateWindowManager.CharacterSetting setting = m_Mane.m_CharaSetting;
		// The name is saved into the setting even when empty; an empty name then sends nothing.
		setting.name = m_NameInput.text;
		m_Mane.m_CharaSetting = setting;
		if (string.IsNullOrEmpty(setting.name))
		{
			return;
		}
		// Cleared only when the refusal notice is closed; after success it stays set while the
		// manager changes to character select.
		m_IsTask = true;
		CharacterCreateSelectionData sel = m_Mane.selDat;
		CommonApi.MakePlayerStart(response =>
		{
			// A null response is treated as a refusal and shows the same notice.
			if (response != null && response.result == ServerApiResult.SUCCESS)
			{
				m_Mane.StartCoroutine(m_Mane.ChangeCharaSelect());
				return;
			}
			// 作れなかった（名前が使われている等）: 作成画面のまま
			OkWindowExec.Create(res => m_IsTask = false, StringTable.GetStringTable(StringTable.TableData.RPART1_CREATE_TITLE),
				StringTable.GetStringTable(StringTable.TableData.GENERAL_WINDOW_DUPLICATE_ENTRY));
		}, setting.name, setting.curGender, sel.GetFaceIdBySex(setting.curGender, setting.curFace), sel.GetHairIdBySex(setting.curGender, setting.curHairStyle),
			sel.hairColorList[setting.curHairColor], sel.skinColorList[setting.curSkin], setting.job);
	}

	public override void OnBackKey()
	{
		// The same path as the back button, but only while IsBackKey is set.
		if (IsBackKey && m_Mane != null && !m_IsTask)
		{
			m_IsTask = true;
			m_Mane.StartCoroutine(m_Mane.ChangeTitle());
		}
	}
}
