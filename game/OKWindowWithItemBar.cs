/*
 * Shows one entry in an item bar inside an OK dialog. After Create, the caller fills the texts
 * with SetMsg and the bar with the item, shop coin, gacha ticket or collection-book setter, and
 * may call SetModal. Awake focuses the OK button. Clicking OKButton or pressing back only destroys
 * the dialog, with no callback. The properties expose the serialized widgets.
 */
using System.Collections.Generic;
using UnityEngine;

public class OKWindowWithItemBar : UiPanelControl
{
    [SerializeField]
    private DispItemBarBase m_DispItemBar;
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;
    [SerializeField]
    private UILabel m_Msg;
    [SerializeField]
    private UILabel m_FrameMsg;
    [SerializeField]
    private BoxCollider m_Col;

    public UILabel TitleLabel
    {
        get
        {
            return m_TitleLabel;
        }
    }

    public UILabel OKButtonLael
    {
        get
        {
            return m_OKButtonLabel;
        }
    }

    public UILabel Msg
    {
        get
        {
            return m_Msg;
        }
    }

    public UILabel FrameMsg
    {
        get
        {
            return m_FrameMsg;
        }
    }

    public BoxCollider Col
    {
        get
        {
            return m_Col;
        }
    }

    public DispItemBarBase DispItemBar
    {
        get
        {
            return m_DispItemBar;
        }
    }

    /// <summary>
    /// インスタンス生成
    /// </summary>
    public static OKWindowWithItemBar Create()
    {
        // Returns the dialog unconfigured; texts, bar contents and modality are all left to the
        // caller.
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/OKWindowWithItemBar").GetComponent<OKWindowWithItemBar>();
    }

    protected override void Awake()
    {
        base.Awake();

        // フォーカスを「OK」ボタンにあてる
        List<GameObject> list = new List<GameObject>();
        // The OK label's parent object is the focus target, so the label must sit directly under
        // the button.
        list.Add(m_OKButtonLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.LEFT_RIGHT, gameObject);
    }

    /// <summary>
    /// 自身がアタッチされたオブジェクト以下の特定の名前のオブジェクトがクリックされた時点で
    /// 個々の操作
    /// </summary>
    /// <param name='component'>クリックされたオブジェクト</param>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "OKButton":
                {
                    ClickOK();
                }
                break;
        }
    }

    /// <summary>
    /// OKボタンを押すかBackKeyを押すと呼ばれるメソッド
    /// </summary>
    public override void OnBackKey()
    {
        ClickOK();
    }

    /// <summary>
    /// モーダルダイアログとする設定を行う。
    /// カメラ範囲を覆う大きさのColliderを設定
    /// カメラに映る位置にダイアログを設定
    /// </summary>
    public void SetModal()
    {
        //カメラを覆う大きさのColliderの設定。
        m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1f);

        //カメラに映る位置に設定。
        Vector3 pos = base.gameObject.transform.position;
        // The -600 offset is multiplied by the world z scale to express it in world units, e.g.
        // lossyScale.z 0.5 gives z -300.
        pos.z = -600f * base.gameObject.transform.lossyScale.z;

        base.gameObject.transform.position = pos;
    }

    /// <summary>
    /// OKボタンを押した時の動作
    /// </summary>
    private void ClickOK()
    {
        // Closing does nothing beyond destroying the dialog at the end of the frame.
        Destroy(gameObject);
    }

    /// <summary>
    /// メッセージを設定する
    /// </summary>
    /// <param name="title">ウインドウのタイトル</param>
    /// <param name="msg">ウインドウのメッセージ</param>
    /// <param name="frameMsg">ウインドウのフレームに表示するメッセージ</param>
    public void SetMsg(string title, string msg, string frameMsg)
    {
        m_TitleLabel.text = title;
        m_Msg.text = msg;
        m_FrameMsg.text = frameMsg;
    }

    /// <summary>
    /// アイテム情報を設定する（図鑑用。個数・強化値・武具数を表示させたくないので）
    /// </summary>
    /// <param name="item">DispItemBarに渡すアイテム情報</param>
    public void SetItemInfoForCollectBook(InventoryListResponsePacket.Bag item)
    {
        m_DispItemBar.SetItemInfo(item);
        // Runs after SetItemInfo, so these two labels end up empty whatever that call wrote.
        m_DispItemBar.ParamLabel.text = string.Empty;
        m_DispItemBar.ItemCountLabel.text = string.Empty;
    }

    /// <summary>
    /// ショップコイン情報を設定する
    /// </summary>
    /// <param name="num">ショップコイン数</param>
    public void SetShopCoinInfo(int num)
    {
        // Fills the bar's widgets directly, using the localized shop coin name and the count as
        // plain text.
        m_DispItemBar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.SHOP_COIN);    //ショップコイン
        m_DispItemBar.ItemCountLabel.text = num.ToString();
        // The icon gets the magicstone sprite, and the frame is then pointed at the icon's atlas
        // so both draw from the same atlas.
        AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, "magicstone");
        m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;
    }

    /// <summary>
    /// ガチャチケット情報を設定する
    /// </summary>
    /// <param name="num">ガチャチケット数</param>
    public void SetGachaTicketInfo(int num)
    {
        m_DispItemBar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.GACHA_TICKET);    //ガチャチケット
        m_DispItemBar.ItemCountLabel.text = num.ToString();
        // Same steps as the shop coin setter, with the gacha ticket name and sprite.
        AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, "gacha_ticket");
        m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;
    }

    /// <summary>
    /// アイテム情報を設定する
    /// </summary>
    /// <param name="item">DispItemBarに渡すアイテム情報</param>
    public void SetItemInfo(InventoryListResponsePacket.Bag item)
    {
        // Passes the bag through unchanged, unlike the collection-book setter, which blanks the
        // count and parameter labels afterwards.
        m_DispItemBar.SetItemInfo(item);
    }

    /// <summary>
    /// ボタンのラベルを設定する
    /// </summary>
    /// <param name="text">ラベルに表示するテキスト</param>
    public void SetButtonText(string text)
    {
        // Changes only the text; click handling still depends on the button object's name
        // OKButton.
        m_OKButtonLabel.text = text;
    }
}
