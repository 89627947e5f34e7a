/*
 * Shows the materials an advanced class needs for unlocking and carries out the unlock. Init must
 * run first: it fetches equipped items and the unlocked bag and storage items over the network,
 * totals owned counts per required material, and enables OK only when every requirement is met. OK
 * unlocks with materials, while the stone button looks for a stone in the mailbox and then the
 * inventory, and either asks to use it or opens a purchase dialog before unlocking with the stone.
 * Both paths go through LiberationJob, whose success runs the class change, refreshes the job
 * window's data and clears skill shortcuts. m_isClick and m_isBackKey hold back input while these
 * coroutines run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SecondJobChangeUnlockMenu : UiPanelControl{

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_MsgLabel;
	[SerializeField]
	private UILabel m_Msg2Label;

	[SerializeField]
	private UILabel m_OKButtonLabel;
	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_NeedMatLabel;
	[SerializeField]
	private UILabel m_HaveCntLabel;

	[SerializeField]
	private MatDispPanel m_MatDescPanel;

	[SerializeField]
	private UISprite m_OKButtonSprite;

	[SerializeField]
	private UILabel m_ItemButtonLabel;

	/// <summary>
	/// Always read through the JobWindowManager singleton, so this menu shares that manager's job
	/// list and coroutines and does not keep its own copy.
	/// </summary>
	private JobWindowManager jobWindowManager
	{
		get { return JobWindowManager.instance; }
	}

	/// <summary>
	/// Set on the first handled click and cleared by Update on the next frame, so a second click or
	/// back key press in the same frame is ignored.
	/// </summary>
	private bool m_isClick;
	/// <summary>
	/// False while an unlock, stone check or result window is in progress, which stops OnBackKey
	/// from leaving the menu midway; each flow sets it back to true when it ends.
	/// </summary>
	private bool m_isBackKey;
	/// <summary>
	/// Maps each required material number to that material's owned stacks, keyed by unique item
	/// number with the stack count as the value, and is rebuilt on every Init.
	/// </summary>
	private CompactDictionary<int, CompactDictionary<long, int>> m_MatItemDict;
	private JobElement m_JobInfo;
	/// <summary>
	/// Number of already held jobs that have a second-feature setting; ClickUnlockItemButtonTask
	/// uses it to choose between the first and later stone item numbers.
	/// </summary>
	private int m_UnlockJobCount;

	/// <summary>
	/// 全鞄のアイテム情報
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_MyItemList;

	/// <summary>
	/// 装備アイテム情報
	/// </summary>
	private EquipListResponsePacket m_EquipItem;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake() {
		base.Awake();

		m_isBackKey = true;
		// Created here rather than in Init because Init only clears and refills these collections.
		m_MatItemDict = new CompactDictionary<int, CompactDictionary<long, int>>();
		m_MyItemList = new List<InventoryListResponsePacket.Bag>();

		SetText();
		SetFocus();
	}

	private void SetText() {
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_LOCK_TEXT);
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_LOCK_TEXT);
		m_Msg2Label.text = StringTable.GetStringTable(StringTable.TableData.UNLOCK_MATERIAL_MSG);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK_BUTTON_TEXT4);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CANCEL_BUTTON_TEXT);
		m_NeedMatLabel.text = StringTable.GetStringTable(StringTable.TableData.NEED_MATERIAL_TEXT);
		m_HaveCntLabel.text = StringTable.GetStringTable(StringTable.TableData.HAVING_NUM);
		m_ItemButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_BUY_STONE);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {
		m_isClick = false;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="jobInfo">二次職情報</param>
	public IEnumerator Init(JobElement jobInfo)
	{
		//通信前接続中ダイアログを表示
		CommonUtilBase.CreateConnectDialog();

		// Equipment must load before GetMyItem, because CheckEquipItem reads m_EquipItem while the
		// inventory is filtered.
		yield return GetEquipInfo();
		yield return GetMyItem();

		//通信完了後接続中ダイアログを終了
		CommonUtilBase.DeleteConnectDialog();

		m_UnlockJobCount = 0;
		// A job counts when secondFeatureSettingData has an entry for its number; with no such job
		// the count stays 0.
		foreach(var job in jobWindowManager.jobStrageList) {
			SecondFeatureSettingElement secondFeatureSettingele = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(job.job_no);
			if(secondFeatureSettingele != null) {
				m_UnlockJobCount++;
			}
		}

		SecondFeatureSettingElement ele = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(jobInfo.id);
		m_MatItemDict.Clear();
		m_JobInfo = jobInfo;

		// Each required material gets an entry even when nothing is owned, so the lookup further
		// down never misses a key.
		foreach(var itemNo in ele.unlockItemDict.Keys) {
			m_MatItemDict.Add(itemNo, new CompactDictionary<long, int>());
			foreach(var bag in m_MyItemList) {
				if(bag.itemNo == itemNo) {
					m_MatItemDict[itemNo].Add(bag.itemUniqueNo, bag.itemCount);
				}
			}
		}

		string descText = "";
		string countText = "";
		bool isChange = true;
		foreach(var itemNo in ele.unlockItemDict.Keys) {
			ItemElement dataele = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
			descText += string.Format("{0}x{1}\n", dataele.jpName, ele.unlockItemDict[itemNo]);

			int _currentNum = 0;
			// Stacks are summed; for example, a requirement of 3 with owned stacks of 2 and 2
			// totals 4 and passes, while a single stack of 2 fails and greys out OK.
			foreach(var items in m_MatItemDict[itemNo].GetEnumerable())
			{
				_currentNum += items.Value;
			}

			if(_currentNum < ele.unlockItemDict[itemNo])
			{
				isChange = false;
			}

			// countText and descText are built in the same key order, so their lines match row by
			// row in the material panel.
			countText += string.Format("{0}\n", _currentNum.ToString());
		}

		if(isChange) {
			m_OKButtonSprite.color = Color.white;
			m_OKButtonLabel.color = Color.white;
			// The button's parent collider is what receives clicks, so disabling it blocks OK
			// while the grey colour shows that state.
			m_OKButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		} else {
			m_OKButtonSprite.color = Color.gray;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}

		//アイテム購入ボタンの表示判定
		bool isUnlockItemBuy = IsUnlockItemBuy();
		m_ItemButtonLabel.transform.parent.gameObject.SetActive(isUnlockItemBuy);

		m_MatDescPanel.DescText = descText;
		m_MatDescPanel.CountLabel.text = countText;
		m_MsgLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SECONDJOBCHANGE_UNLOCK_MSG), jobInfo.name);
	}

	/// <summary>
	/// 倉庫内アイテム取得
	/// </summary>
	public IEnumerator GetMyItem()
	{
		m_MyItemList.Clear();

		// Storage items are kept unless locked; equipped items are not checked here, since only
		// the bag request below is filtered against equipment.
		yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] garageBags, int capacity) => {
			foreach(InventoryListResponsePacket.Bag wkBag in garageBags) {
				if(!wkBag.locked) {
					m_MyItemList.Add(wkBag);
				}
			}
		});

		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket inventory) => {
			foreach(var wkBag in inventory.inBag) {
				if(!CheckEquipItem(wkBag.itemUniqueNo) && !wkBag.locked) {
					m_MyItemList.Add(wkBag);
				}
			}
		});
	}

	/// <summary>
	/// 仲間装備取得
	/// </summary>
	public IEnumerator GetEquipInfo() {
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket equipList) => {
			m_EquipItem = equipList;
		}, new EquipListRequestPacket());
	}

	/// <summary>
	/// 装備品チェック
	/// </summary>
	private bool CheckEquipItem(long itemUID) {
		// Returns true when the unique number appears in the equipped item list; an empty list
		// gives false.
		foreach(var unit in m_EquipItem.inEquipItemList) {
			if(itemUID == unit) {
				return true;
			}
		}

		foreach(var member in m_EquipItem.inEquipItemList) {
			if(itemUID == member) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 二次職解放用のアイテムが購入できるか
	/// </summary>
	/// <returns></returns>
	private bool IsUnlockItemBuy() {
		// The purchase button is hidden entirely on platforms whose setting disables this shop.
		if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop) {
			return false;
		}

		int _secondJobCnt = 0;
		foreach(var job in jobWindowManager.jobStrageList) {
			SecondFeatureSettingElement secondFeatureSettingele = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(job.job_no);
			if(secondFeatureSettingele != null) {
				_secondJobCnt++;
			}
		}

		//1つ目のジョブの場合
		if(_secondJobCnt == 0)
		{
			m_ItemButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_BUY_STONE);
		}
		else
		{
			m_ItemButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_BUY_STONE_PLURAL);
		}

		//アイテム購入対象になっているか
		SecondFeatureSettingElement ele = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(m_JobInfo.id);
		if (ele == null)
		{
			return false;
		}
		// A job with no setting entry never offers the stone button.
		return ele.IsStoneUnlockOk;
	}

	/// <summary>
	/// ボタン クリック
	/// </summary>
	/// <param name="component">クリックされたコンポーネント</param>
	public override void OnChildClick(GameObject component) {

		if(m_isClick) {
			return;
		}

		m_isClick = true;

		// Dispatch relies on the child GameObject names, so renaming a button in the prefab
		// quietly stops its case from matching.
		switch(component.name) {
			case "OKButton":
			//開放処理へ
			StartCoroutine(ClickOKButton());
			break;
			case "CancelButton":
			//二次職選択画面へ
			jobWindowManager.ChangeSecondJobChange();
			break;
			case "UnlockItemButton":
			//解放石購入
			ClickUnlockItemButton();
			break;
		}
	}

	/// <summary>
	/// 端末バックボタン クリック
	/// </summary>
	public override void OnBackKey() {
		if(!m_isBackKey || m_isClick) {
			return;
		}

		m_isClick = true;
		//二次職選択画面へ
		jobWindowManager.ChangeSecondJobChange();
	}

	/// <summary>
	/// 開放処理ボタン クリック
	/// </summary>
	private IEnumerator ClickOKButton() {
		yield return LiberationJob(false);
	}

	/// <summary>
	/// 解放石を使用して二次職の制限解除を行う
	/// </summary>
	private IEnumerator LiberationJob(bool isStone) {
		// Back key stays disabled from the request until the result window handling sets it again.
		m_isBackKey = false;

		//通信前接続中ダイアログを表示
		CommonUtilBase.CreateConnectDialog();

		// The result starts as OK, not LOCK_SUCCESS, so if the callback never assigns it the flow
		// takes the failure message path.
		ServerApiResult result = ServerApiResult.OK;
		if(isStone) {
			yield return CommonApi.LiberationJobStoneStart(unlockResult => {
				result = unlockResult;
			}, m_JobInfo.id);
		} else {
			yield return CommonApi.LiberationJobStart(unlockResult => {
				result = unlockResult;
			}, m_JobInfo.id);
		}

		//通信完了後接続中ダイアログを終了
		CommonUtilBase.DeleteConnectDialog();

		if(result == ServerApiResult.LOCK_SUCCESS) {
			yield return UnlockSuccessMessage();
		}
		else {
			yield return UnlockFailedMessage();
		}

	}

	/// <summary>
	/// 解放石ボタン クリック
	/// </summary>
	private void ClickUnlockItemButton()
	{
		StartCoroutine(ClickUnlockItemButtonTask());
	}

	/// <summary>
	/// 解放石ボタン クリック 非公開タスク
	/// </summary>
	private IEnumerator ClickUnlockItemButtonTask()
	{
		m_isBackKey = false;
		bool isHaveStone = false;

		int itemNo = 0;
		ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.SECOND_JOBCHANGE_UNLOCK_ITEM_NO);

		// Element 0 of the constant's values is the stone for a first second job and element 1 the
		// stone for later ones; if the constant is missing, itemNo stays 0.
		if(m_UnlockJobCount == 0)
		{
			if(ele != null)
			{
				itemNo = int.Parse(ele.value[0]);
			}
		}
		else
		{
			if(ele != null)
			{
				itemNo = int.Parse(ele.value[1]);
			}
		}
		//解放石所有判定
		yield return CheckHaveStoneItem(res => isHaveStone = res, itemNo);
		// The menu is hidden while either dialog is open and shown again inside that dialog's
		// callback.
		gameObject.SetActive(false);

		// 購入ダイアログ
		if(!isHaveStone)
		{
			// Confirming the purchase dialog goes straight on to the stone unlock; any other
			// result only restores the menu and the back key.
			SecondJobChangeUnlockItemBuyDialog.Create((GameConstants.WindowResult res) => {
				gameObject.SetActive(true);
				m_isBackKey = true;
				if(res == GameConstants.WindowResult.YES)
				{
					//解放石で購入する選択肢
					StartCoroutine(LiberationJob(true));
				}
			}, m_UnlockJobCount);
		}
		else
		{
			// -- 購入確認 --
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
			// This branch sets m_isBackKey back to true when the dialog closes, whichever answer
			// the player gives.
			YesNoExec.Create((bool buyResult) => {
				gameObject.SetActive(true);
				m_isBackKey = true;
				if(buyResult)
				{
					StartCoroutine(LiberationJob(true));
				}
			}, StringTable.GetStringTable(StringTable.TableData.MENU_BUY_STONE)
			, StringTable.GetStringTable(StringTable.TableData.SECONDJOBCHANGE_UNLOCK_MSG4) + "\n\n" + itemElement.jpName, true);
		}
	}

	/// <summary>
	/// アイテム所有チェック
	/// </summary>
	/// <param name="result"></param>
	/// <param name="itemNo"></param>
	/// <returns></returns>
	private IEnumerator CheckHaveStoneItem(Action<bool> result, int itemNo)
	{
		//通信前接続中ダイアログを表示
		CommonUtilBase.CreateConnectDialog();
		MailInfo? mailInfo = null;

		//受取ボックス判定
		yield return CommonApi.MailLoadListStart((MailInfo[] dst) => {
			foreach(MailInfo wkInfo in dst) {
				if(wkInfo.appended_item_count > 0 && wkInfo.appended_item_no == itemNo) {
					mailInfo = wkInfo;
					break;
				}
			}
		}, MailGroup.GAIN_ITEM);

		if(mailInfo != null)
		{
			//受取ボックスにあり
			bool gained = false;
			yield return CommonApi.MailGainItemStart((ServerApiResult res) => { gained = res == ServerApiResult.OK; }, MailGroup.GAIN_ITEM, mailInfo.Value.mail_no, 1);
			if(gained)
			{
				//通信完了後接続中ダイアログを終了
				CommonUtilBase.DeleteConnectDialog();
				result(true);
				yield break;
			}
		}

		//持ち物所有チェック
		bool inBag = false;

		// Any bag entry with a matching item number counts, whatever its stack size or lock state.
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket inventory) => {
			foreach(var bag in inventory.inBag) {
				if(bag.itemNo == itemNo) {
					inBag = true;
					break;
				}
			}
		});

		if(inBag)
		{
			//持ち物にあり
			CommonUtilBase.DeleteConnectDialog();
			result(true);
			yield break;
		}

		//所有していない
		CommonUtilBase.DeleteConnectDialog();
		result(false);
		yield break;
	}

	/// <summary>
	/// 開放成功時 メッセージ表示
	/// </summary>
	/// <returns></returns>
	private IEnumerator UnlockSuccessMessage() {

		// The effect starts before the class change request, so it plays even when that request
		// then fails.
		EffectManager.inst.StartJob2Effect();


		m_isBackKey = false;

		//通信前接続中ダイアログを表示
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result = ServerApiResult.OK;
		int takeOff = 0;
		yield return CommonApi.JobChangeStart((ServerApiResult changeResult, int takeOffId) => {
			result = changeResult;
			takeOff = takeOffId;
		}, m_JobInfo.id);

		//通信完了後接続中ダイアログを終了
		CommonUtilBase.DeleteConnectDialog();

		GameObject window = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = window.AddComponent<OKWindow>();
		okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.BUTTON_CLOSE));

		if(result == ServerApiResult.LOCK_SUCCESS)
		{
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.COMMON_LOCK_TEXT), string.Format(StringTable.GetStringTable(StringTable.TableData.SECONDJOBCHANGE_UNLOCK_MSG5), m_JobInfo.name));
		}
		else
		{
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.SECONDJOBCHANGE_UNLOCK_MSG6), StringTable.GetStringTable(StringTable.TableData.SECONDJOBCHANGE_UNLOCK_MSG7));
		}
		okw.SetModal();

		// Stays in this loop until the modal OK window deactivates itself when closed; only then
		// does the flow continue.
		while(window.activeSelf) {
			yield return null;
		}

		DestroyImmediate(window);

		//通信前接続中ダイアログを表示
		CommonUtilBase.CreateConnectDialog();

		// Character stats and job storage are reloaded before JobChangeSuccessTask, so that task
		// sees the new class data; skills are cleared only on success.
		if(result == ServerApiResult.LOCK_SUCCESS)
		{
			yield return jobWindowManager.StartCoroutine(jobWindowManager.GetCharStat());
			yield return jobWindowManager.StartCoroutine(jobWindowManager.GetJobStrageInfo());
			yield return jobWindowManager.StartCoroutine(jobWindowManager.JobChangeSuccessTask(m_JobInfo.id));
			RemoveSkill();
		}


		CommonUtilBase.DeleteConnectDialog();
		// Every path ends by closing all job windows, this menu included.
		jobWindowManager.AllClose();
		m_isBackKey = true;
	}

	// スキル削除
	public void RemoveSkill()
	{
		List<int> removeLst = new List<int>();
		uint cnt = 0;

		// Slot indices are collected first and reset afterwards; for example, skills in slots 0
		// and 3 give ShortcutReset(0) and ShortcutReset(3), followed by one button refresh.
		ShortcutData[] DataList = ShortCutManager.m_inst.myCharaShortcut.shortcutData;
		foreach(ShortcutData wkData in DataList) {
			if(wkData.kind == ShortcutKind.Skill) {
				removeLst.Add((int)cnt);
			}
			cnt++;
		}

		foreach(int chk in removeLst) {
			ShortCutManager.m_inst.ShortcutReset(chk);
		}

		ShortCutManager.m_inst.ShortCutButtonUpdate();
	}
	
	/// <summary>
	/// 開放条件未達成
	/// </summary>
	/// <returns></returns>
	private IEnumerator UnlockFailedMessage() {
		GameObject window = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = window.AddComponent<OKWindow>();
		okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.BUTTON_CLOSE));
		okw.SetText(StringTable.GetStringTable(StringTable.TableData.COMMON_LOCK_TEXT), StringTable.GetStringTable(StringTable.TableData.SECONDJOBCHANGE_UNLOCK_MSG2));
		okw.SetModal();

		while(window.activeSelf) {
			yield return null;
		}

		// Back key is enabled again before the window is destroyed, which returns the menu to
		// normal input after a failed unlock.
		m_isBackKey = true;

		DestroyImmediate(window);
	}

	/// <summary>
	/// フォーカスを設定
	/// </summary>
	private void SetFocus()
	{
		// Focus moves horizontally through the list in the order GetFocusObjList builds it.
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
	}

	/// <summary>
	/// フォーカスし対象を渡す
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		// Material panel entries come first, then the stone, OK and Cancel buttons, and this order
		// sets the horizontal focus order.
		objList.AddRange(m_MatDescPanel.GetFocusObjList());
		objList.Add(m_ItemButtonLabel.transform.parent.gameObject);
		objList.Add(m_OKButtonLabel.transform.parent.gameObject);
		objList.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return objList;
	}
}
