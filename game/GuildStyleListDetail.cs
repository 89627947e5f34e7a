/*
 * Shows a scrollable list of the guild styles the guild has unlocked, with a description panel for
 * the chosen style. Awake loads the bar prefab, sets the labels and hides the window. InitInfo
 * then builds one bar per enabled style, selects one, and hands a scroll position to Update for
 * the next frame. Bars call back into SelectExec, which highlights one bar and refreshes the
 * description. Closing destroys the bars and shows the guild status view again, waiting for it to
 * reload before hiding this window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildStyleListDetail : UiPanelControl 
{
	// タイトル文言
	[SerializeField] protected UILabel m_titleLabel = null;

	// 閉じるボタン文言
	[SerializeField] protected UILabel m_closeButtonLabel = null;

	// バー一覧
	[SerializeField] protected UIDraggablePanel m_styleBarPanel = null;
	[SerializeField] protected UIGrid m_styleBarGrid = null;

	// スタイル詳細
	[SerializeField] protected UIDraggablePanel m_styleDetailPanel = null;	//説明文用
	[SerializeField] protected UILabel m_styleDetailLabel = null;
	[SerializeField] protected UIScrollBar m_styleScrollBar = null;

	// バー格納リスト
	List<GuildStyleBar> m_styleBarList = null;
	// バー
	GameObject m_barPrefab = null;

	// スタイルステータス情報
	GuildStyleStatusInfo[] m_styleStatusInfo = null;
	/// <summary>
	/// Set by InitInfo so that Update applies m_scrollValue once, on the next frame.
	/// </summary>
	bool m_scrollUpdate = false;
	float m_scrollValue = 0.0f;

	protected UIFocusableComponent m_FocusCom = null;

	readonly string SELECT_METHOD_NAME = "SelectExec";
	#region Unity-specific methods
	protected override void Awake()
	{
		base.Awake();

		m_styleBarList = new List<GuildStyleBar>();
		m_barPrefab = (GameObject)Resources.Load("ui/GuildWindow/GuildStyleBar");

		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildStyleDetailTitleText);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildStyleDetailCloseButtonText);

		AllWindowOnOff(false);

		// Built while the bar list is still empty; InitInfo later refreshes the focus parts once
		// bars exist.
		SetFocus();
	}
	void Update()
	{
		if (m_scrollUpdate) {
			m_scrollUpdate = false;
			m_styleScrollBar.scrollValue = m_scrollValue;
			m_styleScrollBar.ForceUpdate();
		}
	}
	#endregion

	// initialize for info
	public void InitInfo(int? _style_no, GuildStyleStatusInfo[] _styleStatusInfo)
	{
		m_styleStatusInfo = _styleStatusInfo;

		int cnt = 0;
		// Counts created bars, not all styles, so it indexes m_styleBarList. It stays 0 when no
		// style number is given or none matches, which selects the first bar.
		int selected_no = 0;
		foreach (GuildStyleElement styleElement in GlobalResources.GLOBAL_RESOURCES.guildStyleData.elements) {
			if (GuildUtil.isEnableGuildStyle(styleElement, m_styleStatusInfo)) {
				if (true == CreateBar(styleElement)) {
					if (_style_no != null) {
						if (_style_no == styleElement.style_no) {
							selected_no = cnt;
						}
					}
					cnt++;
				}
			}
		}

		m_styleBarGrid.Reposition();

		SelectExec(m_styleBarList[selected_no]);

		// スクロールバーの更新フラグを用意する（Awakeでの更新だと次フレームの更新を待っているため、LOTの設定が狂う）
		if (m_styleScrollBar != null) {
			m_scrollUpdate = true;
			// Maps the selected index to 0..1 over the bar list; with 5 bars and selected_no 2,
			// InverseLerp(0, 4, 2) gives 0.5.
			m_scrollValue = Mathf.InverseLerp (0.0f, m_styleBarList.Count-1, selected_no);
		}

		// フォーカス更新
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	// バー作成
	bool CreateBar(GuildStyleElement _element)
	{
		if (m_barPrefab != null) {
			GameObject barobj = CommonApiBase.CreatePreUI( m_barPrefab, m_styleBarGrid.transform );
			if (barobj != null) {

				UIDragPanelContents PanelContents = barobj.AddComponent<UIDragPanelContents>();
				// Lets drags that start on a bar scroll the bar panel.
				PanelContents.draggablePanel = m_styleBarPanel;

				GuildStyleBar bar = barobj.GetComponent<GuildStyleBar>();
				// Passes this object and the SelectExec method name so the bar can report being
				// picked.
				bar.InfoUpdate( gameObject, SELECT_METHOD_NAME, _element );
				m_styleBarList.Add(bar);
				
				return true;
			}
		}
		return false;
	}

	// バー削除
	void DeleteBar()
	{
		if (m_styleBarList != null) {
			for (int i = 0; i < m_styleBarList.Count; i++) {
				// DestroyImmediate removes the bars at once rather than at the end of the frame.
				DestroyImmediate(m_styleBarList[i].gameObject);
			}
			m_styleBarList.Clear();
		}
	}

	// バー表示更新
	void SelectExec( GuildStyleBar _select_bar )
	{
		foreach (GuildStyleBar bar in m_styleBarList) {
			bar.SelectExec(_select_bar == bar);
		}
		
		// 解説表示更新
		if (_select_bar.StyleElement != null) {
			m_styleDetailLabel.text = GuildUtil.CreateGuildStyleDescription(_select_bar.StyleElement, GuildUtil.GetGuildStyleStatusInfo(m_styleStatusInfo, _select_bar.StyleElement));
		}
		m_styleDetailPanel.ResetPosition();
	}

	// 画面のオンオフ制御
	void AllWindowOnOff( bool _b )
	{
		CommonUtilBase.SetActiveRecursively( gameObject, _b);
	}

	// ボタン処理（閉じるボタン）
	IEnumerator WindowClose()
	{
		DeleteBar();

		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		// The status view is activated before its InitInfo runs, and this window is hidden only
		// after that finishes.
		CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildStatus.gameObject, true);
		yield return GuildManager.m_inst.guildMenu.guildStatus.InitInfo( );

		AllWindowOnOff(false);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(this.OnClickTask(component));
	}
	IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		
		switch (name) {
		// Only a child named CloseButton is handled; other clicks do nothing.
		case "CloseButton":
			yield return WindowClose();
			break;
		}
		yield return null;
	}
	public override void OnBackKey()
	{
		StartCoroutine(WindowClose());
	}
	protected void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(	this.GetFocusObjList().ToArray(), 
																UIFocusableComponent.OperationMode.UP_DOWN_LINK,
																gameObject );
	}
	protected List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();

		foreach (GuildStyleBar bar in m_styleBarList)
		{
			focusObjList.Add(bar.gameObject);
		}

		// スタイル詳細はスクロールしてのフォーカスにしておく
		focusObjList.Add(this.transform.Find("Disp/StyleDetailWindow").gameObject);
        focusObjList.Add(m_closeButtonLabel.transform.parent.gameObject);		
		return focusObjList;
	}
}
