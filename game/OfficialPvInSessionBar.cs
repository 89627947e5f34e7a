/*
 * List entry for one tournament. It stores the tournament, the optional team data and the stage,
 * and shows the tournament name with a label for that stage. A click sends the configured message
 * to the receiver object, with the bar itself as the argument, and the receiver reads the stored
 * values back through GetInfo.
 */
using UnityEngine;
using System;

public class OfficialPvInSessionBar : MonoBehaviour
{
	[SerializeField]UILabel NameLabel;
	[SerializeField]UILabel StateLabel;

	GameObject	eventReceiver;
	string		callWhenSelected;

	OfficialPvElement inSessionEle;
	OfficialPvpTeamdata? teamData;
	OfficialPvMenuManager.OfficialPvState pvState;

	public void GetInfo(Action<OfficialPvElement, OfficialPvpTeamdata?, OfficialPvMenuManager.OfficialPvState> dst)
	{
		dst (inSessionEle, teamData, pvState);
	}

	public void SetInfo( GameObject in_eventReceiver, string callName, OfficialPvElement ele, OfficialPvpTeamdata? in_teamData, OfficialPvMenuManager.OfficialPvState in_state )
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		inSessionEle = ele;
		teamData = in_teamData;
		pvState = in_state;

		NameLabel.text = inSessionEle.tournament_name;

		// Qualifying, final selection and ended each get their own text, and any other stage falls
		// back to a fourth text.
		string state = string.Empty;
		if(pvState == OfficialPvMenuManager.OfficialPvState.Qualifying)
		{
			state = StringTable.GetStringTable ((StringTable.TableData)3417);
		}
		else if(pvState == OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			state = StringTable.GetStringTable ((StringTable.TableData)3418);
		}
		else if(pvState == OfficialPvMenuManager.OfficialPvState.End)
		{
			state = StringTable.GetStringTable ((StringTable.TableData)3419);
		}
		else
		{
			state = StringTable.GetStringTable ((StringTable.TableData)3420);
		}

		StateLabel.text = state;
	}

	void OnClick()
	{
		// The message is sent only when a receiver and a method name are set. DontRequireReceiver
		// keeps a missing method from raising an error.
		if (eventReceiver != null && callWhenSelected != string.Empty)
		{
			eventReceiver.SendMessage( callWhenSelected, this, SendMessageOptions.DontRequireReceiver );
		}
	}
}
