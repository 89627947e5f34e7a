/*
 * Lists the guild's styles as bars and shows the chosen one in the detail pane beside it. Start
 * runs InitInfo, which hides both panes behind a connecting dialog, clears old bars, fetches the
 * guild info and then the style lists from the server, and builds a bar for each usable style in
 * the global style table. It then selects the first bar and rebuilds pad focus. Bars report clicks
 * back through SendMessage to SelectExec, which highlights one bar and fills the detail pane.
 * Closing destroys both panes and reshows the guild NPC menu, while WindowOFF only hides this pane
 * and blocks the back key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildStyleMenuExec : UiPanelControl 
{
	static GuildStyleMenuExec s_instance = null;

	// タイトル文言
	[SerializeField] protected UILabel m_titleLabel = null;
	// 閉じるボタン文言
	[SerializeField] protected UILabel m_closeBtnLabel = null;
	// バー一覧
	[SerializeField] protected UIDraggablePanel m_styleBarPanel = null;
	[SerializeField] protected UIGrid m_styleBarGrid = null;
	// ギルドポイント
	[SerializeField] protected UILabel m_pointLabel = null;

	// バー格納リスト
	List<GuildStyleBar> m_styleBarList = null;
	// バー
	GameObject m_barPrefab = null;
	// ギルド情報
	GuildInfo m_guildInfo;
	// スタイル利用可能情報(鑑定結果)
	GuildStyleEnableInfo[] m_styleEnableInfo = null;
	// スタイルステータス情報
	GuildStyleStatusInfo[] m_styleStatusInfo = null;

	// 鑑定中の戻るボタン処理スキップ
	bool m_backEventSkip = false;

	protected UIFocusableComponent m_FocusCom = null;

	/// <summary>
	/// This is the name of the private SelectExec below, which the bars call through SendMessage
	/// with themselves, so renaming that method silently breaks selection.
	/// </summary>
	readonly string SELECT_METHOD_NAME = "SelectExec";

	#region Unity-specific methods
	public static GuildStyleMenuExec instance
	{
		get { return s_instance; }
	}

	// 鑑定数取得用
	public int StyleUseCnt
	{ 
		// Zero until the style list has been fetched.
		get { return (m_styleEnableInfo == null) ? 0 : m_styleEnableInfo.Length; }
	}
	// ギルドレベル取得用
	public int GuildLevel
	{ 
		get { return m_guildInfo.lv; }
	}

	protected override void Awake()
	{
		base.Awake();
		s_instance = this;

		m_styleBarList = new List<GuildStyleBar>();
		// Loaded once here; CreateBar makes no bars at all if this load returns null.
		m_barPrefab = (GameObject)Resources.Load("ui/GuildWindow/GuildStyleBar");

		// 文言設定
		m_titleLabel.text   = StringTable.GetStringTable( StringTable.TableData.GuildStyleExecMenuTitleText);
		m_closeBtnLabel.text = StringTable.GetStringTable( StringTable.TableData.GuildStyleExecMenuCloseButtonText);

		// Runs before any bar exists, so focus starts with only the close button (and the arrow
		// buttons if the detail pane is already awake); InitInfo later passes the full list
		// through SetParts.
		SetFocus();
	}

	void Start()
	{
		// Passing true skips the one-second wait that InitInfo otherwise adds.
		StartCoroutine(InitInfo(true));
	}
	#endregion

	// initialize for info
	public IEnumerator InitInfo( bool _wait_skip )
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		// GuildStyleDetailExec.instance is used here without a null check, so the detail pane must
		// already exist when InitInfo starts.
		CommonUtilBase.SetChildActiveRecursively(GuildStyleDetailExec.instance.gameObject, false);

		CommonUtilBase.CreateConnectDialog();

		// Clears the bars of an earlier run, so calling InitInfo again does not duplicate them.
		this.DeleteBar();
		GuildStyleDetailExec.instance.ResetInfo();
		m_backEventSkip = false;

		if (false == _wait_skip) {
			yield return new WaitForSeconds(1.0f); // ※ブラックアウトの時間稼ぎ
		}

		// ギルド情報取得
		yield return CommonApi.GetGuildInfoStart( 
			           delegate(GuildInfo _info, GuildMemberInfo[] _menbers) {
			               m_guildInfo = _info;
			           }
			           );

		// スタイル利用可能情報取得
		yield return CommonApi.GuildStyleListStart( 
			           delegate(GuildStyleListResponse _obj) {
				// The enable info decides which bars are greyed; the status info supplies
				// experience and, through isEnableGuildStyle, which styles get a bar at all.
				m_styleEnableInfo = _obj.infoS;
				m_styleStatusInfo = _obj.status_infoS;
			}
			       );

		CommonUtilBase.DeleteConnectDialog();

		CommonUtilBase.SetChildActiveRecursively(gameObject, true);
		CommonUtilBase.SetChildActiveRecursively(GuildStyleDetailExec.instance.gameObject, true);

		//------------------------
		//blackOutする部分はここまで
		//------------------------

		// バー生成
		foreach (GuildStyleElement styleElement in GlobalResources.GLOBAL_RESOURCES.guildStyleData.elements) {
			// A style gets a bar only when isEnableGuildStyle accepts it against the status list;
			// its enable info may still be null, and then the bar is drawn grey.
			if (GuildUtil.isEnableGuildStyle(styleElement, m_styleStatusInfo)) {
				CreateBar(styleElement, GetGuildStyleEnableInfo(styleElement.style_no), GuildUtil.GetGuildStyleStatusInfo(m_styleStatusInfo, styleElement) );
			}
		}

		// Lays the bars out once, after all of them have been added.
		m_styleBarGrid.Reposition();

		// ポイントを更新
		m_pointLabel.text = m_guildInfo.deliveryPoint.ToString();

		// バー表示更新
		SelectExec( m_styleBarList[0] );

		// フォーカス更新
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	// 非表示設定（本来はCloseで削除だが、鑑定メニューに戻るときにOFF利用）
	public void WindowOFF()
	{
		// Makes OnBackKey ignore the back key while the pane is hidden; the next InitInfo clears
		// the flag again.
		m_backEventSkip = true;
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
	}

	// スタイル利用可能情報取得
	GuildStyleEnableInfo? GetGuildStyleEnableInfo( int _style_no )
	{
		// The whole array is scanned, so if a style number appears twice the last match wins; the
		// result is null when the list is not loaded or has no entry for the style.
		GuildStyleEnableInfo? _return_info = null;
		if (m_styleEnableInfo != null) {
			foreach (GuildStyleEnableInfo el in m_styleEnableInfo)
			{
				if (el.style_no == _style_no) {
					_return_info = el;
				}
			}
		}
		return _return_info;
	}

	// バー作成
	void CreateBar( GuildStyleElement _element, GuildStyleEnableInfo? _enableInfo, GuildStyleStatusInfo? _statusInfo)
	{
		if (m_barPrefab != null) {
			GameObject barobj = CommonApiBase.CreatePreUI( m_barPrefab, m_styleBarGrid.transform );
			if (barobj != null) {

				// Each bar is parented under the grid and given a UIDragPanelContents pointing at
				// the panel, so dragging on a bar scrolls the list.
				UIDragPanelContents PanelContents = barobj.AddComponent<UIDragPanelContents>();
				PanelContents.draggablePanel = m_styleBarPanel;

				GuildStyleBar bar = barobj.GetComponent<GuildStyleBar>();
				// Registers this object and SELECT_METHOD_NAME as the target that the bar's click
				// reports to.
				bar.InfoUpdate( gameObject, SELECT_METHOD_NAME, _element, _enableInfo, _statusInfo );
				m_styleBarList.Add(bar);
			}
		}
	}

	// バー削除
	void DeleteBar()
	{
		if (m_styleBarList != null) {
			for (int i = 0; i < m_styleBarList.Count; i++) {
				// DestroyImmediate removes the bars at once, so the Reposition later in the same
				// InitInfo no longer lays them out.
				DestroyImmediate(m_styleBarList[i].gameObject);
			}
			m_styleBarList.Clear();
		}
	}

	// バー表示更新
	void SelectExec( GuildStyleBar _select_bar )
	{
		foreach (GuildStyleBar bar in m_styleBarList) {
			// Only the bar equal to the argument is highlighted; passing null unhighlights every
			// bar and empties the detail pane.
			bar.SelectExec(_select_bar == bar);
		}

		GuildStyleDetailExec.instance.InfoUpdate(_select_bar);
	}

	// 閉じる処理
	void WindowClose()
	{
		// The detail pane is a separate object, so it is destroyed alongside this pane after the
		// NPC menu is shown again.
		GuildManager.m_inst.guildNpcMenu.WindowDisp();
		Destroy(gameObject);
		Destroy(GuildStyleDetailExec.instance.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(this.OnClickTask(component));
	}
	IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		
		switch (name) {
		// Only the close button is handled here; the arrow buttons go through the detail pane's
		// own click handler and the pad submit action in SetFocus.
		case "CloseButton":
			WindowClose();
			break;
		}
		yield return null;
	}
	public override void OnBackKey()
	{
		// 鑑定演出中は操作できない
		if (m_backEventSkip) return;

		WindowClose();
	}
	protected void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(	this.GetFocusObjList().ToArray(), 
																UIFocusableComponent.OperationMode.UP_DOWN_LINK,
																gameObject );
		// A pad submit on an arrow button scrolls the detail pane one step; any other name does
		// nothing here.
		m_FocusCom.onSubmitKeyAction = delegate(GameObject submitted){
			if (submitted != null) {
				switch (submitted.name)
				{
				case "ArrowUpButton":
					if (GuildStyleDetailExec.instance != null) {
						GuildStyleDetailExec.instance.ClickUp();
					}
					break;
				case "ArrowDownButton":
					if (GuildStyleDetailExec.instance != null) {
						GuildStyleDetailExec.instance.ClickDown();
					}
					break;
				}
			}
		};
	}
	protected List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();

		foreach (GuildStyleBar bar in m_styleBarList)
		{
			focusObjList.Add(bar.gameObject);
		}
        // The close button is reached as the parent of its label.
        focusObjList.Add(m_closeBtnLabel.transform.parent.gameObject);		

		// The arrow buttons are added only once the detail pane exists.
		if (GuildStyleDetailExec.instance != null)	focusObjList.AddRange(GuildStyleDetailExec.instance.GetFocusObjList());

		return focusObjList;
	}
}
