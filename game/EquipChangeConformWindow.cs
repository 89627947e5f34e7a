/*
 * Confirmation panel for equipping or removing one selected item. Callers set the slot with
 * SetPartsName, the item with SetItem and the action with SetKind, then call Init. Init and
 * SetKind read m_Item, so SetItem must run first. A click on OK runs PushOK, which asks a yes/no
 * question, sends a put-on or take-off packet through NetManager, shows the outcome and returns
 * the controller to the selection screen. Update counts down the boost timer shown above the item
 * description. The flags m_isUpdateTask, isLoading and m_isBackKey keep clicks and the back key
 * out while a task or dialog is running.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipChangeConformWindow : UiPanelControl
{
	public enum ChangeKind
	{
		Equip,
		Remove
	}

	/// <summary>
	/// These values index wordingsDic. SetText fills one entry per member, so a new member needs
	/// both an enum value and an assignment there.
	/// </summary>
	public enum TEXT_KEY
	{
		EQUIP,
		REMOVE,
		OK,
		EQUIP_CHANGE,
		REM_EQ_MSG,
		EQ_MSG,
		EQ_ERR_MSG,
		EQ_ERR_FAIL,
		EQ_ERR_LV,
		EQ_ERR_JOB,
		EQ_ERR_SEX,
		EQ_EXP,
		EQ_MAX_LV,
	}

	// 装備者破棄対象装備情報
	private InventoryListResponsePacket.Bag m_Item;
	// 既存装備(比較装備)品情報No
	private int m_CompareItemNo = 0;
	/// <summary>
	/// The slot being changed. It picks the site number sent in the request and the comparison site
	/// for the description, and it triggers the special handling for weapons and trinkets.
	/// </summary>
	private EquipListResponsePacket.EquipParts currentSelectParts;
	private GameObject m_OKButton;
	[SerializeField]
	private UILabel m_OKButtonLabel;
	private GameObject m_CancelButton;
	/// <summary>
	/// The Cancel button's prefab X, saved in Awake so SetKind can move the button back after
	/// centring it at 0 when OK is hidden.
	/// </summary>
	private float m_CancelButtonPosX = 0f;
	[SerializeField]
	private UILabel m_CancelLabel;
	/// <summary>
	/// While false, OnBackKey does nothing; it is cleared while the first gem notice or an OK task
	/// is running.
	/// </summary>
	private bool m_isBackKey;

	/// <summary>
	/// One lazily created builder is shared by the timer text and the description text, so every
	/// user clears it before and after use.
	/// </summary>
	StringBuilder stringBuilderCache;

	private StringBuilder stringBuilder
	{
		get
		{
			return stringBuilderCache ?? (stringBuilderCache = new StringBuilder());
		}
	}

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;
	private ItemDescription.ItemDescInfo m_ItemDescInfo;
	
	[SerializeField]
	private UILabel m_LvUnLimitLabel;
	[SerializeField]
	private UISprite m_LvUnLimitSprite;
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private DispItemBarBase m_DispBar;

	/// <summary>
	/// Accumulator passed by ref to ItemDescription.AttributeTimeUpdate; it is reset to 0 whenever
	/// a new description arrives.
	/// </summary>
	private float m_attDeltaTime;
	/// <summary>
	/// True when some level-unlimit item covers this item's equip level; it decides what the
	/// unlimit button does.
	/// </summary>
	private bool m_IsFindLvUnlimitItem = false;
	/// <summary>
	/// Click latch set by OnChildClick and cleared by Init and ClickLvUnlimit.
	/// </summary>
	private bool m_isUpdateTask = false;

	/// <summary>
	/// Remaining boost seconds; while above 0 a red timer line is put in front of the description.
	/// </summary>
	float elapsedTime = 0;          // 経過時間(秒)
	public CompactDictionary<int, string> wordingsDic;
	/// <summary>
	/// True while SetItem's description is loading; ClickTask ignores clicks during that time.
	/// </summary>
	private bool isLoading = false;
	private ChangeKind m_ChangeKind;

	private EquipSetPartsController ctrl;
	public EquipSetPartsController Ctrl
	{
		set { ctrl = value; }
	}
	public GameObject DecideButton
	{
		get { return m_OKButton; }
	}
	public GameObject CancelButton
	{
		get { return m_CancelButton; }
	}

	protected override void Awake()
	{
		base.Awake();
		// The buttons are found by child name, and ClickTask matches the same names.
		m_CancelButton = this.gameObject.transform.Find("CancelButton").gameObject;
		m_OKButton = this.gameObject.transform.Find("OKButton").gameObject;
		m_CompareItemNo = 0;
		m_CancelButtonPosX = m_CancelButton.transform.localPosition.x;
		m_isBackKey = true;
		SetText();
	}
	/// <summary>
	/// テキストの設定
	/// </summary>
	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EQUIP_CHANGE_TITLE);		//装備変更
		m_CancelLabel.text = StringTable.GetStringTable(StringTable.TableData.CANCEL);		//キャンセル
		m_LvUnLimitLabel.text = StringTable.GetStringTable(StringTable.TableData.EQUIP_LV_UNLIMIT);	//廃棄品装備による制限解除

		// Every TEXT_KEY index is added first, so the indexer writes below replace existing
		// entries.
		wordingsDic = new CompactDictionary<int, string>();
		int wordingsSize = System.Enum.GetNames(typeof(TEXT_KEY)).Length;
		for (int count = 0; count < wordingsSize; ++count)
		{
			string dummyStr = "aa";
			wordingsDic.Add(count, dummyStr);
		}
		wordingsDic[(int)TEXT_KEY.EQUIP] = StringTable.GetStringTable(StringTable.TableData.EQUIP);	// 装備
		wordingsDic[(int)TEXT_KEY.REMOVE] = StringTable.GetStringTable(StringTable.TableData.REMOVE_EQUIP);	// 解除
		wordingsDic[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.OK);	// OK
		wordingsDic[(int)TEXT_KEY.EQUIP_CHANGE] = StringTable.GetStringTable(StringTable.TableData.EQUIP_CHANGE_TITLE);	// 装備変更
		wordingsDic[(int)TEXT_KEY.REM_EQ_MSG] = StringTable.GetStringTable(StringTable.TableData.REMOVE_EQUIP_SUCCESS);	// 装備を解除しました
		wordingsDic[(int)TEXT_KEY.EQ_MSG] = StringTable.GetStringTable(StringTable.TableData.EQUIP_SUCCESS);	// 装備しました
		wordingsDic[(int)TEXT_KEY.EQ_ERR_MSG] = StringTable.GetStringTable(StringTable.TableData.EQUIP_ERROR);	// 装備できませんでした
		wordingsDic[(int)TEXT_KEY.EQ_ERR_FAIL] = StringTable.GetStringTable(StringTable.TableData.REMOVE_EQUIP_FAILED);	// 解除に失敗しました
		wordingsDic[(int)TEXT_KEY.EQ_ERR_JOB] = StringTable.GetStringTable(StringTable.TableData.EQUIP_ERROR_JOB);
		wordingsDic[(int)TEXT_KEY.EQ_ERR_LV] = StringTable.GetStringTable(StringTable.TableData.EQUIP_ERROR_LV);	// 装備できるレベルに達していません
		wordingsDic[(int)TEXT_KEY.EQ_ERR_SEX] = StringTable.GetStringTable(StringTable.TableData.EQUIP_ERROR_SEX);
		wordingsDic[(int)TEXT_KEY.EQ_EXP] = StringTable.GetStringTable(StringTable.TableData.EQUIP_GET_SKILL_POINT);	// スキルポイントを入手しました
		wordingsDic[(int)TEXT_KEY.EQ_MAX_LV] = StringTable.GetStringTable(StringTable.TableData.EQUIP_GET_SKILL_POINT_MAX);	// スキルポイントを入手しましたが、獲得できるポイントと\n武器経験値が上限に達しています
	}
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		m_IsFindLvUnlimitItem = false;
		// Requires m_Item from SetItem. The loop looks for any unlimit item whose generalValue1 is
		// at least this item's equipLv; for example, equipLv 60 with an item of value 70 sets the
		// flag, while a value of 50 does not. Entries without a cached itemElement are looked up
		// by itemNo.
		ItemElement checkedItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
		foreach (var item in ctrl.Mane.LvUnlimitItemList)
		{
			ItemElement lvUnlimitItemElement = null;
			if (item.itemElement == null)
			{
				lvUnlimitItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
			}
			else
			{
				lvUnlimitItemElement = item.itemElement;
			}
			if (checkedItemElement.equipLv <= lvUnlimitItemElement.generalValue1)
			{
				m_IsFindLvUnlimitItem = true;
				break;
			}
		}

		#region AC用ガチャ
		// The button is greyed out and its collider toggled only where IgnoreACShop is set.
		// Elsewhere it stays active and, when no unlimit item is found, opens the shop from
		// ClickLvUnlimit.
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			// レベル制限解除できるかチェック
			if (m_IsFindLvUnlimitItem)
			{
				// 制限解除品あり（有効）
				// カラー表示
				this.m_LvUnLimitLabel.color = Color.white;
				this.m_LvUnLimitSprite.color = Color.white;
				// ボタン機能ON
				this.m_LvUnLimitLabel.transform.parent.GetComponent<Collider>().enabled = true;
			}
			else
			{
				// 制限解除品なし（無効）
				// グレー表示
				this.m_LvUnLimitLabel.color = Color.gray;
				this.m_LvUnLimitSprite.color = Color.gray;
				// ボタン機能OFF
				this.m_LvUnLimitLabel.transform.parent.GetComponent<Collider>().enabled = false;
			}
		}
		#endregion

		// 装備スキルかつ初回表示であればメッセージ表示
		if (currentSelectParts == EquipListResponsePacket.EquipParts.TRINKET)
		{
			// The notice coroutine runs on this component and blocks the back key until the notice
			// is dismissed.
			StartCoroutine(CheckFirstJem());
		}
		// Clears the click latch so the window accepts clicks again after being re-initialized.
		m_isUpdateTask = false;
	}
	private void InitItemSpecialBuffInfo(long itemUid)
	{
		long itemRemainTime = ctrl.Mane.GetItemSpecialBuffRemainingTime(itemUid);
		if (itemRemainTime > 0)
		{
			// The remaining time was recorded at InitEnableItemSpecialBufftime, so the seconds
			// since then are subtracted; for example, 3600 remaining with 600 seconds passed gives
			// 3000.
			elapsedTime = itemRemainTime - (float)(System.DateTime.Now - ctrl.Mane.InitEnableItemSpecialBufftime).TotalSeconds;
		}
		else
		{
			elapsedTime = 0;
		}
	}
	private void Update()
	{
		// Attribute timers in the description are refreshed only in Remove mode.
		if (m_ChangeKind == ChangeKind.Remove)
		{
			ItemDescription.AttributeTimeUpdate(ref m_ItemDescInfo, ref m_attDeltaTime, m_ItemDescPanel.Desc);
		}
		UpdateElapsedTime();
	}
	private string GetElapsedTimeString()
	{
		if (elapsedTime > 0)
		{
			string out_str = string.Empty;
			// Builds the label and H:M:S between NGUI colour tags, with unpadded fields; for
			// example, 3000 seconds prints 0:50:0.
			var time = System.TimeSpan.FromSeconds(elapsedTime);
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("[FF0000]").Append(StringTable.GetStringTable(StringTable.TableData.ITEM_DESC_ENABLE_ITEM_SPECIAL_BUFF)).Append(time.Hours).Append((":")).Append(time.Minutes).Append((":")).Append(time.Seconds).Append("[FFFFFF]\n");
			out_str = stringBuilder.ToString();
			// Leaving the builder empty lets callers append this result to the same shared
			// builder.
			stringBuilder.Remove(0, stringBuilder.Length);
			return out_str;
		}
		return string.Empty;
	}
	private void UpdateElapsedTime()
	{
		if (elapsedTime > 0)
		{
			// Counts down by frame time. While time remains, the timer line is rebuilt in front of
			// the description every frame. On the frame the time reaches 0, the plain description
			// is restored once, and after that the outer check stops any further writes.
			elapsedTime -= Time.deltaTime;
			if (elapsedTime > 0)
			{
				stringBuilder.Remove(0, stringBuilder.Length);
				// Append's receiver is evaluated before GetElapsedTimeString runs, and that call
				// leaves the shared builder empty, so the timer text lands at the start.
				m_ItemDescPanel.SetDescText(stringBuilder.Append(GetElapsedTimeString()).Append(m_ItemDescInfo.desc).ToString());
				stringBuilder.Remove(0, stringBuilder.Length);
			}
			else
				m_ItemDescPanel.DescText = m_ItemDescInfo.desc;
		}
	}

	private IEnumerator CheckFirstJem()
	{
		m_isBackKey = false;
		int charNo = PlayerController.inst.fieldPlayer.playerNo;
		// The shown flag is stored per character number in PlayerPrefs. The default -1 means the
		// notice has never been shown, so it appears once per character.
		string prefsKey = "NoticeEquipJewel" + charNo;
		int flg = PlayerPrefs.GetInt(prefsKey, -1);

		if (flg == -1)
		{
			OKWindow okw = OKWindow.Create();
			okw.SetModal();
			okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK));
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.NOTICE), StringTable.GetStringTable(StringTable.TableData.EQUIP_JEWEL_NOTICE));
			// Waits until the OK window deactivates itself on dismissal, then destroys it and
			// saves the flag.
			while (okw.gameObject.activeSelf)
			{
				yield return null;
			}

			Object.Destroy(okw.gameObject);

			PlayerPrefs.SetInt(prefsKey, 1);
		}

		m_isBackKey = true;

		yield break;
	}
	/// <summary>
	/// ボタンイベント
	/// </summary>
	/// <param name="component">コンポーネント名</param>
	public override void OnChildClick(GameObject component)
	{
		// Only the first click is handled until the latch is cleared.
		if (m_isUpdateTask)
		{
			return;
		}
		m_isUpdateTask = true;
		ClickTask(component);
	}
	private void ClickTask(GameObject component)
	{
		// A click that arrives while the description is loading is dropped.
		if (isLoading)
		{
			return;
		}
		// 実際の処理
		switch (component.name)
		{
			case "LvUnlimitButton":
				GameSystem.inst.StartCoroutine(ClickLvUnlimit());
				break;
			case "CancelButton":
				PushCancel();
				break;
			case "OKButton":
				// PushOK is started on GameSystem.inst rather than on this panel, so its coroutine
				// does not depend on this panel staying active once DisableWindow runs.
				GameSystem.inst.StartCoroutine(PushOK());
				ctrl.DisableWindow();
				break;
		}
	}
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			PushCancel();
		}
	}
	/// <summary>
	/// 解除ボタン処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator ClickLvUnlimit()
	{
		// With an unlimit item available, this opens EquipLvUnlimitWindow seeded with the bar's
		// text, icon and slot data. On success that window is destroyed and SuccesslvUnlimit
		// refreshes this panel.
		if (m_IsFindLvUnlimitItem)
		{
			EquipLvUnlimitWindow lvUnlimitWindow = EquipLvUnlimitWindow.Create();
			lvUnlimitWindow.Ctrl = ctrl;
			lvUnlimitWindow.OnLvUnlimitSuccess = () =>
			{
				ctrl.StartCoroutine(SuccesslvUnlimit());
				Destroy(lvUnlimitWindow.gameObject);
			};

			EquipLvUnlimitWindow.LvUnlimitInitInfo initInfo = new EquipLvUnlimitWindow.LvUnlimitInitInfo();
			initInfo.nameLabel = m_DispBar.NameLabel.text;
			initInfo.paramLabel = m_DispBar.ParamLabel.text;
			initInfo.itemRank = m_DispBar.CommonParts.ItemRank;
			initInfo.iconPath = m_DispBar.IconSprite.spriteName;
			initInfo.preWindow = this.gameObject;
			initInfo.bag = m_Item;
			initInfo.slotInfo = m_ItemDescInfo.slotInfo.ToArray();
			initInfo.slotCap = m_ItemDescInfo.slotCap;
			initInfo.slotCnt = m_ItemDescInfo.slotCnt;

			ctrl.DisableWindow();
			lvUnlimitWindow.Init(initInfo);
		}
		#region AC用ガチャ
		else
		{
			AvabelSetting.Data asd = AvabelSetting.Instance.GetDataOnPlatform();
			// Without an unlimit item, the shop opens only where IgnoreACShop is false; when the
			// shop closes, CloseACShop rebuilds the equip-change screen and calls Init.
			if (!asd.IgnoreACShop)
			{
				ctrl.DisableWindow();
				PaidShop.PaidShopManager.Create(delegate (GameConstants.WindowResult res)
				{
					UIManager.MainUIVisible = false;

					ctrl.StartCoroutine(CloseACShop());
				}, PaidShop.PaidShopCategory.ItemGacha, asd.ACShopGachaIdEquipLvUnlimit);
			}
		}
		#endregion

		m_isUpdateTask = false;
		yield break;
	}
	private IEnumerator SuccesslvUnlimit()
	{
		ctrl.SwitchEquipChange();
		yield return ctrl.Init();


		// After ctrl.Init reloads the bag, the item is found again by its unique number, because
		// the bag entries are rebuilt. If the item is gone, the old m_Item stays and only Init
		// runs.
		int bagIndex = ctrl.Mane.BagItemList.FindIndex(_bag => _bag.itemUniqueNo == m_Item.itemUniqueNo);
		if (bagIndex >= 0)
		{
			SetItem(ctrl.Mane.BagItemList[bagIndex]);

			ctrl.UpdateItemInfo(ctrl.Mane.BagItemList[bagIndex]);
		}

		Init();
		yield break;
	}

	private IEnumerator CloseACShop()
	{
		ctrl.SwitchEquipChange();
		yield return ctrl.Init();
		Init();
		yield break;
	}

	/// <summary>
	/// OKボタン処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator PushOK()
	{
		// Stays false unless the equip or remove task reports success, including when the player
		// answers No.
		bool isChange = false;
		m_isBackKey = false;
		if (m_ChangeKind == ChangeKind.Equip)
		{
			// 装備開始処理
			yield return GameSystem.inst.StartCoroutine(EquipStart(res => isChange = res));
		}
		else
		{
			// 解除開始処理
			yield return GameSystem.inst.StartCoroutine(RemoveStart(res => isChange = res));
		}

		// 変更があった場合
		if (isChange)
		{
			// 画面を切り替える
			ctrl.SwitchEquipSelect();
			// On success the slot's part list is rebuilt so it shows the new equipment; otherwise
			// focus returns to the previous selection window.
			yield return ctrl.StartCoroutine(ctrl.PartReInitialize(currentSelectParts));

		}
		else
		{
			// 画面を切り替える
			ctrl.SwitchEquipSelect();
			ctrl.SetFocusPrevSelectWindow();
		}
		m_isBackKey = true;
		yield break;
	}

	/// <summary>
	/// 装備時の処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator EquipStart(System.Action<bool> callBack)
	{
		bool? isOK;
		bool isResult = false;
		string title = StringTable.GetStringTable(StringTable.TableData.EQUIP_CONFIRM_TITLE);
		string text = string.Empty;
		// A nonzero trinket entry in inEquipItemList means the slot is occupied, so the
		// replace-trinket confirmation is shown instead of the generic one with the item name.
		if (currentSelectParts == EquipListResponsePacket.EquipParts.TRINKET && ctrl.Mane.EquipListRes.inEquipItemList[(int)EquipListResponsePacket.EquipParts.TRINKET] != 0)
		{
			text = StringTable.GetStringTable(StringTable.TableData.EQUIP_TRINKET_CHANGE_CONFIRM);
		}
		else
		{
			text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQUIP_CONFIRM_MSG), m_Item.itemElement.jpName)
				 + "\n" + StringTable.GetStringTable(StringTable.TableData.CONFIRM_QUESTION);
		}
		isOK = null;
		YesNoExec.Create((res) =>
		{
			isOK = res;
		}, title, text);
		// Waits for the YesNoExec callback; null means the question is still unanswered.
		yield return new WaitWhile(() => isOK == null);
		if ((bool)isOK)
		{
			yield return GameSystem.inst.StartCoroutine(EquipTask((res) => { isResult = res; }));
		}
		callBack(isResult);
	}

	/// <summary>
	/// 解除時の処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator RemoveStart(System.Action<bool> callBack)
	{
		bool? isOK;
		bool isResult = false;
		string title = StringTable.GetStringTable(StringTable.TableData.REMOVE_CONFIRM_TITLE);
		string text = string.Format(StringTable.GetStringTable(StringTable.TableData.REMOVE_CONFIRM_MSG), m_Item.itemElement.jpName)
					+ "\n" + StringTable.GetStringTable(StringTable.TableData.CONFIRM_QUESTION);
		isOK = null;
		YesNoExec.Create((res) =>
		{
			isOK = res;
		}, title, text);
		yield return new WaitWhile(() => isOK == null);
		if ((bool)isOK)
		{
			yield return GameSystem.inst.StartCoroutine(RemoveEquipment((res) => { isResult = res; }));
		}
		callBack(isResult);
	}
	/// <summary>
	/// キャンセルボタン
	/// </summary>
	private void PushCancel()
	{
		ctrl.SwitchEquipSelect();
	}
	/// <summary>
	/// 装備要求パケット生成
	/// </summary>
	/// <param name="parts">装備するパーツ</param>
	/// <param name="itemUid">装備するアイテムのUID</param>
	/// <returns></returns>
	private EquipPutOnRequestPacket CreateEquipPutOnPacket(EquipListResponsePacket.EquipParts parts, long itemUid)
	{
		// Maps the slot to the site number sent in the request; for example, HAT gives 1 and
		// SUB_WEAPON gives 4. ARMOR, EAR_RINGS, FINGER_RINGS, TRINKET and any unlisted slot all
		// send 0.
		int targetEquipSite = 0;
		switch (parts)
		{
			case EquipListResponsePacket.EquipParts.WEAPON:
				targetEquipSite = 3;
				break;
			case EquipListResponsePacket.EquipParts.SUB_WEAPON:
				targetEquipSite = 4;
				break;
			case EquipListResponsePacket.EquipParts.ARMOR:
			case EquipListResponsePacket.EquipParts.EAR_RINGS:
			case EquipListResponsePacket.EquipParts.FINGER_RINGS:
			case EquipListResponsePacket.EquipParts.TRINKET:
				targetEquipSite = 0;
				break;
			case EquipListResponsePacket.EquipParts.HAT:
				targetEquipSite = 1;
				break;
			case EquipListResponsePacket.EquipParts.ACCESSORY:
				targetEquipSite = 2;
				break;
			case EquipListResponsePacket.EquipParts.OVER_ARMOR:
				targetEquipSite = 5;
				break;
			case EquipListResponsePacket.EquipParts.SPECIAL_ACCESSORY:
				targetEquipSite = 6;
				break;
		}
		return new EquipPutOnRequestPacket(itemUid, targetEquipSite, false);
	}

	/// <summary>
	/// 装備実行タスク
	/// </summary>
	/// <returns></returns>
	private IEnumerator EquipTask(System.Action<bool> result)
	{
		CommonUtilBase.CreateConnectDialog();

		//リクエストパケットの作成
		EquipPutOnRequestPacket reqPacket = CreateEquipPutOnPacket(currentSelectParts, m_Item.itemUniqueNo);
		EquipPutOnResponsePacket resPacket = null;

		// リクエスト・レスポンス
		yield return NetManager.inst.ExchangePacket((response) => { resPacket = response; }, reqPacket);

		CommonUtilBase.DeleteConnectDialog();
		if (resPacket.inResult == 16)
		{
			UISoundManager.PlaySound(UISoundManager.SoundType.Equipment);
		}

		// A result of 16 plays the equip sound, shows the success window and calls result(true)
		// before that window closes. A result of 0 collects the reasons and shows
		// EquipFailureWindow. Any other value shows nothing and leaves the result false.
		switch (resPacket.inResult)
		{
			case 16:
				OKWindow okWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow").AddComponent<OKWindow>();
				okWindow.SetText(wordingsDic[(int)TEXT_KEY.EQUIP_CHANGE], wordingsDic[(int)TEXT_KEY.EQ_MSG]);
				okWindow.SetButtonText(wordingsDic[(int)TEXT_KEY.OK]);
				okWindow.SetModal();
				result(true);

				yield return new WaitWhile(() => okWindow.gameObject.activeSelf);
				GameObject.DestroyImmediate(okWindow.gameObject);
				break;
			case 0:
				string errorText = string.Empty;
				yield return GameSystem.inst.StartCoroutine(GetFailText(res => { errorText = res; }, m_Item));

				EquipFailureWindow failureWindow = EquipFailureWindow.Create();
				failureWindow.SetMessages(wordingsDic[(int)TEXT_KEY.EQ_ERR_MSG], errorText);
				var failureWindowObj = failureWindow.gameObject;
				// A destroyed Unity object compares as false, so this waits until
				// EquipFailureWindow destroys itself on OK or back.
				yield return new WaitWhile(() => failureWindowObj);
				break;
		}

		m_isBackKey = true;
		yield break;
	}

	/// <summary>
	/// 解除実行タスク
	/// </summary>
	/// <returns></returns>
	private IEnumerator RemoveEquipment(System.Action<bool> result)
	{
		// 武器の場合は解除できない
		if (currentSelectParts == EquipListResponsePacket.EquipParts.WEAPON)
		{
			// 解除不可
			GameObject okWindowObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");

			// Removal from the weapon slot is refused here without sending a request, and false is
			// reported.
			OKWindow okwCom = okWindowObj.AddComponent<OKWindow>();
			okwCom.SetText(wordingsDic[(int)TEXT_KEY.EQUIP_CHANGE], wordingsDic[(int)TEXT_KEY.EQ_ERR_FAIL]);
			okwCom.SetButtonText(wordingsDic[(int)TEXT_KEY.OK]);
			okwCom.SetModal();
			while (okWindowObj.activeSelf)
			{
				yield return null;
			}
			Destroy(okWindowObj);
			result(false);

			yield break;
		}

		CommonUtilBase.CreateConnectDialog();

		EquipTakeOffResponsePacket resPacket = null;
		yield return NetManager.inst.ExchangePacket((response) => { resPacket = response; }, new EquipTakeOffRequestPacket(m_Item.itemUniqueNo));

		CommonUtilBase.DeleteConnectDialog();
		if (resPacket.inResult == 16)
		{
			UISoundManager.PlaySound(UISoundManager.SoundType.Disarmament);
		}

		// One window serves both outcomes: its text is set per result below, and result(true) is
		// called only for 16.
		GameObject okWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetButtonText(wordingsDic[(int)TEXT_KEY.OK]);
		okw.SetModal();

		switch (resPacket.inResult)
		{
			case 16:
				okw.SetText(wordingsDic[(int)TEXT_KEY.EQUIP_CHANGE], wordingsDic[(int)TEXT_KEY.REM_EQ_MSG]);
				result(true);

				break;
			case 0:
				okw.SetText(wordingsDic[(int)TEXT_KEY.EQUIP_CHANGE], wordingsDic[(int)TEXT_KEY.EQ_ERR_FAIL]);
				break;
		}
		while (okWindow.activeSelf)
		{
			yield return null;
		}
		m_isBackKey = true;
		Destroy(okWindow);
		yield break;
	}
	/// <summary>
	/// 装備失敗理由の取得
	/// </summary>
	/// <param name="callBack">値</param>
	/// <returns>装備失敗理由</returns>
	private IEnumerator GetFailText(System.Action<string> callBack, InventoryListResponsePacket.Bag item)
	{
		string errorText = string.Empty;
		ChrStatResponsePacket packet = null;
		// Fetches the current character status for its base level and job.
		yield return CommonApi.GetCharaStatusStart((_packet) => packet = _packet);

		int level = packet.inBaseLv;
		int jobNo = packet.inJobNo;
		int sexNo = PlayerController.inst.GetAvatar.sex_no;
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

		// A fixed-owner item released for another character number reports only that reason and
		// returns early.
		if (element.fixing_owner_flg && item.released_character_no != PlayerController.inst.fieldPlayer.playerNo)
		{
			errorText = errorText + StringTable.GetStringTable(StringTable.TableData.EQUIP_ERROR_FIXING_OWNER) + "\n";
			callBack(errorText);
			yield break;
		}

		#region 装備出来ない理由
		bool isLevel = false;
		bool isJob = false;
		bool isSexNo = false;

		// The level check is skipped when the name for the item's released character equals the
		// player's name.
		string name = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(item.released_character_no);
		if (level < element.equipLv && name != PlayerController.inst.fieldPlayer.playerName)
		{
			isLevel = true;
		}
		if (!element.CheckEquipJobAllTree(jobNo))
		{
			isJob = true;
		}
		// A gender of 0 allows every character. Otherwise gender minus 1 must equal sex_no; for
		// example, gender 2 matches sex_no 1.
		if (element.gender != 0 && element.gender - 1 != (byte)sexNo)
		{
			isSexNo = true;
		}

		// Each failing check adds its own line; when none fails, the generic failure text is used
		// instead.
		if (isLevel)
		{
			errorText = errorText + wordingsDic[(int)TEXT_KEY.EQ_ERR_LV] + "\n";
		}
		if (isJob)
		{
			errorText = errorText + wordingsDic[(int)TEXT_KEY.EQ_ERR_JOB] + "\n";
		}
		if (isSexNo)
		{
			errorText = errorText + wordingsDic[(int)TEXT_KEY.EQ_ERR_SEX] + "\n";
		}

		if (!isLevel && !isJob && !isSexNo)
		{
			errorText += wordingsDic[(int)TEXT_KEY.EQ_ERR_FAIL];
		}
		#endregion
		callBack(errorText);
		yield break;
	}
	/// <summary>
	/// ボタンを設定する
	/// </summary>
	public void SetKind(ChangeKind in_Kind)
	{
		m_ChangeKind = in_Kind;
		if (m_ChangeKind == ChangeKind.Equip)
		{
			CommonUtilBase.SetActiveRecursively(m_OKButton, true);
			m_OKButton.transform.Find("Label").GetComponent<UILabel>().text = wordingsDic[(int)TEXT_KEY.EQUIP];
			m_CancelButton.transform.localPosition = new Vector3(m_CancelButtonPosX, m_CancelButton.transform.localPosition.y, m_CancelButton.transform.localPosition.z);
		}
		else
		{
			ItemElement checkedItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
			CommonUtilBase.SetActiveRecursively(m_OKButton, true);
			m_OKButton.transform.Find("Label").GetComponent<UILabel>().text = wordingsDic[(int)TEXT_KEY.REMOVE];
			m_CancelButton.transform.localPosition = new Vector3(m_CancelButtonPosX, m_CancelButton.transform.localPosition.y, m_CancelButton.transform.localPosition.z);
			// Because && binds tighter than ||, OK is hidden and Cancel centred at x 0 in two
			// cases: itemKind 2 in the weapon slot, or itemKind 3 with subKind 42. Otherwise OK
			// reads as remove and both buttons keep their saved positions.
			if (checkedItemElement.itemKind == (int)CommonItemKind.WEAPON && currentSelectParts == EquipListResponsePacket.EquipParts.WEAPON
				|| checkedItemElement.itemKind == (int)CommonItemKind.CLOTH && checkedItemElement.itemsubKind == 42)
			{
				CommonUtilBase.SetActiveRecursively(m_OKButton, false);
				m_CancelButton.transform.localPosition = new Vector3(0.0f, m_CancelButton.transform.localPosition.y, m_CancelButton.transform.localPosition.z);
			}
			else
			{
				CommonUtilBase.SetActiveRecursively(m_OKButton, true);
				m_OKButton.transform.Find("Label").GetComponent<UILabel>().text = wordingsDic[(int)TEXT_KEY.REMOVE];
				m_CancelButton.transform.localPosition = new Vector3(m_CancelButtonPosX, m_CancelButton.transform.localPosition.y, m_CancelButton.transform.localPosition.z);
			}
		}
	}
	/// <summary>
	/// アイテムを設定する
	/// </summary>
	/// <param name="in_Item">値</param>
	public void SetItem(InventoryListResponsePacket.Bag in_Item)
	{
		InitItemSpecialBuffInfo(in_Item.itemUniqueNo);
		// CompareEquipSite is taken from currentSelectParts, so SetPartsName must come before
		// SetItem.
		ItemDescription.CompareEquipSite = (int)currentSelectParts;
		// Clicks are blocked and a connecting dialog is shown until the description callback runs.
		isLoading = true;
		CommonUtilBase.CreateConnectDialog();
		ctrl.AllowClick = false;
		StartCoroutine(ItemDescription.SetDescription(in_Item, m_CompareItemNo,
		(ItemDescription.ItemDescInfo descInfo) =>
		{
			stringBuilder.Remove(0, stringBuilder.Length);
			m_ItemDescPanel.DescText = stringBuilder.Append(GetElapsedTimeString()).Append(descInfo.desc).ToString();
			stringBuilder.Remove(0, stringBuilder.Length);
			m_ItemDescInfo = descInfo;
			m_attDeltaTime = 0;

			ItemElement checkedItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_Item.itemNo);
			m_DispBar.SetItemDescInfo(descInfo, checkedItemElement);

			CommonUtilBase.DeleteConnectDialog();
			isLoading = false;
			ctrl.AllowClick = true;
		}
		, false, true)
		);
		// m_Item is assigned after the coroutine starts; the callback uses in_Item, not m_Item.
		m_Item = in_Item;
	}
	/// <summary>
	/// 装備場所を設定する
	/// </summary>
	/// <param name="in_PartsName"></param>
	public void SetPartsName(EquipListResponsePacket.EquipParts in_PartsName)
	{
		currentSelectParts = in_PartsName;
		if (in_PartsName == EquipListResponsePacket.EquipParts.TRINKET)
		{
			// Trinket slots hide the level-unlimit button entirely.
			m_LvUnLimitLabel.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			m_LvUnLimitLabel.transform.parent.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// 変更の比較対象となるアイテムNoを保持する
	/// </summary>
	/// <param name="in_ItemNo">比較対象となるアイテムNo</param>
	public void SetCompareItem(int in_ItemNo)
	{
		// Used only by the next SetItem call, which passes it to ItemDescription.SetDescription.
		m_CompareItemNo = in_ItemNo;
	}

	public List<GameObject> GetFocusObjList()
	{
		// Order: description drag area, unlimit button, OK, Cancel.
		var list = new List<GameObject>();
		list.Add(m_ItemDescPanel.transform.Find("DragCol").gameObject);
		list.Add(m_LvUnLimitLabel.transform.parent.gameObject);
		list.Add(m_OKButton);
		list.Add(m_CancelButton);
		return list;
	}

	public void SetFocusLink(UIFocusableComponent focus, GameObject left, GameObject right)
	{
		// Chains the unlimit button, OK and Cancel together through their two non-null neighbours,
		// and links the outer ends of the chain to the given left and right objects.
		var elem = new UIFocusableItemLinkElem(m_OKButton, null, null, m_LvUnLimitLabel.transform.parent.gameObject, m_CancelButton);
		focus.AddItemLinkElem(elem);

		elem = new UIFocusableItemLinkElem(m_CancelButton, null, null, m_OKButton, right);
		focus.AddItemLinkElem(elem);

		elem = new UIFocusableItemLinkElem(m_LvUnLimitLabel.transform.parent.gameObject, null, null, left, m_OKButton);
		focus.AddItemLinkElem(elem);
	}
}
