/*
 * Wraps guild and inventory server calls as Unity coroutines. Each public method builds a request
 * packet, runs it through a NetManager.inst packet exchange and passes selected response fields to
 * the caller's callback. Inventory and guild garage lists are fetched page by page: page 0 returns
 * the page count and capacity, the other pages are requested concurrently, and all pages are
 * merged in page order into one packet. Inventory list fetches share the
 * isRequestedInventoryItemList flag so that only one runs at a time. Moves between garage and bag
 * reuse one request type, and the sign of the amount selects the direction.
 */
using UnityEngine ;
using System ;
using System.Linq;
using System.Collections ;
using System.Collections.Generic ;



//
// 共通 API クラス
//
public partial class CommonApi : CommonUtil
{

	//ギルドメッセージ書き換え
	public static Coroutine SetGuildMessageStart( Action<ServerApiResult> dst, string message )
	{
		// Only the message slot of the request is filled and the other three are null. The result
		// is forwarded unchanged, so the caller must check it for success.
		return NetManager.inst.ExchangePacket<GuildInfoSetRespons>
		(
			(obj) => dst(obj.result),
			new GuildInfoSetRequest( null, null, null, message )
		) ;
	}

	//ギルド長書き換え
	public static Coroutine SetGuildLeaderStart( Action<ServerApiResult> dst, int leader_no )
	{
		// The same request type as the message setter, with only the leader slot filled.
		return NetManager.inst.ExchangePacket<GuildInfoSetRespons>
		(
			(obj) => dst(obj.result),
			new GuildInfoSetRequest( null, leader_no, null, null )
		) ;
	}

	//ギルド情報取得
	public static Coroutine GetGuildInfoStart( Action<GuildInfo, GuildMemberInfo[]> dst, int guild_no, bool include_member )
	{
		// Shorter overload that sends false for both request_login and request_ability.
		return GetGuildInfoStart( dst, guild_no, include_member, false, false ) ;
	}

	//ギルド情報取得
	public static Coroutine GetGuildInfoStart( Action<GuildInfo, GuildMemberInfo[]> dst, int guild_no, bool include_member, bool request_login, bool request_ability )
	{
		return NetManager.inst.ExchangePacket<GuildInfoGetRespons>
		(
			(obj) => dst(obj.info, obj.member_infoS),
			new GuildInfoGetRequest( guild_no, include_member, request_login, request_ability )
		) ;
	}

	//ギルドメンバー追加
	public static Coroutine AddGuildMemberStart( Action<ServerApiResult> dst, int charactor_no )
	{
		return NetManager.inst.ExchangePacket<GuildMemberAddRespons>
		(
			(obj) => dst(obj.result),
			new GuildMemberAddRequest( null, charactor_no )
		) ;
	}

	//ギルドメンバー脱退
	public static Coroutine RemoveGuildMemberStart( Action<ServerApiResult> dst, int charactor_no, string comment )
	{
		return NetManager.inst.ExchangePacket<GuildMemberRemoveRespons>
		(
			(obj) => dst(obj.result),
			new GuildMemberRemoveRequest( null, charactor_no, comment )
		) ;
	}

	//ギルド権限取得
	public static Coroutine GetGuildPermmisionStart( Action<int, bool, bool> dst, int charactor_no )
	{
		return NetManager.inst.ExchangePacket<GuildPermissionGetRespons>
		(
			(obj) => dst(obj.guild_no, obj.permission_scout, obj.permission_garage),
			new GuildPermissionGetRequest( charactor_no )
		) ;
	}

	//ギルド権限設定
	public static Coroutine SetGuildPermmisionStart( Action<ServerApiResult> dst, int charactor_no, bool scout_permission, bool garage_permission )
	{
		return NetManager.inst.ExchangePacket<GuildPermissionSetRespons>
		(
			(obj) => dst(obj.result),
			new GuildPermissionSetRequest( charactor_no, scout_permission, garage_permission )
		) ;
	}

	//ギルド加入申請取得
	public static Coroutine GetGuildApplicationStart( Action<bool,int,bool?> dst )
	{
		return NetManager.inst.ExchangePacket<GuildApplicationGetRespons>
		(
			(obj) => dst(obj.enable, obj.guild_no, obj.last_result),
			new GuildApplicationGetRequest( null )
		) ;
	}

