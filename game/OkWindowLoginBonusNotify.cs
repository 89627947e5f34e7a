/*
 * Shows the daily login bonus notice. Create builds the notice prefab, reuses the inherited
 * callback field and label setup, and stores today's bonus and the next bonus with their cycle
 * flags. The item bars are filled in Start, which Unity runs after Create has returned, so the
 * stored bonuses are in place by then. Awake runs during instantiation, before they are set.
 * Closing works like the base OK window.
 */
using System;
using UnityEngine;

//OkWindowLoginBonusNotifyはOkWindowExec（基底クラス）を継承。
//OkWindowLoginBonusNotifyの方からOkWindowExecのメソッドを呼び出す。


/// <summary>
/// OKウィンドウ
/// </summary>
public class OkWindowLoginBonusNotify : OkWindowExec
{
    /// <summary> ボーナス配布予告メッセージ </summary>
    [SerializeField]
    private UILabel m_nextBonusMessage;

    /// <summary> 当日のボーナス </summary>
    [SerializeField]
    private DispItemBarBase m_nowLoginBonusItemBar;

    /// <summary> 次回ボーナスの予告 </summary>
    [SerializeField]
    private DispItemBarBase m_nextLoginBonusItemBar;

    /// <summary> ログイン日数 </summary>
    [SerializeField]
    private UILabel m_loginDayLabel;

    /// <summary> 当日のボーナス（受け渡し用） </summary>
    private LoginBonussElement m_nowBonus;

    /// <summary> 次回以降のボーナス（受け渡し用） </summary>
    private LoginBonussElement m_nextBonus;

    /// <summary> 当日は2ndサイクルか </summary>
    private bool m_nowBonusIs2ndCycle;

    /// <summary> 次回以降は2ndサイクルか </summary>
    private bool m_nextBonusIs2ndCycle;

    /// <summary>
    /// インスタンス生成
    /// </summary>
    /// <param name='res'>ユーザーが「OK」を選択したかどうかを指定する引数</param>
    /// <param name='title'>タイトルラベルテキスト</param>
    /// <param name='message'>メッセージラベルテキスト</param>
    public static OkWindowLoginBonusNotify Create(System.Action<bool>res, string title, string message,string nextBonusMessage,  LoginBonussElement nowBonus, LoginBonussElement nextBonus, string loginDayMessage , bool nowBonusIs2ndCycle, bool nextBonusIs2ndCycle)
    {
        // Uses the UI root path constant rather than the literal root name used by the base class
        // overloads.
        OkWindowLoginBonusNotify result = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/OkWindowLoginBonusNotify").GetComponent<OkWindowLoginBonusNotify>();
        result.result = res;
        result.SetLabel(title, message);

        result.m_nextBonusMessage.text = nextBonusMessage;

        result.m_nowBonus = nowBonus;
        result.m_nextBonus = nextBonus;

        result.m_loginDayLabel.text = loginDayMessage;

        result.m_nowBonusIs2ndCycle = nowBonusIs2ndCycle;
        result.m_nextBonusIs2ndCycle = nextBonusIs2ndCycle;

        Vector3 vec = result.transform.localPosition;
        // Same z -600 placement as the base window.
        result.transform.localPosition = new Vector3(vec.x, vec.y, -600f);
        return result;
    }

    protected override void Awake()
    {
        // Runs only the base setup, which focuses the Button child.
        base.Awake();
    }
    private void Start()
    {
        //アイテム情報を設定
        SetDispItemInfo(m_nowLoginBonusItemBar, m_nowBonus, m_nowBonusIs2ndCycle);
        SetDispItemInfo(m_nextLoginBonusItemBar, m_nextBonus, m_nextBonusIs2ndCycle);
    }

    /// <summary>
    /// ログインボーナス情報をもとにアイテム情報を設定
    /// </summary>
    /// <param name="dispItemBar">アイテム情報設定先</param>
    /// <param name="bonus">ログインボーナス情報</param>
    /// <param name="is2ndCycle">2ndサイクルか？</param>
    private void SetDispItemInfo(DispItemBarBase dispItemBar, LoginBonussElement bonus, bool is2ndCycle)
    {
        // The bar is cleared first, so it stays blank when the bonus is null or yields no item,
        // coins or tickets.
        dispItemBar.ItemNone();
        if(bonus != null)
        {
            //LoginBonusから詳細情報を取得
            int itemNo = bonus.item_no;
            int itemNum = bonus.item_num;
            int shopCoinNum = bonus.gain_shop_coin;
            int gachaTicketNum = bonus.gain_gacha_ticket;

            // The row's raw values go in by ref as defaults and may be replaced for the given
            // cycle; only the values after this call are displayed.
            bonus.GetBonusDetailInfo(is2ndCycle, ref itemNo, ref itemNum, ref shopCoinNum, ref gachaTicketNum);

            //情報をもとに表示を設定
            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
            // Priority is item, then shop coins, then gacha tickets. With an item number not in
            // the master data, 0 coins and 3 tickets, the bar shows 3 tickets; with 5 coins as
            // well, it shows only the coins.
            if (item != null)
            {
                // Builds a local bag only to pass the item number and count to the bar.
                InventoryListResponsePacket.Bag bag;
                bag = new InventoryListResponsePacket.Bag();
                bag.itemNo = itemNo;
                bag.itemCount = itemNum;
                dispItemBar.SetItemInfo(bag);
            }
            else if (shopCoinNum > 0)
            {
                dispItemBar.SetShopCoinInfo(shopCoinNum);
            }else  if (gachaTicketNum > 0)
            {
                dispItemBar.SetGachaTicketInfo(gachaTicketNum);
            }


        }
        
    }

    /// <summary>
    /// 端末の戻るボタンが押された
    /// 戻る操作の時の動作
    /// </summary>
    public override void OnBackKey()
    {
        // Same close behaviour as the base: the callback gets true, then the window is destroyed
        // at the end of the frame.
        if (result != null)
        {
            result(true);
        }
        Destroy(gameObject);
    }


}
