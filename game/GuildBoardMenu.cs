/*
 * Runs the guild board panel, which lists recommended guilds and leads to the search, recruit,
 * guild detail and help screens. Start is a coroutine that works in order under a connect dialog:
 * it builds one bar per recommended guild, works out whether the player may recruit, stores the
 * player's current application state, and finally registers the buttons and bars for focus
 * navigation. Whenever a child screen opens, this panel is deactivated. When that screen reports
 * Close, the panel is destroyed and the main UI is shown again. Any other result reactivates the
 * panel and hides the help button again if no help data exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildBoardMenu : UiPanelControl
{
    [SerializeField] private UILabel TitleLabel = null;
    [SerializeField] private UILabel SearchButtonLabel = null;
    [SerializeField] private UILabel RecruitButtonLabel = null;
    [SerializeField] private UILabel CloseButtonLabel = null;
    [SerializeField] private GameObject RecruitButtonObj = null;
    [SerializeField] private UISlicedSprite RecruitButtonBack = null;
    [SerializeField] private GameObject m_helpBookButton = null;//ヘルプブックボタン

    [SerializeField] private UILabel RightTitleLabel = null;

    [SerializeField] private UIDraggablePanel m_guildDraggblePanel = null;
    [SerializeField] private UIGrid m_grid = null;
    [SerializeField] private GameObject m_guildBar = null;

    private HelpBookElement m_helpBookElement;

    //色
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(	141, 141, 141, 255 );

    protected override void Awake()
    {
        base.Awake();
        m_guildBarList = new List<GameObject>();
        TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.BUS_LINE_2151_TXT );
        SearchButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.BUS_LINE_2152_TXT );
        RecruitButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.BUS_LINE_2153_TXT );
        CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.BUS_LINE_2208_TXT );
        RightTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.BUS_LINE_2157_TXT );

		//ヘルプブックボタンの表示設定
		SetHelpBookElement();
	}

	//ヘルプブックのデータを検索し、データがあれば登録
	void SetHelpBookElement()
	{
		//Forコンテンツ数取得
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find( UiWindowNameEnum.GUILD_BOARD );

		if ( contentInviteElement != null )
		{
			//ヘルプブックデータを取得
			if ( contentInviteElement.Value.isEnable )
			{
				// The help book is looked up only when the invite entry exists and is enabled;
				// otherwise m_helpBookElement stays null and the button is hidden just below.
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find( contentInviteElement.Value.help_book_id );
			}
		}

		//ヘルプブックデータはなかった場合、ボタンを非アクティブにし処理を抜ける
		if ( m_helpBookElement == null )
		{
			m_helpBookButton.SetActive( false );
			return;
		}
	}

	private IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();
        // The order matters: bars must exist before SetFocus collects them, and m_applyInfo must
        // be filled before a bar is selected, because SelectExec passes it on.
        yield return CreateRecommendGuildBar();
        yield return GuildBelongCheck();
        yield return CommonApi.GetGuildApplicationStart((bool in_enable, int in_guildNo, bool? in_lastResult) =>
        {
            m_applyInfo.enable = in_enable;
            m_applyInfo.guildNo = in_guildNo;
            m_applyInfo.last_result = in_lastResult;
        });
        SetFocus();

        CommonUtilBase.DeleteConnectDialog();
    }

    // ギルドに所属しているかの判定
    private IEnumerator GuildBelongCheck()
    {
        // These defaults cover the case where the callback never runs: the loop finds nothing and
        // leaderNo 0 leaves the recruit button disabled.
        int leaderNo = 0;
        GuildMemberInfo[] memberInfoArray = new GuildMemberInfo[0];
        yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] member) =>
         {
             leaderNo = info.leader_no;
             memberInfoArray = member;
         }, playerNo: 0, forceNetAccess: true);
        
        int player_no = PlayerController.inst.fieldPlayer.playerNo;
        for( int i=0; i< memberInfoArray.Length; i++)
        {
            if( memberInfoArray[i].charactor_no != player_no )
            {
                continue;
            }

            // The static permission flag changes only when the player is found in the member list;
            // if the player is not found, it keeps whatever value it had before.
            GuildManager.permmisionFlag = memberInfoArray[i].permission_scout;

            break;
        }


        // 所属していない場合ボタンの色を変える
        if( leaderNo <= 0 || ( PlayerController.inst.fieldPlayer.playerNo != leaderNo && !GuildManager.permmisionFlag ) )
        {
            RecruitButtonObj.GetComponent<Collider>().enabled = false;
            RecruitButtonBack.color = OFF_BUTTON_COLOR;
            RecruitButtonLabel.color = OFF_BUTTON_COLOR;
       }
    }

    GuildListExec.ApplyInfo m_applyInfo;
    List<GameObject> m_guildBarList;

    private IEnumerator CreateRecommendGuildBar()
    {
        yield return CommonApi.GuildListRecruitRecommended( ( GuildRecruitListRespons.GuildRecruitInfo[] in_guildInfo ) =>
        {
            for( int i = 0; i < in_guildInfo.Length; i++ )
            {
                CreateGuildBar( in_guildInfo[i] );
            }
        } );

        // Repositioning happens once, after every bar from the response has been parented to the
        // grid.
        m_grid.Reposition();

        yield break;
    }

    private void CreateGuildBar( GuildRecruitListRespons.GuildRecruitInfo info )
    {
        GameObject newBar = CommonApiBase.CreatePreUI( m_guildBar, m_grid.transform );

        // Every bar is recorded so that GetFocusObjList can append the bars in the order they were
        // created.
        m_guildBarList.Add( newBar );

        if ( newBar != null )
        {
            
            // The drag component makes drags that start on a bar scroll the guild list, rather
            // than stopping at the bar.
            UIDragPanelContents drag = newBar.AddComponent<UIDragPanelContents>();
            drag.draggablePanel = m_guildDraggblePanel;
            GuildBar bar = newBar.GetComponent<GuildBar>();
            // The two-argument SetInfo gives the centred, name-only layout; selecting the bar
            // opens that guild's detail screen.
            bar.SetInfo( ( GuildRecruitListRespons.GuildRecruitInfo arg ) =>
            {
                SelectExec( arg );
            }, info );
        }    
    }

    public void SelectExec(GuildRecruitListRespons.GuildRecruitInfo info)
    {
        CommonUtilBase.SetActiveRecursively( gameObject, false );

        GuildDetailExec.Create((GuildManager.Result res) =>
        {
            if (res == GuildManager.Result.Close)
            {
                UIManager.MainUIVisible = true;
                DestroyImmediate(gameObject);
            }
            else
            {
                // Reactivating recursively also turns the help button back on, so it has to be
                // hidden again when there is no help data; the same step follows the search and
                // recruit screens.
                CommonUtilBase.SetActiveRecursively( gameObject, true );

				//ヘルプブックのデータがない場合はボタンの非アクティブ化
				if ( m_helpBookElement == null )
				{
					m_helpBookButton.SetActive( false );
				}
			}
        }, info, m_applyInfo);
    }

    public override void OnChildClick( GameObject component )
    {
        // Matches on the clicked child's GameObject name, so these strings have to equal the
        // object names in the panel hierarchy.
        switch ( component.name )
        {
            // 「検索」ボタン押下
            case "SearchButton":
                CommonUtilBase.SetActiveRecursively( gameObject, false );
                GuildListExec.Create((GuildManager.Result res) =>
                {
                    if (res == GuildManager.Result.Close)
                    {
                        UIManager.MainUIVisible = true;
                        DestroyImmediate(gameObject);
                    }
                    else
                    {
                        CommonUtilBase.SetActiveRecursively( gameObject, true );

						//ヘルプブックのデータがない場合はボタンの非アクティブ化
						if ( m_helpBookElement == null )
						{
							m_helpBookButton.SetActive( false );
						}
					}
                });
                break;

            // 「候補者の募集・終了」ボタン押下
            case "RecruitButton":
                CommonUtilBase.SetActiveRecursively( gameObject, false );
                GuildAsyncRecruitExec.Create( ( GuildManager.Result res ) =>
                {
                    if( res == GuildManager.Result.Close )
                    {
                        UIManager.MainUIVisible = true;
                        DestroyImmediate( gameObject );
                    }
                    else
                    {
                        CommonUtilBase.SetActiveRecursively( gameObject, true );

						//ヘルプブックのデータがない場合はボタンの非アクティブ化
						if ( m_helpBookElement == null )
						{
							m_helpBookButton.SetActive( false );
						}
					}
                } );
                break;

            // 「閉じる」ボタン押下
            case "CloseButton":
                UIManager.MainUIVisible = true;
                DestroyImmediate(gameObject);
                break;
			//ヘルプブックボタン
			case "HelpBookButton":
				OnClickHelpBook();
				break;
		}
    }

	/// <summary>
	/// ヘルプボタンクリック.
	/// ウィンドウ非表示. ※HelpContentExecの処理による要素なので再度表示が必要
	/// </summary>
	void OnClickHelpBook()
	{
		if ( m_helpBookElement == null )
		{
			return;
		}
		gameObject.SetActive( false );
		// The panel comes back whatever result the help screen returns; only this object is
		// reactivated, not its children one by one.
		HelpContentExec.Create( ( bool res ) =>
		{
			gameObject.SetActive( true );
		}, m_helpBookElement );
	}

	public override void OnBackKey()
    {
        // The back key behaves exactly like the Close button.
        UIManager.MainUIVisible = true;
        DestroyImmediate(gameObject);
    }

    //----------------------------------------------
    // Take 5の対応　ここから
    //----------------------------------------------
    #region --- Take 5　対応 ---

    private void SetFocus()
    {
        // Focus order is Search, Recruit, Close, then the guild bars from top to bottom, moved
        // through with vertical input only.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL_ONLY, gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> gameObjectList = new List<GameObject>();

        gameObjectList.Add(SearchButtonLabel.transform.parent.gameObject);
        gameObjectList.Add(RecruitButtonObj);
        gameObjectList.Add(CloseButtonLabel.transform.parent.gameObject);

        foreach (var guildBar in m_guildBarList)
        {
            gameObjectList.Add(guildBar);
        }

        return gameObjectList;
    }
    #endregion
    //----------------------------------------------
    // Take 5の対応　ここまで
    //----------------------------------------------
}
