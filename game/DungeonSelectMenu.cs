/*
 * Character menu that offers the training dungeon, the challenge dungeon, an optional help book
 * and a close button. Awake blocks gameplay, hides the main UI, fills the labels, decides whether
 * the help-book button shows and sets controller focus. The npcElement setter then relabels the
 * challenge button for that NPC. A click opens the matching menu manager, hands it the same NPC
 * element and destroys this menu. The help book is the exception: it only hides the menu until the
 * help content returns. m_isClick is cleared every frame in Update, so only one click per frame
 * gets through.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DungeonSelectMenu : UiPanelControl
{
	[SerializeField]				private UILabel m_TitleLabel;					//!< メニュータイトルのラベル
	[SerializeField]				private UILabel m_EvoDungeonButtonLebel;			//!< 修行のダンジョンボタンのラベル
	[SerializeField]				private UILabel m_ChallengeDungeonButtonLebel;			//!< 挑戦のダンジョンボタンのラベル
	[SerializeField]				private UILabel m_CloseButtonLabel;				//!< 閉じるボタンのラベル

    [SerializeField]                private GameObject m_helpBookButton;

	private	NPCElement	_npcElement;	//!< NPC要素
    private HelpBookElement m_helpBookElement; //!< ヘルプ説明要素
	private	bool		m_isClick;		//!< クリックしたかどうか

	/// <summary>
	/// NPC要素を取得・設定する
	/// </summary>
	public virtual NPCElement npcElement {
		get { return _npcElement; }

		set {
			_npcElement = value;

			// Overwrites the plain CampaignInfo label written by SetText, putting the NPC's
			// campaign text in front of the same string.
			m_ChallengeDungeonButtonLebel.text =
				RoutineCampaignUtil.GetCampaignNPCText(value) + StringTable.GetStringTable(StringTable.TableData.CampaignInfo);
		}
	}

	/// <summary>
	/// 処理を開始します
	/// </summary>
	protected override void Awake() {
		base.Awake();
		// Both flags stay set when a dungeon menu is opened from here; only ClickClose, also
		// reached through OnBackKey, restores them.
		SceneManager.invalidGamePlay = true;
        UIManager.MainUIVisible = false;

		m_isClick = false;

		SetText();

        SetHelpBookElement();

		SetFocus();
	}

	/// <summary>
	/// 画面内の文字を設定
	/// </summary>
	private void SetText()
    {
		m_TitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.ChallengeDungeon);
		m_EvoDungeonButtonLebel.text		= StringTable.GetStringTable(StringTable.TableData.EvoDungeon);
		m_CloseButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.Close);
		m_ChallengeDungeonButtonLebel.text	= StringTable.GetStringTable(StringTable.TableData.CampaignInfo);
	}

    /// <summary>
    /// ヘルプ本の説明要素を取得
    /// </summary>
    private void SetHelpBookElement()
    {
        // The help button stays visible only when three links all hold: a content-invite entry
        // exists for this window, that entry is enabled, and its help_book_id resolves to a
        // help-book record. If any link is missing, the button is hidden.
        var data = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.DungeonSelectMenu);

        if (data != null)
        {
            if (data.Value.isEnable)
            {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(data.Value.help_book_id);
            }
        }

        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

	/// <summary>
	/// クリックしたボタンにより処理を行う
	/// <param name="component">押されたボタン</param>
	/// </summary>
	public override void OnChildClick (GameObject component)
	{
		// 連打されると複数Windowが生成されるのを防ぐ
		if(m_isClick){
			return;
		}
		// Set before dispatch so that a second click in the same frame returns early; Update
		// clears it on the next frame.
		m_isClick = true;
		switch (component.name) {
		case "EvoDungeonButton":
			ClickEvoDungeonButton();
			break;
		case "ChallengeDungeonButton":
			ClickChallengeDungeonButton();
			break;
		case "CloseButton":
			ClickClose();
			break;
        case "HelpBookButton":
            ClickHelpBookButton();
            break;
		}

        // ヘルプ本ボタン押下時以外はメニュー閉じる
        if (component.name != "HelpBookButton")
        {
            // Runs for every other name, including names that match no case, so the menu closes
            // after a dungeon menu opens or after Close.
            Destroy (gameObject);
        }
	}

	/// <summary>
	/// まだ連打されるかもしれないので、
	/// 毎フレーム1フレームの間だけ、メニューを出す要素は押せないように
	/// </summary>
	private void Update()
	{
		m_isClick = false;
	}

	/// <summary>
	/// 修行のダンジョンボタン押下
	/// </summary>
	private void ClickEvoDungeonButton () 
	{
		GameObject managerObj = Instantiate(Resources.Load("ui/EvolutionDungeonMenu/EvolutionDungeonMenuManager")) as GameObject;
		EvolutionDungeonMenuManager componet = managerObj.GetComponent<EvolutionDungeonMenuManager>();
		componet.npcElement = npcElement;
	}

	/// <summary>
	/// 挑戦のダンジョンボタン
	/// </summary>
	private void ClickChallengeDungeonButton () 
	{
		GameObject managerObj = Instantiate(Resources.Load("ui/ChallengeDungeon/ChallengeDungeonMenuManager")) as GameObject;
		ChallengeDungeonMenuManager componet = managerObj.GetComponent<ChallengeDungeonMenuManager>();
		componet.npcElement = npcElement;
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	private void ClickClose() 
	{
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
	}

    /// <summary>
    /// ヘルプ本ボタン押下
    /// </summary>
    private void ClickHelpBookButton()
    {
        if (m_helpBookElement == null)
        {
            return;
        }

        // The menu is hidden, not destroyed, while the help content shows; the callback makes it
        // visible again whatever the result.
        gameObject.SetActive(false);

        HelpContentExec.Create((res) =>
        {
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

	/// <summary>
	/// バックキークリック
	/// </summary>
	public override void OnBackKey()
	{
		ClickClose();
		// The back key follows the close-button path: it restores the gameplay flag and the main
		// UI, then destroys the menu.
		Destroy(gameObject);
	}

	/// <summary>
	/// コントローラ操作の際のフォーカスを設定します
	/// </summary>
	private void 					SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.PanelBanish, gameObject);
	}

	/// <summary>
	/// フォーカスする対象を設定します
	/// </summary>
	/// <returns>フォーカスする対象</returns>
	private List<GameObject> 		GetFocusObjList()
	{
		List<GameObject> 	list = new List<GameObject>();

		// Each label sits under its button, so the parent is the focusable button; the help-book
		// button is left out of controller focus.
		list.Add(	m_EvoDungeonButtonLebel			.transform.parent.gameObject);
		list.Add(	m_ChallengeDungeonButtonLebel	.transform.parent.gameObject);
		list.Add(	m_CloseButtonLabel		.transform.parent.gameObject);

		return	list;
	}
}
