/*
 * Shows the guild bulletin board. It downloads every message in batches, shows one page of log
 * bars at a time and posts comments typed on the touch keyboard. Awake loads the bar prefab, sets
 * the labels, reads the per-page and per-comment limits from constant data, and hands PageUpdate
 * to BarPageCtrl. Start loads the messages; PageUpdate rebuilds the bars for one page and the
 * focus list. Update sends a comment once the keyboard reports done, and the whole list is
 * reloaded after each post.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildBulletinBoardWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel UpdateLabel;

    [SerializeField]
    private UILabel CommentLabel;

    [SerializeField]
    private UILabel CloseLabel;

    /// <summary>
    /// Bars per page. Defaults to 20 and is replaced in Awake when the constant exists.
    /// </summary>
    private int logDispMaxCount = 20;

    /// <summary>
    /// Comment length limit. It is used to trim keyboard input, in the keyboard prompt and when
    /// formatting bar text.
    /// </summary>
    private int msgMaxCount = 20;

    [SerializeField]
    private UIDraggablePanel draggablePanel;

    [SerializeField]
    private GuildBulletinBoardGrid Grid;

	private List<GameObject> barList;
	private GameObject barPrefab;
	private TouchScreenKeyboard CommentKeyboard;

    private List<GuildMessageElement> m_guildMessageS = new List<GuildMessageElement>();

	/// <summary>
	/// Raised when the comment keyboard opens and cleared on cancel or when sending starts. Update
	/// posts only while it is true.
	/// </summary>
	private bool CommentSendFlag;
	private string m_text = string.Empty;
	private Action<bool> closeFlag;
    /// <summary>
    /// Set by PageUpdate so that the next Update moves the scrollbar back to the top after a page
    /// is rebuilt.
    /// </summary>
    private bool m_scrollBarReset;

    [SerializeField]
    private UIScrollBar ScrollBar;

    [SerializeField]
	private BarPageControl BarPageCtrl;

    UIFocusableComponent m_FocusCom;

	public static GuildBulletinBoardWindow Create(Action<bool> close)
    {
        GuildBulletinBoardWindow guildBulletinBoardWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildBulletinBoardWindow").GetComponent<GuildBulletinBoardWindow>();
        guildBulletinBoardWindow.closeFlag = close;
        return guildBulletinBoardWindow;
    }

    protected override void Awake()
    {
        base.Awake();
        this.barPrefab = (GameObject)Resources.Load("ui/GuildWindow/BulletinBoardLogBar");
        this.barList = new List<GameObject>();

        // 掲示板
		this.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_BULLETIN_BOARD);

        // 情報更新
        this.UpdateLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_UPDATE);

        // コメントする
		this.CommentLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_COMMENT);

        // 閉じる
		this.CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);

        // 最大表示数
        ConstElement cnst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_BULLET_BOARD_LOG_MAX_COUNT);
        if (cnst != null)
        {
            // int.Parse throws if the constant's first value is not an integer.
            this.logDispMaxCount = int.Parse(cnst.value[0]);
        }

        // 書き込みできる文字数
        cnst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_BULLET_BOARD_MSG_MAX_COUNT);
        if (cnst != null)
        {
            this.msgMaxCount = int.Parse(cnst.value[0]);
        }

        // BarPageCtrl holds PageUpdate as its UpdateFunc, so page changes made there rebuild the
        // bars through this class.
        this.BarPageCtrl.UpdateFunc = PageUpdate;

        // At this point barList is still empty, so the focus list holds only the fixed buttons and
        // page controls. Start and PageUpdate later replace these parts.
        SetFocus();
    }

    private IEnumerator Start()
    {
        yield return this.BulletinBoardInfoUpdate();
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    private void Update()
    {
        if (this.CommentKeyboard != null)
        {
            // A post needs the keyboard to be finished, not cancelled, and still pending. The text
            // is first cut to msgMaxCount. Clearing CommentKeyboard stops Update from sending the
            // same text again.
            if (this.CommentKeyboard.done && !this.CommentKeyboard.wasCanceled && this.CommentSendFlag)
            {
                this.CommentSend(this.StringLengthCheck(this.CommentKeyboard.text, this.msgMaxCount));
                this.CommentKeyboard = null;
            }
            else if (!NetManager.inst.isLogin)
            {
                // If the login is lost while the keyboard is open, the draft is discarded and the
                // keyboard closed.
                this.m_text = string.Empty;
                this.CommentKeyboard.active = false;
                this.CommentKeyboard = null;
            }
            // After a cancel, the pending send is dropped and the keyboard reference released.
            if (this.CommentKeyboard != null && this.CommentKeyboard.wasCanceled)
            {
				this.CommentSendFlag = false;
                this.CommentKeyboard = null;
            }
        }
        if (this.m_scrollBarReset)
        {
            this.m_scrollBarReset = false;
            this.ScrollBar.scrollValue = 0f;
            this.ScrollBar.ForceUpdate();
        }
    }

    public IEnumerator BulletinBoardInfoUpdate()
    {
        yield return this.BulletinBoardUpdate();
    }

    private IEnumerator BulletinBoardUpdate()
    {
		CommonUtilBase.CreateConnectDialog();
		this.m_text	= string.Empty;

		// The list is cleared before loading so a reload does not duplicate messages.
		this.m_guildMessageS.Clear();
		var isLoop			= false;
		var limit_start		= 0;
		// Messages are fetched 50 at a time. limit_start goes 0, 50, 100 and so on for as long as
		// the server reports another batch through isNext.
		var row_count		= 50;
		do
		{
			yield return( CommonApi.GuildMessageListStart( (messages,isNext) =>
			{
				this.m_guildMessageS.AddRange( messages );
				isLoop				= isNext;
			}, limit_start, row_count ) );
			limit_start		+= row_count;
		} while( isLoop == true );
		CommonUtilBase.DeleteConnectDialog();

        this.BarPageCtrl.CalcMaxPage(this.m_guildMessageS.Count, this.logDispMaxCount);
        // Every reload returns the view to page 1.
        this.BarPageCtrl.NowPage = 1;
		this.PageUpdate(1);
    }


    private void PageUpdate(int page)
	{
        // Pages start at 1. With 20 per page, page 2 shows indexes 20 to 39, and the loop stops
        // early on a shorter last page.
        var nextCnt = (page - 1) * this.logDispMaxCount;

		// きっちり消している
        this.DeleteBar();

        for (int i = 0; i < this.logDispMaxCount; ++i)
        {
            var sortIndex = i + nextCnt;
            if (this.m_guildMessageS.Count <= sortIndex)
            {
                break;
            }
			
			
			GameObject go = CommonApiBase.CreatePreUI( barPrefab, Grid.transform );
			if( go != null )
            {
                // Linking each bar to draggablePanel lets a drag that starts on a bar scroll the
                // panel.
                UIDragPanelContents contents = go.AddComponent<UIDragPanelContents>();
                contents.draggablePanel = this.draggablePanel;
				BulletinBoradLogBar bar = go.GetComponent<BulletinBoradLogBar>();
				CommentListAdd( bar, this.m_guildMessageS[sortIndex]);
				this.barList.Add( go );
			}
		}
		
		// The layout runs once, after all bars exist. The focus list is then rebuilt so it
		// includes the new bars.
		Grid.Reposition();
        this.m_scrollBarReset = true;
        m_FocusCom.SetParts(GetFocusObjList() , false);
	}

	// コメントをリストに追加
	private void CommentListAdd( BulletinBoradLogBar bar, GuildMessageElement ele)
	{
		var titleText	= GuildUtil.GetGuildMessageNameString(ele);
		var comText	= GuildUtil.GetGuildMessageCommentString(ele,25,this.msgMaxCount);

        bar.SetInfo( titleText, comText );
	}
	
	
	private Coroutine CommentSend(string in_text)
	{
		return this.StartCoroutine( this.commentSend( in_text ) );
	}

	private IEnumerator commentSend( string in_text )
	{
		CommonUtilBase.CreateConnectDialog();

		// Cleared first so Update cannot start a second post while this one is running.
		this.CommentSendFlag = false;
		in_text	= NGUITools.StripSymbols( in_text, "*" );
		this.m_text	= in_text;
        // The text passes through StripSymbols, the NG-word filter and ReplaceInvalidChars before
        // posting. m_text keeps the filtered text until the reload at the end clears it.
        this.m_text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(this.m_text));
		
		// Stays ERROR unless the callback reports otherwise, so a silent request counts as a
		// failure.
		ServerApiResult	result	= ServerApiResult.ERROR;
		yield return( CommonApi.GuildMessagePostStart( (res)=>
		{
			result		= res;
		}, m_text ) );

		CommonUtilBase.DeleteConnectDialog();
		
		if( result == ServerApiResult.OK )
		{
			yield return( GuildManager.CreateOkWindowTask( StringTable.GetStringTable(StringTable.TableData.GUILD_BULLETIN_BOARD), StringTable.GetStringTable(StringTable.TableData.GUILD_COMMENT_SEND_SUCCESS) ) );
		}
		else
		{
			yield return( GuildManager.CreateOkWindowTask( StringTable.GetStringTable(StringTable.TableData.GUILD_BULLETIN_BOARD), StringTable.GetStringTable(StringTable.TableData.GUILD_COMMENT_SEND_FAIL) ) );
		}
		// The list is reloaded after both success and failure, once the OK window has been closed.
		yield return( this.BulletinBoardUpdate() );
	}

	private void DeleteBar()
	{
		if( this.barList != null )
		{
			for( int i = 0; i < this.barList.Count; ++i )
			{
				// DestroyImmediate removes the old bars at once, so the Grid.Reposition call in
				// the same frame does not count them as children.
				DestroyImmediate( this.barList[ i ] );
			}
			this.barList.Clear();
		}
	}
	

	private void WindowOnOff(bool enable)
	{
		// Only direct children are toggled, so the window object itself stays active.
		for( int i = 0; i < this.transform.childCount; ++i )
		{
			GameObject go = this.transform.GetChild( i ).gameObject;
			CommonUtilBase.SetActiveRecursively( go, enable );
		}
	}
	
	
	// リポートに必要な文字数をを制限する
	private string StringLengthCheck( string in_text, int textMax )
	{
		var check_text = in_text;
		if( check_text.Length > textMax )
		{
			// Remove(textMax) keeps the first textMax characters; with a limit of 20, a
			// 25-character comment becomes 20 characters.
			check_text = check_text.Remove( textMax );
		}
		
		return check_text;
	}


    private IEnumerator DebugInputTask(Action<string> text) {
        yield return( CommonApi.DebugInputTask( (in_text) =>
        {
            text( in_text );
        }) );
    }

	
	public override void OnChildClick( GameObject	component )
	{
		StartCoroutine( this.OnClickTask( component ) );
	}

	private IEnumerator OnClickTask( GameObject component )
	{
        string name = component.name;
        if (name != null)
        {
            if (name == "CommentButton") 
			{
				// The keyboard opens with the previous text and a prompt showing the length limit.
				// The comment is sent later by Update, not here.
				this.CommentKeyboard	= TouchScreenKeyboard.Open( this.m_text, TouchScreenKeyboardType.Default, false, false, false, false, string.Format( StringTable.GetStringTable(StringTable.TableData.GUILD_COMMENT_SEND_INTRO), this.msgMaxCount ) );
				this.CommentSendFlag	= true;
			} 
			else if (name == "UpdateButton") 
			{
				// Update reloads every message and returns to page 1.
				yield return( this.BulletinBoardUpdate() );
			} 
			else if (name == "CloseButton") 
			{
				// The callback runs before the window is destroyed.
				this.closeFlag( true );
                GameObject.DestroyImmediate(this.gameObject);
			}
        }
	}
    public override void OnBackKey()
    {
        this.closeFlag(true);
        GameObject.DestroyImmediate(base.gameObject);
    }

    private void SetFocus()
    {
        List<GameObject> focusObjList = GetFocusObjList();
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.UP_DOWN, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> Parts = new List<GameObject>();

        // Focus order runs from the update button (the parent of UpdateLabel), through the bars in
        // page order and the page controls, to the comment and close buttons.
        Parts.Add(UpdateLabel.transform.parent.gameObject);

        foreach (GameObject bar in barList)
        {
            Parts.Add(bar.gameObject);
        }

        List<GameObject> Pages = BarPageCtrl.GetFocusObjList();
        Parts.AddRange(Pages);

        Parts.Add(CommentLabel.transform.parent.gameObject);
        Parts.Add(CloseLabel.transform.parent.gameObject);

        return Parts;
    }
}
