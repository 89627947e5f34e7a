/*
 * Shows a confirmation panel for disbanding the player's guild and sends the disband request.
 * Awake fills the fixed labels and hides the panel's children. Start then loads the guild and its
 * member list behind a connecting dialog, decides whether disbanding is allowed, and only then
 * shows the panel. The Breakup button opens a yes/no dialog, and a yes answer starts
 * GuildBreakupTask, which calls the server and reports the outcome in an OK window. Back, the back
 * key and closing that OK window each call the callback given to Create and destroy the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildBreakupExec : UiPanelControl 
{
	[SerializeField]
	UILabel	Conditions1;

	[SerializeField]
	GameObject BreakupButton;

	[SerializeField]
	GameObject BackButton;

	GuildInfo	m_guildInfo;

	GuildMemberInfo[] memberInfo;
	/// <summary>
	/// Set in Start when the guild has more than one member; it hides the Breakup button so only
	/// Back remains.
	/// </summary>
	bool	ngFlag	= false;

	private Action<GuildManager.Result>	result;

    [SerializeField]
    private UILabel[]                   WordingLabels;

	/// <summary>
	/// Loads the panel prefab under the 2D UI root and stores the callback. result is assigned only
	/// here, and every closing path invokes it.
	/// </summary>
	public static GuildBreakupExec Create( Action<GuildManager.Result> res )
	{
		GuildBreakupExec win = CommonApiBase.CreateUi( "UI Root (2D)", "ui/GuildWindow/GuildBreakupWindow" ).GetComponent<GuildBreakupExec>();
		win.result	= res;
		return win;
	}
	
	protected override void Awake()
	{
		base.Awake();

        // WordingLabels must hold at least six entries, assigned in the inspector in this order.
        WordingLabels[0].text = StringTable.GetStringTable(StringTable.TableData.GUILD_BREAKUP);
        WordingLabels[1].text = StringTable.GetStringTable(StringTable.TableData.GUILD_BREAKUP2);
        WordingLabels[2].text = StringTable.GetStringTable(StringTable.TableData.GUILD_DIALOG_INTRO);
        WordingLabels[3].text = StringTable.GetStringTable(StringTable.TableData.GUILD_BREAKUP_CONDITION);
        WordingLabels[4].text = StringTable.GetStringTable(StringTable.TableData.GUILD_YES);
        WordingLabels[5].text = StringTable.GetStringTable(StringTable.TableData.GUILD_NO);

		// let's hide the window
		CommonUtilBase.SetChildActiveRecursively( gameObject, false );
	}
	
	// Use this for initialization
	private IEnumerator Start ()
	{
		yield return( null );

		CommonUtilBase.CreateConnectDialog();
		// The callback stores the guild info and member array. The check below reads memberInfo
		// right after this yield, so it relies on the callback having run before the request
		// finished.
		yield return CommonApi.GetGuildInfoStart( (info,member) =>
		{
			m_guildInfo = info;
			memberInfo	= member;
		}, 0,  true );
		
		// Disbanding is allowed only when the member list has at most one entry, such as a lone
		// leader. With two or more members, the notice is drawn in red by the "[FF0000]" NGUI
		// colour tag and ngFlag is raised.
		if( memberInfo.Length <= 1 )
		{
			Conditions1.text = StringTable.GetStringTable(StringTable.TableData.GUILD_YES_NO_INTRO1);
		}
		else
		{
			Conditions1.text = "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.GUILD_NO_INTRO2);
			ngFlag			= true;
		}

		CommonUtilBase.SetActiveRecursively( gameObject, true );
		if( ngFlag )
		{
			CommonUtilBase.SetActiveRecursively( BreakupButton, false );
			// With Breakup hidden, Back is moved to x = 0 to centre it, keeping its y and z.
			BackButton.transform.localPosition	= new Vector3( 0.0f, BackButton.transform.localPosition.y, BackButton.transform.localPosition.z );
		}
		CommonUtilBase.DeleteConnectDialog();
		// Focus is built only after the panel is visible, and it includes BreakupButton even when
		// that button is hidden.
		SetFocus();
	}

	public IEnumerator GuildBreakupTask()
	{
		CommonUtilBase.CreateConnectDialog();
		// Starts as ERROR so a request that never invokes the callback is reported as a failure.
		ServerApiResult	s_result = ServerApiResult.ERROR;
		yield return CommonApi.DeleteGuildStart( (apiResult) =>
		{
			s_result = apiResult;
		});
		CommonUtilBase.DeleteConnectDialog();

		var title	= String.Empty;
		var text	= String.Empty;
		if( s_result == ServerApiResult.OK )
		{
			title	= StringTable.GetStringTable(StringTable.TableData.GUILD_BREAKUP);
			// The guild name comes from the info loaded in Start, which is still held after the
			// server has deleted the guild.
			text	= String.Format( StringTable.GetStringTable(StringTable.TableData.GUILD_BREAKUP_OK_INTRO),m_guildInfo.name );
			PlayerController.inst.GuildInfoUpdate();
		}
		else
		{
			title	= StringTable.GetStringTable(StringTable.TableData.GUILD_ERROR_TITLE);
			text	= StringTable.GetStringTable(StringTable.TableData.GUILD_ERROR_INTRO);
		}
		// The panel stays hidden while the OK window is shown. Closing that window reports Close
		// after both success and failure, destroys this panel and clears isGuildRoomOpen.
		CommonUtilBase.SetActiveRecursively( this.gameObject, false );
		OkWindowExec.Create( ( res ) =>
		{
			result( GuildManager.Result.Close );
			DestroyImmediate( this.gameObject );
			NetManager.inst.isGuildRoomOpen = false;
		}, title, text );
	}

	public override void OnChildClick( GameObject	component )
	{
		StartCoroutine( OnClickTask( component ) );
	}

	private IEnumerator OnClickTask( GameObject component )
	{
		string	name = component.name;
		switch( name )
		{
		case "BreakupButton":
		{
			// The panel is hidden while the yes/no dialog is up, and either answer reactivates it.
			CommonUtilBase.SetActiveRecursively( gameObject, false );
			
			YesNoExec.Create( ( res ) =>
			                 {
				if( res == true )
				{
					CommonUtilBase.SetActiveRecursively( gameObject, true );
					// The root is reactivated because Unity cannot start a coroutine on an
					// inactive GameObject. Its children are hidden again so the panel stays
					// invisible during the request.
					CommonUtilBase.SetChildActiveRecursively( this.gameObject, false );
					StartCoroutine( GuildBreakupTask() );
				}
				else
				{
					CommonUtilBase.SetActiveRecursively( gameObject, true );
				}
			}, StringTable.GetStringTable(StringTable.TableData.GUILD_BREAKUP),string.Format( StringTable.GetStringTable(StringTable.TableData.GUILD_YES_NO_INTRO2), m_guildInfo.name ) + "\n" + StringTable.GetStringTable(StringTable.TableData.GUILD_YES_NO_INTRO3) );
			break;
		}
		case "BackButton":
			result( GuildManager.Result.Back );
			DestroyImmediate( this.gameObject );
			break;
		}
		yield break;
	}

	public override void OnBackKey()
	{
		result( GuildManager.Result.Back );
		DestroyImmediate( this.gameObject );
	}

	private void SetFocus()
	{
		List<GameObject> Parts = new List<GameObject>();
		Parts.Add( BackButton );
		// Up/down focus order is Back first, then Breakup.
		Parts.Add( BreakupButton );

		UIFocusableComponent m_FocusCom = UIFocusableComponent.CreateAndSetFocus( Parts.ToArray(), UIFocusableComponent.OperationMode.UP_DOWN, this.gameObject );
		m_FocusCom.SetParts( Parts, true );
	}
}
