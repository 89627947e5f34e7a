/*
 * One row in a trade list, showing an item's icon, name, count, rarity, element and parameter
 * text. SetBag looks the item up and fills the labels and icon. For weapons and most armor it also
 * starts a coroutine whose result later replaces the name and parameter text. A row without a bag
 * shows a no-item text, and ButtonOffMode greys the row and turns off its collider. Clicks are
 * forwarded by SendMessage to a receiver object, with the row's Index as argument.
 */
using UnityEngine;
using System;


public class TradeItemBar : MonoBehaviour
{

    // アイテム名
    [SerializeField]
    private UILabel m_ItemNameLabel;
    // アイテム数
    [SerializeField]
    private UILabel m_ItemNumLabel;
    // アイテム効果
    [SerializeField]
    private UILabel m_ItemEffectLabel;
    // 属性
    [SerializeField]
    private UISprite m_ElementIcon;
    // レアリティ
    [SerializeField]
    private UIGrid m_RankRoot;
    // スラッシュ
    [SerializeField]
    private UILabel m_SlashLabel;
    [SerializeField]
    private GameObject m_ItemIconRoot;

    // イベントを受け取るオブジェクト.
    private GameObject m_EventReceiver = null;
    // イベントを受け取った際に呼ばれるメソッド名.
    private string m_CallMethodName = null;

    // アイテム设定情報(外部から設定される)
    private InventoryListResponsePacket.Bag? m_Bag;
    // アイテム検索情報
    private ItemElement m_Element;
    // アイテム数
    private int m_SelectItemCount;
    // インデックス数
    private int m_Index;
    // 超目玉出品の有無
    private bool m_IsPremium;

    public InventoryListResponsePacket.Bag? Bag
    {
        get { return m_Bag; }
    }
    public int SelectItemCount
    {
        get { return m_SelectItemCount; }
    }
    public int Index
    {
        set { m_Index = value; }
        get { return m_Index; }
    }
    public bool IsPremium
    {
        get { return m_IsPremium; }
        set { m_IsPremium = value; }
    }

    // 実行したいメソッドと受け取りたいオブジェクトを設定する.
    public void SetEventReceiver(GameObject in_receiver, string in_methodName)
    {
        m_EventReceiver = in_receiver;
        // 呼んで欲しいメソッド名
        m_CallMethodName = in_methodName;
    }

    // アイテム名等の文字を設定する.
    public void SetLabel(string in_name, string in_effect)
    {
        m_ItemNameLabel.text = in_name;
        m_ItemEffectLabel.text = in_effect;
    }

    protected ItemBarCommonParts CommonParts;
    private ItemIcon itemIcon = null;
    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // The rank parts are bound to the grid and slash label once, and the icon is created once
        // here. Every later Set call reuses them, so Awake must run before SetBag.
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        m_ElementIcon.enabled = false;
        // アイコン設定
        itemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
    }

    // ボタンオフ表記に.
    public void ButtonOffMode(Color32 off_color)
    {
        // ボタンオフ中のグレーサー設定
        m_ItemNameLabel.color = off_color;
        // ボタンをオフにする
        itemIcon.SetColor(off_color);
        // ボタンのコリジョンを切る
        if (gameObject.GetComponent<Collider>() != null)
        {
            // NGUI delivers OnClick through the collider, so without it a greyed row can no longer
            // call the receiver.
            gameObject.GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// 値がnullでアイテムが存在しない場合
    /// </summary>
    public void SetOffMode()
    {
        SetLabel(StringTable.GetStringTable((int)StringTable.TableData.TRADE_PARTNER_NOITEM), string.Empty);
        itemIcon.SetNonItemIcon();

        CommonParts.Reset();

        // 属性
        m_ElementIcon.enabled = false;
        // The premium flag is also cleared, so a reused row does not keep the previous item's
        // state.
        m_IsPremium = false;

        // アイテム数
        if (m_ItemNumLabel != null)
        {
            m_ItemNumLabel.enabled = false;
        }
    }

    /// <summary>
    /// 設定処理 in_Bag…アイテム情報 in_itemNum…アイテム個数
    /// </summary>
    public void SetBag(InventoryListResponsePacket.Bag? in_Bag, int in_itemNum)
    {
        // パラメータ設定
        m_Bag = in_Bag;
        // 要求個数設定
        m_SelectItemCount = in_itemNum;
        // 属性
        m_ElementIcon.enabled = false;

        // バッグ情報が無ければオフに
        if (!m_Bag.HasValue)
        {
            // A null bag switches the row to the no-item display and returns. The item lookup
            // below is reached only when a value is present.
            SetOffMode();
            return;
        }

        // The lookup result is used without a null check, so callers must pass only item numbers
        // that exist in the item table. TradeEstablishedWindow checks this before calling.
        m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_Bag.Value.itemNo);
        // アイテム名のラベル
        SetLabel(m_Element.jpName, string.Empty);

        // アイテム数
        if (m_ItemNumLabel != null)
        {
            m_ItemNumLabel.enabled = true;
            m_ItemNumLabel.text = m_SelectItemCount.ToString();
        }

        // アイコン設定
        itemIcon.SetItemInfo(m_Element);

        // IsPremium is true only when the item's isTrade equals 1.
        m_IsPremium = (m_Element.isTrade == 1);

        // コモン部品
        CommonParts.SetInfoEx(in_Bag.Value);

        // コモン部品の適用(この項目外で項目を生成する)
        if (m_Element.itemKind == 2/* 武器 */)
        {
            // The details arrive later, from a coroutine running on this row, and their setters
            // overwrite the name and effect text set above. Armor whose itemsubKind is 4 keeps the
            // basic display.
            StartCoroutine(CommonUtil.GetWeaponUniqueInfoInAuction(m_Bag.Value, 0, (weapon) =>
            {
                SetWeaponInfo(weapon);
            }));
        }
        else if (m_Element.itemKind == 3/* 防具 */ &&  m_Element.itemsubKind != 4)
        {
            StartCoroutine(CommonUtil.GetClothUniqueInfoInAuction(m_Bag.Value, 0, (cloth) =>
            {
                SetArmorInfo(cloth);
            }));
        }
    }

    /// <summary>
    /// 設定処理 武器詳細
    /// </summary>
    public void SetWeaponInfo(CommonUtilBase.WeaponUniqueInfos weapon)
    {
        // アイテム名のラベル
        SetLabel(weapon.name, weapon.param);

        // 属性
        if (weapon.ElementIconPath != string.Empty)
        {
            // The element icon is shown only when a sprite path comes back. Otherwise it stays
            // hidden, as SetBag left it.
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = weapon.ElementIconPath;
        }
        else
        {
            m_ElementIcon.enabled = false;
        }

        CommonParts.SetInfoEx(weapon);
    }
    /// <summary>
    /// 設定処理 防具詳細
    /// </summary>
    public void SetArmorInfo(CommonUtilBase.ClothUniqueInfos cloth)
    {
        // アイテム名のラベル
        SetLabel(cloth.name, cloth.param);

        // 属性
        if (cloth.ElementIconPath != string.Empty)
        {
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = cloth.ElementIconPath;
        }
        else
        {
            m_ElementIcon.enabled = false;
        }

        CommonParts.SetInfoEx(cloth);
    }

    // クリック.
    private void OnClick()
    {
        // The receiver gets the row's Index as the argument. SendMessage looks the method up by
        // name on the receiver object's components.
        if (m_EventReceiver != null && m_CallMethodName != string.Empty)
        {
            m_EventReceiver.SendMessage(m_CallMethodName, m_Index);
        }
    }
}
