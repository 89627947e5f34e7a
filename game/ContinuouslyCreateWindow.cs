/*
 * Lets the player choose a repeat count from 1 up to a given maximum and reports the result
 * through a (confirmed, count) callback. Create instantiates the prefab, and Init stores the
 * callback and limits. Awake sets fixed captions from the string table, sizes a collider to the
 * full UI root, and builds focus. Create reports (true, current count), while Cancel or the back
 * key report (false, 0); the window closes in every case.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContinuouslyCreateWindow : OverlayUiPanelControl
{
	[SerializeField]
	UILabel m_TitleLabel;
	
	[SerializeField]
	UILabel m_CreateButtonLabel;

	[SerializeField]
	UILabel m_CancelButtonLabel;

	[SerializeField]
	UILabel m_MessageTextLabel;

	[SerializeField]
	CountInput m_CountInput;

	[SerializeField]
	BoxCollider m_Collider;

	int m_ContinuouslyMax;

	System.Action<bool,int> m_Result;

	UIFocusableComponent m_FocusCom;

	public static ContinuouslyCreateWindow Create(System.Action<bool,int> action, int max)
	{
		var ContinuouslyWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/ContinuouslyCreateWindow").GetComponent<ContinuouslyCreateWindow>();
		ContinuouslyWindow.Init(action,max);
		return ContinuouslyWindow;
	}

	void Init(System.Action<bool,int> action, int max)
	{
		m_Result = action;
		m_ContinuouslyMax = max;
		// For example, max 5 gives a range of 1 to 5 that starts at 5.
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = m_ContinuouslyMax;
		m_CountInput.NowCnt = m_ContinuouslyMax;
	}

	void ColliderSet()
	{
		// The collider spans the UI root's width and height with zero depth.
		m_Collider.size = new Vector3(GameSystemBase.UIRootWidth,GameSystemBase.UIRootHeight,0);
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.dtTownUI.SELF_SERIAL_COMPOUND);
		m_MessageTextLabel.text = StringTable.GetStringTable(StringTable.dtTownUI.CONTINUOUSLY_MESSAGE);
		m_CreateButtonLabel.text = StringTable.GetStringTable(StringTable.dtBattleUI.SELECT_SKILL_USE_DIALOG_SKILL);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.dtCommon.STRING_2);
		ColliderSet();
		SetFocus();
	}
	
	public override void OnChildClick( GameObject component )
	{
		// Buttons are matched by object name, so a renamed button in the prefab no longer triggers
		// anything, and other names are ignored.
		switch( component.name )
		{
			case "CreateButton":
				m_Result(true,m_CountInput.NowCnt);
				Destroy(gameObject);
				break;

			case "CancelButton":
				m_Result(false,0);
				Destroy(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		m_Result(false,0);
		Destroy(gameObject);
	}

	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
		// The cancel key only moves focus to the cancel button and does not close the window.
		m_FocusCom.onCancelKeyAction = () => m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
	}

	List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		// This order sets horizontal navigation: the count input's objects first, then Create,
		// then Cancel.
		list.AddRange(m_CountInput.GetFocusObjList());
		list.Add(m_CreateButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
