/*
 * Claims a user raid reward from the server, then shows the rank and the rewards or explains why
 * the claim failed. Create instantiates the window and stores the result callback and raid uid.
 * Awake fills the fixed labels, the help book button and focus. Start runs InitInfo, which hides
 * the window behind a connect dialog, calls the reward API, refreshes item shortcuts, and then
 * shows either the reward list or an OK dialog for the error. Every close path ends in
 * WindowClose, which passes the API result to the caller's callback and destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserRaidRewardWindow : UiPanelControl
{	
    [SerializeField] private UILabel m_titleLabel;
    [SerializeField] private UILabel m_rankInfoLabel;
    [SerializeField] private UILabel m_rankLabel;
    [SerializeField] private UILabel m_okButtonLabel;
    [SerializeField] private UILabel m_rewardLabel;
	[SerializeField] private UIDraggablePanel m_rewardPanel;
    [SerializeField] private GameObject m_helpBookButton;

	/// <summary>
	/// Called exactly once, from WindowClose, with the API result. It is invoked without a null
	/// check.
	/// </summary>
	private System.Action<ServerApiResult> m_Result = null;
	private int m_raid_uid = 0;
	/// <summary>
	/// True while an error dialog is open, so the back key cannot close the window underneath it.
	/// That dialog's callback closes the window instead.
	/// </summary>
	private bool m_backEventSkip = false;
	private HelpBookElement m_helpBookElement = null;
	/// <summary>
	/// Starts as FAILED, so a close before the server answers reports failure.
	/// </summary>
	private ServerApiResult m_comm_result = ServerApiResult.FAILED;


    /// <summary>
    /// The server sends the rank as an int. Any value other than 1 to 3, including 0, is shown as
    /// C.
    /// </summary>
    private enum UserRaidRewardRank
    {
        RAID_RANK_UNKNOWN = 0,
        RAID_RANK_S = 1,
        RAID_RANK_A = 2,
        RAID_RANK_B = 3,
        RAID_RANK_C = 4
    };

    public static UserRaidRewardWindow Create(System.Action<ServerApiResult> in_result, int raid_uid)
	{
		UserRaidRewardWindow comp = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/UserRaid/UserRaidRewardWindow").GetComponent<UserRaidRewardWindow>();
		comp.m_Result = in_result;
		// Start reads these fields, and Start runs after Create returns, so the raid uid is set
		// before the API call.
		comp.m_raid_uid = raid_uid;
		return comp;
	}

	protected override void Awake()
	{
		base.Awake();
        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.XME_RAID_REWARD_TITLE);
        m_rankInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.XME_RAID_REWARD_RANK_INFO);
        m_rankLabel.text = string.Empty;
        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_OK_FORCE);

        SetHelpBookElement();
		SetFocus();
	}

    private void SetHelpBookElement()
    {
        var contentInvite = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.USER_RAID_REWARD_WINDOW);
        // The help button stays visible only when the window has a content entry, the entry is
        // enabled, and its help book is found.
        if (contentInvite.HasValue)
        {
            if (contentInvite.Value.isEnable)
            {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInvite.Value.help_book_id);
            }
        }
        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

	
	void Start()
	{
		StartCoroutine(InitInfo());
	}

   private IEnumerator InitInfo()
	{
	    // All children stay hidden during the request and are shown again only on success.
	    CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		CommonUtilBase.CreateConnectDialog();
		m_comm_result = ServerApiResult.FAILED; 
		UserRaidRewardInfo _reward_info = new UserRaidRewardInfo();
		yield return CommonApi.UserRaidRewardStart((UserRaidRewardResponsePacket response) =>
		{
			m_comm_result = response.result; 
            // If the callback never runs, _reward_info keeps the empty instance created above.
            _reward_info = response.reward_info;
		}, m_raid_uid);

		if (m_comm_result == ServerApiResult.SUCCESS)
		{
			List<long> _uniqueList = new List<long>();
			foreach (UserRaidItemInfo userRaidReward in _reward_info.item_infoS)
			{
				// Only items with a positive unique id are sent for the shortcut refresh, which is
				// awaited before the window is shown.
				if (userRaidReward.unique_id > 0)
				{
					_uniqueList.Add(userRaidReward.unique_id);
				}
			}
			if (_uniqueList.Count > 0)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(_uniqueList.ToArray());
			}
		}
        m_rankLabel.text = ConvertRewardRankString(_reward_info.reward_rank);
		CommonUtilBase.DeleteConnectDialog();
		if (m_comm_result == ServerApiResult.SUCCESS)
		{
			for (int k = 0; k < _reward_info.item_infoS.Length; k++)
			{
				// Each rewarded item id and count is passed to quest progress.
				SceneManager.questProgressManager.SetTargetItemInfo(_reward_info.item_infoS[k].id, _reward_info.item_infoS[k].num);
			}
			m_backEventSkip = false;
			m_rewardLabel.text = ConvertRewardString(_reward_info);
			// Reactivating every child recursively also shows the help book button again, so it is
			// hidden once more when there is no book.
			CommonUtilBase.SetChildActiveRecursively(gameObject, true);

            if (m_helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }

			m_rewardPanel.ResetPosition();
		}
		else
		{
			string content = StringTable.GetStringTable(StringTable.TableData.XME_RAID_REWARD_TITLE);
			string message = string.Empty;
			bool bIssueWarningMsg = false;
			switch (m_comm_result)
			{
				// Item-lack and add-failure errors list the reward items and use the scrollable
				// dialog. Every other error uses a plain OK dialog.
				case ServerApiResult.USER_RAID_REWARD_ITEM_LACK:
				case ServerApiResult.USER_RAID_REWARD_ITEM_ADD_FAILED:
				{
					bIssueWarningMsg = true;
					string itemname = string.Empty;
					for (int i = 0; i < _reward_info.item_infoS.Length; i++)
					{
						// GetItemName gives an empty string for id 0 or unknown items, and a
						// newline follows each entry whose id is non-zero.
						itemname += this.GetItemName(_reward_info.item_infoS[i]) + (((i < _reward_info.item_infoS.Length) && (_reward_info.item_infoS[i].id != 0)) ? "\n" : string.Empty);
					}
					message = StringTable.GetStringTable(StringTable.TableData.XME_RAID_REWARD_MSG_03) + itemname;
					break;
				}
				case ServerApiResult.USER_RAID_OVER_WEIGHT_ERROR:
				{
					// Appends the total weight of the reward items from CalcRewardItemWeight after
					// the weight warning.
					message = StringTable.GetStringTable(StringTable.TableData.XME_RAID_REWARD_MSG_04) + "\n\n" + StringTable.GetStringTable(StringTable.TableData.XME_COMMON_SYSTEM_WEIGHT_BAD) + this.CalcRewardItemWeight(_reward_info.item_infoS);
					break;
				}
				case ServerApiResult.USER_RAID_NOT_ALREADY_CHAR:
				{
					message = StringTable.GetStringTable((StringTable.TableData)4338);
					break;
				}
				case ServerApiResult.USER_RAID_REWARD_ALREADY_RECEIVE:
				{
					message = StringTable.GetStringTable((StringTable.TableData)4339);
					break;
				}
				default:
				{
					message = StringTable.SystemUI1;
					break;
				}
			}
			// Set before any error dialog opens, so the back key cannot close the window while the
			// dialog is up.
			m_backEventSkip = true;
			if (bIssueWarningMsg)
			{
				OkWindowExec.CreateLabelScrollMenu(delegate(bool _ret)
				{
					WindowClose();
				}, content, message);
			}
			else
			{
				OkWindowExec.Create(delegate(bool _ret)
				{
					WindowClose();
				}, content, message);
			}
		}
		yield break;
	}

	private short CalcRewardItemWeight(UserRaidItemInfo[] itemInfos)
	{
		// Sums the item-table weight of entries with id above 0, so weights 3 and 5 give 8.
		// Entries with id 0 or below are skipped.
		short weight = 0;
		for (int i = 0; i < itemInfos.Length; i++)
		{
			if (itemInfos[i].id > 0)
			{
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfos[i].id);
				if (itemElement != null)
				{
					weight += itemElement.weight;
				}
			}
		}
		return weight;
	}

	private string GetItemName(UserRaidItemInfo item)
	{
		if (item.id == 0)
		{
			return string.Empty;
		}
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.id);
		if (itemElement == null || string.IsNullOrEmpty(itemElement.jpName))
		{
			return string.Empty;
		}
		// Returns the item name followed by × and the count.
		return itemElement.jpName + "×" + item.num;
	}

	private string ConvertRewardString(UserRaidRewardInfo reward_info)
	{
		// Output starts with a newline. EXP, JEXP and G lines appear only for positive amounts.
		// Each item found in the table gets a "name x num" line. Items with send_bag false are
		// also gathered into a second list placed after the MSG_08 text. Example: 100 exp and one
		// such item gives "\n100EXP\nName x2\n\n" + MSG_08 + "\n Name x2".
		string _result = string.Empty;
		_result = "\n";
		if (reward_info.add_exp > 0)
		{
			_result += reward_info.add_exp.ToString() + "EXP" + "\n";
		}
		if (reward_info.add_jexp > 0)
		{
			_result += reward_info.add_jexp.ToString() + "JEXP" + "\n";
		}
		if (reward_info.add_money > 0)
		{
			_result += reward_info.add_money.ToString() + "G" + "\n";
		}
		string _itemName = string.Empty;
		// Lets the first item in the second list skip the leading newline that separates later
		// entries.
		bool isFirstNotSent = true;
		for (int k = 0; k < reward_info.item_infoS.Length; k++)
		{
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(reward_info.item_infoS[k].id);
			if (element != null)
			{
				_result += string.Format("{0}x{1}\n", element.jpName, reward_info.item_infoS[k].num);
				if (!reward_info.item_infoS[k].send_bag)
				{
					_itemName = _itemName + (isFirstNotSent ? string.Empty : "\n") + string.Format(" {0}x{1}", element.jpName, reward_info.item_infoS[k].num);
					isFirstNotSent = false;
				}
			}
		}
		if (_itemName != string.Empty)
		{
			 _result = _result + "\n" + StringTable.GetStringTable(StringTable.TableData.XME_RAID_REWARD_MSG_08) + "\n" + _itemName;
		}
		return _result;
	}

    private string ConvertRewardRankString(int reward_rank)
    {
        switch (reward_rank)
        {
            case (int) UserRaidRewardRank.RAID_RANK_S:
            {
                return "S";
            }
            case (int)UserRaidRewardRank.RAID_RANK_A:
            {
                return "A";
            }
            case (int)UserRaidRewardRank.RAID_RANK_B:
            {
                return "B";
            }
            default: { return "C"; }
        }
    }

	public void WindowOFF()
	{
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
	}

	private void WindowClose()
	{
		// The caller is told the result before the window is destroyed.
		m_Result(m_comm_result);
		GameObject.Destroy(this.gameObject);
	}

	public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			// Buttons are told apart by GameObject name, so these names must match the prefab.
			case "OKButton":
				{
					WindowClose();
					break;
				}
            case "HelpBookButton":
            {
                OnClickHelpBook();
                break;
            }
		}
		yield return null;
	}

	public override void OnBackKey()
	{
		if (m_backEventSkip)
		{
			return;
		}
		WindowClose();
	}

    private void OnClickHelpBook()
    {
        if (m_helpBookElement == null)
        {
            return;
        }
        // The window is hidden while the help book is open and shown again from the help book's
        // callback.
        gameObject.SetActive(false);
        var helpContentExec = HelpContentExec.Create((res) => { gameObject.SetActive(true);}, m_helpBookElement);
    }

    private void SetFocus()
    {
        var buttons = new List<GameObject>();
        // Focus covers the child named RewardPanel and the OK button, which is found as the parent
        // of its label.
        buttons.Add(transform.Find("RewardPanel").gameObject);
        buttons.Add(m_okButtonLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(buttons.ToArray(), UIFocusableComponent.OperationMode.Horizontal, gameObject);
    }
}
