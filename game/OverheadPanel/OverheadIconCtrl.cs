/*
 * Manages the small sprite icons shown beside a character's name and guild name: element, race,
 * tournament rank, fort crest, WvW force, team flag, event rewards, PvP leader and status effects.
 * Every icon is a clone of one shared, hidden template image, parented under one of four anchors
 * and recorded in iconList with its IconType flag. Removal and visibility work by flag mask over
 * that list. The static PvP and fort caches are filled by the coroutines UpdatePvPData and
 * UpdateSiegeFortInfo, and the per-player update methods read them, waiting or returning early
 * while they are still null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace OverheadPanel
{
	/// <summary>
	/// 頭上アイコンのコントロール
	/// </summary>
	public class OverheadIconCtrl : MonoBehaviour
	{
		/// <summary>
		/// Each icon this panel owns, in creation order. ClearIcon and SetAllEnable go through this
		/// list, so an icon added without it would never be destroyed or toggled.
		/// </summary>
		private List<LifeBarIcon> iconList = new List<LifeBarIcon>();
		public struct LifeBarIcon
		{
			public readonly AtlasImage image;
			public readonly IconType type;
			public LifeBarIcon(AtlasImage image, IconType type)
			{
				this.image = image;
				this.type = type;
			}
		}

		/// <summary>
		/// Each member is a single bit, so values can be OR-ed into a mask; for example PROPERTY |
		/// ORDER (value 3) lets ClearIcon or ExistIcon match both kinds at once.
		/// </summary>
		[System.Flags]
		public enum IconType
		{
			PROPERTY			= 1 << 0,	//属性
			ORDER				= 1 << 1,	//順位
			TOWER				= 1 << 2,	//タワー
			WVW					= 1 << 3,	//WvWチーム勢力アイコン
			EV201509			= 1 << 4,	//EV201509王冠アイコン
			REINCARNATION		= 1 << 5,	//生まれ変わった回数
			TEAMDEATHMATCH		= 1 << 6,   //チームの陣営
			NICO_EVENT			= 1 << 7,   //チームの陣営(ニコニココラボ)
			STATUS_EFFECT		= 1 << 8,	//状態異常
			PVP_LEADER			= 1 << 9,	//ルームマスターにアイコン表示

		}

		public enum IconPositionType
		{
			NameLeft,			//名前左側
			NameRight,			//名前右側
			GuildNameLeft,		//ギルド名左側
			GuildNameRight,		//ギルド名右側
		}

		/// <summary>
		/// Keyed by tournament number. Each list holds one member array per top-ranked entry, in
		/// ranking order, so a list index is the raw rank.
		/// </summary>
		private static CompactDictionary<int, List<OfficialPvPteamMemberData[]>> m_PvPDataList = null;
		/// <summary>
		/// Keyed by tournament number. Each list holds up to eight ids in ranking order, compared
		/// against a player's guild number.
		/// </summary>
		private static CompactDictionary<int, List<int>> m_GvGDataList = null;
		public static bool isPvPDataLoaded
		{
			get { return (m_PvPDataList != null); }
		}
		/// <summary>
		/// Null until the UpdateSiegeFortInfo callback fires. SiegeIconUpdate and UpdateSiegeIcon
		/// loop over it directly, so it must be loaded first for players with an alliance.
		/// </summary>
		private static SiegeFortSimpleInfo[] m_FortInfoArray;
		public static bool isSiegeFortInfoLoaded
		{
			get { return (m_FortInfoArray != null); }
		}

		/// <summary>
		/// One template shared by every panel. It is built on first use and kept across scene
		/// loads, so it is never rebuilt.
		/// </summary>
		private static AtlasImage originSprite;

		[SerializeField]
		private RectTransform _nameLeftAnchor;
		private RectTransform nameLeftAnchor { get { return _nameLeftAnchor; } }
		[SerializeField]
		private RectTransform _nameRightAnchor;
		private RectTransform nameRightAnchor { get { return _nameRightAnchor; } }
		[SerializeField]
		private RectTransform _guildLeftAnchor;
		private RectTransform guildLeftAnchor { get { return _guildLeftAnchor; } }
		[SerializeField]
		private RectTransform _guildRightAnchor;
		private RectTransform guildRightAnchor { get { return _guildRightAnchor; } }
		/// <summary>
		/// Public and not set in this class. When true, AddElementIcon and AddTypeIcon do nothing,
		/// and for OPC players SiegeIconUpdate and Ev201509RewardIconUpdate return early.
		/// </summary>
		public bool initialized = false;

		private RectTransform GetAnchor(IconPositionType posType)
		{
			switch (posType)
			{
			case IconPositionType.NameLeft:
				return nameLeftAnchor;
			case IconPositionType.NameRight:
				return nameRightAnchor;
			case IconPositionType.GuildNameLeft:
				return guildLeftAnchor;
			case IconPositionType.GuildNameRight:
				return guildRightAnchor;
			// Only reached for a value outside the four named positions. A null parent makes
			// Instantiate place the clone at the scene root.
			default:
				return null;
			}
		}

		/// <summary>
		/// アイコン生成
		/// </summary>
		/// <param name="spriteName"></param>
		public void AddIcon(IconPositionType iconPosType, string spriteName, IconType iconType)
		{
			// Builds the template on first call only: a 30×30 AtlasImage that ignores raycasts,
			// kept across scene loads and made inactive.
			if (originSprite == null)
			{
				//クローンアイコンの生成.
				var originSpriteObj = new GameObject("OverheadIcon", typeof(RectTransform));
				originSprite = originSpriteObj.AddComponent<AtlasImage>();

				//アイコンのサイズ変更.
				(originSprite.transform as RectTransform).sizeDelta = new Vector2(30, 30);
				//レイキャスト切断.
				originSprite.raycastTarget = false;

				DontDestroyOnLoad(originSpriteObj);
				originSpriteObj.SetActive(false);
			}

			// 対象位置下に生成.
			var icon = Instantiate(original: originSprite, parent: GetAnchor(posType: iconPosType));

			AtlasResources.inst.SetMainSpriteAtlas(image: icon, spriteName: spriteName);

			// リストに登録しておく.
			iconList.Add(new LifeBarIcon(icon, iconType));
		}

		/// <summary>
		/// 全てクリア
		/// </summary>
		public void ClearIcon()
		{
			for (int i = 0; i < iconList.Count; i++)
			{
				// The cast reaches the image's GameObject. Destroy is deferred to the end of the
				// frame, and the list is cleared right away after the loop.
				Destroy(((Behaviour)iconList[i].image).gameObject);
			}
			iconList.Clear();
		}

		/// <summary>
		/// 指定したアイコンを全てクリア
		/// </summary>
		public void ClearIcon(IconType iconType, string name = null)
		{
			// Removes entries whose type shares any bit with iconType and, when name is given,
			// whose spriteName matches. Destroying inside the predicate keeps the list and the
			// scene objects in step.
			iconList.RemoveAll((LifeBarIcon iconInfo) =>
			{
				if ((iconInfo.type & iconType) != 0)
				{
					if (name == null || iconInfo.image.spriteName == name)
					{
						Destroy(((Behaviour)iconInfo.image).gameObject);
						return true;
					}
				}
				return false;
			});
		}

		public bool ExistIcon(IconType iconType)
		{
			// True if any icon shares a bit with the mask, so a combined mask matches when any one
			// of its types is present.
			return iconList.Exists((iconInfo) => ((iconInfo.type & iconType) != 0));
		}

		/// <summary>
		/// Asks settingFunc about each icon's type and sets that icon's active state to the answer.
		/// Icons added later stay inactive until this is called again.
		/// </summary>
		public void SetAllEnable(Func<IconType, bool> settingFunc)
		{
			for (int i = 0; i < iconList.Count; i++)
			{
				((Behaviour)iconList[i].image).gameObject.SetActive(settingFunc.Invoke(iconList[i].type));
			}
		}

		/// <summary>
		/// 自分の属性のアイコン追加処理
		/// </summary>
		/// <param name="playerCtrl"></param>
		public bool AddElementIcon(FieldPlayerController playerCtrl)
		{
			if (initialized)
			{
				return false;
			}
			
			// The icon name is compared rather than the enum, so any element whose icon name
			// equals the NORMAL icon name also gets no icon.
			var propertyType = (ElementType)playerCtrl.monster.def_element_no;

			// 無属性アイコンでなければアイコン追加.
			if (CommonUtil.GetElementIconName(propertyType) !=
			    CommonUtil.GetElementIconName(ElementType.NORMAL))
			{
				AddIcon(IconPositionType.NameLeft, CommonUtil.GetElementIconName(propertyType), IconType.PROPERTY);
				return true;
			}

			return false;
		}

		/// <summary>
		/// 自分のレアアイコン追加処理
		/// </summary>
		public bool AddTypeIcon(FieldPlayerController playerCtrl)
		{
			if (initialized)
			{
				return false;
			}
			//なぜかレースIDが種族数を超えるのがあるらしいので, 念のためチェック.
			if (playerCtrl.monster.race >= DispItemBarBase.RaceIconPash.Length)
			{
				return false;
			}

			string path = DispItemBarBase.RaceIconPash[playerCtrl.monster.race];

			if (string.IsNullOrEmpty(path) == false)
			{
				// Tagged PROPERTY like the element icon, so ClearIcon(IconType.PROPERTY) removes
				// both.
				AddIcon(IconPositionType.NameLeft, path, IconType.PROPERTY);
				return true;
			}
			return false;
		}

		/// <summary>
		/// 大会項目追加処理
		/// </summary>
		/// <param name="orderIconType"></param>
		/// <param name="rank"></param>
		private bool AddOrderIcon(OfficialPvElement.TournamentType orderIconType, int rank)
		{
			//rankは 0〜
			if (rank < 0 || rank > 3)
			{
				return false;
			}

			string path = "";
			IconPositionType pos;
			switch (orderIconType)
			{
			case OfficialPvElement.TournamentType.ONLY8:
				path += "order_b_";
				pos = IconPositionType.GuildNameLeft;
				break;
			case OfficialPvElement.TournamentType.ONLY4:
				path += "order_c_";
				pos = IconPositionType.GuildNameLeft;
				break;
			case OfficialPvElement.TournamentType.ALL8:
				path += "order_a_";
				pos = IconPositionType.NameLeft;
				break;
			case OfficialPvElement.TournamentType.ALL4:
				path += "order_d_";
				pos = IconPositionType.NameLeft;
				break;
			default:
				return false;
			}
			path += (rank + 1).ToString();

			AddIcon(pos, path, IconType.ORDER);
			return true;
		}

		/// <summary>
		/// 家紋アイコンの追加処理
		/// </summary>
		private bool AddSiegeIcon(int siegeFortsID)
		{
			SiegeFortsElement element = GlobalResources.GLOBAL_RESOURCES.siegeFortsData.Find(siegeFortsID);
			if (element == null)
			{
				return false;
			}

			AddIcon(IconPositionType.GuildNameRight, element.owner_icon_path, IconType.TOWER);

			return true;
		}

		/// <summary>
		/// PvPデータ全体の更新。討伐会の開催期間中かどうか
		/// </summary>
		/// <returns></returns>
		public static IEnumerator UpdatePvPData()
		{
			// Only tournaments in their icon display period at the current server time are
			// fetched.
			var offPvPDataArray = GlobalResources.GLOBAL_RESOURCES.officialPvData.GetTournamentIconPeriod(SceneManager.serverTimeManager.SeverTime);
			var pvpDataList = new CompactDictionary<int, List<OfficialPvPteamMemberData[]>>();
			var gvgDataList = new CompactDictionary<int, List<int>>();
			//TournamentRankingCorseから取ってくる
			for (var i = 0; i < offPvPDataArray.Length; i++)
			{
				var data = offPvPDataArray[i];
				PvpTotalRankingCorse corse;
				switch (data.tournament_type)
				{
				case OfficialPvElement.TournamentType.ALL8:
				case OfficialPvElement.TournamentType.ALL4:
					corse = PvpTotalRankingCorse.ALL;
					break;
				case OfficialPvElement.TournamentType.ONLY8:
				case OfficialPvElement.TournamentType.ONLY4:
					corse = PvpTotalRankingCorse.GUILD;
					break;
				default:
					continue;
				}
				// Starts as an empty array, so if the API callback never assigns it, both loops
				// below do nothing and the tournament is stored with an empty list.
				var rankingDatas = new PvpTotalRanking[0];
				yield return CommonApi.PvpGetTotalRankingStart(
					dst => rankingDatas = dst,
					corse,
					data.tournament_no);

				switch (corse)
				{
				case PvpTotalRankingCorse.ALL:
					{
						var mem = new List<OfficialPvPteamMemberData[]>();
						for (var j = 0; j < rankingDatas.Length; j++)
						{
							// At most the first eight ranking entries are kept, which matches the
							// eight converted ranks ConvRank accepts for tournaments.
							if(j>=8) break;
							var rankingData = rankingDatas[j];
							// One member request per entry, one after another. A member array is
							// appended only when its callback fires, so list positions follow the
							// order of successful replies.
							yield return CommonApi.OPvPGetMemberinfo(
								dst => mem.Add(dst),
								data.tournament_no,
								rankingData.character_no);
						}
						pvpDataList.Add(data.tournament_no, mem);
					}
				break;
				//ギルド
				case PvpTotalRankingCorse.GUILD:
					{
						var guild = new List<int>();
						for (var j = 0; j < rankingDatas.Length; j++)
						{
							if(j>=8) break;
							var rankingData = rankingDatas[j];
							// For the guild course, the character_no field of the ranking entry is
							// what AddPvPRankingIcon later compares with the guild number.
							guild.Add(rankingData.character_no);
						}
						gvgDataList.Add(data.tournament_no, guild);
					}
				break;
				}
			}
			// The fields are assigned only after every request finishes, so isPvPDataLoaded
			// becomes true only once both caches are complete.
			m_PvPDataList = pvpDataList;
			m_GvGDataList = gvgDataList;
		}

		/// <summary>
		/// つかみにくい順位の調整
		/// </summary>
		private int ConvRank(int rank, bool isTournament)
		{
			//大会管理部の名残りを調整
			if(rank < 0)
			{
				return -1;
			}

			if (isTournament)
			{
				if(rank >= 8){
					return -1;
				}
				for(int i =0; i < 4;++i){
					if(rank < System.Math.Pow(2,i)){
						return i;
					}
				}
			}
			else if (rank >= 4)
			{
				return -1;
			}
			return rank;
		}

		/// <summary>
		/// 家紋情報の更新
		/// </summary>
		public static Coroutine UpdateSiegeFortInfo()
		{
			return CommonApi.FortInfoListingStart(
				(fortInfos) => { m_FortInfoArray = fortInfos;});
		}

		/// <summary>
		/// 城のテリトリーアイコン情報の更新
		/// </summary>
		private IEnumerator UpdateSiegeIcon(Action<SiegeFortSimpleInfo?> action, FieldPlayerController parentCtrl)
		{
			// A non-positive alliance number means no alliance, so the callback gets null without
			// reading the fort array.
			var allianceId = parentCtrl.fieldPlayer.alliNo;
			if (allianceId <= 0)
			{
				action?.Invoke(null);
				yield break;
			}
			SiegeFortSimpleInfo? fortInfo = null;
			// Takes the first fort whose owner alliance matches. If none matches, the callback
			// gets null.
			foreach (var siegeFortsSimpleInfo in m_FortInfoArray)
			{
				if (siegeFortsSimpleInfo.owner_allience_no == allianceId)
				{
					fortInfo = siegeFortsSimpleInfo;
					break;
				}
			}
			if (null == fortInfo)
			{
				action?.Invoke(null);
				yield break;
			}
			action.Invoke(fortInfo);
		}

		/// <summary>
		/// TeamDeathMatchの勢力情報の処理
		/// </summary>
		private bool AddTeamDeathMatchIcon(FieldPlayerController playerCtrl)
		{
			if (!GameSystem.inst.dungeonController)
			{
				return false;
			}
			// Team index 0 shows the red flag and 1 the blue flag. Any other index adds nothing
			// and returns false.
			switch (GameSystem.inst.dungeonController.GetTeamIndex(playerCtrl.fieldPlayer.teamType))
			{
			case 0:
				AddIcon(IconPositionType.NameLeft, "wvw_flag_red", IconType.TEAMDEATHMATCH);
				break;
			case 1:
				AddIcon(IconPositionType.NameLeft, "wvw_flag_blue", IconType.TEAMDEATHMATCH);
				break;
			default:
				return false;
			}
			return true;
		}

		/// <summary>
		/// WvWのチーム勢力アイコンの表示
		/// </summary>
		private bool AddWvWForceIcon(FieldPlayerController playerCtrl)
		{
			string path;
			if (playerCtrl.isOwnPC)
			{
				// The local player's rank comes from its own status. Other players use the rank
				// from their WvW data, or rank 0 when that data is absent.
				path = WvWForceInfoControler.GetForceIconName((int)playerCtrl.fieldPlayer.teamType,PlayerController.inst.playerStatus.WvWRankId);
			}
			else
			{
				if (playerCtrl.WvWPlayerData != null)
				{
					// プレイヤーはランキング情報
					path = WvWForceInfoControler.GetForceIconName((int)playerCtrl.fieldPlayer.teamType,playerCtrl.WvWPlayerData.RankId);
				}
				else
				{
					// ランキング情報がとれなかった場合は 1級戦友
					path = WvWForceInfoControler.GetForceIconName((int)playerCtrl.fieldPlayer.teamType,0);
				}
			}
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}
			AddIcon(IconPositionType.NameLeft,path,IconType.WVW);
			return true;
		}

		/// <summary>
		/// EV201509の報酬アイコンの表示
		/// </summary>
		private bool AddEv201509RewardIcon(int icon_no)
		{
			// Rejects numbers outside Reward1 to Reward3 before casting, so the switch only sees
			// the three named values.
			if (icon_no < (int)Ev201509IconType.Reward1 || icon_no > (int)Ev201509IconType.Reward3)
			{
				return false;
			}

			string path = string.Empty;
			IconPositionType pos;

			switch ((Ev201509IconType)icon_no)
			{
			case Ev201509IconType.Reward1:
				path = "pvp_crown3";
				pos = IconPositionType.NameLeft;
				break;
			case Ev201509IconType.Reward2:
				path = "pvp_crown1";
				pos = IconPositionType.NameLeft;
				break;
			case Ev201509IconType.Reward3:
				path = "pvp_crown2";
				pos = IconPositionType.NameLeft;
				break;
			default:
				return false;
			}

			AddIcon(pos, path, IconType.EV201509);
			return true;
		}
		//ニコニココラボの勢力アイコンの表示
		public void UpdateNicoEventIcon(FieldPlayerController parentCtrl)
		{
			// Clears and then re-adds, so calling this again replaces the icon instead of stacking
			// a second one.
			ClearIcon(IconType.NICO_EVENT);
			AddNicoEventIcon(parentCtrl);
		}
		/// <summary>
		/// NicoEventの勢力情報の処理
		/// </summary>
		private void AddNicoEventIcon(FieldPlayerController parentCtrl)
		{
			if(NicoEventMenuManager.m_instance == null)
			{
				return;
			}
			var teamInfo = NicoEventMenuManager.m_instance.GetTeamInfo(parentCtrl.fieldPlayer.teamType);
			if (!teamInfo.HasValue)
			{
				return;
			}
			AddIcon(IconPositionType.NameLeft,
				teamInfo.Value.PlayerIconPath,
				IconType.NICO_EVENT);
		}

		/// <summary>
		/// EV201509の報酬アイコンの取得
		/// </summary>
		private IEnumerator UpdateEv201509RewardIcon(Action<int> action, FieldPlayerController parentCtrl)
		{
			// Stays 0 if the reward callback never sets it. AddEv201509RewardIcon then rejects it
			// unless 0 lies within the Reward range.
			int icon_no = 0;
			yield return CommonApi.Event201509GetRewardIconStart(
				dst=> icon_no = dst.icon_no,
				parentCtrl.fieldPlayer.playerNo);

			action(obj: icon_no);
		}

		public void PvPRankingIconUpdate(FieldPlayerController parentCtrl)
		{
			// Old rank icons are removed right away, even when the new ones can only be added
			// after the PvP data has loaded.
			ClearIcon(IconType.ORDER);

			if (isPvPDataLoaded)
			{
				AddPvPRankingIcon(parentCtrl);
			}
			else
			{
				CommonUtilBase.StartCoroutine(AddPvPRankingIconTask(parentCtrl));
			}
		}

		private IEnumerator AddPvPRankingIconTask(FieldPlayerController parentCtrl)
		{
			// Unity's overloaded bool makes "false == this" true once this panel or the player is
			// destroyed, so the wait also ends when either object is gone, and the check below
			// then skips adding.
			yield return new WaitUntil(() => ((false == this) || (false == parentCtrl) || isPvPDataLoaded));

			if (this && parentCtrl)
			{
				AddPvPRankingIcon(parentCtrl);
			}
		}

		private void AddPvPRankingIcon(FieldPlayerController parentCtrl)
		{
			var playerNo = parentCtrl.fieldPlayer.playerNo;
			var guildNo = parentCtrl.fieldPlayer.guildNo;
			// Filled for guild ranks but not read in this method.
			var rankingDic = new CompactDictionary<OfficialPvElement, int>();
			foreach (var pvpData in m_PvPDataList.GetEnumerable())
			{
				var rank = -1;
				//大会みたままのランキング取得
				var members = pvpData.Value;

				var index = 0;
				// The inner break only leaves the current member array. The outer loop keeps
				// counting, so rank ends as the index of the last array that contains the player.
				foreach (var member in members)
				{
					foreach (var user in member)
					{
						if (user.char_no == playerNo)
						{
							rank = index;
							break;
						}
					}
					++index;
				}
				//大会情報取得
				var officialPvData = GlobalResources.GLOBAL_RESOURCES.officialPvData.find(pvpData.Key);
				// officialPvData is read without a null check, so every cached tournament number
				// must exist in the official PvP data.
				rank = ConvRank(rank,officialPvData.IsTournament);
				if (rank >= 0)
				{
					AddOrderIcon(officialPvData.tournament_type, rank);
				}
			}

			foreach (var gvg in m_GvGDataList.GetEnumerable())
			{
				var rank = -1;
				//大会みたままのランキング取得
				var guilds = gvg.Value;
				var cnt = 0;
				foreach (var guild in guilds)
				{
					if (guildNo == guild)
					{
						rank = cnt;
						break;
					}
					++cnt;
				}
				//大会情報取得
				var gvgData = GlobalResources.GLOBAL_RESOURCES.officialPvData.find(gvg.Key);

				rank = ConvRank(rank,gvgData.IsTournament);
				if (rank >= 0)
				{
					rankingDic.Add(gvgData, rank);
					AddOrderIcon(gvgData.tournament_type, rank);
				}
			}
		}

		//効率悪くても入れ替えないとスマートじゃない
		public void SiegeIconUpdate(FieldPlayerController parentCtrl)
		{
			// Clears the crest before checking the alliance, so a player who leaves an alliance
			// loses the old crest. Only the first fort owned by the alliance gets an icon.
			if (parentCtrl.IsOPC && initialized)
			{
				return;
			}

			ClearIcon(IconType.TOWER);
			var allianceId = parentCtrl.fieldPlayer.alliNo;
			if (allianceId <= 0)
			{
				return;
			}
			foreach (var siegeFortsSimpleInfo in m_FortInfoArray)
			{
				if (siegeFortsSimpleInfo.owner_allience_no == allianceId)
				{
					AddSiegeIcon(siegeFortsSimpleInfo.fort_no);
					break;
				}
			}
		}

		public void TeamDeathMatchIconUpdate(FieldPlayerController parentCtrl)
		{
			ClearIcon(IconType.TEAMDEATHMATCH);

			var roomDetailInfo = SceneManager.roomDetailInfo;

			// Flags are only shown in PvP room mode under the team deathmatch or world-vs-world
			// rules, and the old flag is cleared first in every case.
			if (roomDetailInfo == null || roomDetailInfo.Value.roomMode != PvpRoomMode.PVP)
			{
				return;
			}
			switch (roomDetailInfo.Value.rule)
			{
			case FieldVsRule.TEAM_DEATH_MATCH:	//チーム死闘.
			case FieldVsRule.WORLD_VS_WORLD:    //ワールド対戦
				
				//アイコンを表示
				if ((bool)GameSystem.inst.dungeonController)
				{
					AddTeamDeathMatchIcon(parentCtrl);
				}
				else
				{
					// WvW のチーム表示用アイコンが消えたのを修正.
					CommonUtilBase.StartCoroutine(AddTeamDeathMatchIconTask(parentCtrl));
				}
				break;
			}
		}
		private IEnumerator AddTeamDeathMatchIconTask(FieldPlayerController parentCtrl)
		{
			// WvW は GameSystem.inst.dungeonController を使うため(Field/Dungeonの共通の取るものがないため)、その準備ができてからアイコンを表示する
			yield return new WaitUntil(() => ((false == this) || (false == parentCtrl) || GameSystem.inst.dungeonController || NetManager.inst.isLogin == false));

			if(this && parentCtrl && GameSystem.inst.dungeonController)
			{
				AddTeamDeathMatchIcon(parentCtrl);
			}
		}

		/// <summary>
		/// wvwのチーム情報をアップデート
		/// </summary>
		/// <param name="parentCtrl"></param>
		public void WvWForceIconUpdate(FieldPlayerController parentCtrl)
		{
			ClearIcon(IconType.WVW);
			// The icon is shown only on WvW server groups and only when the planner's ASF mode is
			// off. Otherwise this call just clears it.
			if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) &&
				!PlannerSetting.instance.isWvWASFMode)
			{
				AddWvWForceIcon(parentCtrl);
			}
		}

		/// <summary>
		/// EV201509の報酬アイコンのアップデート
		/// </summary>
		public void Ev201509RewardIconUpdate(FieldPlayerController parentCtrl)
		{
			if (parentCtrl.IsOPC && initialized)
			{
				return;
			}

			CommonUtilBase.StartCoroutine(UpdateEv201509RewardIcon(
				icon_no =>
			{
				// The reply can arrive after the panel or player is destroyed, so both are checked
				// before the old icon is cleared and the new one added.
				if (false == this
				    || false == parentCtrl)
				{
					return;
				}

				ClearIcon(IconType.EV201509);
				AddEv201509RewardIcon(icon_no);
			},
			parentCtrl));
		}

		public void PvpLeaderIconUpdate(FieldPlayerController parentCtrl)
		{
			// Without a PvController, or when the player is not the team leader, the crown is
			// removed. Otherwise it is added only if missing, so repeated calls keep a single
			// crown.
			if (!PvController.m_inst || !PvController.m_inst.IsTeamLeader(parentCtrl.fieldPlayer.playerNo, parentCtrl.fieldPlayer.teamType))
			{
				ClearIcon(IconType.PVP_LEADER);
			}
			else
			{
				if (!ExistIcon(IconType.PVP_LEADER))
				{
					AddIcon(IconPositionType.NameLeft, "CrownIcon", IconType.PVP_LEADER);
				}
			}
		}

		//状態異常
		public void StatusEffectCreate(float time,string conditionName)
		{
			if (string.IsNullOrEmpty(conditionName))
			{
				return;
			}
			// Each call adds a new icon, so creating the same condition twice gives two icons. The
			// time argument is not used here.
			AddIcon(IconPositionType.NameRight,conditionName,IconType.STATUS_EFFECT);
		}
		//状態異常の除去
		public void StatusEffectDelete(string conditionName)
		{
			if (string.IsNullOrEmpty(conditionName))
			{
				return;
			}
			// Removes every status-effect icon whose sprite name equals conditionName, including
			// duplicates.
			ClearIcon(IconType.STATUS_EFFECT,conditionName);
		}
		public void CreateGeneralIcon(string name)
		{

		}
		public void DeleteGeneralIcon()
		{

		}
	}
}