	//ギルド加入申請設定
	public static Coroutine SetGuildApplicationStart( Action<ServerApiResult> dst, int guild_no )
	{
		// The enable flag is derived from the guild number. For example, 0 sends enable=false,
		// which is how CancelGuildApplicationStart withdraws an application, and any other number
		// sends enable=true for that guild. The character slot and last result are null, unlike
		// the debug variant, which fills them.
		return NetManager.inst.ExchangePacket<GuildApplicationSetRespons>
		(
			(obj) => dst(obj.result),
			new GuildApplicationSetRequest( null, guild_no != 0, guild_no, null )
		) ;
	}

	//ギルド加入申請終了
	public static Coroutine CancelGuildApplicationStart( Action<ServerApiResult> dst )
	{
		// Cancelling is the setter called with guild number 0, which turns enable off.
		return SetGuildApplicationStart( dst, 0 ) ;
	}

	//ギルド加入申請一覧取得
	public static Coroutine ListGuildApplicationStart( Action<GuildApplicationListRespons.GuildApplicationInfo[]> dst )
	{
		return NetManager.inst.ExchangePacket<GuildApplicationListRespons>
		(
			(obj) => dst(obj.infoS),
			new GuildApplicationListRequest( null )
		) ;
	}

	//ギルド加入申請設定変更
	public static Coroutine SetGuildRecruitStart( Action<ServerApiResult> dst, byte amount, short lv_min, short lv_max, string message, int? policy )
	{
		return NetManager.inst.ExchangePacket<GuildRecruitSetRespons>
		(
			(obj) => dst(obj.result),
			new GuildRecruitSetRequest( null, amount, lv_min, lv_max, message, policy )
		) ;
	}

	//ギルド加入申請終了
	public static Coroutine CancelGuildRecruitStart( Action<ServerApiResult> dst )
	{
		// Cancelling sends zero count, zero level bounds, an empty message and policy 0 through
		// the normal recruit setter.
		return SetGuildRecruitStart( dst, 0, 0, 0, string.Empty, 0 ) ;
	}

	//ギルド加入申請拒絶
	public static Coroutine RefuseGuildApplicationStart( Action<ServerApiResult> dst, int charactor_no )
	{
		return NetManager.inst.ExchangePacket<GuildApplicationRefuseRespons>
		(
			(obj) => dst(obj.result),
			new GuildApplicationRefuseRequest( null, charactor_no )
		) ;
	}

	//ギルド募集情報取得
	public static Coroutine GetGuildRecruitStart( Action<GuildAsyncRecruitExec.RecruitData> dst )
	{
		return NetManager.inst.ExchangePacket<GuildRecruitGetRespons>
		(
			(obj) => dst(new GuildAsyncRecruitExec.RecruitData(obj.amount, obj.lv_min, obj.lv_max, obj.message, obj.policy)),
			new GuildRecruitGetRequest( null )
		) ;
	}

	//ギルド検索一覧取得
	public static Coroutine ListGuildRecruitStart( Action<GuildRecruitListRespons.GuildRecruitInfo[], bool> dst, int start_guild_no )
	{
		return NetManager.inst.ExchangePacket<GuildRecruitListRespons>
		(
			(obj) => dst(obj.infoS, obj.exist_next),
			new GuildRecruitListRequest( start_guild_no )
		) ;
	}

	//ギルド検索一覧取得
	public static Coroutine ListGuildOrderRecruittStart( Action<GuildRecruitListRespons.GuildRecruitInfo[], bool> dst, int start_index, bool is_levele_check )
	{
		return NetManager.inst.ExchangePacket<GuildRecruitListRespons>
		(
			(obj) => dst(obj.infoS, obj.exist_next),
			new GuildRecruitListRequestOrder( start_index, is_levele_check )
		) ;
	}

