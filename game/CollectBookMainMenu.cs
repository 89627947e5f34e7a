/*
 * Shows the main page of a collection book, with one bar per category labelled with its registered
 * count, and manages the viewing permission the owner picks. Create builds the panel, Awake sets
 * texts, hides optional buttons and sets up focus, and Init, run as a coroutine, fetches the
 * permission for the owner's book, then lays out the buttons and bars. Clicks reach OnChildClick
 * by child object name and are passed to CollectBookMenuManager, which owns the item data and the
 * menu changes. The permission is only changed locally while the panel is open and is sent to the
 * server in ClickClose, just before the manager closes the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectBookMainMenu : UiPanelControl
{
	/// <summary>
	/// ClickOpenSetting cycles through these values by their integer order, using MAX as the count,
	/// so MAX must stay last and is never itself a setting.
	/// </summary>
	public enum CollectOpenSetting
	{
		OPEN = 0,
		FRIEND,
		HIDE,

		MAX,
	}

	/// <summary>
	/// Both keys are PlayerPrefs integers, and ButtonUpdate treats any nonzero value as enabling
	/// the button.
	/// </summary>
	public const string BOOKMARK_OPEN_FLAG_KEY = "CollectBookFlagBookMark"; // ブックマークボタンを見れる状態にするかのフラグキー
	public const string SEARCH_OPEN_FLAG_KEY = "CollectBookFlagSearchMark"; // 検索機能ボタンを表示に、画像化もそれ用の物の見れるようにするかのフラグキー

	// 外部参照
	[SerializeField] private GameObject			m_BookMarkButton;
	[SerializeField] private GameObject			m_SearchButton;
	[SerializeField] private GameObject			m_RegistButton;
	[SerializeField] private GameObject			m_OpenSettingButton;
	[SerializeField] private UILabel				m_TitleLabel;
	[SerializeField] private UILabel				m_RegistButtonLabel;
	[SerializeField] private UILabel				m_BookMarkButtonLabel;
	[SerializeField] private UILabel				m_SearchButtonLabel;
	[SerializeField] private UILabel				m_OpenSettingButtonLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
	[SerializeField] private UILabel				m_CatLabel;		// カテゴリ
	[SerializeField] private UILabel				m_TotalRegistLabel;
	[SerializeField] private UILabel				m_TotalRegistValLabel;
	[SerializeField] private UILabel				m_OpenSettingLabel;
	[SerializeField] private UISprite				m_RegistButtonSprite;
	[SerializeField] private UISprite				m_OpenSettingButtonSprite;
	[SerializeField] private ScrollBarPanel			m_ScrollBarPanel;

	// 外部アクセスアトリビュート
	public CollectOpenSetting	OpenSetting { get { return m_OpenSetting; } }
	/// <summary>
	/// Lets the manager overwrite the total count label that Init fills from TotalCompItemNum.
	/// </summary>
	public string TotalRegistValLabelText { set { m_TotalRegistValLabel.text = value; } }

	// ローカル変数
	private CollectOpenSetting	m_OpenSetting;	// 公開設定
	/// <summary>
	/// Holds one bar per category, in the key order of AssortItemDic, and is replaced by the list
	/// that CreateAndSetBar hands back.
	/// </summary>
	private List<NameBar>		m_BarList;		// グリッド配置に作った物
	private CollectBookMenuManager	m_Mane;
	/// <summary>
	/// Gates OnBackKey so the back key cannot close the panel while Init is loading or while
	/// ClickClose is already running.
	/// </summary>
	private bool				m_IsBackKey;

    [SerializeField]
    private GameObject m_helpBookButton;
    private HelpBookElement helpBookElement;

    //==============================================================
    // 初期化
    //==============================================================

    //--------------------------------------------------------------
    /// <summary>
    /// 生成
    /// </summary>
    //--------------------------------------------------------------
    public static CollectBookMainMenu Create()
	{
		// Loads the prefab under the UI root and registers its GameObject with
		// CommonApiBase.AddDeleteUIObject.
		var ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/" + "CollectBook/CollectBookMainMenu").GetComponent<CollectBookMainMenu>();
		CommonApiBase.AddDeleteUIObject(ui.gameObject);
		return ui;
	}

	//--------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	//--------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();

		// Labels are set before ButtonUpdate, which later replaces the open setting label with the
		// text for the current value.
		SetText();

		// The list must exist before SetFocus below, because GetFocusObjList loops over it, and at
		// this point it is still empty, so focus covers only the buttons.
		m_BarList = new List<NameBar>();
		m_Mane = CollectBookMenuManager.Inst;
		m_OpenSetting = CollectOpenSetting.OPEN;
		
		m_SearchButton.SetActive(false);	

		m_BookMarkButton.SetActive(false);
		m_IsBackKey = true;

        // The help button stays visible only when a content invite entry exists for this window,
        // is enabled, and its help_book_id finds a help book entry.
        ContentInviteElement? contentData = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.CollectBookMainMenu);
        if (contentData != null )
        {
            if (contentData.Value.isEnable)
            {
                this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentData.Value.help_book_id);
            }
        }

        if(this.helpBookElement == null )
        {
            this.m_helpBookButton.SetActive(false);
        }

        SetFocus();
	}

	//--------------------------------------------------------------
	/// <summary>
	/// テキストセット
	/// </summary>
	//--------------------------------------------------------------
	private void	SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_TitleBar);
		m_RegistButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_RegistDescription);
		m_BookMarkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_BookMarkDescription);
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_DefaultSearch);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Ok);
		m_CatLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_CatLabel);
		m_OpenSettingLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSetteing);
		m_TotalRegistLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_TotalRegist);
		m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSettingButton_Open);
    }

	//--------------------------------------------------------------
	/// <summary>
	/// 立ち上げ下処理
	/// </summary>
	/// <returns>The init.</returns>
	//--------------------------------------------------------------
	public IEnumerator	Init()
	{
		// The back key is blocked while the connect dialog is up and is enabled again only after
		// the bars exist.
		m_IsBackKey = false;

		CommonUtilBase.CreateConnectDialog();

		// 自分の図鑑なら権限情報の取得
		if (m_Mane.IsOwn == true)
		{
			// Only the owner's book asks for the current permission, and the callback maps its
			// second argument onto the local enum, so another player's book keeps OPEN from Awake.
			yield return CommonApi.CollectBookPermissionGet(
				(result, permission) =>
				{
					switch (permission)
					{
						case CollectBookPermissionGetResponse.AccessPermission.OPEN:
							m_OpenSetting = CollectOpenSetting.OPEN;
							break;

						case CollectBookPermissionGetResponse.AccessPermission.FRIEND_ONLY:
							m_OpenSetting = CollectOpenSetting.FRIEND;
							break;

						case CollectBookPermissionGetResponse.AccessPermission.CLOSE:
							m_OpenSetting = CollectOpenSetting.HIDE;
							break;
					}
				},
				m_Mane.OpenCharaNo);
		}

		// ButtonUpdate runs after the permission request so the open setting label shows the value
		// that was just fetched.
		ButtonUpdate();
		CreateBar();
		m_TotalRegistValLabel.text = m_Mane.TotalCompItemNum.ToString();

		CommonUtilBase.DeleteConnectDialog();

		m_IsBackKey = true;
		// Bars now exist, so the focus parts are rebuilt to include them after the buttons
		// SetFocus added in Awake.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	//--------------------------------------------------------------
	/// <summary>
	/// バー作成
	/// </summary>
	//--------------------------------------------------------------
	private void	CreateBar()
	{
		// Old bars are removed and the list is emptied first, so calling CreateBar again does not
		// leave stale bars.
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();

		m_ScrollBarPanel.CreateAndSetBar<NameBar>((bar, idx) =>
				{
					// BarIdx is one based: the first of three categories gets 1, the last gets 3.
					bar.BarIdx = idx + 1;
				},
			(list) =>
			{
				m_BarList = list;
			},
			m_Mane.AssortItemDic.Count,
			NameBar.ResPath,
			this);

		// CreateAndSetBar makes exactly AssortItemDic.Count bars, which is the number of entries
		// UpdateBar then indexes.
		UpdateBar();
    }

	//--------------------------------------------------------------
	/// <summary>
	/// カテゴリ(=バー)の更新処理
	/// </summary>
	//--------------------------------------------------------------
	public void UpdateBar()
	{
		// Pairs the i-th dictionary key with the i-th bar, so the bar count must be at least the
		// key count; a key such as "Fish" with 4 registered items shows "Fish (4)".
		var i = 0;
		foreach (string key in m_Mane.AssortItemDic.Keys)
		{
			var bar = m_BarList[i];
			bar.NameText = key;
			bar.NameText += " (" + m_Mane.GetRegistItemNum(key) + ")";
			// ExAttr1 keeps the plain category key without the count suffix, which ClickBar later
			// passes to the manager.
			bar.ExAttr1 = key;
			++i;
		}

		m_ScrollBarPanel.ScrollReset(false);
	}

	//--------------------------------------------------------------
	/// <summary>
	/// ボタン更新処理
	/// </summary>
	//--------------------------------------------------------------
	private void	ButtonUpdate()
	{
		// 自分の図鑑なら
		if (m_Mane.IsOwn == true)
		{
			// 登録を行うには、まず1つは登録されていないと行えない。
			// 紙モード中のできない
			if (m_Mane.IsHaveRegistItem == true && m_Mane.IsUsePaperMode == false)
			{
				m_RegistButtonLabel.color = Color.white;
				m_RegistButtonSprite.color = Color.white;
				m_RegistButton.GetComponent<Collider>().enabled = true;
			}
			else
			{
				m_RegistButtonLabel.color = Color.gray;
				m_RegistButtonSprite.color = Color.gray;
				m_RegistButton.GetComponent<Collider>().enabled = false;
			}


			// ブックマーク
			if ( PlayerPrefs.GetInt(BOOKMARK_OPEN_FLAG_KEY,0) != 0 )
			{
				// The bookmark button appears only when the unlock flag is set, a bookmarked item
				// number is stored, and that item is registered.
				int bookMarkItemNo = PlayerPrefs.GetInt("CollectBookBookMarkItemNo", 0);
				if ( bookMarkItemNo != 0 && m_Mane.IsRegistItem(bookMarkItemNo) )
				{
					m_BookMarkButton.SetActive(true);
				}
				else
				{
					m_BookMarkButton.SetActive(false);
				}
			}
			else
			{
				m_BookMarkButton.SetActive(false);
			}
			
			// 検索
			if ( PlayerPrefs.GetInt(SEARCH_OPEN_FLAG_KEY,0) != 0 )
			{
				m_SearchButton.SetActive(true);
			}
			else
			{
				m_SearchButton.SetActive(false);
			}
			
			switch (m_OpenSetting)
			{
				case CollectOpenSetting.OPEN:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSettingButton_Open);
					break;
				
				case CollectOpenSetting.FRIEND:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSettingButton_FriendOnly);
					break;
				
				case CollectOpenSetting.HIDE:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSettingButton_Hide);
					break;
			}

			// 紙モード中は設定をいじれない
			if (m_Mane.IsUsePaperMode == true)
			{
				m_OpenSettingButtonSprite.color = Color.gray;
				m_OpenSettingButtonLabel.color = Color.gray;
				// The collider sits on the label's parent, which is the button object itself.
				m_OpenSettingButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
				m_OpenSettingLabel.color = Color.gray;
			}
		}
		else
		{
			// For another player's book, registration and the permission button are always
			// disabled, while the label still shows the current value.
			m_RegistButtonLabel.color = Color.gray;
			m_RegistButtonSprite.color = Color.gray;
			m_RegistButton.GetComponent<Collider>().enabled = false;

			m_OpenSettingButtonSprite.color = Color.gray;
			m_OpenSettingButtonLabel.color = Color.gray;
			m_OpenSettingButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
			m_OpenSettingLabel.color = Color.gray;

			switch (m_OpenSetting)
			{
				case CollectOpenSetting.OPEN:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSettingButton_Open);
					break;
				
				case CollectOpenSetting.FRIEND:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSettingButton_FriendOnly);
					break;
				
				case CollectOpenSetting.HIDE:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSettingButton_Hide);
					break;
			}
			
			// 自分の図鑑じゃないなら、ブックマーク無効
			m_BookMarkButton.SetActive(false);
			
			// 自分の図鑑じゃないなら、検索は有効
			m_SearchButton.SetActive(true);	
		}
	}

	//==============================================================
	// コールバック
	//==============================================================

	//--------------------------------------------------------------
	/// <summary>
	/// 子のクリック
	/// データによって処理を変えるためそこのみオーバーライド
	/// </summary>
	/// <param name="component"></param>
	//--------------------------------------------------------------
	override public void OnChildClick(GameObject component)
	{
		// Routing depends on the child GameObject names, so renaming a button in the prefab
		// silently drops its click.
		switch (component.name)
		{
			case "NameBar":
				ClickBar(component);
				break;

			case "CloseButton":
				StartCoroutine(ClickClose());
				break;

			case "OpenSettingButton":
				ClickOpenSetting();
				break;

			case "SearchButton":
				ClickSearch();
				break;

			case "RegistButton":
				ClickRegist();
				break;

			case "BookMarkButton":
				ClickBookMark();
				break;

            case "HelpBookButton":
                {
                    this.OnClickHelpBook();
                }
                break;
		}
	}

	//--------------------------------------------------------------
	/// <summary>
	/// バックキー
	/// </summary>
	//--------------------------------------------------------------
	override public void OnBackKey()
	{
		// Ignored while Init or ClickClose runs, since both clear m_IsBackKey.
		if (m_IsBackKey == true)
		{
			StartCoroutine(ClickClose());
		}
	}

    //--------------------------------------------------------------
    /// <summary>
    /// コンテンツ確認
    /// </summary>
    //--------------------------------------------------------------
    private void OnClickHelpBook()
    {
        if (this.helpBookElement == null)
        {
            return;
        }

        // The panel is hidden while the help content shows, and the callback makes it visible
        // again when the help finishes.
        this.gameObject.SetActive(false);

        HelpContentExec.Create(
            (res) => {
                this.gameObject.SetActive(true);
            },
            this.helpBookElement
            );

    }

    //--------------------------------------------------------------
    /// <summary>
    /// バークリック処理
    /// </summary>
    /// <param name="barObject"></param>
    //--------------------------------------------------------------
    private void ClickBar(GameObject barObject)
	{
		NameBar bar = barObject.GetComponent<NameBar>();

		// 該当個数が0なら処理させない
		int registItemNum = m_Mane.GetRegistItemNum(bar.ExAttr1);
		if (registItemNum == 0)
		{
			return;
		}

		// 次のメニューへ
		m_Mane.ChangeCatSelectMenu(bar.ExAttr1);
	}

	//--------------------------------------------------------------
	/// <summary>
	/// 公開設定クリック
	/// </summary>
	//--------------------------------------------------------------
	private void	ClickOpenSetting()
	{
		// 公開設定を変更
		m_OpenSetting = (CollectOpenSetting)((((int)m_OpenSetting) + 1) % ((int)CollectOpenSetting.MAX));;

		// ラベルを示す値に合わせて変更
		switch (m_OpenSetting)
		{
			case CollectOpenSetting.OPEN:
				m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSettingButton_Open);
				break;
			
			case CollectOpenSetting.FRIEND:
				m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSettingButton_FriendOnly);
				break;
			
			case CollectOpenSetting.HIDE:
				m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectBook_OpenSettingButton_Hide);
				break;
		}
	}

	//--------------------------------------------------------------
	/// <summary>
	/// 検索クリック
	/// </summary>
	//--------------------------------------------------------------
	private void	ClickSearch()
	{
		m_Mane.ChangeSearchMenu();
	}

	//--------------------------------------------------------------
	/// <summary>
	/// 登録クリック
	/// </summary>
	//--------------------------------------------------------------
	private void	ClickRegist()
	{
		// 処理
		m_Mane.StartCoroutine(m_Mane.ItemRegistTaskLoop());
	}

	//--------------------------------------------------------------
	/// <summary>
	/// ブックマーククリック
	/// </summary>
	//--------------------------------------------------------------
	private void	ClickBookMark()
	{
		// ブックマークのアイテムIDを取得
		int bookMarkItemNo = PlayerPrefs.GetInt("CollectBookBookMarkItemNo", 0);
		if (bookMarkItemNo != 0)
		{
			int page = 0;
			int pageIdx = 0;
			var itemData = GlobalResources.GLOBAL_RESOURCES.collectBookItemData.find(bookMarkItemNo);
			// The item's two category names pick the item list that holds it, and the search below
			// runs over that list.
			var list = m_Mane.AssortItemDic[itemData.cat1_name][itemData.cat2_name];

			// ブックマークのアイテムがあるページとページ内の位置を求める
			for (int i = 0; i < list.Count; i++)
			{
				if (bookMarkItemNo == list[i].itemNo)
				{
					// Pages hold ten items and start at 1: for index 23, page is 23 / 10 + 1 = 3
					// and pageIdx is 23 - 20 = 3; index 20, the first of page 3, gives pageIdx 0.
					page = i / 10 + 1;
					pageIdx = i - (page - 1) * 10;
					break;
				}
			}

			// If the item is not in the list, page and pageIdx both stay 0 when they are passed
			// on.
			m_Mane.ChangeRegistListMenu(list, gameObject, itemData.cat2_name, page, pageIdx);
		}
	}

	//--------------------------------------------------------------
	/// <summary>
	/// 閉じるクリック
	/// </summary>
	//--------------------------------------------------------------
	private IEnumerator	ClickClose()
	{
		CommonUtilBase.CreateConnectDialog();

		// Blocks the back key for the rest of the close, so a second press cannot start another
		// ClickClose.
		m_IsBackKey = false;

		// 公開設定を送る
		CollectBookPermissionGetResponse.AccessPermission perm = CollectBookPermissionGetResponse.AccessPermission.OPEN;
		switch (m_OpenSetting)
		{
			case CollectOpenSetting.OPEN:
				perm = CollectBookPermissionGetResponse.AccessPermission.OPEN;
				break;

			case CollectOpenSetting.FRIEND:
				perm = CollectBookPermissionGetResponse.AccessPermission.FRIEND_ONLY;
				break;

			case CollectOpenSetting.HIDE:
				perm = CollectBookPermissionGetResponse.AccessPermission.CLOSE;
				break;
		}

		// The permission is saved only for the owner's book outside paper mode, and its result
		// callback ignores the response; either way, the dialog is removed and the manager closes.
		if (m_Mane.IsOwn == true && m_Mane.IsUsePaperMode == false)
		{
			yield return CommonApi.CollectBookPermissionSet(
							(result) =>
					{
					},
					perm);
		}

		CommonUtilBase.DeleteConnectDialog();

		m_Mane.Close();
	}


	#region Focus

	private UIFocusableComponent m_FocusCom;

	private void SetFocus()
	{
		// Focus works with touch as well, and covers the buttons plus whatever bars exist at the
		// time of the call.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.WITH_TOUCH, this.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusButtonList = new List<GameObject>();

		focusButtonList.Add(m_RegistButton);
		focusButtonList.Add(m_OpenSettingButton);
		// The close button is reached through its label's parent, because the panel keeps no
		// direct reference to the button.
		focusButtonList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		focusButtonList.Add(m_BookMarkButton);
		focusButtonList.Add(m_SearchButton);
		// Bars come after the five buttons, so the focus order is buttons first, then categories
		// in display order.
		foreach(var bar in m_BarList)
		{
			focusButtonList.Add(bar.gameObject);
		}

		return focusButtonList;
	}

	#endregion
}
