/*
 * Shows one bag item's details and lets the player choose how many to hand in before confirming.
 * Create builds the panel from a prefab and stores the owning GuildPointGetBag. SetInfo then asks
 * that owner for the item's unique weapon or clothing data and for the currently equipped piece,
 * so the description can compare the two. The quantity lives in m_SupplyItemNum and is kept
 * between 1 and the bag count by NumberChange and CountCheck; the point label is always payment
 * value times that quantity. Holding the up or down button sets m_PressFlag, and Update then
 * repeats the step every 0.25 s, dropping to every 0.05 s after 1.5 s. SupplyTask hides both
 * panels, asks for confirmation, calls the server, shows the new guild total, restores the panels
 * and reinitialises the bag list.
 */
using UnityEngine;
using UGUI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Click, press and submit events from child widgets arrive through the UiPanelControl overrides
/// below. SetInfo must run before any of them, since they all read m_Bag.
/// </summary>
public class GuildPointGetDetail : UiPanelControl
{
	// ギルドポイント依頼詳細ウィンドウ
	[SerializeField]
	private UILabel m_TitleLabel;			// タイトルラベル
	[SerializeField]
	private UILabel m_SupplyButtonLabel;	// 提示ボタンラベル
	[SerializeField]
	private UILabel m_CountTextLabel;		// 提示個数テキストラベル
	[SerializeField]
	private UILabel m_GetPointTextLabel;	// 依頼ポイントテキストラベル
	[SerializeField]
	private UILabel m_GuildPointLabel;		// ギルドポイントラベル
	[SerializeField]
	private UILabel m_ItemNameLabel;		// 武器名ラベル
	[SerializeField]
	private UISprite m_ItemTexture;		// 装備品アイコン
	[SerializeField]
	private UISprite m_FrameTexture;		// 装備品アイコン枠
	[SerializeField]
	private UILabel m_ItemDetailLabel;		// 武器詳細ラベル
	[SerializeField]
	private UILabel m_ItemEffectLabel;		// 装備効果ラベル
	[SerializeField]
	private UISprite m_ElementIcon;		// 武器属性アイコン
	[SerializeField]
	private UIGrid m_RankRoot;
	[SerializeField]
	private UILabel m_SlashLabel;
	[SerializeField]
	private InputCheck m_CountInput;
	[SerializeField]
	private GameObject m_UpButton;
	[SerializeField]
	private GameObject m_DownButton;

	/// <summary>
	/// Seconds since the last repeated step while a button is held. CountPress resets it to zero
	/// after each step.
	/// </summary>
	private float m_CountTime;
	/// <summary>
	/// Seconds the current press has lasted. Once it reaches COUNT_INTERVAL_CHANGE_TIME, the step
	/// interval drops to the fast value.
	/// </summary>
	private float m_SpeadUpTime;
	/// <summary>
	/// Current repeat interval. Each new press or click sets it to the normal value, and CountPress
	/// lowers it to the fast one.
	/// </summary>
	private float m_IntervalTime;
	/// <summary>
	/// True only while an up or down button is held. Update steps the count only when it is set,
	/// and clicks and releases clear it.
	/// </summary>
	private bool m_PressFlag;
	/// <summary>
	/// Direction of the held or clicked button: true counts up, false counts down.
	/// </summary>
	private bool m_UpDownFlag;

	/// <summary>
	/// Position and clip range are restored on the scrolled detail panel each time SetInfo shows an
	/// item, so an earlier scroll does not carry over.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, 25.0f, 0.0f);
	/// <summary>
	/// At the normal 0.25 s interval a held button steps about four times per second. After 1.5 s
	/// held, CountPress switches to 0.05 s, about twenty steps per second.
	/// </summary>
	private readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
	private readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;
	private readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4( 0.0f, 0.0f, 430.0f, 250.0f );

	/// <summary>
	/// Quantity to hand in. SetInfo sets it to the whole bag count, and NumberChange and CountCheck
	/// keep it between 1 and m_Bag.itemCount.
	/// </summary>
	private int m_SupplyItemNum;
	/// <summary>
	/// Points per single item, copied from the item data. The label shows it multiplied by
	/// m_SupplyItemNum, e.g. 30 per item × 4 = 120GP.
	/// </summary>
	private int m_PaymentValue;

	//プロパティ
	public UIFocusableComponent FocusCom {
		get{
			return m_FocusCom;
		}
	}

