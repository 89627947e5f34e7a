/*
 * Holds the achievement state shared by the screens. This includes a singleton set in Awake,
 * per-category lists built by ListUpdate from three server calls and the local definitions, the
 * categories with new completions, and cached friend and guild counts. Completion notices arrive
 * through PacketEventAchievementNotify, which either buffers them while IsProcessLaterPacket is
 * true or applies them at once: quest hooks, buffs, a queued message, the new marker, effects and
 * the Google Play unlock. Setting IsProcessLaterPacket back to false replays the buffer in arrival
 * order. AllDelete is the teardown the category menu calls when it closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

/// <summary>
/// 実績システムのマネージャー
/// </summary>
public class AchievementManager : MonoBehaviour
{
	public enum Result
	{
		Close,
		Update,
		Back,
	}

	/// <summary>
	/// 実績情報
	/// </summary>
	public class AchievementInfo
	{
		/// <summary>進捗</summary>
		public AchieveStatus? status = null;

		/// <summary>定義情報</summary>
		public AchievementElement element;

		/// <summary>受取情報</summary>
		public AchieveClearInfo? clearInfo = null;

		/// <summary>クリア済みか</summary>
		public bool isClear;

    }


	/// <summary>
	/// New更新用のカテゴリ配列
	/// </summary>
	[HideInInspector] public List<string> newCategoryList;

    
	//シングルトンインスタンス
	public static AchievementManager m_inst;

	//実績情報リスト
    private CompactDictionary<string, List<AchievementInfo>>AchievementInfoList;

	//フレンド数
	private int? FriendCount;

	//ギルドメンバー数
	private int? GuildMemberCount;

	/// <summary>
	/// While true, incoming notices go into the buffer below instead of being handled.
	/// </summary>
	private bool _isProcessLaterPacket;
	private List<AchieveNotifyResponsePacket> _achievementNotifyBuffer;
	/// <summary>
	/// Set after a successful claim-all; AllDelete uses it once to request a quest progress check
	/// and then clears it.
	/// </summary>
	bool _isGetItem;

	/// <summary>
	/// パケットイベントでアチーブメントを後回しにするかどうか
	/// </summary> 
	public bool IsProcessLaterPacket
	{
		get
		{
			return _isProcessLaterPacket;
		}
		set
		{
			_isProcessLaterPacket = value;
			// Any set to false replays whatever is buffered; with an empty buffer this does
			// nothing.
			if (!_isProcessLaterPacket)
			{
				ExecuteAchievementBuffer();
			}
		}
	}

    public bool isGetItrem {
        set { _isGetItem = value; }
    }
	/// <summary>
	/// フレンド数を取得する
	/// </summary>
	/// <returns></returns>
	public int? GetFriendCount()
	{
		return this.FriendCount;
	}

	/// <summary>
	/// ギルドメンバー数を取得する
	/// </summary>
	/// <returns></returns>
	public int? GetGuildMemberCount()
	{
		return this.GuildMemberCount;
	}

	/// <summary>
	/// 定義リスト取得
	/// </summary>
	public List<AchievementInfo> GetAchievementInfoList(string categoryName)
	{
		// Returns null for a category that ListUpdate dropped as empty or has not loaded, so
		// callers must check.
		if (AchievementInfoList.ContainsKey(categoryName))
		{
			return AchievementInfoList[categoryName];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// 定義リストをリセット
	/// </summary>
	public void AchievementInfoListReset()
	{
        AchievementInfoList.Clear();
	}
	
	void Awake()
	{
		m_inst = this;
		// The collections are created here, so calls made before Awake find them null.
		newCategoryList = new List<string>();
		AchievementInfoList = new CompactDictionary<string,List<AchievementInfo>>();
		_achievementNotifyBuffer = new List<AchieveNotifyResponsePacket>();
	}

	/// <summary>
	/// フレンド情報を取得する
	/// </summary>
	/// <returns></returns>
	public IEnumerator GetFriendList(Action<bool> loadEnd)
	{
		if (NetManager.inst.isLogin)
		{
			yield return CommonApi.ListingFriend(
				(FriendInfo[] info) =>
				{
					// The count is set only in the success callback. Null means not loaded, and a
					// logged-out player gets 0.
					FriendCount = info.Length;

					loadEnd(true);
				},
				false/*キャンセル可能*/);
		}
		else
		{
			FriendCount = 0;

			loadEnd(true);
		}
	}

	/// <summary>
	/// ギルド情報を取得する
	/// </summary>
	/// <param name="loadEnd">処理完了時にtrueを返す</param>
	/// <returns></returns>
	public IEnumerator GetGuildInfo(Action<bool> loadEnd)
	{
		// No guild name or no login counts as 0 members without a request.
		if (PlayerController.inst.guildName != string.Empty && NetManager.inst.isLogin)
		{
			yield return CommonApi.GetGuildInfoStart(
				(GuildInfo info, GuildMemberInfo[] memInfo) =>
				{
					GuildMemberCount = memInfo.Length;

					loadEnd(true);
				},
				0,
				false/*キャンセル可能*/);
		}
		else
		{
			GuildMemberCount = 0;

			loadEnd(true);
		}
	}

	/// <summary>
	/// 実績リスト初めてロード初期化
	/// </summary>
	public void Reset()
	{
		// Unlike AllDelete, this also clears the new categories, always removes the menu icon and
		// leaves main UI visibility alone.
		newCategoryList.Clear();
		AchievementInfoListReset ();
		MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Achieve);
		FriendCount = null;
		GuildMemberCount = null;
	}

	/// <summary>
	/// 一時定義リストを削除
	/// </summary>
	public void AllDelete()
	{
		UIManager.MainUIVisible = true;
		SceneManager.invalidGamePlay = false;

		AchievementInfoListReset ();
		FriendCount = null;
		GuildMemberCount = null;
		// New更新の必要がない場合はNEWアイコン削除
		if (newCategoryList.Count <= 0)
		{
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Achieve);
		}

		if(_isGetItem)
		{
			SceneManager.questProgressManager.ReservationQuestProgressCheck(0.0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);
			_isGetItem = false;
		}
    }

	/// <summary>
	/// 通達メニューから使用される関数実績アイコン生成
	/// </summary>
	/// <param name="waitTime">生成する遅延時間</param>
	public IEnumerator  AchieveBookMarkCreate(float waitTime)
	{
		//pvやギルド対戦時は生成しない
		if ((PvController.m_inst != null)
		    
		    || (CDgnController.m_inst != null) //全滅戦はアチーブメントがないので実績アイコンは生成なし
		    
		    || (ServerInfo.currentServerInfo != null && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
		    || (ServerInfo.currentServerInfo != null && GameConstants.IsSportServer(ServerInfo.currentServerInfo.worldNo))
		    )
		{
			yield break;
		}

		// The icon is added only after the delay, and never in PvP, CDgn, WvW or sport contexts.
		yield return new WaitForSeconds(waitTime);
		MenuIconExec.AddIcon(MenuIconDatas.IconKind.Achieve);
	}

	/// <summary>
	/// 実績データから、ゲーム内の経験値ボーナスやレベルボーナスなどの発動処理
	/// </summary>
	/// <param name="ele"></param>
	public void AchieveBuffCreate(AchievementElement ele)
	{
		if (ele.buff == string.Empty)
		{
			return;
		}

		// Buff strings are space-separated: the kind, the amount shown in the message, then a
		// number multiplied by 60 for the duration. For example, "ExpRateUp 10 30" shows the exp
		// message with 10 and passes 1800 with EXP_UP. Every string needs at least three parts,
		// because index 2 is parsed for every kind.
		string[] strs = ele.buff.Split(' ');

		string message = string.Empty;
		// StatusAddUp and any unmatched kind keep this type; an unmatched kind also keeps an empty
		// message.
		BuffIconElement.Target type = BuffIconElement.Target.ESUNA;
        
		switch (strs [0]) {
        case "StatusAddUp":        //BUFFの種類
            
            message = string.Format(StringTable.GetStringTable (StringTable.TableData.REWERD_POINT), strs [1]);//取得情報のみテキスト化
            
            break;
        case "ExpRateUp":
            
            message = string.Format (StringTable.GetStringTable (StringTable.TableData.REWERD_EXP_GAIN), strs [1]);
            type = BuffIconElement.Target.EXP_UP;
            
            break;
        case "DropRateUp":
            
            message = string.Format (StringTable.GetStringTable (StringTable.TableData.REWERD_DROP_RATE), strs [1]);
            type = BuffIconElement.Target.DROP_RATE_UP;
            
            break;
		}
        
		Chat.AddSystemMessage(message);
		PlayerController.inst.SetLoginBornusBuf (int.Parse (strs [2]) * 60, true, type);//BUFF時間設定
	}
	
	/// <summary>
	/// アチーブメント情報を獲得
	/// </summary>
	/// <returns>リストの取得</returns>
	public IEnumerator ListUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		// The lists are cleared before the three requests, so readers see no categories until this
		// coroutine finishes.
		m_inst.AchievementInfoListReset();

		// 状態を得る
		AchieveStatus[] aInfos = {};
		
		yield return CommonApi.AchieveGetStatusListStart(
			(AchieveStatus[] dst) =>
			{
				aInfos = dst;
			}
		);
		
		// 獲得状態を得る
		AchieveClearInfo[] clearAchives = {};

		yield return CommonApi.AchieveGetClearInfoListStart(
			(AchieveClearInfo[] dst) =>
			{
				clearAchives = dst;
			}
		);

        // 期間判定用のサーバー時刻を得る
        DateTime serverTime = DateTime.Now;
		// DateTime.Now stays as the period reference if the callback never sets the server time.
		yield return CommonApi.GetServerTimeOnLocale(
			(DateTime t) =>
			{
				serverTime = t;
			}
		);

        string[] categoryNames = GlobalResources.GLOBAL_RESOURCES.achievementData.AllCategoryNames;

        foreach (string categoryName in categoryNames)
        {
            // Every category gets a list first so the Add below always finds its key; empty lists
            // are removed at the end.
            AchievementInfoList.Add(categoryName, new List<AchievementInfo>());
        }
		foreach (AchievementElement ele in GlobalResources.GLOBAL_RESOURCES.achievementData.elements)
		{
			AchievementInfo info = new AchievementInfo ();
			info.element = ele;

			// 状態付け加え
			foreach (AchieveStatus status in aInfos)
			{
				// The first status with the same achievement number wins.
				if (status.achive_no == ele.achive_no)
				{
					info.status = status;
					break;
				}
			}
			
			// 受取情報追加
			foreach (AchieveClearInfo clearInfoFor in clearAchives)
			{
				if (clearInfoFor.achive_no == ele.achive_no)
				{
					// Any clear record marks the achievement as cleared, whether or not its reward
					// was gained.
					info.clearInfo = clearInfoFor;
					info.isClear = true;
					break;
				}
			}
			
			// This evaluates as (not cleared and hide 1) or hide 2, so hide 1 entries appear only
			// once cleared and hide 2 entries never appear.
			if (info.isClear == false && info.element.hide == 1 || info.element.hide == 2)
			{
				continue;
			}

			// 言語で非許可なら処理を飛ばす
			if (!info.element.isPermitLocale)
			{
				continue;
			}

			// 期間外の実績は未受取の報酬がある場合のみ表示
			if (!ele.isDuringPeriod (serverTime)) 
			{
				// Outside its period, an entry stays only if it is cleared with an ungained
				// reward. For example, a cleared, already gained entry past its period is dropped.
				if (!info.isClear || info.clearInfo == null || info.clearInfo.Value.gained)
				{
					continue;
				}
			}
			AchievementInfoList[info.element.categoryName].Add(info);
			
		}

        // Empty categories are removed so GetAchievementInfoList returns null for them, which
        // CreateBar uses to skip them. Keys are gathered first and removed after the enumeration.
        List<string> delList = new List<string>();
        foreach (KeyValuePair<string, List<AchievementInfo>> kv in AchievementInfoList.GetEnumerable())
        {
            if (kv.Value.Count <= 0)
            { 
                delList.Add(kv.Key);
            }
        }
        foreach (string key in delList)
        {
            AchievementInfoList.Remove(key);
        }

        CommonUtilBase.DeleteConnectDialog();
		
	}

	/// <summary>
	///アチーブメントのメッセージウィンドウ表示
	/// </summary>
	/// <param name="achieveNo"></param>
	public Coroutine AchiveMessageWindow(int achieveNo)
	{
		return StartCoroutine(achiveMessageWindow(achieveNo));
	}

	private IEnumerator achiveMessageWindow(int achieveNo)
	{
		// Waits until the hair salon instance is fully gone before the achievement screens open.
		if (HairSalonManager.Instance != null)
		{
			yield return StartCoroutine(HairSalonManager.Instance.Close());
			while (HairSalonManager.Instance != null)
			{
				yield return null;
			}
		}
		UIManager.MainUIVisible = false;

		AchievementElement ele = GlobalResources.GLOBAL_RESOURCES.achievementData.find(achieveNo);
		if (ele == null)
		{
			UIManager.MainUIVisible = true;
			yield break;
		}

		// Reloads the lists so the completed achievement is present before it is looked up.
		yield return ListUpdate();

		List<AchievementInfo> infoList = GetAchievementInfoList(ele.categoryName);
		if (infoList == null)
		{
			UIManager.MainUIVisible = true;
			yield break;
		}

		AchievementInfo info = infoList.Find(delegate(AchievementInfo candidate) {
			return candidate.element.achive_no == ele.achive_no;
		});

        //アチーブメントメニュー表示
        AchievementCategoryMenu menu = AchievementCategoryMenu.Create();

        // Opens the menu, goes straight to the category's result window, then to this
        // achievement's entry.
        AchievementResult result = menu.SelectExec(ele.categoryName);

        AchievementCategory category = result.SelectExec(info);

        // 移行などで推奨HP検索を呼びだした時にHP検索を閉じるために
        category.WillCloseAll = true;

		// The category counts as seen because its page was opened directly.
		newCategoryList.Remove(ele.categoryName);
	}

	/// <summary>
	/// アチーブメントの通達ペッケージを受け取ったら、
	/// アチーブキャラクターメッセージ通達の妥当性チェック、
	/// またメッセージの通達処理を行う
	/// </summary>
	/// <param name="response"></param>
	public void PacketEventAchievementNotify(AchieveNotifyResponsePacket response)
	{
		if (IsProcessLaterPacket)
		{
			// Buffered notices skip every check here; the checks run when the notices are
			// replayed.
			_achievementNotifyBuffer.Add(response);
			return;
		}

        if (!HelpBookManager.m_inst)
        {
            // Notices are dropped, not buffered, while no HelpBookManager exists.
            return;
        }

		// 戦いの絆にアチーブメントはこないけど、念のためガード
		if (ServerInfo.currentServerInfo != null && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
		{
			return;
		}
        AchievementElement ele = GlobalResources.GLOBAL_RESOURCES.achievementData.find(response.achive_no);
        if (ele == null)
        {
			// 正しくない通知の場合は何もしない
			return;
		}

        // The quest hook, movie request and progress check run even for hide 2 achievements; only
        // the visible feedback below is skipped for them.
        GameSystem.inst.questManager.OnClearAchievement(response.achive_no);

        AppMovieSystem.GetInstance().HandleRequest( MovieSystem.Phenomenon.Achievement, ele.achive_no);

		// クエスト進行状況更新チェック予約
		SceneManager.questProgressManager.ReservationAchieveQuestProgressCheck(0.0f);


		// クリアしても通知しないアチーブメント
		if (ele.hide == 2)
		{
			return;
		}

		// 獲得時にゲーム内エフェクト発生実行
		m_inst.AchieveBuffCreate (ele);

		// メッセージ生成
		string message;
		
		message = string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_COMPLETE), ele.name);
		
		TweenMessageManager.Instance.AddAchieveQueue(new AchieveMessage.Info(message, ele.achive_no));
		
		// New更新用配列追加
		if (! AchievementManager.m_inst.newCategoryList.Contains(ele.categoryName))
		{
			// Each category appears at most once in the new list.
			AchievementManager.m_inst.newCategoryList.Add(ele.categoryName);
		}

		if (PlayerController.inst != null)
		{
			// キャラクターエフェクト
			PlayerController.inst.AddEffectStock(PlayerController.EffectType.Achieve);
			
			// SE
			UISoundManager.PlaySound(UISoundManager.SoundType.Sparkle);
		}
		
		// クエスト達成状況確認用情報更新
		SceneManager.questProgressManager.SetTargetAchieveInfo (ele.achive_no);

		// Gogoleで実績解除
		GooglePlayGameServicesUtil.UnlockAchievement(ele);
	}

	private void ExecuteAchievementBuffer()
	{
		var buflen = _achievementNotifyBuffer?.Count ?? 0;
		if (buflen <= 0)
			return;

		for (var i = 0; i < buflen; i++)
		{
			// Replays run with the flag already false, so each notice takes the full handling
			// path.
			PacketEventAchievementNotify(_achievementNotifyBuffer[i]);
		}

		_achievementNotifyBuffer.Clear();
	}



}