	//ギルド入庫処理
	public static Coroutine PaymentGuildStart( Action<ServerApiResult> dst, long item_uid, int amount )
	{
		// Overload that always sends false for is_garage.
		return NetManager.inst.ExchangePacket<GuildPaymentRespons>
		(
			(obj) => dst(obj.result),
			new GuildPaymentRequest( item_uid, amount, false )
		) ;
	}

	//ギルド入庫処理
	public static Coroutine PaymentGuildStart( Action<ServerApiResult> dst, long item_uid, int amount, bool is_garage )
	{
		return NetManager.inst.ExchangePacket<GuildPaymentRespons>
		(
			(obj) => dst(obj.result),
			new GuildPaymentRequest( item_uid, amount, is_garage )
		) ;
	}

	//ギルド入庫リスト処理
	public static Coroutine PaymentListGuildStart( Action<ServerApiResult> dst, GuildPaymentListRequest.ListInfo[] infoS )
	{
		return NetManager.inst.ExchangePacket<GuildPaymentListRespons>
		(
			(obj) => dst(obj.result),
			new GuildPaymentListRequest( infoS )
		) ;
	}

	//ギルドスキル習得
	public static Coroutine LerningGuildSkillStart( Action<ServerApiResult> dst, int skill_no )
	{
		return NetManager.inst.ExchangePacket<LerningGuildSkillRespons>
		(
			(obj) => dst(obj.result),
			new LerningGuildSkillRequest( skill_no )
		) ;
	}

	//ギルドメンバー追加デバッグ
	public static Coroutine AddGuildMemberDebugStart( Action<ServerApiResult> dst, int? guild_no, int charactor_no )
	{
		// Unlike AddGuildMemberStart, which sends null, this variant lets the caller supply the
		// guild number.
		return NetManager.inst.ExchangePacket<GuildMemberAddRespons>
		(
			(obj) => dst(obj.result),
			new GuildMemberAddRequest( guild_no, charactor_no )
		) ;
	}

	//ギルドメンバー脱退デバッグ
	public static Coroutine RemoveGuildMemberDebugStart( Action<ServerApiResult> dst, int? guild_no, int charactor_no )
	{
		return NetManager.inst.ExchangePacket<GuildMemberRemoveRespons>
		(
			(obj) => dst(obj.result),
			new GuildMemberRemoveRequest( guild_no, charactor_no, string.Empty )
		) ;
	}

	//ギルド加入申請設定デバッグ
	public static Coroutine SetGuildApplicationDebugStart( Action<ServerApiResult> dst, int? charactor_no, bool enable, int guild_no, bool? last_result )
	{
		return NetManager.inst.ExchangePacket<GuildApplicationSetRespons>
		(
			(obj) => dst(obj.result),
			new GuildApplicationSetRequest(charactor_no, enable, guild_no, last_result)
		) ;
	}

	//ギルド加入申請一覧取得
	public static Coroutine ListGuildApplicationDebugStart( Action<GuildApplicationListRespons.GuildApplicationInfo[]> dst, int? guild_no )
	{
		return NetManager.inst.ExchangePacket<GuildApplicationListRespons>
		(
			(obj) => dst(obj.infoS),
			new GuildApplicationListRequest(guild_no)
		) ;
	}

	//ギルド加入申請拒絶
	public static Coroutine RefuseGuildApplicationDebugStart( Action<ServerApiResult> dst, int? guild_no, int charactor_no )
	{
		return NetManager.inst.ExchangePacket<GuildApplicationRefuseRespons>
		(
			(obj) => dst(obj.result),
			new GuildApplicationRefuseRequest( guild_no, charactor_no )
		) ;
	}

	//ギルド募集情報取得デバッグ
	public static Coroutine GetGuildRecruitDebugStart( Action<byte, short, short, string> dst, int? guild_no )
	{
		return NetManager.inst.ExchangePacket<GuildRecruitGetRespons>
		(
			(obj) => dst(obj.amount, obj.lv_min, obj.lv_max, obj.message),
			new GuildRecruitGetRequest( guild_no )
		) ;
	}

