/*
 * A list row for picking how many of one item to hand over. SetParameter looks up the item, shows
 * its name and icon, and limits the counter to between 0 and maxAmount. Callers read ItemNo and
 * ItemAmount back and can reach the counter's arrow objects.
 */
using UnityEngine;

/// ギルド守護獣所持素材送り出しウィンドウ用のScrollBarクラス
public class GuildGuardianDeliverBar : ScrollBarBase
{
    // シリアライズされたメンバ変数
    [SerializeField]
    private CountInput m_CountInput;        //　個数調整コンポーネント
    [SerializeField]
    private UISprite m_IconSprite;          // アイテム画像

    // 非シリアライズメンバ変数
    int m_ItemNo;

    // プロパティ
    public int ItemNo
    {
        get { return m_ItemNo; }
    }

    public int ItemAmount
    {
        // The current counter value, between 0 and the maximum set in SetParameter.
        get { return m_CountInput.NowCnt; }
    }

    public UnityEngine.GameObject GetUpArrow
    {
        get { return m_CountInput.UpArrowObj; }
    }

    public UnityEngine.GameObject GetDownArrow
    {
        get { return m_CountInput.DownArrowObj; }
    }

    // パス
    public static string ResPath
    {
        get { return "ui/GuildWindow/GuildGuardianDeliverBar"; }
    }

    // Awake
    protected virtual void Awake()
    {
    }

    // Start
    protected virtual void Start()
    {
        // ペットウィンドウにバーをアタッチしてから呼ばないとエラーが発生するのでStartで呼ぶ
        base.GetPanelRange();
    }

    // 送り出し素材のセット
    public void SetParameter(int itemNo,int maxAmount)
    {
        ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);

        if (elem != null)
        {
            m_NameLabel.text = elem.jpName;
            AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, elem.iconPath);
            // Nothing is set for an unknown item, so ItemNo keeps its earlier value, which is 0 on
            // a new bar.
            m_ItemNo = itemNo;

            m_CountInput.MinCnt = 0;
            m_CountInput.MaxCnt = maxAmount;
            // The counter starts at 0, so nothing is handed over until the player raises it.
            m_CountInput.NowCnt = 0;
        }
    }
}
