/*
 * Drives the option menu's category panel. Awake looks up seven buttons and their background
 * sprites by child name, and SetText fills the labels from the manager's text dictionary. Clicks
 * are routed by GameObject name to the OptionWindowManager. Choosing a category calls the matching
 * manager method and recolors the five category backgrounds so only the chosen one carries the
 * highlight color. The manager must be supplied through SetManager before Start, because SetText
 * and every click handler read m_Mane. ButtonOff and ButtonOn toggle the seven buttons' colliders,
 * and a help-book button stays visible only when content-invite data resolves to a help-book
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// オプションセレクトウィンドウのスクリプトです
/// </summary>
public class OptionSelectWindow : UiPanelControl
{
	// **********************************************************
	// 変数
	// **********************************************************
	// マネージャー
	private OptionWindowManager m_Mane = null;

	// ボタン類
	private GameObject m_GraphicButton = null;
	private GameObject m_SoundButton = null;
	private GameObject m_ControlButton = null;
	private GameObject m_ChatButton = null;
	private GameObject m_DefaultButton = null;
	private GameObject m_OKButton = null;
	private GameObject m_MiniMapButton = null;

	// 背景スプライト
	private GameObject m_GraphicSprite = null;
	private GameObject m_SoundSprite = null;
	private GameObject m_ControlSprite = null;
	private GameObject m_ChatSprite = null;
	private GameObject m_MiniMapSprite = null;
	/// <summary>
	/// Highlight color for the selected category's background. Awake builds it as opaque green
	/// (84,255,0,255), and the category handlers swap it with Color.white.
	/// </summary>
	private Color m_SelectColor;

	// テキスト
	[SerializeField] private UILabel m_TitleLabel = null;
	[SerializeField] private UILabel m_GraphicLabel = null;
	[SerializeField] private UILabel m_SoundLabel = null;
	[SerializeField] private UILabel m_ControlLabel = null;
	[SerializeField] private UILabel m_ChatLabel = null;
	[SerializeField] private UILabel m_MinimapLabel = null;
	[SerializeField] private UILabel m_DefaultLabel = null;
	[SerializeField] private UILabel m_DecideLabel = null;

    [SerializeField] private GameObject m_helpBookButton;
    /// <summary>
    /// Help-book entry for the option window. A null value both hides m_helpBookButton in Awake and
    /// makes OnClickHelpBook return early.
    /// </summary>
    HelpBookElement helpBookElement = null;

	/// <summary>
	///		初期化時にコールされる
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_SelectColor = new Color32(84,255,0,255);

		// Transform.Find returns null for a missing child, so each named child must exist or the
		// .gameObject access throws. These names must also match the strings tested in ClickTask.
		m_GraphicButton = transform.Find("GraphicButton").gameObject;
		m_SoundButton = transform.Find("SoundButton").gameObject;
		m_ControlButton = transform.Find("ControlButton").gameObject;
		m_ChatButton = transform.Find("ChatButton").gameObject;
		m_DefaultButton = transform.Find("DefaultButton").gameObject;
		m_OKButton = transform.Find("OKButton").gameObject;
		m_MiniMapButton = transform.Find("MiniMapButton").gameObject;
		// Each category button's highlight is its child named Background. Default and OK have no
		// such lookup, so they never take the highlight.
		m_GraphicSprite = m_GraphicButton.transform.Find("Background").gameObject;
		m_SoundSprite = m_SoundButton.transform.Find("Background").gameObject;
		m_ControlSprite = m_ControlButton.transform.Find("Background").gameObject;
		m_ChatSprite = m_ChatButton.transform.Find("Background").gameObject;
		m_MiniMapSprite = m_MiniMapButton.transform.Find("Background").gameObject;

		// The graphic category starts highlighted. The other backgrounds keep their prefab color
		// until a category is clicked.
		m_GraphicSprite.GetComponent<UISlicedSprite>().color = m_SelectColor;
        // Find returns a nullable value. Having no entry, a disabled entry, or a help_book_id that
        // helpBookData cannot resolve each leaves helpBookElement null.
        var contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.OPTION);
        if (contentInviteElement.HasValue)
        {
            if (contentInviteElement.Value.isEnable)
            {
                helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
            }
        }
        if (helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
	}

	/// <summary>
	///	テキストをセットする関数
	/// </summary>
	void SetText()
	{
		// Keys 0 to 7 of the manager's m_TextDict map to these eight labels in order, so all eight
		// must be present or the indexer throws.
		m_TitleLabel.text = m_Mane.m_TextDict[0];
		m_GraphicLabel.text = m_Mane.m_TextDict[1];
		m_SoundLabel.text = m_Mane.m_TextDict[2];
		m_ControlLabel.text = m_Mane.m_TextDict[3];
		m_ChatLabel.text = m_Mane.m_TextDict[4];
		m_MinimapLabel.text = m_Mane.m_TextDict[5];
		m_DefaultLabel.text = m_Mane.m_TextDict[6];
		m_DecideLabel.text = m_Mane.m_TextDict[7];
	}

	/// <summary>
	///	初期化
	/// </summary>
	void Start()
	{
		SetText();
	}

	/// <summary>
	/// フォーカスオブジェクトリスト取得
	/// </summary>
	/// <returns></returns>
	public List<GameObject> GetFocusObjList()
	{
		// Builds a new list on each call in the order Graphic, Sound, Control, Chat, MiniMap,
		// Default, OK. The help-book button is not part of it.
		List<GameObject> Ret = new List<GameObject>();

		Ret.Add(m_GraphicButton);
		Ret.Add(m_SoundButton);
		Ret.Add(m_ControlButton);
		Ret.Add(m_ChatButton);
		Ret.Add(m_MiniMapButton);
		Ret.Add(m_DefaultButton);
		Ret.Add(m_OKButton);

		return Ret;
	}


	/// <summary>
	///	パラメータセットする関数
	/// </summary>
	public void SetManager(OptionWindowManager in_Mane)
	{
		m_Mane = in_Mane;
	}

	/// <summary>
	///	ボタン押されたときの処理
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// 処理中の場合は何もしない
		if (m_Mane.IsUpdateTask == true)
		{
			return;
		}

		ClickTask(component);
	}

	/// <summary>
	///	ボタン押されたときの処理
	/// </summary>
	private void ClickTask(GameObject component)
	{
		// Dispatch is by GameObject name, so renaming a button in the prefab disconnects it. A
		// name with no matching case is ignored.
		switch (component.name)
		{
			case "GraphicButton":
				ClickGraphicButton();
				break;

			case "SoundButton":
				ClickSoundButton();
				break;

			case "ControlButton":
				ClickControlButton();
				break;

			case "ChatButton":
				ClickChatButton();
				break;

			case "MiniMapButton":
				ClickMiniMapButton();
				break;

			case "DefaultButton":
				ClickDefaultButton();
				break;

			case "OKButton":
				ClickOKButton();
				break;

            case "HelpBookButton":
                OnClickHelpBook();
                break;
		}
	}

    /// <summary>
    /// Calls the manager's ChangeOff and hides this panel before opening the help content. The
    /// callback passed to HelpContentExec.Create reverses both steps and ignores its result
    /// argument.
    /// </summary>
    void OnClickHelpBook()
    {
        if (helpBookElement == null) return;
        m_Mane.ChangeOff();
        gameObject.SetActive(false);
        HelpContentExec.Create((res) =>
        {
            m_Mane.ChangeOn();
            gameObject.SetActive(true);
        },helpBookElement);
    }
	/// <summary>
	/// 戻るボタン処理
	/// </summary>
	public override void OnBackKey()
	{
        // 処理中の場合は何もしない
        if (m_Mane.IsUpdateTask == false)
		{
			// Back closes through the manager's no-save path, unlike OK, which calls CloseAll.
			m_Mane.CloseNotSave();
		}
	}

	/// <summary>
	///	グラフィックボタン
	/// </summary>
	private void ClickGraphicButton()
	{
		// Each category handler first tells the manager to switch content, then paints its own
		// Background with m_SelectColor and the other four white, so exactly one category is
		// highlighted afterwards.
		m_Mane.ChangeGraphic();

		m_GraphicSprite.GetComponent<UISlicedSprite>().color = m_SelectColor;
		m_ChatSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_ControlSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_SoundSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_MiniMapSprite.GetComponent<UISlicedSprite>().color = Color.white;
	}

	/// <summary>
	///	サウンドボタン
	/// </summary>
	private void ClickSoundButton()
	{
		m_Mane.ChangeSound();

		m_GraphicSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_ChatSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_ControlSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_SoundSprite.GetComponent<UISlicedSprite>().color = m_SelectColor;
		m_MiniMapSprite.GetComponent<UISlicedSprite>().color = Color.white;
	}

	/// <summary>
	///	コントロールボタン
	/// </summary>
	private void ClickControlButton()
	{
		m_Mane.ChangeControl();

		m_GraphicSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_ChatSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_ControlSprite.GetComponent<UISlicedSprite>().color = m_SelectColor;
		m_SoundSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_MiniMapSprite.GetComponent<UISlicedSprite>().color = Color.white;
	}

	/// <summary>
	///	チャットボタン
	/// </summary>
	private void ClickChatButton()
	{
		m_Mane.ChangeChat();

		m_GraphicSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_ChatSprite.GetComponent<UISlicedSprite>().color = m_SelectColor;
		m_ControlSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_SoundSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_MiniMapSprite.GetComponent<UISlicedSprite>().color = Color.white;
	}

	/// <summary>
	///	ミニマップボタン
	/// </summary>
	private void ClickMiniMapButton()
	{
		m_Mane.ChangeMiniMap();

		m_GraphicSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_ChatSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_ControlSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_SoundSprite.GetComponent<UISlicedSprite>().color = Color.white;
		m_MiniMapSprite.GetComponent<UISlicedSprite>().color = m_SelectColor;
	}

	/// <summary>
	///	デフォルトボタン
	/// </summary>
	private void ClickDefaultButton()
	{
		// ChangeDefault is an iterator started on the manager's coroutine runner, so it keeps
		// running even if this panel is deactivated meanwhile.
		m_Mane.StartCoroutine(m_Mane.ChangeDefault());
	}

	/// <summary>
	///	ＯＫボタン
	/// </summary>
	private void ClickOKButton()
	{
		m_Mane.CloseAll();
	}

	/// <summary>
	///	ボタン全OFF
	/// </summary>
	public void ButtonOff()
	{
		// Disables only the seven buttons' BoxColliders so they stop receiving clicks, leaving the
		// help-book button's collider as it is. ButtonOn restores exactly the same set.
		m_GraphicButton.GetComponent<BoxCollider>().enabled = false;
		m_SoundButton.GetComponent<BoxCollider>().enabled = false;
		m_ControlButton.GetComponent<BoxCollider>().enabled = false;
		m_ChatButton.GetComponent<BoxCollider>().enabled = false;
		m_DefaultButton.GetComponent<BoxCollider>().enabled = false;
		m_OKButton.GetComponent<BoxCollider>().enabled = false;
		m_MiniMapButton.GetComponent<BoxCollider>().enabled = false;
	}

	/// <summary>
	///	ボタン全ON
	/// </summary>
	public void ButtonOn()
	{
		m_GraphicButton.GetComponent<BoxCollider>().enabled = true;
		m_SoundButton.GetComponent<BoxCollider>().enabled = true;
		m_ControlButton.GetComponent<BoxCollider>().enabled = true;
		m_ChatButton.GetComponent<BoxCollider>().enabled = true;
		m_DefaultButton.GetComponent<BoxCollider>().enabled = true;
		m_OKButton.GetComponent<BoxCollider>().enabled = true;
		m_MiniMapButton.GetComponent<BoxCollider>().enabled = true;
	}
}
