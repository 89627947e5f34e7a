/*
 * Shows the guild map destinations offered by one shop, the player's DP and its repair countdown,
 * and lets the player spend DP to travel. Create instantiates the prefab, so Awake runs first;
 * Create then sets m_ShopNo, and Start runs only after that. Start loads item and DP data, filters
 * the transport table by shop number, builds one bar per destination and refreshes the labels.
 * Clicking a bar calls SelectMapTask, which leads to one of three places: the repair-item menu, a
 * warning window, or a confirmation dialog whose OK sends the transport request. Update polls the
 * repair countdown every frame and asks the server for fresh DP every SYNC_TIME seconds while the
 * countdown runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildDedicatedMapMenu : UiPanelControl
{
	/// <summary>
	/// Seconds between server DP refreshes while a repair countdown is running.
	/// </summary>
	private const float SYNC_TIME = 15f;
	
	[SerializeField]
	private UILabel				m_LeftTitleLabel		= null;
	[SerializeField]
	private UILabel				m_RightTitleLabel		= null;
	[SerializeField]
	private UILabel				m_CloseButtonLabel		= null;
	[SerializeField]
	private UILabel				m_DPLabel				= null;
	[SerializeField]
	private UILabel				m_DPRepairTimeLabel		= null;
	[SerializeField]
	private UILabel				m_DPRepairButtonLabel	= null;
	[SerializeField]
	private UILabel				m_MessageLabel			= null;
	[SerializeField]
	private UISprite			m_DPRepairButtonSprite	= null;
	[SerializeField]
	private GameObject			m_DPRepairButtonObj		= null;
	[SerializeField]
	private UIDraggablePanel	m_DraggablePanel		= null;
	[SerializeField]
	private UIGrid				m_BarGrid				= null;
	[SerializeField]
	private GameObject			m_BarPrefab				= null;
	[SerializeField]
	private GameObject			m_helpBookButton		= null;

	/// <summary>
	/// Holds every bar CreateBar has made, so GetFocusObjList can add them as focus targets.
	/// </summary>
	private List<GuildDedicatedMapMenuBar> m_BarList;
	/// <summary>
	/// Rebuilt by GetDungeonListTask from the transport table: only entries whose shop_no equals
	/// m_ShopNo.
	/// </summary>
	private List<MainTowerTransportElement> m_TransportList;

	/// <summary>
	/// Stays 0 until Create assigns it, and with 0 GetDungeonListTask keeps no entries at all.
	/// </summary>
	private int		m_ShopNo;
	/// <summary>
	/// Set true in Awake; when false, OnBackKey ignores the back key.
	/// </summary>
	private bool	m_isBackKey;
	/// <summary>
	/// Starts at 0, so the first frame with a running countdown triggers an immediate DP sync.
	/// </summary>
	private	float	m_SyncTimeInterval;

	private DPControler m_DPCtrl;
	
	private static GuildDedicatedMapMenu m_instance;
	private HelpBookElement m_helpBookElement;

	#region UIFocusableComponent
	UIFocusableComponent m_FocusCom;
	#endregion

	protected override void Awake()
	{
		base.Awake ();
		m_DPCtrl		= new DPControler();
		m_BarList		= new List<GuildDedicatedMapMenuBar>();
		m_TransportList	= new List<MainTowerTransportElement>();

		m_ShopNo			= 0;
		m_SyncTimeInterval	= 0f;
		m_isBackKey			= true;

		UpdateLabel();
		// This overrides the state UpdateLabel just set, so the repair button stays grey and
		// unclickable until UpdateData calls UpdateLabel again with loaded DP.
		SetDPRepairButtonEnabled(false);

		// Must run before SetFocus and before any bar exists, since it may hide the help button.
		SetHelpBookElement();

		// At this point m_BarList is empty, so only the repair and close buttons can take focus
		// until CreateBar calls SetParts.
		SetFocus();
	}

	private void SetHelpBookElement()
	{
		// The help button stays only if a content-invite entry exists for this window, that entry
		// is enabled, and its help_book_id resolves to a help book.
		ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.VISANO_GUILD_DEDICATED_MAP);
		if (element.HasValue)
		{
			if (element.Value.isEnable)
			{
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id);
			}
		}

		if (null == m_helpBookElement)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	/// <summary>
	/// Runs after Create has set m_ShopNo, which is why the data load starts here and not in Awake.
	/// </summary>
	private IEnumerator Start()
	{
		yield return UpdateData();
	}
	public override void OnChildClick(GameObject component)
	{
		// Clicks are routed by GameObject name, so these strings must match the object names in
		// the prefab.
		switch(component.name)
		{
		case "CloseButton":
			CloseTask();
		break;

		case "DPRepairButton":
			// Passing false clears the repair menu's warning text, because the player opened it
			// directly and not because DP ran short.
			StartCoroutine(DPRepairTask(false));
		break;

        case "HelpBookButton":
            OnClickHelpBook();
            break;
		}
	}

	public override void OnBackKey()
	{
		if(m_isBackKey)
		{
			CloseTask();
		}
	}

    void OnClickHelpBook()
    {
        if (null == m_helpBookElement)
        {
            return;
        }

        // The menu is hidden while the help content is shown, and the callback shows it again
        // whatever the result.
        gameObject.SetActive(false);

        HelpContentExec exec = HelpContentExec.Create(
            (bool res) =>
            {
                gameObject.SetActive(true);
            },
            m_helpBookElement);
    }

	private void Update()
	{
		TimeUpdate();
	}

	public static GuildDedicatedMapMenu Create(int shopNo)
	{
		// CreateUi instantiates the prefab, so Awake has already run before m_ShopNo is assigned.
		m_instance = CommonApiBase.CreateUi ("UI Root (2D)", "ui/GuildDedicatedMap/GuildDedicatedMapMenu").GetComponent<GuildDedicatedMapMenu>();
		m_instance.m_ShopNo = shopNo;

		return m_instance;
	}

	/// <summary>
	/// Picks one of three paths by comparing current DP with the cost. For example, DP 3 and cost 5
	/// with a repair item opens the repair menu with its warning kept; without an item it shows a
	/// message window. With DP 5 and cost 5 the confirmation dialog opens.
	/// </summary>
	public void SelectMapTask(int fieldNo , string fieldName , int costDP , int transID)
	{
		if(m_DPCtrl.DP < costDP) 
		{
			if(m_DPCtrl.IsHaveRepairItem)
			{
				StartCoroutine(DPRepairTask(true));
			}
			else
			{
				this.gameObject.SetActive(false);
				OkWindowExec.Create
				( 
					(bool dst)=> 
					{
						this.gameObject.SetActive(true);
					}, 
					StringTable.GetStringTable((StringTable.TableData)3607), 
					StringTable.GetStringTable((StringTable.TableData)3611)
				);
			}
		}
		else
		{
			// Only the children are hidden, so this component stays active while the dialog is
			// open and its lambda can restore them later.
			CommonUtilBase.SetChildActiveRecursively(gameObject, false);

			string titleStrTable	= StringTable.GetStringTable((StringTable.TableData)3607);
			string	buttonTitleStr = string.Format(StringTable.GetStringTable((StringTable.TableData)3608) , fieldName);	
			// The dialog shows the current DP and the repair countdown on two lines.
			string	dpStr = m_DPCtrl.GetDPString() + "\n" + m_DPCtrl.GetRepairTimeString();		
			string	costDPStr = string.Format(StringTable.GetStringTable((StringTable.TableData)3609) , costDP);				
			string	okButtonStr = StringTable.GetStringTable((StringTable.TableData)1);

			GuildDedicatedMapCheckDialog.Create
			(
				(bool res)=>
				{
					if(res)
					{
						// On OK the children stay hidden; ChangeMapTask either closes the menu or
						// leaves it as it is.
						ChangeMapTask(fieldNo , transID);
					}
					else
					{
						CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
						// Reactivating every child also reactivates the help button, so it is
						// hidden again when no help book was found.
						if (null == m_helpBookElement)
						{
							m_helpBookButton.SetActive(false);
						}
					}
				}, 
				titleStrTable, 					
				buttonTitleStr, 					
				dpStr, 						
				costDPStr, 
				okButtonStr
			);
		}
	}

	/// <summary>
	/// Written as a coroutine but never waits: everything runs before the single yield break. The
	/// menu is hidden, then either the repair-item menu opens (and on return the menu reappears and
	/// reloads data if an item was used) or a message window says there is no item.
	/// </summary>
	public IEnumerator DPRepairTask(bool isMessage)
	{
		this.gameObject.SetActive(false);

		if(m_DPCtrl.IsHaveRepairItem)
		{
			DPRepairItemMenu item = CommonApiBase.CreateUi ("UI Root (2D)", "ui/GuildDedicatedMap/DPRepairItemMenu").GetComponent<DPRepairItemMenu>();
			// When isMessage is true, SetWarningMessage is not called, so the menu keeps its
			// default warning.
			if(!isMessage) item.SetWarningMessage(string.Empty);
			item.SetBackAction
			(
				(bool isUseItem) =>
				{
					this.gameObject.SetActive(true);

					if(isUseItem)
					{
						// Reloads the item count and DP so the labels and the repair button
						// reflect the item just used.
						StartCoroutine(UpdateData());
					}				
				}
			);
		}
		else
		{
			OkWindowExec.Create
			( 
				(bool dst)=> 
				{
					this.gameObject.SetActive(true);
				}, 
				StringTable.GetStringTable((StringTable.TableData)2949), 
				StringTable.GetStringTable((StringTable.TableData)2950)
			);
		}

		yield break;
	}
	/// <summary>
	/// Item data and DP are fetched one after the other under a connecting dialog; the transport
	/// list, bars and labels are built only after both have finished.
	/// </summary>
	private IEnumerator UpdateData () 
	{
		CommonUtilBase.CreateConnectDialog();

		yield return m_DPCtrl.UpdateItem();
		yield return m_DPCtrl.UpdateDP();

		GetDungeonListTask();
		CreateBar();
		UpdateLabel();

		CommonUtilBase.DeleteConnectDialog();
	}

	private void UpdateLabel()
	{
		m_LeftTitleLabel.text		= StringTable.GetStringTable((StringTable.TableData)3601);
		m_RightTitleLabel.text		= StringTable.GetStringTable((StringTable.TableData)3602);
		m_MessageLabel.text			= StringTable.GetStringTable((StringTable.TableData)3603);
		m_DPRepairButtonLabel.text	= StringTable.GetStringTable((StringTable.TableData)3605);
		m_CloseButtonLabel.text		= StringTable.GetStringTable((StringTable.TableData)0);
		m_DPLabel.text				= m_DPCtrl.GetDPString();
		m_DPRepairTimeLabel.text	= m_DPCtrl.GetRepairTimeString();

		// The repair button is active only when DP is below its maximum.
		SetDPRepairButtonEnabled(!m_DPCtrl.IsDPMax);
	}

	private void SetDPRepairButtonEnabled(bool enable)
	{
		if(enable)
		{
			m_DPRepairButtonLabel.color					= Color.white;
			m_DPRepairButtonSprite.color				= Color.white;
			m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
			m_DPRepairButtonLabel.color					= Color.gray;
			m_DPRepairButtonSprite.color				= Color.gray;
			m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	private void GetDungeonListTask()
	{
		// Copies the table's elements before filtering, so the global list is only read here.
		List<MainTowerTransportElement> all	= new List<MainTowerTransportElement>(GlobalResources.GLOBAL_RESOURCES.mainTowerTransportData.elements);

		m_TransportList.Clear();

		for(int i=0;i<all.Count;i++)
		{
			// A shop number of 0 matches nothing, which leaves the menu without bars.
			if(m_ShopNo != 0 && all[i].shop_no == m_ShopNo)
			{
				m_TransportList.Add(all[i]);
			}
		}
	}

	/// <summary>
	/// Labels are refreshed every frame from the local controller. A server sync happens only while
	/// a repair countdown is running: the interval drops by the frame time and, once it reaches 0,
	/// resets to 15 s and calls UpdateDP. Starting from 0, that means one sync on the first frame
	/// and then about one every 15 s.
	/// </summary>
	public void TimeUpdate()
	{
		m_DPLabel.text = m_DPCtrl.GetDPString();
		m_DPRepairTimeLabel.text = m_DPCtrl.GetRepairTimeString();

		// With no repair time left there is nothing to count down, so no syncs are sent.
		if(m_DPCtrl.RepairTime.TotalMilliseconds <= 0) return;

		m_SyncTimeInterval -= Time.deltaTime;

		if(m_DPCtrl.RepairTime.TotalMilliseconds <= 0 || m_SyncTimeInterval <= 0) 
		{
			m_SyncTimeInterval = SYNC_TIME;
			StartCoroutine(m_DPCtrl.UpdateDP());
		}
	}

	/// <summary>
	/// Makes one bar per filtered transport entry under the grid. Each bar gets a
	/// UIDragPanelContents so that dragging it scrolls m_DraggablePanel, and its click action feeds
	/// SelectMapTask.
	/// </summary>
	private void CreateBar()
	{
		foreach(GuildDedicatedMapMenuBar oldBar in m_BarList)
		{
			DestroyImmediate(oldBar.gameObject);
		}
		m_BarList.Clear();

		foreach(MainTowerTransportElement nowElement in m_TransportList)
		{
			GameObject createItem = CommonApiBase.CreatePreUI(m_BarPrefab , m_BarGrid.transform);
			
			if(createItem != null)
			{
				GuildDedicatedMapMenuBar bar = createItem.GetComponent<GuildDedicatedMapMenuBar>();
				
				if(bar != null)
				{
					UIDragPanelContents content = createItem.AddComponent<UIDragPanelContents>();
					content.draggablePanel = m_DraggablePanel;
					
					bar.SetClickAction
					(
						(GameObject selectBarObject) => 
						{
							GuildDedicatedMapMenuBar	select	= selectBarObject.GetComponent<GuildDedicatedMapMenuBar>();

							// The values are read back from the clicked bar's component, not from
							// the loop variable.
							SelectMapTask(select.FieldNo , select.DungeonName , select.CostDP , select.TransID);
						}
					);
					
					bar.DungeonName	= nowElement.name;
					bar.FieldNo		= nowElement.mapId;
					bar.CostDP		= nowElement.cost_dp;
					bar.TransID		= nowElement.transportId;

					m_BarList.Add(bar);
				}
			}
		}
		// Repositioning lays out the new children; then the focus list is rebuilt so it includes
		// the new bars.
		m_BarGrid.Reposition();

		// フォーカス更新
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	private void CloseTask()
	{
		// The static reference is cleared before the object is destroyed, so it never points at a
		// destroyed menu.
		m_instance = null;
		
		DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// Sends the transport request for transID. Every result except StatusCode_UnLimitedEntry shows
	/// a message window whose OK closes the menu; for that status this callback does nothing.
	/// </summary>
	private void ChangeMapTask(int fieldNo , int transID)
	{
		CommonApi.MainTowerTransportStart
		(
			(ServerApiResult transportResult) =>
			{
				if(ServerApiResult.StatusCode_UnLimitedEntry != transportResult)
				{
					OkWindowExec.Create
					(  
						(bool res)=>
						{
							CloseTask();
						}, 
						StringTable.GetStringTable((StringTable.TableData)2214), 
						StringTable.GetStringTable((StringTable.TableData)2210)
					);
				}
			}, 
			transID, 
			this
		);
	}

	#region InputFocus用
	/// <summary>
	/// The cancel key does not close the menu here: it only moves focus to the close button.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray()
															, UIFocusableComponent.OperationMode.CURSOR_KEY
															, gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// フォーカスさせるObjectのリストを返す
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		// Focus order: repair button, close button, then the bars in creation order.
		var list = new List<GameObject>();
		list.Add(m_DPRepairButtonObj);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);

		foreach (var menuBar in m_BarList)
		{
			list.Add(menuBar.gameObject);
		}
		return list;
	}
	#endregion
}
