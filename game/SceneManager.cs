/*
 * Registers itself as SceneManager.inst in Awake, is kept across scene loads, and holds the game's
 * managers in static fields, most of them added as components of its own object. Awake also loads
 * the graphics, effect, damage, PvP damage and pet display settings from PlayerPrefs. The quality
 * getters turn these settings into image suffixes, effect paths and per-player effect quality,
 * checking the own player and party members. While logged in, Update polls switch conditions and
 * syncs field objects. The class also guides the player to the paid shop when the bag is full, at
 * most once per set number of days, decides whether the map name plate shows a channel, and seeks
 * map animations to server time, syncing them again after an application pause; Reset clears the
 * per-field state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using static avatargen;
using UnityEngine.SceneManagement;
using WindowResult = GameConstants.WindowResult;
using static UGUI.CanvasManager;
using JsonObject = System.Collections.Generic.Dictionary<string, object>;
using JsonArray = System.Collections.Generic.List<object>;
using PaidShop;
using MovieSystem;

/// scene management 
public class SceneManager : MonoBehaviour
{

    /// <summary>
    /// Stays null until Awake runs, then points at the last instance woken; the methods below that
    /// use SceneManager.inst depend on it.
    /// </summary>
    public static SceneManager inst = null;

    /// <summary>
    /// Filled in Awake: most are components added to this object, so they share its lifetime;
    /// soundManager and voiceSoundMnaager come from their own instances, and
    /// switchConditionManager, fieldObjectManager and wvwForceObjectManager are plain objects.
    /// </summary>
    public static NetManager netManager;
	public static FieldPlayerManager fieldPlayerManager;
	public static MobManager mobManager;
	public static OPCManager opcManager;
    public static NPCManager npcManager;
    public static EffectManager effectManager;
    public static PortalManager portalManager;
    public static SoundManager soundManager;
    public static ObjectManager objectManager;
    public static VoiceSoundManager voiceSoundMnaager;
    public static DebugSwitchConditionManager switchConditionManager;
    public static FieldObjectManager fieldObjectManager;
    public static WvWForceObjectManager wvwForceObjectManager;
    public static ServerTimeManager serverTimeManager;
    public static DownloadAssetBundle dlAssetBundle;
    public static NoticeSaleExec noticeSaleExec;
    public static QuestProgressManager questProgressManager;
    public static UISoundManager uiSoundManager;
    /// <summary>
    /// Cleared by Reset; isDualFloorField and isFixedShortcutField read false while it is null, but
    /// CheckChannelDisp reads its field_rule, so it must be set before that call.
    /// </summary>
    public static FieldElement currentField;     // current field elememt
    public static bool hasWater;	// has water
    public static bool hasMoveFloor;	// has move flooer
    public static bool invalidGamePlay;

    /// <summary>
    /// The setter writes only when the value differs, so assigning the current quality leaves
    /// gqDetailAccess untouched.
    /// </summary>
    public OptionGraphicSettingWindow.GraphicsQuality GraphicsQuality
    {
        get
        {
            return gqDetailAccess.SelectQuality;
        }
        set
        {
            if (gqDetailAccess.SelectQuality != value)
            {
                gqDetailAccess.SelectQuality = value;
            }
        }
    }

    public GraphicsQualityDetailAccess.DetailElements GQAccess_Custom
    {
        get
        {
            return gqDetailAccess.CustomElements;
        }
        set
        {
            gqDetailAccess.CustomElements = value;
        }
    }

    public GraphicsQualityDetailAccess.DetailElements GQAccess_Current
    {
        get
        {
            return gqDetailAccess.CurrentElements;
        }
    }

    public GraphicsQualityDetailAccess.DetailElements GQAccess_Default
    {
        get
        {
            return gqDetailAccess.DefaultElements;
        }
    }

    /// <summary>
    /// ロール画像低品質サフィックス
    /// </summary>
    public string LowSuffix_Player
    {
        get
        {
            // Gives the low image suffix only when the player category is exactly LOW; every other
            // category gives an empty string.
            return GQAccess_Current.player == GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW ? CommonConstants.LowQualityImageSuffix : String.Empty;
        }
    }

    /// <summary>
    /// OPC低品質サフィックス
    /// </summary>
    public string LowSuffix_OPC
    {
        get
        {
            return GQAccess_Current.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW ? CommonConstants.LowQualityImageSuffix : String.Empty;
        }
    }

    /// <summary>
    /// NPC低品質サフィックス
    /// </summary>
    public string LowSuffix_NPC
    {
        get
        {
            return GQAccess_Current.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW ? CommonConstants.LowQualityImageSuffix : String.Empty;
        }
    }

    /// <summary>
    /// モブ低品質サフィックス
    /// </summary>
    public string LowSuffix_Mob
    {
        get
        {
            return GQAccess_Current.monster == GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW ? CommonConstants.LowQualityImageSuffix : String.Empty;
        }
    }


    /// <summary>
    /// マップ低品質サフィックス
    /// </summary>
    public string LowSuffix_Map
    {
        get
        {
            return GQAccess_Current.map == GraphicsQualityDetailAccess.DETAIL_CATEGORY.LOW ? CommonConstants.LowQualityImageSuffix : String.Empty;
        }
    }

    public bool UseNpcLowQuality
    {
        get
        {
            return GQAccess_Current.opc != GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST;
        }
    }

    public bool UseImageLowQuality
    {
        get
        {
            // True for every image category except HIGHEST, so low quality images are used unless
            // image detail is at its top level.
            return GQAccess_Current.image != GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST;
        }
    }

    /// <summary>
    /// Backs every quality property above; it exists from construction, before Awake loads the
    /// saved quality into it.
    /// </summary>
    private GraphicsQualityDetailAccess gqDetailAccess = new GraphicsQualityDetailAccess();

    /// <summary>
    /// Nullable, and set back to null by Reset.
    /// </summary>
    public static PvpRoomDetailInfo? roomDetailInfo = null;

    //ギルド農場マップ番号
    private int m_GuildRoomConst = 0;
    /// <summary>
    /// Set by the first full-bag notice so its text and movie show only once;
    /// ResetInventoryNotifyFullMessage, which Reset also calls, clears it.
    /// </summary>
    private static bool finishingInventoryNotifyFull = false;

    //ACショップ案内チェック済み
    private static bool IsOpenGuideInventoryACShop = false;

    /// <summary>
    /// Has effect only in GetEffectQualityType and only while GameSystemBase.DevelopFlag is set;
    /// then every player's effect quality is LOW.
    /// </summary>
    public bool dbg_own_eff_low
    {
        get { return _dbg_own_eff_low; }
        set { _dbg_own_eff_low = value; }
    }

    /// <summary>
    /// Starts true; CheckChannelDisp works it out again, and ReserveMapNamePlateShow adds the
    /// channel only while it is true.
    /// </summary>
    private bool m_isChannelDisp = true;
    public bool IsChannelDisp
    {
        get { return m_isChannelDisp; }
    }

    private bool _dbg_own_eff_low = false;

    private OptionGraphicSettingWindow.EffectDraw effDrawSetting = OptionGraphicSettingWindow.EffectDraw.ALL;
    public OptionGraphicSettingWindow.EffectDraw EffectDrawSetting
    {
        get { return effDrawSetting; }
        set { effDrawSetting = value; }
    }

    public string LowEffectSuffix
    {
        get
        {
            // Every setting other than ALL gives the low effect suffix; for example PARTY yields
            // CommonConstants.LowQualityEffectSuffix.
            return effDrawSetting == OptionGraphicSettingWindow.EffectDraw.ALL ? String.Empty : CommonConstants.LowQualityEffectSuffix;
        }
    }

    //ACショップが開いている
    public bool IsOpenACShop
    {
        // True only while ACShopOpenInventoryFullOnTask runs, from its start until it finishes or
        // stops early.
        get { return IsOpenGuideInventoryACShop; }
    }

    /// <summary>
    /// エフェクトクオリティの判定
    /// </summary>
    /// <param name="player_no"></param>
    /// <returns></returns>
    public AvatarUtilBase.GraphicsQualityType GetEffectQualityType(int player_no)
    {
        // The debug override is checked first, so in a develop build it wins over every rule
        // below.
        if (GameSystemBase.DevelopFlag && _dbg_own_eff_low) return AvatarUtilBase.GraphicsQualityType.LOW;
        GraphicsQualityDetailAccess.DetailElements elements = GQAccess_Current;

        //自プレイヤーの場合
        if (PlayerController.inst != null && player_no == PlayerController.inst.fieldPlayer.playerNo)
        {
            // The own player's effects depend on the player category: HIGHEST gives HIGH, any
            // other category gives MIDDLE; they never get LOW here.
            return elements.player == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST ? AvatarUtilBase.GraphicsQualityType.HIGH : AvatarUtilBase.GraphicsQualityType.MIDDLE;
        }
        //設定が「全体」の場合
        if (effDrawSetting == OptionGraphicSettingWindow.EffectDraw.ALL)
        {
            // Under ALL, every other player follows the opc category; for example opc HIGHEST
            // gives HIGH and anything else gives MIDDLE.
            return elements.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST ? AvatarUtilBase.GraphicsQualityType.HIGH : AvatarUtilBase.GraphicsQualityType.MIDDLE;
        }
        //他プレイヤー&設定が「全体以外(パーティ)」の場合
        else
        {
            // Without a valid player number or a local player controller, party membership cannot
            // be checked, so the effect falls to LOW.
            if (player_no <= 0 || PlayerController.inst == null) return AvatarUtilBase.GraphicsQualityType.LOW;

            // Under PARTY, party members get the opc-based quality; for example with opc HIGHEST,
            // party member 5 gets HIGH and a non-member gets LOW.
            if (SceneManager.inst.EffectDrawSetting == OptionGraphicSettingWindow.EffectDraw.PARTY && PartyManager.inst.IsPartyMember(player_no) == true)
            {
                return elements.opc == GraphicsQualityDetailAccess.DETAIL_CATEGORY.HIGHEST ? AvatarUtilBase.GraphicsQualityType.HIGH : AvatarUtilBase.GraphicsQualityType.MIDDLE;
            }
            else
            {
                return AvatarUtilBase.GraphicsQualityType.LOW;
            }
        }
    }

    /// <summary>
    /// Uses effect_path under ALL or when low_effect_path is an empty string; any other setting
    /// with a low path given returns low_effect_path.
    /// </summary>
    public string GetSystemEffectQualityPath( EffectElement effectEle )
    {
        return ( effDrawSetting == OptionGraphicSettingWindow.EffectDraw.ALL || effectEle.low_effect_path == string.Empty ) ?
            effectEle.effect_path : effectEle.low_effect_path;
    }

    //エフェクト関連
    private bool dmgEffDrawFlag = false;
    /// <summary>
    /// Awake loads it from OptionDamageEffect, which defaults to 1, so it reads true when nothing
    /// is saved.
    /// </summary>
    public bool IsDmgEffDraw
    {
        get { return dmgEffDrawFlag; }
        set { dmgEffDrawFlag = value; }
    }

    private OptionGraphicSettingWindow.DamageDraw dmgDrawSetting = OptionGraphicSettingWindow.DamageDraw.ALL;
    public OptionGraphicSettingWindow.DamageDraw DamageDrawSetting
    {
        get { return dmgDrawSetting; }
        set { dmgDrawSetting = value; }
    }

    /// <summary>
    /// PvPでの攻撃時ネームプレート表示設定
    /// </summary>
    private OptionGraphicSettingWindow.PvAttackDamageDisp PvDmgDispSetting = OptionGraphicSettingWindow.PvAttackDamageDisp.OFF;
    public OptionGraphicSettingWindow.PvAttackDamageDisp PvDamageDispSetting
    {
        get { return PvDmgDispSetting; }
        set { PvDmgDispSetting = value; }
    }

    /// <summary>
    /// True only for ON; every other stored value hides PvP attack damage.
    /// </summary>
    public bool IsDispPvAtkDamage
    {
        get { return PvDamageDispSetting == OptionGraphicSettingWindow.PvAttackDamageDisp.ON; }
    }

    private OptionGraphicSettingWindow.PetDisp petDispSetting = OptionGraphicSettingWindow.PetDisp.PARTY;
    public OptionGraphicSettingWindow.PetDisp PetDispSetting
    {
        get { return  petDispSetting; }
        set
        {
            // Pets are shown or removed only when the value changes while logged in; otherwise
            // only the stored value changes below.
            if(petDispSetting != value && NetManager.inst.isLogin == true)
            {
                OPCManager opcMgr = opcManager;
                // OFF -> ALL
                if (value == OptionGraphicSettingWindow.PetDisp.ALL)
                {
                    // Switching to ALL restores the pet of every OPC whose TakePetNo is non-zero.
                    foreach(var opc in opcMgr)
                    {
                        if(opc.TakePetNo != 0)
                        {
                            opc.SetPetInfo(opc.TakePetNo);
                        }
                    }
                }
                // ALL -> OFF
                else if (value == OptionGraphicSettingWindow.PetDisp.PARTY)
                {
                    // Switching to PARTY deletes the pets of OPCs outside the party and keeps
                    // those of party members.
                    foreach (var opc in opcMgr)
                    {
                        if (opc.IsPartyMember == false)
                        {
                            if (opc.PetCtrl != null)
                            {
                                opc.PetCtrl.Delete();
                            }
                        }
                    }
                }
            }
            // Stored on every path, including the unchanged and logged-out cases.
            petDispSetting = value;
        }
    }

    public bool GetDamageDraw(int hit_pl_no, int atk_pl_no)
    {
        // Under ALL every damage number is drawn, before any player check.
        if (dmgDrawSetting == OptionGraphicSettingWindow.DamageDraw.ALL) return true;

        // With no local player controller, no hit can be tied to the player, so nothing is drawn.
        if (PlayerController.inst == null) return false;

        // Hits the player takes or deals are always drawn once the setting is not ALL.
        if (hit_pl_no == PlayerController.inst.fieldPlayer.playerNo || atk_pl_no == PlayerController.inst.fieldPlayer.playerNo) return true;

        // Under PARTY, a hit is drawn when either side is a party member; for example victim 7 in
        // the party and attacker 9 outside still gives true.
        if(SceneManager.inst.DamageDrawSetting == OptionGraphicSettingWindow.DamageDraw.PARTY)
        {
            if (PartyManager.inst.IsPartyMember(hit_pl_no) || PartyManager.inst.IsPartyMember(atk_pl_no))
                return true;
        }

        return false;
    }
    /// <summary>
    /// Timing of component initilaize 
    /// </summary>
    void Awake()
    {
        // Keeps this object, and the components added to it below, alive across scene loads.
        DontDestroyOnLoad(this);
        inst = this;

        fieldPlayerManager = gameObject.AddComponent<FieldPlayerManager>();
        mobManager = gameObject.AddComponent<MobManager>();
        opcManager = gameObject.AddComponent<OPCManager>();
		npcManager = gameObject.AddComponent<NPCManager>();
        effectManager = gameObject.AddComponent<EffectManager>();
        portalManager = gameObject.AddComponent<PortalManager>();
        // Taken from SoundManager's own instance rather than added as a component here.
        soundManager = SoundManager.inst;
        netManager = gameObject.AddComponent<NetManager>();
        objectManager = gameObject.AddComponent<ObjectManager>();
        serverTimeManager = gameObject.AddComponent<ServerTimeManager>();
        noticeSaleExec = gameObject.AddComponent<NoticeSaleExec>();
        questProgressManager = gameObject.AddComponent<QuestProgressManager>();
        uiSoundManager = gameObject.AddComponent<UISoundManager>();
        switchConditionManager = new DebugSwitchConditionManager();
        fieldObjectManager = new FieldObjectManager();
        wvwForceObjectManager = new WvWForceObjectManager();

        // initialize V-Sound Manager
        voiceSoundMnaager = VoiceSoundManager.instance; // deplicate if such do not create on scene

        //v-sound phase 3 は初期だとボイスシステムインスタンスが存在しないのでオブジェクトマネージャ配下に組み込む
        GameObject voiceSystem = GameObject.Find("VoiceSoundManager");
        // GameObject.Find returns only active objects; once found, the voice system is parented
        // here so it moves across scene loads with this object.
        if( voiceSystem != null )
        {
            voiceSystem.transform.parent = transform;
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so 0 is read as "not saved" and becomes
        // HIGH.
        GraphicsQuality = (OptionGraphicSettingWindow.GraphicsQuality)PlayerPrefs.GetInt("OptionGraphicQuality");
        if(GraphicsQuality == 0)
        {
            GraphicsQuality = OptionGraphicSettingWindow.GraphicsQuality.HIGH;
        }

        // The same 0-means-unsaved rule applies here, falling back to ALL.
        effDrawSetting = (OptionGraphicSettingWindow.EffectDraw)PlayerPrefs.GetInt("OptionGraphicEffect");
        if(effDrawSetting == 0)
        {
            effDrawSetting = OptionGraphicSettingWindow.EffectDraw.ALL;
        }

        // Any stored value other than 1 turns damage effects off; a missing key reads as 1, so
        // they are on.
        dmgEffDrawFlag = (PlayerPrefs.GetInt("OptionDamageEffect", 1) == 1) ? true : false;

        // 0 again means unsaved and becomes ALL.
        dmgDrawSetting = (OptionGraphicSettingWindow.DamageDraw)PlayerPrefs.GetInt("OptionGraphicDamage");
        if (dmgDrawSetting == 0)
        {
            dmgDrawSetting = OptionGraphicSettingWindow.DamageDraw.ALL;
        }

        // Unlike the settings above, a missing key keeps 0 as the enum value, with no fallback.
        PvDamageDispSetting = (OptionGraphicSettingWindow.PvAttackDamageDisp)PlayerPrefs.GetInt(OptionGraphicSettingWindow.GRA_PVATK_DAMAGE_DISP_PREFS_KEY, 0);

        // The default of -1 marks an unsaved value; only positive values are used, and zero or
        // negative fall back to PARTY, both through the setter.
        int pet_disp = PlayerPrefs.GetInt(OptionGraphicSettingWindow.GRA_PET_DISP_PREFS_KEY, -1);
        if(pet_disp > 0)
        {
            PetDispSetting = (OptionGraphicSettingWindow.PetDisp)pet_disp;
        }
        else
        {
            PetDispSetting = OptionGraphicSettingWindow.PetDisp.PARTY;
        }
    }

    /// <summary>
    /// Real time and server time at the moment the application paused, read back by
    /// SyncAnimationPause on resume.
    /// </summary>
    private float sleepStartTime { get;set; }
    private DateTime sleepStartDateTime { get;set; }
    /// <summary>
    /// マップ単位で時間同期しているアニメーション
    /// </summary>
    /// 
    public SyncTimeAnimation syncTimeAnimation { get; set; }
    public bool isRoomEdit { get; set; }//my room edit flag

    private void Update()
    {
        // Runs only while logged in; each switch condition that fires sends a "switch" command
        // with its id.
        if(netManager.isLogin == true)
        {
            // パーティーやギルドなどで利用するキーを監視、発動されたらコマンドを投げる
            switchConditionManager.CheckCondition((int switch_id) => {GameCommandApi.RequestCommand("switch", switch_id);});

            // フィールドオブジェクトの位置同期
            fieldObjectManager.Update();

        }
    }

    private void OnApplicationPause(bool isPause)
    {
        // Pause and resume are passed on, so map animations can be synced to server time again
        // after sleeping.
        SyncAnimationPause(isPause);
    }


    //ACショップ案内処理
    public static IEnumerator ACShopOpenInventoryFullOnTask()
    {
        int item_id = 0;
        bool isYes = false;
        string message = string.Empty;

        // Guards against a second run while one is open; every exit below clears the flag again.
        if (IsOpenGuideInventoryACShop == true) yield break;

        IsOpenGuideInventoryACShop = true;

        //持ち物の最大数と現在の所持数を取得
        int bagFrameMax = 0;
        int bagFrameUse = 0;
        int bagWeight = 0;
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
        {
            // Frame capacity and used frames; when used reaches the maximum, the bag counts as
            // full.
            bagFrameMax = obj.inBagFrameCount;
            bagFrameUse = obj.inBagItemCount;

            // Bag weight is the sum of weight times count; for example 3 of an item weighing 5 add
            // 15.
            for( int i = 0; i < obj.inBagItemCount; ++i)
            {
                var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(obj.inBag[i].itemNo);
                bagWeight += item.weight * obj.inBag[i].itemCount;
            }
        });

        int bagWeightMax = 0;
        //最大重量を取得
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((ChrStatResponsePacket obj) =>
        {
            // Maximum carry weight, compared against the summed bag weight below.
            bagWeightMax = obj.inMaxWeight;

        }, new ChrStatRequestPacket());

        //案内するアイテムを判定
        //持ち物数
        if(bagFrameMax <= bagFrameUse)
        { 
            // Frames are checked before weight, so when both are full the frame item is the one
            // offered; for example 50 of 50 frames used picks ACShopItemIdBagFrame.
            item_id = AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagFrame;
            message = StringTable.GetStringTable(StringTable.TableData.AC_SHOP_GUIDE_INV_FRAME);
        }
        //所持重量
        else if (bagWeightMax <= bagWeight)
        {
            item_id =  AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdBagWeight; 
            message = StringTable.GetStringTable(StringTable.TableData.AC_SHOP_GUIDE_INV_WEIGHT);
        }
        else
        {
            // Neither limit is reached, so there is nothing to guide; clear the flag and stop.
            IsOpenGuideInventoryACShop = false;
            yield break;
        }

        ItemElement itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_id);
        // A shop item id with no item row gives no name to show, so the guide stops.
        if (itemElem == null)
        {
            IsOpenGuideInventoryACShop = false;
            yield break;
        }

        // Waits for the yes/no answer; the message puts the item's name into the frame or weight
        // text chosen above.
        yield return CommonUtilBase.StartCoroutine(CommonApiBase.YesNoDialogTask((bool obj) =>
        {
            isYes = obj;

        }, StringTable.GetStringTable(StringTable.TableData.AC_SHOP_GUIDE_TITLE),
            StringTable.GetStringTable(StringTable.TableData.AC_SHOP_GUIDE_COMMENT) + "\n" + string.Format(message, itemElem.jpName),
            "[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.SystemUI16_YES),
            StringTable.GetStringTable(StringTable.TableData.SystemUI16_NO), true, null));

        // A refusal ends the guide without opening the shop.
        if (isYes == false)
        {
            IsOpenGuideInventoryACShop = false;
            yield break;
        }

        // Opens the paid shop at the guided item; its close callback does nothing.
        PaidShopManager.Create((GameConstants.WindowResult obj) =>
        {
            //クローズしたら(特に未処理)
        }, PaidShopCategory.Shop, item_id);

        // Cleared right after PaidShopManager.Create returns, not from the close callback.
        IsOpenGuideInventoryACShop = false;
    }

    public static void Reset()
    {
        // Clears the per-field managers and state, and the bag-full flag, so the next full-bag
        // notice shows its text and movie again.
        fieldPlayerManager.Reset();
        npcManager.Reset();
        effectManager.Reset();
        portalManager.Reset();
        objectManager.Reset();
        AssetBundleManager.inst.Reset();
        currentField = null;
        roomDetailInfo = null;
        ResetInventoryNotifyFullMessage();

        GameSystem.inst.guideLineManager.Reset();
        serverTimeManager.Reset();
        noticeSaleExec.ResetIcon();
        shaders.Reset();
    }


    //ネームプレート表示
    public void ReserveMapNamePlateShow( string in_mapName, float startTime )
    {
        // ギルド農場はCh表示無し
        if (m_isChannelDisp == true)
        {
            // Ch表示追加
            in_mapName = in_mapName + " ch" + NetManager.inst.channelNo;
        }

        // With the channel shown, "Town" on channel 3 becomes "Town ch3" before the text is set.
        GameObject namePlate = UGUI.UIUtil.CreateUI("UGUI/MapNamePlate/MapNamePlate", Layer.PLATE);
        namePlate.GetComponentInChildren<UnityEngine.UI.Text>().text = UGUI.UIUtil.GetModifiedMessage(in_mapName);

        uTools.Tweener plateTween = namePlate.GetComponent<uTools.Tweener>();
        plateTween.PlayForward();
        // Destroyed after the tween's delay plus duration, so the plate is removed once its
        // animation has played.
        Destroy(namePlate, plateTween.delay + plateTween.duration);
    }

    //持ち物いっぱいメッセージ
    public static void ShowInventoryNotifyFullMessage()
    {
        // Shows the text and movie once, until the flag is reset; isBagFull is set at the same
        // time.
        if (!finishingInventoryNotifyFull)
        {
            UGUI.InformTextWindow.ShowText("[FF6060]" + StringTable.SystemUI13 + "\n" + StringTable.SystemUI14, false);
            finishingInventoryNotifyFull = true;
            GameSystem.inst.isBagFull = true;

            // ムービー呼び出し(持ち物がいっぱいになり、通知されたとき)
            {
                AppMovieSystem messageBox = AppMovieSystem.GetInstance();
                messageBox.HandleRequest(MovieSystem.Phenomenon.BagFull, 0);
            }
        }

        // A guide interval in days from the platform settings; zero or less turns the shop guide
        // off completely.
        int bagAlertInterval = AvabelSetting.Instance.GetDataOnPlatform().ACShopGuideDaysInventory;

        if (IsOpenGuideInventoryACShop == false && bagAlertInterval > 0)
        {
            //案内を表示するか
            bool isGuide = false;

            //前回の案内から一定期間たっているか
            string timestr = PlayerPrefs.GetString("GuideInventoryACShopTime");
            DateTime time;
            // A missing or unreadable stored time always guides; otherwise whole days since then
            // must reach the interval, for example a mark stored three days ago at midnight with
            // an interval of 3.
            if (DateTime.TryParse(timestr, out time))
            {
                if ((DateTime.Now - time).Days >= bagAlertInterval)
                {
                    isGuide = true;
                }
            }
            else
            {
                isGuide = true;
            }

            if(isGuide == true)
            {
                // Stores today's date at midnight as the new mark, even when IgnoreACShop stops
                // the guide below.
                PlayerPrefs.SetString("GuideInventoryACShopTime", System.DateTime.Today.ToString());
            }

            // The guide starts only when the platform does not ignore the AC shop.
            if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop == false && isGuide == true)
            {
                //案内表示
                CommonUtilBase.StartCoroutine(ACShopOpenInventoryFullOnTask());
            }
        }
    }

    public static void ResetInventoryNotifyFullMessage()
    {
        finishingInventoryNotifyFull = false;
    }

    // two floor stage
    public static bool isDualFloorField
    {
        get
        {
            // False while no field is loaded.
            return ((currentField != null) ? currentField.is_dual_floor : false);
        }
    }

    // fixed shortcut
    public static bool isFixedShortcutField
    {
        get
        {
            bool is_fixed = false;
            if (currentField != null)
            {
                // Counts as fixed when the field has a non-zero fixedShortcutNo or a
                // fixedShortcutSettingsData row for its field number.
                is_fixed = ((currentField.fixedShortcutNo != 0) || (GlobalResources.GLOBAL_RESOURCES.fixedShortcutSettingsData.find(currentField.field_no) != null));
            }
            return is_fixed;
        }
    }

    public void CheckChannelDisp()
    {
        // GuildRoomMapNo is read only while the cached value is 0; a non-numeric value is stored
        // as 0, so it is read again on the next call.
        if( m_GuildRoomConst == 0)
        {
            ConstElement contst = GlobalResources.GLOBAL_RESOURCES.constData.Find("GuildRoomMapNo");
            if (!string.IsNullOrEmpty(contst.value[0]) && !int.TryParse(contst.value[0], out m_GuildRoomConst))
            {
                m_GuildRoomConst = 0;
            }
        }

        // The channel is shown only when every check holds: field number under 30000, a PVP field
        // rule, not a siege or after-siege field, not a WvW server, not the player's room, no
        // guild farm controller and not the guild room map; for example field 30500 hides it.
        if ( netManager.channelFieldNo < 30000 && //チャレンジエリア外
            currentField.field_rule == FieldVsRule.PVP &&
            !TowerAttackController.CheckSiegeField(netManager.channelFieldNo) && //タワー戦中の攻城戦フィールド外
            !TowerAttackController.CheckAfterSiegeField(netManager.channelFieldNo) &&   //タワー戦攻城戦後の島に移動したフィールド外
            !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) &&           //WvWの島
            !MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(netManager.channelFieldNo) &&  //マイルーム
            GuildRoomFarmController.instance == null &&     //ギルド農場(LinkServerInfo が取得できておらずに判定できないため)
             m_GuildRoomConst != netManager.channelFieldNo)  //ギルド農場(LinkServerInfo が取得できておらずに判定できないため)
        {
            m_isChannelDisp = true;
        }
        else
        {
            m_isChannelDisp = false;
        }
    }

    /// <summary>
    /// マップ単位で時間同期するアニメーションの検索とシーク
    /// </summary>
    /// <param name="mapObject"></param>
    public void SyncMapAnimation( GameObject mapObject )
    {
        //同期オブジェクト取得
        syncTimeAnimation = mapObject.GetComponentInChildren<SyncTimeAnimation>();
        // Takes the first SyncTimeAnimation under the map and drops it when its cycle length is
        // zero or less or it has no animations, so a later pause or resume does nothing.
        if ( syncTimeAnimation )
        {
            if ( syncTimeAnimation.timeSec <= 0 || syncTimeAnimation.animations.Length <= 0 )
            {
                syncTimeAnimation = null;
                return;
            }

            // Uses the server's emulated time, so every client seeks to the same point in the
            // cycle.
            DateTime nowtime = serverTimeManager.EmulationTime;
            float time = GetSyncTime( nowtime, syncTimeAnimation.timeSec );
            SyncMapAnimation( syncTimeAnimation, time );
        }
    }

    /// <summary>
    /// 時間シンク
    /// </summary>
    /// <param name="component"></param>
    /// <param name="time"></param>
    private void SyncMapAnimation( SyncTimeAnimation component, float time )
    {
        // Seeks every animation of the component to the same time.
        CommonUtil.SeekToAnimations( component.animations, time );
    }

    /// <summary>
    /// 時間シンク用の時刻を生成する
    /// </summary>
    /// <param name="baseDateTime"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    private float GetSyncTime( DateTime baseDateTime, float length )
    {
        // Counts only minutes, seconds and milliseconds, so the value restarts at 0 each hour; for
        // example 12:34:56.500 gives 2096.5, and a cycle of 100 gives 96.5.
        float time = (( (float)baseDateTime.Minute * 60.0f ) + (float)baseDateTime.Second + ((float)baseDateTime.Millisecond * 0.001f) );
        return time % length;
    }

    /// <summary>
    /// 同期アニメーションのポーズ処理
    /// </summary>
    /// <param name="pause"></param>
    private void SyncAnimationPause( bool pause )
    {
        // Without a synced map animation there is nothing to record or sync.
        if ( !syncTimeAnimation )
        {
            return;
        }
        // ポーズ時の時間を記録
        if ( pause )
        {
            // Records both clocks at sleep, because the server time may not move on while paused.
            sleepStartTime = Time.realtimeSinceStartup;
            sleepStartDateTime = serverTimeManager.EmulationTime;
        }
        // 復帰時、同期させる
        else
        {
            // Adds the real time slept to the server time saved at pause; for example a pause at
            // 10:00:00 lasting 90 seconds syncs to 10:01:30.
            float total = Time.realtimeSinceStartup - sleepStartTime;
            DateTime tempDateTime = sleepStartDateTime.AddSeconds( total );
            SyncMapAnimation( syncTimeAnimation, GetSyncTime( tempDateTime, syncTimeAnimation.timeSec ) );
        }
    }
}
