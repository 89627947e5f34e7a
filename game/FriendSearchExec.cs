/*
 * Lists nearby characters the player could add, paged over a fixed pool of reusable bars. Init
 * copies the current friend list. Start fills the sort pull-down and focus, then runs InfoUpdate,
 * which filters the server's nearby list into m_OpcList and shows page 1 sorted by name. SortExec
 * reorders m_OpcList in place and returns to page 1, and UpdateBar copies the current page's
 * entries into the bars. Clicking a bar hides this window and opens that character's profile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendSearchExec : UiPanelControl 
{
	//===Variable===
	//---private---
	private enum Category
	{
		/// <summary>
		/// Descend and Ascend sort by level; the pull-down matches its chosen text back to these
		/// values through m_CatNameDic.
		/// </summary>
		Name,
		Descend,
		Ascend,
		Job,
	}

	//---public---
	#region Editor
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_SortTextLabel;

	[SerializeField]
	private UILabel m_MessageLabel;
	
	[SerializeField]
	private PullDownListButton m_PullDownButton;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;
	#endregion
	//---private---
	private readonly int MAX_BAR_COUNT = 10;
	
	/// <summary>
	/// Filtered nearby characters in the current sort order; the bars show one page-sized slice of
	/// it.
	/// </summary>
	private List<NearCharacterInfoResponse.NearCharacterInfo> m_OpcList;
	
	/// <summary>
	/// Fixed pool of MAX_BAR_COUNT bars, made once in Awake and reused for every page.
	/// </summary>
	private List<FriendSearchBar> m_BarList;
	private GameObject m_BarPrefab;
	
	private FriendAddressBar m_SelectBar;
	
	private Category m_SelectCategory;
	private int m_NowSelectNo;

	/// <summary>
	/// Copy of the friend list passed to Create, used to drop existing friends from the results.
	/// </summary>
	private List<FriendInfo> m_FriendInfos;

	/// <summary>
	/// Maps each sort category to its display text, so a pull-down choice can be turned back into a
	/// Category.
	/// </summary>
	private CompactDictionary<Category, string> m_CatNameDic;

	private UIFocusableComponent m_FocusCom;

	private System.Action<GameConstants.WindowResult> m_Result;

	//Create
	public static FriendSearchExec Create(System.Action<GameConstants.WindowResult> result, FriendInfo[] infos)
	{
		FriendSearchExec window = CommonApiBase.CreateUi("UI Root (2D)","ui/FriendWindow/FriendSearchWindow").GetComponent<FriendSearchExec>();
		window.Init(result, infos);
		return window;
	}

	//Init
	private void Init(System.Action<GameConstants.WindowResult> result, FriendInfo[] infos)
	{
		m_Result = result;
		// m_FriendInfos is first read in InfoUpdate, which Start calls.
		m_FriendInfos = new List<FriendInfo>(infos);
	}

	//Awake
	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<FriendSearchBar>();
		m_OpcList = new List<NearCharacterInfoResponse.NearCharacterInfo>();
		
		m_BarPrefab = (GameObject)Resources.Load("ui/FriendWindow/FriendSearchBar");

		//文字列のセット
		m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)400);
		m_MessageLabel.text = StringTable.GetStringTable((StringTable.TableData)401);
		m_SortTextLabel.text = StringTable.GetStringTable((StringTable.TableData)402);
		m_BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)406);

		//文字列辞書をつくる
		m_CatNameDic = new CompactDictionary<Category, string>();
		m_CatNameDic.Add(Category.Name, StringTable.GetStringTable((StringTable.TableData)403));
		m_CatNameDic.Add(Category.Ascend, StringTable.GetStringTable((StringTable.TableData)2441));
		m_CatNameDic.Add(Category.Descend, StringTable.GetStringTable((StringTable.TableData)2442));
		m_CatNameDic.Add(Category.Job, StringTable.GetStringTable((StringTable.TableData)404));

		// The bars must exist before Start, because SetFocus and AddFocusEle list and link them.
		CreateBar();

		// Changing the page redraws the bars from m_OpcList.
		m_BarPageCtrl.UpdateFunc = (page) => 
		{
			UpdateBar();
		};

		m_ScrollBarPanel.BarClickFunc = (bar) =>
		{
			ClickBar(bar);
		};
	}

	//Start
	private IEnumerator Start()
	{
		// The item texts use the same string entries as m_CatNameDic so the selection callback can
		// match them; the list order is Name, Ascend, Descend, Job.
		List<string> catNameList = new List<string>();
		catNameList.Add(StringTable.GetStringTable((StringTable.TableData)403));
		catNameList.Add(StringTable.GetStringTable((StringTable.TableData)2441));
		catNameList.Add(StringTable.GetStringTable((StringTable.TableData)2442));
		catNameList.Add(StringTable.GetStringTable((StringTable.TableData)404));
		
		m_PullDownButton.Init(catNameList,(name) =>
		                      {
			Category cat = Category.Name;
			
			// Finds the Category whose text equals the chosen item; if none matches, Name is used,
			// and if two texts match, the last one wins.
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

		//--Info取得--
		//プレイヤーデータ取得
		yield return InfoUpdate();
	}

	//InfoUpdate
	public IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();

		// Cleared before the request so a repeated call does not add to old results.
		m_OpcList.Clear();

		yield return CommonApi.NearCharacterListStart
		(
			(NearCharacterInfoResponse.NearCharacterInfo[] info) => 
			{
				foreach(var pc in info)
				{
					//GMの除く
					if(pc.name.StartsWith("GM") || pc.name.StartsWith("ＧＭ"))
					{
						continue;
					}
					
					//非表示リストにいたら除く
					if(BlackListManager.Contains(pc.player_no))
					{
						continue;
					}

					//フレンドだったら除く
					if(m_FriendInfos.FindIndex((item) => pc.player_no == item.inCharaNo) >= 0)
					{
						continue;
					}

					//最終的に問題がなかったらリストに入れる
					m_OpcList.Add(pc);
				}
			}
		);
		
		//1ページ目を表示
		m_BarPageCtrl.CalcMaxPage(m_OpcList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		
		// SortExec already resets to page 1 and redraws, so the UpdateBar call below draws the
		// same page again.
		SortExec(Category.Name);

		UpdateBar();
		
		CommonUtilBase.DeleteConnectDialog();
	}

	//CreateBar
	private void CreateBar()
	{
		for(int i=0; i<MAX_BAR_COUNT; ++i)
		{
			FriendSearchBar bar =  CommonApiBase.CreatePreUI(
				m_BarPrefab,
				m_ScrollBarPanel.BarRoot.transform
			).GetComponent<FriendSearchBar>();

			// Each bar gets its own UIDragPanelContents tied to the scroll panel, so dragging on a
			// bar scrolls the list.
			UIDragPanelContents dragPanelContents = bar.gameObject.AddComponent<UIDragPanelContents>();	//UIDragPanelContentsだけを追加
			dragPanelContents.draggablePanel = m_ScrollBarPanel.draggablePanel;							//draggablePanelを指定してあげる
			
			m_ScrollBarPanel.AddBar(bar.gameObject);

			// Bars start hidden; UpdateBar shows only those that have data.
			bar.gameObject.SetActive(false);
						
			m_BarList.Add(bar);
		}
		
		m_ScrollBarPanel.BarRoot.Reposition();
	}
	
	//UpdateBar
	private void UpdateBar()
	{	
		// On page 2, startNo is 10 and the bars cover entries 10 to 19; with 13 entries, bars 0 to
		// 2 are shown and bars 3 to 9 are hidden.
		int startNo = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		
		for(int i=0; i<MAX_BAR_COUNT; ++i)
		{
			int listNo = startNo + i;
			
			if(listNo < m_OpcList.Count)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].CharInfo = m_OpcList[listNo];
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
				
		}
		
		m_ScrollBarPanel.ScrollReset();
	}
	
	//ClickBar
	private void ClickBar(GameObject barObject)
	{
		// Ignores clicks that are not on a FriendSearchBar.
		if(barObject == null)
			return;
		
		FriendSearchBar bar = barObject.GetComponent<FriendSearchBar>();
		
		if(bar == null)
			return;
		
		FriendProfileExec.Create
		(
			(FriendManager.Result res) => 
			{
				// Back from the profile shows the search again; any other result clears
				// FriendManager's data through AllDelete and destroys this window.
				if(res == FriendManager.Result.Back)
				{
					gameObject.SetActive(true);
				}
				else
				{
					//1個前のアドレス帳のデータもまとめて削除
					FriendManager.m_inst.AllDelete();

					Destroy(gameObject);
				}
			}
			,bar.CharInfo
		);
		
		gameObject.SetActive(false);
	}

	//SortExec
	private void SortExec(Category cat)
	{
		m_SelectCategory = cat;
		
		switch(m_SelectCategory)
		{
			case Category.Name:
			{
				m_OpcList.Sort
				(
					(NearCharacterInfoResponse.NearCharacterInfo a, NearCharacterInfoResponse.NearCharacterInfo b) => 
					{
						// Ordinal comparison orders names by character code, not by culture rules.
						return string.CompareOrdinal(a.name, b.name);
					}
				);
				break;
			}
			
			case Category.Descend:
			{
				m_OpcList.Sort
				(
					(NearCharacterInfoResponse.NearCharacterInfo a, NearCharacterInfoResponse.NearCharacterInfo b) => 
					{
						// Subtracting a from b reverses the order so higher levels come first;
						// with a at level 5 and b at level 12, 12 minus 5 is positive, so 12 sorts
						// ahead.
						return b.level - a.level;
					}
				);
				break;
			}
			
			case Category.Ascend:
			{
				m_OpcList.Sort
				(
					(NearCharacterInfoResponse.NearCharacterInfo a, NearCharacterInfoResponse.NearCharacterInfo b) => 
					{
						return a.level - b.level;
					}
				);
				break;
			}
			
			case Category.Job:
			{
				m_OpcList.Sort
				(
					(NearCharacterInfoResponse.NearCharacterInfo a, NearCharacterInfoResponse.NearCharacterInfo b) => 
					{
						return a.job_no - b.job_no;
					}
				);
				break;
			}
		}
		
		// Every sort returns to page 1.
		m_BarPageCtrl.NowPage = 1;
		
		UpdateBar();
	}

	//OnClickButton
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}
	
	//OnClickButton
	private IEnumerator OnClickTask(GameObject component)
	{
		// Only BackButton is handled; other names do nothing.
		switch(component.name)
		{
			case "BackButton":
			{
				m_Result(GameConstants.WindowResult.Back);
				Destroy (gameObject);
				
				break;
			}
		}

		yield break;
	}

	//OnBackKey
	public override void OnBackKey()
	{
		m_Result(GameConstants.WindowResult.Back);
		Destroy (gameObject);
	}

	//SetFocus
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus
			(
				GetFocusObjList().ToArray(),
				UIFocusableComponent.OperationMode.MODE_UPRIGHTARROW,
				gameObject
			);
		
		AddFocusEle();

		// The cancel key moves focus to the Back button instead of closing the window.
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}
	
	//GetFocusObjList
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjs = new List<GameObject>();
		focusObjs.AddRange(m_PullDownButton.GetFocusObjList());

		foreach(var item in m_BarList)
		{
			focusObjs.Add(item.gameObject);
		}

		focusObjs.AddRange(m_BarPageCtrl.GetFocusObjList());
		focusObjs.Add(m_BackButtonLabel.transform.parent.gameObject);

		return focusObjs;
	}

	//AddFocusEle
	public void AddFocusEle()
	{
		// Default left-right movement is turned off, so the links added below control navigation.
		m_FocusCom.disableDefaultLRMove = true;

		for(int i = 0; i < m_BarList.Count; i++)
		{
			// Up from the first bar goes to the pull-down button, and down from the last bar goes
			// to the page's left arrow.
			GameObject prev = i > 0 ? m_BarList[i - 1].gameObject : m_PullDownButton.ButtonObj;
			GameObject next = i < m_BarList.Count - 1 ? m_BarList[i + 1].gameObject : m_BarPageCtrl.LeftArrowObject;
			
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].gameObject, prev, next, null, null));
		}

		// The three page controls lead up to the last bar and down to Back, and their last two
		// links chain them into a cycle in both directions.
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem
			(
				m_BarPageCtrl.LeftArrowObject,
				m_BarList[MAX_BAR_COUNT - 1].gameObject,
				m_BackButtonLabel.transform.parent.gameObject,
				m_BarPageCtrl.PageInputObject,
				m_BarPageCtrl.RightArrowObject
			)
		);

		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem
			(
				m_BarPageCtrl.PageInputObject,
				m_BarList[MAX_BAR_COUNT - 1].gameObject,
				m_BackButtonLabel.transform.parent.gameObject,
				m_BarPageCtrl.RightArrowObject,
				m_BarPageCtrl.LeftArrowObject
				)
			);

		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem
			(
				m_BarPageCtrl.RightArrowObject,
				m_BarList[MAX_BAR_COUNT - 1].gameObject,
				m_BackButtonLabel.transform.parent.gameObject,
				m_BarPageCtrl.LeftArrowObject,
				m_BarPageCtrl.PageInputObject
				)
			);
	}
}