	//ギルド加入申請設定変更
	public static Coroutine SetGuildRecruitDebugStart( Action<ServerApiResult> dst, int? guild_no, byte amount, short lv_min, short lv_max, string message, int? policy )
	{
		return NetManager.inst.ExchangePacket<GuildRecruitSetRespons>
		(
			(obj) => dst(obj.result),
			new GuildRecruitSetRequest( guild_no, amount, lv_min, lv_max, message, policy )
		) ;
	}

	//ギルドガレージ -> インベントリ入庫
	public static Coroutine MoveFromGarageStart( Action<ServerApiResult> dst, long item_uid, int amount )
	{
		// Shares its request with MoveToGarageStart. Here the amount is sent positive, and the
		// other method negates it, so the sign decides the direction.
		return NetManager.inst.ExchangePacket<GarageMovetoBagRespons>
		(
			(obj) => dst(obj.result),
			new GarageMovetoBagRequest( InventoryType.GUILD_GARAGE, item_uid, amount, InventoryType.COMMON )
		) ;
	}

	//ギルドガレージ <- インベントリ入庫
	public static Coroutine MoveToGarageStart( Action<ServerApiResult> dst, long item_uid, int amount )
	{
		// The amount is negated before sending. For example, moving 5 items sends -5 with the same
		// source and target inventory types as MoveFromGarageStart.
		return NetManager.inst.ExchangePacket<GarageMovetoBagRespons>
		(
			(obj) => dst(obj.result),
			new GarageMovetoBagRequest( InventoryType.GUILD_GARAGE, item_uid, -amount, InventoryType.COMMON )
		) ;
	}

	//ギルド共通インベントリリスト取得
	public static Coroutine ListupBagStart( Action<InventoryListResponsePacket.Bag[], int> dst )
	{
		// Adapts the full inventory packet down to its bag array and frame count.
		return GetInventoryItemListStart( (InventoryListResponsePacket res) =>
		{
			dst(res.inBag, res.inBagFrameCount);
		});
	}

	public static Coroutine GetInventoryItemListStart(Action<InventoryListResponsePacket> dst)
	{
		// Runs the serialized paged fetch below as a coroutine. The caller gets a Coroutine it can
		// yield on until the callback has run.
		return StartCoroutine(GetInventoryItemListStartInternal(dst));
	}

	public static void ResetBlockRequestedInventoryList() {
		// Clears the busy flag from outside. The internal coroutine only clears it after the paged
		// fetch returns, so a fetch that never finishes leaves later callers waiting until this is
		// called.
		isRequestedInventoryItemList = false;
	}

	private static System.Collections.IEnumerator GetInventoryItemListStartInternal(Action<InventoryListResponsePacket> dst) {
		// Waits one frame at a time while another inventory fetch holds the flag, so concurrent
		// callers run one after another.
		yield return new WaitWhile(() => isRequestedInventoryItemList);
		// Set right after the wait ends, before the next yield, so no other waiter can start in
		// between.
		isRequestedInventoryItemList = true;
		// Yielding on the nested coroutine keeps the flag held until every page has been merged
		// and dst has run.
		yield return GetInventryItemListByPageStart(dst);
		isRequestedInventoryItemList = false;
	}

	//共通インベントリリスト取得
	private static IEnumerator Old_GetInventoryItemListStart(Action<InventoryListResponsePacket> dst)
	{
		// Starts as an empty packet. The exchange callback replaces it with the server response.
		InventoryListResponsePacket packet = new InventoryListResponsePacket () ;

		yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket> (
			(InventoryListResponsePacket obj) => {
				packet = obj ;
			}, new InventoryListRequestPacket ()
		) ;

		// Copied into a list because Old_UniqueInfoGet updates elements in place.
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag> (packet.inBag) ;

		// Adds per-item weapon or armor stats before the array is rebuilt and handed to dst.
		yield return Old_UniqueInfoGet(list) ;

		// Writes the updated list back over the packet's original bag array.
		packet.inBag = list.ToArray () ;
		dst(packet) ;
	}