	[SerializeField]
	private UIPanel m_ParentPanel;
	[SerializeField]
	private GameObject m_BarWindow;
	/// <summary>
	/// Bag entry currently shown. Every quantity check compares against its itemCount.
	/// </summary>
	private InventoryListResponsePacket.Bag m_Bag;
	private ItemElement m_Element;
	/// <summary>
	/// Owner list panel. It supplies unique and equipped item data, is hidden during SupplyTask and
	/// is reinitialised after a successful hand-in.
	/// </summary>
	private GuildPointGetBag m_PointGetBag;			// ギルドポイント依頼覧ウィンドウ
	
	protected ItemBarCommonParts CommonParts;

	private UIFocusableComponent m_FocusCom;

	//====================================================
	// 生成
	//====================================================
	public static GuildPointGetDetail Create(GuildPointGetBag in_point_bag)
	{
		GameObject windowObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildPointGetDetailWindow");
		GuildPointGetDetail detail = windowObject.GetComponent<GuildPointGetDetail>();
		
		// SetInfo, SupplyTask and the cancel key all read this owner, so a panel must be made
		// through Create to have one.
		detail.m_PointGetBag = in_point_bag;
		return detail;
	}

	//====================================================
	// 初期処理
	//====================================================
	protected override void Awake()
	{
		base.Awake();
		//======================
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_215);
		m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_812);
		m_GetPointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_813);
		m_SupplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_814);
		// The rank display is set up once here; per-item values are filled later through
		// SetDescription in SetInfo.
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		// Focus is registered once per panel, not again for each item shown.
		SetFocus();
	}

	//====================================================
	// 情報の設定
	//====================================================
	public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
	{
		// The connect dialog stays up until the description callback below closes it.
		CommonUtilBase.CreateConnectDialog();
		
		m_Bag = in_Bag;
		// Item master data for this entry. Its kind selects the weapon or armor branch, and its
		// paymentValue sets the points per item.
		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);

		// Stays null for items that are neither weapons nor armor; SetDescription then receives no
		// equipment description.
		ItemDescription.EQItemDesc? eq_desc = null;
		if (m_Element.itemKind == (int)DefaultValueData.ITEM_TYPE.WEAPON){
			ItemInfoWeaponResponsePacket unique_wep = m_PointGetBag.GetWeaponUniqueInfo(m_Bag.itemUniqueNo).wepPacket;
			ItemInfoWeaponResponsePacket euqip_unique_wep = null;
			ItemElement equip_ele = null;
			// The equipped weapon, if any, is looked up so the description can be built against
			// it. With none equipped, both comparison values stay null.
			InventoryListResponsePacket.Bag? tmpBag = m_PointGetBag.GetEquipWeaponInfo();
			if(tmpBag != null) {
				euqip_unique_wep = m_PointGetBag.GetWeaponUniqueInfo(tmpBag.Value.itemUniqueNo).wepPacket;
				equip_ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(tmpBag.Value.itemNo);
			}
			// The callback stores the built description in eq_desc. A null arousal_count is passed
			// as 0.
			ItemBagUIManager.SetWeaponDesc( desc => { eq_desc = desc; }, unique_wep, m_Element, m_Bag.uneven_reduce, equip_ele, euqip_unique_wep, (in_Bag.arousal_count != null) ? (byte)(in_Bag.arousal_count) : (byte)0 );
		}
		else if (m_Element.itemKind == (int)DefaultValueData.ITEM_TYPE.ARMOR){
			ItemInfoClothingResponsePacket unique_cloth = m_PointGetBag.GetClothUniqueInfo(m_Bag.itemUniqueNo).clothPacket;
			ItemInfoClothingResponsePacket euqip_unique_cloth = null;
			ItemElement equip_ele = null;
			// The equipped armor is looked up for the same part as this item, chosen from its kind
			// and sub-kind.
			InventoryListResponsePacket.Bag? tmpBag = m_PointGetBag.GetEquipArmorInfo(ItemBagUIManager.EquipPartsCheck(m_Element.itemKind, m_Element.itemsubKind));
			if(tmpBag != null) {
				euqip_unique_cloth = m_PointGetBag.GetClothUniqueInfo(tmpBag.Value.itemUniqueNo).clothPacket;
				equip_ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(tmpBag.Value.itemNo);
			}
			ItemBagUIManager.SetArmorDesc( desc => { eq_desc = desc; }, unique_cloth, m_Element, m_Bag.uneven_reduce, equip_ele, euqip_unique_cloth, (in_Bag.arousal_count != null) ? (byte)(in_Bag.arousal_count) : (byte)0 );
		}
		// Labels, icons and the scroll collider are filled inside this callback, and the connect
		// dialog closes only when it runs.
		StartCoroutine( ItemBagUIManager.SetDescription( m_Bag, dec => {

			m_ItemDetailLabel.text = dec.desc;
			m_ItemNameLabel.text = dec.name;
			m_ItemEffectLabel.text = dec.param;
			AtlasResources.inst.SetItemSpriteAtlas(m_ItemTexture, dec.iconPath);
			m_FrameTexture.atlas = m_ItemTexture.atlas;
			m_FrameTexture.spriteName = dec.iconwakuName;

			CommonParts.SetDescription(dec);

			// An empty element icon name hides the element sprite instead of leaving an earlier
			// one visible.
			if( dec.attIconName != string.Empty){
				m_ElementIcon.enabled = true;
				AtlasResources.inst.SetItemSpriteAtlas(m_ElementIcon, dec.attIconName);
			}
			else{
				m_ElementIcon.enabled = false;
			}
			// The scroll collider is switched off when the scaled detail text fits within the bar
			// window height less 10. E.g. text 180 high in a 200 window fits (180 ≤ 190), so
			// dragging is possible only when the text overflows.
			if(  m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y <= m_BarWindow.transform.localScale.y - 10.0f ){
				m_BarWindow.GetComponent<Collider>().enabled = false;
			}
			else{
				m_BarWindow.GetComponent<Collider>().enabled = true;
			}
			
			CommonUtilBase.DeleteConnectDialog();

		} ,eq_desc  ) );

		m_PaymentValue = m_Element.paymentValue;
		// The quantity starts at the whole stack, so the up button starts hidden. The down button
		// is shown only when more than one is held.
		m_SupplyItemNum = m_Bag.itemCount;
		
		m_GuildPointLabel.text = m_PaymentValue * m_SupplyItemNum + "GP";
		m_CountInput.text = m_SupplyItemNum.ToString();
		CommonUtilBase.SetActiveRecursively(m_UpButton, false);
		if( m_SupplyItemNum > 1 ){
			CommonUtilBase.SetActiveRecursively(m_DownButton, true);	
		}
		else{
			CommonUtilBase.SetActiveRecursively(m_DownButton, false);
		}
		m_ParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_ParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		// Hold timers are cleared so a press left over from a previous item does not carry its
		// timing.
		m_CountTime = 0.0f;
		m_SpeadUpTime = 0.0f;

	}

	//====================================================
	// 提示の処理（コルーチン
	//====================================================
	private IEnumerator SupplyTask()
	{

		//一旦ウィンドウクラスを不活性にし、裏の入力をできなくしておく
		m_PointGetBag.gameObject.SetActive(false);
		// Hiding the bag panel and this panel's children stops input reaching them while the
		// dialogs are open. Every exit below turns both back on.
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);

		// The element icon's atlas is reused for the frame sprites added to both dialogs.
		UIAtlas atlas=m_ElementIcon.atlas;
		// Set by the dialog callback; stays false unless the player accepts.
		bool yes_noFlag = false;		// 了承フラグ
		GameObject go = GuildManager.CreateYesNoWindow(
			(bool res) => { yes_noFlag = res; },
			StringTable.GetStringTable(StringTable.TableData.ST_815),
			String.Format(StringTable.GetStringTable(StringTable.TableData.ST_816), "「" + m_Element.jpName + "×" + m_SupplyItemNum + "」")
			+ "\n" + StringTable.GetStringTable(StringTable.TableData.ST_817),
			StringTable.GetStringTable(StringTable.TableData.ST_818),
			StringTable.GetStringTable(StringTable.TableData.ST_819),
			UIWidget.Pivot.Top,
			new Vector3(0, 100, -2));

		//枠フレーム作成
		UISlicedSprite frame = UIUtil.CreateUIFilledSprite( atlas, "windowFrame", go , "Frame" );
		// A frame and two labels cloned from the item name label are added to the dialog. The left
		// label carries the same caption as m_GetPointTextLabel, and the right one repeats the
		// current GP total.
		frame.enabled = true;
		frame.transform.localPosition = new Vector3( 0.0f, -35.0f , -1.0f );
		frame.transform.localScale = new Vector3( 550.0f, 60.0f, 1.0f );
		
		GameObject lObj = NGUITools.AddChild( go, m_ItemNameLabel.gameObject );
		UILabel label  = lObj.GetComponent<UILabel>();
		label.text = StringTable.GetStringTable(StringTable.TableData.ST_813) + "：";
		label.pivot = UIWidget.Pivot.Left;
		lObj.transform.localPosition = new Vector3(-260.0f, -35.0f, -2.0f);
		lObj.transform.localScale = new Vector3(25.0f, 25.0f, 1.0f);
		lObj.SetActive(true);
		// Cloning the label just configured keeps its font and style for the right-hand value.
		lObj =  NGUITools.AddChild( go, lObj );
		label  = lObj.GetComponent<UILabel>();
		label.text = m_GuildPointLabel.text;
		label.pivot = UIWidget.Pivot.Right;
		lObj.transform.localPosition = new Vector3(260.0f, -35.0f, -2.0f);
		lObj.transform.localScale = new Vector3(25.0f, 25.0f, 1.0f);
		lObj.SetActive(true);
		
		// Waits frame by frame until the dialog is destroyed; Unity's object bool check turns
		// false once it is gone.
		while (go) {
			yield return null;
		}

		//「いいえ」をタップした
		if (!yes_noFlag) {

			//非活性にしていた各ウィンドウを活性にする
			m_PointGetBag.gameObject.SetActive(true);
			CommonUtilBase.SetChildActiveRecursively(gameObject, true);

			yield break;

		}

		// Starts as FAILED, so a request whose callback never sets it counts as a failure.
		ServerApiResult result = ServerApiResult.FAILED;
		// Sends the item's unique number, the chosen quantity and whether the owner list is the
		// garage inventory.
		yield return CommonApi.PaymentGuildStart(
			(ServerApiResult in_result) =>
		{
			result = in_result;
			
		}, m_Bag.itemUniqueNo, m_SupplyItemNum, m_PointGetBag.isGarageInventory);
		
		// On failure an OK dialog is shown and awaited, then the panels return with the chosen
		// quantity unchanged.
		if (result != ServerApiResult.SUCCESS)
		{
			yield return GuildManager.CreateOkWindowTask(
				StringTable.GetStringTable(StringTable.TableData.ST_820),
				StringTable.GetStringTable(StringTable.TableData.ST_821));
			
			//非活性にしていた各ウィンドウを活性にする
			m_PointGetBag.gameObject.SetActive(true);
			CommonUtilBase.SetChildActiveRecursively(gameObject, true);
			
			yield break;
		}
		
		// Guild info is re-read to show the updated delivery point total; the value stays 0 if the
		// callback does not run.
		long guildPoint = 0;
		yield return CommonApi.GetGuildInfoStart((GuildInfo in_info, GuildMemberInfo[] in_memberInfo) =>
		{
			guildPoint = in_info.deliveryPoint;
			
		});

		//提示成功
		go = GuildManager.CreateOkWindow(StringTable.GetStringTable(StringTable.TableData.ST_815),
			StringTable.GetStringTable(StringTable.TableData.ST_822),
			UIWidget.Pivot.Center,
			new Vector3(0, 50, -1));
		
		//枠フレーム作成
		frame = UIUtil.CreateUIFilledSprite( atlas, "windowFrame", go , "Frame" );
		frame.enabled = true;
		frame.transform.localPosition = new Vector3( 0.0f, -20.0f , 0.0f );
		frame.transform.localScale = new Vector3( 550.0f, 60.0f, 1.0f );
		
		lObj =  NGUITools.AddChild( go, m_ItemNameLabel.gameObject );
		label  = lObj.GetComponent<UILabel>();
		label.text = StringTable.GetStringTable(StringTable.TableData.ST_823) + "：";
		label.pivot = UIWidget.Pivot.Left;
		lObj.transform.localPosition = new Vector3(-245.0f, -20.0f, -1.0f);
		lObj.transform.localScale = new Vector3(25.0f, 25.0f, 1.0f);
		lObj.SetActive(true);
		lObj =  NGUITools.AddChild( go, lObj );
		label  = lObj.GetComponent<UILabel>();
		label.text = guildPoint + "GP";
		label.pivot = UIWidget.Pivot.Right;
		lObj.transform.localPosition = new Vector3(260.0f, -20.0f, -1.0f);
		lObj.transform.localScale = new Vector3(25.0f, 25.0f, 1.0f);
		lObj.SetActive(true);
		
		//ショートカットに登録していた場合は外す
		ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);
		// For an item registered as a shortcut, the shortcut update for this unique number runs as
		// its own coroutine alongside the dialog wait.
		if(ele.isShortCut == 1)
		{
			StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(m_Bag.itemUniqueNo));
		}
		
		while (go) {
			yield return null;
		}
		
		//非活性にしていた各ウィンドウを活性にする
		m_PointGetBag.gameObject.SetActive(true);
		CommonUtilBase.SetChildActiveRecursively(gameObject, true);
		// The bag list is reinitialised so it reflects the items just handed in.
		StartCoroutine(m_PointGetBag.Init());
		
	}

	//====================================================
	// 提示数を上げ下げ
	//====================================================
	public void NumberChange(bool in_UpDownFlag)
	{
		
		//上げる
		if (in_UpDownFlag)
		{
			
			// Going up always makes room to go down again, so the down button is shown first.
			if (!m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, true);
			}
			
			// Steps only below the bag count, and hides the up button on reaching it. E.g. with 5
			// held, 4 → 5 hides up; a further call leaves the count at 5 and keeps up hidden.
			if (m_SupplyItemNum < m_Bag.itemCount)
			{
				m_SupplyItemNum++;
				m_CountInput.text = m_SupplyItemNum.ToString();
				m_GuildPointLabel.text = m_PaymentValue * m_SupplyItemNum + "GP";
				
				if (m_SupplyItemNum == m_Bag.itemCount)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, false);
				}
			}else
			{
				if (m_UpButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, false);
				}
			}
			
		}//下げる
		else
		{
			
			// Going down always makes room to go up again, so the up button is shown first.
			if (!m_UpButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, true);
			}
			
			// Never goes below 1; reaching 1 hides the down button.
			if (m_SupplyItemNum > 1)
			{
				m_SupplyItemNum--;
				m_CountInput.text = m_SupplyItemNum.ToString();
				m_GuildPointLabel.text = m_PaymentValue * m_SupplyItemNum + "GP";
				
				if (m_SupplyItemNum == 1)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, false);
				}
			}else
			{
				if (m_DownButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, false);
				}
			}
		}
		
	}

	//====================================================
	// 入力した個数をチェック
	//====================================================
	public void CountCheck()
	{
		// Clamps the typed value into 1..itemCount and sets both buttons to match. E.g. with 5
		// held, 2 shows both buttons, 9 becomes 5 with up hidden, and 0 or -3 becomes 1 with down
		// hidden.
		int count;
		//入力された値を設定して、範囲外の値が入っていたら範囲内の値に設定しなおす
		if (Int32.TryParse(m_CountInput.text, out count))
		{
			
			// Strictly inside the range, both directions remain possible.
			if (count < m_Bag.itemCount && count > 1)
			{
				if (!m_UpButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, true);
				}
				
				if (!m_DownButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, true);
				}
			}else
			{
				// When itemCount is 1, a value of 1 or more is clamped to 1 here and handled again
				// by the ≤ 1 branch, which leaves both buttons hidden.
				if (count >= m_Bag.itemCount)
				{
					//個数が所持数以上の場合
					count = m_Bag.itemCount;
					
					if (m_UpButton.activeInHierarchy)
					{
						CommonUtilBase.SetActiveRecursively(m_UpButton, false);
					}
					if (!m_DownButton.activeInHierarchy && count > 1)
					{
						CommonUtilBase.SetActiveRecursively(m_DownButton, true);
					}
				}
				if (count <= 1)
				{
					//個数が1以下の場合
					count = 1;
					
					if (m_DownButton.activeInHierarchy)
					{
						CommonUtilBase.SetActiveRecursively(m_DownButton, false);
					}
					if (!m_UpButton.activeInHierarchy && count < m_Bag.itemCount)
					{
						CommonUtilBase.SetActiveRecursively(m_UpButton, true);
					}
				}
			}
			m_SupplyItemNum = count;
			m_CountInput.text = m_SupplyItemNum.ToString();
			
		}else
		{
			//数値以外（おもに空白）だった場合は初期化
			m_SupplyItemNum = 1;
			m_CountInput.text = m_SupplyItemNum.ToString();
			
			if (m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, false);
			}
			if (!m_UpButton.activeInHierarchy && m_SupplyItemNum < m_Bag.itemCount)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, true);
			}
		}
		
		// The point label is refreshed on every path, using the clamped quantity.
		m_GuildPointLabel.text = m_PaymentValue * m_SupplyItemNum + "GP";
		
	}

	//====================================================
	// 子供がクリックされた
	//====================================================
	public override void OnChildClick(GameObject component)
	{
		// Clicks run as a coroutine so the supply button can wait for SupplyTask to finish.
		StartCoroutine( OnClickTask(component) );
	}

	//====================================================
	// クリックの処理
	//====================================================
	private IEnumerator OnClickTask(GameObject component)
	{
		
		switch (component.name)
		{
			//提示
		case "SupplyButton":
			// Clearing the press flag stops any held repeat before the supply flow starts.
			m_PressFlag = false;
			yield return SupplyTask();
			break;
			
			
			//アイテム数を1つ上げる
		case "UpButton":
			// A click gives one immediate step and restarts the repeat timing at the normal
			// interval.
			m_PressFlag = false;
			m_UpDownFlag = true;
			m_CountTime = 0.0f;
			m_SpeadUpTime = 0.0f;
			m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			NumberChange(m_UpDownFlag);
			break;
			
			
			//アイテム数を1つ下げる
		case "DownButton":
			m_PressFlag = false;
			m_UpDownFlag = false;
			m_CountTime = 0.0f;
			m_SpeadUpTime = 0.0f;
			m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			NumberChange(m_UpDownFlag);
			break;
		}
		
		yield break;
		
	}

	//====================================================
	// インプットチェック完了
	//====================================================
	public override void OnChildSubmit(GameObject component)
	{
		
		// Only the quantity field's submit is checked; this is where a typed value takes effect.
		if (component.name == "CountKeyInput")
		{
			CountCheck();
		}
		
	}

	//====================================================
	// 押し続けて上げ下げ
	//====================================================
	private void Update()
	{
		// Steps the count each frame only while a button is held.
		if (m_PressFlag)
		{
			CountPress(m_UpDownFlag);
		}
	}

	//====================================================
	// プレス状態の変更
	//====================================================
	public override void OnChildPress(GameObject component,bool isPressed )
	{
		
		OnPressTask(component, isPressed);
		
	}

	//====================================================
	// プレスの処理
	//====================================================
	private void OnPressTask(GameObject component, bool isPressed)
	{
		
		switch (component.name)
		{
			//アイテム数を1つ上げる
		case "UpButton":
			// A press starts the hold timing at the normal interval, and a release stops the
			// repeat.
			if (isPressed)
			{
				m_PressFlag = true;
				m_UpDownFlag = true;
				m_CountTime = 0.0f;
				m_SpeadUpTime = 0.0f;
				m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			}else
			{
				m_PressFlag = false;
			}
			break;
			
			//アイテム数を1つ下げる
		case "DownButton":
			if (isPressed)
			{
				m_PressFlag = true;
				m_UpDownFlag = false;
				m_CountTime = 0.0f;
				m_SpeadUpTime = 0.0f;
				m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			}else
			{
				m_PressFlag = false;
			}
			break;
		}
		
	}

	//====================================================
	// 上げ下げ用のカウント
	//====================================================
	private void CountPress(bool in_UpDownFlag)
	{
		
		// Both timers run on frame time. E.g. holding 1.5 s at 0.25 s gives about 6 steps, after
		// which each further 0.05 s adds one.
		m_CountTime += Time.deltaTime;
		m_SpeadUpTime += Time.deltaTime;
		if (m_CountTime >= m_IntervalTime)
		{
			NumberChange(in_UpDownFlag);
			// Reset to zero rather than reduced, so a frame's overshoot past the interval is
			// dropped and at most one step happens per frame.
			m_CountTime = 0.0f;
		}
		if (m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME)
		{
			m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
		}
		
	}
	#region フォーカス関係

	//フォーカスのセットアップを行う
	private void SetFocus()
	{
		// Cross keys move focus over the list from GetFocusObjList, and cancel hands focus back to
		// the bag list panel.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.CROSS_KEYS,
			gameObject);

		m_FocusCom.onCancelKeyAction = () =>
		{
			//アイテム依頼ウィンドウにフォーカスを戻す
			UIFocusManager.RequestFocus(m_PointGetBag.FocusCom);
		};
	}

	/// <summary>
	/// フォーカスを当てるボタンのリストを取得する
	/// </summary>
	/// <returns></returns>
	public List<GameObject> GetFocusObjList()
	{
		// Order here is the focus order: info window, count field, up, down, then the supply
		// button, taken as its label's parent.
		var list = new List<GameObject>();

		//戻る
		list.Add(transform.Find("Disp/InfoWindow").gameObject);
		//個数
		list.Add(m_CountInput.gameObject);

		list.Add(m_UpButton);

		list.Add(m_DownButton);

		//提示
		list.Add(m_SupplyButtonLabel.transform.parent.gameObject);

		return list;
	}

	#endregion
}
