/*
 * Confirms use of a purchased revival item while the player is dead. On confirm, it finds the
 * item's mail in the shop mail group, claims one unit into the bag, looks up that item's unique
 * inventory number and sends a use request, reviving the player on success. Create instantiates
 * the prefab and calls Init, which stores the callback and fills the labels, icon and frame from
 * the item record. m_IsItemBuy marks the running network sequence so Update and the back key stay
 * idle. The window closes after calling m_Result with OK on revival or when the player is alive,
 * Non when the mail or bag entry is not found, and BACK when the use request fails.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 復活アイテム購入確認ダイアログ.
/// </summary>
public class RevivalItemBuyEnterWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;           // タイトルラベル
    [SerializeField]
    private UILabel m_EnterButtonLabel;     // 決定ボタンラベル
    [SerializeField]
    private UILabel m_TextLabel;            // テキストラベル

    [SerializeField]
    private UILabel m_BuyItemNameLabel;     // アイテム購入名ラベル
    [SerializeField]
    private UISprite m_BuyItemIconTexture;  // アイテム購入アイコン画像

    [SerializeField]
    private UISprite m_BuyItemFrameTexture;  // アイテム購入アイコン枠画像

    /// <summary>
    /// Item record found from product_item_id in Init. Its itemNo is what both the mail search and
    /// the bag search match on.
    /// </summary>
    private ItemElement m_Element;          // 復活アイテム情報

    private int m_ProductId;                // 復活アイテム購入ID

    /// <summary>
    /// True from the start of ReviveTask until the sequence ends. While it is true, Update does not
    /// auto-close the window and OnBackKey is ignored.
    /// </summary>
    private bool m_IsItemBuy;           // アイテム購入中フラグ

    /// <summary>
    /// Set before Destroy on the closing paths. Destroy only takes effect later in the frame, so
    /// without this flag Update could still report OK a second time.
    /// </summary>
    private bool m_isDestroy;           // 削除フラグ

    /// <summary>
    /// Invoked without a null check here and in Update, so Create must receive a non-null action.
    /// </summary>
    public System.Action<GameConstants.WindowResult> m_Result; // 結果報告

    private ACShopProductData m_ItemProductData;    // 復活アイテム商品情報

    /// <summary>
    /// インスタンス化処理.
    /// </summary>
    /// <param name="res">結果通知</param>
    /// <param name="product_id">アイテム購入商品ID</param>
    /// <param name="product_item_id">アイテム購入商品アイテムID</param>
    /// <param name="productData">アイテム商品情報</param>
    public static RevivalItemBuyEnterWindow Create(Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
    {
        // Init must run right after creation because Update calls m_Result from the first frame
        // on.
        var recoveryConfirm = CommonApiBase.CreateUi
        (
            GameConstants.UI_ROOT_PATH,
            "ui/ReturnHomePointDialog/RevivalItemBuyEnterWindow"
        ).GetComponent<RevivalItemBuyEnterWindow>();

        recoveryConfirm.Init(res, product_id, product_item_id, productData);

        return recoveryConfirm;
    }

    protected override void Awake()
    {
        base.Awake();
        SetFocus();
    }

    /// <summary>
    /// Closes the window by itself when the player is alive and no purchase is running, for example
    /// after a revival by another route. This also happens on the first frame if the window is
    /// opened for a living player.
    /// </summary>
    protected virtual void Update()
    {
        // アイテム購入中でなく、死んでいない場合は結果を通知して閉じる
        if (!m_IsItemBuy && !m_isDestroy && !PlayerController.inst.IsDead)
        {
            m_Result(GameConstants.WindowResult.OK);
            if (null != gameObject)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="res">結果通知</param>
    /// <param name="product_id">アイテム購入商品ID</param>
    /// <param name="product_item_id">アイテム購入商品アイテムID</param>
    /// <param name="data">アイテム商品情報</param>
    private void Init(Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData data)
    {
        m_Result = res;

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SYSTEM_1688);    // 特殊復活アイテムの購入
        m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_10);

        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.SYSTEM_1178);     // 復活アイテムを購入しますか？
        // The result of find is used without a null check for the name, icon and kind, so
        // product_item_id must name an existing item.
        m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(product_item_id);
        // The quantity format is filled with 1, matching the single unit claimed from the mail
        // later.
        m_BuyItemNameLabel.text = m_Element.jpName + " " + String.Format(StringTable.GetStringTable(StringTable.TableData.SYSTEM_2651), 1);  // 〜×1個

        // アイテムのスプライトセット
        AtlasResources.inst.SetItemSpriteAtlas(m_BuyItemIconTexture, m_Element.iconPath);
        // The frame takes the atlas the icon was just given, so this must follow
        // SetItemSpriteAtlas for the frame sprite names to be looked up in that atlas.
        m_BuyItemFrameTexture.atlas = m_BuyItemIconTexture.atlas;
        // Items whose itemKind is 6 or 7 get the blue frame; every other kind gets the silver one.
        if (m_Element.itemKind != 6 && m_Element.itemKind != 7)
        {
            // 枠をシルバーに
            m_BuyItemFrameTexture.spriteName = "waku";
        }
        else
        {
            // 枠をブルーに
            m_BuyItemFrameTexture.spriteName = "waku_blue";
        }

        // ウィンドウ表示位置調整
        this.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);

        m_ProductId = product_id;
        m_ItemProductData = data;
    }

    /// <summary>
    /// 復活アイテム使用タスク
    /// </summary>
    private IEnumerator ReviveTask(int product_id)
    {
        // Set before the first request so that Update and the back key stay idle even while the
        // mail list is still loading.
        m_IsItemBuy = true;

        // オンライン処理
        yield return OnlineReviveTask();
    }

    /// <summary>
    /// オンラインの場合の処理.
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator OnlineReviveTask()
    {
        // The connect dialog opened here is closed on every exit path before an error dialog
        // appears or the window closes.
        CommonUtilBase.CreateConnectDialog();

        // メールの取得
        MailInfo? mailInfo = null;
        // Only the first shop-group mail that has attachments and whose attached item number
        // equals m_Element.itemNo is chosen. Any other matching mails are left untouched.
        yield return CommonApi.MailLoadListStart(
        // メール情報選択処理
        dst =>
        {
            // 検索用メールリスト作成と受け取り
            foreach (MailInfo info in dst)
            {
                if (info.appended_item_count > 0
                    && info.appended_item_no == m_Element.itemNo)
                {
                    // 復活アイテムメール
                    mailInfo = info;
                    break;
                }
            }
        }, MailGroup.GROUP_SHOP);

        // No matching mail, including an empty mail list, shows an error dialog; its OK handler
        // reports Non and closes the window.
        if (null == mailInfo)
        {
            CommonUtilBase.DeleteConnectDialog();
            // Errorになった
            OkWindowExec.Create(
                (bool res) =>
                {
                    m_Result(GameConstants.WindowResult.Non);
                    m_isDestroy = true;
                    m_IsItemBuy = false;
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_1179),   // 復活アイテムの受け取りに失敗しました。
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_1180),   // お手数ですがもう一度やり直してください。
                true, false);

            yield break;
        }

        // メール受け取り処理
        yield return CommonApi.MailGainItemStart(
        dst =>
        {
        }, MailGroup.GROUP_SHOP, mailInfo.Value.mail_no, 1);


        // メール受け取りした復活アイテムの一意のIDを取得する
        InventoryListResponsePacket.Bag? item = null;
        // The bag is searched by item number, not by anything taken from the mail. The first bag
        // entry with that number supplies the unique number for the use request.
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
        {
            foreach (var bag in obj.inBag)
            {
                if (bag.itemNo == m_Element.itemNo)
                {
                    item = bag;
                    break;
                }
            }
        });

        if (null == item)
        {
            CommonUtilBase.DeleteConnectDialog();
            // Errorになった
            OkWindowExec.Create(
                (bool res) =>
                {
                    m_Result(GameConstants.WindowResult.Non);
                    m_isDestroy = true;
                    m_IsItemBuy = false;
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_1179),   // 復活アイテムの受け取りに失敗しました。
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_1180),   // お手数ですがもう一度やり直してください。
                true, false);

            yield break;
        }

        // 受け取ったアイテムを使用する
        InventoryUseResponsePacket.Result Result = InventoryUseResponsePacket.Result.SUCCESS;
        // Result starts as SUCCESS and is replaced only inside the response callback with the
        // server's inResult.
        yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(
            (InventoryUseResponsePacket obj) =>
            {
                Result = obj.inResult;
            },
            new InventoryUseRequestPacket(item.Value.itemUniqueNo, true));

        CommonUtilBase.DeleteConnectDialog();

        // On success m_isDestroy is set before OK is reported, so Update cannot report again
        // before the player is revived and the window is destroyed.
        if (Result == InventoryUseResponsePacket.Result.SUCCESS)
        {
            m_isDestroy = true;
            // 正常終了
            m_Result(GameConstants.WindowResult.OK);
            PlayerController.inst.Revival(true);
            m_IsItemBuy = false;
            Destroy(gameObject);
        }
        else
        {
            // Errorになった
            OkWindowExec.Create(
                (bool res) =>
                {
                    m_isDestroy = true;
                    m_Result(GameConstants.WindowResult.BACK);
                    m_IsItemBuy = false;
                    Destroy(gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_1179),   // 復活アイテムの受け取りに失敗しました。
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_1180),   // お手数ですがもう一度やり直してください。
                true, false);
        }

        m_IsItemBuy = false;
    }

    /// <summary>
    /// 表示されているコンポーネントのクリックイベント. (オーバーライド用)
    /// </summary>
    /// <param name="component">クリックされたコンポーネント</param>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// 表示されているコンポーネントのクリックタスク(オーバライド用).
    /// </summary>
    /// <param name="component">クリックされたコンポーネント</param>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // Only EnterButton is handled. A living player just closes the dialog with OK, while a
        // dead player runs the whole revival sequence inside this coroutine.
        switch (component.name)
        {
            case "EnterButton":
                if (!PlayerController.inst.IsDead)
                {
                    // ダイアログのみ閉じるだけ
                    m_isDestroy = true;
                    m_Result(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                }
                else
                {
                    yield return ReviveTask(m_ProductId);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 説明文ウィンドウで戻る操作
    /// </summary>
    public override void OnBackKey()
    {
        if (m_IsItemBuy)
        {
            return;
        }

        // The back key is routed to the enter button, found as the parent of its label. Pressing
        // back while dead therefore starts the purchase-use sequence rather than cancelling it.
        StartCoroutine(OnClickTask(m_EnterButtonLabel.transform.parent.gameObject));
    }

    /// <summary>
    /// フォーカス設定.
    /// </summary>
    private void SetFocus()
    {
        // フォーカス対象物作成と設定
        UIFocusableComponent.CreateAndSetFocus(new GameObject[] {
                transform.Find("EnterButton").gameObject,
            },
            UIFocusableComponent.OperationMode.VERTICAL,
            gameObject);
    }
}
