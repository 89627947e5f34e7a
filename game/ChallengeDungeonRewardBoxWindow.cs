/*
 * Shows, in a paged scrolling list, the reward items the server reports for one challenge dungeon
 * floor, and lets the player take one item or all of them. Create stores the floor number and the
 * owning bag window, then Start builds ten reusable bars and fetches the item list. Every refresh
 * runs UpdateMaxPage and then UpdateBar, and the page control calls UpdateBar when the page
 * changes. Taking items hides this window and the bag window, opens a follow-up window, and its
 * callback either shows both again and refreshes the lists or closes the bag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// チャレンジダンジョン報酬小ウィンドウ
/// </summary>
public class ChallengeDungeonRewardBoxWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_TextLabel;
	[SerializeField]
	private UILabel m_AcceptButtonLabel;
	[SerializeField]
	private GameObject m_AcceptButtonObj;
	[SerializeField]
	private UISprite m_AcceptButtonBack;

	[SerializeField]
	private UIGrid m_Grid;
	[SerializeField] private UIDraggablePanel m_DraggablePanel;

	[SerializeField] private BarPageControl m_BarPageCtrl;
	private GameObject m_BarPrefab;
	/// <summary>
	/// Created once in CreateBar and reused for every page: bar i always shows item (page - 1) *
	/// MAX_BAR_COUNT + i.
	/// </summary>
	private List<ChallengeDungeonRewardBoxItemBar> m_BarList;

	private int m_ToFloorNo;
	private ChallengeDungeonRewardBagWindow m_CDRewardBag;
	/// <summary>
	/// Null until the first InfoUpdate response arrives; UpdateMaxPage, UpdateBar and AllAcceptTask
	/// all read it without a null check.
	/// </summary>
	private CatalogItemInfo[] m_BoxItems;

	/// <summary>
	/// True when the current page has no item with a positive amount.
	/// </summary>
	private bool m_IsNotItem = false;

	private readonly Color32 OFF_BUTTON_COLOR = new Color32(81, 81, 81, 255);
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, 0.0f, -1.0f);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 480.0f, 400.0f);
	/// <summary>
	/// Both the number of bars created and the number of items per page.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;

	protected string title_text { set { m_TitleLabel.text = value; } }
	protected CatalogItemInfo[] box_items { get { return m_BoxItems; } set { m_BoxItems = value; } }
	protected ChallengeDungeonRewardBagWindow cd_reward_bag { set { m_CDRewardBag = value; } }
	protected BarPageControl bar_page_control { get { return m_BarPageCtrl; } }

	/// <summary>
	/// The fields are assigned after CreateUi returns, so Awake cannot use them; Start, which uses
	/// them, runs later.
	/// </summary>
	public static ChallengeDungeonRewardBoxWindow Create(ChallengeDungeonRewardBagWindow bag_win, int in_floor_no)
	{
		var win = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChallengeDungeon/ChallengeDungeonRewardBoxWindow").GetComponent<ChallengeDungeonRewardBoxWindow>();
		win.m_CDRewardBag = bag_win;
		win.m_ToFloorNo = in_floor_no;
		return win;
	}
	protected override void Awake()
	{
		base.Awake();

		m_BarPrefab = (GameObject)Resources.Load("ui/ChallengeDungeon/ChallengeDungeonRewardBoxItemBar");
		m_BarList = new List<ChallengeDungeonRewardBoxItemBar>();

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GOHOUSHU);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.ACCEPT_TEXT);
		m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ALL_ACCEPT);

		var pos = transform.localPosition;
		transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 265, pos.y, 0);
		// The page control calls this with the new page number, so only the visible ten bars are
		// rebuilt.
		m_BarPageCtrl.UpdateFunc = (int page) =>
		{
			// 1ページずつ表示更新を行う
			UpdateBar(page);
		};
	}
	private IEnumerator Start()
	{
		// The bars must exist before InfoUpdate, because UpdateBar indexes m_BarList directly.
		CreateBar();
		m_BarPageCtrl.NowPage = 1;
		yield return InfoUpdate();
	}

	public Coroutine infoUpdate() { return StartCoroutine(InfoUpdate()); }
	protected virtual IEnumerator InfoUpdate()
	{
		// Only the first entry of infoS is read; its item array replaces the whole list.
		yield return CommonApi.ChallengeItemListStart(
			(listResponse) => {
				m_BoxItems = listResponse.infoS[0].itemS;
			},
			m_ToFloorNo
		);
		UpdateMaxPage();
	}

	// ページング制御で使用するページ数更新
	protected void UpdateMaxPage()
	{
		var item_count = m_BoxItems.Length;
		// Example: 23 items give 23 / 10 + 1 = 3 pages; 20 items give 3, then drop to 2 because 20
		// % 10 is 0; 0 items stay at 1 page, so an empty box still has one page.
		var max_page = (item_count / MAX_BAR_COUNT) + 1;
		if (max_page != 1 && item_count % MAX_BAR_COUNT == 0)
			--max_page;

		m_BarPageCtrl.MaxPage = max_page;

		// カレントページがMAXを超えている場合は初期値に設定
		if (m_BarPageCtrl.NowPage > max_page)
			m_BarPageCtrl.NowPage = max_page;

		UpdateBar(m_BarPageCtrl.NowPage);
	}

	protected void UpdateBar(int nowPage)
	{
		var count = 0;
		// Example: page 3 gives offset 20, so the bars cover items 20 to 29.
		var offsetPage = ((nowPage - 1) * MAX_BAR_COUNT);
		for (var i = 0; i < MAX_BAR_COUNT; i++)
		{
			// Items past the end or with zero amount leave their bar hidden instead of shifting
			// later items up.
			if (offsetPage + i < m_BoxItems.Length && (int)m_BoxItems[offsetPage + i].item_amount > 0)
			{
				count++;
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].SetItem(m_BoxItems[offsetPage + i]);
				m_BarList[i].SetLabel(m_BarList[i].Element.jpName, string.Empty);
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}

		// With nothing to show, the first bar is put in off mode and the accept-all button loses
		// its collider and is greyed, so it cannot be clicked.
		if (count <= 0)
		{
			m_BarList[0].gameObject.SetActive(true);
			m_BarList[0].SetOffMode();
			m_IsNotItem = true;

			m_AcceptButtonObj.GetComponent<Collider>().enabled = false;
			m_AcceptButtonBack.color = OFF_BUTTON_COLOR;
			m_AcceptButtonLabel.color = OFF_BUTTON_COLOR;
		}
		else
		{
			m_IsNotItem = false;
			m_AcceptButtonObj.GetComponent<Collider>().enabled = true;
			m_AcceptButtonBack.color = Color.white;
			m_AcceptButtonLabel.color = Color.white;
		}

		// Resets the scroll position and clipping to the top on every page change or refresh.
		m_Grid.Reposition();
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		m_DraggablePanel.DisableSpring();

		// The set of active bars has just changed, so the bag window rebuilds its focus list.
		m_CDRewardBag.UpdateFocus();
	}

	// バー生成処理
	private void CreateBar()
	{
		for (var i = 0; i < MAX_BAR_COUNT; ++i)
		{
			var go = CommonApiBase.CreatePreUI(m_BarPrefab, m_Grid.transform);
			// Lets dragging a bar scroll the list panel.
			var dragContents = go.AddComponent<UIDragPanelContents>();
			dragContents.draggablePanel = m_DraggablePanel;

			var bar = go.GetComponent<ChallengeDungeonRewardBoxItemBar>();
			bar.WindowHalfSize = 200.0f;
			// Clicks on a bar call SelectExec by name through SELECT_METHOD_NAME, so renaming
			// either one breaks selection.
			bar.SetEventReceiver(gameObject, SELECT_METHOD_NAME);
			go.gameObject.SetActive(false);

			m_BarList.Add(bar);
		}
		m_Grid.Reposition();
	}
	// アイテム受取
	protected virtual void SelectExec(CatalogItemInfo in_item)
	{
		// Bars with no item number do nothing when clicked.
		if (in_item.item_no <= 0) { return; }
		m_CDRewardBag.gameObject.SetActive(false);
		gameObject.SetActive(false);

		ChallengeDungeonRewardAcceptWindow.Create(
			res => {
				m_CDRewardBag.gameObject.SetActive(true);
				gameObject.SetActive(true);

				// Both windows are shown again on any result, but the lists are reloaded only
				// after a YES.
				if (res != GameConstants.WindowResult.RESULT_YES) { return; }
				StartCoroutine(InfoUpdate());
				StartCoroutine(m_CDRewardBag.Init());
			},
			in_item, m_ToFloorNo);
	}

	// 一括受取処理
	private IEnumerator AllAcceptTask(Action <string, bool, bool> res)
	{
		CommonUtilBase.CreateConnectDialog();

		var success_text = string.Empty;
		var fail_text = string.Empty;
		var exec_cnt = 0;
		var accepted_cnt = 0;
		bool pet_get = false;

		// Items are claimed one at a time; each gain request finishes before the next starts.
		for (var i = 0; i < m_BoxItems.Length; i++)
		{
			// Entries with no item number or no amount are skipped and not counted.
			if (m_BoxItems[i].item_no <= 0 || (int)m_BoxItems[i].item_amount <= 0) { continue; }
			++exec_cnt;

			var s_res = ServerApiResult.RESULT_SUCCESS;
			yield return CommonApi.ChallengeItemGainStart((gainResult) => { s_res = gainResult; }, m_ToFloorNo, false, m_BoxItems[i], (short)m_BoxItems[i].item_amount);

			var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_BoxItems[i].item_no);
			var text = string.Empty;
			// Pets are listed without an amount.
			if (ele.isPet)
			{
				pet_get = true;
				text = "・" + ele.jpName + "\n";
			}
			else
			{
				text = "・" + ele.jpName + " x" + m_BoxItems[i].item_amount + "\n";
			}

			// An item counts as accepted only when the gain call returns RESULT_ERR_ACCEPT; any
			// other result, including the default RESULT_SUCCESS, adds its line to the failure
			// text.
			if (s_res == ServerApiResult.RESULT_ERR_ACCEPT)
			{
				++accepted_cnt;
				success_text += text;
				// 3-2.5 「報酬ボックスの開封」変更点
				SceneManager.questProgressManager.SetTargetItemInfo(ele.itemNo, m_BoxItems[i].item_amount); //機能追加（クエスト）
			}
			else
			{
				fail_text += text;
			}
		}

		// Success requires every attempted item to be accepted; with nothing attempted, 0 <= 0
		// reports success with empty text. The callback runs before the connect dialog is removed.
		if (exec_cnt <= accepted_cnt) res(success_text, true, pet_get);
		else res(fail_text, false, pet_get);

		CommonUtilBase.DeleteConnectDialog();
	}

	// クリックイベント受取
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	// クリック処理
	private IEnumerator OnClickTask(GameObject component)
	{
		// Dispatches on the clicked object's name; only "AcceptButton" has an action.
		switch (component.name)
		{
			case "AcceptButton":
				{
					yield return AllAcceptTask(
						(text, success, pet_get) => {

							m_CDRewardBag.gameObject.SetActive(false);
							gameObject.SetActive(false);

							ChallengeDungeonRewardAllAcceptWindow.Create(
								res => {
									// アイテムがあるのに何も獲得できないことはないのでここで閉じる
									if (res == GameConstants.WindowResult.RESULT_OK)
									{
										// OK closes the bag window through DestroyObj; any other
										// result restores both windows and reloads them.
										m_CDRewardBag.DestroyObj();
									}
									else
									{
										m_CDRewardBag.gameObject.SetActive(true);
										gameObject.SetActive(true);

										StartCoroutine(InfoUpdate());
										StartCoroutine(m_CDRewardBag.Init());
									}
								},
								text,
								success,
								pet_get
							);
						}
					);
					break;
				}
		}

		yield break;
	}

	//フォーカスリスト取得
	public List<GameObject> GetFocusObjList()
	{
		// Focus order is the bars, including hidden ones, then the page controls, then the
		// accept-all button.
		var list = new List<GameObject>();
		foreach (var t in m_BarList)
		{
			list.Add(t.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_AcceptButtonObj);
		return list;
	}
}
