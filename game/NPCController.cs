/*
 * A non-player character on the field. NPCManager makes it from its master row (Init), shows it
 * when its conditions allow (period and locale of the row; CheckDisp / CheckDispAtLevelAndTime),
 * names it and attaches its resident effect. Tapping it (ExecNPCTap) runs its function: the main
 * UI is hidden while the NPC talks (its message in a window), then play goes on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCController : FieldPlayerController
{
    public NPCElement NpcElement;

    bool m_Visible = true;
    GameObject m_EffectObj;
    string m_FirstLoginMessage;

    /// <summary>True while the NPC is shown in full (not hidden or only far away), so it can be tapped and talked to.</summary>
    public bool IsForceDisp
    {
        get { return m_Visible; }
    }

    /// <summary>An NPC stands where it is placed: the frame work of a player or a mob (walking, gravity,
    /// sheathing, skills) does not run for it.</summary>
    void Update()
    {
    }

    public void Init(NPCElement element)
    {
        NpcElement = element;
        FieldPlayer fp = GetComponent<FieldPlayer>();
        if (fp == null)
        {
            fp = gameObject.AddComponent<FieldPlayer>();
        }
        fieldPlayer = fp;
        fp.Init(GameConstants.PlayerType.NPC, GameConstants.TeamType.NONE);
        fp.playerNo = element.npcNo;
        fp.playerName = element.name;
        transform.rotation = Quaternion.Euler(0f, element.directionY, 0f);
        Init();
    }

    /// <summary>An NPC shown with an avatar: its animation is the avatar's.</summary>
    public void InitCustomNPC()
    {
        charAnim = GetComponentInChildren<Animation>();
        SetVisible(true);
    }

    public void SetName(string name)
    {
        if (fieldPlayer != null)
        {
            fieldPlayer.playerName = name;
        }
        gameObject.name = "NPC" + name;
    }

    public void SetVisible(bool visible)
    {
        m_Visible = visible;
        CommonUtilBase.RenderChange(gameObject, visible);
    }

    /// <summary>Attaches prefab as the NPC's effect, replacing an earlier one.</summary>
    public void SetEffectObj(GameObject prefab)
    {
        if (m_EffectObj != null)
        {
            Destroy(m_EffectObj);
        }
        if (prefab == null)
        {
            return;
        }
        m_EffectObj = Instantiate(prefab);
        m_EffectObj.transform.SetParent(transform, false);
    }

    bool IsDisplayable()
    {
        if (NpcElement == null || !NpcElement.isPermitLocale)
        {
            return false;
        }
        return SceneManager.serverTimeManager == null || NpcElement.CheckDispTime(SceneManager.serverTimeManager.SeverTime);
    }

    /// <summary>Shows or hides the NPC after a change of the given condition.</summary>
    public void CheckDisp(NPCConditionType condition)
    {
        SetVisible(IsDisplayable());
    }

    /// <summary>Shows or hides the NPC by its period and the player's level.</summary>
    public void CheckDispAtLevelAndTime()
    {
        bool visible = IsDisplayable();
        if (visible && PlayerController.inst != null)
        {
            visible = GlobalResources.GLOBAL_RESOURCES.npcFilterData.IsDisplay(NpcElement.npcNo, 0, PlayerController.inst.ReincarnationCount, PlayerController.inst.playerStatus.level);
        }
        SetVisible(visible);
    }

    /// <summary>Prepares the NPC's greeting for a first login (its second message); false when it has none.</summary>
    public bool CreateFirstLoginMessage()
    {
        if (NpcElement == null || string.IsNullOrEmpty(NpcElement.message2))
        {
            return false;
        }
        m_FirstLoginMessage = NpcElement.message2;
        return true;
    }

    public void ExecNPCTap()
    {
        if (NpcElement == null || !IsForceDisp)
        {
            return;
        }
        SceneManager.invalidGamePlay = !NpcElement.receive_damage;
        UIManager.MainUIVisible = false;
        CommonUtilBase.StartCoroutine(ExecNPCFunctionTask(NpcElement, GeneralValue, PlayerController.inst));
    }

    /// <summary>Runs an NPC's function for player: the NPC talks, offers what its type (NPC_TYPE) offers, then
    /// the main UI comes back.</summary>
    public static IEnumerator ExecNPCFunctionTask(NPCElement element, int generalValue, PlayerController player)
    {
        string message = element.message1;
        if (!string.IsNullOrEmpty(message))
        {
            yield return CommonUtilBase.MessageBoxTask(null, element.name, message, true);
        }
        yield return ExecFunction(element, generalValue, player);
        SceneManager.invalidGamePlay = false;
        UIManager.MainUIVisible = true;
    }

    /// <summary>What the NPC offers, by its type.</summary>
    static IEnumerator ExecFunction(NPCElement element, int generalValue, PlayerController player)
    {
        switch (element.npcType)
        {
            case NPC_TYPE.ITEM_SHOP:
            case NPC_TYPE.WEAPON_ARMOR_SHOP:
                yield return UntilGone(ShopWindowManager.Create(element.npcType == NPC_TYPE.ITEM_SHOP ? NPCType.ItemShop : NPCType.WeaponAndArmorShop, element.shopNoS).gameObject);
                break;
            case NPC_TYPE.SHOP_BOX:
                yield return UntilGone(ShopBoxWindow.Create().gameObject);
                break;
            case NPC_TYPE.COPPER_COIN_GACHA:
                yield return UntilGone(CopperCoinGashaManager.Create(res => { }).gameObject);
                break;
            case NPC_TYPE.WAREHOUSE:
                yield return UntilGone(WarehouseWindowManager.Create().gameObject);
                break;
            case NPC_TYPE.GOLD_WAREHOUSE:
                yield return UntilGone(GoldWarehouse.Control.GoldWarehouseDepositController.Create().gameObject);
                break;
            case NPC_TYPE.SYVODEX:
                yield return UntilGone(new GameObject("SyvoDexUIManager").AddComponent<SyvoDexUIManager>().gameObject);
                break;
            case NPC_TYPE.MY_ROOM:
                yield return MyRoomEnter.UIClient.Run();
                break;
            case NPC_TYPE.GUILD_ROOM_HOUSING:
                yield return GuildRoom.UIClient.Run();
                break;
            case NPC_TYPE.GUILD_ROOM_FIELD:
                yield return GuildRoomField.UIClient.Run();
                break;
            case NPC_TYPE.GUILD_ROOM_MINING:
                yield return GuildRoomMining.UIClient.Run();
                break;
            case NPC_TYPE.EQUIP_UPGRADE:
                CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/UpgradeUISelectMenu", false);
                // the windows hide the main UI and show it again as they close
                while (!UIManager.MainUIVisible) yield return null;
                break;
            case NPC_TYPE.EQUIP_CREATE:
                CreateWindowManager.CreateWindowManagerCreate(element.shopNoS.Length > 0 ? element.shopNoS[0] : 0);
                while (!UIManager.MainUIVisible) yield return null;
                break;
            case NPC_TYPE.CASE_SELECT:
                var cases = CaseSelectMenu.CreateNPC(element.npcNo);
                while (cases != null) yield return null;
                break;
            case NPC_TYPE.GUILD:
                yield return UntilGone(GuildManager.m_inst.GuildNpcMenuCreate());
                break;
            case NPC_TYPE.GUILD_GUARDIAN:
                yield return UntilGone(GuildGuardianWindow.Create(closed => { }).gameObject);
                break;
            case NPC_TYPE.GUILD_GARAGE:
                yield return UntilGone(CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGarageManager").GetComponent<GuildGarageManager>().gameObject);
                break;
            case NPC_TYPE.GUILD_DEDICATED_MAP:
                yield return UntilGone(GuildDedicatedMapMenu.Create(element.shopNoS[0]).gameObject);
                break;
            case NPC_TYPE.GUILD_POINT:
                yield return UntilGone(GuildPointGetBag.Create(res => { }).gameObject);
                break;
            case NPC_TYPE.HAIR_SALON:
                yield return UntilGone(HairSalonDialog.Create().gameObject);
                break;
            case NPC_TYPE.JOB:
                JobWindowManager.Create(element);
                yield return new WaitWhile(() => JobWindowManager.instance != null);
                break;
            case NPC_TYPE.THIRD_JOB:
                var thirdJob = ThirdJobChangeMenuManager.Create();
                thirdJob.NPCNo = element.npcNo;
                yield return UntilGone(thirdJob.gameObject);
                break;
            case NPC_TYPE.REINCARNATION:
                yield return UntilGone(ReincarnationManager.Create());
                break;
            case NPC_TYPE.STREET_STALL:
                StreetStallManager stall = new GameObject("StreetStallManager").AddComponent<StreetStallManager>();
                stall.ChangeSelect();
                while (stall != null)
                {
                    yield return null;
                }
                break;
            case NPC_TYPE.DUNGEON_SELECT:
                var dungeonMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/DungeonSelectMenu").GetComponent<DungeonSelectMenu>();
                dungeonMenu.npcElement = element;
                yield return new WaitWhile(() => dungeonMenu != null || ChallengeDungeonMenuManager.inst != null || EvolutionDungeonMenuManager.Instance != null);
                break;
            case NPC_TYPE.PVP_ROOM:
                var pvRoom = new GameObject("PvRoomWindowManager").AddComponent<PvRoomWindowManager>();
                pvRoom.NPCShopNo = element.shopNoS.Length > 0 ? element.shopNoS[0] : 0;
                yield return UntilGone(pvRoom.gameObject);
                break;
            case NPC_TYPE.TECH_BATTLE:
                yield return UntilGone(TechBattleManager.Create().gameObject);
                break;
            case NPC_TYPE.DEFENSE:
                yield return DefenseLobby(element);
                break;
            case NPC_TYPE.OFFICIAL_PV:
                yield return UntilGone(OfficialPvMenuManager.Create(element.npcNo, element.shopNoS).gameObject);
                break;
            case NPC_TYPE.EQUIP_CREATE_EVENT:
                CreateWindowManager.CreateWindowManagerCreate(element.shopNoS.Length > 0 ? element.shopNoS[0] : 0, 1);
                while (!UIManager.MainUIVisible) yield return null;
                break;
            case NPC_TYPE.ELEMENT_UPGRADE:
                yield return ElementUpgrade();
                break;
            case NPC_TYPE.DUNGEON_REPAIR:
                yield return UntilGone(DungeonRepairMenu.Create((repair, itemNo) => { }).gameObject);
                break;
            case NPC_TYPE.QUEST:
                yield return UntilGone(QuestOrderCategoryMenu.Create(element.shopNoS).gameObject);
                break;
            case NPC_TYPE.CHALLENGE_REWARD_BOX:
                yield return ChallengeDungeonRewardManager.inst.CreateRewardWindow(generalValue);
                break;
            default:
                yield break;
        }
    }

    /// <summary>The defense lobby of the NPC's shops: a room chosen is reserved for a stamina and entered; the lobby
    /// shows again after the stamina's recovery or a refused reservation (no stamina); other choices close it.</summary>
    static IEnumerator DefenseLobby(NPCElement element)
    {
        while (true)
        {
            DefenseStatusGetResponse status = null;
            yield return CommonApi.DefenseStatusGetStart(res => status = res);
            var choice = DefenseTopControl.ResultType.None;
            var joined = default(PvpRoomInfo);
            var top = new GameObject("DefenseTopControl").AddComponent<DefenseTopControl>();
            top.Init((res, room) => { choice = res; if (room != null) joined = room.Value; }, element, status);
            yield return new WaitWhile(() => choice == DefenseTopControl.ResultType.None);
            Destroy(top.gameObject);
            if (choice == DefenseTopControl.ResultType.JoinRoom)
            {
                var reserved = ServerApiResult.Fail;
                yield return CommonApi.PvpReserveStart(res => reserved = res, joined.room_uid);
                if (reserved != ServerApiResult.OK) continue;
                NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
                CommonApi.PvpEnterMap(joined.room_uid);
                yield break;
            }
            if (choice != DefenseTopControl.ResultType.Stamina) yield break;
            List<InventoryListResponsePacket.Bag> bag = null;
            yield return CommonApi.ListupBagStart((items, max) => bag = new List<InventoryListResponsePacket.Bag>(items ?? new InventoryListResponsePacket.Bag[0]));
            bool ended = false;
            var stamina = new GameObject("DefenseStaminaControl").AddComponent<DefenseStaminaControl>();
            stamina.Init(res => ended = true, bag, status);
            yield return new WaitUntil(() => ended);
            Destroy(stamina.gameObject);
        }
    }

    /// <summary>The element upgrade: the bag's first upgrade material (ITEM_ITEMSUBKIND.ELEMENT_UPGRADE) on one of the
    /// worn weapons and armour (ElementUpgradeWindow, with their values); with no material, or nothing worn, there is nothing to offer.</summary>
    static IEnumerator ElementUpgrade()
    {
        InventoryListResponsePacket list = null;
        yield return CommonApi.GetInventoryItemListStart(res => list = res);
        EquipListResponsePacket equips = null;
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(res => equips = res, new EquipListRequestPacket());
        var items = GlobalResources.GLOBAL_RESOURCES.itemData;
        int material = list == null ? -1 : System.Array.FindIndex(list.inBag, b => items.find(b.itemNo)?.itemsubKind == ITEM_ITEMSUBKIND.ELEMENT_UPGRADE);
        if (material < 0 || equips == null) yield break;
        var targets = new List<InventoryListResponsePacket.Bag>();
        var weapons = new List<CommonUtilBase.WeaponUniqueInfos>();
        var cloths = new List<CommonUtilBase.ClothUniqueInfos>();
        foreach (var bag in list.inBag)
        {
            var item = items.find(bag.itemNo);
            if (item == null || System.Array.IndexOf(equips.inEquipItemList, bag.itemUniqueNo) < 0) continue;
            if (item.itemKind == (int)ItemElementBase.NewItemKind.Weapon)
            {
                targets.Add(bag);
                yield return CommonUtil.GetWeaponUniqueInfo(bag, weapons.Add);
            }
            else if (item.itemKind == (int)ItemElementBase.NewItemKind.Armor)
            {
                targets.Add(bag);
                yield return CommonUtil.GetClothUniqueInfo(bag, cloths.Add);
            }
        }
        if (targets.Count == 0) yield break;
        bool closed = false;
        ElementUpgradeWindow.Create(res => closed = true, list.inBag[material], targets.ToArray(), weapons.ToArray(), cloths.ToArray(), equips);
        yield return new WaitUntil(() => closed);
    }

    /// <summary>Waits until the window that the NPC opened is closed.</summary>
    static IEnumerator UntilGone(GameObject window)
    {
        while (window != null)
        {
            yield return null;
        }
    }
}
