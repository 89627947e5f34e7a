/*
 * Handles chat message input. RemarkTypeDisableChecker reports which remark types are currently
 * usable. RemarkWindow.StartWindow routes by the saved remark type to a whisper window, a LINE
 * share, a Twitter post or the on-screen keyboard. For the keyboard path, the owner must call
 * Update every frame. KeyboadExec then watches the keyboard and either sends at once or, when chat
 * checking is enabled, opens MessageCheckWindow through ChatCheckTask with this object as sender.
 * The fields m_keyboard, m_is_speech_keyboard_open and m_isChatChecking are shared between
 * KeyboadExec and the coroutines, and StartWindowTask waits until both flags are false.
 */
using UnityEngine;
using System.Collections;

//////////////////////////////////////////////////////////////////////////
//発言タイプによる無効化のチェックを行うクラス
//////////////////////////////////////////////////////////////////////////
public class RemarkTypeDisableChecker {
	//オプション的にあったり、なかったりする部分
	public bool is_party_disable { get{ return PartyManager.inst != null && !(PartyManager.inst.memberInfoS.Length > 0); } }
	/// <summary>
	/// Stays false until Init runs, and stays false if no LINE package name is configured for the
	/// platform.
	/// </summary>
	public bool is_line_disable { get { return m_is_line_disable; } }

	bool m_is_line_disable = false;

	//プレイヤーに主体があるやつ
	public bool is_guild_disable { get{ return PlayerController.inst == null || PlayerController.inst.guildName == string.Empty; } }
	/// <summary>
	/// Follows guild membership directly: no guild means no alliance channel.
	/// </summary>
	public bool is_alliance_disable { get { return is_guild_disable; } }


