/*
 * Routes clicks and submits from the deposit panel's children to the manager's shared deposit
 * handler, which is fetched once in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildGarageDepositWindow : UiPanelControl {
	private GuildGarageDepositExec deposit;

	void Start () {
		deposit = GuildGarageManager.m_inst.garageDeposit;
	}

	public override void OnChildClick( GameObject component ) {
		StartCoroutine( OnClickTask( component ) );
	}

	/// <summary>
	/// Yields nothing, so each case runs to completion in the same frame.
	/// </summary>
	private IEnumerator OnClickTask( GameObject component ){
		switch(component.name){
		case "CategoryButton":
			deposit.CategoryChange();
			deposit.SortBar();
			break;
			
		case "CloseButton":
			GuildGarageManager.m_inst.AllDelete();
			break;
			
		case "LeftButton":
			// Passes the neighbouring page number with no bounds check of its own.
			deposit.PageUpdate(deposit.numPage-1);
			break;
			
		case "RightButton":
			deposit.PageUpdate(deposit.numPage+1);
			break;
		}
		yield break;
	}
	
	public override void OnChildSubmit( GameObject component ) {
		// Only a child named "Input" triggers a submit.
		if( component.name == "Input" ) {
			deposit.SubmitTask();
		}
	}
}