	private static IEnumerator GetInventryItemListByPageStart(Action<InventoryListResponsePacket> dst)
	{
		// Stays null if the exchange never calls back. That case is checked below.
		InventoryListByPageResponsePacket response = null;
		yield return NetManager.inst.ExchangePacket<InventoryListByPageResponsePacket> (
			(InventoryListByPageResponsePacket obj) => {
				response = obj;
			}, new InventoryListByPageRequest(InventoryType.COMMON, 0)
		);
		// With no page-0 response, the caller still gets a callback, with an empty packet.
		if (response == null) {
			dst?.Invoke(new InventoryListResponsePacket());
			yield break;
		}
		// A maxSplit of 0 or 1 means page 0 is the whole inventory, so no more requests are made.
		if (response.maxSplit <= 1) {
			InventoryListResponsePacket singlePacket = new InventoryListResponsePacket();
			singlePacket.inBag = response.dataS;
			singlePacket.inBagFrameCount = response.capacity;
			// The item count is the number of entries received on this page, not a server-supplied
			// total.
			singlePacket.inBagItemCount = response.dataS.Length;
			dst?.Invoke(singlePacket);
			yield break;
		}
		List<InventoryListByPageResponsePacket> baglist = new List<InventoryListByPageResponsePacket> ();
		List<Coroutine> coroList = new List<Coroutine>();
		// Pages 1 to maxSplit-1 are all started before any is awaited, so they run concurrently.
		// For example, maxSplit 4 requests pages 1, 2 and 3 at once.
		for(int i=1; i<response.maxSplit; ++i) {
			coroList.Add(ListupBagStartTask(i, baglist));
		}
		// Waits for every page task in start order. All finish before merging begins.
		for(int coroIdx = 0; coroIdx < coroList.Count; ++coroIdx) {
			yield return coroList[coroIdx];
		}
		// Responses are added to baglist in arrival order, so they are sorted by splitIdx to
		// restore page order. The comparator subtracts indices, which is enough for small page
		// numbers.
		baglist.Sort((InventoryListByPageResponsePacket a, InventoryListByPageResponsePacket b) => {return a.splitIdx - b.splitIdx;});
		List<InventoryListResponsePacket.Bag> addList = new List<InventoryListResponsePacket.Bag>();
		// Page 0 entries go first, followed by pages 1 and up in sorted order.
		addList.AddRange(response.dataS);
		for (int i=0; i<baglist.Count; ++i) {
			addList.AddRange(baglist[i].dataS);
		}
		InventoryListResponsePacket packet = new InventoryListResponsePacket();
		packet.inBag = addList.ToArray();
		packet.inBagFrameCount = response.capacity;
		packet.inBagItemCount = packet.inBag.Length;
		dst?.Invoke(packet);
	}

	private static Coroutine ListupBagStartTask(int idx, List<InventoryListByPageResponsePacket> list) {
		// Each task adds its response to the shared list. The predicate matches only a response
		// whose splitIdx equals the requested page, which ties each task to its own page.
		return NetManager.inst.ExchangePacketWithTrap<InventoryListByPageResponsePacket> (
			(InventoryListByPageResponsePacket obj) => {
				list.Add(obj);
			}, new InventoryListByPageRequest(InventoryType.COMMON, idx), 
			(InventoryListByPageResponsePacket check) => check.splitIdx == idx
		);
	}

