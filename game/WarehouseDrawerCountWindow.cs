/*
 * Lets the player pick how many of a warehouse drawer item to take out, and lock or unlock that
 * item. Init caps the count by the held amount, by the stack limit (raised by a course bonus when
 * the base limit is 99 or more) and by the room left in matching bag stacks. It then greys out OK
 * for locked items and loads the description. OK hides the panel and runs the manager's DrawerTask
 * with the chosen count, while Lock confirms, calls the lock API, shows the result and returns to
 * the main screen. The manager must be set before Start, since SetText reads its text table, and
 * Init must run before any button click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ドロワーからの取り出し画面のカウント部分を管理するクラス
/// </summary>
public class WarehouseDrawerCountWindow : UiPanelControl
{
	// 青カラーコード
	private const string BLUE_COLOR = "[4CCCFF]";

	#region 列挙
	private enum BUTTON_KIND
	{
		UP,		// アップボタン
		DOWN,	// ダウンボタン
	}
	#endregion

	#region 定数
	/// <summary> ボタン間隔（通常はこっち） </summary>
	public const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;

	/// <summary> ボタン間隔（押下時叩き間隔が狭まる処理を行った後） </summary>
	public const float COUNT_INTERVAL_TIME_FAST = 0.05f;
	#endregion

	#region シリアライズ変数
	/// <summary>
	/// Holds the Min/Now/Max range; NowCnt is the amount handed to DrawerTask.
	/// </summary>
	[SerializeField] private CountInput m_CountInput = null;

	[SerializeField] private UISprite m_KeySprite = null;

	[SerializeField] private DispItemBarBase m_DispBar = null;

	/// <summary> ロックボタン文字列 </summary>
	[SerializeField] UILabel m_LockButtonLabel = null;

	/// <summary> OKボタン文字列 </summary>
	[SerializeField] UILabel m_OKButtonLabel = null;
	/// <summary>
	/// The collider Init toggles sits on this sprite's parent, not on the sprite.
	/// </summary>
	[SerializeField] UISprite m_OKButtonSprite = null;

	/// <summary>説明文表示用</summary>
	[SerializeField] private ItemDescPanel m_ItemDescPanel = null;
	#endregion

	#region privateメンバ変数

	/// <summary>
	/// Supplies the text table and the ChangeToMain and DrawerTask coroutines this panel starts.
	/// </summary>
	private WarehouseWindowManager m_Mane = null;

	//説明文選択アイテム情報
	private ItemElement m_ItemInfo;

	/// <summary>
	/// The bag entry being withdrawn; its locked flag decides whether OK works and which way Lock
	/// toggles.
	/// </summary>
	private InventoryListResponsePacket.Bag m_Item;

	//表示してるメッセージ内容
	private string m_Description;

	//フリック操作チェックフラグ
	private bool m_isThumbPush;

	//選択情報
	private int m_WeightMax;
	private int m_NowWeight;
	//拡張時のフレーム数
	private int m_BagNowFrame;

	// 戻るキーが使用できるか
	private bool m_isBackKey;
	
	// 説明文格納
	private ItemDescription.ItemDescInfo m_ItemDescInfo;
	
	private float m_attDeltaTime;

	#endregion

	#region public関数

	/// <summary>
	/// マネージャプロパティ
	/// </summary>
	public WarehouseWindowManager Manager { get { return m_Mane; } set { m_Mane = value; } }

	#endregion

	#region private関数
	/// <summary>
	/// 初期化処理
	/// ウィンドウの初期化処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Back key is usable from the start; PushOK turns it off and OnEnable turns it back on.
		m_isBackKey = true;
		// A 1..1 range keeps the counter valid until Init sets the real limits.
		m_CountInput.MinCnt = 1;
		m_CountInput.NowCnt = 1;
		m_CountInput.MaxCnt = 1;
	}

	//フォーカス設定オブジェクトリストを取得
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		objList.AddRange(m_ItemDescPanel.GetFocusObjList());
		objList.AddRange(m_CountInput.GetFocusObjList());
		// The label's parent is the clickable lock button, so focus goes to it rather than to the
		// label.
		objList.Add(m_LockButtonLabel.transform.parent.gameObject);
		objList.Add(transform.Find("OKButton").gameObject);
		objList.Add(transform.Find("CancelButton").gameObject);
		return objList;
	}

	//表示文字列設定
	private void SetText()
	{
		//タイトル
		transform.Find("TitleLabel").GetComponent<UILabel>().text = m_Mane.m_TextDict[32];
		transform.Find("OKButton/Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[34];
		transform.Find("CancelButton/Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[41];
		transform.Find("CountLabel").GetComponent<UILabel>().text = m_Mane.m_TextDict[33];
	}

	/// <summary>
	/// 初期化処理
	/// 文字列とフォーカスの設定
	/// </summary>
	private void Start()
	{
		//文字列設定
		SetText();

		// Focus order follows the list: description, count controls, lock, OK, cancel.
		UIFocusableComponent selfFocusable = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ROTATION, gameObject );

		GameObject cancelObj = transform.Find("CancelButton").gameObject;

		//外部リンクを登録する
		selfFocusable.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.DownArrowObj, m_ItemDescPanel.ColObj, m_LockButtonLabel.transform.parent.gameObject, null, null));
		// The down arrow, input and up arrow all get the same two neighbours, the description
		// panel and the lock button.
		selfFocusable.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.InputObj, m_ItemDescPanel.ColObj, m_LockButtonLabel.transform.parent.gameObject, null, null));
		selfFocusable.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.UpArrowObj, m_ItemDescPanel.ColObj, m_LockButtonLabel.transform.parent.gameObject, null, null));
		
		selfFocusable.AddItemLinkElem(new UIFocusableItemLinkElem(this.m_LockButtonLabel.transform.parent.gameObject, m_CountInput.InputObj, null, null, null ));
		selfFocusable.AddItemLinkElem(new UIFocusableItemLinkElem( cancelObj, this.m_LockButtonLabel.transform.parent.gameObject, null, null, null ));
	}

	/// <summary>
	/// 指定したエレメントをここに設定する
	/// </summary>
	/// <param name="in_Element"></param>
	public void SetItemElement(ItemElement in_Element)
	{
		// Init overwrites this with a lookup by itemNo, so a value set here before Init does not
		// last.
		m_ItemInfo = in_Element;
	}

	/// <summary>
	/// ボタンが押された際の処理
	/// </summary>
	/// <param name="component">ボタンのゲームオブジェクト</param>
	public override void OnChildClick( GameObject component )
	{
		// Dispatch is by object name, so the scene objects must keep these exact names.
		switch (component.name)
		{
			case ("OKButton"):
				// The coroutine runs on GameSystem.inst because deactivating this GameObject on
				// the next line would stop coroutines started on this panel.
				GameSystem.inst.StartCoroutine(PushOK());
				this.gameObject.SetActive(false);
				break;

			case ("CancelButton"):
				// Cancel leaves hiding the panel to ChangeToMain(false).
				PushCancel();
				break;

			case ("LockButton"):
				GameSystem.inst.StartCoroutine(ClickLock());
				this.gameObject.SetActive(false);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// バックキーが押された時の挙動
	/// </summary>
	public override void OnBackKey()
	{
		// False while DrawerTask runs, so the back key cannot cancel a withdrawal in progress.
		if (m_isBackKey)
		{
			PushCancel();
		}
	}

	/// <summary>
	/// ロックを行なう
	/// </summary>
	/// <returns></returns>
	private IEnumerator ClickLock()
	{
		string message;
		// ロック状態
		if (m_Item.locked == false)
		{
			// The text is picked from the state before toggling: an unlocked item gets the lock
			// prompt plus a red extra line, a locked one gets the unlock prompt.
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_19), m_DispBar.NameLabel.text) + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_20);
		}
		else
		{
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_22), m_DispBar.NameLabel.text);
		}

		// 本当にロックしますか処理
		GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
		ynw.SetModal();
		ynw.SetText(StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_18), message);
		ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.ST_ID_YES), StringTable.GetStringTable(StringTable.TableData.ST_ID_NO));
		// ウィンドウが閉じるまで待つ
		while (YNWindow.activeSelf == true)
		{
			// Polls each frame until the YesNoWindow deactivates itself.
			yield return null;
		}   // Endwhile

		// The answer is read before the window is destroyed.
		bool result = ynw.m_result;
		Destroy(YNWindow);

		// Noなら終了
		if (!result)
		{
			// OnChildClick hid the panel, so a No answer shows it again.
			this.gameObject.SetActive(true);
			yield break;
		}

		/// ロック切り替え
		ServerApiResult res = ServerApiResult.ERROR;
		// Requests the opposite of the current lock state; res stays ERROR unless the callback
		// reports something else.
		yield return CommonApi.ItemLockStart((ServerApiResult lockResult) =>
		{
			res = lockResult;
		},
		m_Item.itemUniqueNo, !m_Item.locked);

		// 結果表示
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetModal();
		if (res == ServerApiResult.OK)
		{
			// The message follows m_Item.locked as it stands after the call: ST_ID_ITEM_23 when
			// true, ST_ID_ITEM_21 when false.
			if (m_Item.locked)
			{
				okw.SetText(StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_18), string.Format(StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_23), m_DispBar.NameLabel.text));
			}
			else
			{
				okw.SetText(StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_18), string.Format(StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_21), m_DispBar.NameLabel.text));
			}
		}
		else
		{
			// Any result other than OK gets the same failure text.
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_18), StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_25));
		}

		while (okWindow.activeSelf == true)
		{
			yield return null;
		}
		// Once the result window closes, the panel returns to the main screen with true, unlike
		// cancel's false.
		Destroy(okw.gameObject);

		// メイン画面へ戻る
		GameSystem.inst.StartCoroutine(m_Mane.ChangeToMain(true));
		yield break;
	}

	/// <summary>
	/// OKを確認した際の処理
	/// </summary>
	private IEnumerator PushOK()
	{
		// Locked items do nothing here; Init also disables OK's collider for them.
		if (m_Item.locked)
		{
			yield break;
		}

		// Blocks the back key before the withdrawal starts.
		ButtonOnOff(false);
		yield return GameSystem.inst.StartCoroutine(m_Mane.DrawerTask(m_Item, m_ItemInfo, m_CountInput.NowCnt));
	}

	/// <summary>
	/// キャンセルを確認した際の処理
	/// </summary>
	private void PushCancel()
	{
		GameSystem.inst.StartCoroutine(m_Mane.ChangeToMain(false));
	}

	/// <summary>
	/// 外部からマネージャクラスをここに格納する
	/// </summary>
	/// <param name="in_Mane"></param>
	public void SetManeger(WarehouseWindowManager in_Mane)
	{
		m_Mane = in_Mane;
	}

	/// <summary>
	/// bag is only read, to find stacks of the same item already held.
	/// </summary>
	public void Init(InventoryListResponsePacket.Bag in_item, ref InventoryListResponsePacket.Bag[] bag)
	{
		m_Item = in_item;
		m_ItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find( in_item.itemNo );
		// 初期化
		m_CountInput.MaxCnt = m_CountInput.NowCnt = in_item.itemCount;
		m_CountInput.MinCnt = 1;

		// The bonus applies only to base limits of 99 or more: a base of 20 stays 20, while a base
		// of 99 with a bonus of 50 becomes 149.
		int maxStack = m_ItemInfo.maxStack + (m_ItemInfo.maxStack >= 99 ? MyPageCourseInfo.GetBagItemStackAddValue(AccountInfo.inst.user_course_types) : 0);
		// スタック上限を超える場合は上限に合わせる
		if (maxStack < m_CountInput.MaxCnt)
		{
			// Holding 200 with a limit of 149 gives 149. For stackable items, each bag entry with
			// the same itemNo whose count plus NowCnt exceeds the limit then lowers both to the
			// room left, e.g. 149 - 100 = 49. With several matches, each is checked against the
			// already lowered value. Items with maxStack 1 skip this step.
			m_CountInput.MaxCnt = m_CountInput.NowCnt = maxStack;
		}

		// スタック可
		if (m_ItemInfo.maxStack != 1)
		{
			// 既に所持している数を足した値計算
			for (int i = 0; i < bag.Length; i++)
			{
				// アイテム番号が一致
				if (m_Item.itemNo == bag[i].itemNo)
				{
					// 超える場合
					if ((maxStack) < m_CountInput.NowCnt + bag[i].itemCount)
					{
						// マックス値に変更
						m_CountInput.MaxCnt = m_CountInput.NowCnt = maxStack - bag[i].itemCount;
					}
				}
			} // EndFor
		}

		if (in_item.locked)
		{
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonSprite.color = Color.gray;
			// Disabling the collider stops OK from being clicked; the gray colours only show that
			// state.
			m_OKButtonSprite.cachedTransform.parent.GetComponent<Collider>().enabled = false;

			m_LockButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_24);	// ロックを解除する
			// The key icon is shown only for locked items.
			m_KeySprite.enabled = true;
		}
		else
		{
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
			m_OKButtonSprite.cachedTransform.parent.GetComponent<Collider>().enabled = true;

			m_LockButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_ID_ITEM_18);		// ロックする
			m_KeySprite.enabled = false;
		}

		DescSet();
	}

	/// <summary>
	/// 説明文設定
	/// </summary>
	private void DescSet()
	{
		// Loaded asynchronously on this panel; the callback fills the description panel and the
		// item bar, and resets m_attDeltaTime.
		StartCoroutine(ItemDescription.SetDescription(m_Item, 0, (ret) =>
		{
			this.m_ItemDescInfo = ret;
			this.m_attDeltaTime = 0f;
			this.m_ItemDescPanel.DescText = ret.desc;
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
			m_DispBar.SetItemDescInfo(ret, item);
		}));
	}

	/// <summary>
	/// 有効になった際の処理
	/// </summary>
	private void OnEnable()
	{
		// Runs each time the panel is shown again, undoing the ButtonOnOff(false) from PushOK.
		ButtonOnOff(true);
	}

	void ButtonOnOff(bool isFlag)
	{
		m_isBackKey = isFlag;
	}

	/// <summary>
	/// オブジェクトの表示位置の変更
	/// </summary>
	/// <param name="in_Pos">座標ベクター</param>
	public void SetPos(Vector3 in_Pos)
	{
		this.transform.localPosition = new Vector3(in_Pos.x, in_Pos.y, in_Pos.z);
	}

	#endregion
}
