/*
 * Shows one pet in a window with two tabs: a 3D preview and a status panel. The status panel holds
 * level progress, non-zero stat bonuses and the master description. A Create overload instantiates
 * the prefab and either leaves setup to the caller or starts the Init coroutine. Init looks up the
 * master data, sets the title, starts GetStatus to build the status text, and waits for the viewer
 * to load. Start then applies m_DefaultMode and builds keyboard focus. Tab clicks are handled in
 * this class. Every other button click, and the back key, goes to the owner's Action callback as a
 * button name, so the owner decides what OK, cancel or feed do.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetStatusWindow : UiPanelControl
{
	// ■ インスペクタ設定
	[SerializeField]
	private UILabel	m_TitleLabel;			// タイトルラベル
	[SerializeField]
	private UILabel	m_PreviewButtonLabel;	// プレビューボタンラベル
	[SerializeField]
	private UILabel	m_StatusButtonLabel;	// ステータスボタンラベル
	[SerializeField]
	private UILabel	m_OkButtonLabel;		// OKボタンラベル
	[SerializeField]
	private UILabel	m_CancelButtonLabel;	// キャンセルボタンラベル
	[SerializeField]
	private UILabel m_ToFeedButtonLabel;	// ペットに餌をやるボタンのラベル
	[SerializeField]
	private UILabel m_TextLabel;            // テキストラベル
	[SerializeField]
	private GameObject m_ToFeedButtonObj;   // ペットに餌をやるボタン
	[SerializeField]
	private UISprite m_PreviewButtonBack;	// プレビューボタンの背景画像
	[SerializeField]
	private UISprite m_StatusButtonBack;	// ステータスボタンの背景画像
	[SerializeField]
	private GameObject m_PreviewModeObj;	// プレビューモードのオブジェクト
	[SerializeField]
	private PetViewer m_PetViewer;			// プレビューモードの際に画面中央に表示されるペット
	[SerializeField]
	private GameObject m_StatusModeObj;		// ステータスモードのオブジェクト
	[SerializeField]
	private ItemDescPanel m_StateDescPanel; // ステータスを表示するアイテム情報パネル
	[SerializeField]
	private bool dontCreateFocus;           // フォーカスを作らない場合は true


    // ■ ローカル変数
    private PetData m_SelectPetData;		// 表示するペットデータ
	private PetsElement m_SelectPetEle;		// 表示するペットデータのマスタ
	private PetManageWindow.WindowMode m_SelectMode;    // 表示するモード
	private UIFocusableComponent m_FocusCom;	// フォーカスコンポーネント
	private bool m_isAlreadyClick = false;		// 一回クリックするごとにフラグが立つ。同じフレームでの連続クリック防止用。
	/// <summary>
	/// Receives the clicked child's name for every button except the two tab buttons. The back key
	/// sends "CancelButton".
	/// </summary>
	private Action<string> m_Action;	// アクション
	/// <summary>
	/// Invoked once, after the Init coroutine has loaded the viewer and removed its connect dialog.
	/// </summary>
	private Action m_InitAction;		// 初期化アクション

	// ボタンの選択色以外での状態。注意：アルファ値有りになったので、エディットの背景色部分は
	// 選択色と同じにしてる。
	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	private readonly string SELECT_SPRITE = "windowFrameWhite";
	/// <summary>
	/// Tint for the selected tab. Its alpha of 80 out of 255 lets the white frame sprite show
	/// through.
	/// </summary>
	private readonly Color32 BUTTONSELECT_COLOR = new Color32(84, 255, 0, 80);

	/// <summary>
	/// Applied by Start through SetWindowMode. When it is Status, Init also turns the model off
	/// once the viewer has loaded.
	/// </summary>
	private PetManageWindow.WindowMode m_DefaultMode		// 初回のモード情報
		= PetManageWindow.WindowMode.Preview;


	/********************************************************
	 * プロパティ                                           *
	 ********************************************************/
	/// <summary>
	/// アクション（呼び出し先からセットしてね）
	/// </summary>
	public Action<string> Action
	{
		set { m_Action = value; }
	}

	/// <summary>
	/// 初期化アクション（呼び出し先からセットしてね）
	/// </summary>
	public Action InitAction
	{
		set { m_InitAction = value; }
	}

	/// <summary>
	/// タイトルラベルのアクセッサ
	/// </summary>
	public UILabel TitleLabel
	{
		get { return m_TitleLabel; }
	}

	/// <summary>
	/// OKボタンラベルのアクセッサ
	/// </summary>
	public UILabel OkButtonLabel
	{
		get { return m_OkButtonLabel; }
	}

	/// <summary>
	/// キャンセルボタンラベルのアクセッサ
	/// </summary>
	public UILabel CancelButtonLabel
	{
		get { return m_CancelButtonLabel; }
	}

	/// <summary>
	/// 「ペットにエサをやる」ボタンラベルのアクセッサ
	/// </summary>
	public UILabel ToFeedButtonLabel
	{
		get { return m_ToFeedButtonLabel; }
	}

    /// <summary>
    /// テキストラベルのアクセッサ
    /// </summary>
    public UILabel TextLabel
    {
        get { return m_TextLabel; }
    }

    /// <summary>
    /// 「ペットにエサをやる」ボタンオブジェクトのアクセッサ
    /// </summary>
    public GameObject ToFeedButtonObj
	{
		get { return m_ToFeedButtonObj; }
	}

	/// <summary>
	/// ウィンドウモードのアクセッサ
	/// </summary>
	public PetManageWindow.WindowMode WindowMode
	{
		get { return m_SelectMode; }
	}

	/// <summary>
	/// ペットビューのモデルを有効にするか否か
	/// </summary>
	public bool IsPetViewEnable
	{
		get { return m_PetViewer.EnableModel; }
		// Writes the same flag as ModelEnable, so both switch the one model.
		set { m_PetViewer.EnableModel = value; }
	}

	/// <summary>
	/// エサやりモードなのでペットモデルいらないよ
	/// IsPetViewEnableだとビュー前提だから
	/// </summary>
	public bool ModelEnable
	{
		set { m_PetViewer.EnableModel = value; }
	}

	/// <summary>
	/// 選択しているペットのアクセッサ
	/// </summary>
	public PetsElement SelectPetEle
	{
		get { return m_SelectPetEle; }
	}


	/********************************************************
	 * パブリック関数                                       *
	 ********************************************************/
	/// <summary>
	/// クラスの生成メソッド
	/// </summary>
	/// <param name='action'>
	/// ウィンドウ操作後のアクション名を渡されるデリゲートVoid (string)
	/// </param>
	public static PetStatusWindow Create(Action<string> action)
	{
		// This overload runs no Init, so the title, status and model stay empty until the caller
		// runs Init or GetPetInfo.
		PetStatusWindow instance = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetStatusWindow").GetComponent<PetStatusWindow>();
		instance.Action = action;
		return instance;
	}

	/// <summary>
	/// クラスの生成メソッド
	/// </summary>
	/// <param name="data">ペットデータ</param>
	public static PetStatusWindow Create(Action<string> action, PetData data)
	{
		PetStatusWindow instance = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetStatusWindow").GetComponent<PetStatusWindow>();
		instance.Init(action, data);
		return instance;
	}

	/// <summary>
	/// クラスの生成メソッド
	/// </summary>
	/// <param name="data">ペットデータ</param>
	/// <param name="ele">ペットデータマスタ</param>
	public static PetStatusWindow Create(Action<string> action, PetData data, PetsElement ele)
	{
		PetStatusWindow instance = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetStatusWindow").GetComponent<PetStatusWindow>();
		// The coroutine runs on the new window and keeps going for frames after this method has
		// returned the instance.
		instance.StartCoroutine(instance.Init(action, data, ele));
		return instance;
	}

	public static PetStatusWindow Create(Action<string> action, PetData data, PetsElement ele, PetManageWindow.WindowMode def_mode)
	{
		PetStatusWindow instance = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetStatusWindow").GetComponent<PetStatusWindow>();
		// Assigned before Unity calls Start on the new object, so the first SetWindowMode already
		// uses this mode.
		instance.m_DefaultMode = def_mode;
		instance.StartCoroutine(instance.Init(action, data, ele));
		return instance;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data">ペットデータ</param>
	public void Init(Action<string> action, PetData data)
	{
		// A pet_no with no master row gives a null ele, which leads to an empty title and empty
		// status text.
		PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(data.pet_no);
		StartCoroutine(Init(action, data, ele));
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data">ペットデータ</param>
	/// <param name="ele">ペットデータマスタ</param>
	public IEnumerator Init(Action<string> action, PetData data, PetsElement ele)
	{
		// The dialog covers the wait for the viewer. GetStatus shows and removes its own dialog
		// alongside it.
		CommonUtilBase.CreateConnectDialog();
		// パラメータ格納
		m_Action = action;
		m_SelectPetData = data;
		m_SelectPetEle = ele;
		m_TitleLabel.text = GetPetNameText(m_SelectPetData, ele);
		// ペットのステータス取得
		StartCoroutine(GetStatus());
		yield return m_PetViewer.InitTask(m_SelectPetEle);
		if(m_DefaultMode == PetManageWindow.WindowMode.Status)
		{
			// The viewer is set up after Start may already have applied Status mode, so the model
			// is switched off again here.
			m_PetViewer.EnableModel = false;
		}
		CommonUtilBase.DeleteConnectDialog();

		if(m_InitAction != null)
		{
			m_InitAction.Invoke();
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data">ペットデータ</param>
	public void Init(PetData petData)
	{
		// Keeps the callback already stored. GetPetInfoTask uses this overload to swap the shown
		// pet.
		Init(m_Action, petData);
	}

    /**********************************************
	 *  Awake() / Start() / Update()
	 **********************************************/
    /// <summary>
    /// 初期処理。
    /// </summary>
    protected override void Awake()
	{
		// 基底クラスの初期化
		base.Awake();

		// タイトルフォーマットによるラベルの初期化
		m_PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PetButtonPreview);
		m_StatusButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PetButtonStatus);
	}
	
	/// <summary>
	/// 開始処理。
	/// </summary>
	private void Start()
	{
		// ビューモード初期化
		SetWindowMode(m_DefaultMode);
		// フォーカスの設定
		SetFocus();
	}

	/**********************************************
	 *  子のUI関係
	 **********************************************/
	/// <summary>
	/// ウィンドウモードを設定
	/// </summary>
	/// <param name='mode'>ウィンドウモード</param>
	private void SetWindowMode(PetManageWindow.WindowMode mode)
	{
		// An unchanged mode returns at once, so clicking the tab that is already active does
		// nothing.
		if(m_SelectMode == mode)
		{
			return;
		}

		// モード変更
		m_SelectMode = mode;

		// モードに応じてUIを変更
		if(m_SelectMode == PetManageWindow.WindowMode.Preview)
		{
			// The two mode objects are always toggled as a pair. The active tab gets the tinted
			// white-frame sprite, and the other tab gets plain white on the black-frame sprite.
			m_StatusModeObj.SetActive(false);
			m_PreviewModeObj.SetActive(true);
			m_PetViewer.EnableModel = true;
			m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
			m_PreviewButtonBack.spriteName = SELECT_SPRITE;
			m_StatusButtonBack.color = Color.white;
			m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
		}
		else
		{
			m_PreviewModeObj.SetActive(false);
			m_StatusModeObj.SetActive(true);
			m_PetViewer.EnableModel = false;
			m_PreviewButtonBack.color = Color.white;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			m_StatusButtonBack.color = BUTTONSELECT_COLOR;
			m_StatusButtonBack.spriteName = SELECT_SPRITE;
		}
	}


	/********************************************************
	 * コール通知                                           *
	 ********************************************************/
	/// <summary>
	/// 手渡されたペットのステータス表示
	/// </summary>
	/// <returns>Coroutine型</returns>
	/// <param name="uid">表示ペットUID</param>
	public Coroutine GetPetInfo(long uid)
	{
		return StartCoroutine(GetPetInfoTask(uid));
	}

	/// <summary>
	/// 情報取得・反映
	/// </summary>
	/// <returns>IEnumerator</returns>
	/// <param name="uid">ペットのUID</param>
	public IEnumerator GetPetInfoTask(long uid)
	{
		CommonUtilBase.CreateConnectDialog();
		// Loads the player's pets and reinitialises the window with the first one whose pet_uid
		// matches. If none matches, the window keeps showing the previous pet.
		yield return PetManageWindow.GetPetList(new Action<List<PetData>, PetData?>((pets, takePet) =>
		{
			foreach(PetData tempData in pets)
			{
				if(tempData.pet_uid == uid)
				{
					Init(tempData);
					break;
				}
			}
		}));
		CommonUtilBase.DeleteConnectDialog();
	}


	/// <summary>
	/// 子のUIがクリック
	/// </summary>
	/// <param name='component'>
	/// 子のUI
	/// </param>
	public override void OnChildClick(GameObject component)
	{
		// LateUpdate clears this flag, so only the first child click in a frame is handled.
		if(m_isAlreadyClick)
		{
			// 既にクリック済みなので何もせず抜ける
			return;
		}
		m_isAlreadyClick = true;

		switch(component.name)
		{
			// The tab buttons are handled here and never reach m_Action.
			case "PreviewButton":
				SetWindowMode(PetManageWindow.WindowMode.Preview);
				break;
			case "StatusButton":
				SetWindowMode(PetManageWindow.WindowMode.Status);
				break;
			default:
				// Any other child, such as "OkButton" or "CancelButton", is passed to the owner by
				// its object name.
				if(m_Action != null)
				{
					m_Action(component.name);
				}
				break;
		}
	}

	/// <summary>
	/// キーアクション：バックキー (ESC)
	/// </summary>
	public override void OnBackKey()
	{
		// もしオーバーレイが出ていたらキーイベントを受け取らない
		if(OverlayUiPanelControl.isExist)
		{
			return;
		}

		// The back key is reported exactly like a click on the cancel button.
		if(m_Action != null)
		{
			m_Action("CancelButton");
		}
	}

    public static string GetPetNameText(PetData data)
    {
        PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(data.pet_no);
        return GetPetNameText(data, ele);
    }

    public static string GetPetNameText(PetData data, PetsElement ele)
    {
        // An unknown master gives an empty string. For example, name "Foo" at st_lv 5 gives "Foo
        // Lv5".
        string textLabel = string.Empty;
        if (ele == null)
        {
            return textLabel;
        }
        textLabel += ele.pet_name + " Lv" + data.st_lv;
        return textLabel;
    }

    public static string GetStatusText(PetData data)
    {
        PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(data.pet_no);
        return GetStatusText(data, ele);
    }

    /// <summary>
    /// ステイタス表示フィールドの生成を行う。
    /// </summary>
    public static string GetStatusText(PetData data, PetsElement ele)
    {
        string textLabel = string.Empty;
		if (ele == null)
        {
			return textLabel;
		}
		// Looks up the row for the next level. A missing row means the pet is at max level, so the
		// percentage is left out. For example, level 4 at 37% gives " Lv 4 37%\n".
		PetLevelsElement nextLevelEle = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(ele.exp_table_no, (short)(data.st_lv + 1));
		// 最大レベルで必要EXPを検索しても出てこない
		if(nextLevelEle == null)
		{
			textLabel += string.Format(" Lv{0}\n", data.st_lv);
		}
		else
		{
			int per = GetLvPer(data);
			textLabel += string.Format(" Lv {0} {1}%\n", data.st_lv, per);
		}
		// Adds a blank line that separates the level line from anything appended after it.
		textLabel += "\n";
        return textLabel;
    }

	/// <summary>
	/// ステータスを取得してパネルに反映
	/// </summary>
	private IEnumerator GetStatus()
	{
		// Puts the finished text into the description panel once the bonus request has completed.
		CommonUtilBase.CreateConnectDialog();
		yield return GetStatusText(new Action<string>((text) =>
		{
			m_StateDescPanel.DescText = text;
		}), m_SelectPetData);
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// ステータス補正値を含めたステイタス表示テキストを生成し、desc に渡す。
	/// </summary>
	/// <param name="desc">生成したテキストを受け取るアクション</param>
	/// <param name="petData">ペットのデータ</param>
	public static IEnumerator GetStatusText(Action<string> desc, PetData petData)
	{
		// Builds the same level line as the overload above, then adds one line for each non-zero
		// bonus from the server, then the master description.
		PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(petData.pet_no);
		string text = string.Empty;
		if(ele != null)
		{
			PetLevelsElement nextLevelEle = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(ele.exp_table_no, (short)(petData.st_lv + 1));
			// 最大レベルで必要EXPを検索しても出てこない
			if(nextLevelEle == null)
			{
				text += string.Format(" Lv{0}\n", petData.st_lv);
			}
			else
			{
				int per = GetLvPer(petData);
				text += string.Format(" Lv {0} {1}%\n", petData.st_lv, per);
			}
			text += "\n";

			// 補正値のある項目だけを追加する
			Action<PetGetStatusEffectResponse.Info?> appendEffect = (info) =>
			{
				if(!info.HasValue)
				{
					return;
				}
				PetGetStatusEffectResponse.Info effect = info.Value;
				if(effect.add_hp != 0)
				{
					text += string.Format(StringTable.GetStringTable(StringTable.TableData.SystemButtonHP) + ":{0}\n", effect.add_hp);
				}
				if(effect.add_sp != 0)
				{
					text += string.Format(StringTable.GetStringTable(StringTable.TableData.SystemButtonSP) + ":{0}\n", effect.add_sp);
				}
				if(effect.add_str != 0)
				{
					text += string.Format(StringTable.GetStringTable(StringTable.TableData.SystemPowValue0005) + ":{0}\n", effect.add_str);
				}
				if(effect.add_vit != 0)
				{
					text += string.Format(StringTable.GetStringTable(StringTable.TableData.SystemPowValue0007) + ":{0}\n", effect.add_vit);
				}
				if(effect.add_int != 0)
				{
					text += string.Format(StringTable.GetStringTable(StringTable.TableData.SystemPowValue0006) + ":{0}\n", effect.add_int);
				}
				if(effect.add_men != 0)
				{
					text += string.Format(StringTable.GetStringTable(StringTable.TableData.SystemPowValue0008) + ":{0}\n", effect.add_men);
				}
				if(effect.add_dex != 0)
				{
					text += string.Format(StringTable.GetStringTable(StringTable.TableData.SystemPowValue0009) + ":{0}\n", effect.add_dex);
				}
			};

			// 所持ペットはUIDから、未所持ペットはマスタとレベルから取得
			if(petData.pet_uid > 0)
			{
				yield return CommonApi.PetGetStatusEffectStart(appendEffect, petData.pet_uid);
			}
			else
			{
				yield return CommonApi.PetGetStatusEffectStart(appendEffect, ele.pet_no, petData.st_lv);
			}
			text += "\n";
			text += ele.pet_desc;
		}
		// Always invoked once. When the master row is missing, the text passed is empty.
		desc(text);
	}

    /// <summary>
    /// レベルアップ % を取得
    /// </summary>
    /// <returns>レベルアップのパーセント</returns>
    /// <param name="petData">ペットのデータ</param>
    public static int GetLvPer(PetData petData)
    {
		int per = 0;
        PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(petData.pet_no);	
		if(ele != null)
		{
			// The percentage is st_exp divided by the span between the two levels' total_exp. For
			// example, totals of 100 and 300 give a span of 200, and st_exp 50 gives 25. The
			// result stays 0 when either row is missing.
			PetLevelsElement levelEle = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(ele.exp_table_no, (short)(petData.st_lv));
			PetLevelsElement nextLevelEle = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(ele.exp_table_no, (short)(petData.st_lv + 1));
			// 最大レベルで必要EXPを検索しても出てこない
			if(levelEle != null && nextLevelEle != null)
			{
				// 次のレベルで必要なEXPを取得
				int nextLvExp = nextLevelEle.total_exp - levelEle.total_exp;
				per = (int)((float)petData.st_exp / nextLvExp * 100);
			}
		}
		return per;
    }

    /// <summary>
    /// フォーカスの登録・作成
    /// </summary>
    public void SetFocus()
    {
        // An inspector flag lets a host that manages focus itself skip creating it here.
        if (dontCreateFocus == false)
        {
            m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
                GetFocusObjList().ToArray(),
                UIFocusableComponent.OperationMode.HORIZONAL,
                gameObject);
            // The buttons are the parents of their labels. Focus starts on the OK button.
            m_FocusCom.selectedObject = m_OkButtonLabel.transform.parent.gameObject;
        }
    }


	/********************************************************
	 * コール通知                                           *
	 ********************************************************/

	/// <summary>
	/// フォーカスオブジェクトリストを生成
	/// </summary>
	/// <returns>リスト</returns>
	public List<GameObject> GetFocusObjList()
	{
		// The order is tabs, then description-panel controls, then feed, OK and cancel. The feed,
		// OK and cancel buttons are added only when assigned.
		List<GameObject> Components = new List<GameObject>();
		Components.Add(m_PreviewButtonLabel.transform.parent.gameObject);
		Components.Add(m_StatusButtonLabel.transform.parent.gameObject);
		Components.AddRange(m_StateDescPanel.GetFocusObjList());
		if (m_ToFeedButtonObj != null)
		{
			Components.Add(m_ToFeedButtonObj);
		}
		if (m_OkButtonLabel != null)
		{
			Components.Add(m_OkButtonLabel.transform.parent.gameObject);
		}
		if (m_CancelButtonLabel != null)
		{
			Components.Add(m_CancelButtonLabel.transform.parent.gameObject);
		}
		return Components;
	}

	/// <summary>
	/// 毎フレーム後終了処理。
	/// ここでフラグの初期化。同フレームの連続クリック防止
	/// </summary>
	protected override void LateUpdate()
	{
		base.LateUpdate();

		// Resets the per-frame click guard after all of this frame's clicks have been processed.
		m_isAlreadyClick = false;
	}

    /// <summary>
    /// 「閉じる」ボタンのみ表示するモードに切り替える。
    /// </summary>
    public void SetOneButton()
    {
        // Hides feed and cancel, then moves the OK button to x = 0 so it sits alone in the middle.
        m_ToFeedButtonObj.SetActive(false);
        m_CancelButtonLabel.transform.parent.gameObject.SetActive(false);
        m_OkButtonLabel.transform.parent.transform.SetLocalPosX(0f);
    }
}