	public void Init(){
		if (AvabelSetting.Instance.LinePackageNameOnPlatform != null) {
			// Disabled when the configured LINE app is not installed.
			m_is_line_disable = !PluginUtil.IsInstalledApps (AvabelSetting.Instance.LinePackageNameOnPlatform);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	//外部に公開しているのははやとじり
	public bool Check(ChatType type){
		// Only party, guild, alliance and LINE can be refused; every other type returns true.
		switch (type) {
			//オプション依存
		case ChatType.PARTY: return !is_party_disable;
		case ChatType.GUILD: return !is_guild_disable;
		case ChatType.ALLIANCE: return !is_alliance_disable;
		case ChatType.LINE:		return !is_line_disable;
			//常に有効(デフォ)
		default:
			return true;
		}
	}
}


/// <summary>
/// 発言入力ウンドウ
/// </summary>
public class RemarkWindow : IChatMessageSender {

	TouchScreenKeyboard m_keyboard = null;
	bool m_is_speech_keyboard_open = false;
	bool m_isChatChecking = false;

	/// <summary>
	/// Normal messages are cut to 30 characters. Text starting with "/" gets 999, so "/help" keeps
	/// its full length.
	/// </summary>
	int m_text_max = 30;		//文字制限
	int m_command_text_max = 999;	//コマンド用文字制限

	/// <summary>
	/// Seeds the keyboard with this text when it opens; it is set and then cleared by the
	/// no-argument ChatMessageSend.
	/// </summary>
	string m_text = string.Empty;


	private bool m_isChatCheck{
		get{
			return GameSystem.inst.mainUISetting.isChatCheck;
		}
	}

	/// <summary>
	/// When set, the string overload of ChatMessageSend sends a whisper to this character instead
	/// of using the saved remark type.
	/// </summary>
	private int? targetCharaNo { get; set; }

	//コード略式表記用

	private ChatType chat_type{
		get{
			return GameSystem.inst.chatDatas.remarkType;
		}
	}

	public void OpenWindow() {
		// Does nothing unless the main menu is active, and the started coroutine is not returned.
		if (!UIManager.mainMenuActive) {
			return;
		}
		StartWindow();
		return;
	}

	//発言ウィンドウボタンを押した場合の処理
	public Coroutine StartWindow(System.Action dst = null, int? targetCharacterNo = null) {
		// Overwritten on every call, so a call without a target clears any earlier whisper target.
		targetCharaNo = targetCharacterNo;
		return CommonUtilBase.StartCoroutine(StartWindowTask(dst));
	}

	private IEnumerator StartWindowTask(System.Action dst) {
		if (chat_type == ChatType.WHIS) 
		{
			UIManager.MainUIVisible = false;
			var whis_window = WisperChatExec.Create(this);
			// Polls each frame until the whisper window object is destroyed, with the main UI
			// hidden meanwhile.
			while (whis_window) {
				yield return 0;
			}
			UIManager.MainUIVisible = true;
		} else if (chat_type == ChatType.LINE)
		{
			UIManager.MainUIVisible = false;
			yield return CommonUtilBase.StartCoroutine(LineSendMessage());
			UIManager.MainUIVisible = true;
		} else if (chat_type == ChatType.TWITTER)
		{
			UIManager.MainUIVisible = false;
			yield return CommonUtilBase.StartCoroutine(TwitterSendMessage());
			UIManager.MainUIVisible = true;
		} else {
			// Keyboard path: this loop ends only after KeyboadExec or ChatCheckTask clear both
			// flags, which requires Update to keep running.
			m_keyboard = TouchScreenKeyboard.Open(m_text, TouchScreenKeyboardType.Default, false, false, false, false, StringTable.GetStringTable(StringTable.TableData.CHAT_PLACEHOLDER));
			m_is_speech_keyboard_open = true;
			while (m_is_speech_keyboard_open || m_isChatChecking) {
				yield return 0;
			}
		}
		// dst runs after whichever path finished, including cancelled ones.
		if (dst != null) {
			dst();
		}
	}


	IEnumerator LineSendMessage() {
		bool tapOK = false;
		// Reuses the Twitter attention prompt; if the player does not confirm it, nothing is
		// shared.
		yield return CommonUtilBase.StartCoroutine(TwitterAttention_CreateWindow (res => {
			tapOK = res;
		}));
		if (tapOK == false) {
			yield break;
		}
		yield return CommonUtilBase.StartCoroutine(LineSendMessageInput(in_text => {
			if(in_text != string.Empty && AvabelSetting.Instance.LineUrlSchemeOnPlatform != null)
			{
				// The text and the market URL are joined with a newline, escaped as one string and
				// appended after the scheme and "msg/text/". Empty text or a missing scheme opens
				// nothing.
				var uri = string.Format("{0}msg/text/{1}", AvabelSetting.Instance.LineUrlSchemeOnPlatform, WWW.EscapeURL (string.Format("{0}\n{1}", in_text, AvabelSetting.Instance.MarketUrlOnPlatform)));
				Application.OpenURL(uri);
			}
		}));
	}

	IEnumerator TwitterAttention_CreateWindow(System.Action<bool> res)
	{
		// The prompt appears only while the "ChatTwitterAttention" key is 0 or missing. It is set
		// to 1 before showing, so later calls skip straight to res(true).
		bool _attentionFlag = PlayerPrefs.GetInt("ChatTwitterAttention") == 0;
		if (_attentionFlag) {
			PlayerPrefs.SetInt ("ChatTwitterAttention", 1);
			var _okWndObject = CommonApiBase.CreateUi ("UI Root (2D)", "ui/ChatWindow/ChatAttentionWindow");
			var okw = _okWndObject.AddComponent<OKWindow> ();
			okw.SetButtonText (StringTable.GetStringTable (StringTable.TableData.MODEL_BUY_OK));
			okw.SetText (StringTable.GetStringTable (StringTable.TableData.TWEET_ATTENTION_TITLE),
				StringTable.GetStringTable (StringTable.TableData.TWEET_ATTENTION_MESSAGE));
			okw.SetModal ();
			// Deactivating the window counts as acceptance. If the object is destroyed first, the
			// loop exits and res(false) is reported.
			while (_okWndObject != null) {
				if (_okWndObject.activeSelf == false) {
					res (true);
					GameObject.DestroyImmediate (_okWndObject);
					yield break;
				}
				yield return null;
			}
			res (false);
		} else {
			res (true);
		}
	}

	/// <summary>
	/// The input UI calls _text itself; this coroutine only waits until the UI is destroyed.
	/// </summary>
	IEnumerator LineSendMessageInput(System.Action<string> _text) {
		var _ui = CommonApiBase.CreateUi ("UI Root (2D)", "ui/ChatWindow/LineInputMessage").GetComponent<LineInputMessageExec> ();
		_ui.m_InputText = _text;
		while (_ui != null) {
			yield return null;
		}
	}

	IEnumerator TwitterSendMessage() {
		{
			bool tapOK = false;
			yield return CommonUtilBase.StartCoroutine(TwitterAttention_CreateWindow (res => {
				tapOK = res;
			}));
			if (tapOK == false) {
				yield break;
			}
		}
		var playerNo = PlayerController.inst.fieldPlayer.playerNo;
		// Per-player key holding the date of the last successful buff use. isTweeted is true
		// within the same day: a stored value of today 00:00 checked at 15:00 gives Days 0.
		var buffTimeKey = "TweetBuffTimeKey" + playerNo;
		bool isTweeted = false;
		if (PlayerPrefs.HasKey(buffTimeKey))
		{
			string time = PlayerPrefs.GetString(buffTimeKey);
			System.DateTime dt;
			if (System.DateTime.TryParse(time, out dt))
			{
				isTweeted = (System.DateTime.Now - dt).Days == 0;
			}
		}
		// Having already tweeted today shows a notice first; declining it ends the flow.
		if (isTweeted) {
			var tapOK = false;
			var okWnd = OkWindowExec.Create (res => {
				tapOK = res;
			}, 
				StringTable.GetStringTable (StringTable.TableData.TWEET_BUFF_WINDOW_TITLE), 
				StringTable.GetStringTable (StringTable.TableData.TWITTER_NO_4));
			yield return new WaitWhile (() => okWnd);
			if (tapOK == false) {
				yield break;
			}
		}
		string tweetText = string.Empty;
		// url stays null when the input was cancelled or empty, which skips everything below.
		string url = null;
		yield return CommonUtilBase.StartCoroutine(TwitterSendMessageInput(res => {
			tweetText = res;
		}, isTweeted));
		if (string.IsNullOrEmpty (tweetText) == false) {
			string hashTag = string.Empty;
			// A non-empty wording from the server becomes a hashtag with a leading space.
			yield return CommonApi.TweetBuffWordingGetStart (res=>{
				if(res != null){
					if(string.IsNullOrEmpty(res.wording) == false){
						hashTag = " " + res.wording;
					}
				}
			});
            System.Text.StringBuilder string_builder = new System.Text.StringBuilder();
            // The body limit is 140 minus the hashtag length. For example, a five-character
            // hashtag leaves 135 for the body, so the joined text keeps within 140.
            string_builder.Append(CommonApi.StringLengthCheck(tweetText, 140 - hashTag.Length));
            string_builder.Append(hashTag);
            tweetText = string_builder.ToString();



			// On iPhone the raw text is kept; the later iPhone branch does nothing, so isTweet
			// stays false there.
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				url = tweetText;
			}else{
				url = string.Format ("https://twitter.com/intent/tweet/?text={0}", WWW.EscapeURL(tweetText));
			}
		}
		if (string.IsNullOrEmpty (url) == false) {
			bool isTweet = false;
			if(Application.platform == RuntimePlatform.Android){

				var _webViewShopWindow = PaidShop.PaidShopWebViewWindow.CreateAndOpenWebView(url, null, UGUI.CanvasManager.Layer.MODAL_WINDOW_3);
				// On Android the tweet intent opens in a web view. Reaching a URL containing
				// "/intent/tweet/complete" at any point while it is open marks the tweet as done.
				while (_webViewShopWindow.IsOpenWebView) {
					if (isTweet == false) {
						if (_webViewShopWindow.URL != null && _webViewShopWindow.URL.IndexOf ("/intent/tweet/complete") >= 0) {
							isTweet = true;
						}
					}
					yield return null;
				}
				if(_webViewShopWindow != null){
					GameObject.Destroy(_webViewShopWindow.gameObject);
					_webViewShopWindow = null;
				};
			}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			}else{
				// On other platforms, opening the browser is taken as having tweeted.
				Application.OpenURL(url);
				isTweet = true;
			}

			if(isTweet){
				//ツイートバフ使用
				bool isTweetBuff = false;
				string tweetBuffTimeKey = "TweetBuffTimeKey" + PlayerController.inst.fieldPlayer.playerNo;
				string time = PlayerPrefs.GetString(tweetBuffTimeKey);
				System.DateTime dt;
				if (System.DateTime.TryParse(time, out dt))
				{
					// The buff is requested when the stored date is at least one day old, or when
					// the key is missing or unparsable.
					if ((System.DateTime.Now - dt).Days >= 1)
					{
						isTweetBuff = true;
					}
				}
				else
				{
					isTweetBuff = true;
				}
				if (isTweetBuff) {
					yield return NetManager.inst.ExchangePacket<TweetBuffUseResponsePacket> (res => {
						if (res.result == ServerApiResult.TWEET_BUFF_USE_OK) {
							// The date is saved only when the server accepts the buff. Today is
							// midnight, which is what makes the same-day check above work.
							PlayerPrefs.SetString (tweetBuffTimeKey, System.DateTime.Today.ToString());
						}
					}, new TweetBuffUseRequestPacket ());
				}
			}
		}

	}



