/*
 * Runs a channel picker. On start it fetches either the title-side channel list (after picking the
 * server group) or the in-game list for the current field. Each returned MobfieldInfo becomes a
 * ChannelSelectBar through the scroll panel, and the highlighted bar is tracked in m_NowSelectBar.
 * Clicking a bar moves that selection and shows or hides the login button by traffic, the all-full
 * state and the current channel. OK then logs in from the title or requests a channel change.
 * Switching server group rewrites the current server info, refreshes the mapping and refetches the
 * list before the focus list is rebuilt. The creator has to set IsInGame, CharaInfo and PlayerInfo
 * before Start runs, since Start and the login path read them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using static ChrListResponsePacket;

public class ChannelSelectWindow : UiPanelControl
{
	public const string returnServerNoSaveKey = "ChannelSelectUI_OriginReturnServerNo";


	#region Private Member Variables
	[SerializeField]
	private GameObject m_LoginButton;
	[SerializeField]
	private GameObject m_CancelButton;
	[SerializeField]
	private GameObject m_TitleLabel;
	[SerializeField]
	private UILabel m_TitleLabelCom;
	[SerializeField]
	private UILabel m_MsgLabel;
	[SerializeField]
	private UILabel m_LoginButtonLabelCom;
	[SerializeField]
	private UILabel m_BackButtonLabel;
	[SerializeField]
	private UILabel m_InternationalLabel;
	[SerializeField]
	private UILabel m_OriginLabel;
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	/// <summary>
	/// Found in Awake as the "Background" child of each group label's parent; they stay null when
	/// the labels are not assigned, as in the layout without group buttons.
	/// </summary>
	UISprite m_InternationalButtonSprite;
	UISprite m_OriginButtonSprite;

	readonly string OriginalSpriteName = "windowFrameBlack";
	readonly Color OriginalColor = new Color32(255, 255, 255, 255);
	readonly string SelectSpriteName = "windowFrameWhite";
	/// <summary>緑色</summary>
	readonly Color SelectColor = new Color32(84, 255, 000, 080);
	/// <summary>
	/// Traffic bands used by GetTrafficStr: up to 30 is low, up to 50 medium, up to 99 high, above
	/// that full; CONGESTION_PAR is also the bound for the all-full test.
	/// </summary>
	const int COMFORTABLE_PAR = 30;
	const int NORMAL_PAR = 50;
	const int CONGESTION_PAR = 99;

	const int DEVELOP_INTERNATIONAL_SERVER_NO = 1;
	const int PUBLIC_INTERNATIONAL_SERVER_NO = 140;

	/// <summary>
	/// Picks the international group number by build: 1 on a develop server, 140 otherwise; used
	/// when switching group and when validating a saved server.
	/// </summary>
	public static int interNationalServerNo{get{
			return GameSystemBase.isDevelopServer ? DEVELOP_INTERNATIONAL_SERVER_NO : PUBLIC_INTERNATIONAL_SERVER_NO;
		}}
	public WindowMode windowMode {get;set;}

	ChannelSelectBar  	   m_NowSelectBar;
	List<ChannelSelectBar> m_BarList;

	/// <summary>
	/// Cleared while a title login runs so the back key cannot close the window mid-login; only the
	/// full-channel failure path sets it back.
	/// </summary>
	bool		   m_isBackKey;
	/// <summary>
	/// True when every fetched channel reports above 99 percent; then the title lets login proceed
	/// whatever the selected bar's traffic, and TitleLogin's full-channel check no longer blocks.
	/// </summary>
	bool		   m_isAllFull;
	bool		   m_isColStop;
	bool			m_isInGame;
	public bool IsInGame
	{
		get { return m_isInGame; }
		// Setting this also toggles the help book button, which runs after Awake's choice for that
		// button; OnClickHelpBook still returns early when no help book was resolved.
		set
		{
			m_isInGame = value;
			m_helpBookButton.SetActive(value);
		}
	}

	LoginCharacterInfo m_CharaInfo;
	public LoginCharacterInfo CharaInfo
	{
		get { return m_CharaInfo; }
		set { m_CharaInfo = value; }
	}
	PlayerInfo 	   m_Info;
	public PlayerInfo PlayerInfo
	{
		get { return m_Info; }
		set { m_Info = value; }
	}

	/// <summary>
	/// Group whose channels are shown; starts as international in Awake, may be replaced by the
	/// saved last login server on start, and is what TitleLogin saves.
	/// </summary>
	int m_NowServerGroupNo;

	UIFocusableComponent m_FocusCom;
	#endregion

	#region Serialize variablies
	[SerializeField]
	ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField] GameObject m_helpBookButton;	// ヘルプ本ボタン
	HelpBookElement helpBookElement;				// ヘルプ本（コンテンツ解放前は非表示のため必要ない）
	#endregion

	public enum WindowMode
	{
		NORMAL,
		WORLD_SELECT,
	}

	protected override void Awake() {
		base.Awake();
		m_NowSelectBar = null;
		m_BarList = new List<ChannelSelectBar>();

		m_isColStop = false;
		m_isBackKey = true;

		// Bar clicks raised by the scroll panel all route to ClickChannelBar.
		m_ScrollBarPanel.BarClickFunc = barObject =>{
			ClickChannelBar(barObject);
		};
		m_isAllFull = false;
		this.windowMode = WindowMode.NORMAL;
		m_NowServerGroupNo=interNationalServerNo;
		if(m_InternationalLabel != null) {
			this.m_InternationalButtonSprite = m_InternationalLabel.transform.parent.Find("Background").GetComponent<UISprite>();
		}
		if(m_OriginLabel != null) {
			this.m_OriginButtonSprite = m_OriginLabel.transform.parent.Find("Background").GetComponent<UISprite>();
		}

		{
			// The help book is kept only when WorldSelect invite data exists, is enabled and its
			// help_book_id resolves; in every other case the button is hidden.
			var data = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.WorldSelect);
			if(data != null)
			{
				if(data.Value.isEnable)
				{
					helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(data.Value.help_book_id);
				}
			}
			if(helpBookElement == null)
			{
				m_helpBookButton.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Awake sets NORMAL, so the mode matching the chosen prefab is applied here after creation,
	/// before Start reads it in SetTextLabel.
	/// </summary>
	public static ChannelSelectWindow CreateFromTitle()
	{
		ChannelSelectWindow ret = null;
		if(isWorldSelect)
		{
			ret = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChannelSelect/ChannelSelectWindowPlusWorldSelect").GetComponent<ChannelSelectWindow>();
			ret.windowMode = WindowMode.WORLD_SELECT;
		}
		else
		{
			ret = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChannelSelect/ChannelSelectWindow").GetComponent<ChannelSelectWindow>();
			ret.windowMode = WindowMode.NORMAL;
		}
		return ret;
	}

	void SetTextLabel() {
		if(this.windowMode == WindowMode.NORMAL) {
			this.m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.CS705);
			this.m_LoginButtonLabelCom.text = StringTable.GetStringTable(StringTable.TableData.CS708);
			this.m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CS707);
			this.m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.CS706);
		}else if(this.windowMode == WindowMode.WORLD_SELECT) {
			// The bracketed group name here is provisional; TitleGetChannelInfo rewrites the title
			// once the actual group is known.
			this.m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.CS705)+"["+StringTable.GetStringTable(StringTable.TableData.CS3912)+"]";
			this.m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CS3910);
			this.m_InternationalLabel.text = StringTable.GetStringTable(StringTable.TableData.CS3911);
			this.m_OriginLabel.text = StringTable.GetStringTable(StringTable.TableData.CS3912);
			this.m_LoginButtonLabelCom.text = StringTable.GetStringTable(StringTable.TableData.CS708);
			this.m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CS707);
		}
	}

	IEnumerator Start () {
		SetTextLabel();

		m_NowSelectBar = null;

		if(!m_isInGame)
		{
			// When the platform forces the international group, the origin group button is hidden
			// entirely.
			if(AvabelSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer && isWorldSelect)
			{
				this.m_OriginLabel.transform.parent.gameObject.SetActive(false);
			}

			// Login and back stay hidden until TitleGetChannelInfo has built the bars and turns
			// them back on.
			CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);
			CommonUtilBase.SetActiveRecursively(m_BackButtonLabel.transform.parent.gameObject, false);
			
			NetManager.inst.isTitleLogin = true;
			NetManager.inst.MailWaitCheck = false;

			yield return TitleGetChannelInfo(true);
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);

			NetManager.inst.isTitleLogin = false;

			yield return InGameGetChannelInfo();
		}

		// Focus is built only after the list is loaded because GetFocusObjList reads m_BarList;
		// the extra frame lets the new focus settle before the current bar is selected.
		SetFocus();
		if(this.m_NowSelectBar)
		{
			yield return null;
			m_FocusCom.SelectObject(this.m_NowSelectBar.gameObject, true);
		}
	}

	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.HORIZONTAL,
			gameObject);
		// Submit on a bar jumps focus to the login button, but only while that button is active,
		// and in game not when no bar or the current channel is selected.
		m_FocusCom.onSubmitKeyAction = submitted => {
			if(m_LoginButton.activeSelf && submitted != null && submitted.name == "ChannelSelectBar") {
				if(IsInGame == true && (m_NowSelectBar == null || m_NowSelectBar.ChannelNo == NetManager.inst.channelNo)) {
					return;
				}
				m_FocusCom.SelectObject(m_LoginButton, false);
			}
		};
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(m_CancelButton, false);
		};
	}

	void UpdateFocus()
	{
		if(m_FocusCom != null)
		{
			m_FocusCom.SetParts(GetFocusObjList(), false);
		}
	}

	/// <summary>
	/// List order sets the horizontal focus path: normal mode goes bars, login, cancel; world
	/// select goes group buttons, cancel, bars, login.
	/// </summary>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		if(this.windowMode == WindowMode.NORMAL) {
			foreach(var bar in m_BarList)
			{
				objList.Add(bar.gameObject);
			}
			objList.Add(m_LoginButton);
			objList.Add(m_CancelButton);
		}else if(this.windowMode == WindowMode.WORLD_SELECT)
		{
			if(this.m_OriginButtonSprite != null) {
				objList.Add(this.m_InternationalButtonSprite.transform.parent.gameObject);
			}
			if(this.m_OriginButtonSprite != null) {
				objList.Add(this.m_OriginButtonSprite.transform.parent.gameObject);
			}
			objList.Add(m_CancelButton);
			foreach(var bar in m_BarList)
			{
				objList.Add(bar.gameObject);
			}
			objList.Add(m_LoginButton);
		}
		return objList;
	}

	/// <summary>
	/// データの交通量のパーセンテージからテキストを返す
	/// </summary>
	string GetTrafficStr(int percent){
		// Example: 45 falls past the first band and into the second, giving the medium label in
		// brackets; 100 falls through every band to the full label.
		string traffic = string.Empty;
		
		if(percent <= COMFORTABLE_PAR) {		// 30％以下
			traffic = "[" + StringTable.GetStringTable(StringTable.TableData.CS709) + "]";		// 混雑度：低
		} else if(percent <= NORMAL_PAR) {	// 50％以下
			traffic = "[" + StringTable.GetStringTable(StringTable.TableData.CS710) + "]";		// 混雑度：中
		} else if(percent <= CONGESTION_PAR) {	// 99％以下
			traffic = "[" + StringTable.GetStringTable(StringTable.TableData.CS711) + "]";		// 混雑度：高
		} else {
			traffic = "[" + StringTable.GetStringTable(StringTable.TableData.CS712) + "]";		// 混雑度：満
		}
		
		return traffic;
	}

	/// <summary>
	/// バーを消す
	/// </summary>
	public void DestroyBar(){

		// The panel's bars are destroyed and the list emptied, so CreateBar always starts from a
		// clean set.
		m_ScrollBarPanel.AllBarDestroy();

		m_BarList.Clear();
	}

	public void ColisionOffBar(){
		
		// Only colliders are switched off; the bars stay visible, and clearing the list means
		// ButtonOnOff and focus no longer reach them.
		for(int i=0;i < m_BarList.Count;i++){
			m_BarList[i].GetComponent<BoxCollider>().enabled = false;
		}
		
		m_BarList.Clear();
	}

	public override void OnChildClick (GameObject component)
	{
		switch(component.name){
		case "InternationalButton":
			ClickInternationalButton();
			break;
		case "OriginButton":
			ClickOriginButton();
			break;
		case "OKButton":
			StartCoroutine(ClickLoginButton());
			break;
		case "BackButton":
			// From the title the window is only deactivated, keeping the object; in game the main
			// UI is restored and the window destroyed.
			if (!m_isInGame)
			{
				CommonUtilBase.SetActiveRecursively(gameObject, false);
			}
			else
			{
				UIManager.MainUIVisible = true;
				
				Destroy(gameObject);
			}
			break;
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}

	}

	void OnClickHelpBook()
	{
		if(helpBookElement == null)
		{
			return;
		}
		// The window is shrunk to near-zero scale instead of deactivated, and the help window's
		// callback restores full scale when it closes.
		gameObject.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

		HelpContentExec	helpWindow = HelpContentExec.Create( ( bool res ) => {
			gameObject.transform.localScale = Vector3.one;
		}, helpBookElement );
	}

	public override void OnBackKey ()
	{
		// Same close behaviour as the back button, but blocked while a title login is running.
		if(m_isBackKey){
			if (!m_isInGame)
			{
				CommonUtilBase.SetActiveRecursively(gameObject, false);
			}
			else
			{
				UIManager.MainUIVisible = true;
				
				Destroy(gameObject);
			}
		}
	}

	#region Click Action
	void ClickInternationalButton(){
		// The button colours change at once while the refetch continues over later frames.
		StartCoroutine (ClickInternationalButtonTask());
		this.m_InternationalButtonSprite.color=Color.green;
		this.m_OriginButtonSprite.color=Color.white;

	}

	IEnumerator ClickInternationalButtonTask(){
		yield return OverWriteCurrentServerInfo(interNationalServerNo);
		m_NowServerGroupNo = interNationalServerNo;
		this.m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.CS705)+"["+StringTable.GetStringTable(StringTable.TableData.CS3911)+"]";
		yield return TitleGetChannelInfo(false);
		this.UpdateFocus();
	}

	void ClickOriginButton(){
		StartCoroutine (ClickOriginButtonTask());
		this.m_InternationalButtonSprite.color=Color.white;
		this.m_OriginButtonSprite.color=Color.green;
	}

	IEnumerator ClickOriginButtonTask(){
		yield return OverWriteCurrentServerInfo(NetManager.originServerGroupNo);
		m_NowServerGroupNo = NetManager.originServerGroupNo;
		this.m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.CS705)+"["+StringTable.GetStringTable(StringTable.TableData.CS3912)+"]";
		yield return TitleGetChannelInfo(false);
		this.UpdateFocus();
	}

	public static IEnumerator OverWriteCurrentServerInfo(int groupNo)
	{
		// The mapping update runs on GameSystem.inst's coroutine host, so its lifetime follows
		// that object rather than the caller; the caller still waits for it to finish.
		ServerInfo.OverwriteCurrentServerInfoFromWorldSelectMenu(groupNo,AvabelSetting.Instance.ServerInfoList);
		yield return GameSystem.inst.StartCoroutine(CommonApi.UpdateServerMappingTask());
	}

	IEnumerator ClickLoginButton(){

		if (m_isInGame){
			yield return ChannelChangeLogin();
		}else{
			yield return TitleLogin();
		}
		
	}

	IEnumerator TitleLogin(){
		
		m_isBackKey = false;
		
		ButtonOnOff(false);

		bool isOK = true;
		
		// The full-channel recheck uses the character's own field, or 0 when none is set, which
		// can differ from the field whose list was shown.
		int fieldNo = 0;
		if(m_CharaInfo.inFieldNo.HasValue){
			fieldNo = m_CharaInfo.inFieldNo.Value;
		}
		
		yield return NetManager.inst.StartAuth();
		yield return CommonApi.GetMobfieldInfoStart(mobfieldInfos => {
			
			int no = m_NowSelectBar.ChannelNo;

			for(int i=0;i<mobfieldInfos.Length;i++){
				// Example: the selected channel 2 now reports 100 and not every channel was full,
				// so isOK becomes false and login is refused.
				if(no == mobfieldInfos[i].channel && 100 <= mobfieldInfos[i].connection_status_percent){
					if(!m_isAllFull){
						isOK = false;
					}
				}
			}
		},fieldNo);

		NetManager.inst.EndAuth();

		if (isOK){

			if(isWorldSelect) {
				CommonApi.SaveLastLoginServer(m_CharaInfo.inCharaNo,this.m_NowServerGroupNo);
			}


			// Already logged in means only the window closes; otherwise notifications are cleared
			// and login runs with the selected channel and the player's map.
			if(NetManager.inst.isLogin){
				UIManager.MainUIVisible = true;
				Destroy(gameObject);
			}else{

				{
					// キャラクター経由でアクセプト受けた場合のチェッククリアのためここでチェック外しとく
					QuestUtilBase.GuerrillaAcceptNotifyClear(m_Info.PlayerNo);
					
					// キャラクター経由でアクセプト受けた場合のチェッククリアのためここでチェック外しとく
					UserRaidUtil.UserRaidNotifyClear(m_Info.PlayerNo);
				}

				yield return NetManager.inst.StartLogin(m_Info, true, m_NowSelectBar.ChannelNo, m_Info.mapNo);
				ButtonOnOff(true);
			}
		}else{
			GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okWindow.AddComponent<OKWindow>();
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.CS714), StringTable.GetStringTable(StringTable.TableData.CS713));
			okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.CS10));

			// Waits until the OK window deactivates itself, then removes it and refetches the list
			// so the traffic shown is current.
			while(okWindow.activeSelf)
			{
				yield return null;
			}
			DestroyImmediate(okWindow);
			
			yield return TitleGetChannelInfo(false);
			ButtonOnOff(true);
			
			m_isBackKey = true;
		}
	}

	IEnumerator ChannelChangeLogin(){
		
		ButtonOnOff(false);

		yield return NetManager.inst.ChannelChange(m_NowSelectBar.ChannelNo);

		ButtonOnOff(true);
	}
	
	/// <summary>
	/// バーをクリックした時
	/// </summary>
	void ClickChannelBar(GameObject component){

		// The previous bar is unhighlighted before the reference moves to the clicked one.
		m_NowSelectBar.ChangeColor(false);

		m_NowSelectBar = component.GetComponent<ChannelSelectBar>();

		m_NowSelectBar.ChangeColor(true);

		// The button is shown first and then hidden by rule: full traffic hides it unless at the
		// title with all channels full; in game the current channel hides it too. Example: in game
		// on ch3, clicking ch3 at 20 percent hides it.
		CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, true);

		if(!m_isInGame && m_isAllFull){
			CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, true);
		}else{
			if(100 <= m_NowSelectBar.Traffic){
				CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);
			}
		}

		if(m_isInGame){
			if(m_NowSelectBar.ChannelNo == NetManager.inst.channelNo){
				CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);
			}
		}
	}

	void ButtonOnOff(bool in_Flag){
		
		// Login, cancel and every bar lose their colliders during network work so no second
		// request can start.
		m_LoginButton.GetComponent<BoxCollider>().enabled = in_Flag;
		m_CancelButton.GetComponent<BoxCollider>().enabled = in_Flag;
		m_isColStop = !in_Flag;
		for(int i = 0; i < m_BarList.Count; i++){
			m_BarList[i].GetComponent<BoxCollider>().enabled = in_Flag;
		}
	}

	#endregion Click Action

	#region objectCreate
	void CreateBar(MobfieldInfo[] mobfieldInfos, FieldElement field){
		
		DestroyBar();

		List<MobfieldInfo> fieldInfoList = new List<MobfieldInfo>();
		// An empty result becomes one placeholder channel 1 on the field from the RecoveryFieldNo
		// constant, falling back to 10002, and the field used for the label is looked up again to
		// match.
		if(mobfieldInfos.Length == 0){
			MobfieldInfo temp = new MobfieldInfo();
			temp.channel = 1;

			{
				int? value = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry("RecoveryFieldNo");		// canUseTagging 対象外
				temp.field_no = value.HasValue ? value.Value : 10002;
			}

			field = GlobalResources.GLOBAL_RESOURCES.fieldData.find(temp.field_no);
			fieldInfoList.Add(temp);
		}else{
		    fieldInfoList.AddRange(mobfieldInfos);
		}
		
		// Channels are shown in ascending order; example: 3, 1, 2 becomes 1, 2, 3.
		fieldInfoList.Sort((a, b) => {
			return a.channel - b.channel;
		});
		
		m_ScrollBarPanel.CreateAndSetBar<ChannelSelectBar>((bar, idx) => {
			// Each bar starts as channel 0 at 100 percent traffic before its real values are
			// written.
			bar.ChannelNo = 0;
			bar.Traffic = 100;
			bar.SetWhiteColor();
			
			int channel = fieldInfoList[idx].channel;
			int trafficPercent = fieldInfoList[idx].connection_status_percent;
			if(m_isInGame && (channel == NetManager.inst.channelNo)){
				bar.SetBlueColor();
			}
			string label = string.Empty;
			if(null != field){
				label = field.field_jname;
			}
			// Example label: the field name followed by " ch2" and the traffic band text in
			// brackets.
			label += " ch"+channel.ToString()+GetTrafficStr(trafficPercent);
			
			bar.Label = label;
			bar.ChannelNo = channel;
			bar.Traffic = trafficPercent;
		}, list => {
			m_BarList = list;
		}, fieldInfoList.Count, "ui/ChannelSelect/ChannelSelectBar");
		m_ScrollBarPanel.ScrollReset();

		// Relies on the list callback having already replaced m_BarList; the first bar becomes the
		// default selection.
		m_NowSelectBar = m_BarList[0];
		m_NowSelectBar.ChangeColor(true);
	}

	/// <summary>
	/// タイトルのchannel情報取得
	/// </summary>
	IEnumerator TitleGetChannelInfo(bool isStartGet){
		{
			int fieldNo = 0;
			int lastChannel = 1;
			
			// Only the first fetch from Start restores the saved server group and channel; later
			// refetches keep the current ones.
			if(isStartGet){
				if(isWorldSelect) {
					
					int srvNo = CommonApi.LoadLastLoginServer(m_CharaInfo.inCharaNo, this.m_NowServerGroupNo);
					if (srvNo != 0) {
						// A saved group is used only if it is the international or the origin
						// group; anything else leaves the current group.
						if(srvNo == interNationalServerNo || srvNo == NetManager.originServerGroupNo)
						{	// キャラのログインサーバが国際、日本のどちらかなら切り替える
							this.m_NowServerGroupNo = srvNo;
						}
					}

					if(m_CharaInfo.inFieldNo.HasValue)
					{
						// A character standing in a special international map is pinned to the
						// international group, and the origin button is greyed and made
						// unclickable.
						if(GlobalResources.GLOBAL_RESOURCES.fieldData.IsInternationalSpecialMap(m_CharaInfo.inFieldNo.Value))
						{
							this.m_NowServerGroupNo = ChannelSelectWindow.interNationalServerNo;
							this.m_OriginButtonSprite.color = Color.gray;
							this.m_OriginLabel.color = Color.gray;
							this.m_OriginLabel.transform.parent.GetComponent<Collider>().enabled = false;
						}
					}

					if(this.m_NowServerGroupNo == NetManager.originServerGroupNo && !AvabelSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer) {
						yield return OverWriteCurrentServerInfo(this.m_NowServerGroupNo);
						this.m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.CS705)+"["+StringTable.GetStringTable(StringTable.TableData.CS3912)+"]";
						this.m_OriginButtonSprite.color=Color.green;
						this.m_InternationalButtonSprite.color=Color.white;
					}else{
						yield return OverWriteCurrentServerInfo(this.m_NowServerGroupNo);
						this.m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.CS705)+"["+StringTable.GetStringTable(StringTable.TableData.CS3911)+"]";
						this.m_OriginButtonSprite.color=Color.white;
						this.m_InternationalButtonSprite.color=Color.green;
					}
				}

				lastChannel = CommonApi.LoadLastLoginChannel(m_CharaInfo.inCharaNo, lastChannel);
			}

			// The character's field is queried only when set, nonzero, below 30000 and an online
			// PvP field; otherwise the system lobby field is used. Example: field 50 with another
			// rule gives the lobby.
			if(m_CharaInfo.inFieldNo.HasValue && m_CharaInfo.inFieldNo != 0 && 30000 > m_CharaInfo.inFieldNo.Value && m_CharaInfo.inFieldNo != 0
				&& GlobalResources.GLOBAL_RESOURCES.fieldData.find(m_CharaInfo.inFieldNo.Value).field_rule == FieldVsRule.ONLINE_PVP){
				fieldNo = m_CharaInfo.inFieldNo.Value;
			}else{
				fieldNo = (int)FieldSpecialInfo.SystemFieldLoby.fieldId;
			}

			FieldElement ele = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNo);
			CommonUtilBase.CreateConnectDialog();

			yield return NetManager.inst.StartAuth();

			MobfieldInfo[] mobFldInfos=null;
			yield return CommonApi.GetMobfieldInfoStart(mobfieldInfos => {
				mobFldInfos=mobfieldInfos;
			},fieldNo);

			NetManager.inst.EndAuth();

			CommonUtilBase.DeleteConnectDialog();

			CreateBar(mobFldInfos, ele);
			// Example: traffic 100 and 120 makes this true, 100 and 99 false; an empty result also
			// gives true, so the single placeholder bar can still be logged into.
			m_isAllFull = System.Array.TrueForAll(mobFldInfos, info => {
				return CONGESTION_PAR < info.connection_status_percent;
			});
			
			// The saved channel is selected if a bar has it; otherwise the first bar stays
			// selected.
			if(isStartGet && 0 < lastChannel){
				for(int i = 0; i < m_BarList.Count; i++){
					if(lastChannel == m_BarList[i].ChannelNo){
						m_NowSelectBar.ChangeColor(false);
						m_BarList[i].ChangeColor(true);
						m_NowSelectBar = m_BarList[i];
						break;
					}
				}
			}
		}

		CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, true);
		CommonUtilBase.SetActiveRecursively(m_BackButtonLabel.transform.parent.gameObject, true);

		if(m_isAllFull){
			CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, true);
		}else if(100 <= m_NowSelectBar.Traffic){
			CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);
		}
	}

	/// <summary>
	/// ゲーム内でのchannel情報取得
	/// </summary>
	IEnumerator InGameGetChannelInfo(){

		// The main UI stays hidden while this window is open; the back button and back key restore
		// it.
		UIManager.MainUIVisible = false;
		
		int nowChannel = NetManager.inst.channelNo;
		// The title shows the current channel, plus the group name when group selection is
		// available.
		m_TitleLabelCom.text = StringTable.GetStringTable(StringTable.TableData.CS715)+"[ch"+nowChannel+"]";
		if(isWorldSelect) {
			string serverStr = string.Empty;
			if(ServerInfo.currentServerInfo.serverGroupNo == interNationalServerNo) {
				serverStr = StringTable.GetStringTable(StringTable.TableData.CS3911);
			}else{
				serverStr = StringTable.GetStringTable(StringTable.TableData.CS3912);
			}
			this.m_TitleLabelCom.text += serverStr;
		}
		
		int fieldNo = 0;
		fieldNo = NetManager.inst.channelFieldNo;
		FieldElement ele = GlobalResources.GLOBAL_RESOURCES.fieldData.find(fieldNo);

		yield return CommonApi.GetMobfieldInfoStart(mobfieldInfos => {
			// The window may be destroyed while waiting on the request, so the callback stops
			// before touching its bars.
			if(!this)
			{
				return;
			}
			CreateBar(mobfieldInfos, ele);
		},fieldNo);

		CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, true);
		CommonUtilBase.SetActiveRecursively(m_BackButtonLabel.transform.parent.gameObject, true);
		
		if(100 <= m_NowSelectBar.Traffic){
			CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);
		}
		
		// The current channel cannot be chosen again, so the login button is hidden when the
		// default first bar is the current channel.
		if(m_NowSelectBar.ChannelNo == NetManager.inst.channelNo){
			CommonUtilBase.SetActiveRecursively(m_LoginButton.gameObject, false);
		}
	}
	#endregion objectCreate


	/// <summary>
	/// 世界樹メニューが使える状態かどうか
	/// </summary>
	public static bool isWorldSelect
	{
		get
		{
			// True only when the origin server group is one of
			// GameConstants.WorldSelectServerGroups.
			foreach(var i in GameConstants.WorldSelectServerGroups) {
				if(NetManager.originServerGroupNo == i) {
					return true;
				}
			}

			return false;
		}
	}


	public static bool IsInternationalServer()
	{
		// Both the develop and public international numbers count, whichever build is running,
		// unlike interNationalServerNo.
		if(ServerInfo.currentServerInfo.serverGroupNo == DEVELOP_INTERNATIONAL_SERVER_NO || ServerInfo.currentServerInfo.serverGroupNo == PUBLIC_INTERNATIONAL_SERVER_NO)
		{
			return true;
		}
		return false;
	}

	// 世界樹メニュー開いた時の案内表示
	public static IEnumerator ReturnOriginServerMsg()
	{
		FieldElement ele = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
		
		// No message is shown when the current channel field cannot be found.
		if(ele != null)
		{
			OkWindowExec okw = OkWindowExec.Create((bool res) => { }, 
				StringTable.GetStringTable(StringTable.TableData.CS3916),
				string.Format(StringTable.GetStringTable(StringTable.TableData.CS3913), 
					StringTable.GetStringTable(StringTable.TableData.CS3912),
					ele.field_jname, NetManager.inst.channelNo)
				);
			// The wait ends only once okw compares equal to null, so the coroutine holds until
			// that window is gone.
			while(okw != null) { yield return null; }
		}
		yield break;
	}
}
