/*
 * Lists the items in a floor's reward box and offers appraising, opening, closing and a help book.
 * Start scans the inventory for the appraisal item named in the constants table. Init then fetches
 * the floor's box, sets the appraise button by whether the box is already appraised, and builds
 * one bar per item. Until the box is appraised, each bar shows a category icon and no name.
 * Appraise and open hide this window and hand control to a child window; its result either brings
 * this window back, reloads it, or ends it with OK to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonRewardWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_JudgeButtonLabel;

	[SerializeField]
	private UILabel m_OpenButtonLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private GameObject m_JudgeButtonObj;

	[SerializeField]
	private UISlicedSprite m_JudgeButtonBack;

	[SerializeField]
	private UIGrid m_RewardBarGrid;

	[SerializeField]
	private UIDraggablePanel m_RewardDraggablePanel;

	[SerializeField]
	private GameObject m_helpBookButton;

	/// <summary>
	/// Bar instances made by CreateRewardBar; DeleteBar destroys and clears them before each
	/// rebuild.
	/// </summary>
	private List<GameObject> m_RewardBarList;

	private GameObject m_RewardBarPrefab;

	/// <summary>
	/// Item number of the appraisal item, read from the constants table in Awake; it stays 0 if
	/// that entry is missing.
	/// </summary>
	private int m_JudgeItemNo;

	/// <summary>
	/// Unique number of the first inventory entry that matches m_JudgeItemNo; it only has meaning
	/// when m_IsJudgeItemPossession is true.
	/// </summary>
	private long m_JudgeItemUID;

	private bool m_IsJudgeItemPossession;

	private int m_ToFloorNo;

	/// <summary>
	/// First box returned for m_ToFloorNo; Init reloads it after an appraisal.
	/// </summary>
	private ChallengeItemListResponse.BoxInfo m_RewardBoxInfo;

	private HelpBookElement m_helpBookElement;

	private Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	private readonly Color32 OFF_BUTTON_COLOR = new Color32((byte)81, (byte)81, (byte)81, (byte)255);

	public static ChallengeDungeonRewardWindow Create(Action<GameConstants.WindowResult> in_result, int in_floor_no)
	{
		ChallengeDungeonRewardWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonRewardWindow").GetComponent<ChallengeDungeonRewardWindow>();
		window.m_Result = in_result;
		window.m_ToFloorNo = in_floor_no;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		m_RewardBarList = new List<GameObject>();
		// The bar prefab is loaded once and reused for every bar.
		m_RewardBarPrefab = (GameObject)Resources.Load("ui/ChallengeDungeon/ChallengeDungeonRewardItemBar");
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REWARD_JUDGE_ITEM_NO);
		if (constElement != null)
		{
			// Only the first value of the constant is used, and int.Parse throws if it is not a
			// number.
			m_JudgeItemNo = int.Parse(constElement.value[0]);
		}
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3752000);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3753000);
		m_JudgeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3754000);
		m_OpenButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3756000);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Common0000);
		SetHelpBookElement();
		SetFocus();
	}

	private void SetHelpBookElement()
	{
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.CHALLENGE_ITEM_WINDOW);
		// The help book is looked up only when this window's content-invite row exists and is
		// enabled. Without that row, or if the lookup finds nothing, the help button is hidden.
		if (contentInviteElement.HasValue && contentInviteElement.Value.isEnable)
		{
			m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	private IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();
		// Checks whether the player holds the appraisal item. The first matching bag entry wins,
		// and its unique number is kept for the appraisal request.
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket inventory)
		{
			foreach (InventoryListResponsePacket.Bag bag in inventory.inBag)
			{
				if (bag.itemNo == m_JudgeItemNo)
				{
					m_IsJudgeItemPossession = true;
					m_JudgeItemUID = bag.itemUniqueNo;
					break;
				}
			}
		});
		// Init runs only after the inventory scan has finished.
		yield return Init();
	}

	private IEnumerator Init()
	{
		CommonUtilBase.CreateConnectDialog();
		// Old bars are removed first, so a reload after appraisal does not stack duplicates.
		DeleteBar();
		yield return CommonApi.ChallengeItemListStart(delegate(ChallengeItemListResponse listResponse)
		{
			// Only the first box in the response is used.
			m_RewardBoxInfo = listResponse.infoS[0];
		}, m_ToFloorNo);
		// An appraised box disables the appraise button and gives it its own label and the dimmed
		// tint. An unappraised box restores the normal label and white.
		if (m_RewardBoxInfo.is_readied)
		{
			m_JudgeButtonObj.GetComponent<Collider>().enabled = false;
			m_JudgeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3755000);
			m_JudgeButtonLabel.color = OFF_BUTTON_COLOR;
			m_JudgeButtonBack.color = OFF_BUTTON_COLOR;
		}
		else
		{
			m_JudgeButtonObj.GetComponent<Collider>().enabled = true;
			m_JudgeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Window3754000);
			m_JudgeButtonLabel.color = Color.white;
			m_JudgeButtonBack.color = Color.white;
		}
		CreateRewardBar(m_RewardBoxInfo.is_readied);
		CommonUtilBase.DeleteConnectDialog();
		yield return null;
	}

	private void CreateRewardBar(bool in_isJudged)
	{
		foreach (CatalogItemInfo catalogItemInfo in m_RewardBoxInfo.itemS)
		{
			// Entries whose item number or amount is zero or negative are skipped, so empty slots
			// get no bar.
			if (catalogItemInfo.item_no <= 0 || catalogItemInfo.item_amount <= 0)
			{
				continue;
			}
			GameObject barObject = CommonApiBase.CreatePreUI(m_RewardBarPrefab, m_RewardBarGrid.transform);
			if (!(barObject != null))
			{
				continue;
			}
			ChallengeDungeonRewardItemBar rewardBar = barObject.GetComponent<ChallengeDungeonRewardItemBar>();
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(catalogItemInfo.item_no);
			string name = "???";
			string spriteName = itemElement.iconPath;
			// The frame is waku_blue for item kinds 6 and 7 and waku for all others, whether or
			// not the box is appraised.
			string texCodeName = "waku";
			if (itemElement.itemKind == (int)CommonItemKind.AVATAR || itemElement.itemKind == (int)CommonItemKind.COORDINATE)
			{
				texCodeName = "waku_blue";
			}
			// An appraised box shows the real icon and "name x amount", for example "Potion x 3".
			// Otherwise the name stays ??? and the icon becomes a category sprite, checked in the
			// order pet, weapon, armor, then any other item.
			if (in_isJudged)
			{
				name = itemElement.jpName + " x " + catalogItemInfo.item_amount;
			}
			else if (itemElement.isPet)
			{
				spriteName = "collect_pet";
			}
			else if (itemElement.isWeapon)
			{
				spriteName = "collect_sword";
			}
			else if (itemElement.isArmor)
			{
				spriteName = "collect_armor";
			}
			else
			{
				spriteName = "collect_item";
			}
			rewardBar.SetData(name, spriteName, texCodeName);
			m_RewardBarList.Add(barObject);
		}
		// The grid is laid out only after every bar exists; then the focus component gets the
		// refreshed focus list.
		m_RewardBarGrid.Reposition();
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void DeleteBar()
	{
		if (m_RewardBarList != null)
		{
			for (int i = 0; i < m_RewardBarList.Count; i++)
			{
				// DestroyImmediate is used rather than Destroy. Destroy waits until the end of the
				// frame, so the grid would still lay out the old bars during the rebuild that
				// follows.
				UnityEngine.Object.DestroyImmediate(m_RewardBarList[i]);
			}
			m_RewardBarList.Clear();
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "JudgeButton":
		{
			base.gameObject.SetActive(false);
			ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_JudgeItemNo);
			// Yes means an appraisal took place, so this window reappears and reloads the box.
			// Cancel only makes it reappear. Any other result ends this window with OK.
			ChallengeDungeonJudgeWindow.Create(delegate(GameConstants.WindowResult res)
			{
				if (res == GameConstants.WindowResult.Yes)
				{
					base.gameObject.SetActive(true);
					StartCoroutine(Init());
				}
				else if (res == GameConstants.WindowResult.Cancel)
				{
					base.gameObject.SetActive(true);
				}
				else
				{
					m_Result(GameConstants.WindowResult.OK);
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}, m_IsJudgeItemPossession, itemEle, m_JudgeItemUID, m_ToFloorNo);
			break;
		}
		case "OpenButton":
			base.gameObject.SetActive(false);
			// Cancel brings this window back; any other result closes it and reports OK.
			ChallengeDungeonRewardOpenWindow.Create(delegate(GameConstants.WindowResult res)
			{
				if (res == GameConstants.WindowResult.Cancel)
				{
					base.gameObject.SetActive(true);
				}
				else
				{
					m_Result(GameConstants.WindowResult.OK);
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}, m_ToFloorNo);
			break;
		case "CloseButton":
			m_Result(GameConstants.WindowResult.OK);
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}
		yield break;
	}

	public override void OnBackKey()
	{
		// Like the close button, the back key ends the window with OK, unless an overlay panel
		// exists.
		if (!OverlayUiPanelControl.isExist)
		{
			m_Result(GameConstants.WindowResult.OK);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnClickHelpBook()
	{
		if (m_helpBookElement != null)
		{
			base.gameObject.SetActive(false);
			// The window stays hidden until the help content closes.
			HelpContentExec.Create(delegate
			{
				base.gameObject.SetActive(true);
			}, m_helpBookElement);
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.MANUAL, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_JudgeButtonObj);
		list.Add(m_OpenButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		// Also focuses the child named InfoWindow, which must exist under this window's transform.
		list.Add(base.transform.Find("InfoWindow").gameObject);
		return list;
	}
}
