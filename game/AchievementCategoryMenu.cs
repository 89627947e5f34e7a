/*
 * Shows the achievement category screen. On start it waits for the manager to reload achievement
 * data, then builds one bar per category with the reward-pending categories first, and rebuilds
 * the controller focus links. Clicking a bar hides this panel and opens the result window for that
 * category. That window's callback either closes everything or reactivates the panel, refreshing
 * through InfoUpdate or CreateBar. The claim-all button runs a server request on GameSystem's
 * coroutine runner, builds a summary text from the response and reloads after the player dismisses
 * it. Closing always goes through Close, which clears the manager's temporary data before
 * destroying the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

/// <summary>
/// 実績リストメニュー
/// </summary>
public class AchievementCategoryMenu : UiPanelControl
{
	/// <summary>タイトルラベル</summary>
	[SerializeField]  private UILabel m_TitleLabel;

	/// <summary>閉じるボタンラベル</summary>
	[SerializeField]  private UILabel m_CloseButtonLabel;

	/// <summary>Googleアチーブメントボタン</summary> 
	[SerializeField] private GameObject m_GoogleAchieveButton;

	/// <summary>スクロールバーパネル</summary>
	[SerializeField]  private ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary>全受取ボタンラベル</summary>
	[SerializeField]  private UILabel m_GetButtonLabel;

	/// <summary>ヘルプボタン</summary>
	[SerializeField] private GameObject m_helpBookButton;


	/// <summary>ヘルプ本</summary>
	HelpBookElement helpBookElement;

	/// <summary>
	/// カテゴリバーリスト
	/// </summary>
	private List<AchievementCategoryBar> m_BarList;

	/// <summary>バープレハブ</summary>
	private GameObject m_BarPrefab;


	/// <summary>Googleログインイベントハンドラ</summary>
	private GooglePlayGameServicesUtil.GooglePlusSignInHandler m_GooglePlusSignInHandler;

	/// <summary>
	/// The category last opened through SelectExec, kept across bar rebuilds.
	/// </summary>
	private string m_SelectCategoryName = string.Empty;

	/// <summary>
	/// Created in Awake through SetFocus; UpdateLinks relies on it already existing.
	/// </summary>
	private UIFocusableComponent m_FocusCom;


	/// <summary>
	/// 実績リスト生成
	/// </summary>
	/// <returns>生成したメニュー</returns>
	public static AchievementCategoryMenu Create()
	{
		//AchievementCategoryMenuPrefubを生成
		return CommonApiBase.CreateUi("UI Root (2D)", "ui/Achievement/AchievementCategoryMenu").GetComponent<AchievementCategoryMenu> ();
	}

	/// <summary> 全受取ボタンの色更新 </summary>
	private void UpdateAllGetButton()
	{ 
		// Gray text plus a disabled collider both block taps. UpdateLinks reads the same collider
		// to decide whether the back button may move focus left onto this button.
		if (IsAllGetButton()) {
			m_GetButtonLabel.color = Color.white;
			m_GetButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		} else {
			m_GetButtonLabel.color = Color.gray;
			m_GetButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}


	protected override void Awake()
	{
		base.Awake();
		
		// Hides the main UI; AchievementManager.AllDelete, reached through Close, turns it back
		// on.
		UIManager.MainUIVisible = false;

		m_BarList = new List<AchievementCategoryBar> ();
		m_BarPrefab = (GameObject)Resources.Load ("ui/Achievement/AchievementCategoryBar");

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_TITLE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_CLOSE);
		m_GetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_ALLGET);

		if (GameSystemBase.IsEnableGooglePlus) {
			UpdateActiveGoogleAchieveButton ();
			// The handler is kept in a field so OnDestroy can remove the same delegate from the
			// static event.
			m_GooglePlusSignInHandler = (bool result) => {
				UpdateActiveGoogleAchieveButton();
			};
			GooglePlayGameServicesUtil.googlePlusSignInEvent += m_GooglePlusSignInHandler;
		} else {
			// Destroying the button leaves the field null, which UpdateActiveGoogleAchieveButton
			// and GetFocusObjList both check.
			Destroy(m_GoogleAchieveButton);
		}

        m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
        {
            ClickBar(bar);
        };
        
        // ヘルプ本取得
        var find = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.AchievementWindow);
		// The help button stays only when the achievement window has an enabled invite entry whose
		// help book id is found.
		if (find != null)
		{
			if (find.Value.isEnable)
			{
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(find.Value.help_book_id);
			}
		}

		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}

		// Focus is created while the bar list is still empty, because bars only appear after the
		// coroutine in Start; UpdateLinks fills in the parts later.
		SetFocus();
	}

	IEnumerator Start()
	{
		// Unity runs a Start that returns IEnumerator as a coroutine, so the first server load
		// proceeds over several frames after Awake.
		yield return InfoUpdate();
	}

	/// <summary>
	/// 情報更新
	/// </summary>
	/// <returns></returns>
	IEnumerator InfoUpdate()
	{
		// Order matters: the button state and the bars both read the lists rebuilt here, and
		// UpdateLinks inside CreateBar reads the collider set by UpdateAllGetButton.
		yield return AchievementManager.m_inst.ListUpdate();

		UpdateAllGetButton();

		CreateBar();
	}
	
	/// <summary>
	/// 全獲得するかどうか判定(未獲得の実績がない場合にOKボタン無効化)
	/// </summary>
	/// <returns>ture:全獲得する</returns>
	private bool IsAllGetButton()
	{
		// WvW and sport worlds never enable claim-all, whatever rewards are pending.
		if ((ServerInfo.currentServerInfo != null && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
		    || (ServerInfo.currentServerInfo != null && GameConstants.IsSportServer(ServerInfo.currentServerInfo.worldNo)))
		{
			return false;
		}
		
		string[] keys = GlobalResources.GLOBAL_RESOURCES.achievementData.AllCategoryNames;
		
		foreach (var i in keys)
		{
			// Returns on the first category with a cleared, unclaimed achievement; a category with
			// no list counts as having none.
			if (IsReward(AchievementManager.m_inst.GetAchievementInfoList(i)))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// カテゴリバー生成(受取可能アイコンのあるものを先頭に表示)
	/// </summary>
	private void CreateBar()
	{
		// Bars are destroyed immediately rather than at frame end, so the scroll root holds only
		// the new bars when they are added.
		DeleteBar();
		
		var keys = GlobalResources.GLOBAL_RESOURCES.achievementData.AllCategoryNames;
        // Collects the categories without unclaimed rewards. They get bars after the first loop,
        // so reward categories come first and each group keeps the data order. For example,
        // categories A, B and C where only C has a reward give the bars C, A, B.
        var rewardlist = new List<string>();
		
		foreach (var i in keys)
		{
			// Categories the manager removed as empty get no bar.
			if (AchievementManager.m_inst.GetAchievementInfoList(i) == null) continue;
	        if (IsReward(AchievementManager.m_inst.GetAchievementInfoList(i)))
	        {
		        var bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementCategoryBar>();
		        bar.CategoryName = i;
		        // The new marker comes from the manager's list, which is filled when a completion
		        // notice arrives.
		        bar.NewFlag = AchievementManager.m_inst.newCategoryList.Contains(i);
		        bar.RewardFlag = true;
		        m_ScrollBarPanel.AddBar(bar.gameObject);
		        m_BarList.Add(bar);

		        if (i == m_SelectCategoryName)
		        {
			        bar.BackColorCheck(m_SelectCategoryName);
		        }
			}
			else
	        {
		        rewardlist.Add(i);
	        }
		}
			
		for (int i = 0; i < rewardlist.Count; i++)
		{
			var bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementCategoryBar>();
			bar.CategoryName = rewardlist[i];
			bar.NewFlag = AchievementManager.m_inst.newCategoryList.Contains(rewardlist[i]);
			bar.RewardFlag = false;
			m_ScrollBarPanel.AddBar(bar.gameObject);
			m_BarList.Add(bar);

			if (rewardlist[i] == m_SelectCategoryName)
			{
				bar.BackColorCheck(m_SelectCategoryName);
			}
		}
		
		// The scroll position and focus links are reset after every rebuild because all bar
		// objects were replaced.
		m_ScrollBarPanel.ScrollReset();
		UpdateLinks();
	}
	
	/// <summary>内容削除</summary>
	private void DeleteBar()
	{
		if (m_BarList != null)
		{
			for (int i = 0; i < m_BarList.Count; i++)
			{
				DestroyImmediate(m_BarList[i].gameObject);
			}
			
			m_BarList.Clear();
		}
	}
	
	/// <summary>バー押下時の処理</summary>
	/// <param name="barObject">押下されたバー</param>
	private AchievementResult ClickBar(GameObject barObject)
	{
		AchievementCategoryBar bar = barObject.GetComponent<AchievementCategoryBar>();

		// Every bar re-checks its background against the clicked name, so only the clicked bar
		// shows as selected.
		foreach(AchievementCategoryBar lbar in m_BarList)
		{
			lbar.BackColorCheck(bar.CategoryName);
		}

		if (bar.NewFlag == true)
		{
			// Opening a category removes it from the manager's new list, so later rebuilds drop
			// its marker.
			AchievementManager.m_inst.newCategoryList.Remove(bar.CategoryName);
		}
		
		return SelectExec(bar.CategoryName);
	}
	
	public AchievementResult SelectExec(string cat_name)
	{
		// 名前が設定されていないので、カテゴリ名を記憶
		m_SelectCategoryName = cat_name;

		// GOOGLEボタン更新
		UpdateActiveGoogleAchieveButton ();
		
		// The panel stays hidden while the result window is open. UserChanged reloads from the
		// server through InfoUpdate, while Cash only rebuilds from the data already held.
		gameObject.SetActive (false);
		AchievementResult window = AchievementResult.Create (
			delegate(GameConstants.WindowResult res) {
				if(res == GameConstants.WindowResult.Close || res == GameConstants.WindowResult.BACK){
					Close();
				}
				else if(res == GameConstants.WindowResult.UserChanged || res == GameConstants.WindowResult.ACHIEVE_CATEGORY){
					gameObject.SetActive (true);
					UpdateActiveGoogleAchieveButton();
					StartCoroutine (InfoUpdate ());
				}
				else if(res == GameConstants.WindowResult.Cash){
					gameObject.SetActive (true);
					UpdateActiveGoogleAchieveButton();
					UpdateAllGetButton();
					CreateBar ();
				}
			}
			, m_SelectCategoryName);
		
		return window;
	}
	
	/// <summary>受取可能なアイテムがあるか判定</summary>
	/// <returns>true:受取可能なアイテムがある</returns>
	private bool IsReward(List<AchievementManager.AchievementInfo> list)
	{
		// A null list gives false. Otherwise the result is true only if some entry has isClear
		// set, a clear record, and a gained flag that is false.
		if (list == null)
		{
			return false;
		}

		bool ret = false;

		foreach(AchievementManager.AchievementInfo info in list)
		{
			if (info.isClear)
			{
				if (info.clearInfo != null)
				{
					if (info.clearInfo.Value.gained == false)
					{
						ret = true;
						break;
					}
				}
			}
		}

		return ret;
	}
	
	/// <summary>
	/// 子供が押された時の処置
	/// </summary>
	/// <param name="component">押されたパーツ</param>
	public override void OnChildClick(GameObject component)
	{
		// Dispatch is by child object name, so these strings must match the object names in the
		// prefab.
		switch (component.name)
		{
			case "CloseButton":
				Close();
				break;
			case "GetButton":
				ClickGetButton();
				break;

			case "HelpBookButton":
				OnClickHelpBook();
				break;
				
			default:
				break;
		}
	}

	/// <summary>ヘルプボタン押下</summary>
	private void OnClickHelpBook()
	{
		if (helpBookElement == null) return;

		// The panel is hidden while help is shown and reactivated from the callback whatever the
		// result.
		this.gameObject.SetActive(false);

		var component = HelpContentExec.Create(delegate(bool res) {

			this.gameObject.SetActive(true);
		}, helpBookElement);
	}
	
	/// <summary>全受取ボタン押下時</summary>
	private void ClickGetButton()
	{
		// Runs on GameSystem rather than on this component because GetTask deactivates this panel,
		// and Unity stops coroutines on an inactive object.
		GameSystem.inst.StartCoroutine(GetTask());
	}
	
	/// <summary>全受取実行通信</summary>
	IEnumerator GetTask()
	{
		this.gameObject.SetActive(false);
		
		CommonUtilBase.CreateConnectDialog();
		// The connect dialog is removed first for every result. Each branch then ends by
		// reactivating the panel and reloading through InfoUpdate once the player dismisses its
		// window.
		yield return CommonApi.AchieveGainAllStart(delegate (AchieveGainAllResponsePacket resPacket) {
			
			CommonUtilBase.DeleteConnectDialog();
			if (resPacket.result == ServerApiResult.SUCCESS)
			{
				string gain_item_str = string.Empty;
				
				// Items missing from the item data are skipped; each known item adds a line such
				// as the item name followed by x 3.
				foreach(MinimumItemInfo info in resPacket.gain_itemS)
				{
					var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.item_no);
					if (itemElement != null)
					{
						gain_item_str += string.Format("{0} x {1}\n",itemElement.jpName, info.item_amount );
					}
				}
				
				if (0 < resPacket.gain_exp)
				{
					gain_item_str += string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GETEXP) + "\n", resPacket.gain_exp);
				}
				
				if (0 < resPacket.gain_job_exp)
				{
					gain_item_str += string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GETJOBEXP) + "\n", resPacket.gain_job_exp);
				}
				
				if (0 < resPacket.gain_money)
				{
					gain_item_str += string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GETGIL) + "\n", resPacket.gain_money);
				}
				// 色を黄色に
				gain_item_str += string.Format("[ffff00]");
				
				// The shop coin, gacha coin and KP lines sit between an NGUI color tag and its
				// closing tag, so they render in the tag's color. Both tags are appended even when
				// none of the three amounts is present.
				if (resPacket.gain_shop_coin > 0)
				{
					gain_item_str += string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GETCOIN) + "\n", resPacket.gain_shop_coin);
				}
				
				if (resPacket.gain_gacha_coin > 0)
				{
					gain_item_str += string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GETGACHACOIN) + "\n", resPacket.gain_gacha_coin);
				}
				
				if (resPacket.gain_kp > 0)
				{
					gain_item_str += string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GETKP) + "\n", resPacket.gain_kp);
				}
				
				// 色を白に
				gain_item_str += string.Format("[-]");
				
				//全獲得完了ウィンドウ出す
				AchievementManager.m_inst.newCategoryList.Clear ();
				// The reward destination text depends on the response: the item box for
				// InventoryType.Item, otherwise the play-support box.
				string reward_place_str = resPacket.GainInventoryType == InventoryType.Item ? StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_REWARD_ITEMBOX) : StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_REWARD_TITLE_PLAYSUPPORTBOX);
				AchieveAllGainResultMenu.Create (delegate() {
					this.gameObject.SetActive(true);
					StartCoroutine(InfoUpdate());
				}, StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GETALLITEM)
				                                , gain_item_str
				                                , reward_place_str
				                                );
				// This flag makes AllDelete request a quest progress check when the screen closes.
				AchievementManager.m_inst.isGetItrem = true;
			}
			else if (resPacket.result == ServerApiResult.DUEDATE_EXPIRED ||
			         resPacket.result == ServerApiResult.OUTSIDE_PERIOD ||
			         resPacket.result == ServerApiResult.SERVER_MAINTENANCE)
			{
				OkWindowExec.Create (delegate(bool okRes) {
					this.gameObject.SetActive(true);
					StartCoroutine(InfoUpdate());
					}, StringTable.GetStringTable(StringTable.TableData.MSG_SERVER_TIME_EXPIRED)
					, StringTable.GetStringTable(StringTable.TableData.ERR_SERVER_TIME_EXPIRED)
					);
			}
			else
			{
				OkWindowExec.Create (delegate(bool okRes) {
					this.gameObject.SetActive(true);
					StartCoroutine(InfoUpdate());
					}, StringTable.GetStringTable(StringTable.TableData.ERR_ACHIEVEMENT_GETALLITEM)
					, StringTable.GetStringTable(StringTable.TableData.API_RESULT_16)
					);
			}
			
		},false);
	}
	
	/// <summary>戻るキー押下時の動作</summary>
	public override void OnBackKey()
	{
		// 一覧に戻らずに、実績リストを閉じる
		Close();
	}
	
	/// <summary>終了処理</summary>
	private void Close()
	{
		// AllDelete restores the main UI, empties the loaded lists and counts, and removes the
		// menu new icon when no category is still new.
		AchievementManager.m_inst.AllDelete();
		DestroyImmediate (gameObject);
	}
	
	/// <summary>
	/// アクティブ状態から、Ｇｏｏｇｌｅの実績ボタンのアクティブ状態を更新
	/// </summary>
	private void UpdateActiveGoogleAchieveButton(){

		if (m_GoogleAchieveButton == null)
		{
			return;
		}
		
		// The button copies its parent's activeInHierarchy, so it is re-run after each
		// reactivation of the panel.
		bool isActive = m_GoogleAchieveButton.transform.parent.gameObject.activeInHierarchy;
		CommonUtilBase.SetActiveRecursively (m_GoogleAchieveButton, isActive);

	}

	private void OnDestroy ()
	{
		if (m_GooglePlusSignInHandler != null) {
			GooglePlayGameServicesUtil.googlePlusSignInEvent -= m_GooglePlusSignInHandler;
		}
	}

	private void SetFocus()
	{
		// カテゴリListはForなのでFocusリストはナシで作成します
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ListFocusOperation, gameObject);
		// Default left and right moves are turned off, so horizontal movement comes only from the
		// links added in UpdateLinks.
		m_FocusCom.disableDefaultLRMove = true;
	}

	private void UpdateLinks()
	{
		// キャンセルボタン更新
		m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
		
		// カテゴリ数がかわったので、定義もパーツリストからつくりなおし
		m_FocusCom.SetParts(GetFocusObjList(), true);
		m_FocusCom.ResetItemLinkElem();
		
		//カテゴリ数とか使ってカーソル移動の定義をつくっていくよ
		GameObject allGetButtonObj = m_GetButtonLabel.transform.parent.gameObject;
		GameObject backButtonObj = m_CloseButtonLabel.transform.parent.gameObject;
		
		// The first and last bars are passed as link targets for both buttons.
		GameObject topItemObj = m_BarList[0].gameObject;
		GameObject bottomItemObj = m_BarList[m_BarList.Count-1].gameObject;

		bool isAllGetButtonEnable = allGetButtonObj.GetComponent<Collider>().enabled;
		// When claim-all is disabled, the back button gets no left target, so focus cannot land on
		// the grayed button.
		GameObject leftObj = isAllGetButtonEnable ? allGetButtonObj : null;
		
		List<UIFocusableItemLinkElem> allGetButtonLinkElems = new List<UIFocusableItemLinkElem>
		{
			new UIFocusableItemLinkElem(allGetButtonObj, bottomItemObj, topItemObj, backButtonObj,null),
			// バックボタン＞オールゲットボタンにカーソル移動
			new UIFocusableItemLinkElem(backButtonObj, bottomItemObj, topItemObj, null, leftObj)
		};
		
		foreach (var linkElem in allGetButtonLinkElems)
		{
			m_FocusCom.AddItemLinkElem(linkElem);
		}

	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> retobj = new List<GameObject>();
		// Bars come first, then claim-all, then close, then the Google button if it still exists.
		foreach (var bar in m_BarList)
		{
			retobj.Add(bar.gameObject);
		}
		retobj.Add(m_GetButtonLabel.transform.parent.gameObject);
		retobj.Add(m_CloseButtonLabel.transform.parent.gameObject);

		if (m_GoogleAchieveButton != null)
		{
			retobj.Add(m_GoogleAchieveButton);
		}

		return retobj;
	}
}
