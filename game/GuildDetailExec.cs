/*
 * Detail window for one guild from the recruit list, from which the player applies to that guild
 * or withdraws a pending application. Create instantiates the prefab and starts setInfo, which
 * needs the guildPolicyList that Awake fills. setInfo fetches the guild and its master's profile,
 * fills the labels, and picks applyKind and whether the apply button can be used. ApplyTask
 * follows applyKind: Apply checks the level range, asks for confirmation and runs ApplyExec, while
 * Cancel withdraws directly. The callback gets Back on the close button or back key and Close
 * after a server result dialog, each followed by destroying the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildDetailExec : UiPanelControl {
	#region serialize

    [SerializeField]
    UILabel GuildNameLabel;
    
    [SerializeField]
    UILabel GuildMasterTextLabel;
    
    [SerializeField]
    UILabel GuildMasterLabel;
    
    [SerializeField]
    UILabel GuildRankTextLabel;
    
    [SerializeField]
    UILabel GuildRankLabel;
    
    [SerializeField]
    UILabel MemberNumTextLabel;
    
    [SerializeField]
    UILabel MemberNumLabel;
    
    [SerializeField]
    UILabel LimitLvTextLabel;
    
    [SerializeField]
    UILabel LimitLvMinLabel;
    
    [SerializeField]
    UILabel LimitLvMaxLabel;
    
    [SerializeField]
    UILabel GuildInspectionTextLabel;
    
    [SerializeField]
    UILabel GuildInspectionLabel;
    
    [SerializeField]
    UILabel GuildPolicyTextLabel;
    
    [SerializeField]
    UILabel GuildPolicyLabel;
    
    [SerializeField]
    UILabel CommentTextLabel;
    
    [SerializeField]
    UILabel CommentLabel;

    [SerializeField]
    UILabel ApplyButtonLabel;

    [SerializeField]
    UILabel CloseButtonLabel;
    
	[SerializeField]
	GameObject ApplyButtonObj;
	
	[SerializeField]
	UISlicedSprite ApplyButtonBack;
	
	/// <summary>
	/// Grey applied to both the apply label and its background when applying is not possible.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR	= new Color32(0x8D, 0x8D, 0x8D, 0xff);
	
	#endregion
	#region private members
	
	/// <summary>
	/// Row of the recruit list that this window shows; its guild_no, level range, policy and
	/// message feed setInfo and LimitLevelCheck.
	/// </summary>
	private GuildRecruitListRespons.GuildRecruitInfo	recruitInfo			= null;
	/// <summary>
	/// The player's current application; its enable flag and guildNo decide between withdrawal, a
	/// disabled button and a normal apply.
	/// </summary>
	private GuildListExec.ApplyInfo						applyInfo;
	private GuildInfo									m_guildInfo;
	private System.Action<GuildManager.Result>			result;
	/// <summary>
	/// Set by setInfo and read by ApplyTask to choose between applying and withdrawing.
	/// </summary>
	private Kind										applyKind;
	private string[]									guildPolicyList;
	
	private enum Kind{
		Apply,
		Cancel,
	};
	
	#endregion
	#region public members


	/// <summary>
	/// 作成処理
	/// </summary>
	/// <returns>作成したオブジェクト</returns>
	/// <param name="res">返却用のdelegate</param>
	public static GuildDetailExec Create( System.Action<GuildManager.Result> res, GuildRecruitListRespons.GuildRecruitInfo info, GuildListExec.ApplyInfo apply ) {
		
		GameObject res_object = CommonApiBase.CreateUi( "UI Root (2D)", "ui/GuildWindow/GuildDetailWindow" );
		
		GuildDetailExec comp = res_object.GetComponent<GuildDetailExec>();
		
		// SetInfo starts the loading coroutine at once; the Coroutine it returns is not kept.
		comp.SetInfo( res, info, apply );
		
		return comp;
	}

    protected override void Awake()
    {
        base.Awake();

		SetTexts();
		
		// The policy labels are loaded here because setInfo indexes them with recruitInfo.policy.
		guildPolicyList = GuildUtil.GetGuildPolicyList();
		
		SetFocus();
    }
    #endregion
    #region Unity標準関数

    void SetTexts()
	{
		GuildMasterTextLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText00 );
		GuildRankTextLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText03 );
		MemberNumTextLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText02 );
		LimitLvTextLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText06 );
		GuildInspectionTextLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText04 );
		GuildPolicyTextLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText01 );
		CommentTextLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText07 );
		ApplyButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText08 );
		CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText09 );
	}
	
	Coroutine SetInfo( System.Action<GuildManager.Result> res, GuildRecruitListRespons.GuildRecruitInfo info, GuildListExec.ApplyInfo apply )
	{
		return StartCoroutine( setInfo( res, info, apply ) );
	}
	
	System.Collections.IEnumerator setInfo( System.Action<GuildManager.Result> res, GuildRecruitListRespons.GuildRecruitInfo info, GuildListExec.ApplyInfo apply )
	{
		// The connect dialog covers both server calls and the filling of the labels.
		CommonUtil.CreateConnectDialog();
		
		result = res;
		recruitInfo = info;
		applyInfo = apply;
		
		// The callback replaces min with the member count, and max is always recomputed below.
		int min = 1;
		int max = 10;
		
		// The guild is fetched by recruitInfo.guild_no, so the details belong to the listed guild.
		yield return CommonApi.GetGuildInfoStart(
			delegate(GuildInfo in_info, GuildMemberInfo[] memberInfo) {
				m_guildInfo = in_info;
				min = memberInfo.Length;
			}, recruitInfo.guild_no, true, false
		);
		
		// Guild skill 2 at extend_member_lv raises the cap by effect_value; without a row,
		// DefaultMemberMax is the cap.
		GuildSkillElement ele = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find( 2, (byte)m_guildInfo.extend_member_lv );
		
		if( ele != null ){
			max = GuildManager.DefaultMemberMax + ele.effect_value;
		}else{
			max = GuildManager.DefaultMemberMax;
		}
		
		// 名前表示をセット
		if( m_guildInfo.enable ){
			// Only an enabled guild gets its master's name from a profile call; a disabled one has
			// its name replaced by a fixed string and shows no master.
			yield return CommonApi.GetCharacterProfileStart(
				delegate( GetCharacterProfileRespons.CharacterProfileInfo prof ){
					GuildMasterLabel.text = prof.character_name;
				}, m_guildInfo.leader_no
			);
		}else{
			m_guildInfo.name = StringTable.GetStringTable( StringTable.TableData.unKnowDetail );
			GuildMasterLabel.text = string.Empty;
		}
		
		GuildNameLabel.text = m_guildInfo.name;
		MemberNumLabel.text = string.Format( "{0}/{1}", min, max );
		GuildRankLabel.text = string.Format( StringTable.GetStringTable( StringTable.TableData.gldDetailText05 ), m_guildInfo.lv );
		LimitLvMinLabel.text = recruitInfo.min_lv.ToString();
		LimitLvMaxLabel.text = recruitInfo.max_lv.ToString();
		GuildInspectionLabel.text = CommonUtil.GetTextOfMoneyAmount( m_guildInfo.guild_inspection );
		// recruitInfo.policy is used directly as an index into the policy labels.
		GuildPolicyLabel.text = guildPolicyList[(int)recruitInfo.policy];
		
		// A null message leaves the comment label as it was.
		if( recruitInfo.message != null ){
			CommentLabel.text = CommonUtil.ReplaceInvalidChars_ExcNewLine(recruitInfo.message);
		}
		
		// An application already pending for this very guild turns the button into withdrawal.
		if( applyInfo.enable && m_guildInfo.guild_no == applyInfo.guildNo ){
			ApplyButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText12 );
			applyKind = Kind.Cancel;
		}else if( applyInfo.enable || PlayerController.inst.guildName != string.Empty ){
			// A pending application elsewhere, or membership in a guild (a non-empty guildName),
			// leaves the button greyed and without its collider, so it cannot be clicked.
			ApplyButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText08 );
			ApplyButtonLabel.color = OFF_BUTTON_COLOR;
			ApplyButtonBack.color = OFF_BUTTON_COLOR;
			ApplyButtonObj.GetComponent<Collider>().enabled = false;
			applyKind = Kind.Apply;
		}else{
			// Otherwise the button applies normally.
			ApplyButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.gldDetailText08 );
			applyKind = Kind.Apply;
		}
		
		CommonUtil.DeleteConnectDialog();
	}
	
	System.Collections.IEnumerator ApplyTask()
	{
		if( applyKind == Kind.Apply ){
			
			// With the level out of range, the window hides behind a notice and comes back when
			// the notice is confirmed; nothing is sent.
			if( LimitLevelCheck() ){
				CommonUtil.SetActiveRecursively( this.gameObject, false );
				OkWindowExec.Create(
					delegate( bool res ){
						CommonUtil.SetActiveRecursively( this.gameObject, true );
					},
					StringTable.GetStringTable( StringTable.TableData.gldDetailText14 ),
					StringTable.GetStringTable( StringTable.TableData.gldDetailText15 )
				);
				
				yield break;
			}

			CommonUtil.SetActiveRecursively( this.gameObject, false );
			YesNoExec.Create(
				delegate(bool res){
					
					// On yes the object is reactivated but its children are hidden, since a
					// coroutine can only start on an active object; ApplyExec then replaces the
					// window with its result dialog.
					if( res ){
						CommonUtil.SetActiveRecursively( this.gameObject, true );
						CommonUtil.SetChildActiveRecursively( this.gameObject, false );
						
						StartCoroutine( ApplyExec() );
					}else{
						CommonUtil.SetActiveRecursively( this.gameObject, true );
					}
				},
				StringTable.GetStringTable( StringTable.TableData.gldDetailText16 ),
				string.Format( StringTable.GetStringTable( StringTable.TableData.gldDetailText17 ), "「" + GuildNameLabel.text + "」" ) + "\n" +
				StringTable.GetStringTable( StringTable.TableData.gldDetailText18 )
			);
			
		}else{
			
			// Error remains the result if the callback never fires, which shows the failure texts.
			ServerApiResult s_result = ServerApiResult.Error;
			
			CommonUtil.CreateConnectDialog();
			
			yield return CommonApi.CancelGuildApplicationStart(
				delegate( ServerApiResult apiResult ) {
					s_result = apiResult;
				}
			);
			
			CommonUtil.DeleteConnectDialog();
			
			string title = string.Empty;
			string text = string.Empty;
			
			// Only Success gets the withdrawal texts; any other result shows the failure pair.
			if( s_result == ServerApiResult.Success ){
				title = StringTable.GetStringTable( StringTable.TableData.gldDetailText24 );
				text = StringTable.GetStringTable( StringTable.TableData.gldDetailText25 );
			}else{
				title = StringTable.GetStringTable( StringTable.TableData.gldDetailText26 );
				text = StringTable.GetStringTable( StringTable.TableData.gldDetailText27 );
			}
			
			// Confirming reports Close and destroys the window, whatever the result was.
			OkWindowExec.Create(
				delegate( bool res ) {
					result( GuildManager.Result.Close );
					DestroyImmediate( this.gameObject );
				},
				title,
				text
			);
		}
	}
	
	System.Collections.IEnumerator ApplyExec()
	{
		CommonUtil.CreateConnectDialog();
		
		ServerApiResult s_result = ServerApiResult.Error;
		
		yield return CommonApi.SetGuildApplicationStart(
			delegate( ServerApiResult apiResult ) {
					s_result = apiResult;
			}, m_guildInfo.guild_no
		);
		
		CommonUtil.DeleteConnectDialog();
		
		string title = string.Empty;
		string text = string.Empty;
		
		// Success shows a two-line confirmation and anything else the failure texts; in both cases
		// confirming reports Close and destroys the window.
		if( s_result == ServerApiResult.Success ){
			title = StringTable.GetStringTable( StringTable.TableData.gldDetailText19 );
			text = StringTable.GetStringTable( StringTable.TableData.gldDetailText20 ) + "\n" + StringTable.GetStringTable( StringTable.TableData.gldDetailText21 );
		}else{
			title = StringTable.GetStringTable( StringTable.TableData.gldDetailText22 );
			text = StringTable.GetStringTable( StringTable.TableData.gldDetailText23 );
		}
		
		CommonUtil.SetActiveRecursively( this.gameObject, false );
		OkWindowExec.Create(
			delegate(bool res) {
				result( GuildManager.Result.Close );
				DestroyImmediate( this.gameObject );
			},
			title,
			text
		);
	}
	
	/// <summary>
	/// Returns true when the player cannot apply, meaning the level is below min_lv or above
	/// max_lv; both bounds count as valid, so with a range of 10 to 30 a level of 30 passes and 31
	/// fails.
	/// </summary>
	bool LimitLevelCheck()
	{
		int playerLevel = PlayerController.inst.playerStatus.level;
		if( playerLevel < recruitInfo.min_lv || playerLevel > recruitInfo.max_lv ){
			return true;
		}else{
			return false;
		}
	}
    #endregion

	#region interface methods
	/// <summary>
	/// ボタンなどUiPanelControlを継承しているスクリプトからの各ボタンなどの処理は
	/// ここで処理するようにしてください
	/// OnClickを各ボタンなどのスクリプトでのこのメソッドを呼ぶのではなく
	/// OnClickをこのスクリプト、メソッドの中で分岐させるようにしてください
	/// </summary>
	/// <param name="component">画面に存在するgameObject</param>
	public override void OnChildClick( GameObject component ) {

		// Clicks run as a coroutine so that ApplyTask can wait on server calls.
		StartCoroutine( OnClickTask( component ) );
	}
	
	System.Collections.IEnumerator OnClickTask( GameObject component ){
		
		switch( component.name ) {
			
		case "CloseButton":
			
			// Closing without acting reports Back.
			result( GuildManager.Result.Back );
			
			DestroyImmediate( this.gameObject );
			
			yield break;
			
		case "ApplyButton":
			
			yield return ApplyTask();
			
			yield break;
		}
	}
	
	/// <summary>
	/// バックキーが押された時の処理
	/// </summary>
	public override void OnBackKey()
	{
		// Behaves the same as the close button.
		result( GuildManager.Result.Back );
		
		DestroyImmediate( base.gameObject );
	}
	#endregion
	
	void SetFocus()
	{
		List<GameObject> objects = new List<GameObject>();
		
		objects.Add( ApplyButtonObj );
		// The close button is reached through its label's parent; apply comes first in the
		// up-and-down focus order.
		objects.Add( CloseButtonLabel.transform.parent.gameObject );
		
		UIFocusableComponent.CreateAndSetFocus( objects.ToArray(), UIFocusableComponent.OperationMode.UpAndDown, base.gameObject );
	}
}
