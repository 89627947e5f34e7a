/*
 * Static helpers used across the game client: they create persistent manager objects, open
 * communication menus, and drive party, chat, character, item, friend, KPI and guild requests
 * through NetManager. Many methods wrap NetManager.ExchangePacket with a lambda that takes fields
 * from the typed response and passes them to the caller's callback. They return the Coroutine so a
 * caller can yield on it. The longer tasks chain the dialog helpers inherited from CommonApiBase
 * (YesNoDialogStart, InputTextStart, MessageBoxStart) with packet exchanges, each step yielding
 * before the next begins. Character add and delete open an auth session with StartAuth and call
 * EndAuth only when the player was not logged in before. Attack collision generation resolves a
 * skill's hit groups through the GlobalResources tables into group instances that are added to an
 * AttackCollisionManager.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public partial class CommonApi : CommonUtil
{
  /// <summary>
  /// アセットバンドルマネージャ初期起動
  /// </summary>
  /// <param name="dst"></param>
  /// <param name="url"></param>
  /// <returns></returns>
	public static Coroutine InitAssetBundleManagerStart(Action<string> dst, string url)
	{
		// An AssetBundleManager is created only when the lookup finds none, so repeated calls
		// reuse the same manager and start it again.
		AssetBundleManager mane = FindUnityComponent<AssetBundleManager>();
		if (mane == null)
		{
			// Passing the component type to the GameObject constructor adds the AssetBundleManager
			// at creation, which is why GetComponent on the next line finds it.
			GameObject obj = new GameObject("AssetBundleManager", new Type[] { typeof(AssetBundleManager) });
			mane = obj.GetComponent<AssetBundleManager>();
			// Marking the component keeps its object alive across scene loads, so later lookups
			// still find this manager.
			UnityEngine.Object.DontDestroyOnLoad(mane);
		}
		// The file name is appended directly to url, so url must already end with a separator; a
		// base of "ab/" gives "ab/CommonAssetBundle.bytes", while "ab" would give
		// "abCommonAssetBundle.bytes".
		string commonHash = url + "CommonAssetBundle.bytes";
		//初期化
		return mane.initStart(dst, commonHash, url, "RevisionInfo.csv");
	}

    /// <summary>
    /// ネットワーク通信初期起動
    /// </summary>
    public static void InitGameSystemTask()
    {
        // No lookup happens before creation, so each call adds another InitGameSystem object;
        // GetInitGameSystemTask finds one of them by the object name given here.
        GameObject obj = new GameObject("InitGameSystem", new Type[] { typeof(InitGameSystem) });
        InitGameSystem initgame = obj.GetComponent<InitGameSystem>();
        UnityEngine.Object.DontDestroyOnLoad(initgame);
    }

    /// <summary>
    /// Finds the object that InitGameSystemTask created by its name and returns its InitGameSystem
    /// component, or null when no active object has that name.
    /// </summary>
    public static InitGameSystem GetInitGameSystemTask()
    {
        GameObject systemObj = GameObject.Find("InitGameSystem");
        InitGameSystem initGameSystem = null;
        // Without this check, GetComponent would be called on a missing object; in that case the
        // method returns null instead.
        if (systemObj != null)
        {
            initGameSystem = systemObj.GetComponent<InitGameSystem>();
        }
        return initGameSystem;
    }
    /// <summary>
    /// 簡易デバッグメニューを生成する
    /// </summary>    
    /// <returns>The debug menu.</returns>
    public static GameObject CreateDebugMenu()
	{
        // CreateUi loads the prefab from Resources and parents it under the object named "UI Root
        // (2D)", creating that root when it is absent; an earlier menu of the same name under that
        // root is destroyed first, so only one debug menu exists.
        GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/SimpleDebugMenu");
        obj.AddComponent<SimpleDebugControl>();
		return obj;
	}

	/// <summary>
	/// コミュニケーションメニュー起動
	/// </summary>
	/// <returns>The talk menu.</returns>
	/// <param name="player">Player.</param>
	public static GameObject ComminicationUiStart(FieldPlayer player)
	{
		// Forwards the player's number, name and seat to the overload below, which picks the
		// prefab.
		return ComminicationUiStart(player.playerNo, player.playerName, player.SeatId);
	}

	/// <summary>
	/// コミュニケーションメニュー起動
	/// </summary>
	/// <returns>The talk menu.</returns>
	/// <param name="no">No.</param>
	/// <param name="name">Name.</param>
	public static GameObject ComminicationUiStart(int no, string name, SeatNo seatId)
	{
        //自分だったらメニュー内容が違うので別prefabを使用してください
        GameObject obj = null;
        // The main player's number decides the prefab: when the target is the local player, the
        // self menu is built instead of the menu for other players.
        NetManager mane = FindUnityComponent<NetManager>();
        if (no == mane.mainPlayer.playerNo) {//自分
            obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/SelfComminicationMenu");
        } else {//他人
            obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/ComminicationMenu");
        }
		// Both prefabs must carry a ComminicationMenuControl; the three target fields tell the
		// menu which character its actions apply to.
		ComminicationMenuControl control = obj.GetComponent<ComminicationMenuControl>();
		control.targetPcName = name;
		control.targetPcSeatId = seatId;
		control.targetPcPlayerNo = no;
		return obj;
	}

    /// <summary>
    /// パーティ募集用コミュニケーションメニュー起動
    /// </summary>
    /// <returns>The talk menu.</returns>
    /// <param name="no">No.</param>
    /// <param name="name">Name.</param>
    public static GameObject PartyComminicationUiStart(int no, string name, SeatNo seatId) {
        // Unlike ComminicationUiStart there is no check against the main player: the party
        // recruitment prefab is used for every target, with the same three target fields set.
        GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/Party/PartyComminicationMenu");
        ComminicationMenuControl control = obj.GetComponent<ComminicationMenuControl>();
        control.targetPcName = name;
        control.targetPcSeatId = seatId;
        control.targetPcPlayerNo = no;
        return obj;
    }
    /// <summary>
    /// パーティ応募
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public static Coroutine PartyApplicateStart(PartyAcceptInfo info)
    {
        // Runs the task on the static coroutine runner of the helper chain, so a caller can yield
        // the returned Coroutine to wait for the whole application flow.
        return StartCoroutine(PartyApplicateTask(info));
    }

    /// <summary>
    /// Steps run in order: confirmation, optional password prompt, takeup request, party refresh,
    /// result message; each yields so the next step waits for the user or the server.
    /// </summary>
    public static IEnumerator PartyApplicateTask(PartyAcceptInfo info) {
        NetManager netMane = (NetManager)UnityEngine.Object.FindObjectOfType(typeof(NetManager));
        bool yes = false;
        // The body is built from the recruitment data; for example, comment "Hi", amount 3, minLv
        // 10 and maxLv 20 give "Hi", a blank line, "募集人数：3" and "制限LV：10～20".
        yield return YesNoDialogStart((bool obj) => { yes = obj; }, "パーティメンバー応募確認", string.Format("{0}\n\n募集人数：{1}\n制限LV：{2}～{3}", info.comment, info.amount, info.minLv, info.maxLv));
        // Answering no ends the coroutine before any packet is sent or any party state is touched.
        if (!yes) yield break;
        string input_pass = string.Empty;
        // The prompt appears only when the recruitment carries a password; otherwise input_pass
        // stays empty and is sent that way in the takeup request.
        if (info.password != string.Empty)
        {
            bool pass_ok = false;
            // The entry is compared with info.password before anything is sent; cancel or back
            // hands null to the callback, which never equals a string password, so cancelling ends
            // in the wrong-password message.
            yield return InputTextStart((string obj) => { input_pass = obj; pass_ok = (obj == info.password); }, "パスワードを入力してください", string.Empty);
            if (!pass_ok)
            {
                yield return MessageBoxStart("パスワードが違います");
                yield break;
            }
        }
        int err_code = 0;
        // The response's result code is stored for the branch below, where 0 counts as joined and
        // any other value as a failure.
        yield return netMane.ExchangePacket<PartyTakeupResponse>((obj) => { err_code = obj.result; }, new PartyTakeupRequest(info.seatNo, input_pass));
        PartyManager partyMane = FindUnityComponent<PartyManager>();
        // The party update is notified whatever the result, so listeners refresh after a failed
        // attempt as well as after a successful join.
        partyMane.notifyPartyInfoUpdate();

        if (err_code == 0)
        {
            yield return MessageBoxStart("パーティに参加できました");
        }
        else
        {
            // The numeric code is appended to the failure text; code 3, for example, shows the
            // failure message followed by ":3".
            yield return MessageBoxStart("パーティに参加できませんでした:" + err_code);
        }
    }
    /// <summary>
    /// The confirmation text depends on whether the target is the main player (leaving) or someone
    /// else (expelling by name); both cases send the same PartyExpelRequest with the target's
    /// number. Run it with StartCoroutine, because there is no Start wrapper.
    /// </summary>
    public static IEnumerator PartyRejectTask(int tgt_playerNo, string tgt_name) {
        bool ok = false;
        if (tgt_playerNo == FindUnityComponent<NetManager>().mainPlayer.playerNo) {//自分
            yield return YesNoDialogStart((bool obj) => { ok = obj; }, "パーティを脱退します。\nよろしいですか？");
        } else {
            yield return YesNoDialogStart((bool obj) => { ok = obj; }, string.Format("{0}さんをパーティから強制脱退します。\nよろしいですか？", tgt_name));
        }
        // Declining ends the task without sending anything.
        if (!ok) yield break;
        // No reply is awaited here, so the coroutine ends right after the request is handed to
        // SendPacket.
        CommonUtil.FindUnityComponent<NetManager>().SendPacket(new PartyExpelRequest(tgt_playerNo), true);
    }

    /// <summary>
    /// チャット発言
    /// </summary>
    /// <param name="type"></param>
    /// <param name="text"></param>
    public static void ChatSay(ChatType type, string text, int stampNo = 0)
    {
        //ナル対応 ネット通信マネージャが無いときは、シーン先頭から必要に応じて起動する
        NetManager mane = NetManager.inst ?? CommonUtil.FindUnityComponent<NetManager>();
        string address = " ";
        //発言データに怪しい文字を取り扱わない
        text = NGUITools.StripSymbols(text, "*");
        // Text is sent only while logged in and only if it is still non-empty after symbol
        // stripping; in every case, including when nothing is sent, the send-chat sound below
        // still plays.
        if (mane.isLogin && text != string.Empty)
        {
            // ChatType is narrowed to sbyte for the packet, so its values must fit in -128 to 127.
            mane.SendPacket(new ChatRequestPacket(address, text, (sbyte)type, stampNo), true);
        }
        //SeChange
        UISoundManager.PlaySound(UISoundManager.SoundType.SendChat);
    }
    /// <summary>
    /// チャット発言 (targetCharacterNoがいる関数にあたる部分)
    /// </summary>
    public static void ChatSay(int targetCharacterNo, ChatType type, string text, int stampNo = 0)
    {
        //ナル対応 ネット通信マネージャが無いときは、シーン先頭から必要に応じて起動する
        NetManager mane = NetManager.inst ?? CommonUtil.FindUnityComponent<NetManager>();
        string address = " ";
        //発言データに怪しい文字を取り扱わない
        text = NGUITools.StripSymbols(text, "*");
        // Same rule as the overload above: send only when logged in with non-empty stripped text.
        // This packet also carries the target character number.
        if (mane.isLogin && text != string.Empty)
        {
            // The same narrowing applies: the ChatType value is cast to sbyte for this packet as
            // well.
            mane.SendPacket(new ChatRequestPacket(targetCharacterNo, address, text, (sbyte)type, stampNo), true);
        }
        //SeChange
        UISoundManager.PlaySound(UISoundManager.SoundType.SendChat);
    }
    /// <summary>
    /// アカウントにキャラ新規登録開始
    /// </summary>
    /// <param name="act">成功失敗</param>
    /// <param name="name">名前</param>
    /// <param name="jobNo">職種No.</param>
    public static Coroutine MakePlayerStart(Action<ChrAddResponsePacket> act, string name, int sexNo, int faceNo, int hairType, int hairColorNo, int bodyColorNo, int jobNo, int setNo)
    {
        // Starts MakePlayerTask on the static runner; the result reaches the caller only through
        // act, once the request has finished.
        return StartCoroutine(MakePlayerTask(act, name, sexNo, faceNo, hairType, hairColorNo, bodyColorNo, jobNo, setNo));
    }

    public static Coroutine MakePlayerStart(Action<ChrAddResponsePacket> act, string name, int sexNo, int faceNo, int hairType, int hairColorNo, int bodyColorNo, int jobNo)
    {
        // The overload without a set number passes 0 as setNo.
        return StartCoroutine(MakePlayerTask(act, name, sexNo, faceNo, hairType, hairColorNo, bodyColorNo, jobNo, 0));
    }


    /// <summary>
    /// アカウントにキャラ新規登録タスク
    /// </summary>
    /// <param name="name"></param>
    /// <param name="jobNo"></param>
    /// <returns></returns>
    static IEnumerator MakePlayerTask(Action<ChrAddResponsePacket> act, string name, int sexNo, int faceNo, int hairType, int hairColorNo, int bodyColorNo, int jobNo, int setNo)
    {
        NetManager netMane = (NetManager)UnityEngine.Object.FindObjectOfType(typeof(NetManager));

        // The login state is read before StartAuth, so the task closes only a session it opened
        // itself; a session that was already open stays open.
        bool logined = netMane.isLogin;

        // The add request is sent only after this yield, so it goes out once StartAuth has
        // finished.
        yield return netMane.StartAuth();

        //ここでキャラ情報を登録する
        ChrAddResponsePacket response = null;
        // ChrAddRequestPacket takes faceNo after jobNo, unlike this method's parameter order, so
        // keep the arguments matched to the constructor. response stays null if the callback never
        // stores one, and act then receives null.
        yield return netMane.ExchangePacket<ChrAddResponsePacket>((obj) =>
        {
            response = obj;
        }, new ChrAddRequestPacket(name, sexNo, hairType, hairColorNo, bodyColorNo, jobNo, faceNo, setNo));

        if (!logined)
        {
            netMane.EndAuth();
        }
        // act runs after the session is closed, so a caller that was not logged in sees the
        // connection already back in its earlier state.
        act.Invoke(response);
    }

    /// <summary>
    /// アカウント内のキャラ削除
    /// </summary>
    /// <param name="act"></param>
    /// <param name="playerNo"></param>
    public static Coroutine DeletePlayerStart(Action<PacketResult> act, int playerNo)
    {
        // Starts DeletePlayerTask; act later receives the server's PacketResult.
        return StartCoroutine(DeletePlayerTask(act, playerNo));
    }
    /// <summary>
    /// アカウント内のキャラ削除
    /// </summary>
    /// <param name="playerNo">キャラ番号</param>
    /// <returns></returns>
    static IEnumerator DeletePlayerTask(Action<PacketResult> act, int playerNo)
    {
        NetManager netMane = (NetManager)UnityEngine.Object.FindObjectOfType(typeof(NetManager));

        // Same pattern as MakePlayerTask: the earlier login state decides whether EndAuth runs at
        // the end.
        bool logined = netMane.isLogin;

        yield return netMane.StartAuth();

        //ここでキャラ情報を削除する
        PacketResult x = default(PacketResult);
        // x stays default(PacketResult) unless the response callback stores obj.result. This
        // exchange also passes 15.0f and 3 as extra arguments, which the add request does not.
        yield return netMane.ExchangePacket<CharaDelResponse>((obj) =>
        {
            x = obj.result;
        }, new CharaDelRequest(playerNo), 15.0f, 3);

        if (!logined)
        {
            netMane.EndAuth();
        }
        // The result is handed over only after any session opened here has been closed.
        act.Invoke(x);
    }

    /// <summary>
    /// 初期トラップ生成
    /// </summary>
    /// <param name="mane"></param>
    /// <param name="trapInfoS"></param>
    public static void InitTrapCollision(AttackCollisionManager mane, TrapInfo[] trapInfoS)
    {
        // The whole group list is cleared before it is rebuilt from the trap list, so calling this
        // again replaces the groups instead of adding duplicates.
        mane.atkColGroupList.Clear();
        for (int ii = 0; ii < trapInfoS.Length; ++ii)
        {
            // Each trap resolves its skill by skill_id, then builds groups with its own trap_uid,
            // team, seat and position, no owner player or target, tgtPosSelected true and speed
            // 1.0.
            SkillElement skill = GlobalResources.GLOBAL_RESOURCES.skillData.find(trapInfoS[ii].skill_id);
            GenerateSkillAttackCollisions(mane, trapInfoS[ii].trap_uid, trapInfoS[ii].owner_teamType, trapInfoS[ii].owner_seatId, null, skill, trapInfoS[ii].invokeStartTime, null, true, trapInfoS[ii].position, 1.0f);
        }
    }
    /// <summary>
    /// スキル攻撃衝突生成
    /// </summary>
    public static void GenerateSkillAttackCollisions(FieldPlayerController owner, SkillElement skill, float invokeStartTime, FieldPlayer targetPlayer, bool tgtPosSelected, Vector3 selectedPosition, float speed = 1.0f, SkillAdjustStatus? skill_adjust = null, Vector3? Direction = null)
    {
        // Player casts always pass trap id 0, so a skill of type 5 cast through this overload
        // generates no collisions; the owner's team, seat and player come from the controller.
        GenerateSkillAttackCollisions(owner.attackCollisionManager, 0, owner.fieldPlayer.teamType, owner.fieldPlayer.SeatId, owner.fieldPlayer, skill, invokeStartTime, targetPlayer, tgtPosSelected, selectedPosition, speed, null, null, skill_adjust, Direction);
    }
    /// <summary>
    /// 攻撃衝突生成（スキル以外はスキルデータを入れて代用）
    /// </summary>
    public static void GenerateSkillAttackCollisions(AttackCollisionManager mane, int trap_id, GameConstants.TeamType owner_teamType, SeatNo owner_seatId, FieldPlayer owner_opt, SkillElement skill, float invokeStartTime, FieldPlayer targetPlayer, bool tgtPosSelected, Vector3 selectedPosition, float speed)
    {
        // No start position, start angles, skill adjustment or direction is given, so the full
        // overload receives null for all four.
        GenerateSkillAttackCollisions(mane, trap_id, owner_teamType, owner_seatId, owner_opt, skill, invokeStartTime, targetPlayer, tgtPosSelected, selectedPosition, speed, null, null, null, null);
    }
    /// <summary>
    /// 攻撃衝突生成（スキル以外はスキルデータを入れて代用）
    /// </summary>
    public static void GenerateSkillAttackCollisions(AttackCollisionManager mane, int trap_id, GameConstants.TeamType owner_teamType, SeatNo owner_seatId, FieldPlayer owner_opt, SkillElement skill, float invokeStartTime, FieldPlayer targetPlayer, bool tgtPosSelected, Vector3 selectedPosition, float speed, Vector3? startOwnerPos, Vector3? startOwnerAngles, SkillAdjustStatus? skill_adjust, Vector3? Direction)
    {
        GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;
        //罠スキルでトラップIDが無い時は生成しない
        if (skill.skill_type == 5 && trap_id == 0)
        {
            // Because of this check, trap collisions come only from callers that pass a non-zero
            // trap id, such as InitTrapCollision passing trap_uid.
            return;
        }
        //衝突グループデータの取得
        for (int i = 0; i < 10; ++i)
        {
            // Exactly indices 0 to 9 are read, so hit_group_no needs at least 10 entries; zero or
            // negative entries are skipped. For {12, 0, 7, 0, …}, groups 12 and 7 are built, in
            // that order.
            int hitGroupNo = skill.hit_group_no[i];
            if (0 < hitGroupNo)
            {
                // One group number yields several group elements, and colS is filled index for
                // index, so colS[j] is the area for colGroupS[j].
                AttackCollisionGroupElement[] colGroupS = gr.attackCollisionGroupData.find(hitGroupNo);

                //衝突データの取得
                AttackCollisionElement[] colS = new AttackCollisionElement[colGroupS.Length];
                for (int j = 0; j < colGroupS.Length; ++j)
                {
                    int hitAreaNo = colGroupS[j].hit_area_no;
                    colS[j] = gr.attackCollisionData.find(hitAreaNo);
                }

                //複数衝突グループの生成
                var group = AttackCollisionGroupInstance.Create(trap_id, skill, colGroupS, colS, invokeStartTime, owner_teamType, owner_seatId, owner_opt, targetPlayer, selectedPosition, tgtPosSelected, NetManager.inst, FieldPlayerManager.inst, EffectManager.inst, speed, startOwnerPos, startOwnerAngles, skill_adjust, Direction);
                // Each positive group number adds one group instance to the manager, so a skill
                // can add up to ten.
                mane.AddAttackCollisionGroup(group);
            }
        }
    }

    /// <summary>
    /// トラップヒットイベント処理
    /// </summary>
    public static void DoHitEvent(SkillElement skill, AttackCollisionElement atkCol, FieldPlayerController hitTgt, Vector3 targetLandPos)
    {
    }
    /// <summary>
    /// Sends a purchase request for item_id and amount, and passes only the result code from the
    /// response to dst.
    /// </summary>
    public static Coroutine BuyItemStart(Action<ServerApiResult> dst, int item_id, int amount)
    {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<BuyResponsePacket>((packet) => { dst(packet.result); }, new BuyRequestPacket(item_id, amount));
    }
    /// <summary>
    /// Sells one item by its unique id and passes only the result code on.
    /// </summary>
    public static Coroutine SelItemStart(Action<ServerApiResult> dst, long item_uid, int amount)
    {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<SelResponsePacket>((packet) => { dst(packet.result); }, new SelRequestPacket(item_uid, amount));
    }

    /// <summary>
    /// Unlike the single sale, the whole response packet is passed to dst; the uid and amount
    /// arrays go into the request as given.
    /// </summary>
    public static Coroutine SelSomeItemsStart(Action<SellSomeItemsResponsePacket> dst, long[] item_uids, int[] amounts)
    {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<SellSomeItemsResponsePacket>((packet) => { dst(packet); }, new SellSomeItemsRequestPacket(item_uids, amounts));
    }
    /// <summary>
    /// Same as the array overload, but the request is built from a list of uid and amount pairs.
    /// </summary>
    public static Coroutine SelSomeItemsStart(Action<SellSomeItemsResponsePacket> dst, System.Collections.Generic.List<ItemUidAndAmount> itemDatas)
    {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<SellSomeItemsResponsePacket>((packet) => { dst(packet); }, new SellSomeItemsRequestPacket(itemDatas));
    }

    /// <summary>
    /// チートお金変更
    /// </summary>
    /// <param name="x"></param>
    public static void CheatChangeMoney(int x)
    {
        // Sends the debug command "cheatMoney" with x through GameCommandApi; the server decides
        // what it applies.
        GameCommandApi.RequestDebugCommand("cheatMoney", x);
    }

    /// <summary>
    /// チートアイテムGET
    /// </summary>
    public static void CheatGetItem(int item_id, int amount)
    {
        // Sends the debug command "cheatItem" with the item id and amount through GameCommandApi.
        GameCommandApi.RequestDebugCommand("cheatItem", item_id, amount);
    }

    /// <summary>
    /// KPIにイベント通知を送る
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="kpi_type"></param>
    /// <param name="connectTo"></param>
    /// <returns></returns>
    public static IEnumerator KpiCallTask(Action<bool> dst, KpiEventRequest.KpiType kpi_type, HostAndPort? connectTo)
    {
        // Opens a session, sends one KPI event, closes the session and only then calls dst; dst
        // gets false unless StartAuth's callback set the gm flag. EndAuth runs here whether or not
        // the player was logged in before.
        NetManager mane = NetManager.inst;

        var gmFlag = false;
        if (connectTo.HasValue)
        {
            // With connectTo, StartAuth receives a one-element host list; without it, null is
            // passed for the list.
            yield return mane.StartAuth((temp_result, temp_gmFlag) => { gmFlag = temp_gmFlag; }, new HostAndPort[] { connectTo.Value }, true);
        }
        else
        {
            yield return mane.StartAuth((temp_result, temp_gmFlag) => { gmFlag = temp_gmFlag; }, null, true);
        }

        // The response is ignored; 5.0f is passed to the exchange and the task continues once it
        // returns.
        yield return mane.ExchangePacket<KpiEventRespons>((packet) => { }, new KpiEventRequest(kpi_type), 5.0f);

        mane.EndAuth();
        dst(gmFlag);
    }

    /// <summary>
    /// KPIにイベント通知を送る
    /// </summary>
    /// <returns></returns>
    public static IEnumerator KpiCallTask(KpiEventRequest.KpiType kpi_type)
    {
        NetManager mane = NetManager.inst;

        // No callback is given, so nothing from StartAuth is kept; the session is closed again
        // right after the event.
        yield return mane.StartAuth(null, null, true);
        yield return mane.ExchangePacket<KpiEventRespons>((packet) => { }, new KpiEventRequest(kpi_type), 5.0f);

        mane.EndAuth();
    }
	/// <summary>
	/// KPIにイベント通知を送る（認証チェックなし）
	/// </summary>
	/// <returns></returns>
	public static IEnumerator KpiCallTaskNoAuth(KpiEventRequest.KpiType kpi_type)
	{
		// No StartAuth or EndAuth here: the event goes over whatever connection NetManager already
		// has.
		NetManager mane = NetManager.inst;
		yield return mane.ExchangePacket<KpiEventRespons>((packet) => { }, new KpiEventRequest(kpi_type), 5.0f);
	}

    /// <summary>
    /// パーティの共有設定をsaverに送る
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="isShareExp"></param>
    /// <param name="isLevelSync"></param>
    /// <returns></returns>
    public static Coroutine SetPartyInfoStart(Action<ServerApiResult> dst, bool isShareExp, bool isLevelSync = false)
    {
        // Sends the experience-share and level-sync flags; level sync defaults to false, and only
        // the result code reaches dst.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<SetPartySettingRespons>((obj) => { dst(obj.result); }, new SetPartySettingRequest(isShareExp, isLevelSync));
    }
    /// <summary>
    /// パーティの共有設定をsaverから受け取る
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine GetPartyInfoStart(Action<ServerApiResult, bool, bool> dst)
    {
        // Passes the result and both share flags from the response to dst in one call.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<GetPartySettingRespons>((obj) =>
        {
            dst(obj.Result, obj.IsShareExp, obj.IsLevelSync);
        }, new GetPartySettingRequest());
    }
    /// <summary>
    /// フレンド要請
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="charactor_no"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public static Coroutine AskApplicationFriend(Action<ServerApiResult, bool> dst, int charactor_no, string message)
    {
        // The extra predicate accepts only responses whose charactor_no matches the requested
        // character; dst receives the server result and the other user's answer.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacketWithTrap<FriendAskRespons>((obj) =>
        {
            dst(obj.result, obj.userResult);
        }, new FrinedAskRequest(charactor_no, message), (obj) => { return (obj.charactor_no == charactor_no); });
    }
    /// <summary>
    /// フレンド要請に返信する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="charactor_no"></param>
    /// <param name="answer"></param>
    /// <returns></returns>
    public static Coroutine AnswerApplicationFriend(Action<ServerApiResult> dst, int charactor_no, bool answer)
    {
        // Sends the answer to a friend request from charactor_no and passes only the result on.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<FriendAnswerRespons>((obj) =>
        {
            dst(obj.result);
        }, new FrinedAnswerRequest(charactor_no, answer));
    }
    /// <summary>
    /// フレンド削除
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="charactor_no"></param>
    /// <returns></returns>
    public static Coroutine DelFriend(Action<ServerApiResult> dst, int charactor_no)
    {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<FriendDelRespons>((obj) =>
        {
            dst(obj.result);
        }, new FrinedDelRequest(charactor_no));
    }
    /// <summary>
    /// フレンド一覧
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="request_login"></param>
    /// <returns></returns>
    public static Coroutine ListingFriend(Action<FriendInfo[]> dst, bool request_login = false)
    {
        // request_login is passed into the request, and dst receives the response's friend array.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<FriendInfoResponsePacket>((obj) =>
        {
            dst(obj.infoS);
        }, new FriendInfoRequestPacket(request_login));
    }
    /// <summary>
    /// フレンドプロンプト監視開始
    /// </summary>
    /// <param name="dst"></param>
    public static void ObserveFriendPromptStart(Action<FriendPromptRespons> dst)
    {
        NetManager mane = NetManager.inst;
        // Each call adds one more handler and none is removed here, so calling twice delivers
        // every friend prompt twice; each handler lasts as long as this NetManager instance.
        mane.packetRecieveEvent += (paketType, packet) =>
        {
            if (packet is FriendPromptRespons)
            {
                dst((FriendPromptRespons)packet);
            }
        };
    }


    /// <summary>
    /// パーティ招待要請
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="charactor_no"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public static Coroutine AskPartyInviteStart(Action<ServerApiResult, bool> dst, int charactor_no, string message)
    {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacketWithTrap<PartyInviteAskRespons>((obj) =>
        {
            dst(obj.result, obj.userResult);
        }, new PartyInviteAskRequest(charactor_no, message), (obj) => { return (obj.charactor_no == charactor_no); });
    }
    /// <summary>
    /// パーティ招待要請に返信する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="charactor_no"></param>
    /// <param name="answer"></param>
    /// <returns></returns>
    public static Coroutine AnswerPartyInviteStart(Action<ServerApiResult> dst, int charactor_no, bool answer)
    {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<PartyInviteAnswerRespons>((obj) =>
        {
            dst(obj.result);
        }, new PartyInviteAnswerRequest(charactor_no, answer));
    }

    /// <summary>
    /// パーティ招待プロンプト監視開始
    /// </summary>
    /// <param name="dst"></param>
    public static void ObservePartyInvitePromptStart(Action<PartyInvitePromptRespons> dst)
    {
        NetManager mane = NetManager.inst;
        // Same subscription rule as the friend prompt: each call adds a handler, and only
        // PartyInviteAsk prompts reach dst.
        mane.packetRecieveEvent += (paketType, packet) =>
        {
            if (packet is PartyInvitePromptRespons)
            {
                dst((PartyInvitePromptRespons)packet);
            }
        };
    }
    /// <summary>
    /// パーティメンバー一覧
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="request_login"></param>
    /// <returns></returns>
    public static Coroutine GetPartyMemberListStart(Action<PartyMemberInfo[], PartyMemberInfo> dst, bool request_login)
    {
        NetManager mane = NetManager.inst;
        // dst receives the member array and the leader entry from the response.
        return mane.ExchangePacket<PartyInfoResponse>((obj) =>
        {
            dst(obj.memberInfoS, obj.leaderInfo);
        }, new PartyInfoRequest(request_login));
    }
    /// <summary>
    /// パーティメンバー一覧
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="request_login"></param>
    /// <returns></returns>
    public static Coroutine GetPartyMemberListStart(Action<PartyMemberInfo[], PartyMemberInfo, bool> dst, bool request_login)
    {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<PartyInfoResponse>((obj) =>
        {
            // The third argument is true only when party_type equals 1; any other value gives
            // false.
            dst(obj.memberInfoS, obj.leaderInfo, obj.party_type == 1);
        }, new PartyInfoRequest(request_login));
    }
    /// <summary>
    /// パーティメンバー一覧
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="request_login"></param>
    /// <returns></returns>
    public static Coroutine GetPartyMemberListStart(Action<PartyMemberInfo[], PartyMemberInfo, bool, long> dst, bool request_login)
    {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<PartyInfoResponse>((obj) =>
        {
            // Adds the party id to the values of the overload above.
            dst(obj.memberInfoS, obj.leaderInfo, obj.party_type == 1, obj.party_id);
        }, new PartyInfoRequest(request_login));
    }
    /// <summary>
    /// Looks members up by a party number, not the current party, and returns the result with the
    /// member list.
    /// </summary>
    public static UnityEngine.Coroutine GetPartyMemberInfoFromPartyNo(Action<ServerApiResult, System.Collections.Generic.List<PartyInfoFromPartyNoResponse.MemberInfo>> dst, long party_no) {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<PartyInfoFromPartyNoResponse>((obj) =>
        {
            dst(obj.Result, obj.MemberInfos);
        }, new PartyGetInfoFromPartyNoRequest(party_no));
    }

    /// <summary>
    /// The long overload asks by party number; the int overload below asks by character number.
    /// Both pass the result and IsStatusCorrect on.
    /// </summary>
    public static Coroutine GetPartyLevelSyncInfo(Action<ServerApiResult, bool> dst, long party_no) {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<PartyLevelSyncInfoResponse>((obj) =>
        {
            dst(obj.Result, obj.IsStatusCorrect);
        }, new PartyGetLevelSyncInfoRequest(party_no));
    }

    public static Coroutine GetPartyLevelSyncInfo(Action<ServerApiResult, bool> dst, int target_character_no) {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<PartyLevelSyncInfoCharaResponse>((obj) => {
            dst(obj.Result, obj.IsStatusCorrect);
        }, new PartyGetLevelSyncInfoCharaRequest(target_character_no));
    }


    /// <summary>
    /// キャラからのパーティ募集情報一覧
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="characterNumber"></param>
    /// <returns></returns>
    public static Coroutine GetPartyAcceptInfoByCharacter(Action<PartyInfoByCharacterResponse> dst, int characterNumber) {
        // The whole response is passed on, so the caller reads the recruitment data from it.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<PartyInfoByCharacterResponse>((obj) => {
            dst(obj);
        }, new PartyInfoByCharacterRequest(characterNumber));
    }


    /// <summary>
    /// アイテム強化を要求する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="item_uid"></param>
    /// <returns></returns>
    public static Coroutine BuildupItemStart(Action<ServerApiResult, int> dst, long item_uid, long cost_item_uid, long bonus_item_uid)
    {
        // Sends the target item with cost and bonus item uids and passes the result and the new
        // buildup value on.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<ItemBuildupRespons>((obj) =>
        {
            dst(obj.result, obj.buildup_value);
        }, new ItemBuildupRequest(item_uid, cost_item_uid, bonus_item_uid));
    }

    public static Coroutine BuildupItemStart(Action<ServerApiResult, int> dst, long item_uid)
    {
        // Forwards with 0 for both the cost and the bonus uid.
        return BuildupItemStart(dst, item_uid, 0, 0);
    }
    /// <summary>
    /// アイテム強化を要求する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="item_uid"></param>
    /// <returns></returns>
    public static Coroutine BuildupItem2Start(Action<ServerApiResult, int, ItemBuildup2Respons.SUCCESS_CODE> dst, long item_uid, long[] cost_item_uidS, int[] cost_amountS)
    {
        // Also passes the success code from the response; cost uids and amounts are sent as given.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<ItemBuildup2Respons>((obj) =>
        {
            dst(obj.result, obj.buildup_value, obj.success_code);
        }, new ItemBuildup2Request(item_uid, cost_item_uidS, cost_amountS));
    }

    /// <summary>
    /// アイテムクリエイションを要求する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="recipe_no"></param>
    /// <returns></returns>
    public static Coroutine CreationStart(Action<CreationResponsePacket> dst, int recipe_no, long[] cost_item_uidS, int[] rewrite_items)
    {
        // Fixed to NPC mode, no special cost items and ignore_lock false; rewrite_items comes from
        // the caller.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<CreationResponsePacket>((obj) =>
        {
            dst(obj);
        }, new CreatinRequest(CreatinRequest.CreationMode.NPC, recipe_no, cost_item_uidS, new MinimumItemInfo[0], false, rewrite_items));
    }


    /// <summary>
    /// The caller builds the list request, and the list response goes back to dst unchanged.
    /// </summary>
    public static Coroutine CreationStart(Action<CreationListResponsePacket> dst, CreatinListRequest repuest)
    {
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<CreationListResponsePacket>((obj) =>
        {
            dst(obj);
        }, repuest);
    }


    /// <summary>
    /// アイテムクリエイションを要求する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="npc_mode">NPCモードで呼ぶかどうか。</param>
    /// <param name="recipe_no"></param>
    /// <returns></returns>
    public static Coroutine CreationStart(Action<CreationResponsePacket> dst, bool npc_mode, int recipe_no, long[] cost_item_uidS)
    {
        // npc_mode true selects NPC, false selects OnlyOne; special costs and rewrite items are
        // sent empty.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<CreationResponsePacket>((obj) =>
        {
            dst(obj);
        }, new CreatinRequest(npc_mode ? CreatinRequest.CreationMode.NPC : CreatinRequest.CreationMode.OnlyOne, recipe_no, cost_item_uidS, new MinimumItemInfo[0], false, new int[0]));
    }
    /// <summary>
    /// アイテムクリエイションを要求する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="mode"></param>
    /// <param name="recipe_no"></param>
    /// <returns></returns>
    public static Coroutine CreationStart(Action<CreationResponsePacket> dst, CreatinRequest.CreationMode mode, int recipe_no, long[] cost_item_uidS, int[] rewrite_items)
    {
        // Mode is chosen by the caller; special costs stay empty and ignore_lock false.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<CreationResponsePacket>((obj) =>
        {
            dst(obj);
        }, new CreatinRequest(mode, recipe_no, cost_item_uidS, new MinimumItemInfo[0], false, rewrite_items));
    }


    /// <summary>
    /// アイテムクリエイションを要求する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="mode"></param>
    /// <param name="recipe_no"></param>
    /// <param name="spc_cost_item">スペシャルレシピ用特殊費用アイテム</param>
    /// <returns></returns>
    public static Coroutine CreationStart(Action<CreationResponsePacket> dst, CreatinRequest.CreationMode mode, int recipe_no, long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, int[] rewrite_items)
    {
        // Adds special cost items for special recipes, with ignore_lock still false.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<CreationResponsePacket>((obj) =>
        {
            dst(obj);
        }, new CreatinRequest(mode, recipe_no, cost_item_uidS, spc_cost_itemS, false, rewrite_items));
    }


    /// <summary>
    /// アイテムクリエイションを要求する
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="mode"></param>
    /// <param name="recipe_no"></param>
    /// <param name="spc_cost_item">スペシャルレシピ用特殊費用アイテム</param>
    /// <returns></returns>
    public static Coroutine CreationStart(Action<CreationResponsePacket> dst, CreatinRequest.CreationMode mode, int recipe_no, long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, bool ignore_lock, int[] rewrite_items)
    {
        // The fullest form: every request field, including ignore_lock, comes from the caller.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<CreationResponsePacket>((obj) =>
        {
            dst(obj);
        }, new CreatinRequest(mode, recipe_no, cost_item_uidS, spc_cost_itemS, ignore_lock, rewrite_items));
    }


    /// <summary>
    /// ギルドを作ります
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="name"></param>
    /// <param name="cost_money"></param>
    /// <returns></returns>
    public static Coroutine MakeGuildStart(Action<ServerApiResult> dst, string name, int cost_money)
    {
        // Sends the guild name and money cost and passes only the result on.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<GuildCreateRespons>((obj) =>
        {
            dst(obj.result);
        }, new GuildCreateRequest(name, cost_money));
    }


    /// <summary>
    /// ギルドを潰します
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    public static Coroutine DeleteGuildStart(Action<ServerApiResult> dst)
    {
        // The request carries no fields, and only the result reaches dst.
        NetManager mane = NetManager.inst;
        return mane.ExchangePacket<GuildDeleteRespons>((obj) =>
        {
            dst(obj.result);
        }, new GuildDeleteRequest());
    }
}
