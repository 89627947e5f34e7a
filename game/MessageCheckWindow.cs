/*
 * Shows a confirmation window for a typed chat message before it is sent, and lets the player pick
 * which chat channel it goes to. Create fills the window with the text, the sender, a result
 * callback and the current remark type. Start then runs SetAffiliationInfo, which asks the server
 * for guild, alliance and party membership, records unusable channels in a bit mask, and only then
 * builds the channel list bars and the focus chain. Pressing send hands the text to the sender.
 * Cancel and back report an empty string through the callback. All three destroy the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 送信前確認用ウィンドウ
/// </summary>
public class MessageCheckWindow : UiPanelControl {

	[SerializeField]
	private InputCheck m_Input;
	/// <summary>
	/// Invoked with an empty string on cancel or back key. The send button does not call it.
	/// </summary>
	public System.Action<string> inputText;
	[SerializeField]
	private UILabel m_Speech_Label;
	[SerializeField]
	private UILabel m_Close_Label;
	[SerializeField]
	private UILabel m_ChatType_Label;
	[SerializeField]
	private UILabel m_Title_Label;
	[SerializeField]
	private GameObject m_SpeechButton;
	[SerializeField]
	private GameObject m_ChatTypeButton;
	[SerializeField]
	private GameObject m_CloseButton;
	[SerializeField]
	private UIGrid m_ChatTypeGrid;
	[SerializeField]
	private TweenScale m_TweenScale;

	/// <summary>
	/// Sized in Awake to the number of bar names and filled in CreateChatTypeBar, so index i always
	/// matches name i.
	/// </summary>
	private CategoryBar[] m_ChatTypeBar;
	/// <summary>
	/// True while the chat type list is open. ChatTypeOpen flips it, and ClickChatType ignores
	/// clicks while it is false.
	/// </summary>
	private bool m_sayPopingFlag = false;
	/// <summary>
	/// Receives the final input text when the send button is pressed.
	/// </summary>
	private IChatMessageSender m_message_sender;
	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// Stays null until CreateChatTypeBar runs after the affiliation lookups, so the chat type
	/// button does nothing before then.
	/// </summary>
	private UIFocusableComponent m_ChatTypeFocusCom;
	/// <summary>
	/// Name of the method each CategoryBar calls on this object when selected; it must match
	/// ClickChatType.
	/// </summary>
	private string EVENT_METHOD_NAME = "ClickChatType";
	private chatType m_NowChatType = chatType.Say;
	/// <summary>
	/// Order matters: bar i gets CategoryNo i, which ClickChatType switches on, and bit 1&lt;&lt;i
	/// of the mask, which matches the enum below.
	/// </summary>
	private string[] m_ChatTypeBarName =
		new string[] {
			StringTable.GetStringTable(StringTable.TableData.CHAT_CHATTYPE_ALL),
			StringTable.GetStringTable(StringTable.TableData.CHAT_CHATTYPE_GUILD),
			StringTable.GetStringTable(StringTable.TableData.CHAT_CHATTYPE_PARTY),
			StringTable.GetStringTable(StringTable.TableData.CHAT_CHATTYPE_SHOUT),
			StringTable.GetStringTable(StringTable.TableData.CHAT_CHATTYPE_ALLIANCE),
		};

	/// <summary>
	/// Bits of chatType values the player cannot use. For example, no guild and no party gives 2 |
	/// 4 = 6, so bars 1 and 2 are greyed.
	/// </summary>
	private int m_UnUSE_Mask = 0;
	/// <summary>
	/// One bit per channel, in the same order as the bar names, so a bar's bit can be tested
	/// against the mask.
	/// </summary>
	private enum chatType{
		Say = (1 << 0),
		Guild = (1 << 1),
		Party = (1 << 2),
		Shout = (1 << 3),
		Alliance = (1 << 4)
	}

	/// <summary>
	/// The caller keeps the returned object only to poll it; the window destroys itself on send,
	/// cancel or back. maxText becomes the input limit, and the z offset of -30 places the window
	/// in front along the z axis.
	/// </summary>
	static public MessageCheckWindow Create(System.Action<string> text, string message, IChatMessageSender message_sender, int maxText) {
		MessageCheckWindow win = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChatWindow/MessageCheckWindow").GetComponent<MessageCheckWindow>();
		win.m_Input.maxChars = maxText;
		win.m_message_sender = message_sender;
		win.inputText = text;
		win.transform.SetLocalPosZ(-30.0f);
		win.SetMessage(message);
		// Shows the channel saved in chatDatas; SetAffiliationInfo may later reset it to SAY if
		// that channel turns out unusable.
		win.SetChatType(GameSystem.inst.chatDatas.remarkType);
		return win;
	}

	/// <summary>
	/// Only labels and placeholder text are set here; bars are allocated but not created until
	/// membership is known.
	/// </summary>
	protected override void Awake () {
		base.Awake();
		m_ChatTypeBar = new CategoryBar[m_ChatTypeBarName.Length];
		m_Speech_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SPEECH);
		m_Close_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_CANCEL);
		m_ChatType_Label.text = string.Empty;
		m_Title_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_CHECK_TITLE);
		m_Input.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.CHAT_PLACEHOLDER);
	}

	private ChatDatas chatDatas{
		get{
			return GameSystem.inst.chatDatas;
		}
	}

	// Use this for initialization時
	void Start () {
		// The coroutine is started but not awaited, so Start finishes right away and the bars
		// appear later.
		Init();
		
		// Hides the list's scale tween until ChatTypeOpen first toggles it.
		m_TweenScale.enabled = false;
		m_TweenScale.Reset();
		m_TweenScale.gameObject.SetActive(false);
	}
	
	private Coroutine Init(){
		return StartCoroutine(SetAffiliationInfo());
	}

	/// <summary>
	/// Each lookup runs in sequence. If a callback never sets its number, the number stays 0 and
	/// that channel is treated as unusable.
	/// </summary>
	public IEnumerator SetAffiliationInfo(){
		int guild_No = 0;
		yield return CommonApi.GetGuildInfoStart((guildInfo, members) =>{
			//ギルド情報要求PKT	送信
			guild_No = guildInfo.guild_no;
		});
		// A guild number of 0 or less masks the guild channel. If it was the selected one, both
		// the label and the saved remark type fall back to SAY.
		if(guild_No <= 0){
			m_UnUSE_Mask |= (int)chatType.Guild;
			if(m_NowChatType == chatType.Guild){
				SetChatType(ChatType.SAY);
				chatDatas.remarkType = ChatType.SAY;
			}
		}

		int alliance_No = 0;
		yield return CommonApi.SiegeGetAllianceInfo((allianceInfo)=>{
			alliance_No = allianceInfo.alli_no;
		});
		if(alliance_No <= 0){
			m_UnUSE_Mask |= (int)chatType.Alliance;
			if(m_NowChatType == chatType.Alliance){
				SetChatType(ChatType.SAY);
				chatDatas.remarkType = ChatType.SAY;
			}
		}
		
		// The party check runs only when PartyManager exists. An empty member list masks party.
		if( (PartyManager.inst != null) && (PartyManager.inst.memberInfoS.Length <= 0)){
			m_UnUSE_Mask |= (int)chatType.Party;
			if(m_NowChatType == chatType.Party){
				SetChatType(ChatType.SAY);
				chatDatas.remarkType = ChatType.SAY;
			}
		}

		// Bars are built only after the mask is final, so their grey or white colouring and their
		// focus list reflect all three checks.
		CreateChatTypeBar();
		SetFocus();
	}

	public override void OnChildClick(GameObject component){
		switch(component.name){
		case "SpeechButton":
			ClickSpeechButton();
			break;
		case "CloseButton":
			ClickCloseButton();
			break;
		case "ChatTypeButton":
			ClickChatTypeButton();
			break;
		}
	}

	//送信ボタンを押した場合の処理
	private void ClickSpeechButton(){
		// Sends the input's current text, which may have been edited here, and not the original
		// message.
		m_message_sender.ChatMessageSend(m_Input.text);
		Destroy(gameObject);
	}

	//キャンセルボタンを押した場合の処理
	private void ClickCloseButton(){
		if(m_Input != null){
			inputText(string.Empty);
		}
		Destroy(gameObject);
	}

	//チャットタイプ表示ボタンを押した場合の処理
	private void ClickChatTypeButton(){
		ChatTypeOpen();
	}

	public void SetMessage(string inputMessage){
		m_Input.text = string.Empty;
		m_Input.text = inputMessage;
	}

	/// <summary>
	/// Types without a case here leave the previous channel in place, but the label is still
	/// refreshed.
	/// </summary>
	public void SetChatType(ChatType SetType){
		switch(SetType){
		case ChatType.SAY:
			m_NowChatType = chatType.Say;
			break;
			
		case ChatType.GUILD:
			m_NowChatType = chatType.Guild;
			break;
			
		case ChatType.PARTY:
			m_NowChatType = chatType.Party;
			break;
			
		case ChatType.SHOUT:
			m_NowChatType = chatType.Shout;
			break;
			
		case ChatType.ALLIANCE:
			m_NowChatType = chatType.Alliance;
			break;
			
		default:
			break;
		}
		
		SelectChatType(m_NowChatType);
	}

	private void SelectChatType(chatType SelectType){
		switch(SelectType){
		case chatType.Say:
			m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_CHATTYPE_ALL);
			break;
			
		case chatType.Guild:
			m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_CHATTYPE_GUILD);
			break;
			
		case chatType.Party:
			m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_CHATTYPE_PARTY);
			break;
			
		case chatType.Shout:
			m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_CHATTYPE_SHOUT);
			break;
			
		case chatType.Alliance:
			m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_CHATTYPE_ALLIANCE);
			break;
			
		default:
			break;
		}
	}

	//チャットタイプ設定バーを生成する
	private void CreateChatTypeBar() {
		List<GameObject> focus_obj_list = new List<GameObject>();
		// One bar is made per name. bit doubles each pass, so bar i is tested against 1<<i. Masked
		// bars are grey and are left out of focus navigation.
		GameObject pref = (GameObject)Resources.Load("ui/ItemBag/CategoryBar");
		int obj_num = m_ChatTypeBar.Length;
		int bit = 1;
		for (int i = 0; i < obj_num; i++) {
			m_ChatTypeBar[i] = CommonApiBase.CreateUi(m_ChatTypeGrid.gameObject, pref).GetComponent<CategoryBar>();
			CategoryBar bar = m_ChatTypeBar[i];
			bar.CategoryNo = i;
			bar.CategoryName = m_ChatTypeBarName[i];
			bar.eventReceiver = gameObject;
			bar.callWhenSelected = EVENT_METHOD_NAME;
			// Disables each bar's UIButton component.
			bar.gameObject.GetComponent<UIButton>().enabled = false;
			Vector3 scale = bar.BackGround.transform.localScale;
			bar.BackGround.transform.localScale = new Vector3(180.0f, scale.y, scale.z);
			Vector3 localPos = bar.transform.localPosition;
			bar.transform.localPosition = new Vector3(localPos.x, localPos.y, 0);
			bar.UILableColor = Color.black;
			if((m_UnUSE_Mask & bit) != 0){
				bar.BackGround.color = Color.gray;
			} else {
				bar.BackGround.color = Color.white;
				focus_obj_list.Add(bar.gameObject);
			}
			bit = bit << 1;
		}
		// The focusable bars are reversed before being handed to the vertical focus component.
		focus_obj_list.Reverse();
		m_ChatTypeFocusCom = UIFocusableComponent.CreateAndSetFocus(focus_obj_list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		// Always selects bar 0 (SAY); SAY is never masked, so it is always in the focus list.
		m_ChatTypeFocusCom.SelectObject(m_ChatTypeBar[0].gameObject);
		m_ChatTypeGrid.Reposition();
	}

	/// <summary>
	/// Toggles the list. Opening activates and focuses the list. Closing only deactivates it. The
	/// input is disabled while the list is open, and the tween runs in both directions.
	/// </summary>
	private void ChatTypeOpen(){
		if(m_ChatTypeFocusCom == null){
			return;
		}
		//一覧を閉じるとき
		if(m_sayPopingFlag){
			m_ChatTypeFocusCom.gameObject.SetActive(false);
		} else {
			m_ChatTypeFocusCom.gameObject.SetActive(true);
			UIFocusManager.RequestFocus(m_ChatTypeFocusCom);
		}
		m_sayPopingFlag = !m_sayPopingFlag;
		m_Input.enabled = !m_sayPopingFlag;
		m_TweenScale.gameObject.SetActive(true);
		m_TweenScale.Toggle();
	}
	
	/// <summary>
	/// Masked guild, party or alliance bars leave exec false, so the list stays open and nothing
	/// changes. SAY and SHOUT are never checked against the mask.
	/// </summary>
	private void ClickChatType(CategoryBar bar){
		//一覧が閉じてるなら処理を行わない
		if(!m_sayPopingFlag){
			return;
		}
		bool exec = true;
		switch (bar.CategoryNo) {
		//すべて選択
		case 0:
			chatDatas.remarkType = ChatType.SAY;
			SelectChatType(chatType.Say);
			break;
			//ギルド
		case 1:
			if((m_UnUSE_Mask & (int)chatType.Guild) != 0){
				exec = false;
				break;
			}
			chatDatas.remarkType = ChatType.GUILD;
			SelectChatType(chatType.Guild);
			break;
			//パーティ
		case 2:
			if((m_UnUSE_Mask & (int)chatType.Party) != 0){
				exec = false;
				break;
			}
			chatDatas.remarkType = ChatType.PARTY;
			SelectChatType(chatType.Party);
			break;
			//シャウト
		case 3:
			chatDatas.remarkType = ChatType.SHOUT;
			SelectChatType(chatType.Shout);
			break;
			//同盟
		case 4:
			if((m_UnUSE_Mask & (int)chatType.Alliance) != 0){
				exec = false;
				break;
			}
			chatDatas.remarkType = ChatType.ALLIANCE;
			SelectChatType(chatType.Alliance);
			break;
		}
		if(exec){
			ChatTypeOpen();
		}
	}

	/// <summary>
	/// The four item links connect the input, send, chat type and close buttons to each other for
	/// focus movement. The close button is registered as the cancel target.
	/// </summary>
	private void SetFocus() {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_Input.gameObject, m_SpeechButton, m_SpeechButton, null, null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SpeechButton, m_Input.gameObject, m_Input.gameObject, m_ChatTypeButton, m_CloseButton));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_ChatTypeButton, m_Input.gameObject, m_Input.gameObject, m_CloseButton, m_SpeechButton));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CloseButton, m_Input.gameObject, m_Input.gameObject, m_SpeechButton, m_ChatTypeButton));
		m_FocusCom.SetCancelButtonChange(m_CloseButton);
		m_FocusCom.gameObject.SetActive(true);
		UIFocusManager.RequestFocus(m_FocusCom);
	}

	private List<GameObject> GetFocusObjList(){
		List<GameObject> list = new List<GameObject>();
		list.Add(m_Input.gameObject);
		list.Add(m_SpeechButton);
		list.Add(m_ChatTypeButton);
		list.Add(m_CloseButton);
		return list;
	}

	//アンドロイドのバックボタンを押した場合の処理
	public override void OnBackKey(){
		if(m_Input != null){
			inputText(string.Empty);
		}
		Destroy(gameObject);
	}
}
