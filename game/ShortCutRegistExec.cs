/*
 * Registration of a skill, skill item or emotion on a shortcut slot. Create opens it with what is
 * to be registered; one button per slot of the player's shortcuts is shown, and a tap on a slot
 * saves the shortcut there (ShortCutManager.ShortcutSave; an emotion for the emotion mode in its own
 * shortcuts), redraws the shortcut buttons and answers true. Back or the back key
 * answer false. The answer goes to the callback and the window destroys itself.
 */
using System;
using UnityEngine;

public class ShortCutRegistExec : UiPanelControl
{
	public const string kResourcePath = "ui/ShortCutWindow/ShortCutRegistWindow";

	[SerializeField]
	UIGrid m_SlotGrid;
	[SerializeField]
	GameObject m_BackButton;

	Action<bool> m_Result;
	ShortcutData m_Data;
	ShortcutKind m_Kind;
	string m_Value;
	ShortcutMode m_Mode;

	public ShortcutMode Mode { get { return m_Mode; } }

	public static ShortCutRegistExec Create<T>(Action<bool> res, T data, ShortcutKind kind, ShortcutMode mode)
	{
		ShortCutRegistExec window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<ShortCutRegistExec>();
		window.m_Result = res;
		window.m_Kind = kind;
		window.m_Mode = mode;
		window.SetData(data);
		window.CreateSlots();
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
	}

	// 登録する物をショートカットの形にする
	void SetData(object data)
	{
		if (data is EmotionElement)
		{
			EmotionElement emotion = (EmotionElement)data;
			m_Data = new EmotionShortcutData(emotion);
			m_Value = emotion.emotion_no.ToString();
		}
		else if (data is SkillInfo)
		{
			SkillInfo info = (SkillInfo)data;
			SkillItemElement element = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(info.skillItemNo);
			SkillShortcutData skill = new SkillShortcutData(new SkillInstance(element));
			skill.skillInfo = info;
			m_Data = skill;
			m_Value = info.skillItemNo.ToString();
		}
		else if (data is SkillItemElement)
		{
			SkillItemElement element = (SkillItemElement)data;
			SkillShortcutData skill = new SkillShortcutData(new SkillInstance(element));
			skill.kind = m_Kind;
			m_Data = skill;
			m_Value = element.skill_item_no.ToString();
		}
	}

	void CreateSlots()
	{
		int count = ShortCutManager.SHORTCUT_MAX_COUNT;
		for (int i = 0; i < count; ++i)
		{
			GameObject slot = new GameObject("Slot" + i);
			slot.transform.parent = m_SlotGrid.transform;
			slot.transform.localScale = Vector3.one;
			slot.AddComponent<UILabel>().text = (i + 1).ToString();
			slot.AddComponent<BoxCollider>();
			AddRedirectComponentToChild(slot);
		}
		m_SlotGrid.repositionNow = true;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			End(false);
			return;
		}
		int index;
		if (component.transform.parent == m_SlotGrid.transform && component.name.StartsWith("Slot") && int.TryParse(component.name.Substring(4), out index) && m_Data != null)
		{
			ShortCutManager manager = ShortCutManager.m_inst;
			if (m_Mode == ShortcutMode.Emotion && m_Data is EmotionShortcutData)
			{
				manager.myEmotionCharaShortcut.ShortcutSave((EmotionShortcutData)m_Data, m_Kind, index, m_Value, manager.loginCharaNo);
			}
			else
			{
				manager.ShortcutSave(m_Data, m_Kind, index, m_Value);
			}
			manager.ShortCutButtonUpdate();
			End(true);
		}
	}

	public override void OnBackKey()
	{
		End(false);
	}

	void End(bool registered)
	{
		Destroy(gameObject);
		if (m_Result != null)
		{
			m_Result(registered);
		}
	}
}