	private static IEnumerator Old_UniqueInfoGet(List<InventoryListResponsePacket.Bag> bagList) {
		// Collects stats keyed by item unique number. Weapon and armor results are kept apart
		// because their packets differ.
		CompactDictionary<long,ItemInfoWeaponResponsePacket>	weaponDic = new CompactDictionary<long,ItemInfoWeaponResponsePacket>();
		CompactDictionary<long,ItemInfoClothingResponsePacket>	clothDic = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		List<Coroutine> coroList = new List<Coroutine>();
		for(int i=0; i<bagList.Count; ++i) {
			// Looks up the item definition by item number to decide whether per-item stats are
			// needed.
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find( bagList[i].itemNo ) ;
			// Items without unique equip info keep the list values and get no extra request.
			if (!item.isEquipUniqueInfo) {
				continue;
			}
			// Weapons and armor each start their own info coroutine. All of them are started
			// before any is awaited, so they run concurrently.
			if (item.isWeapon) {
				coroList.Add( StartCoroutine(GetWeaponUniqueInfo(bagList[i].itemUniqueNo, ( long uniqueId , ItemInfoWeaponResponsePacket dst ) =>
				{
					weaponDic.Add( uniqueId , dst ) ;
				}))
				);
			} else if (item.isArmor) {
				coroList.Add( StartCoroutine(GetClothUniqueInfo(bagList[i].itemUniqueNo, ( long uniqueId , ItemInfoClothingResponsePacket dst ) =>
				{
					clothDic.Add( uniqueId , dst ) ;
				}))
				);
			}
		}

		// Every stat request must finish before the dictionaries are read below.
		for(int coroIdx = 0; coroIdx < coroList.Count; ++coroIdx) {
			yield return coroList[coroIdx];
		}

		// A bag whose unique number has no entry in either dictionary is left unchanged.
		for (int i=0; i<bagList.Count; ++i) {
			if (weaponDic.ContainsKey(bagList[i].itemUniqueNo)) {
				// Each element is read out, changed and stored back into the list, which keeps the
				// change if Bag is a value type.
				var bag = bagList[i];
				bag.upgrade_count = weaponDic[bag.itemUniqueNo].inUpgradeCount;
				bag.min_atk = weaponDic[bag.itemUniqueNo].inMinATK;
				bag.max_atk = weaponDic[bag.itemUniqueNo].inMaxATK;
				bag.min_magatk = weaponDic[bag.itemUniqueNo].inMinMATK;
				bag.max_magatk = weaponDic[bag.itemUniqueNo].inMaxMATK;
				bag.adjusted_exp = weaponDic[bag.itemUniqueNo].adjusted_exp;
				bag.element = weaponDic[bag.itemUniqueNo].element_no;
				bag.slot_cap = weaponDic[bag.itemUniqueNo].slot_cap;
				bag.slot_item_no = weaponDic[bag.itemUniqueNo].slot_item_no;
				bag.slot_cnt = weaponDic[bag.itemUniqueNo].slot_cnt;
				bag.weapon_type = weaponDic[bag.itemUniqueNo].weapon_type;
				bag.exp = weaponDic[bag.itemUniqueNo].Exp;
				bagList[i] = bag;
			} else if (clothDic.ContainsKey(bagList[i].itemUniqueNo)) {
				// Armor copies defense and magic defense instead of the attack ranges and weapon
				// type that weapons copy.
				var bag = bagList[i];
				bag.upgrade_count = clothDic[bagList[i].itemUniqueNo].inUpgradeCount;
				bag.def = clothDic[bagList[i].itemUniqueNo].inDEF;
				bag.magdef = clothDic[bagList[i].itemUniqueNo].inMDEF;
				bag.adjusted_exp = clothDic[bagList[i].itemUniqueNo].adjusted_exp;
				bag.element = clothDic[bagList[i].itemUniqueNo].element_no;
				bag.slot_cap = clothDic[bagList[i].itemUniqueNo].slot_cap;
				bag.slot_item_no = clothDic[bagList[i].itemUniqueNo].slot_item_no;
				bag.slot_cnt =  clothDic[bagList[i].itemUniqueNo].slot_cnt;
				bag.exp = clothDic[bagList[i].itemUniqueNo].Exp;
				bagList[i] = bag;
			}
		}
	}

	//ギルドガレージリスト取得
	public static Coroutine ListupGarageStart( Action<InventoryListResponsePacket.Bag[], int> dst )
	{
		// Adapts the garage packet down to its data array and capacity.
		return ListupGarageStart( (response) =>
		{
			dst( response.dataS, response.capacity ) ;
		}) ;
	}

	//ギルドガレージリスト取得
	public static Coroutine ListupGarageStart( Action<GarageListResponsePacket> dst )
	{
		// The paged garage fetch runs on NetManager.inst with the default version 3. It does not
		// use the busy flag the inventory fetch uses.
		return NetManager.inst.StartCoroutine(ListupGarageStartByPage(dst));
	}

	//マーケット用ガレージリスト取得
	public static Coroutine ListupSyvoDexItemGarageStart( Action<GarageListResponsePacket> dst )
	{
		// Same paged garage fetch, but it sends version 6 in every page request.
		return NetManager.inst.StartCoroutine(ListupGarageStartByPage(dst, 6));
	}

