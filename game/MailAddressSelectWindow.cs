/*
 * Shows a paged list of the player's friends so one can be picked as a mail recipient, and reports
 * the outcome through the callback given to Create. Create instantiates the window and starts
 * setInfo, which fetches the friend list, builds an identity sort index and sorts by entry order,
 * while Awake has already built a fixed pool of bars that UpdateBar refills for each page. Sorting
 * never reorders m_FriendInfoArray itself: SortExec rewrites m_SortIndex, and UpdateBar reads
 * friends through it. After calling the callback the window destroys itself, passing true and the
 * friend on a bar click, or false and null on close or back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MailAddressSelectWindow : UiPanelControl
{
	readonly UnityEngine.Color32 SELECT_COLOR = new UnityEngine.Color32(84, 255, 0, 80);
	readonly UnityEngine.Color32 NON_SELECT_COLOR = new UnityEngine.Color32(121, 121, 121, 255);
	/// <summary>
	/// Bars per page; both the size of the bar pool and the page offset in UpdateBar derive from
	/// it.
	/// </summary>
	readonly int MAX_BAR_COUNT = 10;

	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_CloseButtonLabel;
	[SerializeField] UILabel m_SortTextLabel;
	[SerializeField] private PullDownListButton m_PullDownButton;
	[SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;
	[SerializeField] BarPageControl m_BarPageCtrl;

	FriendInfo[] m_FriendInfoArray;
	/// <summary>
	/// Maps a display position to an index in m_FriendInfoArray; it must be as long as that array
	/// before SortExec writes into it.
	/// </summary>
	int[] m_SortIndex;

	List<FriendAddressBar> m_BarList;
	UnityEngine.GameObject m_BarPrefab;
	FriendAddressBar m_SelectBar;

	Category m_SelectCategory;

	int m_NowSelectNo;
	/// <summary>
	/// When true, friends below level 10 are drawn greyed and flagged as not selectable; only the
	/// three-argument Create sets it.
	/// </summary>
	bool m_IsLimit = false;

	System.Action<bool, FriendInfo?> m_Result;

	enum Category
	{
		Entry = 0,
		LastLogin,
		Name,
		Descend,
		Ascend,
		Job,
	}

	CompactDictionary<Category, string> m_CatNameDic;
	UIFocusableComponent m_FocusCom;

	public static MailAddressSelectWindow Create(System.Action<bool, FriendInfo?> res, int now_select_no)
	{
		var obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/MailAddressSelectWindow");
		var window = obj.GetComponent<MailAddressSelectWindow>();

		window.SetInfo(res, now_select_no);

		return window;
	}

	public static MailAddressSelectWindow Create(System.Action<bool, FriendInfo?> res, int now_select_no,bool limit)
	{
		var obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/MailAddressSelectWindow");
		var window = obj.GetComponent<MailAddressSelectWindow>();
		// Set before SetInfo starts, so the first UpdateBar already applies the level limit.
		window.m_IsLimit = limit;
		window.SetInfo(res, now_select_no);

		return window;
	}

	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<FriendAddressBar>();
		m_BarPrefab = (UnityEngine.GameObject)Resources.Load("ui/MailWindow/FriendAddressBar");

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_ADDRESS_SELECT_TITLE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
		m_SortTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SORT_TEXT);

		m_CatNameDic = new CompactDictionary<Category, string>();
		m_CatNameDic.Add(Category.Entry, StringTable.GetStringTable(StringTable.TableData.SORT_ENTRY));
		m_CatNameDic.Add(Category.LastLogin, StringTable.GetStringTable(StringTable.TableData.SORT_LAST_LOGIN));
		m_CatNameDic.Add(Category.Name, StringTable.GetStringTable(StringTable.TableData.SORT_NAME));
		m_CatNameDic.Add(Category.Ascend, StringTable.GetStringTable(StringTable.TableData.SORT_LEVEL_ASCEND));
		m_CatNameDic.Add(Category.Descend, StringTable.GetStringTable(StringTable.TableData.SORT_LEVEL_DESCEND));
		m_CatNameDic.Add(Category.Job, StringTable.GetStringTable(StringTable.TableData.SORT_JOB));
		
		CreateBar();

		// The page control's hook refills the pooled bars for the given 1-based page.
		m_BarPageCtrl.UpdateFunc = (page) => UpdateBar(page);

		m_ScrollBarPanel.BarClickFunc = (bar) => ClickBar(bar);
	}

	void Start()
	{
		var items = new List<string>();
		items.Add(StringTable.GetStringTable(StringTable.TableData.SORT_ENTRY));
		items.Add(StringTable.GetStringTable(StringTable.TableData.SORT_LAST_LOGIN));
		items.Add(StringTable.GetStringTable(StringTable.TableData.SORT_NAME));
		items.Add(StringTable.GetStringTable(StringTable.TableData.SORT_LEVEL_ASCEND));
		items.Add(StringTable.GetStringTable(StringTable.TableData.SORT_LEVEL_DESCEND));
		items.Add(StringTable.GetStringTable(StringTable.TableData.SORT_JOB));
		// The pull-down reports the chosen display string, so it is matched back to a category
		// through m_CatNameDic; a string with no match falls back to sorting by name.
		m_PullDownButton.Init(items, (name)=>
		{
			Category cat = Category.Name;
			foreach(var item in m_CatNameDic.GetEnumerable())
			{
				if(item.Value == name)
				{
					cat = item.Key;
				}
			}

			SortExec(cat);
		});

		SetFocus();
	}

	UnityEngine.Coroutine SetInfo(System.Action<bool, FriendInfo?> res, int now_select_no)
	{
		return StartCoroutine(setInfo(res, now_select_no));
	}

	IEnumerator setInfo(System.Action<bool, FriendInfo?> res, int now_select_no)
	{
		m_Result = res;
		m_NowSelectNo = now_select_no;

		CommonUtilBase.CreateConnectDialog();
		// Waits for the friend request to finish; its callback stores the array that every later
		// step reads.
		yield return CommonApi.ListingFriend((info) =>
		{
			m_FriendInfoArray = info;
		}, true);

		// Starts as the identity order, e.g. [0,1,2] for three friends; an empty list gives an
		// empty index, and every bar stays hidden.
		m_SortIndex = new int[m_FriendInfoArray.Length];
		for (int i = 0; i < m_FriendInfoArray.Length; i++)
			m_SortIndex[i] = i;

		m_BarPageCtrl.CalcMaxPage(m_FriendInfoArray.Length, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;

		SortExec(Category.Entry);

		UpdateBar(m_BarPageCtrl.NowPage);

		CommonUtilBase.DeleteConnectDialog();
	}

	void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			var bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<FriendAddressBar>();
			m_ScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);

			m_BarList.Add(bar);
		}

		m_ScrollBarPanel.BarRoot.Reposition();
	}

	void UpdateBar(int nowPage)
	{
		// Pages are 1-based: with 23 friends, page 3 starts at 20, fills bars 0 to 2 and hides
		// bars 3 to 9.
		int friendStartNo = (nowPage - 1) * MAX_BAR_COUNT;

		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			if (friendStartNo + i < m_FriendInfoArray.Length)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i]._FriendInfo = m_FriendInfoArray[m_SortIndex[friendStartNo + i]];
				m_BarList[i].IsNotSelect = false;
				// The friend matching m_NowSelectNo is highlighted; this check comes first, so the
				// current selection is never greyed by the level limit.
				if (m_FriendInfoArray[m_SortIndex[friendStartNo + i]].inCharaNo == m_NowSelectNo)
				{
					if (m_SelectBar != null)
					{
						m_SelectBar.ChangeColor(false);
					}

					m_BarList[i].ChangeColor(true);
				}
                // LV10未満
				else if( m_IsLimit && m_FriendInfoArray[m_SortIndex[friendStartNo + i]].inLevel < 10)
				{
					m_BarList[i].SetLabelColor(NON_SELECT_COLOR);
					m_BarList[i].IsNotSelect = true;
				}
                // 何もない
				else
				{
					// Bars are reused across pages, so a bar that highlighted the selection on an
					// earlier page is set back to the normal colour.
					m_BarList[i].ChangeColor(false);
				}
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}

		m_ScrollBarPanel.ScrollReset();
	}

	void ClickBar(UnityEngine.GameObject obj)
	{
		var fd = obj.GetComponent<FriendAddressBar>();
		FriendInfo info = fd._FriendInfo;
		m_Result(true, info);

		GameObject.Destroy(this.gameObject);
	}

	void SortExec(Category cat)
	{
		m_SelectCategory = cat;
		
		// Sorts a copy so m_FriendInfoArray keeps entry order, which the Entry case relies on by
		// leaving the copy unsorted.
		var sorted = new List<FriendInfo>(m_FriendInfoArray);

		switch (m_SelectCategory)
		{
			case Category.Entry:
				break;
			case Category.LastLogin:
				sorted.Sort((a, b) =>
				{
					// Larger inLogined comes first, and ties put the larger login_date first.
					int res = b.inLogined.CompareTo(a.inLogined);
					if (res == 0)
					{
						res = b.login_date.CompareTo(a.login_date);
					}
					return res;
				});
				break;
			case Category.Name:
				sorted.Sort((a, b) =>
				{
					// Ordinal comparison, so names are ordered by character code rather than by
					// culture rules.
					return System.String.CompareOrdinal(a.inCharaName, b.inCharaName);
				});
				break;
			case Category.Descend:
				sorted.Sort((a, b) =>
				{
					// Higher levels first; Ascend below uses the same subtraction with the
					// operands swapped.
					return b.inLevel - a.inLevel;
				});
				break;
			case Category.Ascend:
				sorted.Sort((a, b) =>
				{
					return a.inLevel - b.inLevel;
				});
				break;
			case Category.Job:
				sorted.Sort((a, b) =>
				{
					return a.inJobNo - b.inJobNo;
				});
				break;
		}

		// Inverts the sort: the position each original friend i takes in the sorted copy receives
		// i. E.g. levels [5,20,12] sorted descending give [20,12,5], so m_SortIndex becomes
		// [1,2,0].
		for (int i = 0; i < m_FriendInfoArray.Length; i++)
		{
			m_SortIndex[sorted.IndexOf(m_FriendInfoArray[i])] = i;
		}

		// Any re-sort returns to the first page.
		m_BarPageCtrl.NowPage = 1;
		UpdateBar(m_BarPageCtrl.NowPage);
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "CloseButton":
				// Closing reports false with no friend before the window is destroyed.
				m_Result(false,null);
				GameObject.Destroy(this.gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		m_Result(false, null);
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// Called from Start, after Awake has created the bars, because the focus list includes every
	/// pooled bar, shown or hidden.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL,
			this.gameObject);

		// The cancel key moves focus to the close button instead of closing; that button is the
		// parent of its label.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	private List<UnityEngine.GameObject> GetFocusObjList()
	{
		// The order defines vertical navigation: the sort pull-down, the pooled bars, the page
		// controls, then the close button.
		List<UnityEngine.GameObject> objs = new List<GameObject>();

		objs.AddRange(m_PullDownButton.GetFocusObjList());

		foreach (var bar in m_BarList)
		{
			objs.Add(bar.gameObject);
		}

		objs.AddRange(m_BarPageCtrl.GetFocusObjList());
		objs.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return objs;
	}
}