    /// <summary>
    /// The left button keeps the text. The right button and the back key discard it. Each handler
    /// first replaces all three actions with no-ops so a second press cannot act again. The
    /// callback gets the kept text, or an empty string, after the window is gone.
    /// </summary>
    static IEnumerator TwitterSendMessageInput(System.Action<string> text, bool isTweeted)
	{
		var reciveText = string.Empty;
		var ui = InputWindowExec.Create();
		ui.leftButtonAction = (inputText) =>{
			ui.leftButtonAction = (arg) => {}; 
			ui.rightButtonAction = (arg) => {}; 
			ui.backKeyAction = (arg) => {}; 
			reciveText = inputText;
			GameObject.Destroy (ui.gameObject);
		};
		ui.rightButtonAction = (inputText) =>{
			ui.leftButtonAction = (arg) => {}; 
			ui.rightButtonAction = (arg) => {}; 
			ui.backKeyAction = (arg) => {}; 
			GameObject.Destroy (ui.gameObject);
		};
		ui.backKeyAction = (inputText) =>{
			ui.leftButtonAction = (arg) => {}; 
			ui.rightButtonAction = (arg) => {}; 
			ui.backKeyAction = (arg) => {}; 
			GameObject.Destroy (ui.gameObject);
		};
		
		ui.titleLabelText = StringTable.GetStringTable(StringTable.TableData.TWEET_BUFF_WINDOW_TITLE);
		ui.desc1LabelText = StringTable.GetStringTable(StringTable.TableData.TWITTER_NO_5);
		ui.desc2LabelText = StringTable.GetStringTable(StringTable.TableData.TWITTER_NO_6);
		ui.desc3LabelText = StringTable.GetStringTable(isTweeted? StringTable.TableData.TWITTER_NO_8: StringTable.TableData.TWITTER_NO_7);
		ui.rightButtonLabelText = StringTable.GetStringTable(StringTable.TableData.COM_ONOKBUTTON);
		ui.leftButtonLabelText = StringTable.GetStringTable(StringTable.TableData.MODEL_BUY_OK);
		while (ui){
			yield return null;
		}
		text(reciveText);
	}

