/*
 * Shows the guild creation panel, checks the player's money and level against the requirements,
 * and sends the create request with the typed name. Awake reads the cost and required level from
 * constant data, fills the labels and placeholder, and runs Init. Init marks each unmet
 * requirement in red and, if any is unmet, hides the name input and Create button. GuildCreateTask
 * checks the name, calls the server and shows an OK window. Only success reports Close and
 * destroys the panel; other results bring it back so the player can try again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildCreateExec : UiPanelControl 
{
	[SerializeField]
	private UILabel[]       WordingLabels;

	[SerializeField]
	UILabel	Conditions1;
	
	[SerializeField]
	UILabel	Conditions2;
	
	[SerializeField]
	UILabel	Conditions3;

	[SerializeField]
	private UILabel	GuildName;

	[SerializeField]
	UILabel	Label;
	
	[SerializeField]
	InputCheck	input;
	
	[SerializeField]
	GameObject CreateButton;
	
	[SerializeField]
	GameObject BackButton;
	
	/// <summary>
	/// True when the player lacks enough money or level.
	/// </summary>
	bool	ngFlag	= false;

	/// <summary>
	/// Defaults of 5000 money and level 10, replaced in Awake by the constants when present.
	/// </summary>
	private int NEED_MONEY = 5000;
	private int NEED_LEVEL = 10;


	string		m_name = string.Empty;
	private Action<GuildManager.Result>	result;

	string defString = string.Empty;

	UIFocusableComponent m_FocusCom;

	public static GuildCreateExec Create( Action<GuildManager.Result> res )
	{
		GuildCreateExec win = CommonApiBase.CreateUi( "UI Root (2D)", "ui/GuildWindow/GuildCreateWindow" ).GetComponent<GuildCreateExec>();
		win.result	= res;
		return win;
	}
	
	protected override void Awake()
	{
		base.Awake();
        // 定数の値による変更
        // 金額
        var cnst = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.GUILD_CREATE_COST_MONEY );
        if (cnst != null)
        {
            // int.Parse throws if the constant's first value is not an integer.
            NEED_MONEY = int.Parse(cnst.value[0]);
        }
        // ギルド作成可能なレベル
        cnst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_CREATE_NEED_LV);
        if (cnst != null)
        {
            NEED_LEVEL = int.Parse(cnst.value[0]);
        }

        // ギルド「ギルド作成」
        WordingLabels[0].text = StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE);

        // ギルド登録するにはこんな感じ
        WordingLabels[1].text = StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_HEADER_INTRO);

        // ギルド名
        WordingLabels[2].text = StringTable.GetStringTable(StringTable.TableData.GUILD_NAME);

        // ギルド名をここにも記載
        WordingLabels[3].text = StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_NAME_INTRO);

        // 作成費用 label
        WordingLabels[4].text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_COST), NEED_MONEY + "G");

        // レベル label
        WordingLabels[5].text = string.Format( StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_LEVEL), NEED_LEVEL );

        WordingLabels[6].text = StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_ERROR_TITLE);

        // ギルド作成
        WordingLabels[7].text = StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_BUTTON);

        // 戻る
        WordingLabels[8].text = StringTable.GetStringTable(StringTable.TableData.GUILD_BACK);

		// The same text is the input placeholder and the initial GuildName label. GuildCreateTask
		// treats that exact text as an empty name.
		defString = StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_INPUT_NAME) + "(" + StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_INPUT_NAME_NOTE) + ")";
		this.input.m_placeholderText	= defString;
		this.GuildName.text	= defString;
		
		Init();
        SetFocus();
	}

	private void Init()
	{
		// This line is always shown as met; no condition is checked for it.
		Conditions1.text		= StringTable.GetStringTable(StringTable.TableData.GUILD_YES_NO_INTRO1);

		PlayerStatus pst	= PlayerController.inst.playerStatus;
		ngFlag				= false;
		
		// The comparison is inclusive: money equal to the cost passes, and one less fails.
		if( pst.money >= NEED_MONEY )
		{
			Conditions2.text	= StringTable.GetStringTable(StringTable.TableData.GUILD_YES_NO_INTRO1);
		}
		else
		{
			Conditions2.text	= "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.GUILD_NO_INTRO2);
			ngFlag				= true;
		}

		if( pst.level >= NEED_LEVEL )
		{
			Conditions3.text	= StringTable.GetStringTable(StringTable.TableData.GUILD_YES_NO_INTRO1);
		}
		else
		{
			Conditions3.text	= "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.GUILD_NO_INTRO2);
			ngFlag				= true;
		}

		if( ngFlag )
		{
			// When any requirement fails, the input and Create button are hidden and Back is
			// centred at x = 0.
			this.Label.enabled	= false;
			CommonUtilBase.SetActiveRecursively( this.input.gameObject, false );
			CommonUtilBase.SetActiveRecursively( this.CreateButton, false );
			BackButton.transform.localPosition	= new Vector3( 0.0f, BackButton.transform.localPosition.y, BackButton.transform.localPosition.z );
		}
	}

	public IEnumerator GuildCreateTask()
	{
		// The name comes from the GuildName label after ReplaceInvalidChars. If it still equals
		// the placeholder, it counts as empty.
		m_name	= CommonUtilBase.ReplaceInvalidChars( this.GuildName.text );
		if( m_name == defString)
		{
			m_name = string.Empty;
		}
		if( m_name == string.Empty )
		{
			// An empty name shows an error window and sends no request; closing the window shows
			// the panel again.
			CommonUtilBase.SetActiveRecursively( this.gameObject, false );
			OkWindowExec.Create( ( res ) =>
			{
				CommonUtilBase.SetActiveRecursively( gameObject, true );
			}, StringTable.GetStringTable(StringTable.TableData.GUILD_ERROR_NO_NAME_TITLE), StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_INPUT_NAME) );
			yield break;
		}
		// The cost sent to the server is the same value shown on the cost label.
		int		createCost	= NEED_MONEY;
		ServerApiResult	s_result = ServerApiResult.ERROR;
		
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.MakeGuildStart( (apiResult) =>
		{
			s_result = apiResult;
		}, m_name, createCost );
		CommonUtilBase.DeleteConnectDialog();
		
		var title	= String.Empty;
		var text	= String.Empty;
		if( s_result == ServerApiResult.OK )
		{
			title	= StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_OK);
			// The success message uses the label text, not the cleaned m_name.
			text	= String.Format( StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_OK_INTRO), this.GuildName.text ) + "\n" + StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_OK_INTRO2);

			CommonUtilBase.SetActiveRecursively( this.gameObject, false );
			OkWindowExec.Create( ( res ) =>
			{
				// The player's guild data is refreshed when the OK window closes, before Close is
				// reported.
				PlayerController.inst.GuildInfoUpdate();
				result( GuildManager.Result.Close );
				DestroyImmediate( this.gameObject );
			}, title, text );
			yield break;
		}
		else if( s_result == ServerApiResult.GUILD_ALREADY_EXIST )
		{
			title	= StringTable.GetStringTable(StringTable.TableData.GUILD_ERROR);
			// The rejected name is shown wrapped in 「」 brackets.
			text	= StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_ERROR_TITLE) + String.Format( StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_ERROR_NAME), "「" + this.GuildName.text + "」" );
		}
		else if( s_result == ServerApiResult.GUILD_NOT_ENOUGH_COIN )
		{
			title	= StringTable.GetStringTable(StringTable.TableData.GUILD_ERROR);
			text	= StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_ERROR_COST);
		}
		else
		{
			title	= StringTable.GetStringTable(StringTable.TableData.GUILD_ERROR);
			text	= StringTable.GetStringTable(StringTable.TableData.GUILD_CREATE_ERROR_OTHER);
		}

		// On any failure, the panel is hidden while the error is shown and shown again afterwards.
		// result is not called, so the panel stays open for another attempt.
		CommonUtilBase.SetActiveRecursively( this.gameObject, false );
		OkWindowExec.Create( ( res ) =>
		{
			CommonUtilBase.SetActiveRecursively( gameObject, true );
		}, title, text );
	}

	public override void OnChildClick( GameObject	component )
	{
		StartCoroutine( OnClickTask( component ) );
	}

	private IEnumerator OnClickTask( GameObject component )
	{
		switch( component.name )
		{
			case "CreateButton":
				yield return GuildCreateTask();
				break;
			case "BackButton":
				result( GuildManager.Result.Back );
				DestroyImmediate( this.gameObject );
				break;
		}
		yield break;
	}

	public override void OnChildSubmit( GameObject component )
	{
		switch( component.name )
		{
		case "Input":
			// The submitted text goes through the NG-word filter and is written back into the
			// field. GuildCreateTask later overwrites m_name from GuildName.text.
			this.m_name			= GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString( this.input.text );
			this.input.text	= this.m_name;
			break;
		}
	}
	
	public override void OnBackKey()
	{
		result( GuildManager.Result.Back );
		DestroyImmediate( this.gameObject );
	}


	private void SetFocus()
	{
		List<GameObject> Parts = GetFocusObjList();
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(Parts.ToArray(), UIFocusableComponent.OperationMode.UP_DOWN, this.gameObject);
	}

    private List<GameObject> GetFocusObjList()
    {
        // Focus order is input, Create, Back. Create stays in the list even when Init has hidden
        // it.
        List<GameObject> Parts = new List<GameObject>();

		Parts.Add( input.gameObject );
		Parts.Add( CreateButton.gameObject );
		Parts.Add( BackButton );

        return Parts;
    }
}
