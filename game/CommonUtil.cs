/*
 * Game-level helpers above CommonUtilBase (base of CommonApi): money text, element names and
 * icons, the unique information of weapons and clothing (name, parameter text, element) either
 * from the server's item info or from the bag entry itself, equipment and inventory lists,
 * putting on equipment, the valuable item confirmation, the settings files read at start-up
 * (AvabelSetting.xml / PlannerSetting.xml in the streaming assets folder), the maintenance
 * check, title menu tasks and small scene helpers (seeking animations and sounds, the preview
 * camera, picking a ground point by touch).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CommonUtil : CommonUtilBase
{
    public const string AVABEL_SETTING_FILE = "AvabelSetting.xml";
    public const string PLANNER_SETTING_FILE = "PlannerSetting.xml";

    // ---------------------------------------------------------------- texts

    /// <summary>An amount of money as text, with thousands separators unless separate is false.</summary>
    public static string GetTextOfMoneyAmount(long amount, bool separate = true)
    {
        return separate ? amount.ToString("#,0") : amount.ToString();
    }

    public static ElementType GetElemntType(int elementNo)
    {
        return (ElementType)elementNo;
    }

    /// <summary>Sprite name of an element's icon; the plain element (NORMAL) has none.</summary>
    public static string GetElementIconName(ElementType type)
    {
        return type == ElementType.NORMAL ? string.Empty : "icon_element_" + type.ToString().ToLowerInvariant();
    }

    /// <summary>Name of an element, in brackets when bracket is set.</summary>
    public static string GetElementTypeName(ElementType type, bool bracket)
    {
        string name = type.ToString();
        return bracket ? "[" + name + "]" : name;
    }

    /// <summary>Name of the own character whose number is charaNo (the character an equipment level is released for); empty when none.</summary>
    public static string GetUnlockEquipLvItemCharaNameFromCharaNo(int charaNo)
    {
        if (charaNo == 0 || CharacterSelectWindow.m_ChrListResPacket == null || CharacterSelectWindow.m_ChrListResPacket.inCharaInfo == null)
        {
            return string.Empty;
        }
        foreach (ChrListResponsePacket.LoginCharacterInfo info in CharacterSelectWindow.m_ChrListResPacket.inCharaInfo)
        {
            if (info.inCharaNo == charaNo)
            {
                return info.inCharaName;
            }
        }
        return string.Empty;
    }

    public static string GetUnlockEquipLvItemCharaName(InventoryListResponsePacket.Bag item)
    {
        return GetUnlockEquipLvItemCharaNameFromCharaNo(item.released_character_no);
    }

    /// <summary>True when the item's weapon type has been enhanced (its type differs from the item's own).</summary>
    public static bool GetItemTypeEnhanced(InventoryListResponsePacket.Bag item)
    {
        return item.uneven_reduce != 0;
    }

    public static string GetWeaponParamText(ItemElement item, int level, WeaponTypeElement type)
    {
        if (item == null)
        {
            return string.Empty;
        }
        string text = "ATK " + item.minATK + "-" + item.maxATK + " MATK " + item.minMATK + "-" + item.maxMATK;
        if (level > 0)
        {
            text = "Lv" + level + " " + text;
        }
        if (type != null)
        {
            text += " " + type.name;
        }
        return text;
    }

    public static string GetWeaponParamText(ItemInfoWeaponResponsePacket info, ItemElement item, WeaponTypeElement type)
    {
        if (info == null)
        {
            return string.Empty;
        }
        string text = "ATK " + info.inMinATK + "-" + info.inMaxATK + " MATK " + info.inMinMATK + "-" + info.inMaxMATK;
        if (info.inUpgradeCount > 0)
        {
            text = "+" + info.inUpgradeCount + " " + text;
        }
        if (type != null)
        {
            text += " " + type.name;
        }
        return text;
    }

    public static string GetClothParamText(ItemElement item, int level)
    {
        if (item == null)
        {
            return string.Empty;
        }
        return level > 0 ? "Lv" + level : string.Empty;
    }

    public static string GetClothParamText(ItemInfoClothingResponsePacket info, ItemElement item)
    {
        if (info == null)
        {
            return string.Empty;
        }
        string text = "DEF " + info.inDEF + " MDEF " + info.inMDEF;
        return info.inUpgradeCount > 0 ? "+" + info.inUpgradeCount + " " + text : text;
    }

    // ---------------------------------------------------------------- unique infos

    /// <summary>The item's unique weapon values as an item info would give them, built from the bag entry alone.</summary>
    public static ItemInfoWeaponResponsePacket GetDisguiseWeaponUniquePacket(ref InventoryListResponsePacket.Bag item)
    {
        ItemInfoWeaponResponsePacket packet = new ItemInfoWeaponResponsePacket();
        packet.inUniqueNo = item.itemUniqueNo;
        packet.inMinATK = item.min_atk;
        packet.inMaxATK = item.max_atk;
        packet.inMinMATK = item.min_magatk;
        packet.inMaxMATK = item.max_magatk;
        packet.inUpgradeCount = item.upgrade_count;
        packet.element_no = item.element;
        packet.Exp = item.exp;
        packet.adjusted_exp = item.adjusted_exp;
        packet.slot_cap = item.slot_cap;
        packet.slot_cnt = item.slot_cnt;
        packet.slot_item_no = item.slot_item_no;
        packet.weapon_type = item.weapon_type;
        return packet;
    }

    public static ItemInfoWeaponResponsePacket GetDisguiseWeaponUniquePacket(InventoryListResponsePacket.Bag item)
    {
        return GetDisguiseWeaponUniquePacket(ref item);
    }

    /// <summary>The item's unique clothing values as an item info would give them, built from the bag entry alone.</summary>
    public static ItemInfoClothingResponsePacket GetDisguiseClothUniquePacket(ref InventoryListResponsePacket.Bag item)
    {
        ItemInfoClothingResponsePacket packet = new ItemInfoClothingResponsePacket();
        packet.inUniqueNo = item.itemUniqueNo;
        packet.inDEF = item.def;
        packet.inMDEF = item.magdef;
        packet.inUpgradeCount = item.upgrade_count;
        packet.element_no = item.element;
        packet.Exp = item.exp;
        packet.adjusted_exp = item.adjusted_exp;
        packet.slot_cap = item.slot_cap;
        packet.slot_cnt = item.slot_cnt;
        packet.slot_item_no = item.slot_item_no;
        return packet;
    }

    public static ItemInfoClothingResponsePacket GetDisguiseClothUniquePacket(InventoryListResponsePacket.Bag item)
    {
        return GetDisguiseClothUniquePacket(ref item);
    }

    static string ElementIconPathOf(int elementNo)
    {
        return GetElementIconName(GetElemntType(elementNo));
    }

    /// <summary>Builds the weapon's unique info from its item info packet.</summary>
    public static void GetWeaponUniqueInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket packet, Action<WeaponUniqueInfos> dst, bool withCharaName)
    {
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        WeaponTypeElement type = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(packet.weapon_type);
        WeaponUniqueInfos info = new WeaponUniqueInfos();
        info.uid = packet.inUniqueNo;
        info.wepPacket = packet;
        (info.name, info.elementType, info.ElementIconPath, info.unlimitLvCharaName) = SharedUniqueInfo(item, element, packet.inUpgradeCount, packet.element_no, withCharaName);
        info.nameWithType = type != null ? info.name + " " + type.name : info.name;
        info.param = GetWeaponParamText(packet, element, type);
        dst(info);
    }

    /// <summary>What a weapon's and a clothing's unique info share: the name ("+n" when upgraded), the element and its
    /// icon, and the character the equipment level is released for (when withCharaName).</summary>
    static (string name, ElementType elementType, string elementIconPath, string unlimitLvCharaName) SharedUniqueInfo(
        InventoryListResponsePacket.Bag item, ItemElement element, int upgradeCount, int elementNo, bool withCharaName)
    {
        string name = element != null ? element.jpName : string.Empty;
        if (upgradeCount > 0)
        {
            name += "+" + upgradeCount;
        }
        return (name, GetElemntType(elementNo), ElementIconPathOf(elementNo), withCharaName ? GetUnlockEquipLvItemCharaName(item) : string.Empty);
    }

    /// <summary>Reads the weapon's item info from the server, then builds its unique info.</summary>
    public static IEnumerator GetWeaponUniqueInfo(InventoryListResponsePacket.Bag item, Action<WeaponUniqueInfos> dst)
    {
        ItemInfoWeaponResponsePacket packet = null;
        yield return CreateWindowManager.weaponUniqueInfoGet(res => packet = res, item.itemUniqueNo);
        GetWeaponUniqueInfo(item, packet, dst, true);
    }

    /// <summary>Builds the weapon's unique info from the bag entry alone, without a request.</summary>
    public static void GetWeaponUniqueInfoNotSever(InventoryListResponsePacket.Bag item, Action<WeaponUniqueInfos> dst, bool withCharaName)
    {
        GetWeaponUniqueInfo(item, GetDisguiseWeaponUniquePacket(ref item), dst, withCharaName);
    }

    /// <summary>Weapon unique info of an item on the trade board (auctionNo 0: an own item).</summary>
    public static IEnumerator GetWeaponUniqueInfoInAuction(InventoryListResponsePacket.Bag item, int auctionNo, Action<WeaponUniqueInfos> dst)
    {
        return GetWeaponUniqueInfo(item, dst);
    }

    /// <summary>The item info of a traded weapon by its unique id; dst gets the id and the info.</summary>
    public static IEnumerator GetWeaponUniqueInfoInAuction(long itemUid, long auctionNo, Action<long, ItemInfoWeaponResponsePacket> dst)
    {
        ItemInfoWeaponResponsePacket packet = null;
        yield return CreateWindowManager.weaponUniqueInfoGet(res => packet = res, itemUid);
        dst(itemUid, packet);
    }

    /// <summary>Builds the clothing's unique info from its item info packet.</summary>
    public static void GetClothUniqueInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket packet, Action<ClothUniqueInfos> dst, bool withCharaName)
    {
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        ClothUniqueInfos info = new ClothUniqueInfos();
        info.uid = packet.inUniqueNo;
        info.clothPacket = packet;
        (info.name, info.elementType, info.ElementIconPath, info.unlimitLvCharaName) = SharedUniqueInfo(item, element, packet.inUpgradeCount, packet.element_no, withCharaName);
        info.param = GetClothParamText(packet, element);
        dst(info);
    }

    public static IEnumerator GetClothUniqueInfo(InventoryListResponsePacket.Bag item, Action<ClothUniqueInfos> dst)
    {
        ItemInfoClothingResponsePacket packet = null;
        yield return CreateWindowManager.armorUniqueInfoGet(res => packet = res, item.itemUniqueNo);
        GetClothUniqueInfo(item, packet, dst, true);
    }

    public static void GetClothUniqueInfoNotSever(InventoryListResponsePacket.Bag item, Action<ClothUniqueInfos> dst, bool withCharaName)
    {
        GetClothUniqueInfo(item, GetDisguiseClothUniquePacket(ref item), dst, withCharaName);
    }

    public static IEnumerator GetClothUniqueInfoInAuction(InventoryListResponsePacket.Bag item, int auctionNo, Action<ClothUniqueInfos> dst)
    {
        return GetClothUniqueInfo(item, dst);
    }

    /// <summary>The parameter text of a weapon whose type was enhanced, from its item info.</summary>
    public static void WepTypeParamCalc(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket packet, Action<string> dst)
    {
        ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        WeaponTypeElement type = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(packet.weapon_type);
        dst(GetWeaponParamText(packet, element, type));
    }

    /// <summary>" (type)" of a weapon's enhanced type, read from the server; empty for other items.</summary>
    public static IEnumerator GetWeaponType(Action<string> dst, long itemUid, bool isWeapon)
    {
        if (!isWeapon)
        {
            dst(string.Empty);
            yield break;
        }
        ItemInfoWeaponResponsePacket packet = null;
        yield return CreateWindowManager.weaponUniqueInfoGet(res => packet = res, itemUid);
        WeaponTypeElement type = packet != null ? GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(packet.weapon_type) : null;
        dst(type != null ? "(" + type.name + ")" : string.Empty);
    }

    /// <summary>Equipment type to look motions up with: the right hand's weapon type, or the dual type when two are held.</summary>
    public static byte GetCheckEquipType(byte rightWeaponType, SkillItemElement.DualWeaponType dualType)
    {
        byte dual = Convert.ToByte(dualType);
        return dual != 0 ? dual : rightWeaponType;
    }

    // ---------------------------------------------------------------- inventory and equipment

    public static IEnumerator GetEquipList(Action<EquipListResponsePacket> dst)
    {
        yield return CommonApi.GetEquipInfoListStart(dst);
    }

    /// <summary>True when the item is equipped according to the equipment list.</summary>
    public static bool CheckEquip(EquipListResponsePacket equipList, long itemUid)
    {
        if (equipList == null)
        {
            return false;
        }
        if (equipList.inEquipItemList != null && Array.IndexOf(equipList.inEquipItemList, itemUid) >= 0)
        {
            return true;
        }
        return equipList.avatarItemList != null && Array.IndexOf(equipList.avatarItemList, itemUid) >= 0;
    }

    /// <summary>Reads the bag and the garage; dst gets both lists.</summary>
    public static IEnumerator GetBagAndGarageItemList(Action<List<InventoryListResponsePacket.Bag>, List<InventoryListResponsePacket.Bag>> dst, bool excludeLocked)
    {
        List<InventoryListResponsePacket.Bag> bag = new List<InventoryListResponsePacket.Bag>();
        List<InventoryListResponsePacket.Bag> garage = new List<InventoryListResponsePacket.Bag>();
        yield return CommonApi.ListupBagStart((items, max) =>
        {
            if (items != null)
            {
                bag.AddRange(items);
            }
        });
        yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] items, int max) =>
        {
            if (items != null)
            {
                garage.AddRange(items);
            }
        });
        if (excludeLocked)
        {
            bag.RemoveAll(item => item.locked);
            garage.RemoveAll(item => item.locked);
        }
        dst(bag, garage);
    }

    /// <summary>The full infos of items of an inventory by unique id, in the order of the ids.</summary>
    public static IEnumerator ConvertUniqueIdsToFullItemInfos(long[] itemUids, InventoryType inventory, Action<FullItemInfo[]> dst)
    {
        InventoryListResponsePacket.Bag[] items = null;
        if (inventory == InventoryType.MY_BAG)
        {
            yield return CommonApi.ListupBagStart((list, max) => items = list);
        }
        else
        {
            yield return CommonApi.ListupSubBagStart((list, max) => items = list, inventory);
        }
        List<FullItemInfo> result = new List<FullItemInfo>();
        foreach (long uid in itemUids)
        {
            if (items == null)
            {
                break;
            }
            foreach (InventoryListResponsePacket.Bag item in items)
            {
                if (item.itemUniqueNo != uid)
                {
                    continue;
                }
                FullItemInfo info = new FullItemInfo();
                info.item_no = item.itemNo;
                info.item_amount = item.itemCount;
                info.build_lv = item.upgrade_count;
                info.arousal_count = (byte?)item.arousal_count;
                info.element_item_no = item.element;
                info.monster_type = item.monster_type;
                info.extend_item_noS = item.slot_item_no ?? new int[0];
                result.Add(info);
                break;
            }
        }
        dst(result.ToArray());
    }

    /// <summary>Puts item on at point; afterwards the equipment list is read again.</summary>
    public static IEnumerator ItemEquip(Action<EquipPutOnResponsePacket> dst, InventoryListResponsePacket.Bag item, InventoryListResponsePacket.Bag[] bag, EquipPutOnRequestPacket.EquipPoint point, EquipListResponsePacket equipList)
    {
        EquipPutOnResponsePacket response = null;
        yield return NetManager.inst.ExchangePacket<EquipPutOnResponsePacket>(res => response = res,
            new EquipPutOnRequestPacket(item.itemUniqueNo, (int)point, false));
        if (dst != null)
        {
            dst(response);
        }
    }

    /// <summary>Shows the confirmation for valuable items that are about to be used up.</summary>
    public static void CreateValuableItemConfirmationWindow(Action<ValuableItemConfirmationResult> callBack, string title, string header, string message, string okButtonText, FullItemInfo[] items, GameObject parent)
    {
        NGUIValuableItemConfirmationWindow window = CreateUi(parent, GameConstants.UI_ROOT_PATH, "ui/Common/ValuableItemConfirmationWindow", false)
            .GetComponent<NGUIValuableItemConfirmationWindow>();
        window.title_text = title;
        window.header_text = header;
        window.white_message_text = message;
        window.ok_button_text = okButtonText;
        window.cancel_button_text = StringTable.GetStringTable(StringTable.TableData.COMMON_NO);
        window.SetItemNameText(items);
        window.call_back = callBack;
    }

    /// <summary>Hides window while the bag's picker is open; an item chosen goes to chosen and its name and count to label.</summary>
    public static void ChooseBagItem(GameObject window, UILabel label, InventoryListResponsePacket.Bag? current, Action<InventoryListResponsePacket.Bag?, int> chosen)
    {
        window.SetActive(false);
        AttachItemSelectBagWindow.Create((res, item, count) =>
        {
            window.SetActive(true);
            if (res == GameConstants.WindowResult.OK && item.HasValue)
            {
                chosen(item, count);
                ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.Value.itemNo);
                label.text = (element != null ? element.jpName : string.Empty) + " x" + count;
            }
        }, current);
    }

    // ---------------------------------------------------------------- start-up and title

    static IEnumerator ReadStreamingText(string fileName, Action<string, string> dst)
    {
        string path = Application.streamingAssetsPath + "/" + fileName;
        string url = path.Contains("://") ? path : "file://" + path;
        using (UnityWebRequest req = UnityWebRequest.Get(url))
        {
            yield return req.SendWebRequest();
            if (!string.IsNullOrEmpty(req.error))
            {
                dst(null, req.error);
            }
            else
            {
                dst(req.downloadHandler.text, null);
            }
        }
    }

    /// <summary>Reads the client settings (servers, URLs, flags); dst gets success, the read error and the parse error.</summary>
    public static IEnumerator DownloadAvabelSettingXml(Action<bool, string, string> dst, InitGameSystem owner)
    {
        string text = null;
        string wwwError = null;
        yield return ReadStreamingText(AVABEL_SETTING_FILE, (t, e) => { text = t; wwwError = e; });
        if (wwwError != null)
        {
            dst(false, wwwError, null);
            yield break;
        }
        try
        {
            AvabelSetting.Load(text);
        }
        catch (Exception e)
        {
            dst(false, null, e.Message);
            yield break;
        }
        dst(true, null, null);
    }

    /// <summary>Reads the planners' switches of running events; dst as for DownloadAvabelSettingXml.</summary>
    public static IEnumerator DownloadPlannerSettingXml(Action<bool, string, string> dst, InitGameSystem owner)
    {
        string text = null;
        string wwwError = null;
        yield return ReadStreamingText(PLANNER_SETTING_FILE, (t, e) => { text = t; wwwError = e; });
        if (wwwError != null)
        {
            dst(false, wwwError, null);
            yield break;
        }
        try
        {
            PlannerSetting.Load(text);
        }
        catch (Exception e)
        {
            dst(false, null, e.Message);
            yield break;
        }
        dst(true, null, null);
    }

    /// <summary>Reads the settings again (when characters are listed) so a maintenance started since then is seen.</summary>
    public static IEnumerator CheckAvabelSettingTask()
    {
        bool success = false;
        yield return DownloadAvabelSettingXml((ok, e1, e2) => success = ok, null);
        if (success && AvabelSetting.Instance.MentenansExist)
        {
            yield return MaintenanceTask();
        }
    }

    /// <summary>During maintenance: tells it, opens its page and ends the application.</summary>
    public static IEnumerator CheckMaintenance(TitleWindowExec title)
    {
        if (!AvabelSetting.Instance.MentenansExist)
        {
            yield break;
        }
        yield return MaintenanceTask();
    }

    static IEnumerator MaintenanceTask()
    {
        yield return MessageBoxTask(null, string.Empty, AvabelSetting.Instance.MentenansText, true);
        SpawnBrowser(AvabelSetting.Instance.GetDataOnPlatform().MentenansUrl);
        Application.Quit();
    }

    /// <summary>Date text of the newest information on the information page; empty when there is none.</summary>
    public static IEnumerator GetLatestInformationDateTask(Action<string> dst, TitleWindowExec title)
    {
        string url = AvabelSetting.Instance.GetDataOnPlatform().Infomation;
        if (string.IsNullOrEmpty(url))
        {
            dst(string.Empty);
            yield break;
        }
        using (UnityWebRequest req = UnityWebRequest.Get(url))
        {
            yield return req.SendWebRequest();
            dst(string.IsNullOrEmpty(req.error) ? req.downloadHandler.text.Trim() : string.Empty);
        }
    }

    /// <summary>Opens the serial code page of the title menu in the browser.</summary>
    public static IEnumerator SerialCodeInputTask()
    {
        if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreSerialCode)
        {
            SpawnBrowser(AvabelSetting.Instance.GetDataOnPlatform().PromotionUrl);
        }
        yield break;
    }

    /// <summary>Opens the affiliate (friend invitation) page of the title menu in the browser.</summary>
    public static IEnumerator UserAffiliateTask()
    {
        if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreUserAffiliate)
        {
            SpawnBrowser(AvabelSetting.Instance.GetDataOnPlatform().FriendInvitationUrl);
        }
        yield break;
    }

    /// <summary>Opens the game's community page of the title menu in the browser.</summary>
    public static IEnumerator FacebookTask()
    {
        SpawnBrowser(AvabelSetting.Instance.PromotionUrlOnPlatform);
        yield break;
    }

    /// <summary>Deletes the downloaded asset cache and ends the application.</summary>
    public static IEnumerator AppQuitAfterCacheDelete()
    {
        string dir = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH;
        if (System.IO.Directory.Exists(dir))
        {
            System.IO.Directory.Delete(dir, true);
        }
        Caching.ClearCache();
        yield return null;
        Application.Quit();
    }

    /// <summary>Country code the sign-in service expects for the text language.</summary>
    public static string ToCountyCodeForGarnorexAuth(LanguageType language)
    {
        switch (language.ToString())
        {
            case "JAPANESE": return "JP";
            case "KOREAN": return "KR";
            case "CHINESE": return "TW";
            default: return "US";
        }
    }

    /// <summary>Language code the sign-in service expects for the text language.</summary>
    public static string ToLanguageTypeForGarnorexAuth(LanguageType language)
    {
        switch (language.ToString())
        {
            case "JAPANESE": return "ja";
            case "KOREAN": return "ko";
            case "CHINESE": return "zh";
            default: return "en";
        }
    }

    // ---------------------------------------------------------------- scene helpers

    /// <summary>Puts every animation at time seconds of its clip.</summary>
    public static void SeekToAnimations(Animation[] animations, float time)
    {
        foreach (Animation anim in animations)
        {
            if (anim == null || anim.clip == null)
            {
                continue;
            }
            AnimationState state = anim[anim.clip.name];
            if (state != null)
            {
                state.time = time;
            }
        }
    }

    public static void SeekToAudioSource(AudioSource source, float time)
    {
        if (source != null && source.clip != null)
        {
            source.time = Mathf.Clamp(time, 0f, source.clip.length);
        }
    }

    /// <summary>Places the preview camera so it looks at the preview backdrop at position with scale.</summary>
    public static void SetPreviewCameraSetting(Camera camera, Vector3 backPosition, Vector3 backScale)
    {
        if (camera == null)
        {
            return;
        }
        float w = GameSystemBase.UIRootWidth;
        float h = GameSystemBase.UIRootHeight;
        camera.rect = new Rect((backPosition.x - backScale.x * 0.5f) / w + 0.5f, (backPosition.y - backScale.y * 0.5f) / h + 0.5f,
            backScale.x / w, backScale.y / h);
    }

    /// <summary>
    /// Picks the ground point under the last touch as a skill's target when it lies within range of
    /// the player; otherwise the target point stays unselected.
    /// </summary>
    public static void TargetingLandByTouch(ref bool selected, ref Vector3 position, Vector3 playerPosition, float range)
    {
        selected = false;
        Camera cam = Camera.main;
        if (cam == null || Input.touchCount == 0 && !Input.GetMouseButton(0))
        {
            return;
        }
        Vector3 screen = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(screen);
        RaycastHit hit;
        if (!Physics.Raycast(ray, out hit, 1000f, (1 << AvabelLayerMask.inst.GROUND) | (1 << AvabelLayerMask.inst.MOVE_FLOOR)))
        {
            return;
        }
        Vector3 diff = hit.point - playerPosition;
        diff.y = 0f;
        if (diff.magnitude <= range)
        {
            position = hit.point;
            selected = true;
        }
    }
}