	/// <summary>
	/// Called from KeyboadExec. Afterwards it clears both wait flags and the keyboard, which lets
	/// StartWindowTask finish. The confirmation window reports an empty string on cancel, so
	/// nothing is sent then.
	/// </summary>
	public IEnumerator ChatCheckTask(){
		UIManager.MainUIVisible = false;
		yield return CommonUtilBase.StartCoroutine(ChatCheckTask(
			in_text => {
			if(in_text != string.Empty){
				ChatMessageSend (in_text);
			}
		}));
		UIManager.MainUIVisible = true;
		m_isChatChecking = false;
		m_is_speech_keyboard_open = false;
		m_keyboard = null;
	}

	/// <summary>
	/// 発言確認ウィンドウを開く
	/// </summary>
	public IEnumerator ChatCheckTask(System.Action<string> text) {
		//入力されているメッセージの取得
		string message = string.Empty;
		// Needs m_keyboard to still be set; KeyboadExec starts this only while it is. The same
		// limit truncates the text and caps the window's input field.
		message = m_keyboard.text;
		int textMax = message.StartsWith ("/") ? m_command_text_max : m_text_max;
		message = CommonApi.StringLengthCheck (message, textMax);

		// 発言確認ウィンドウ作成
		var ui = MessageCheckWindow.Create(text, message, this, textMax);

		while (ui) {
			yield return null;
		}
	}


	/// <summary>
	/// Direct send used when chat checking is off; it drops the keyboard and clears the open flag
	/// first.
	/// </summary>
	public void ChatMessageSend() {
		m_text = m_keyboard.text;
		m_keyboard = null;
		m_is_speech_keyboard_open = false;
		if(!string.IsNullOrEmpty(m_text))
		{
			ChatMessageSend(m_text);
			m_text = string.Empty;
		}
	}

