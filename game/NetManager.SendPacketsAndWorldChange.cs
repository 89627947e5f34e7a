/*
 * Handles several server-pushed system notices, sends the player's combat, movement and skill
 * packets, and runs the coroutines that move the player between worlds and servers. The notice
 * handlers either update the field player for a seat, change a flag on GameSystem.inst, or raise a
 * dialog or effect. ChangeWorld picks a target server group, while the WvW login and return tasks
 * each sign in again and load the character list. Those two tasks share one sequence:
 * authenticate, attach a temporary handler that gathers avatar packets, request the character
 * list, wait for the avatars or a timeout, then call StartLoginInternal. A PlayerPrefs key set in
 * ChangeWorld remembers which server to return to after a special map.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public partial class NetManager : MonoBehaviour
{
    #region システムからのパケット

    /// <summary>
    /// Only shows the server-unaccess dialog with no callback and reads nothing from the packet;
    /// the cast throws InvalidCastException if the packet has another runtime type.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_REFILE_FORCED_MOVE_MAP(PacketType packetType, ResponsePacket packet)
    {
        ReliefForcedMoveMapNoticeResponsePacket temporaryPacket = (ReliefForcedMoveMapNoticeResponsePacket)packet;
        OkWindowExec.Create(null,
            StringTable.GetStringTable(StringTable.TableData.kStringServerUnaccess_Title),
            StringTable.GetStringTable(StringTable.TableData.kStringServerUnaccess_Message)
            );
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_INSPECTION_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        InspectionNotifyResponsePacket inspectionNotifyResponsePacket = (InspectionNotifyResponsePacket)packet;

        // Passes both the previous and the current inspection values, so the queued message can
        // show the change between them.
        TweenMessageManager.Instance.AddInspectionQueue(inspectionNotifyResponsePacket.oldInspection, inspectionNotifyResponsePacket.nowInspection);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_EQUIP_RELOAD(PacketType packetType, ResponsePacket packet)
    {
        var res = (EquipReloadResponse)packet;

        // Works on whichever field player sits in the packet's seat, which may be someone other
        // than the local player.
        var unit = this.fieldPlayerManager.GetFieldPlayerBySeatId(res.seatId);
        // Unity's bool conversion treats a missing or destroyed player as false, so a reload for a
        // seat that has left is dropped.
        if (!unit)
        {
            return;
        }

        var oldAvatarParam = unit.GetAvatar;

        // Body features come from the avatar shown now; the packet replaces only equipment slots.
        int sexNo = oldAvatarParam.sex_no;
        int faceId = oldAvatarParam.face_id_org;
        int hairId = oldAvatarParam.hair_id_org;
        int bodyColorId = oldAvatarParam.body_color_id_org;
        int hairColorId = oldAvatarParam.hair_color_id_org;

        // 装備がアバター用装備だったら適応させる
        System.Func<int, int, int> buildAp = (avatarId, equipId) =>
        {
            // A nonzero avatar item wins over real equipment. For example, avatar 0 with equip
            // 1200 gives 1200, and avatar 5001 with equip 1200 gives 5001.
            return avatarId != 0 ? avatarId : equipId;
        };
        int weapon1Id = buildAp(res.avatarWeapon1ItemNo, res.Weapon1ItemNo);
        int weapon2Id = buildAp(res.avatarWeapon2ItemNo, res.Weapon2ItemNo);
        int capsId = buildAp(res.avatarCapsItemNo, res.CapsItemNo);
        int topsId = buildAp(res.avatarTopsItemNo, res.TopsItemNo);
        int bottomsId = buildAp(res.avatarBottomsItemNo, res.BottomsItemNo);

        // Accessories take only the avatar item numbers with no equipment fallback, so a 0 here
        // passes through unchanged.
        int accessory1Id = res.avatarAccessory1ItemNo;
        int accessory2Id = res.avatarAccessory2ItemNo;
        int accessory3Id = res.avatarAccessory3ItemNo;
        int accessory4Id = res.avatarAccessory4ItemNo;

        var avatarParam = new AvatarDisplay(
            sexNo, faceId, hairId, capsId, topsId, bottomsId, bodyColorId, hairColorId, weapon1Id, weapon2Id,
            accessory1Id, accessory2Id, accessory3Id, accessory4Id);
        // The weapon category is looked up from the real weapon item, not the avatar weapon, so an
        // avatar-only weapon look does not change the category.
        var weaponElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(res.Weapon1ItemNo);
        // When the item number is not in item data, the first entry of the weapon category table
        // is used instead.
        var weaponCategory = weaponElement?.itemsubKind ?? GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.elements[0].weaponCategoryNo;
        // Queues the rebuild on the unit instead of applying it at once, at the graphics quality
        // chosen in the current options.
        unit.OverWriteReserveAvatarTask(avatarParam, weaponCategory, unit.GetGraphicsQualityByOptionSetting(SceneManager.inst.GQAccess_Current));
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FULL_ICON_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        GameSystem.inst.isBagFull = true;
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FREE_ICON_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        GameSystem.inst.isBagFull = false;
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        var res = (DungeonEnemyRest)packet;
        // A count notice that arrives when no dungeon controller exists is ignored.
        if(!GameSystem.inst.dungeonController)
        {
            return;
        }
        GameSystem.inst.dungeonController.ReceiveEnemyCountNotify(res.remainingCount, res.maxCount);
    }
    #region GuildBattle

    private void ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_START(PacketType packetType, ResponsePacket packet)
    {
        // Without an active guild battle controller the start notice has no visible effect.
        if (GameSystem.inst.asfGuildBattleEventController != null)
        {
            GameSystem.inst.asfGuildBattleEventController.CreateStartEffect();
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_FINISH(PacketType packetType, ResponsePacket packet)
    {
        // Same guard as the start notice; a finish notice with no controller is dropped.
        if (GameSystem.inst.asfGuildBattleEventController != null)
        {
            GameSystem.inst.asfGuildBattleEventController.CreateFinishEffect();
        }
    }

    #endregion

    #region 自動狩り

    private void ExcuteSystemPacketEvent_PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE(PacketType packetType, ResponsePacket packet)
    {
        var req = (AutoHuntStatusNotice)packet;

        // The seat number arrives in a raw field and is cast to SeatNo before the lookup.
        var unit = this.fieldPlayerManager.GetFieldPlayerBySeatId((SeatNo)req.target_seat_no);
        if (!unit)
        {
            return;
        }
        // Any nonzero status shows the auto icon, and 0 hides it.
        unit.ShowAutoIcon(req.autohunt_status != 0);
    }

    #endregion
    #endregion

    #region PC側から送るパケット

    public void SendAttack(int skill_no, int hitAreaNo, SeatNo seatId, float length, Vector3 hit_pos, Vector3 col_angle, int partNumber)
    {
        // Attack reports go out only while logged in and while game play is not flagged invalid.
        if (!isLogin)
        {
            return;
        }

        if (SceneManager.invalidGamePlay)
        {
            return;
        }

        SendPacket(new HitAttackRequestPacket(skill_no, hitAreaNo, seatId, length, hit_pos, col_angle, partNumber), true);
    }

    public void SendDefense(int skill_no, int hitAreaNo, SeatNo seatId, float length, Vector3 hit_pos, Vector3 col_angle)
    {
        if (!isLogin)
        {
            return;
        }

        if (SceneManager.invalidGamePlay)
        {
            return;
        }

        // Defense reports are also dropped while isDamageAnnul is set, unlike attack reports.
        if (isDamageAnnul)
        {
            return;
        }

        SendPacket(new HitDefenseRequestPacket(skill_no, hitAreaNo, seatId, length, hit_pos, col_angle), true);
    }

    /// <summary>
    /// 召喚獣がダメージを与えたときに送信するパケット
    /// </summary>
    /// <param name="skill_no"></param>
    /// <param name="hitAreaNo"></param>
    /// <param name="attackerSeatNumber">召喚獣のシートナンバー。</param>
    /// <param name="defenderSeatNumber">モブのシートナンバー。</param>
    /// <param name="length"></param>
    /// <param name="hit_pos"></param>
    /// <param name="col_angle"></param>
    /// <param name="partNumber"></param>
    public void SendSummonMobAttack(
    int skill_no
    ,int hitAreaNo
    ,SeatNo attackerSeatNumber
    ,SeatNo defenderSeatNumber
        ,float length
        ,Vector3 hit_pos
        ,Vector3 col_angle
        ,int partNumber
)
    {
        // Summon attacks check login only; they are sent even when game play is flagged invalid.
        if (!isLogin)
        {
            return;
        }

        SendPacket(new SummonAttackRequestPacket(skill_no, hitAreaNo, attackerSeatNumber, defenderSeatNumber, length, hit_pos, col_angle, partNumber), true);
    }

    /// <summary>
    /// 召喚獣がダメージを受けたときに送信するパケット
    /// </summary>
    /// <param name="hitAraeNo"></param>
    /// <param name="attackerSeatNumber">攻撃をしてきたモブのシートナンバー。</param>
    /// <param name="defenderSeatNumber">召喚獣のシートナンバー。</param>
    /// <param name="length"></param>
    /// <param name="hit_pos"></param>
    /// <param name="col_angle"></param>
    public void SendSummonMobDefense(
        int skill_no
        ,int hitAraeNo
        , SeatNo attackerSeatNumber
        ,SeatNo defenderSeatNumber
        ,float length
        ,Vector3 hit_pos
        ,Vector3 col_angle
)
    {
        // Summon damage is also dropped while isDamageAnnul is set, like player defense reports.
        if (!isLogin)
        {
            return;
        }

        if (isDamageAnnul)
        {
            return;
        }

        SendPacket(new SummonHitRequestPacket(skill_no, hitAraeNo, attackerSeatNumber, defenderSeatNumber, length, hit_pos, col_angle), true);
    }


    /// <summary>
    /// Sends the vector components as six separate floats, with no login check.
    /// </summary>
    public void SendMove(Vector3 pos, Vector3 rot)
    {
        SendPacket(new MoveDetailRequestPacket(pos.x, pos.y, pos.z, rot.x, rot.y, rot.z), true);
    }

    public void SendJump(float inputH, float inputV, float x, float y, float z)
    {
        SendPacket(new JumpRequestPacket(inputH, inputV, x, y, z), true);
    }

    public void SendRolling(float rotationX, float rotationY, float rotationZ, float x, float y, float z)
    {
        SendPacket(new RollingRequestPacket(rotationX, rotationY, rotationZ, x, y, z), true);
    }

    public void SendAdjustMove(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected)
    {
        SendPacket(new AdjustMoveRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
    }

    public void SendCastSpell(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected)
    {
        // The plain cast packet goes out only when a PlayerController exists and is not boarding;
        // otherwise the in-weapon variant is sent, including when there is no PlayerController.
        if (PlayerController.inst && !PlayerController.inst.IsBoarding)
        {
            SendPacket(new CastSpellRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
        }
        else
        {
            SendPacket(new CastSpellInWeaponRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
        }
    }

    public void SendInvokeSkill(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected, UnityEngine.Vector3 skillDirection)
    {
        // skillDirection is sent only in the boarding or no-controller branch; the plain packet
        // carries no direction.
        if (PlayerController.inst && !PlayerController.inst.IsBoarding)
        {
            SendPacket(new InvokeSkillRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
        }
        else
        {
            SendPacket(new InvokeSkillWithDirectionRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected, skillDirection.x, skillDirection.y, skillDirection.z), true);
        }
    }
    #region 自動狩り

    public void SendAutoState(byte state)
    {
        // The state byte goes to the server as given, with no range check.
        SendPacket(new AutoHuntChangeStatusRequest(state), true);
    }
    #endregion

    #endregion

    /// <summary>
    /// True only when the world select flag is set, the next map is in field data, and the current
    /// server's world is not a WvW world; for example an unknown map number always gives false.
    /// </summary>
    private bool IsWorldChange(int nextMapNo)
    {
        FieldElement nextFieldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(nextMapNo);

        // ワールド選択ボタンの変更の場合
        if (ChannelSelectWindow.isWorldSelect == true)
        {
            if (nextFieldEle != null)
            {
                if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) == false)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private IEnumerator ChangeWorld(Action<bool> callBack, int mapNo)
    {
        bool isChangeOrgServer = false;
        int nextFieldNo = mapNo;
        // Reads the field from the NetManager.inst singleton, not from this instance.
        int nowFieldNo = NetManager.inst.channelFieldNo;
        if (IsWorldChange(mapNo))
        {
            // Entering an international special map sends the player to the international server
            // group.
            if (GlobalResources.GLOBAL_RESOURCES.fieldData.IsInternationalSpecialMap(nextFieldNo))
            {
                var nowFileElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(nowFieldNo);
                // 特殊マップ（プライベートルーム）の場合はネットサーバ情報をメモリに格納しておく
                if (nowFileElement != null && nowFieldNo < instanceDungeonNo && GlobalResources.GLOBAL_RESOURCES.fieldData.IsInternationalSpecialMap(nowFieldNo) == false)
                    PlayerPrefs.SetInt("ChannelSelectUI_OriginReturnServerNo", ServerInfo.currentServerInfo.serverGroupNo);

                yield return ChannelSelectWindow.OverWriteCurrentServerInfo(ChannelSelectWindow.interNationalServerNo);
            }
            else
            {
                // Defaults to the international group; a saved last-login server replaces it only
                // when it is the international group or originServerGroupNo, and 0 means none was
                // saved.
                int loginServerGroupNo = ChannelSelectWindow.interNationalServerNo;
                int srvNo = CommonApi.LoadLastLoginServer(mainPlayer.playerNo, loginServerGroupNo);
                if (srvNo != 0)
                {
                    // 国際鯖かその大陸のサーバ以外は受け付けない
                    if (srvNo == ChannelSelectWindow.interNationalServerNo || srvNo == originServerGroupNo)
                        loginServerGroupNo = srvNo;
                }

                // 特殊マップ（プライベートルーム）の場合はあるサーバへ戻す
                if (GlobalResources.GLOBAL_RESOURCES.fieldData.IsInternationalSpecialMap(nowFieldNo) && !AvabelSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer)
                {
                    int oldSrvNo = PlayerPrefs.GetInt("ChannelSelectUI_OriginReturnServerNo", -1);
                    // -1 is the default when nothing was saved, and then the choice made above
                    // stands.
                    if (oldSrvNo != -1)
                    {
                        loginServerGroupNo = oldSrvNo;
                        // サーバ情報保存
                        CommonApi.SaveLastLoginServer(mainPlayer.playerNo, loginServerGroupNo);
                    }

                    // 国際鯖ではないならば鯖を差し替えする
                    if (loginServerGroupNo != ChannelSelectWindow.interNationalServerNo)
                        isChangeOrgServer = true;
                }

                // 国際鯖固定ならば、国際鯖へ切り替える
                if (AvabelSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer)
                {
                    loginServerGroupNo = ChannelSelectWindow.interNationalServerNo;
                }
                yield return ChannelSelectWindow.OverWriteCurrentServerInfo(loginServerGroupNo);
            }
        }

        // Runs on every path; it receives false when no world change happens.
        callBack(isChangeOrgServer);
    }

    private IEnumerator SettingWvW()
    {
        // Outside a WvW world only the two WvW icons are removed and no force objects are made.
        if (!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.WvWReturn);
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.WvWCircumstances);
            yield break;
        }
        // ASF mode removes every menu icon, including the WvW ones added in the other branch.
        if (PlannerSetting.instance.isWvWASFMode)
        {
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.All);
        }
        else
        {
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Achieve);
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Mail);
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Apply);
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Quest);
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.HomeReturn);

            int lobbyFieldNo = GlobalResources.GLOBAL_RESOURCES.wvwFieldData.GetLobbyRoomFieldNo((int)mainPlayer.teamType);
            // The return icon is shown everywhere but the lobby field of the player's team.
            if (channelFieldNo != lobbyFieldNo)
                MenuIconExec.AddIcon(MenuIconDatas.IconKind.WvWReturn);
            else
                MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.WvWReturn);

            MenuIconExec.AddIcon(MenuIconDatas.IconKind.WvWCircumstances);
        }

        if (FriendManager.m_inst)
            FriendManager.m_inst.ApplyListReset();

        // このワールドのフィールドが何大陸のフィールドか調べる
        int wvw_force_type = 0;
        yield return CommonApi.WvWGetAreaInfo((wvw_area_infos) =>
        {
            Array.ForEach(wvw_area_infos, item =>
            {
                if (item.field_no == channelFieldNo)
                    wvw_force_type = item.force_no;
            });
        });

        //陣地設置物のマネージャー更新
        InstallationWeapon.InstallationWeaponExec.InitBoarding();
        yield return SceneManager.wvwForceObjectManager.CreateForceObjectTask(channelFieldNo, wvw_force_type);
    }

    /// <summary>
    /// A playerNo of 0 means the task logs in the last character used on the account.
    /// </summary>
    public Coroutine LoginWvsWStart(int playerNo)
    {
        return StartCoroutine(LoginWvsWTask(
            playerNo: playerNo,
            isLogin: true,
            requestChannel: 0,
            mapNo: 0,
            isAvaUpdate: false,
            isCheckAppVersion: true
            ));
    }

    private IEnumerator LoginWvsWTask(
        int playerNo,
        bool isLogin,
        int requestChannel, int mapNo,
        bool isAvaUpdate,
        bool isCheckAppVersion)
    {
        CommonUtilBase.CreateConnectDialog();

        // The server info must be switched to the WvW server first, because the host list below is
        // read from currentServerInfo.
        yield return ChannelSelectWindow.OverWriteCurrentServerInfo(GameConstants.WvWServerNo);

        TcpSocketWrapper socket = null;
        HostAndPort[] candidacyHosts = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);

        // The auth callback only stores the socket; the code after this reads from it.
        yield return CommonUtilBase.StartCoroutine(
            CommonApi.AuthLoginTask(
                (AuthResponse result, TcpSocketWrapper newSocket) =>
                {
                    socket = newSocket;
                },
                AccountInfo.inst,
                candidacyHosts,
                authTimeOutWaitTime,
                (GameSystem)FindObjectOfType(typeof(GameSystem))));


        // The handler is attached before the list request so avatar packets that come with or
        // right after the list are caught.
        List<ChrAvatar2ResponsePacket> chrAvatar2PacketList = new List<ChrAvatar2ResponsePacket>();
        PacketRecieveHandler chrAvatar2Handler = (PacketType paketType, ResponsePacket packet) =>
        {
            if (paketType == PacketType.PACKET_TYPE_CHR_AVATAR2)
                chrAvatar2PacketList.Add((ChrAvatar2ResponsePacket)packet);
        };

        socket.packetRecieveEvent += chrAvatar2Handler;

        ChrListResponsePacket charaListResponse = null;
        yield return socket.exchangePaketStart((ChrListResponsePacket res, Exception exception) =>
        {
            charaListResponse = res;
            CharacterSelectWindow.m_ChrListResPacket = res;
        }, new ChrListRequestPacket());

        if (charaListResponse != null)
        {
            int charaCount = charaListResponse.inChrNum;
            float waitTime = Time.time + charaAvatarResponseWaitTime;
            // Waits until one avatar packet per listed character has come, or
            // charaAvatarResponseWaitTime seconds have passed. For example, 3 characters and 2
            // packets at the deadline end the wait and lead to the error path.
            yield return new WaitWhile(() => chrAvatar2PacketList.Count < charaCount && Time.time < waitTime);
        }
        // Detached before EndAuth so later packets on this socket do not add to the list.
        socket.packetRecieveEvent -= chrAvatar2Handler;

        EndAuth();

        CommonUtilBase.DeleteConnectDialog();

        // A missing list or too few avatar packets shows an error, waits until the window is
        // destroyed, then logs out.
        if (charaListResponse == null || chrAvatar2PacketList.Count < charaListResponse.inChrNum)
        {
            OkWindowExec okWindow = OkWindowExec.Create((result) => { }, StringTable.GetStringTable(StringTable.TableData.kStringCommon_Error), StringTable.GetStringTable(StringTable.TableData.kStringOpenLoginWindow_Error));
            yield return new WaitWhile(() => okWindow);
            yield return LogoutStart();
            yield break;
        }

        // 0 is replaced with the last-login character number from the list.
        if (playerNo == 0)
        {
            playerNo = charaListResponse.inLastLoginCharacterNo;
        }

        var loginCharaInfo = Array.Find(charaListResponse.inCharaInfo, (item) => item.inCharaNo == playerNo);
        int findNo = playerNo;
        if (findNo == 0)
        {
            findNo = charaListResponse.inLastLoginCharacterNo;
        }
        // The avatar lookup may find nothing; then the player info uses the character list data
        // alone.
        var chrAvaRes = chrAvatar2PacketList.Find(item => item.inCharactorNumber == playerNo);

        PlayerInfo playerInfo = new PlayerInfo();
        playerInfo.SetInfo(loginCharaInfo);
        if (chrAvaRes != null)
        {
            playerInfo.SetInfo(chrAvaRes);
        }

        // The map comes from the chosen character's player info.
        yield return StartLoginInternal(playerInfo, isLogin, requestChannel, playerInfo.mapNo, isAvaUpdate, isCheckAppVersion, 0);
    }

    public Coroutine ChangeWvsWToOriginalServerStart()
    {
        return StartCoroutine(ChangeWvsWToOriginalServerTask());
    }

    private IEnumerator ChangeWvsWToOriginalServerTask()
    {
        // Leaving the mob field is announced only while a socket exists, and before EndAuth ends
        // the session.
        if (socketWapper != null)
        {
            MobfieldOutRequest mobFieldOutRequest = new MobfieldOutRequest();
            SendPacket(mobFieldOutRequest, true);
        }

        EndAuth();

        CommonUtilBase.CreateConnectDialog();

        // Returns to the international group only when world select is active and the platform
        // forces it; otherwise to originServerGroupNo.
        if (ChannelSelectWindow.isWorldSelect && AvabelSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer)
        {
            yield return ChannelSelectWindow.OverWriteCurrentServerInfo(ChannelSelectWindow.interNationalServerNo);
        }
        else
        {
            yield return ChannelSelectWindow.OverWriteCurrentServerInfo(originServerGroupNo);
        }

        TcpSocketWrapper socket = null;
        // Read after the server info switch above, so the hosts belong to the target group.
        HostAndPort[] candidacyHosts = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);

        yield return CommonUtilBase.StartCoroutine(
            CommonApi.AuthLoginTask(
                (AuthResponse result, TcpSocketWrapper s) =>
                {
                    socket = s;
                },
                AccountInfo.inst,
                candidacyHosts,
                authTimeOutWaitTime,
                (GameSystem)FindObjectOfType(typeof(GameSystem))));


        List<ChrAvatar2ResponsePacket> chrAvatar2PacketList = new List<ChrAvatar2ResponsePacket>();
        PacketRecieveHandler chrAvatar2Handler = (PacketType paketType, ResponsePacket packet) =>
        {
            if (paketType == PacketType.PACKET_TYPE_CHR_AVATAR2)
                chrAvatar2PacketList.Add((ChrAvatar2ResponsePacket)packet);
        };

        // Same gathering as the WvW login: attach, request the list, wait, detach.
        socket.packetRecieveEvent += chrAvatar2Handler;

        ChrListResponsePacket charaListResponse = null;
        yield return socket.exchangePaketStart((ChrListResponsePacket res, Exception exception) =>
        {
            charaListResponse = res;
            CharacterSelectWindow.m_ChrListResPacket = res;
        }, new ChrListRequestPacket());

        if (charaListResponse != null)
        {
            byte charaCount = charaListResponse.inChrNum;
            float waitTime = Time.time + charaAvatarResponseWaitTime;
            yield return new WaitWhile(() => chrAvatar2PacketList.Count < charaCount && Time.time < waitTime);
        }
        socket.packetRecieveEvent -= chrAvatar2Handler;

        EndAuth();

        CommonUtilBase.DeleteConnectDialog();

        // Same failure handling as the WvW login: error dialog, then logout.
        if (charaListResponse == null || chrAvatar2PacketList.Count < charaListResponse.inChrNum)
        {
            OkWindowExec okWindow = OkWindowExec.Create((result) => { }, StringTable.GetStringTable(StringTable.TableData.kStringCommon_Error), StringTable.GetStringTable(StringTable.TableData.kStringOpenLoginWindow_Error));
            yield return new WaitWhile(() => okWindow);
            yield return LogoutStart();
            yield break;
        }

        int playerNo = mainPlayer.playerNo;
        if (playerNo == 0)
        {
            playerNo = charaListResponse.inLastLoginCharacterNo;
        }

        // Finds the home character whose WvW clone number matches the current player number.
        var loginCharaInfo = Array.Find(charaListResponse.inCharaInfo, (item) => item.wvw_clone_player_no == playerNo);

        // A zero character number here means no clone matched, so the last-login character is used
        // instead.
        if (loginCharaInfo.inCharaNo == 0)
        {
            loginCharaInfo = Array.Find(charaListResponse.inCharaInfo, (item) => item.inCharaNo == charaListResponse.inLastLoginCharacterNo);
        }
        // Matched by the chosen home character's number, not by the current player number.
        ChrAvatar2ResponsePacket chrAvaRes = chrAvatar2PacketList.Find(item => item.inCharactorNumber == loginCharaInfo.inCharaNo);

        PlayerInfo playerInfo = new PlayerInfo();
        playerInfo.SetInfo(loginCharaInfo);
        if (chrAvaRes != null)
        {
            playerInfo.SetInfo(chrAvaRes);
        }

        // Logs in on the character's own map with fixed options.
        yield return StartLoginInternal(playerInfo, true, 0, playerInfo.mapNo, false, true, 0);
    }

    /// <summary>
    /// Static, so all NetManager instances share this list.
    /// </summary>
    private static List<int> deletePortalId = new List<int>();

    /// <summary>
    /// Holds one pending character info request for a seat, with its deadline, position, player
    /// type, range and rotation options.
    /// </summary>
    [Serializable]
    private struct CharaInfoRequest
    {
        [SerializeField]
        public SeatNo seatId;
        [SerializeField]
        public float waitEndTime;
        [SerializeField]
        public Vector3 position;
        [SerializeField]
        public CharaInfoPlayerType playerType;
        [SerializeField]
        public bool ignore_range;
        [SerializeField]
        public Vector3? chrInfoReqRot;
        [SerializeField]
        public bool forcePrefer;

        public CharaInfoRequest(SeatNo seatId, float waitEndTime, Vector3 position, CharaInfoPlayerType playerType, bool ignoreRange, Vector3? rotation, bool forcePrefer)
        {
            this.seatId = seatId;
            this.waitEndTime = waitEndTime;
            this.position = position;
            this.playerType = playerType;
            ignore_range = ignoreRange;
            chrInfoReqRot = rotation;
            this.forcePrefer = forcePrefer;
        }

        /// <summary>
        /// True only once Time.time has passed waitEndTime. For example, with waitEndTime 10.0 it
        /// is false at 10.0 and true at 10.1.
        /// </summary>
        public bool isFinishWaitTime
        {
            get
            {
                return waitEndTime < Time.time;
            }
        }
    }

    /// <summary>
    /// A retry wait for a seat's character info; it becomes finished the same way as
    /// CharaInfoRequest.
    /// </summary>
    [Serializable]
    private struct ChrInfoRetryWait
    {
        public SeatNo seatId;
        public float waitEndTime;
        public bool forcePrefer;

        public ChrInfoRetryWait(SeatNo seatId, float waitEndTime, bool forcePrefer)
        {
            this.seatId = seatId;
            this.waitEndTime = waitEndTime;
            this.forcePrefer = forcePrefer;
        }

        public bool isFinishWaitTime
        {
            get
            {
                return waitEndTime < Time.time;
            }
        }
    }

    /// <summary>
    /// Pairs a received packet with its type so both can be stored together.
    /// </summary>
    private struct ReceivePacketInfo
    {
        public PacketType type;
        public ResponsePacket packet;

        public ReceivePacketInfo(PacketType type, ResponsePacket packet)
        {
            this.type = type;
            this.packet = packet;
        }
    }

    /// <summary>
    /// Pairs a system packet handler with a blocked flag.
    /// </summary>
    private struct SystemPacketMeta
    {
        public bool isBlocked;
        public Action<PacketType, ResponsePacket> action;

        public SystemPacketMeta(bool isBlocked, Action<PacketType, ResponsePacket> action)
        {
            this.isBlocked = isBlocked;
            this.action = action;
        }
    }
}
