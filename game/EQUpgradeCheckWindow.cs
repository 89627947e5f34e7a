/*
 * Confirms an equipment upgrade: Init fills the cost, experience and owned-money labels and lists
 * the materials held by the manager's item select window, and Start fills the fixed captions.
 * Pressing Yes runs ClickOK, which collects each material's unique number and count into two
 * index-aligned lists. If any material is high-rank equipment it asks for confirmation, then asks
 * the inventory which materials count as valuable and asks again if any do. Only then does
 * BuildupItem2Start send the request and show success effects or an error, with the back key
 * blocked while it runs. No and the back key return to the screen the upgrade came from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EQUpgradeCheckWindow : UiPanelControl
{
	/// <summary>
	/// Flat copy of an equipment item's stats and slots; only the id, number, slot, arousal and
	/// additional-status fields reach ToFullItem.
	/// </summary>
	public struct EQItemInfo
	{
		public string name;
		public int itemNo;
		public long itemUID;
		public int minATK;
		public int maxATK;
		public int minMATK;
		public int maxMATK;
		public int DEF;
		public int MDEF;
		public int upgCnt;
		public int exp;
		public int slotCap;
		public int slotCnt;
		public int[] slotItemNo;
		public int attr;
		public byte? arousal_count;
		public InventoryListResponsePacket.AdditionalStatus_New[] additional_status_array;
		public byte raceType;
		public string elementIconPath;

		/// <summary>
		/// Builds a single, unlocked item at build level 1 with no experience or element; name,
		/// attack, defence, upgrade count, exp, attr and race are not carried over.
		/// </summary>
		public FullItemInfo ToFullItem()
		{
			return new FullItemInfo
			{
				item_uid = itemUID,
				item_no = itemNo,
				item_amount = 1,
				build_lv = 1,
				build_exp = 0,
				locked = false,
				uneven_reduce = 0,
				released_character_no = 0,
				slot_amount = slotCnt,
				slot_capcity = slotCap,
				extend_item_noS = slotItemNo,
				element_item_no = 0,
				arousal_count = arousal_count,
				additional_status_array = additional_status_array
			};
		}
	}

	/// <summary> 星6武器のものを表示対象とする </summary>
	private const int DISP_NOTICE_ITEM_RANK = 6;

	/// <summary> 値ありアイコン </summary>
	private const string FILL_SLOT_ICON = "Jewel_yellow";

	/// <summary> 値なしアイコン </summary>
	private const string EMPTY_SLOT_ICON = "Jewel_space";

	/// <summary> 強化価格 </summary>
	[SerializeField]
	private UILabel m_CostLabel;

	/// <summary> 強化アイテム一覧 </summary>
	[SerializeField]
	private UILabel m_UpgItemLabel;

	/// <summary> タイトル文言 </summary>
	[SerializeField]
	private UILabel m_TitleLabel;

	/// <summary> 対象の武器文言 </summary>
	[SerializeField]
	private UILabel m_UpgEquipLabel;

	/// <summary> 強化アイテムの文言 </summary>
	[SerializeField]
	private UILabel m_UpgItemNameLabel;

	/// <summary> 強化価格の文言 </summary>
	[SerializeField]
	private UILabel m_UpgCostNameLabel;

	/// <summary> 付与経験値の文言 </summary>
	[SerializeField]
	private UILabel m_upgradeExpNameLabel;

	/// <summary> 付与経験値 </summary>
	[SerializeField]
	private UILabel m_upgradeExpLabel;

	/// <summary> メッセージ本文 </summary>
	[SerializeField]
	private UILabel m_MsgLabel;

	/// <summary> OKボタンの文言 </summary>
	[SerializeField]
	private UILabel m_OKButtonLabel;

	/// <summary> キャンセルボタンの文言 </summary>
	[SerializeField]
	private UILabel m_CancelButtonLabel;

	/// <summary> 警告文言 </summary>
	[SerializeField]
	private UILabel m_WarningLabel;

	/// <summary> 所持金 </summary>
	[SerializeField]
	private UILabel m_MyMoneyLabel;

	/// <summary> 所持金文言 </summary>
	[SerializeField]
	private UILabel m_MyMoneyNameLabel;

	/// <summary> スクロールバー </summary>
	[SerializeField]
	private UIScrollBar m_scrollBar;

	/// <summary> ドラッグパネル </summary>
	[SerializeField]
	private UIDragPanelContents m_DragPanelObj;

	/// <summary> 共通化ステータス表示バー </summary>
	[SerializeField]
	private EQUpgradeDispItemBar m_DispBar;

	/// <summary> バックキー動作制限フラグ </summary>
	private bool m_isBackKey;

	private enum CheckUpgradeResult
	{
		OK = 1,
		NO_MONEY,
		NO_COUNT
	}
	protected ItemBarCommonParts CommonParts;
	/// <summary>
	/// NGUI colour tags put in front of label text; owned money turns red when it can't cover the
	/// price.
	/// </summary>
	private readonly string RED_COLOR = "[FF0000]";
	private readonly string WHITE_COLOR = "[FFFFFF]";

	protected override void Awake()
	{
		base.Awake();
		// The back key starts enabled; BuildupItem2Start clears the flag while the server request
		// is pending.
		m_isBackKey = true;

		SetFocus();
	}
	private void SetText()
	{
		var mane = EQUpgradeWindowManager.inst;
		m_TitleLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_TITLE);
		m_UpgItemNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPG_ITEM);
		m_OKButtonLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPGRADE);
		m_CancelButtonLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_CANCEL);
		m_MsgLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_MSG);
		m_UpgCostNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPG_COST);
		m_UpgEquipLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.CONF_UPG_EQ);
		m_MyMoneyNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_HAVE_MONEY);
		m_upgradeExpNameLabel.text = mane.GetText(EQUpgradeWindowManager.TEXT_KEY.MAT_EXP_NAME);

		// Unlike the other captions, the warning text comes from the shared string table, not from
		// the manager.
		m_WarningLabel.text = StringTable.GetStringTable(StringTable.ItemUpgrade.SE201_WARNING);
	}
	private void Start()
	{
		SetText();
	}

	/// <summary> 初期化処理 </summary>
	public void Init(int price, int exp)
	{
		var mane = EQUpgradeWindowManager.inst;
		SetDispBar(exp);

		m_upgradeExpLabel.text = CommonUtil.GetTextOfMoneyAmount(exp) + "pt";
		m_CostLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount(price) + " G";

		// Owned money is white when it covers the price and red otherwise: a price of 1200 with
		// 1000 owned gives red, and equal amounts give white. The OK button stays usable either
		// way, and the server answers ERR_MONEY_NOT_ENOUGH.
		if (price <= mane.HaveMoney)
		{
			m_MyMoneyLabel.text = WHITE_COLOR + CommonUtil.GetTextOfMoneyAmount(mane.HaveMoney) + " G";
		}
		else
		{
			m_MyMoneyLabel.text = RED_COLOR + CommonUtil.GetTextOfMoneyAmount(mane.HaveMoney) + " G";
		}

		// The material list is rebuilt from the select window on each call, so Init must run after
		// the materials are final.
		SetUpgItem();
	}

	/// <summary> ステータスディスプレイの初期化 </summary>
	private void SetDispBar(int upGradeExp)
	{
		var mane = EQUpgradeWindowManager.inst;
		mane.SetUpgradeItemInfoDispBar(m_DispBar, upGradeExp);
	}

	/// <summary> 使用素材一覧の設定 </summary>
	private void SetUpgItem()
	{
		var mane = EQUpgradeWindowManager.inst;
		// Cleared first so a second Init does not append the list twice; each material then adds
		// one line, such as "name x3".
		m_UpgItemLabel.text = string.Empty;

		foreach (var item in mane.ItemSelectWindow.MaterialList)
		{
			var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			m_UpgItemLabel.text += string.Format("{0} x{1}\n", ele.jpName, item.itemCount);
		}

		// Scroll back to the top so a long list opens at its first entry.
		m_scrollBar.scrollValue = 0;
	}

	///////////////////////////////////////////////////////////////////////////
	// ボタンイベント設定
	///////////////////////////////////////////////////////////////////////////

	/// <summary> ボタンイベント </summary>
	/// <param name="component">GameObject</param>
	public override void OnChildClick(GameObject component)
	{
		// Clicks are matched by the child's GameObject name, so the buttons must be named
		// YesButton and NoButton; other names are ignored.
		switch (component.name)
		{
			case "YesButton":
				// Runs as a coroutine because ClickOK waits on confirmation dialogs and on the
				// inventory lookup.
				StartCoroutine(ClickOK());
				break;

			case "NoButton":
				BackWindow();
				break;

			default:
				break;
		}
	}


	/// <summary>
	/// バックキー処理
	/// </summary>
	public override void OnBackKey()
	{
		// Ignored while an upgrade request is pending, so the window can't be left mid-request.
		if (m_isBackKey)
		{
			BackWindow();
		}
	}

	/// <summary>
	/// 確認画面に戻る
	/// </summary>
	private void BackWindow()
	{
		var mane = EQUpgradeWindowManager.inst;
		// Returns to the screen the confirmation came from: the item select window for a single
		// upgrade, the upgrade select window in bulk mode.
		if (mane.isBulkUpgrade == false)
		{
			EQUpgradeWindowManager.inst.ChangeItemSelectWindow(false);
		}
		else
		{
			EQUpgradeWindowManager.inst.ChangeUpgradeSelectWindow(true, true);
		}
	}

	/// <summary>
	/// 確認OK時処理
	/// </summary>
	private IEnumerator ClickOK()
	{
		var mane = EQUpgradeWindowManager.inst;
		var settingItemID = new List<long>();
		var settingItemCnt = new List<int>();
		//レア素材かどうかの確認
		var isMaterialInRareItem = false;
		// One Bag is reused for every material; only its unique number and count go into the
		// lists.
		InventoryListResponsePacket.Bag matItem = new InventoryListResponsePacket.Bag();
		foreach (var item in mane.ItemSelectWindow.MaterialList)
		{
			matItem.itemUniqueNo = item.itemUniqueNo;
			matItem.itemNo = item.itemNo;
			matItem.itemCount = item.itemCount;

			if (!isMaterialInRareItem)
			{
				var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(matItem.itemNo);
				if (ele != null)
				{
					// For example, equipment at itemLv 6 sets the flag, while a rank 6
					// non-equipment material or a rank 5 weapon does not; an unknown item number
					// leaves it false.
					isMaterialInRareItem = ele.isEquipItem && ele.itemLv >= DISP_NOTICE_ITEM_RANK;
				}
			}

			// The two lists stay index-aligned: count i belongs to id i, and both are sent to the
			// server in this order.
			settingItemID.Add(matItem.itemUniqueNo);
			settingItemCnt.Add(matItem.itemCount);
		}
		if (isMaterialInRareItem)
		{
			bool? isOK = null;
			YesNoExec.Create(res => isOK = res,
				StringTable.GetStringTable(StringTable.ItemUpgrade.RARE_CONFIRM_TITLE),
				StringTable.GetStringTable(StringTable.ItemUpgrade.RARE_CONFIRM_HEAD));

			// Polls once per frame until the dialog callback sets a value; declining ends the
			// coroutine without contacting the server.
			while (isOK == null)
			{
				yield return null;
			}
			if (!isOK.Value)
			{
				yield break;
			}
		}

        //インベントリを参照して何かしら貴重であるかを確認する
		var items = new FullItemInfo[0];
        CommonUtilBase.CreateConnectDialog();
        yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(settingItemID.ToArray(), InventoryType.MY_BAG, result=>
        {
            // Amounts are copied back from the selected counts by index, which requires the
            // results to come back in the same order as the ids passed in. The finder then judges
            // each item with the amount actually being consumed.
            for (int i = result.Length - 1; i >= 0; i--)
            {
                result[i].item_amount = settingItemCnt[i];
            }
            var director = new ItemFinderDirector();
            var builder = new ValuableItemFinderBuilder();
            ItemFinder finder = director.Create(builder);
            items = finder.FindItems(result);
        });
        // The connect dialog is removed before any prompt appears; BuildupItem2Start opens its
        // own.
        CommonUtilBase.DeleteConnectDialog();
		if (items.Length > 0)
		{
            CommonUtil.CreateValuableItemConfirmationWindow((result)=> {
                // Only an explicit YES continues; any other result goes back to the screen the
                // upgrade came from.
                if (result == ValuableItemConfirmationResult.YES)
                {
                    StartCoroutine(BuildupItem2Start(settingItemID, settingItemCnt));
                }
                else
                {
                    BackWindow();
                }
            },
            StringTable.GetStringTable(StringTable.ItemFinder.POPUP_TITLE),
            StringTable.GetStringTable(StringTable.ItemFinder.POPUP_TEXT_0),
            StringTable.GetStringTable(StringTable.ItemFinder.POPUP_TEXT_1),
            StringTable.GetStringTable(StringTable.ItemUpgrade.VALUABLE_CONFIRM_MSG),
            items, this.gameObject);
        }
        else
        {
            StartCoroutine(BuildupItem2Start(settingItemID, settingItemCnt));
        }
	}

	/// <summary>
	/// アイテム強化開始
	/// </summary>
	private IEnumerator BuildupItem2Start(List<long> settingItemID, List<int> settingItemCnt)
	{
		var mane = EQUpgradeWindowManager.inst;
		// Starts as COMMON_SUCCESS, which matches neither handled code, so if the callback never
		// sets it the generic failure message is shown.
		var ret = ServerApiResult.COMMON_SUCCESS;
		CommonUtilBase.CreateConnectDialog(); 
        // Blocks OnBackKey until the request and any error dialog are finished; it is re-enabled
        // at the end of this coroutine.
        m_isBackKey = false;
		var successCode = ItemBuildup2Respons.SUCCESS_CODE.NONE;
        yield return CommonApi.BuildupItem2Start((apiResult, buildupValue, code) =>
		{
			ret = apiResult;
			successCode = code;

		}, mane.upgradeTargetItem.itemUniqueNo, settingItemID.ToArray(), settingItemCnt.ToArray());

		// SUCCESS_CONSUME_ITEM is the only success result here; every other code leads to an error
		// dialog.
		if (ret == ServerApiResult.SUCCESS_CONSUME_ITEM)
		{
            //クエストチェック
            var matItem = new InventoryListResponsePacket.Bag();
			foreach (var item in mane.ItemSelectWindow.MaterialList)
			{
				matItem.itemUniqueNo = item.itemUniqueNo;
				var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
				// Materials of itemKind 1 have their shortcut entries refreshed one after another
				// before the result is shown.
				if (ele.itemKind == 1)
				{
					yield return ShortCutManager.m_inst.ItemShortCutUpdate(item.itemUniqueNo);
				}
			}
			// Quest progress is updated in a separate coroutine that is not waited for.
			CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(mane.m_EquipPacket, null));

			CommonUtilBase.DeleteConnectDialog();

            // GREAT_SUCCESS passes true to the success window and plays the excellent effect;
            // NORMAL passes false; NONE shows no result window or effect.
            switch (successCode)
            {
                case ItemBuildup2Respons.SUCCESS_CODE.GREAT_SUCCESS:
                    mane.ChangeUpgradeSuccessWindow(true);
                    EffectManager.inst.StartExcellentSuccessEffect();
                    UISoundManager.PlaySound(UISoundManager.SoundType.BuildUp);
                    break;
                case ItemBuildup2Respons.SUCCESS_CODE.NORMAL:
                    mane.ChangeUpgradeSuccessWindow(false);
                    EffectManager.inst.StartSuccessEffect();
                    UISoundManager.PlaySound(UISoundManager.SoundType.BuildUp);
                    break;
                case ItemBuildup2Respons.SUCCESS_CODE.NONE:
                    break;
            }
		}
		else if (ret == ServerApiResult.ERR_MONEY_NOT_ENOUGH)
		{
            CommonUtilBase.DeleteConnectDialog();
            // Waits until the player closes the dialog, so the back key stays blocked until then.
            yield return CreateOKWindow(mane.GetText(EQUpgradeWindowManager.TEXT_KEY.FAIL_MONEY_LOW));
		}
		else
		{
            CommonUtilBase.DeleteConnectDialog();
            yield return CreateOKWindow(mane.GetText(EQUpgradeWindowManager.TEXT_KEY.FAIL_MSG));
		}
		m_isBackKey = true;

		yield break;
	}


	/// <summary> 失敗時にOKWindowを表示して失敗を通知する </summary>
	/// <param name="message">失敗メッセージ</param>
	private IEnumerator CreateOKWindow(string message)
	{
		// The dialog is built from a shared prefab and given a fresh OKWindow component. It counts
		// as closed once its GameObject is deactivated, and is then destroyed at once.
		var okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");

		var okw = okWindow.AddComponent<OKWindow>();
		var mane = EQUpgradeWindowManager.inst;
		okw.SetText(mane.GetText(EQUpgradeWindowManager.TEXT_KEY.FAIL_TITLE), message);

		okw.SetModal();

		while (okWindow.activeSelf)
		{
			yield return null;
		}
		Object.DestroyImmediate(okWindow);
		yield break;
	}


	///////////////////////////////////////////////////////////////////////////
	// フォーカス設定
	///////////////////////////////////////////////////////////////////////////

	/// <summary> フォーカス設定 </summary>
	private void SetFocus()
	{
		// Each button is reached through its label's parent, so each label must sit directly under
		// its button object.
		List<GameObject> focusObjList = new List<GameObject>
		{
			m_DragPanelObj.gameObject,
			m_OKButtonLabel.transform.parent.gameObject,
			m_CancelButtonLabel.transform.parent.gameObject
		};

		UIFocusableComponent.CreateAndSetFocus(focusObjList.ToArray(), UIFocusableComponent.OperationMode.FIRST_OBJECT_ACTIVE, this.gameObject);
	}
}
