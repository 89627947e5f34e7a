/*
 * Skill icons of the job change screens. SetSkills puts one icon bar per skill in the grid;
 * clicking an icon raises onClickSkillIcon with its skill, and SetSelect marks the selected one
 * (selectedSkillElement).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class JobSkillSelectPanel : MonoBehaviour
{
	public const string kBarResourcePath = "ui/JobWindow/JobChangeSkillIconBar";

	/// <summary>スキルアイコンが押された時（押されたスキル）</summary>
	[Serializable]
	public class SkillClickEvent : UnityEvent<SkillTreeNodeElement>
	{
	}

	[SerializeField]
	UIGrid m_Grid;

	readonly List<JobChangeSkillIconBar> m_Bars = new List<JobChangeSkillIconBar>();
	readonly SkillClickEvent m_OnClickSkillIcon = new SkillClickEvent();

	public SkillClickEvent onClickSkillIcon
	{
		get { return m_OnClickSkillIcon; }
	}

	public void SetSkills(List<SkillTreeNodeElement> skills)
	{
		foreach (JobChangeSkillIconBar bar in m_Bars)
		{
			Destroy(bar.gameObject);
		}
		m_Bars.Clear();
		GameObject prefab = Resources.Load<GameObject>(kBarResourcePath);
		foreach (SkillTreeNodeElement skill in skills)
		{
			GameObject obj = Instantiate(prefab);
			obj.transform.parent = m_Grid.transform;
			obj.transform.localScale = Vector3.one;
			JobChangeSkillIconBar bar = obj.GetComponent<JobChangeSkillIconBar>();
			bar.element = skill;
			bar.onClick.AddListener(m_OnClickSkillIcon.Invoke);
			m_Bars.Add(bar);
		}
		m_Grid.repositionNow = true;
	}

	/// <summary>選択中のスキル</summary>
	public SkillTreeNodeElement selectedSkillElement { get; private set; }

	public void SetSelect(SkillTreeNodeElement skill)
	{
		selectedSkillElement = skill;
		foreach (JobChangeSkillIconBar bar in m_Bars)
		{
			bar.isSelect = bar.element == skill;
		}
	}
}
