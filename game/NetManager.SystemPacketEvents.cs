/*
 * Turns server response packets into client-side effects: moving and animating field players,
 * replaying skills and traps, updating the local player's level, stats, avatar and pet, and
 * showing drop, crafting, friend and achievement notices. Every handler has the same (PacketType,
 * ResponsePacket) shape and casts the packet to the one concrete type it expects, so a packet of
 * any other type throws InvalidCastException. The adjust-move, cast, invoke, jump and roll
 * handlers share one pattern: return before login, look up the acting seat's
 * FieldPlayerController, skip OPCs that are not rendering, apply the action, then reset the
 * controller's alive time. NetManager state read or written here includes isLogined,
 * isLoginProgress, m_seatNo, the playerCtrl field, fieldChangePacket and pvpNotifyResponsePacket.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class NetManager : MonoBehaviour
{
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS(PacketType packetType, ResponsePacket packet)
    {
        // Movement arriving before login completes is dropped, not queued; the same guard opens
        // the movement, action, emotion and head-icon handlers.
        if (isLogined == false)
        {
            return;
        }

        var movePacket = (MovePosResponsePacket)packet;

        // Only seat and position are given here; the other MOVE handlers use MoveCharacter's
        // optional rotation and flag arguments.
        MoveCharacter(movePacket.inSeatNumber, movePacket.pos);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_LIGHT(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        var movePacket = (MoveLightResponsePacket)packet;

        // Rotation is rebuilt from the packet's X and Y angles with Z fixed at 0, while
        // force_prefer and ignore_range pass through unchanged.
        MoveCharacter(movePacket.inSeatNumber, movePacket.inPos, new Vector3(movePacket.inRotX, movePacket.inRotY, 0.0f),
            movePacket.force_prefer, movePacket.ignore_range);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DETAIL(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        MoveDetailResponsePacket movePacket = (MoveDetailResponsePacket)packet;

        // The packet's full inRot vector is used as is, with no flags.
        MoveCharacter(movePacket.inSeatNumber, movePacket.inPos, movePacket.inRot);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS_SHORT(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        MovePosShortResponsePacket movePacket = (MovePosShortResponsePacket)packet;

        // Null rotation means only the position changes, while the two flags are still passed.
        MoveCharacter(movePacket.inSeatNumber, movePacket.pos, null, movePacket.force_prefer, movePacket.ignore_range);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DIR_Y(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        MoveDirResponsePacket dirPacket = (MoveDirResponsePacket)packet;

        // Named arguments leave position at MoveCharacter's default, so only the heading changes;
        // the two-argument Vector3 constructor gives a Z of 0.
        MoveCharacter(dirPacket.inSeatNumber, rot: new Vector3(0.0f, dirPacket.inRotY), force_prefer: dirPacket.force_prefer, 
            ignore_range: dirPacket.ignore_range);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_WARP(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        ForceWarpResponsePacket forcePacket = (ForceWarpResponsePacket)packet;

        // Server-forced relocation goes through MoveCharacterImmediate instead of MoveCharacter.
        MoveCharacterImmediate(forcePacket.inSeatNumber, forcePacket.inPos);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_ADJUSTMOVE(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        AdjustMoveResponsePacket adjustPacket = (AdjustMoveResponsePacket)packet;
        // Position arrives as three separate floats; the rebuilt vector is used both for the
        // controller lookup and for SetAdjustMove.
        Vector3 pos = new Vector3(adjustPacket.inX, adjustPacket.inY, adjustPacket.inZ);

        // This local playerCtrl hides the class field of the same name, so in these action
        // handlers it is the packet's seat, not the local player that the EXP and CHRSTAT handlers
        // update.
        FieldPlayerController playerCtrl = GetFieldPlayerCtrlWithRequest(adjustPacket.inSeatNumber, pos);
        if (!playerCtrl)
        {
            return;
        }

        // An OPC that is not rendering ignores the action entirely, and ResetAliveTime is skipped
        // for it too.
        if (playerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OPC && !playerCtrl.isRendering)
        {
            return;
        }

        playerCtrl.SetAdjustMove(pos, new Vector3(adjustPacket.inTargetX, adjustPacket.inTargetY, adjustPacket.inTargetZ), adjustPacket.inSkillID, adjustPacket.targetPostSelected);
        // Placed after the action so only applied actions reset the alive time.
        playerCtrl.ResetAliveTime();
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        CastSpellResponsePacket castPacket = (CastSpellResponsePacket)packet;
        Vector3 pos = new Vector3(castPacket.inX, castPacket.inY, castPacket.inZ);

        FieldPlayerController playerCtrl = GetFieldPlayerCtrlWithRequest(castPacket.inSeatNumber, pos);
        if (!playerCtrl)
        {
            return;
        }

        if (playerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OPC && !playerCtrl.isRendering)
        {
            return;
        }

        // The target point is rebuilt from three floats; skill id and targetPostSelected are
        // passed as received.
        playerCtrl.SetCastSpell(pos, new Vector3(castPacket.inTargetX, castPacket.inTargetY, castPacket.inTargetZ), 
            castPacket.inSkillID, castPacket.targetPostSelected);
        playerCtrl.ResetAliveTime();
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        InvokeSkillResponsePacket invokePacket = (InvokeSkillResponsePacket)packet;
        Vector3 pos = invokePacket.inPos;

        FieldPlayerController playerCtrl = GetFieldPlayerCtrlWithRequest(invokePacket.inSeatNumber, pos);
        if (!playerCtrl)
        {
            return;
        }

        // The local player's own invoke is not replayed as an animation: the skill found by id is
        // handed to addInteruptSkill, and neither the rendering check nor ResetAliveTime applies.
        if (playerCtrl == PlayerController.inst)
        {
            SkillElement invokeSkill = GlobalResources.GLOBAL_RESOURCES.skillData.find(invokePacket.inSkillID);
            PlayerController.inst.addInteruptSkill(invokeSkill);
        }
        else
        {
            if (playerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OPC && !playerCtrl.isRendering)
            {
                return;
            }

            // A plain invoke has no direction, so targetPostSelected is passed as false and
            // direction as Vector3.zero.
            playerCtrl.SetInvokeSkill(pos, new Vector3(invokePacket.inTarget.x, invokePacket.inTarget.y, invokePacket.inTarget.z), invokePacket.inSkillID, invokePacket.adjust, false, Vector3.zero);
            playerCtrl.ResetAliveTime();
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL_WITH_DIRECTION(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        InvokeSkillWithDirectionResponsePacket invokePacket = (InvokeSkillWithDirectionResponsePacket)packet;
        Vector3 pos = invokePacket.inPos;

        FieldPlayerController playerCtrl = GetFieldPlayerCtrlWithRequest(invokePacket.inSeatNumber, pos);
        if (!playerCtrl)
        {
            return;
        }

        if (playerCtrl == PlayerController.inst)
        {
            SkillElement invokeSkill = GlobalResources.GLOBAL_RESOURCES.skillData.find(invokePacket.inSkillID);
            PlayerController.inst.addInteruptSkill(invokeSkill);
        }
        else
        {
            if (playerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OPC && !playerCtrl.isRendering)
            {
                return;
            }

            // Unlike plain INVOKESKILL, the packet's own targetPostSelected and direction are
            // passed.
            playerCtrl.SetInvokeSkill(pos, new Vector3(invokePacket.inTarget.x, invokePacket.inTarget.y, invokePacket.inTarget.z), invokePacket.inSkillID, invokePacket.adjust, invokePacket.targetPostSelected, invokePacket.direction);
            playerCtrl.ResetAliveTime();
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_TRAP_KBN(PacketType packetType, ResponsePacket packet)
    {
        // Runs without a login guard; each listed trap becomes attack collisions in the shared
        // attackCollisionManager.
        TrapInfoResponsePacket trapInfoResponsePacket = (TrapInfoResponsePacket)packet;

        foreach (var trapInfo in trapInfoResponsePacket.trapInfoS)
        {

            SkillElement trapSkill = GlobalResources.GLOBAL_RESOURCES.skillData.find(trapInfo.skill_id);

            // A trap whose skill id is not in skillData is skipped on its own, so the rest of the
            // list still spawns.
            if (trapSkill == null)
            {
                continue;
            }

            // Collisions are keyed by the trap's uid, owner team and owner seat, timed from
            // invokeStartTime and placed at the trap's position.
            CommonApi.GenerateSkillAttackCollisions(GameSystem.inst.attackCollisionManager, trapInfo.trap_uid,
                trapInfo.owner_teamType, trapInfo.owner_seatId, null, trapSkill, trapInfo.invokeStartTime, null,
                trapInfo.ownerTargetPostSelected, trapInfo.position, 1.0f);
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_JUMP(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        JumpResponsePacket jumpPacket = (JumpResponsePacket)packet;
        Vector3 pos = new Vector3(jumpPacket.inX, jumpPacket.inY, jumpPacket.inZ);

        FieldPlayerController playerCtrl = GetFieldPlayerCtrlWithRequest(jumpPacket.inSeatNumber, pos);
        if (!playerCtrl)
        {
            return;
        }

        if (playerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OPC && !playerCtrl.isRendering)
        {
            return;
        }

        // The jump is replayed from the reported start position using the sender's horizontal and
        // vertical input values.
        playerCtrl.SetJumpFrom(pos, jumpPacket.inInputH, jumpPacket.inInputV);
        playerCtrl.ResetAliveTime();
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_ROLLING(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        RollingResponsePacket rollingPacket = (RollingResponsePacket)packet;
        Vector3 pos = new Vector3(rollingPacket.inX, rollingPacket.inY, rollingPacket.inZ);
        // Rolling takes a full three-axis rotation, unlike MOVE_LIGHT which zeroes Z.
        Vector3 rotation = new Vector3(rollingPacket.inRotationX, rollingPacket.inRotationY, rollingPacket.inRotationZ);

        FieldPlayerController playerCtrl = GetFieldPlayerCtrlWithRequest(rollingPacket.inSeatNumber, pos);
        if (!playerCtrl)
        {
            return;
        }

        if (playerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OPC && !playerCtrl.isRendering)
        {
            return;
        }

        playerCtrl.SetRollingFrom(pos, rotation);
        playerCtrl.ResetAliveTime();
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRAVATAR(PacketType packetType, ResponsePacket packet)
    {
        ChrAvatarResponsePacket chrAvatarResponsePacket = (ChrAvatarResponsePacket)packet;

        // Both seat numbers are cast to int before comparing, so they compare by value whatever
        // their declared types.
        if ((int)m_seatNo == (int)chrAvatarResponsePacket.inSeatNumber)
        {
            // I don't need AvatarInfo when I log into tower-floor.
            return;
        }

        int sex_no = chrAvatarResponsePacket.inSex_no;
        int face_no = chrAvatarResponsePacket.inFace_no;
        int hair_no = chrAvatarResponsePacket.inHair_no;
        int color_no = chrAvatarResponsePacket.inBody_color_no;
        int hair_color_no = chrAvatarResponsePacket.inHair_color_no;

        // For each equipment slot a nonzero avatar override wins, otherwise the equipped item is
        // shown: avatarHead_no 0 with inHead_no 15 gives head 15, while avatarHead_no 7 gives 7
        // whatever is equipped.
        int weapon_no = chrAvatarResponsePacket.avatarRightweapon_no == 0 ?
            chrAvatarResponsePacket.inRightweapon_no : chrAvatarResponsePacket.avatarRightweapon_no;
        int subWeaponNo = chrAvatarResponsePacket.avatarLeftweapon_no == 0 ?
            chrAvatarResponsePacket.inLeftweapon_no : chrAvatarResponsePacket.avatarLeftweapon_no;

        int head_no = chrAvatarResponsePacket.avatarHead_no == 0 ?
            chrAvatarResponsePacket.inHead_no : chrAvatarResponsePacket.avatarHead_no;
        int uppers_no = chrAvatarResponsePacket.avatarTops_no == 0 ?
            chrAvatarResponsePacket.inTops_no : chrAvatarResponsePacket.avatarTops_no;
        int lower_no = chrAvatarResponsePacket.avatarBottoms_no == 0 ?
            chrAvatarResponsePacket.inBottoms_no : chrAvatarResponsePacket.avatarBottoms_no;
        // Accessories have no equipped fallback and come only from the avatar fields.
        int accessory_A = chrAvatarResponsePacket.avatarAccessoryA_no;
        int accessory_B = chrAvatarResponsePacket.avatarAccessoryB_no;
        int accessory_C = chrAvatarResponsePacket.avatarAccessoryC_no;
        int accessory_D = chrAvatarResponsePacket.avatarAccessoryD_no;

        var avatarDisplay = new AvatarDisplay(sex_no,
                                              face_no,
                                              hair_no,
                                              head_no,
                                              uppers_no,
                                              lower_no,
                                              color_no,
                                              hair_color_no,
                                              weapon_no,
                                              subWeaponNo,
                                              accessory_A,
                                              accessory_B,
                                              accessory_C,
                                              accessory_D);

        var opcCtrl = fieldPlayerManager.GetFieldPlayerBySeatId(chrAvatarResponsePacket.inSeatNumber);
        // With no controller for the seat yet, the display is parked in opcManager's temporary
        // store keyed by seat and nothing else happens here.
        if (opcCtrl == null)
        {
            opcManager.AddAvatarInfoTemp(chrAvatarResponsePacket.inSeatNumber, avatarDisplay);
            return;
        }

        // The weapon category uses the equipped inRightweapon_no, not the override used for the
        // model; if that item is unknown, the first weaponCategoryData entry is used.
        var itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(chrAvatarResponsePacket.inRightweapon_no);
        var ncategoryType = itemElement != null ?
            itemElement.itemsubKind : GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.elements[0].weaponCategoryNo;

        // The avatar is reserved as a task rather than applied at once, at the quality chosen from
        // the current graphics option.
        opcCtrl.ReserveSetAvatarTask(avatarDisplay, 
                                     ncategoryType, 
                                     opcCtrl.GetGraphicsQualityByOptionSetting(SceneManager.inst.GQAccess_Current));
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_EXP(PacketType packetType, ResponsePacket packet)
    {
        ExpResponsePacket expPacket = (ExpResponsePacket)packet;

        // Mob-sourced experience is displayed over the mob if it still has a controller; otherwise
        // the packet updates the local player's level.
        if (expPacket.inIsMobSeatNumber)
        {
            FieldPlayerController mobCtrl = fieldPlayerManager.GetFieldPlayerBySeatId(expPacket.inMobSeatNumber);

            if (!mobCtrl)
            {
                return;
            }
            UGUI.ExpView.Instance.AddExpDisp(expPacket, mobCtrl);
        }
        else 
        {
            // Level only rises here: an equal or lower inLevel does nothing. Example: level 4 with
            // inLevel 6 queues one LvUp effect, stores 6 as a short, and since the old level was
            // below 5 and the new one is at least 5, help message 13 is sent.
            if (playerCtrl.playerStatus.level < expPacket.inLevel)
            {
                playerCtrl.AddEffectStock(PlayerController.EffectType.LvUp);
                // The old level is kept before the overwrite so the threshold check below can
                // compare before and after.
                int level = playerCtrl.playerStatus.level;
                playerCtrl.playerStatus.level = (short)expPacket.inLevel;

                // Without HelpBookManager the help step is skipped but the level is still updated.
                if (HelpBookManager.m_inst != null)
                {
                    if (level < 5 && expPacket.inLevel >= 5)
                    {
                        HelpBookManager.m_inst.HelpUpdateMessage(13);
                    }
                }
            }
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRSTAT(PacketType packetType,ResponsePacket packet)
    {
        ChrStatResponsePacket chrStatResponsePacket = (ChrStatResponsePacket)packet;

        // A zero max HP packet is ignored before anything is written, so neither the status nor
        // the HP rate changes.
        if (chrStatResponsePacket.inMaxHP == 0)
        {
            return;
        }

        playerCtrl.playerStatus.UpdateStatus(chrStatResponsePacket);
        playerCtrl.SetHpRate(chrStatResponsePacket.inHP, chrStatResponsePacket.inMaxHP);

    }
    private void ExcuteSystemPacketEvent_PACKET_SKILL_STATUS_INFO(PacketType packetType,ResponsePacket packet)
    {
        SkillAdjustStatusResponse skillAdjustStatusResponse = (SkillAdjustStatusResponse)packet;

        // The whole infoS collection replaces the player's skillAdjustStatusS.
        playerCtrl.skillAdjustStatusS = skillAdjustStatusResponse.infoS;
    }
    
    //field change
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDCHANGE(PacketType packetType,ResponsePacket packet)
    {
        MobfieldChangeResponsePacket mobFieldChangeResponsePacket = (MobfieldChangeResponsePacket)packet;

        // While login is in progress the change is held in fieldChangePacket instead of started; a
        // second packet in that window overwrites the first.
        if (isLoginProgress)
        {
            fieldChangePacket = mobFieldChangeResponsePacket;
            return;
        }

        StartChangeField(mobFieldChangeResponsePacket);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_PORTALTOUCH(PacketType packetType,ResponsePacket packet)
    {
        PortalTouchResposePacket portalPacket = (PortalTouchResposePacket)packet;

        // The portal touch response clears SceneManager.invalidGamePlay; no packet field is read.
        SceneManager.invalidGamePlay = false;

    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_PORTAL_SPAWN(PacketType packetType, ResponsePacket packet)
    {
        PortalSpawnResponsePacket portalPacket = (PortalSpawnResponsePacket)packet;

        // Portal coordinates arrive as three floats and become a new tower portal.
        portalManager.AddNewMyTowerPortal(new Vector3(portalPacket.inX, portalPacket.inY, portalPacket.inZ));
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOBDROP_ITEM(PacketType packetType, ResponsePacket packet)
    {
        MobdropResponsePacket mobdropPacket = (MobdropResponsePacket)packet;
        // An unknown item number ends the handler, so no window, effect or shortcut update
        // happens.
        ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(mobdropPacket.item_no);

        if (item == null)
        {
            return;
        }

        // ITEM shows the gain window and PET shows it with the extra true flag; other inventory
        // types show it too unless an evolution dungeon is in Playing state.
        switch (mobdropPacket.gainInventoryType)
        {
            case InventoryType.ITEM:
                UGUI.InformTextWindow.ShowGainItemWindow(item, 1);
                break;
            case InventoryType.PET:
                UGUI.InformTextWindow.ShowGainItemWindow(item,1,true);
                break;
            default:
                // During a playing evolution dungeon the drop is announced with a table string and
                // a shake of the reward box icon, if present, in place of the item window.
                if (EvolutionDungeonController.m_inst != null && EvolutionDungeonController.m_inst.GetState() == PvController.PvState.Playing)
                {
                    UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)2990), true);
                    if (RewardBoxIcon.inst != null)
                    {
                        RewardBoxIcon.inst.ShakeStart();
                    }
                }
                else
                {
                    UGUI.InformTextWindow.ShowGainItemWindow(item, 1);
                }
                break;
        }

        // A digital currency coin takes precedence: the rare drop effect is queued only for items
        // that are not coins.
        if (item.IsDigialCurrencyCoin)
        {
            PlayerController.inst.AddEffectStock(PlayerController.EffectType.DigialCurrency);
        }
        else if (item.IsRareDrop)
        {
            PlayerController.inst.AddEffectStock(PlayerController.EffectType.RareDrop);
        }

        // Items with itemKind 1 and a nonzero isShortCut start a coroutine on this component that
        // refreshes the matching shortcut.
        if (item != null && item.itemKind == 1 && item.isShortCut != 0)
            StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(mobdropPacket.item_no));
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_LONGTIMESKILLINFO(PacketType packetType, ResponsePacket packet)
    {
        LongTimeSkillInfoPacket longTimeSkillInfoPacket = (LongTimeSkillInfoPacket)packet;

        // Long-time skill info is applied only to a seat that already has a controller.
        FieldPlayerController ctrl = fieldPlayerManager.GetFieldPlayerBySeatId(longTimeSkillInfoPacket.seatNo);

        if (!ctrl)
        {
            return;
        }

        ctrl.SetLogTimeSkill(longTimeSkillInfoPacket);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRCOND(PacketType packetType, ResponsePacket packet)
    {
        CharConditionPacket charConditionPacket = (CharConditionPacket)packet;

        // Condition packets for seats with no controller are dropped, not stored; the buff
        // handlers below do the same.
        FieldPlayerController ctrl = fieldPlayerManager.GetFieldPlayerBySeatId(charConditionPacket.seatNo);

        if (!ctrl)
        {
            return;
        }
        
        ctrl.SetCondition(charConditionPacket);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF(PacketType packetType, ResponsePacket packet)
    {
        CharBufPacket charBufPacket = (CharBufPacket)packet;

        FieldPlayerController ctrl = fieldPlayerManager.GetFieldPlayerBySeatId(charBufPacket.seatNo);

        if (!ctrl)
        {
            return;
        }

        ctrl.SetBuf(charBufPacket);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF_MIN(PacketType packetType, ResponsePacket packet)
    {
        CharBufMinimumPacket charBufPacket = (CharBufMinimumPacket)packet;

        FieldPlayerController ctrl = fieldPlayerManager.GetFieldPlayerBySeatId(charBufPacket.seatNo);

        if (!ctrl)
        {
            return;
        }

        // The minimum buff packet goes through the SetBuf overload taking CharBufMinimumPacket.
        ctrl.SetBuf(charBufPacket);

    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_FRIEND_ASK_KBN(PacketType packetType, ResponsePacket packet)
    {
        FriendAskRespons response = (FriendAskRespons)packet;
        // Answers about characters already listed in ApplySendPlayer are skipped; Exists scans the
        // list one by one.
        List<int> ApplySendPlayer = FriendManager.m_inst.ApplySendPlayer;
        if (ApplySendPlayer.Exists(item => item == response.charactor_no))
            return;
        FriendManager.m_inst.FriendResult(response.result, response.userResult, response.charactor_no);
    }

    /// <summary>
    /// Shared by the single and multi creation handlers, one call per result, mapping the server
    /// result to a text, a gain window and an effect.
    /// </summary>
    private void RecvCreationMultiPacketNotify(ServerApiResult result, int item_no, int amount, int recipe_no, bool created_in_garage)
    {
        switch (result)
        {
            // Out-of-stock and amount-over share SystemUI13 with the true flag;
            // CREATION_ONLY_APPEAR_WEAPON shows the same text with false.
            case ServerApiResult.PET_GACHA_OUT_OF_STOCK: // ペット錬金ガチャ排出済み
            case ServerApiResult.APPEAR_WEAPON_AMOUNT_OVER:
                UGUI.InformTextWindow.ShowText(StringTable.SystemUI13, true);
                break;
            case ServerApiResult.CREATION_ONLY_APPEAR_WEAPON:
                UGUI.InformTextWindow.ShowText(StringTable.SystemUI13, false);
                break;
            case ServerApiResult.SUCCESS:
                // The gain window is shown before the recipe lookup, so it appears even when the
                // recipe is missing.
                ItemElement result_item = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_no);
                UGUI.InformTextWindow.ShowGainItemWindow(result_item, amount);

                ClientRecipesElement client_recipe_element = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.find(recipe_no);

                // A missing client recipe ends the method and skips the effect; in the multi
                // handler only that entry is affected, and the loop continues.
                if (client_recipe_element == null)
                {
                    return;
                }

                var pos = PlayerController.inst.transform.position;

                // A found result item plays success_effect_id, otherwise failue_effect_id, sent at
                // the local player's position as a command string: success_effect_id 40 sends
                // "forceeffect 40".
                if (result_item != null)
                {
                    //<ここでエフェクトを実行し終わらせます
                    if (result_item.itemKind == 1)
                        StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(result_item.itemNo));
                    GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId,
                                                                pos,
                                                                string.Format("forceeffect {0}",
                                                                              client_recipe_element.success_effect_id));
                }
                else
                {
                    GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId,
                                                                pos,
                                                                string.Format("forceeffect {0}",
                                                                              client_recipe_element.failue_effect_id));
                }
                break;
            default:
                //<ここでエフェクトを実行し終わらせます
                UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)1158), false);
                ClientRecipesElement failed_client_recipe_element = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.find(recipe_no);

                if (failed_client_recipe_element == null)
                {
                    return;
                }

                var unknow_pos = PlayerController.inst.transform.position;
                GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId,
                                                            unknow_pos,
                                                            string.Format("forceeffect {0}",
                                                                          failed_client_recipe_element.failue_effect_id));                
                break;
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CREATION_MULTI_KBN(PacketType packetType, ResponsePacket packet)
    {
        // While EquipEvolutionMenuManager.Inst exists, creation packets are ignored entirely.
        if (EquipEvolutionMenuManager.Inst)
        {
            return;
        }
        CreationListResponsePacket creation_multi_packet = (CreationListResponsePacket)packet;

        // Each entry passes its own result, amount and garage flag but the packet-level item_no
        // and recipe_no, so three entries give three windows and effects.
        for (int i = 0; i < creation_multi_packet.list.Length; i++)
        {
            RecvCreationMultiPacketNotify(creation_multi_packet.list[i].result,
                                          creation_multi_packet.item_no,
                                          creation_multi_packet.list[i].amount,
                                          creation_multi_packet.recipe_no,
                                          creation_multi_packet.list[i].created_in_garage);
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_CREATION_KBN(PacketType packetType, ResponsePacket packet)
    {
        if (EquipEvolutionMenuManager.Inst)
        {
            return;
        }
        CreationResponsePacket creation_single_packet = (CreationResponsePacket)packet;
        RecvCreationMultiPacketNotify(creation_single_packet.result,
                                      creation_single_packet.item_no,
                                      creation_single_packet.amount,
                                      creation_single_packet.recipe_no,
                                      creation_single_packet.created_in_garage);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_EMOTION_KBN(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        var emotionResponse = (EmotionResponsePacket)packet;
        var ctrl = fieldPlayerManager.GetFieldPlayerBySeatId(emotionResponse.seatNo);

        if (!ctrl)
        {
            return;
        }

        // Mobs skip the positive check and the rendering gate: emotion_no_two wins unless it is
        // -1, else emotion_no is used whatever its value.
        if (ctrl.IsMob)
        {
            if (emotionResponse.emotion_no_two != -1) {
                ctrl.SetMobEmotion(emotionResponse.emotion_no_two);
            } else {
                ctrl.SetMobEmotion(emotionResponse.emotion_no);
            }
        }
        else if (emotionResponse.emotion_no > 0)
        {
            // For players a positive emotion_no starts an emotion, preferring emotion_no_two
            // unless -1, with random_value passed along; a non-rendering OPC returns before
            // ResetAliveTime.
            if (ctrl.fieldPlayer.playerType == GameConstants.PlayerType.OPC && !ctrl.isRendering)
            {
                return;
            }

            if (emotionResponse.emotion_no_two != -1)
            {
                ctrl.SetEmotionStartFrom(emotionResponse.emotion_no_two, emotionResponse.random_value);
            }
            else
            {
                ctrl.SetEmotionStartFrom(emotionResponse.emotion_no,emotionResponse.random_value);
            }
                
            
        }
        else if (ctrl.getIsEmotioning()) 
        {
            // A zero or negative emotion_no ends an emotion only if one is running: emotion_no 0
            // while emoting calls SetEmotionEndFrom.
            ctrl.SetEmotionEndFrom();
        }

        // Reached for mobs, for started or ended emotions, and when nothing changed.
        ctrl.ResetAliveTime();
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_HEAD_ICON_SET(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        var iconResponse = (HeadIconSetResponsePacket)packet;
        // Looked up through opcManager, so only other players get head icons.
        var ctrl = opcManager.GetOPCBySeatId(iconResponse.seatNo);

        if (!ctrl)
        {
            return;
        }

        // NONE removes the icon and BUBBLE creates an 80 by 80 icon from sprite "TutorialMovie" in
        // main_atlas2; other types are ignored.
        switch ((HeadIconSetResponsePacket.ICON_TYPE)iconResponse.type)
        {
            case HeadIconSetResponsePacket.ICON_TYPE.NONE:
                ctrl.DeleteGeneralIcon();
                break;
            case HeadIconSetResponsePacket.ICON_TYPE.BUBBLE:
                ctrl.CreateGeneralIcon(AtlasResources.inst.main_atlas2, "TutorialMovie", new Vector2(80.0f, 80.0f));
                break;
            default:
                break;
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_PVP_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        PvpNotifyResponsePacket notifyResponse = (PvpNotifyResponsePacket)packet;

        // With a dungeon controller the notify is delivered now and any held packet cleared;
        // otherwise it is stored in pvpNotifyResponsePacket, replacing an earlier one.
        if (GameSystem.inst.dungeonController)
        {
            GameSystem.inst.dungeonController.ResponseNotify(notifyResponse.type);
            pvpNotifyResponsePacket = null;
        }
        else
        {
            pvpNotifyResponsePacket = notifyResponse;
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_ACHIEVE_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        // Tracking calls fire first, whether or not AchievementManager exists.
        AchieveNotifyResponsePacket notifyResponse = (AchieveNotifyResponsePacket)packet;

        //AppsFlyer
        switch (notifyResponse.achive_no)
        {
            // チュートリアル完了時
            case 32:
            {
                Avabel.Services.appsFlyerService.SendTutorialFinish();
            }
            break;
            // アバベル到達時
            case 201:
            {
                // Numbers 201 to 212 call SendTowerArrival with achive_no minus 200, so 205 sends
                // 5; numbers without a case send nothing.
                Avabel.Services.appsFlyerService.SendTowerArrival(1);
            }
            break;

            case 202:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(2);
            }
            break;

            case 203:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(3);
            }
            break;

            case 204:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(4);
            }
            break;

            case 205:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(5);
            }
            break;

            case 206:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(6);
            }
            break;

            case 207:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(7);
            }
            break;

            case 208:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(8);
            }
            break;

            case 209:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(9);
            }
            break;

            case 210:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(10);
            }
            break;

            case 211:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(11);
            }
            break;

            case 212:
            {
                Avabel.Services.appsFlyerService.SendTowerArrival(12);
            }
            break;
        }

        // Without AchievementManager the notify is dropped after the tracking call.
        if (!AchievementManager.m_inst)
        {
            return;
        }

        AchievementManager.m_inst.PacketEventAchievementNotify(notifyResponse);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFYFULL(PacketType packetType, ResponsePacket packet)
    {
        // Shows the full-inventory message; the REDUCE handler below resets it.
        SceneManager.ShowInventoryNotifyFullMessage();
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFY_REDUCE(PacketType packetType, ResponsePacket packet)
    {
        SceneManager.ResetInventoryNotifyFullMessage();
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_EVERYDAYLOGIN_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        EverydayLoginNotifyResponsePacket notifyResponse = (EverydayLoginNotifyResponsePacket)packet;

        // Only chain_total_gain_count from the packet is used.
        LoginBonus.ShowBornusMessage(notifyResponse.chain_total_gain_count);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION(PacketType packetType, ResponsePacket packet)
    {
        ForceShowSessionResponse forcePacket = (ForceShowSessionResponse)packet;

        // The returned controller is not used; only the lookup call with true as its third
        // argument is made.
        GetFieldPlayerCtrlWithRequest(forcePacket.seatNo, forcePacket.pos, true);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_ENEMY_REMOVE(PacketType packetType, ResponsePacket packet)
    {
        ForceEnemyRemoveResponse forcePacket = (ForceEnemyRemoveResponse)packet;

        // Only mobs are searched; a found one is removed through mobManager.
        FieldPlayerController ctrl = mobManager.GetMobBySeatId(forcePacket.seatNo);
        if (!ctrl)
        {
            return;
        }

        mobManager.Remove(ctrl);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_PET_EQUPPING_STATE(PacketType packetType, ResponsePacket packet)
    {
        // Later code reads SceneManager.inst.PetDispSetting, so nothing is done without it.
        if (!SceneManager.inst)
        {
            return;
        }

        PetEquippingStateResponse petPacket = (PetEquippingStateResponse)packet;

        var pElement = GlobalResources.GLOBAL_RESOURCES.petsData.find(petPacket.pet_no);
        // Unknown pet numbers are ignored.
        if (pElement == null)
        {
            return;
        }

        if ((int)petPacket.seatNo == (int)m_seatNo)
        {
            // When a Pv mode uses fixed avatars for the player's team, the pet change is skipped.
            if (PvController.m_inst && PvController.m_inst.IsUseFixedAvatar(playerCtrl.fieldPlayer.teamType))
            {
                return;
            }

            // The local player ignores the display setting: the pet number is stored and shown
            // every time.
            playerCtrl.TakePetNo = petPacket.pet_no;
            playerCtrl.SetPetInfo(pElement);
        }
        else
        {
            FieldPlayerController ctrl = opcManager.GetOPCBySeatId(petPacket.seatNo);

            if (!ctrl)
            {
                return;
            }
            
            if(PvController.m_inst && PvController.m_inst.IsUseFixedAvatar(ctrl.fieldPlayer.teamType))
            {
                return;
            }

            // TakePetNo is recorded before the display check, so a hidden pet still updates the
            // controller's pet number.
            ctrl.TakePetNo = petPacket.pet_no;

            // ALL shows every pet, PARTY only party members' pets, and any other setting returns
            // without SetPetInfo.
            switch (SceneManager.inst.PetDispSetting)
            {
                case OptionGraphicSettingWindow.PetDisp.ALL:
                    break;
                case OptionGraphicSettingWindow.PetDisp.PARTY:
                    if (!PartyManager.inst.IsPartyMemberBySeatId(petPacket.seatNo))
                    {
                        return;
                    }
                    break;
                default:
                    return;
            }

            ctrl.SetPetInfo(pElement);
        }
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_NICOTEAM_GET_SCORE(PacketType packetType, ResponsePacket packet)
    {
        // Needs the menu manager, and acts only when packetType is PACKET_TYPE_NICOTEAM_GET_SCORE.
        if (!NicoEventMenuManager.m_instance)
        {
            return;
        }

        if (packetType != PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE)
        {
            return;
        }

        NicoTeamGetTeamScoreResponse getTeamScoreResponse = (NicoTeamGetTeamScoreResponse)packet;

        NicoEventMenuManager.m_instance.SetScoreInfo(getTeamScoreResponse.RestTime,
            getTeamScoreResponse.InfoS, getTeamScoreResponse.RestStartTime);
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON(PacketType packetType, ResponsePacket packet)
    {
        // Depianing is called only on a WvW world and only while the local player is boarding.
        if (!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            return;
        }

        if (!PlayerController.inst.IsBoarding)
        {
            return;
        }

        InstallationWeapon.InstallationWeaponExec.Depianing();
    }

    private void ExcuteSystemPacketEvent_PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON(PacketType packetType, ResponsePacket packet)
    {
        if (!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            return;
        }

        MoveWvWWeaponResponsePacket responsePacket = (MoveWvWWeaponResponsePacket)packet;
        // The crew seat's controller is passed as returned, with the packet, to
        // UpdateBoardingWeaponWhithFieldPlayer.
        FieldPlayerController ctrl = GetFieldPlayerCtrlWithRequest(responsePacket.crewSeatNumber, responsePacket.inPos);

        InstallationWeapon.InstallationWeaponExec.UpdateBoardingWeaponWhithFieldPlayer(responsePacket, ctrl);
    }

    /// <summary>
    /// 魔法攻撃（兵器搭乗中）
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL_WEAPON_KBN(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined == false)
        {
            return;
        }

        // Follows the CASTSPELL flow, with the weapon-boarding packet type.
        CastSpellInWeaponResponsePacket castSpellPacket = (CastSpellInWeaponResponsePacket)packet;
        Vector3 pos = new Vector3(castSpellPacket.inX, castSpellPacket.inY, castSpellPacket.inZ);

        FieldPlayerController playerCtrl = GetFieldPlayerCtrlWithRequest(castSpellPacket.inSeatNumber, pos);
        if (!playerCtrl)
        {
            return;
        }

        if (playerCtrl.fieldPlayer.playerType == GameConstants.PlayerType.OPC && !playerCtrl.isRendering)
        {
            return;
        }

        playerCtrl.SetCastSpell(pos, 
                                new Vector3(castSpellPacket.inTargetX, castSpellPacket.inTargetY, castSpellPacket.inTargetZ),
                                castSpellPacket.inSkillID, castSpellPacket.targetPostSelected);

        playerCtrl.ResetAliveTime();
    }
}