	/// <summary>
	/// 外部から発言メッセージを送りたい場合に呼ぶメソッド
	/// </summary>
	public void ChatMessageSend(string in_message){
		if(in_message != string.Empty)
		{
			// A whisper target set by StartWindow takes precedence over the saved remark type.
			if (targetCharaNo.HasValue)
			{
				ChatMessageSend(targetCharaNo.Value, ChatType.WHIS, in_message);
			}
			else
			{
				ChatMessageSend(chat_type, in_message);
			}
			//送信できたので
			if (!PlayerPrefs.HasKey(NetManager.inst.mainPlayer.playerNo + "_NonUseChatPlayer"))
			{
				PlayerPrefs.SetInt(NetManager.inst.mainPlayer.playerNo + "_NonUseChatPlayer", 1);
			}
		}
	}

	/// <summary>
	/// 外部から発言メッセージを送りたい場合に呼ぶメソッド
	/// </summary>
	public void ChatMessageSend(int targetCharacterNo, string in_message){
		if(in_message != string.Empty)
		{
			// Unlike the overload above, this one sends to the given character with the saved
			// remark type and does not set the PlayerPrefs flag.
			ChatMessageSend(targetCharacterNo, chat_type, in_message);
		}
	}

	//発言タイプの判別
	private void ChatMessageSend(ChatType type, string in_message){
		// Truncated again here because callers such as MessageCheckWindow may pass text not cut by
		// ChatCheckTask.
		int textMax = in_message.StartsWith ("/") ? m_command_text_max : m_text_max;
		//発言ウィンドウでの入力文字制限処理
		in_message = CommonApi.StringLengthCheck(in_message, textMax);

		CommonApi.ChatSay(type, in_message);
	}

	private void ChatMessageSend(int targetCharacterNo, ChatType type, string in_message){
		// Targets of 0 or less are dropped silently.
		if (targetCharacterNo > 0) {
			int textMax = in_message.StartsWith ("/") ? m_command_text_max : m_text_max;
			//発言ウィンドウでの入力文字制限処理
			in_message = CommonApi.StringLengthCheck (in_message, textMax);

			CommonApi.ChatSay (targetCharacterNo, type, in_message);
		}
	}

	/// <summary>
	/// Must be called every frame by the owner, or keyboard completion is never noticed.
	/// </summary>
	public void Update() {
		KeyboadExec();
	}

	public void Close() {
		if (m_keyboard != null) {
			m_keyboard.active = false;
			m_keyboard = null;
		}
	}

	/// <summary>
	/// Unlike Close, keeps waiting until the system keyboard is no longer visible before dropping
	/// the reference.
	/// </summary>
	public IEnumerator CloseAndWait() {
		if (m_keyboard != null) {
			m_keyboard.active = false;
			while (TouchScreenKeyboard.visible) {
				yield return null;
			}
			m_keyboard = null;
		} else {
			yield break;
		}
	}

	/// <summary>
	/// Clearing m_keyboard in one frame makes the next frame's else branch clear
	/// m_is_speech_keyboard_open. That two-frame step ends StartWindowTask's wait after a hide, a
	/// cancel or a logout.
	/// </summary>
	private void KeyboadExec() {
		if (m_keyboard != null && m_is_speech_keyboard_open) {
			if (m_keyboard.done && !m_keyboard.wasCanceled) {
				//発言チェックがOFFの場合ここで終了
				if( !m_isChatCheck ){
					ChatMessageSend ();
					return;
				}
				//何も入力されていなかった場合
				if(m_isChatChecking || m_keyboard.text == string.Empty) {
					//終了処理として、入力ウィンドウを閉ざす処理と、子ウィンドウを開くシステムを狂わせない処理
					m_is_speech_keyboard_open = false;
				} else {
					//確認処理
					CommonUtilBase.StartCoroutine(ChatCheckTask());
					m_isChatChecking = true;
				}
			}
			else if (!TouchScreenKeyboard.visible) {
				// The keyboard was hidden without completing, so it is treated as dismissed.
				m_keyboard = null;
			}
            else if (!NetManager.inst.isLogin)
            {
                // A logout closes the keyboard so nothing is sent.
                m_keyboard.active = false;
                m_keyboard = null;
            }

			if (m_keyboard != null && m_keyboard.wasCanceled) {
				m_keyboard = null;
			}
		} else {
			if (m_keyboard != null) {
				m_keyboard = null;
			} else if (m_is_speech_keyboard_open == true) {
				m_is_speech_keyboard_open = false;
			}
		}
	}

}
