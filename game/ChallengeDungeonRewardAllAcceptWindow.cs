/*
 * Shows the summary after claiming every reward and reports back through m_Result when closed.
 * Create instantiates the prefab and calls Init, which sets the given text and picks the message
 * from the success flag, adding a pet line only on success. The OK button reports True on success
 * and False otherwise, and the back key reports True unless an overlay panel exists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonRewardAllAcceptWindow : UiPanelControl
{
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_TextLabel;
	[SerializeField] UILabel m_AcceptTextLabel;
	[SerializeField] UILabel m_OKButtonLabel;

	bool m_IsSuccess;
	
	System.Action<GameConstants.WindowResult> m_Result;
	
	public static ChallengeDungeonRewardAllAcceptWindow Create(System.Action<GameConstants.WindowResult> in_result, string text, bool success, bool pet_get)
	{
		var window = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChallengeDungeon/ChallengeDungeonRewardAllAcceptWindow").GetComponent<ChallengeDungeonRewardAllAcceptWindow>();
		window.Init(in_result, text, success, pet_get);

		return window;
	}

	private void Init( System.Action<GameConstants.WindowResult> in_result, string text, bool success, bool pet_get)
	{
		m_Result = in_result;
		m_IsSuccess = success;
		// Shows the caller's text unchanged in its own label, separate from the message below.
		m_AcceptTextLabel.text = text;
		if(m_IsSuccess)
		{
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.DGAA_ALL_GET_TEXT);

			if (pet_get)
			{
				m_TextLabel.text += "\n" + StringTable.GetStringTable(StringTable.TableData.DGAA_ALL_GET_PET_TEXT);
			}
		}
		else
		{
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.DGAA_DATA_ERROR_STRING_FOR_ALL);
		}
	}

	protected override void Awake () {
		base.Awake();

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DGAA_ALL_GET_TITLE);
		// This default message is overwritten by Init, which Create calls after creation.
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.DGAA_ALL_GET_TEXT);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_OK);

		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
			case "OkButton":
			{
				// The reported result follows the success flag given to Create.
				if(m_IsSuccess)
				{
					m_Result.Invoke(GameConstants.WindowResult.True);
				}
				else
				{
					m_Result.Invoke(GameConstants.WindowResult.False);
				}
				Destroy(gameObject);
				break;
			}
		}
	}
	public override void OnBackKey()
	{
		// Back is ignored while an overlay panel is shown; otherwise it reports True and closes.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}

		m_Result.Invoke(GameConstants.WindowResult.True);
		Destroy(gameObject);
	}

	#region Focus
	void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Horizontal, gameObject);
	}

	List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		// Focus covers only the bar window and the OK button, which is reached through its label's
		// parent.
		list.Add(transform.Find("Disp/BarWindow").gameObject);
		list.Add(m_OKButtonLabel.transform.parent.gameObject);

		return list;
	}
	#endregion
}