	/// <summary>
	/// The version is forwarded unchanged to every page request, including page 0.
	/// </summary>
	private static IEnumerator ListupGarageStartByPage(Action<GarageListResponsePacket> dst, short version = 3)
	{
		List<InventoryListResponsePacket.Bag> itemList = new List<InventoryListResponsePacket.Bag>();
		int maxPage = 0;
		int capacity = 0;
		// Page 0 supplies the first items, the page count and the capacity. If this callback never
		// runs, maxPage stays 0 and the single-page path below returns an empty list.
		yield return NetManager.inst.ExchangePacket<GarageListByPageResponsePacket>( (GarageListByPageResponsePacket obj) => {
			itemList.AddRange(obj.dataS);
			maxPage = obj.maxSplit;
			capacity = obj.capacity;
		}, new GarageListByPageRequest(InventoryType.GUILD_GARAGE, 0, version));
		// One page or none means no further requests.
		if (maxPage <= 1) {
			GarageListResponsePacket packet = new GarageListResponsePacket();
			packet.capacity = capacity;
			packet.dataS = itemList.ToArray();
			dst(packet);
			yield break;
		}
		List<Coroutine> coroList = new List<Coroutine>();
		List<List<InventoryListResponsePacket.Bag>> splitList = new List<List<InventoryListResponsePacket.Bag>>();
		int getCount = 1;
		// Above ten pages, requests go out in two waves instead of all at once.
		if (maxPage > 10) {
			// The first wave covers pages 1 to dvisionIdx-1 and the second covers dvisionIdx to
			// maxPage-1. For example, maxPage 12 gives dvisionIdx 6, so pages 1-5 run first, then
			// pages 6-11.
			int dvisionIdx = maxPage / 2;
			int getIdx = 1;
			while(getIdx<maxPage) {
				// splitList[getIdx-1] lines up with page getIdx because one list is added per page
				// in order.
				while(getIdx < maxPage) {
					splitList.Add(new List<InventoryListResponsePacket.Bag>());
					coroList.Add(ListupGarageTask(getIdx, splitList[getIdx-1], version));
					++getIdx;
					// This break fires only once, when the counter first reaches dvisionIdx. Later
					// pages are all higher, so the second inner pass runs to the last page.
					if (getIdx == dvisionIdx) {
						break;
					}
				}
				// The whole wave is awaited before the next wave is started.
				for(int coroidx = 0; coroidx < coroList.Count; ++coroidx) {
					yield return coroList[coroidx];
				}
				// Cleared so the next wave waits only on its own tasks.
				coroList.Clear();
			}
			// Pages are merged in page order from their per-page lists, whatever order they
			// arrived in.
			for (int i=0; i<splitList.Count; ++i) {
				itemList.AddRange(splitList[i]);
			}
		} else {
			// With 2 to 10 pages, all remaining pages are started at once, each filling its own
			// list.
			for(int idx=1; idx<maxPage; ++idx) {
				splitList.Add(new List<InventoryListResponsePacket.Bag>());
				coroList.Add(ListupGarageTask(idx, splitList[idx-1], version));
				++getCount;
			}
			// Waiting in index order and appending each page's list right after keeps items in
			// page order.
			for(int coroIdx = 0; coroIdx < coroList.Count; ++coroIdx) {
				yield return coroList[coroIdx];
				itemList.AddRange(splitList[coroIdx]);
			}
		}

		// Capacity always comes from page 0.
		GarageListResponsePacket response = new GarageListResponsePacket();
		response.capacity = capacity;
		response.dataS = itemList.ToArray();
		dst(response);
	}

	private static Coroutine ListupGarageTask(int idx, List<InventoryListResponsePacket.Bag> itemList, short version) {
		return NetManager.inst.ExchangePacketWithTrap<GarageListByPageResponsePacket> (
			(GarageListByPageResponsePacket obj) => {
				itemList.AddRange(obj.dataS);
			}, new GarageListByPageRequest(InventoryType.GUILD_GARAGE, idx, version), 
			(GarageListByPageResponsePacket check) => check.splitIdx == idx
		);
	}

