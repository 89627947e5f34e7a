/*
 * Lets the player pick a count of one bag entry, then either draws that many out of storage or
 * moves them to the garage through a server call. Create builds the prefab, Init fills labels and
 * calls SetInfo, which looks up the item data, starts an asynchronous description fill, resets the
 * count to the whole bag amount and lays out the buttons for a pet or an item. Clicks arrive
 * through OnChildClick and run as coroutines, while presses set flags that Update reads every
 * frame to repeat NumberChange. m_Bag, element and m_NowCount are shared by every step, and every
 * exit reports a WindowResult through the stored callback and destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionRewardItemCountWindow : UiPanelControl
{

    /// <summary>
    /// Holds the result dialog while it is open, so OnBackKey can ignore the back key until it
    /// closes.
    /// </summary>
    private GameObject dialog { get; set; }

	public static EvolutionRewardItemCountWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag)
	{
		string prefab_path = "ui/EvolutionDungeonController/EvolutionRewardItemCountWindow";
		// Init relies on Awake having already created m_itemIcon and m_FocusCom, because SetInfo
		// uses both.
		EvolutionRewardItemCountWindow window = CommonApiBase.CreateUi("UI Root (2D)", prefab_path).GetComponent<EvolutionRewardItemCountWindow>();
		window.Init(res, in_bag);
		return window;
	}

	//初期化
	private void Init(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag)
	{
		m_Result = res;
		m_Bag = in_bag;
		m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)1958);
		this.element = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.m_Bag.itemNo);
        // For items this label is overwritten again by ChangeItemDisp inside SetInfo, so only the
        // pet text set here survives.
        if (this.element.isPet)
        {
            m_AcceptButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2994);
        }
        else {
            m_AcceptButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1960);
        }
		Vector3 vec = this.transform.localPosition;
		// Only X is moved, to half the root width minus 265; with a width of 1280 that gives 640 -
		// 265 = 375, and Y and Z are kept.
		this.transform.localPosition = new Vector3(GameSystemBase.UIRootWidth / 2f - 265f, vec.y, vec.z);
		SetInfo(m_Bag);
	}

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_AcceptButtonLabel;

	[SerializeField]
	private UILabel m_SendStorageButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	//配置メソッド
	protected override void Awake()
	{
		base.Awake();
		m_CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)819);
		m_SendStorageButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3771);
		m_NumberTextLabel.text = StringTable.GetStringTable((StringTable.TableData)812);
		// The icon and the focus list are built once here, and SetInfo later fills and refreshes
		// them for each bag.
		this.m_itemIcon = ItemIcon.Create(this.m_itemIconRoot);
		this.CommonParts.GetRankIcon(this.m_RankRoot, this.m_SlashLabel);
		SetFocus();
	}

	//表示物の設定
	public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
	{
        // The connect dialog is removed only inside the description callback, so it stays up until
        // the coroutine delivers the text.
        CommonUtilBase.CreateConnectDialog();
		this.m_Bag = in_Bag;
		this.element = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.m_Bag.itemNo);
		this.m_itemIcon.SetItemInfo(this.element);
		// The callback runs later, so the count and button setup below finishes before these
		// labels are filled.
		StartCoroutine(ItemDescription.SetDescription(m_Bag, 0, delegate(ItemDescription.ItemDescInfo dec)
		{
			if (this.element.isPet)
			{
				this.m_ItemDetailLabel.text = this.element.jpDescription + "\n\n";
			}
			else
			{
				this.m_ItemDetailLabel.text = dec.desc;
			}


            this.m_ItemNameLabel.text = dec.name;
			this.m_ItemEffectLabel.text = dec.param;
			this.CommonParts.SetDescription(dec);
			// An empty icon name hides the element sprite instead of showing a blank one.
			if (dec.attIconName != string.Empty)
			{
				this.m_ElementIcon.enabled = true;
				this.m_ElementIcon.spriteName = dec.attIconName;
			}
			else
			{
				this.m_ElementIcon.enabled = false;
			}

			// The collider is enabled only when the detail text is taller than the bar window
			// minus 10 units; with a label height of 20 at scale 10 (200) against a window scale
			// of 180 (limit 170), it is enabled.
			if(m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y <= (m_BarWindow.transform.localScale.y - 10f))  
			{
				m_BarWindow.GetComponent<Collider>().enabled = false;
			}
			else
			{
				m_BarWindow.GetComponent<Collider>().enabled = true;
			}
            CommonUtilBase.DeleteConnectDialog();
        }
		));
        
       
        	
		// The count starts at the full bag amount, so Up is always hidden here, and Down shows
		// only when there is more than one; with an itemCount of 1 both stay hidden.
		m_NowCount = m_Bag.itemCount;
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
		this.m_CountTime = 0f;
		this.m_SpeadUpTime = 0f;
		m_FocusCom.SetParts(GetFocusObjList(), true);
		if (this.element.isPet)
		{
			ChangePetDisp();
		}
		else
		{
			ChangeItemDisp();
		}
	}

	//アイテム用の表示変更
	private void ChangeItemDisp()
	{
		m_AcceptButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3770);
		// The item layout puts accept and garage side by side at y -265, with cancel centred below
		// them.
		m_AcceptButton.transform.localPosition = new Vector3(-140f, -265f, 0f);
		m_SendGarageButton.transform.localPosition = new Vector3(140f, -265f, 0f);
		m_CancelButton.transform.localPosition = new Vector3(0f, -345f, 0f);
	}

	//ペット用の表示変更
	private void ChangePetDisp()
	{
		m_AcceptButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2994);
		// The pet layout hides the garage button and puts accept and cancel side by side on the
		// lower row.
		m_AcceptButton.transform.localPosition = new Vector3(-140f, -345f, 0f);
		m_SendGarageButton.gameObject.SetActive(false);
		m_CancelButton.transform.localPosition = new Vector3(140f, -345f, 0f);
	}

	//ガレージに転送
	private IEnumerator MoveToGarage()
	{
		CommonUtilBase.CreateConnectDialog();
		// The result starts as FAIL, and results other than the cases listed below open no dialog,
		// so the window stays open.
		ServerApiResult result = ServerApiResult.SERVERAPI_FAIL;
		// Moves m_NowCount of this unique item from the Evolution_Item inventory to the Garage.
		yield return CommonApi.MoveToGarageStart(delegate(ServerApiResult res)
		{
			result = res;
		}, InventoryType.Evolution_Item, m_Bag.itemUniqueNo, m_NowCount, InventoryType.Garage);
		CommonUtilBase.DeleteConnectDialog();
		string descKeyText = string.Empty;
		switch (result)
		{
			case ServerApiResult.SERVERAPI_SUCCESS:
				descKeyText = string.Format(StringTable.GetStringTable((StringTable.TableData)1955), this.element.jpName,m_NowCount);
				// Storing the dialog makes the back key inert, and pressing OK closes this window
				// with CLOSE_WINDOW.
				this.dialog = OkWindowExec.Create(delegate(bool res)
					{
						m_Result(GameConstants.WindowResult.CLOSE_WINDOW);
						Destroy(base.gameObject);
					}, StringTable.GetStringTable((StringTable.TableData)1950), descKeyText).gameObject;
				break;
			case ServerApiResult.SERVERAPI_GARAGE_COUNT_OVER:
			case ServerApiResult.SERVERAPI_GARAGE_COUNT_FILLED:
				descKeyText = StringTable.GetStringTable((StringTable.TableData)1956);
				this.dialog = OkWindowExec.Create(delegate(bool res)
					{
						m_Result(GameConstants.WindowResult.CLOSE_WINDOW);
						Destroy(base.gameObject);
					}, StringTable.GetStringTable((StringTable.TableData)1950), descKeyText).gameObject;
				break;
		}
		yield break;
	}

	//アイテムの引き出し
	private IEnumerator ItemDrawer()
	{
        CommonUtilBase.CreateConnectDialog();
        ServerApiResult s_res = ServerApiResult.SERVERAPI_FAIL;
		yield return CommonApi.MoveFromGarageStart(delegate(ServerApiResult moveResult)
		{
			s_res = moveResult;
		}, InventoryType.Evolution_Item, m_Bag.itemUniqueNo, m_NowCount);
        CommonUtilBase.DeleteConnectDialog();
		// The element is looked up again, so the message and the quest update below use the
		// current bag's item.
		this.element = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.m_Bag.itemNo);
		string descKeyText = string.Empty;
		switch (s_res)
		{
			case ServerApiResult.SERVERAPI_SUCCESS:
            descKeyText = string.Format(StringTable.GetStringTable((StringTable.TableData)2985), this.element.jpName, m_NowCount);
            // Pets get a message built from the name alone, replacing the one that has the count.
            if (this.element.isPet) {
                descKeyText = string.Format(StringTable.GetStringTable((StringTable.TableData)2995), this.element.jpName);
            }
           
                this.dialog = OkWindowExec.Create(delegate (bool res)
                {
                    m_Result(GameConstants.WindowResult.CLOSE_WINDOW);
                    Destroy(base.gameObject);
                }, StringTable.GetStringTable((StringTable.TableData)1962), descKeyText).gameObject;
                // Quest progress is told the item number and count only on success.
                SceneManager.questProgressManager.SetTargetItemInfo(element.itemNo, m_NowCount);
				break;

			// A full storage and a full bag each get their own message, and both close the window
			// on OK.
			case ServerApiResult.SERVERAPI_STORAGE_COUNT_OVER:
			case ServerApiResult.SERVERAPI_STORAGE_COUNT_FILLED:
				descKeyText = StringTable.GetStringTable((StringTable.TableData)1964);
				this.dialog = OkWindowExec.Create(delegate(bool res)
					{
						m_Result(GameConstants.WindowResult.CLOSE_WINDOW);
						Destroy(base.gameObject);
					}, StringTable.GetStringTable((StringTable.TableData)1962), descKeyText).gameObject;
				break;
			case ServerApiResult.SERVERAPI_BAG_COUNT_OVER:
			case ServerApiResult.SERVERAPI_BAG_COUNT_FILLED:
				descKeyText = StringTable.GetStringTable((StringTable.TableData)1965);
				this.dialog = OkWindowExec.Create(delegate(bool res)
				{
					m_Result(GameConstants.WindowResult.CLOSE_WINDOW);
					Destroy(base.gameObject);
				}, StringTable.GetStringTable((StringTable.TableData)1962), descKeyText).gameObject;
				break;
		}
	}

	//『-』ボタンもしくは『+』ボタンが押された時の処理
	public void NumberChange(bool in_UpDownFlag)
	{
		if (in_UpDownFlag)
		{
			// Any step up leaves room to step down, so Down is shown first.
			if (!this.m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(this.m_DownButton, true);
			}
			// The count is capped at the bag amount, and Up hides on reaching it; with 5 items, a
			// count of 4 goes to 5 and Up disappears.
			if (this.m_NowCount < m_Bag.itemCount)
			{
				this.m_NowCount++;
				this.m_CountInput.text = this.m_NowCount.ToString();
				if (this.m_NowCount == m_Bag.itemCount)
				{
					CommonUtilBase.SetActiveRecursively(this.m_UpButton, false);
				}
			}
			else if (this.m_UpButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(this.m_UpButton, false);
			}
		}
		else
		{
			if (!this.m_UpButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(this.m_UpButton, true);
			}
			// The floor is 1, and Down hides on reaching it, so a hold that repeats past the end
			// only keeps the button hidden.
			if (this.m_NowCount > 1)
			{
				this.m_NowCount--;
				this.m_CountInput.text = this.m_NowCount.ToString();
				if (this.m_NowCount == 1)
				{
					CommonUtilBase.SetActiveRecursively(this.m_DownButton, false);
				}
			}
			else if (this.m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(this.m_DownButton, false);
			}
		}
	}

	//入力欄の個数チェック
	public void CountCheck()
	{
		// Typed input is clamped into 1..itemCount and the buttons are synced with it. With 10
		// items, "25" becomes 10 and "0" becomes 1, and text that does not parse also resets to 1.
		int count = 0;
		if (int.TryParse(m_CountInput.text, out count))
		{
			// Strictly between 1 and the bag amount, both buttons are usable.
			if (count < m_Bag.itemCount && count > 1)
			{
				if (!this.m_UpButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(this.m_UpButton, true);
				}
				if (!this.m_DownButton.activeInHierarchy)
				{
					CommonUtilBase.SetActiveRecursively(this.m_DownButton, true);
				}
			}
			else
			{
				if (count >= m_Bag.itemCount)
				{
					count = m_Bag.itemCount;
					if (this.m_UpButton.activeInHierarchy)
					{
						CommonUtilBase.SetActiveRecursively(this.m_UpButton, false);
					}
					if (!this.m_DownButton.activeInHierarchy && count > 1)
					{
						CommonUtilBase.SetActiveRecursively(this.m_DownButton, true);
					}
				}
				// This also runs after the upper clamp; with an itemCount of 1 and "3" typed, the
				// count becomes 1 and both buttons end up hidden.
				if (count <= 1)
				{
					count = 1;
					if (this.m_DownButton.activeInHierarchy)
					{
						CommonUtilBase.SetActiveRecursively(this.m_DownButton, false);
					}
					if (!this.m_UpButton.activeInHierarchy && count < m_Bag.itemCount)
					{
						CommonUtilBase.SetActiveRecursively(this.m_UpButton, true);
					}
				}
			}
			this.m_NowCount = count;
			this.m_CountInput.text = this.m_NowCount.ToString();
		}
		else
		{
			this.m_NowCount = 1;
			this.m_CountInput.text = this.m_NowCount.ToString();
			if (this.m_DownButton.activeInHierarchy)
			{
				CommonUtilBase.SetActiveRecursively(this.m_DownButton, false);
			}
			if (!this.m_UpButton.activeInHierarchy && this.m_NowCount < m_Bag.itemCount)
			{
				CommonUtilBase.SetActiveRecursively(this.m_UpButton, true);
			}
		}
	}

	//ダイアログなどから受け取る
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	//別窓で処理をする用
	private IEnumerator OnClickTask(GameObject component)
	{
		// The button is chosen by its GameObject name, so renaming a button in the prefab breaks
		// this dispatch.
		string name = component.name;
		if (name != null)
		{

			if (!(name == "AcceptButton"))
			{
				if (!(name == "SendStorageButton"))
				{
					if (!(name == "CancelButton"))
					{
						if (!(name == "UpButton"))
						{
							if (name == "DownButton")
							{
								// A click clears the hold state so Update stops repeating, then
								// steps once in the chosen direction.
								this.m_PressFlag = false;
								this.m_UpDownFlag = false;
								this.m_CountTime = 0f;
								this.m_SpeadUpTime = 0f;
								this.m_IntervalTime = this.COUNT_INTERVAL_TIME_NORMAL;
								NumberChange(this.m_UpDownFlag);
							}
						}
						else
						{
							this.m_PressFlag = false;
							this.m_UpDownFlag = true;
							this.m_CountTime = 0f;
							this.m_SpeadUpTime = 0f;
							this.m_IntervalTime = this.COUNT_INTERVAL_TIME_NORMAL;
							NumberChange(this.m_UpDownFlag);
						}
					}
					else
					{
						// Cancel reports RIGHT_BUTTON, the same result that the back key gives.
						m_Result(GameConstants.WindowResult.RIGHT_BUTTON);
						Destroy(base.gameObject);
					}
				}
				else
				{
					// Waiting on the coroutine keeps this task alive until the server call and its
					// dialog setup finish.
					yield return MoveToGarage();
				}
			}
			else
			{
				yield return ItemDrawer();
			}
		}
	}

	//アンドロイドのバックボタンを押した時の処理
	public override void OnBackKey()
	{
		// While a result dialog exists the back key does nothing; otherwise it acts like Cancel.
		if (dialog)
		{
			return;
		}
		m_Result(GameConstants.WindowResult.RIGHT_BUTTON);
		Destroy(base.gameObject);
	}

	//Updateメソッド
	private void Update()
	{
		// Repeating runs only while OnPressTask has marked a button as held.
		if (!this.m_PressFlag)
		{
			return;
		}
		CountPress(m_UpDownFlag);
	}

	//押しているかどうか
	public override void OnChildPress(GameObject component, bool isPressed)
	{
		OnPressTask(component, isPressed);
	}

	//長押し時の個数変更処理用
	private void OnPressTask(GameObject component, bool isPressed)
	{
		// Starting a press restarts both timers at the normal interval, and releasing it only
		// clears the flag.
		switch (component.name)
		{
			case "UpButton":
				if (isPressed)
				{
					this.m_PressFlag = true;
					this.m_UpDownFlag = true;
					this.m_CountTime = 0f;
					this.m_SpeadUpTime = 0f;
					this.m_IntervalTime = this.COUNT_INTERVAL_TIME_NORMAL;
				}
				else
				{
					this.m_PressFlag = false;
				}
				break;
			case "DownButton":
				if (isPressed)
				{
					this.m_PressFlag = true;
					this.m_UpDownFlag = false;
					this.m_CountTime = 0f;
					this.m_SpeadUpTime = 0f;
					this.m_IntervalTime = this.COUNT_INTERVAL_TIME_NORMAL;
				}
				else
				{
					this.m_PressFlag = false;
				}
				break;
		}
	}

	//実際に個数変更を検知する処理
	private void CountPress(bool in_UpDownFlag)
	{
		// A held button steps every 0.25 s, and after 1.5 s it switches to every 0.05 s. Only one
		// step can happen per frame, so the fast rate is also limited by the frame rate.
		m_CountTime += Time.deltaTime;
		m_SpeadUpTime += Time.deltaTime;
		if (m_CountTime >= m_IntervalTime)
		{
			NumberChange(in_UpDownFlag);
			m_CountTime = 0f;
		}
		if (m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME)
		{
			m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
		}
	}

	//フォーカスがかかっているものに移動をかける
	private void SetFocus()
	{
		// Focus moves horizontally through the list, in the order that GetFocusObjList returns.
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
	}

	//パーツのリスト取得（フォーカスがかかっているのがここで取得しているものだけ）
	private List<GameObject> GetFocusObjList()
	{
		// The order here sets the focus order; the garage button is not in the list, so focus
		// cannot reach it.
		List<GameObject> list = new List<GameObject>();
		list.Add(base.transform.Find("Disp/InfoWindow").gameObject);
		list.Add(base.transform.Find("UpButton").gameObject);
		list.Add(m_CountInput.gameObject);
		list.Add(base.transform.Find("DownButton").gameObject);
		list.Add(m_AcceptButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}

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

	[SerializeField]
	private GameObject m_AcceptButton;

	[SerializeField]
	private GameObject m_SendGarageButton;

	[SerializeField]
	private GameObject m_CancelButton;
    /// <summary>
    /// 増減ボタンの制限用
    /// </summary>
    #region Private Member

    // 各時間
    private float m_CountTime;

    /// <summary>
    /// Seconds a button must be held before repeating switches to the fast interval.
    /// </summary>
    private readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;

    // 個数調節時間
    private float m_SpeadUpTime;

    /// <summary>
    /// The repeat interval in use now: NORMAL at the start of a press, FAST once the hold passes
    /// the change time.
    /// </summary>
    private float m_IntervalTime;

    private readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;

    private readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;

    // 個数調整フラグ
    private bool m_PressFlag;

    /// <summary>
    /// The direction of the held button: true steps up, false steps down.
    /// </summary>
    private bool m_UpDownFlag;

    // 現在個数
    private int m_NowCount;

    /// <summary>
    /// Created in Awake and given a fresh parts list by SetInfo.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    #endregion

    [SerializeField]
    private GameObject m_BarWindow;

    [SerializeField]
    private UILabel m_NumberTextLabel;

    [SerializeField]
    private UILabel m_ItemNameLabel;

    [SerializeField]
    private UILabel m_ItemDetailLabel;

    [SerializeField]
    private UILabel m_ItemEffectLabel;

    [SerializeField]
    private UISprite m_ElementIcon;

    [SerializeField]
    private Transform m_itemIconRoot;

    /// <summary>
    /// The bag entry being shown; its itemCount is the upper bound for every count check.
    /// </summary>
    private InventoryListResponsePacket.Bag m_Bag;

    private ItemElement element;

    /// <summary>
    /// Called exactly once, just before this window destroys itself.
    /// </summary>
    private Action<GameConstants.WindowResult> m_Result;

    protected ItemBarCommonParts CommonParts;

    private ItemIcon m_itemIcon;

}
