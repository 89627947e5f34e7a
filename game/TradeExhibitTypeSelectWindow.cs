/*
 * Lets the player choose a normal listing, a premium listing paid with a ticket, or going back.
 * Create builds the prefab, stores the callback and the number of tickets already used, and then
 * fills the texts through SetText. Awake sets the back label and focus by itself. Each button
 * passes one ClickEvent to the callback and then destroys the window at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


// テトラ街中の通常販売とプレミアム販売の選択をするウィンドウ
public class TradeExhibitTypeSelectWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_NormalButtonLabel = null;
    [SerializeField]
    private UILabel m_PremiumButtonLabel = null;
    [SerializeField]
    private UILabel m_BackButtonLabel = null;
    [SerializeField]
    private UILabel m_MessageTextLabel = null;

    /// <summary>
    /// Tickets already committed elsewhere. SetText subtracts them from the held count, so the
    /// premium label shows the count left before and after this listing.
    /// </summary>
    int m_UseTicletCnt = 0;

    private UIFocusableComponent m_FocusCom;

    public enum ClickEvent : byte
    {
        Normal = 0,
        Premium,
        Back,
    }

    private System.Action<ClickEvent> m_Result;

    public static TradeExhibitTypeSelectWindow Create(System.Action<ClickEvent> res, int useTicletCnt)
    {
        // m_Result and m_UseTicletCnt must be set before SetText, which reads the ticket count.
        var window = CommonApiBase.CreateUi("UI Root (2D)", "ui/TradeWindow/TradeExhibitTypeSelectWindow").GetComponent<TradeExhibitTypeSelectWindow>();
        window.m_Result = res;
        window.m_UseTicletCnt = useTicletCnt;

        window.SetText();

        return window;
    }

    protected override void Awake()
    {
        base.Awake();

        m_BackButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.MENU_BASIC_BACKBUTTON);

        SetFocus();
    }

    private void SetText()
    {
        ItemElement item = null;
        //アイテム名を取得
        if (StreetStallManager.inst.PremiumTicketItemNo.HasValue)
        {
            item = GlobalResources.GLOBAL_RESOURCES.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
        }

        // テトラ街中ボタン文言
        m_NormalButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.TRADE_PARTNER_PREMIUM);
        // プレミアムボタン文言
        m_PremiumButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.TRADE_PARTNER_PREMIUM_TICKET);
        // 各ボタン文言
        if (item != null )
        {
            // Example: 5 tickets held with 2 already used gives before_cnt 3, so the label line
            // ends "3→2". The line is added only when the ticket item is found.
            int before_cnt = StreetStallManager.inst.PremiumTicketCount - m_UseTicletCnt;
            m_PremiumButtonLabel.text += "\n" + item.jpName + " " + before_cnt + "→" + (before_cnt - 1);
        }

        // 文言
        if (item != null)
        {
            // Set only when the ticket item is found. Otherwise the message label keeps whatever
            // text the prefab has.
            m_MessageTextLabel.text = string.Format(StringTable.GetStringTable((int)StringTable.TableData.TRADE_PREMIUM_EXHIBIT_TYPE_MESSAGE), item.jpName);
        }
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "NormalButton":
                {
                    m_Result(ClickEvent.Normal);
                    // The callback runs first. DestroyImmediate then removes the window within the
                    // same frame, so no second click can reach it.
                    DestroyImmediate(this.gameObject);
                    break;
                }
            case "PremiumButton":
                {
                    m_Result(ClickEvent.Premium);
                    DestroyImmediate(this.gameObject);
                    break;
                }
            case "BackButton":
                {
                    m_Result(ClickEvent.Back);
                    DestroyImmediate(this.gameObject);
                    break;
                }
        }
    }

    // フォーカス設定.
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.INSIDE, this.gameObject);
    }

    // フォーカスされているオブジェクトのリストを返す.
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> buttons = new List<GameObject>();

        // 判定可能なオブジェクトは登録しておく
        buttons.Add(m_NormalButtonLabel.transform.parent.gameObject);
        buttons.Add(m_PremiumButtonLabel.transform.parent.gameObject);
        buttons.Add(m_BackButtonLabel.transform.parent.gameObject);

        return buttons;
    }
}
