/*
 * Shows one challenge-dungeon reward so the player can choose a quantity and either take it or
 * send it to storage, then sends that choice to the server. Create instantiates the prefab and
 * calls Init, which positions the window and fills it through SetInfo. Awake sets up the fixed
 * labels, the icon and the focus order. Up and down taps go through OnClickTask, and held buttons
 * go through OnPressTask, Update and CountPress; all of them change m_NowCount via NumberChange,
 * while typed input is clamped by CountCheck. The accept and warehouse buttons run AcceptTask,
 * whose result popup reports back through m_Result and destroys the window.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonRewardAcceptWindow : UiPanelControl
{
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_AcceptButtonLabel;
	[SerializeField] UILabel m_WarehouseButtonLabel;
	[SerializeField] UILabel m_CancelButtonLabel;
	[SerializeField] UILabel m_NumberTextLabel;
	[SerializeField] UILabel m_ItemNameLabel;
	[SerializeField] UILabel m_ItemDetailLabel;
	[SerializeField] UILabel m_ItemEffectLabel;
	[SerializeField] UIGrid m_RankRoot;
	[SerializeField] UILabel m_SlashLabel;
	[SerializeField] InputCheck m_CountInput;
	[SerializeField] GameObject m_UpButton;
	[SerializeField] GameObject m_DownButton;
	/// <summary>
	/// Seconds since the last repeat step while a button is held; reset to 0 after each step.
	/// </summary>
	float m_CountTime = 0f;
	/// <summary>
	/// Seconds since the hold began; once it reaches COUNT_INTERVAL_CHANGE_TIME, the repeat speeds
	/// up.
	/// </summary>
	float m_SpeadUpTime = 0f;
	private readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
	private readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;
	private readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;
	/// <summary>
	/// Current repeat interval: starts at the normal value on every press and drops to the fast
	/// value after 1.5 s of holding.
	/// </summary>
	float m_IntervalTime = 0f;
	
	/// <summary>
	/// True only while an up or down button is held down; Update checks it every frame.
	/// </summary>
	bool m_PressFlag = false;
	bool m_UpDownFlag = false;
	/// <summary>
	/// Chosen quantity, kept within 1..m_RewardItem.item_amount and mirrored into
	/// m_CountInput.text.
	/// </summary>
	int m_NowCount = 0;

	/// <summary>バーウィンドウ</summary>
	[SerializeField] GameObject m_BarWindow;
	[SerializeField] Transform m_itemIconRoot;
	
	/// <summary>
	/// Set by AcceptTask and cleared only in the result popup's callback, so a second request and
	/// the back key are both ignored until the popup is dismissed.
	/// </summary>
	protected bool isExecuting { get; set; }

	CatalogItemInfo m_RewardItem;

	protected CatalogItemInfo rewardd_item
	{
		get { return m_RewardItem; }
    }

	ItemElement m_Element;

	protected int now_count
	{
		get { return m_NowCount; }
	}

	/// <summary>
	/// Floor number passed unchanged to the server call in AcceptTask.
	/// </summary>
	int m_ToFloorNo;

	System.Action<GameConstants.WindowResult> m_Result;
	protected System.Action<GameConstants.WindowResult> window_result
	{
		get { return m_Result; }
	}
	
	protected ItemBarCommonParts CommonParts;

	ItemIcon itemIcon;

	[SerializeField] GameObject m_acceptButton;
	[SerializeField] GameObject m_warehouseButton;
	[SerializeField] GameObject m_cancelButton;
	
	public static ChallengeDungeonRewardAcceptWindow Create(System.Action<GameConstants.WindowResult> in_result, CatalogItemInfo in_item, int in_floor_no)
	{
		var window = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChallengeDungeon/ChallengeDungeonRewardAcceptWindow").GetComponent<ChallengeDungeonRewardAcceptWindow>();
		window.Init(in_result, in_item, in_floor_no);

		return window;
	}

	protected void Init(System.Action<GameConstants.WindowResult> in_result, CatalogItemInfo in_item, int in_floor_no)
	{
		m_Result = in_result;
		m_ToFloorNo = in_floor_no;
		var pos = transform.localPosition;
		// Keeps y, zeroes z and sets x to half the UI root width minus 265; for a 1280-wide root
		// that is 640 - 265 = 375.
		transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 265, pos.y, 0);

		SetInfo(in_item);
	}

	protected override void Awake () {
		base.Awake();

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DGAA_REWARD_ACCEPT_WINDOW_TITLE);
		m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DGAA_REWARD_ACCEPT_WINDOW_BUTTON_TO_TAKE);
		m_WarehouseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DGAA_REWARD_ACCEPT_WINDOW_BUTTON_TO_BOX);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYS_BUTTON_FIVE_ARCHIVEMENT_CANCEL);
		m_NumberTextLabel.text = StringTable.GetStringTable( StringTable.TableData.SYS_ACCEPTWINDOW_COUNT );

		itemIcon = ItemIcon.Create(m_itemIconRoot);

		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

		SetFocus();
	}

	public void SetInfo(CatalogItemInfo in_item)
	{
		m_RewardItem = in_item;
		// The catalog entry supplies only item_no and item_amount; name, description, icon and pet
		// flag all come from this item data lookup.
		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_RewardItem.item_no);
		m_ItemNameLabel.text = m_Element.jpName;
		m_ItemEffectLabel.text = string.Empty;
		itemIcon.SetItemInfo(m_Element);

		// Amount-1 ItemInfo used only to build the status text below.
		var info = new ItemInfo(0, m_Element.itemNo, 1);

		m_ItemDetailLabel.text = m_Element.jpDescription + "\n";
		// The description always ends in a newline, so non-pet status text follows after a blank
		// line; pets show the description alone.
		if (!m_Element.isPet)
		{
			m_ItemDetailLabel.text += "\n" + ItemBagUIManager.ItemStatusText(m_Element, info, null);
		}

		CommonParts.SetInfoEx(in_item.ToFullItem(), 0);

		// Compares the label's rendered height with the bar window height minus a 10-unit margin;
		// for example, a 250-high label in a 300-high window fits (250 <= 290), so the collider is
		// disabled and the text cannot be scrolled.
		if (m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y <= m_BarWindow.transform.localScale.y - 10)
		{
			//スライダーなし
			m_BarWindow.GetComponent<Collider>().enabled = false;
		}
		else
		{
			//スライダーあり
			m_BarWindow.GetComponent<Collider>().enabled = true;
		}

		// Starts at the maximum, so up is hidden; down shows only if there is room to go lower,
		// e.g. amount 5 gives count 5 with only down visible, and amount 1 hides both.
		m_NowCount = m_RewardItem.item_amount;
		m_CountInput.text = m_NowCount.ToString();
		CommonUtilBase.SetActiveRecursively(m_UpButton, false);
		if (m_NowCount > 1)
		{
			CommonUtilBase.SetActiveRecursively(m_DownButton, true);
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(m_DownButton, false);
		}

		m_CountTime = 0f;
		m_SpeadUpTime = 0f;

		if (m_Element.isPet)
		{
			// ペットの場合|表示変更
			ChangePetDisp();
		}
		else
		{
			// アイテムの場合|表示変更
			ChangeItemDisp();
		}
	}

	/// <summary>
	/// Item layout: take and storage side by side at y -265, with cancel centred below.
	/// </summary>
	private void ChangeItemDisp()
	{
		m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DGAA_REWARD_ACCEPT_WINDOW_BUTTON_TO_TAKE);

		m_acceptButton.transform.localPosition = new Vector3(-140, -265, 0);
		m_warehouseButton.transform.localPosition = new Vector3(140, -265, 0);
		m_cancelButton.transform.localPosition = new Vector3(0, -345, 0);
	}

	/// <summary>
	/// Pets cannot go to storage, so the warehouse button is hidden and take and cancel share the
	/// lower row.
	/// </summary>
	private void ChangePetDisp()
	{
		m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DGAA_PET_GET);

		m_acceptButton.transform.localPosition = new Vector3(-140, -345, 0);
		m_cancelButton.transform.localPosition = new Vector3(140, -345, 0);

		m_warehouseButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// 取得数を変更
	/// </summary>
	/// <param name="in_UpDownFlag"> 増減フラグ<br/> 増:true<br/> 減:false </param>
	public void NumberChange(bool in_UpDownFlag)
	{
		// Each call moves the count by one within 1..item_amount and hides the button for the
		// limit it reaches, re-showing the opposite one; e.g. amount 3, count 2, up gives 3 and
		// hides up.
		if (in_UpDownFlag)
		{

			if (!m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, true);
			}

			if (m_NowCount < m_RewardItem.item_amount)
			{
				m_NowCount++;
				m_CountInput.text = m_NowCount.ToString();
				if (m_NowCount == m_RewardItem.item_amount)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, false);
				}
			}
			else if (m_UpButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, false);
			}
		}
		else
		{
			if (!m_UpButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, true);
			}

			if (m_NowCount > 1)
			{
				m_NowCount--;
				m_CountInput.text = m_NowCount.ToString();
				if (m_NowCount == 1)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, false);
				}
			}
			else if (m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, false);
			}

		}
	}

	/// <summary>
	/// inputのチェック
	/// </summary>
	public void CountCheck()
	{
		// Called when the count is typed in; it clamps the typed value into 1..item_amount and
		// syncs the buttons, e.g. "99" with amount 5 becomes 5 with up hidden and down shown.
		int inputValue;
		if (int.TryParse(m_CountInput.text, out inputValue))
		{
			if ((inputValue < m_RewardItem.item_amount) && (inputValue > 1))
			{
				if (!m_UpButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, true);
				}
				if (!m_DownButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, true);
				}
			}
			else
			{
				// When item_amount is 1, this clamps to 1 and the next block keeps both buttons
				// hidden.
				if (inputValue >= m_RewardItem.item_amount)
				{
					inputValue = m_RewardItem.item_amount;
					if (m_UpButton.activeInHierarchy)
					{
						CommonUtilBase.SetActiveRecursively(m_UpButton, false);
					}
					if (!m_DownButton.activeInHierarchy && inputValue > 1)
					{
						CommonUtilBase.SetActiveRecursively(m_DownButton, true);
					}
				}
				if (inputValue <= 1)
				{
					inputValue = 1;
					if (m_DownButton.activeInHierarchy)
					{
						CommonUtilBase.SetActiveRecursively(m_DownButton, false);
					}
					if (!m_UpButton.activeInHierarchy && inputValue < m_RewardItem.item_amount)
					{
						CommonUtilBase.SetActiveRecursively(m_UpButton, true);
					}
				}
			}
			m_NowCount = inputValue;
			m_CountInput.text = m_NowCount.ToString();
		}
		else
		{
			// Text that does not parse falls back to a count of 1.
			m_NowCount = 1;
			m_CountInput.text = m_NowCount.ToString();
			if (m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, false);
			}
			if (!m_UpButton.activeInHierarchy && m_NowCount < m_RewardItem.item_amount)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, true);
			}
		}
	}
	
	protected virtual IEnumerator AcceptTask(bool to_garage)
	{
		// Each click starts a new coroutine, so this guard stops a second request while one is
		// outstanding.
		if (isExecuting)
		{
			yield break;
		}
		isExecuting = true;
		CommonUtilBase.CreateConnectDialog();

		ServerApiResult result = ServerApiResult.SUCCESS;

		//通信開始
		yield return CommonApi.ChallengeItemGainStart(
			(gainResult) =>
			{
				result = gainResult;
			}, m_ToFloorNo, to_garage, m_RewardItem, (short)m_NowCount);

		// Every branch shows an OK popup whose callback clears isExecuting, reports False and
		// destroys this window; branches differ only in the message.
		switch (result)
		{
			case ServerApiResult.DATA_MULTIPLE_OPERATION:
			{
				string text = string.Format(StringTable.GetStringTable(StringTable.TableData.DGAA_DATA_ERROR_STRING), m_Element.jpName, m_NowCount);
				if (m_Element.isPet)
				{
					text = string.Format(StringTable.GetStringTable(StringTable.TableData.DGAA_DATA_ERROR_STRING_PET), m_Element.jpName);
				}
				// Records the item number and chosen count on the quest progress manager before
				// the popup is shown.
				SceneManager.questProgressManager.SetTargetItemInfo(m_Element.itemNo, m_NowCount);
				OkWindowExec.Create(
					(res) =>
					{
						isExecuting = false;

						m_Result.Invoke(GameConstants.WindowResult.False);
						Destroy(gameObject);
					}, StringTable.GetStringTable(StringTable.TableData.DGAA_DATA_ERROR), text);
				break;
			}
			case ServerApiResult.CHALLENGE_DUNGEON_ITEM_HISTORY_NOT_FOUND:
			case ServerApiResult.CHALLENGE_DUNGEON_ALREADY_TAKEN_ITEM:
			{
				string nextTaskString = to_garage ? StringTable.GetStringTable(StringTable.TableData.DGAA_TAKE_MESSAGE) : StringTable.GetStringTable(StringTable.TableData.CHDG_REWARD_RESULT_PUT_BOX);
				OkWindowExec.Create(
					(res) =>
					{
						isExecuting = false;

						m_Result.Invoke(GameConstants.WindowResult.False);
						Destroy(gameObject);
					}, StringTable.GetStringTable(StringTable.TableData.DGAA_DATA_ERROR), nextTaskString);
				break;
			}
			case ServerApiResult.WAREHOUSE_FULL:
			case ServerApiResult.CHALLENGE_DUNGEON_WAREHOUSE_FULL:
			{
				string nextTaskString = to_garage ? StringTable.GetStringTable(StringTable.TableData.DGAA_TAKE_MESSAGE) : StringTable.GetStringTable(StringTable.TableData.CHDG_REWARD_RESULT_BOX_FULL);
				OkWindowExec.Create(
					(res) =>
					{
						isExecuting = false;

						m_Result.Invoke(GameConstants.WindowResult.False);
						Destroy(gameObject);
					}, StringTable.GetStringTable(StringTable.TableData.DGAA_DATA_ERROR), nextTaskString);
				break;
			}
			default:
			{
				OkWindowExec.Create(
					(res) =>
					{
						isExecuting = false;

						m_Result.Invoke(GameConstants.WindowResult.False);
						Destroy(gameObject);
					}, StringTable.GetStringTable(StringTable.TableData.DGAA_DATA_ERROR), StringTable.GetStringTable(StringTable.TableData.ERROR_STRING_CHALLENGE_DUNGEON_GET_REWARD_MISSION));
				break;
			}
		}
		// Runs as soon as the popup is created, so the connect dialog is removed while the popup
		// still waits for the player.
		CommonUtilBase.DeleteConnectDialog();
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}
	
	/// <summary>
	/// Dispatches on the clicked GameObject's name, so prefab objects must keep these exact names.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "AcceptButton":
			{
				yield return AcceptTask(false);
				break;
			}
			case "WarehouseButton":
			{
				yield return AcceptTask(true);
				break;
			}
			case "CancelButton":
			{
				m_Result.Invoke(GameConstants.WindowResult.Cancel);
				Destroy(gameObject);
				break;
			}
			case "UpButton":
			{
				// A click clears any hold in progress and applies exactly one step at the normal
				// interval.
				m_PressFlag = false;
				m_UpDownFlag = true;
				m_CountTime = 0;
				m_SpeadUpTime = 0f;
				m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
				NumberChange(m_UpDownFlag);
				break;
			}
			case "DownButton":
			{
				m_PressFlag = false;
				m_UpDownFlag = false;
				m_CountTime = 0;
				m_SpeadUpTime = 0f;
				m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
				NumberChange(m_UpDownFlag);
				break;
			}
		}
	}

	public override void OnBackKey()
	{
		if (isExecuting)
		{
			return;
		}

		m_Result.Invoke(GameConstants.WindowResult.Cancel);
		Destroy(gameObject);
	}

	void Update()
	{
		if (m_PressFlag)
		{
			CountPress(m_UpDownFlag);
		}
	}
	
	/// <summary>
	/// Press and release drive the hold-to-repeat: press starts counting at the normal interval,
	/// and release stops it by clearing m_PressFlag.
	/// </summary>
	public override void OnChildPress(GameObject component, bool isPressed)
	{
		OnPressTask(component, isPressed);
	}

	void OnPressTask(GameObject component, bool isPressed)
	{
		switch (component.name)
		{
			case "UpButton":
			{
				if (isPressed)
				{
					m_PressFlag = true;
					m_UpDownFlag = true;
					m_CountTime = 0;
					m_SpeadUpTime = 0f;
					m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
				}
				else
				{
					m_PressFlag = false;
				}
				break;
			}
			case "DownButton":
			{
				if (isPressed)
				{
					m_PressFlag = true;
					m_UpDownFlag = false;
					m_CountTime = 0;
					m_SpeadUpTime = 0f;
					m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
				}
				else
				{
					m_PressFlag = false;
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Called every frame while held; it steps the count whenever m_CountTime reaches the interval.
	/// Holding for 2 s gives about 6 steps at 0.25 s over the first 1.5 s, then about 10 more at
	/// 0.05 s.
	/// </summary>
	void CountPress(bool in_UpDownFlag)
	{
		m_CountTime += Time.deltaTime;
		m_SpeadUpTime += Time.deltaTime;
		if (m_CountTime >= m_IntervalTime)
		{
			NumberChange(in_UpDownFlag);
			m_CountTime = 0;
		}
		if (m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME)
		{
			m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
		}
	}
	#region Focus
	void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Horizontal, gameObject);
	}

	/// <summary>
	/// Focus order for horizontal navigation: info window, up, input, down, then the three buttons,
	/// which are reached through their labels' parents.
	/// </summary>
	List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		list.Add(transform.Find("Disp/InfoWindow").gameObject);
		list.Add(m_UpButton);
		list.Add(m_CountInput.gameObject);
		list.Add(m_DownButton);

		list.Add(m_AcceptButtonLabel.transform.parent.gameObject);
		list.Add(m_WarehouseButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);

		return list;
	}
	#endregion
}
