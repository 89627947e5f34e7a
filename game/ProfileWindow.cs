/*
 * Shows the local player's profile and saves their introduction text on close. Awake loads the
 * captions, hides the main menu, reads the player number and links the introduction input and
 * close button for focus moves. Start writes the captions and runs SetLabel, which fetches
 * character stats, then KP, then the stored introduction and creation date, and fills the value
 * labels. The close button and the back key both run SaveProfile, which sends the introduction,
 * shows the main menu again and destroys the window. The league result, name change history and
 * help book buttons hide the window until their callback shows it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プロフィールウインドウ
/// </summary>
public class ProfileWindow : UiPanelControl {
    /// <summary>
    /// Each member's int value is its key in m_TextDict, so the member order fixes the keys, and
    /// LoadText uses the member count to size the table.
    /// </summary>
    enum TEXT_KEY {
        TITLE, NAME, GUILD_NAME, JOB_NAME, NO_GUILD_MSG, INSPECTION, MONEY, DP, INTRODUCE,
        PLAESE_INPUT_MSG, CLOSE,
    }

    /// <summary>
    /// Pairs a caption label (name), filled by SetText, with a value label (input), filled by
    /// SetLabel.
    /// </summary>
    [Serializable]
    private struct UILabels {
        public UILabel name;
        public UILabel input;
    }

    [SerializeField]
    private UILabels m_NameLabels;
    [SerializeField]
    private UILabels m_BaseLvLabels;
    [SerializeField]
    private UILabels m_BaseEXPLabels;
    [SerializeField]
    private UILabels m_JobLabels;
    [SerializeField]
    private UILabels m_GuildLabels;
    [SerializeField]
    private UILabels m_kpLabels;
    [SerializeField]
    private UILabels m_IDLabels;
    [SerializeField]
    private UILabels m_CreatedDateLabels;
    [SerializeField]
    private UILabels m_InspectionLabels;
    [SerializeField]
    private UILabels m_MoneyLabels;
    [SerializeField]
    private UILabels m_DPLabels;

    [SerializeField]
    private GameObject m_IntroductionLabel;
    [SerializeField]
    private GameObject m_CloseButton;
    [SerializeField]
    private GameObject m_InputLabel;
    [SerializeField]
    private GameObject m_TapMessage;
    [SerializeField]
    private GameObject m_LeagueResultButtonObj;
    [SerializeField]
    private GameObject m_helpBookButton; // ヘルプブック

    [SerializeField]
    private UIInput m_IntroductionInput;

    // 多言語化対応(テキスト)
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_CloseLabel;
    [SerializeField]
    private UILabel m_IntroduceNameLabel;
    [SerializeField]
    private UILabel m_PleaseTapMsgLabel;
    [SerializeField]
    private UILabel m_LeagueResultButtonLabel;
    
	private UILabel m_IntroductionLabelCom;
    /// <summary>
    /// Read in Awake and used for the shown ID, the profile fetch, and the league result and name
    /// history windows.
    /// </summary>
    private int m_MyPlayerNo;
    /// <summary>
    /// Stays null until SetLabel has finished, and LeagueResultWindow receives whatever value it
    /// holds when that button is tapped.
    /// </summary>
    private string m_MyPlayerName;

    // ヘルプブック関連
    private HelpBookElement helpBookElement;

    /// <summary>
    /// Keyed by (int)TEXT_KEY, filled once in LoadText and read by SetText, and by SetLabel for the
    /// no-guild message.
    /// </summary>
    private CompactDictionary<int, string> m_TextDict;

    /// <summary>
    /// テキストを読み込みます
    /// </summary>
    private void LoadText() {
        m_TextDict = new CompactDictionary<int, string>();
        int textKeyCount = Enum.GetNames(typeof(TEXT_KEY)).Length;
        // Adds keys 0 to count−1 (0–10 for the 11 members), so each indexer assignment below
        // replaces an existing entry.
        for (int i = 0; i < textKeyCount; i++) {
            m_TextDict.Add(i, "aa"); // 念の為入れとく
        }
        m_TextDict[(int)TEXT_KEY.TITLE] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.PROFILE_TITLE);
        m_TextDict[(int)TEXT_KEY.NAME] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.NAME);
        m_TextDict[(int)TEXT_KEY.JOB_NAME] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.JOB_NAME);
        m_TextDict[(int)TEXT_KEY.GUILD_NAME] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.GUILD_NAME);
        m_TextDict[(int)TEXT_KEY.NO_GUILD_MSG] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.NO_GUILD_MSG);
        m_TextDict[(int)TEXT_KEY.INSPECTION] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.INSPECTION);
        m_TextDict[(int)TEXT_KEY.MONEY] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.MONEY);
        m_TextDict[(int)TEXT_KEY.DP] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.DP);
        m_TextDict[(int)TEXT_KEY.INTRODUCE] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.INTRODUCE);
        m_TextDict[(int)TEXT_KEY.PLAESE_INPUT_MSG] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.PLAESE_INPUT_MSG);
        m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.CLOSE);
    }

    /// <summary>
    /// Kick when GameObject Initializing.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        // テキストの読み込みを行います
        LoadText();

        // The input writes its text into this label, and SaveProfile sends this label's text, not
        // the input's.
        m_IntroductionLabelCom = m_IntroductionLabel.GetComponent<UILabel>();
        // the input writes its text on the introduction label (the label the layout gives it)
        m_IntroductionInput.label = m_IntroductionLabelCom;
        // メインメニューを非表示
        UIManager.MainUIVisible = false;

        // 自身のプレイヤー番号を取得
        m_MyPlayerNo = GameObject.Find("GameSystem/MyPlayer").GetComponent<FieldPlayer>().playerNo;

        // 操作関連設定
        List<GameObject> pushList = new List<GameObject>();
        // Only these two objects join the focus group, so the other buttons can't be reached by
        // focus moves.
        pushList.Add(m_IntroductionInput.gameObject);
        pushList.Add(m_CloseButton);

        // The help book entry is looked up only when an enabled invite entry exists. Otherwise
        // helpBookElement stays null, the button is hidden, and OnClickHelpBook returns at once.
        ContentInviteElement? content = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.Profile);
        if (content != null && content.Value.isEnable) {
            helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(content.Value.help_book_id);
        }

        if (helpBookElement == null) {
            m_helpBookButton.SetActive(false);
        }

        //フォーカスグループ生成
        UIFocusableComponent focusComponent = UIFocusableComponent.CreateAndSetFocus(pushList.ToArray(), UIFocusableComponent.OperationMode.X, gameObject);
        // Turns off automatic moves, so only the two links below apply, and they move focus both
        // ways between input and close button.
        focusComponent.disableDefaultMove = true;
        //移動設定
        focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(m_IntroductionInput.gameObject, null, m_CloseButton, null, null));
        focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(m_CloseButton, m_IntroductionInput.gameObject, null, null, null));
    }

    /// <summary>
    /// UIにテキストを表示します
    /// </summary>
    private void SetText() {
        m_TitleLabel.text = m_TextDict[(int)TEXT_KEY.TITLE];
        m_CloseLabel.text = m_TextDict[(int)TEXT_KEY.CLOSE];
        m_NameLabels.name.text = m_TextDict[(int)TEXT_KEY.NAME];
        m_GuildLabels.name.text = m_TextDict[(int)TEXT_KEY.GUILD_NAME];
        m_JobLabels.name.text = m_TextDict[(int)TEXT_KEY.JOB_NAME];
        m_IntroduceNameLabel.text = m_TextDict[(int)TEXT_KEY.INTRODUCE];
        m_PleaseTapMsgLabel.text = m_TextDict[(int)TEXT_KEY.PLAESE_INPUT_MSG];
        m_kpLabels.name.text = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Syvodex.KP);
        m_IDLabels.name.text = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.ID);
        m_LeagueResultButtonLabel.text = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.LEAGUE_RESULT_BUTTON);
        m_InspectionLabels.name.text = m_TextDict[(int) TEXT_KEY.INSPECTION];
        m_MoneyLabels.name.text = m_TextDict[(int) TEXT_KEY.MONEY];
        m_DPLabels.name.text = m_TextDict[(int) TEXT_KEY.DP];
        m_CreatedDateLabels.name.text = StringTable.GetStringTable((StringTable.TableData) StringTable.AppMessage_Menu.CREATED_DATE);
    }

    /// <summary>
    /// Runs after Awake, so m_TextDict is already filled when SetText reads it.
    /// </summary>
    private IEnumerator Start() {

        SetText();

        StartCoroutine(SetLabel());
        yield break;
    }

	/// <summary>
	/// Set profile window labels.
	/// </summary>
	private IEnumerator SetLabel() {
        // UI_Profileでキャラ情報取得
        ChrStatResponsePacket resPacket = null;
        // Each exchange is awaited before the next starts, so resPacket and kpResponse are set by
        // their callbacks before any label reads them.
        yield return NetManager.inst.ExchangePacket((ChrStatResponsePacket obj) => { resPacket = obj; }, new ChrStatRequestPacket());

        // サーバーKP取得
        SyvodexGetKpResponsePacket kpResponse = null;
        yield return NetManager.inst.ExchangePacket((SyvodexGetKpResponsePacket res) => { kpResponse = res; }, new SyvodexGetKpRequestPacket());

        string jobName = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName((int) resPacket.inJobNo);

        m_NameLabels.input.text = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<FieldPlayer>().playerName;
        m_BaseLvLabels.input.text = resPacket.inBaseLv.ToString();
        m_JobLabels.input.text = jobName;
        // Current EXP and needed EXP go on two lines of the same label.
        m_BaseEXPLabels.input.text = resPacket.inNowExp + "\n" + resPacket.inNeedExp;
        // "#,0" groups thousands, for example 1234567 becomes "1,234,567".
        m_IDLabels.input.text = string.Format("{0:#,0}", m_MyPlayerNo);
        m_InspectionLabels.input.text = CommonUtil.GetTextOfMoneyAmount(resPacket.Inspection, false);
        m_MoneyLabels.input.text = string.Format("{0:#,0} G", resPacket.inHaveMoney);

        // DPの最大値を表示に使用するため、変数に取得
        int dpMax = 0;
        // The maximum comes from the const table. If the entry is missing or value[0] isn't an
        // integer, dpMax stays 0. For example, 1200 points with a max of 3000 shows "1,200/3,000
        // DP".
        ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DP_MAX);
        if (constElement != null) {
            int tempDPMax = 0;
            if (int.TryParse(constElement.value[0], out tempDPMax)) {
                dpMax = tempDPMax;
            }
        }
        m_DPLabels.input.text = string.Format("{0:#,0}/{1:#,0} DP", resPacket.inAdventurePoint, dpMax);
        // KP
        m_kpLabels.input.text = kpResponse.kp.ToString();
        // ギルド未加入時の対応
        if (resPacket.inGuildName == string.Empty) {
            UILabel guildLabel = m_GuildLabels.input;
            guildLabel.text = m_TextDict[(int)TEXT_KEY.NO_GUILD_MSG];
        } else {
            m_GuildLabels.input.text = resPacket.inGuildName;
        }

        // 紹介文取得
        yield return CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo obj) => {
            // 紹介文が空じゃなかったらフィールドに表示しNGワード変換・特殊記号置き換えを行う
            if (obj.message != string.Empty) {
                // NG words are replaced first, then invalid characters, and the tap hint is hidden
                // only when a stored introduction exists.
                m_IntroductionInput.text = CommonUtilBase.ReplaceInvalidChars(
                GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(obj.message));
                // プレイヤーの紹介文が登録されていたらメッセージを非表示にする
                m_TapMessage.SetActive(false);
            } else {
                // 紹介文が登録されていなかったらメッセージを表示する
                m_TapMessage.SetActive(true);
            }

            //プレイヤー作成日時
            m_CreatedDateLabels.input.text = CommonUtilBase.UnixTimeStampToDateTime((double)obj.create_date).ToString("yyyy.MM.dd");

        }, m_MyPlayerNo);

        // 現在のプレイヤー名を保存
        m_MyPlayerName = m_NameLabels.input.text;
    }

    /// <summary>
    /// Raises the child click event.
    /// </summary>
    /// <param name="component">Component.</param>
    public override void OnChildClick(GameObject component) {
        // Matches on the clicked GameObject's name, so renaming these objects in the scene stops
        // their handling; names not listed are ignored.
        switch (component.name) {
            case "IntroductionInput":
                // Hides the tap hint as soon as editing starts.
                CommonUtilBase.SetActiveRecursively(m_TapMessage.gameObject, false);
                break;
            case "CloseButton":
                StartCoroutine(SaveProfile());
                break;
            case "LeagueResultButton":
                //リーグ戦戦績ボタンで一旦非表示
                CommonUtilBase.SetActiveRecursively(gameObject, false);
                // Hides the whole window while the league results are open. The callback shows it
                // again and hides the tap hint if the introduction label has text, so the hint
                // matches the text shown.
                LeagueResultWindow.Create(
                    () => {
                        CommonUtilBase.SetActiveRecursively(gameObject, true);
                        if (!string.IsNullOrEmpty(m_IntroductionLabelCom.text)) {
                            m_TapMessage.SetActive(false);
                        }
                    }, m_MyPlayerNo, m_MyPlayerName);
                break;

            case "NameChangeHistoryButton":
                // 名前変更履歴ボタンで一時的に非表示
                CommonUtilBase.SetActiveRecursively(gameObject, false);
                // Follows the same hide and restore steps as the league result button, passing
                // only the player number.
                NameChangeHistory.StartTask(
                    () => {
                        CommonUtilBase.SetActiveRecursively(gameObject, true);
                        if (!string.IsNullOrEmpty(m_IntroductionLabelCom.text)) {
                            m_TapMessage.SetActive(false);
                        }
                    }, m_MyPlayerNo);
                break;

            case "HelpBookButton":
                // ヘルプブック
                OnClickHelpBook();
                break;
        }
    }

    /// <summary>
    /// ヘルプブックを開く
    /// </summary>
    private void OnClickHelpBook() {
        // The button is already hidden in Awake when no entry was found; this return is a second
        // guard.
        if (helpBookElement == null) { return; }

        // 一時的非表示
        gameObject.SetActive(false);

        // The callback ignores its result and always shows the window again.
        HelpContentExec helpContent = HelpContentExec.Create(
            (bool res) => gameObject.SetActive(true), // 実行結果は判定無い。
            helpBookElement);
    }

    /// <summary>
    /// The back key saves and closes just like the close button.
    /// </summary>
    public override void OnBackKey() {
        StartCoroutine(SaveProfile());
    }

    /// <summary>
    /// Both colliders are turned off first, so a second tap can't start another save while the
    /// request runs. The connect dialog covers the wait.
    /// </summary>
    private IEnumerator SaveProfile() {

        //CloseButtonのコライダーを無効にする
	    m_CloseButton.GetComponent<BoxCollider>().enabled = false;
        m_InputLabel.GetComponent<BoxCollider>().enabled = false;
        CommonUtilBase.CreateConnectDialog();

        // The server result is ignored, and the window closes whether or not the save worked.
        yield return CommonApi.SetCharacterProfileStart((ServerApiResult obj) => {

        }, m_IntroductionLabelCom.text);

        CommonUtilBase.DeleteConnectDialog();

        // メインメニューを表示
        UIManager.MainUIVisible = true;

        // Destroys the window only after the main menu is visible again, ending the flow that
        // began in Awake.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Cleans the typed text in the reverse order of SetLabel, invalid characters first and then NG
    /// words, and writes it back to the input.
    /// </summary>
    private void OnSubmit() {
        string strInput = m_IntroductionInput.text;
        strInput = CommonUtilBase.ReplaceInvalidChars(strInput);
        strInput = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(strInput);
        m_IntroductionInput.text = strInput;

        //戻ってくると空欄になるので、何も入力されなかった場合のテキストを表示
        if (string.IsNullOrEmpty(strInput)) {
            // Shows the tap hint again when the cleaned text is empty.
            m_TapMessage.SetActive(true);
        }
    }
}