	//ギルドガレージ <- ガレージ入庫
	public static Coroutine MoveFromGarageStart( Action<ServerApiResult> dst, InventoryType type, long item_uid, int amount )
	{
		// The inventory type is the request's first argument, and the amount is sent unchanged.
		// Any direction carried by its sign is up to the caller.
		return NetManager.inst.ExchangePacket<GarageMovetoBagRespons>
		(
			(obj) => dst(obj.result),
			new GarageMovetoBagRequest( type, item_uid, amount, InventoryType.COMMON )
		) ;
	}

	//ギルドガレージ -> ガレージ入庫
	public static Coroutine MoveToGarageStart( Action<ServerApiResult> dst, InventoryType type, long item_uid, int amount, InventoryType to_type = InventoryType.COMMON )
	{
		// The source type and to_type are both caller-chosen, with to_type defaulting to COMMON.
		// The amount is sent without negation.
		return NetManager.inst.ExchangePacket<GarageMovetoBagRespons>
		(
			(obj) => dst(obj.result),
			new GarageMovetoBagRequest( type, item_uid, amount, to_type )
		) ;
	}

	public static Coroutine InventoryItemDump(Action<InventoryItemDumpResponsePacket.Result> dst, long item_uid, int item_count, InventoryType type) {
		// Unlike most methods here, the callback receives the dump response's own Result type
		// instead of ServerApiResult.
		return NetManager.inst.ExchangePacket<InventoryItemDumpResponsePacket>
		(
			(obj) => dst(obj.result),
			new InventoryItemDumpRequestPacket(item_uid, item_count, type)
		) ;
	}

	//汎用サブバッグ一覧要求
	public static Coroutine ListupSubBagStart( Action<InventoryListResponsePacket.Bag[], int> dst, InventoryType type )
	{
		// Fetches any inventory type in a single request, with no paging.
		return NetManager.inst.ExchangePacket<GarageListResponsePacket>
		(
			(obj) => dst( obj.dataS, obj.capacity ),
			new GarageListRequest( type )
		) ;
	}

	//ガレージ一覧要求ダイアログ付き
	public static Coroutine ListupGarageStart_WaitDialog( Action<InventoryListResponsePacket.Bag[], int> dst, Action cancel, InventoryType type )
	{
		// Same single request as ListupSubBagStart, but sent through the dialog exchange, which
		// also takes the caller's cancel action.
		return NetManager.inst.ExchangePacketWithDialog<GarageListResponsePacket>
		(
			(obj) => dst( obj.dataS, obj.capacity ),
			cancel,
			new GarageListRequest( type )
		) ;
	}

	//ガレージ一覧要求ダイアログ付き
	public static Coroutine ListupGarageStart_WaitDialog( Action<GarageListResponsePacket> dst, Action cancel, InventoryType type )
	{
		// Overload that hands the whole garage packet to the callback.
		return NetManager.inst.ExchangePacketWithDialog<GarageListResponsePacket>
		(
			(obj) => dst( obj ),
			cancel,
			new GarageListRequest( type )
		) ;
	}

	//ギルドガレージ <- ギルドインベントリ入庫
	public static Coroutine MoveFromGuildGarageStart( Action<ServerApiResult> dst, long item_uid, int amount )
	{
		// Uses the guild garage request type, and the amount is sent positive.
		return NetManager.inst.ExchangePacket<GuildGarageMovetoBagRespons>
		(
			(obj) => dst(obj.result),
			new GuildGarageMovetoBagRequest( item_uid, amount )
		) ;
	}

	//ギルドガレージ -> ギルドインベントリ入庫
	public static Coroutine MoveToGuildGarageStart( Action<ServerApiResult> dst, long item_uid, int amount )
	{
		// Mirrors MoveFromGuildGarageStart with the amount negated, so the sign selects the
		// opposite direction.
		return NetManager.inst.ExchangePacket<GuildGarageMovetoBagRespons>
		(
			(obj) => dst(obj.result),
			new GuildGarageMovetoBagRequest( item_uid, -amount )
		) ;
	}
}
