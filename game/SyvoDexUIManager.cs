/*
 * Keeps the item lists behind the market screens and runs the server exchanges that move items and
 * points to and from the market. Awake builds one list per ItemKind and Start opens the select
 * window. The deposit and retrieve window coroutines first fill those lists through DepositInit or
 * RetrieveInit, then open a window whose close callback reopens the select window. ItemDepositTask
 * and ItemRetrieveTask send one request each, rebuild the lists on success and show the result.
 * ExecSendKp and AllDelete end the screen by destroying this object and showing the main UI again.
 */
using static GameConstants;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// アソビマーケットマネージャー
/// </summary>
public class SyvoDexUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance; the screen's windows reach the lists
    /// and tasks through it.
    /// </summary>
    public static SyvoDexUIManager inst;

    /// <summary>
    /// Pairs a bag entry with a market serial code; only RetrieveInit fills serialCode, so deposit
    /// entries keep an empty string.
    /// </summary>
    public struct SyvoDexData
    {
        public InventoryListResponsePacket.Bag bag;
        public string serialCode;

        /// <summary>
        /// Used by DepositInit, where no serial code exists yet.
        /// </summary>
        public SyvoDexData( InventoryListResponsePacket.Bag bag )
        {
            this.bag = bag;
            this.serialCode = string.Empty;
        }
    }

    /// <summary>
    /// Awake creates one list for each value from ALL up to but not including MAX; MAX is only the
    /// count and has no list.
    /// </summary>
    public enum ItemKind
    {
        ALL = 0,
        USE,
        WEAPON,
        CLOTH,
        AVA_WEAPON,
        AVA_CLOTH,
        COLLECT,
        /// <summary>
        /// SORT_FILTER has a list, but AddItemDic never adds to it.
        /// </summary>
        SORT_FILTER, // 並び替え用、ソートしない項目を入れる
        MAX,
    };

    private bool isWait = false;
    public bool IsWait { get { return isWait; } set { isWait = value; } }

    /// <summary>
    /// ALL holds every entry; each category list holds copies of the entries of that kind, since
    /// SyvoDexData is a struct.
    /// </summary>
    private CompactDictionary<ItemKind, List<SyvoDexData>> itemDic;

    /// <summary>
    /// Builds a new array on every call, in the order entries were added, which follows their
    /// position in the server's list.
    /// </summary>
    public InventoryListResponsePacket.Bag[] GetItemBagInfos()
    {
        return itemDic[ItemKind.ALL].Select( m => m.bag ).ToArray();
    }

    public List<InventoryListResponsePacket.Bag> GetItemBagInfos( ItemKind kind )
    {
        return itemDic[kind].Select( m => m.bag ).ToList();
    }

    public int GetItemBagInfosCount(ItemKind kind)
    {
        return itemDic[kind].Count;
    }

    /// <summary>
    /// Returns the live ALL list, not a copy; the next DepositInit or RetrieveInit clears and
    /// refills the same list object.
    /// </summary>
    public List<SyvoDexData> GetSyvoDexData()
    {
        return itemDic[ItemKind.ALL];
    }

    /// <summary>
    /// 全てのアイテムのリストをクリアにします
    /// </summary>
    private void AllListClear()
    {
        // Lists are cleared in place rather than replaced, so references handed out earlier stay
        // valid but become empty.
        foreach ( var item_data in itemDic.Values )
        {
            item_data.Clear();
        }
    }

    /// <summary>
    /// Every entry goes into ALL and into at most one category; for example a weapon gives ALL and
    /// WEAPON one entry each. A kind that matches no case shows up only in ALL.
    /// </summary>
    private void AddItemDic( SyvoDexData item )
    {
        // 全てリストに追加する
        itemDic[ItemKind.ALL].Add( item );

        // 該当するリストに追加する
        switch ( (InventoryItemKind)item.bag.itemElement.itemKind )
        {
            case InventoryItemKind.Weapon:
                itemDic[ItemKind.WEAPON].Add( item );
                break;

            case InventoryItemKind.Cloth:
                itemDic[ItemKind.CLOTH].Add( item );
                break;

            case InventoryItemKind.UseItem:
                itemDic[ItemKind.USE].Add( item );
                break;

            case InventoryItemKind.CollectItem:
                itemDic[ItemKind.COLLECT].Add( item );
                break;

            case InventoryItemKind.AvaWeapon:
                itemDic[ItemKind.AVA_WEAPON].Add( item );
                break;

            case InventoryItemKind.AvaCloth:
                itemDic[ItemKind.AVA_CLOTH].Add( item );
                break;
        }
    }

    private void Awake()
    {
        inst = this;
        // Hidden until allDelete turns it back on.
        UIManager.MainUIVisible = false;

        itemDic = new CompactDictionary<ItemKind, List<SyvoDexData>>();
        // With ALL = 0 through SORT_FILTER = 7 and MAX = 8, this creates eight lists, so every
        // indexer use with a real kind finds a list.
        for ( int i = 0; i < (int)ItemKind.MAX; ++i )
        {
            itemDic.Add( (ItemKind)i, new List<SyvoDexData>() );
        }
    }

    void Start()
    {
        // Runs after Awake, so itemDic exists before the select window can query it.
        CreateSelectWindow();
    }

    /// <summary>
    /// アソビマーケットウィンドウを作成する
    /// </summary>
    public void CreateSelectWindow()
    {
        SyvoDexSelectWindow.Create();
    }

    /// <summary>
    /// 預ける画面を表示する
    /// </summary>
    /// <returns></returns>
    public IEnumerator CreateDepositWindow()
    {
        CommonUtilBase.CreateConnectDialog();
        // Uses the default isBag of true, so this window always lists the bag and not storage.
        yield return DepositInit();
        CommonUtilBase.DeleteConnectDialog();
        SyvoDexDepositWindow.Create( ( GameConstants.WindowResult res ) =>
        {
            CreateSelectWindow();
        } );
    }

    /// <summary>
    /// 受け取る画面を表示する
    /// </summary>
    /// <returns></returns>
    public IEnumerator CreateRetrieveWindow()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return RetrieveInit();
        CommonUtilBase.DeleteConnectDialog();
        SyvoDexRetrieveWindow.Create( ( GameConstants.WindowResult res ) =>
        {
            CreateSelectWindow();
        } );
    }

    /// <summary>
    /// アソビマーケットから Achive Point のポイントを送る処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator ExecSendKp()
    {
        CommonUtilBase.CreateConnectDialog();
        SyvodexGetKpResponsePacket kpResponse = null;
        // Reads the current point total first so the confirmation can show it.
        yield return NetManager.inst.ExchangePacket<SyvodexGetKpResponsePacket>( obj => kpResponse = obj, new SyvodexGetKpRequestPacket() );
        CommonUtilBase.DeleteConnectDialog();

        bool isSend = false;
        YesNoExec window = YesNoExec.Create( ( bool result ) => isSend = result, 
            StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_title ),
            string.Format( StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_description ), kpResponse.kp ) );
        window.SetButtonText( StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_btn_yes ), StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_btn_no ) );

        // A destroyed Unity object compares equal to null, so this waits until the player closes
        // the dialog.
        yield return new WaitUntil( () => !window );

        // 送らない場合は削除して、下の処理へは行かない
        if ( !isSend )
        {
            // Declining closes the whole screen without sending the sync request.
            AllDelete();
            yield break;
        }

        var response = default( SyvodexAchivePointSyncResponsePacket );
        yield return NetManager.inst.ExchangePacket<SyvodexAchivePointSyncResponsePacket>( obj => response = obj, new SyvodexAchivePointSyncRequestPacket() );
        
        string resultTitle = string.Empty;
        string resultMsg = string.Empty;

        // Every listed result shares one title; any other result leaves both strings empty, and
        // the dialog is still shown with them.
        switch ( response.result )
        {
            case ServerApiResult.OK:
                resultTitle = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_title );
                resultMsg = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_a_success );
                break;
            case ServerApiResult.KEY_COUNT_FULL:
                resultTitle = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_title );
                resultMsg = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_a_noassist );
                break;
            case ServerApiResult.OVER_KP_COUNT:
                resultTitle = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_title );
                resultMsg = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_a_overkp );
                break;
            case ServerApiResult.UNDER_KP_COUNT:
                resultTitle = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_title );
                resultMsg = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_a_lowkp );
                break;
            case ServerApiResult.EXPIRED_RESPONSE:
                resultTitle = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_title );
                resultMsg = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_a_timeover );
                break;
            case ServerApiResult.EXPIRED_LOGIN:
                resultTitle = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_title );
                resultMsg = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_a_failedlogin );
                break;
            case ServerApiResult.NO_CERTIFICATION:
                resultTitle = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_title );
                resultMsg = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_a_syvodexlogin );
                break;
            case ServerApiResult.SYVODEX_SERVICE_INACTIVE:
                resultTitle = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_q_title );
                resultMsg = StringTable.GetStringTable( StringTable.TableData.syvodex_kp_a_maintenance );
                break;
            case ServerApiResult.ABUSTE_ACCOUNT:
                resultTitle = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_q_title);
                resultMsg = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_abuste);
                break;
        }
            
        // The callback ignores the button result; the dialog is only there to hold the coroutine
        // until it is closed.
        OkWindowExec okWindow = OkWindowExec.Create( ( bool res ) => { return; }, resultTitle, resultMsg);
        yield return new WaitUntil( () => !okWindow );
        // Whatever the outcome, the screen is closed once the result has been read.
        AllDelete();
    }

    /// <summary>
    /// アソビマーケットに預けるアイテムの初期化
    /// </summary>
    /// <returns></returns>
    public IEnumerator DepositInit( bool isBag = true )
    {
        // Stored so later refreshes after a deposit re-read the same source this call used.
        isInventoryIsBag = isBag;

        AllListClear();

        InventoryListResponsePacket.Bag[] bags = null;

        if ( isInventoryIsBag )
        {
            // true reads the inventory bag, false reads storage through the garage listing.
            yield return CommonApi.GetInventoryItemListStart( ( InventoryListResponsePacket inventory ) =>
            {
                bags = inventory.inBag;
            } );
        }
        else
        {
            yield return CommonApi.ListupSyvoDexItemGarageStart( ( GarageListResponsePacket garage ) =>
            {
                bags = garage.dataS;
            } );
        }

        // index keeps the position in the server array even when earlier entries are skipped, so
        // indexes can have gaps: if entry 1 is unknown, the kept entries get 0 and 2.
        for (var index = 0; index < bags.Length; ++index)
        {
            var item = bags[index];
            var item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
            if (item_element == null)
            {
                // Entries with no item master data are dropped.
                continue;
            }

            if (!item.enable_syvodex)
            {
                continue;
            }

            // Must be set before AddItemDic, which sorts by itemElement.itemKind.
            item.itemElement = item_element;
            item.index = index;

            AddItemDic(new SyvoDexData( item ) );
        }
    }

    /// <summary>
    /// アソビマーケットから受け取るアイテムの初期化
    /// </summary>
    /// <returns></returns>
    public IEnumerator RetrieveInit()
    {
        // If the server result is not OK, nothing is added and every list stays empty.
        AllListClear();

        var bags = new List<SyvoDexData>();

        yield return NetManager.inst.ExchangePacket<SyvodexItemListResponsePacket>( res =>
        {
            if ( res.result == ServerApiResult.OK )
            {
                foreach ( var item in res.retrieveItems )
                {
                    // itemNo, itemCount and serialCode come from the server; itemElement and index are
                    // filled in the loop below.
                    var data = new SyvoDexUIManager.SyvoDexData();
                    data.bag.itemNo = item.itemNo;
                    data.bag.itemCount = item.itemCount;
                    data.serialCode = item.serialCode;
                    bags.Add( data );
                }
            }
        }, new SyvodexItemListRequestPacket() );

        // Runs only after the exchange has finished, because the call above is yielded.
        for ( var index = 0; index < bags.Count; ++index )
        {
            // item is a copy of the struct; the copy is changed and that changed copy is what
            // AddItemDic stores.
            var item = bags[index];

            var item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.bag.itemNo);
            if (item_element == null)
            {
                continue;
            }

            item.bag.itemElement = item_element;
            // index is the position in the list built above, not in any inventory.
            item.bag.index = index;

            AddItemDic( item );
        }
    }

    /// <summary>
    /// Asks for confirmation, then deposits by unique item number; on success the lists are rebuilt
    /// and okResult runs before the result dialog appears.
    /// </summary>
    public IEnumerator ItemDepositTask(InventoryListResponsePacket.Bag item, System.Action okResult)
    {
        bool isDeposit = false;
        var ynw = YesNoExec.Create((bool res) => isDeposit = res, StringTable.GetStringTable(StringTable.TableData.syvodex_deposit_q_title), StringTable.GetStringTable(StringTable.TableData.syvodex_deposit_q_description));
        // A UnityEngine.Object converts to true while it is alive, so this waits until the dialog
        // is closed.
        yield return new WaitWhile(() => ynw);

        if (!isDeposit)
        {
            yield break;
        }

        ItemElement item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        // An item with no master data only triggers a refresh, with no request and no dialog.
        if (item_element == null)
        {
            yield return DepositInit(isInventoryIsBag);
            yield break;
        }

        var result = default(ServerApiResult);
        // Stays open through the refresh in the OK case and is removed only once the result
        // strings are chosen.
        CommonUtilBase.CreateConnectDialog();
        yield return NetManager.inst.ExchangePacket<SyvodexDepositResponsePacket>(obj => result = obj.result, new SyvodexDepositRequestPacket(item.itemUniqueNo));

        var title = string.Empty;
        var message = string.Empty;

        switch (result)
        {
            case ServerApiResult.OK:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_deposit_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_deposit_a_success);

                // 画面を更新し、OK結果などを書き出す
                yield return DepositInit(isInventoryIsBag);
                // Called after the lists are rebuilt, so the caller can redraw from the new
                // contents.
                okResult();
                break;

            // Error titles use the point-sync title; KEY_COUNT_FULL gets the deposit-specific
            // message, the rest reuse the point-sync messages, and unlisted results leave both
            // empty.
            case ServerApiResult.KEY_COUNT_FULL:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_deposit_a_unknown);
                break;
            case ServerApiResult.EXPIRED_LOGIN:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_failedlogin);
                break;
            case ServerApiResult.UNDER_KP_COUNT:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_lowkp);
                break;
            case ServerApiResult.OVER_KP_COUNT:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_overkp);
                break;
            case ServerApiResult.ABUSTE_ACCOUNT:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_abuste);
                break;
            case ServerApiResult.EXPIRED_RESPONSE:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_timeover);
                break;
            case ServerApiResult.NO_CERTIFICATION:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_syvodexlogin);
                break;
            case ServerApiResult.SYVODEX_SERVICE_INACTIVE:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_maintenance);
                break;
        }
        CommonUtilBase.DeleteConnectDialog();

        OkWindowExec okw = OkWindowExec.Create((bool res) => { return; }, title ,message );

        yield return new WaitWhile(() => okw);

        yield break;
    }

    /// <summary>
    /// Retrieves by the serial code that RetrieveInit stored, with no confirmation step; on success
    /// the lists are rebuilt and okResult runs before the dialog.
    /// </summary>
    public IEnumerator ItemRetrieveTask(string serialCode, System.Action okResult)
    {
        var result = default(ServerApiResult);
        CommonUtilBase.CreateConnectDialog();
        yield return NetManager.inst.ExchangePacket<SyvodexRetrieveResponsePacket>(obj => result = obj.result, new SyvodexRetrieveRequestPacket(serialCode));

        var title = string.Empty;
        var message = string.Empty;

        switch (result)
        {
            // These three results share the same error message.
            case ServerApiResult.NO_SUCH_KEY:
            case ServerApiResult.ALREADY_FINISHED:
            case ServerApiResult.KEY_COUNT_FULL:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_retrieve_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_retrieve_a_error);
                break;

            case ServerApiResult.OK:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_retrieve_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_retrieve_a_success);

                // 画面を更新し、OK結果などを書き出す
                yield return RetrieveInit();
                okResult();
                break;

            case ServerApiResult.ABUSTE_ACCOUNT:
                title = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_title);
                message = StringTable.GetStringTable(StringTable.TableData.syvodex_kp_a_abuste);
                break;
        }

        CommonUtilBase.DeleteConnectDialog();
        OkWindowExec okw = OkWindowExec.Create((bool res) => { return; }, title, message);

        // Waits for the result dialog to close before the coroutine ends.
        yield return new WaitWhile(() => okw);
    }

    public void AllDelete()
    {
        allDelete();
    }

    /// <summary>
    /// 全削除
    /// </summary>
    private void allDelete()
    {
        // Undoes the hiding done in Awake.
        UIManager.MainUIVisible = true;
        // Removes the object at once rather than at the end of the frame.
        Object.DestroyImmediate( gameObject );
    }

    // The inventory is the "Inventory" area, and false is the "Vault" area.
    private bool isInventoryIsBag = true;
}
