/*
 * Shows the item just bought and, when the player confirms, claims it from the hair-salon mail
 * group. Create loads the prefab and Init fills the labels, icon and frame. The Enter button or
 * the back key starts ClickEnterButtonTask. The task loads the mail list, takes the first mail
 * whose attachment is the bought item, claims one of it, reports YES and destroys the window. If
 * no mail matches, it shows an error window whose OK reports MAX instead. m_IsItemBuy is true
 * while the task runs, and the back key checks it.
 */
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// ドレスアップ化粧石購入結果ウインドウ
/// </summary>
public class HairSalonMakeupStoneBuyEnterWindow : UiPanelControl
{
    #region Const Variables
    /// <summary> リソースパス </summary>
    const string RESOURCE_PATH = "ui/HairSalonMenu/HairSalonMakeupStoneBuyEnterWindow";
    #endregion

    #region Variables

    /// <summary>
    /// ダイアログのタイトルテキストラベル
    /// </summary>
    [SerializeField]
    UILabel m_TitleLabel;
    /// <summary>
    /// ボタン下テキストラベル
    /// </summary>
    [SerializeField]
    UILabel m_EnterButtonLabel;
    /// <summary>
    /// 本文のテキストラベル
    /// </summary>
    [SerializeField]
    UILabel m_TextLabel;
    /// <summary>
    /// アイテム名のテキストラベル
    /// </summary>
    [SerializeField]
    UILabel m_BuyItemNameLabel;
    /// <summary>
    /// 購入したアイテムアイコン
    /// </summary>
    [SerializeField]
    UISprite m_BuyItemIconTexture;
    /// <summary>
    /// 購入したアイテムアイコン背景
    /// </summary>
    [SerializeField]
    UISprite m_BuyItemFrameTexture;

    /// <summary>
    /// 購入商品要素
    /// </summary>
    ItemElement m_Element;
    /// <summary>
    /// 購入商品のプロダクトID
    /// </summary>
    private int m_ProductId;
    /// <summary>
    /// 購入したアイテム
    /// </summary>
    private bool m_IsItemBuy;
    /// <summary>
    /// ウインドウ破棄フラグ
    /// </summary>
    bool m_isDestroy;

    public Action<GameConstants.WindowResult> m_Result;

    private ACShopProductData m_ItemProductData;
    #endregion

    #region Methods

    public static HairSalonMakeupStoneBuyEnterWindow Create(
        Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
    {
        // Create must be used, because Init wires up the callback and the labels that the prefab
        // alone leaves unset.
        var ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, RESOURCE_PATH).GetComponent<HairSalonMakeupStoneBuyEnterWindow>();

        ui.Init(res, product_id, product_item_id, productData);
        return ui;
    }

    /// <summary>
    /// 作成時処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Focus is set in Awake, before Init runs, and only needs the EnterButton child from the
        // prefab.
        SetFocus();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
    {
        this.m_Result = res;
        // ラベル設定
        this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_MENU_BUY_ITEM_TITLE);
        this.m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
        this.m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_MENU_BUY_ITEM_COMPLETE);
        this.m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(product_item_id);
        // The count shown in the name label is always 1.
        this.m_BuyItemNameLabel.text = this.m_Element.jpName + " " + string.Format(StringTable.GetStringTable(StringTable.TableData.SHOP_COUNTSIGN_COUNT),1);
        AtlasResources.inst.SetItemSpriteAtlas(this.m_BuyItemIconTexture, this.m_Element.iconPath);
        // The frame reuses the icon's atlas, which SetItemSpriteAtlas has just assigned, so the
        // frame sprite names must exist in that atlas.
        this.m_BuyItemFrameTexture.atlas = this.m_BuyItemIconTexture.atlas;

        // Item kinds 6 and 7 get the "waku_blue" frame; all other kinds get "waku".
        if( this.m_Element.itemKind == 6 ||
            this.m_Element.itemKind == 7)
        {
            this.m_BuyItemFrameTexture.spriteName = "waku_blue";
        }
        else
        {
            this.m_BuyItemFrameTexture.spriteName = "waku";
        }

        this.transform.localPosition = new Vector3(0,0,-5);
        m_ProductId = product_id;
        m_ItemProductData = productData;
    }

    private IEnumerator ClickEnterButtonTask()
    {
        // Set before the first yield, so a back-key press during the network calls is ignored
        // instead of starting a second task.
        m_IsItemBuy = true;

        CommonUtilBase.CreateConnectDialog();

        // The MailInfo is nullable so that "no matching mail" can be told apart after the list
        // callback runs.
        MailInfo? mailInfo = null;
        // メールの受け取りアイテム情報を取得
        yield return CommonApi.MailLoadListStart( (dst) =>
        {
            foreach( var element in dst )
            {
                // A mail matches when it has at least one attached item and the attached item
                // number equals the bought item's number. The first match ends the search.
                if(element.appended_item_count > 0 &&
                    element.appended_item_no == this.m_Element.itemNo)
                {
                    mailInfo = element;
                    break;
                }
            }
        },MailGroup.GROUP_HAIRSALON);

        if( mailInfo == null )
        {
            CommonUtilBase.DeleteConnectDialog();
            // The error window's single OK button reports MAX, clears the busy flag and destroys
            // this window.
            OkWindowExec.Create(
                (isClick) =>
                {
                    this.m_Result(GameConstants.WindowResult.MAX);
                    this.m_isDestroy = true;
                    this.m_IsItemBuy = false;
                    GameObject.Destroy(this.gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.ERROR_TITLE),
                StringTable.GetStringTable(StringTable.TableData.COMMON_FAILED_ITEM_RECEIVE_MESSAGE),
                true,false
                );

            // Ends the task here, so no claim is attempted without a matching mail.
            yield break;
        }

        // メールアイテムを受け取り
        yield return CommonApi.MailGainItemStart(
            (res) =>
            {
                // The claim callback does nothing with res. Once the call has finished, the task
                // closes the connect dialog and reports YES.
                return;
            },
            MailGroup.GROUP_HAIRSALON,
            mailInfo.Value.mail_no,
            1
        );

        CommonUtilBase.DeleteConnectDialog();

        // The destroy flag and the YES result are set before the busy flag is cleared and the
        // object is destroyed.
        this.m_isDestroy = true;
        this.m_Result(GameConstants.WindowResult.YES);
        this.m_IsItemBuy = false;
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// 子要素のクリック処理に来る
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "EnterButton":
                // Only a child named "EnterButton" starts the claim; clicks on other children are
                // ignored.
                StartCoroutine(ClickEnterButtonTask());
                break;
        }
    }

    /// <summary>
    /// バックキー入力
    /// </summary>
    public override void OnBackKey()
    {
        if( this.m_IsItemBuy )
        {
            // While the claim task is running, the back key does nothing.
            return;
        }

        // Otherwise the back key acts like the Enter button and starts the same claim, so the
        // purchase is still received.
        StartCoroutine(ClickEnterButtonTask());
    }

    private void SetFocus()
    {
        // EnterButton is the only focusable control, moved to in up/down mode, with this window as
        // the owner.
        UIFocusableComponent.CreateAndSetFocus(
            new GameObject[]
            {
                this.transform.Find( "EnterButton" ).gameObject,
            },
            UIFocusableComponent.OperationMode.UPDOWN,
            this.gameObject
        );
    }

    #endregion
}
