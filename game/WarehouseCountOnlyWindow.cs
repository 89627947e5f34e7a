/*
 * Lets the player choose how many of one bag item to withdraw or deposit, from 1 up to a computed
 * cap, and then passes that amount to the manager's withdraw or deposit coroutine. Create
 * instantiates the prefab, the caller assigns Manager, and then SetInfo fixes the cap and starting
 * count and picks the texts for the TYPE. Clicks on the arrows and typed input all rewrite
 * m_itemCount and the input text, and they toggle the arrows so that each one is hidden at its
 * bound. OK, cancel and back all hide the window, and cancel and back also clear the manager's
 * isClickBarTask flag and show its main view again.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class WarehouseCountOnlyWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_countLabel;
    [SerializeField]
    private UIInput m_coutInputLabel;
    [SerializeField]
    private UILabel m_cancelButtonLabel;
    [SerializeField]
    private UILabel m_selectButtonLabel;
    [SerializeField]
    private GameObject m_upButton;
    [SerializeField]
    private GameObject m_downButton;

    [SerializeField]
    private DispItemBarBase m_itemBar;

    //使用するマネージャー
    private WarehouseWindowManager m_mane;

    /// <summary>
    /// The amount currently chosen, which the arrows and typed input keep between 1 and m_maxStack.
    /// </summary>
    private int m_itemCount;
    private int m_maxStack;

    public enum TYPE
    {
        DRAWER,
        DEPOSIT,
    }

    private InventoryListResponsePacket.Bag m_item;
    private ItemElement m_itemInfo;

    private TYPE m_type = TYPE.DRAWER;

    private UIFocusableComponent m_focusCom;

    public WarehouseWindowManager Manager
    {
        set { m_mane = value; }
    }

    /////////////////////////////////////////////////////////////////
    // static メンバ関数
    /////////////////////////////////////////////////////////////////
    public static WarehouseCountOnlyWindow Create()
    {
        GameObject dialog = CommonApiBase.CreateUi("UI Root (2D)",
            "ui/Warehouse/WarehouseCountOnlyWindow", true);

        return dialog.GetComponent<WarehouseCountOnlyWindow>();
    }

    /// <summary>
    /// A positive maxCount sets the cap outright; otherwise the cap is the smaller of the held
    /// count and the item's maxStack, so 30 held with a maxStack of 20 gives 20. The count starts
    /// at the cap, which is why the up arrow starts hidden. Manager must be set before any button
    /// is used, because every handler reads m_mane.
    /// </summary>
    public void SetInfo(InventoryListResponsePacket.Bag bag, ItemElement ele, TYPE type, int maxCount = 0)
    {
        m_item = bag;
        m_itemInfo = ele;

        //持ち運び可能数が減少しているなら、デポジット可能数も減少させる
        if (maxCount > 0)
        {
            // Chained assignment: the cap and the starting count both take maxCount.
            m_maxStack = m_itemCount = maxCount;
        }
        else
        {
            m_maxStack = (bag.itemCount > ele.maxStack) ? ele.maxStack : bag.itemCount;
            m_itemCount = m_maxStack;
        }

        m_coutInputLabel.text = m_itemCount.ToString();
        m_itemBar.SetItemInfo(m_item);

        m_upButton.SetActive(false);
        m_downButton.SetActive(m_itemCount > 1);

        m_type = type;

        // SetText switches on m_type, so it has to run after the assignment above.
        SetText();
    }

    protected override void Awake()
    {
        base.Awake();
        m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CANCEL);
        m_countLabel.text = StringTable.GetStringTable(StringTable.TableData.COUNT);
        // The focus order comes from GetFocusList: down, up, select button, cancel button.
        m_focusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusList().ToArray(), UIFocusableComponent.OperationMode.InfiniteAnimation, this.gameObject);
    }

    /// <summary>
    /// タイプに応じて、テキストを設定する
    /// </summary>
    private void SetText()
    {
        switch (m_type)
        {
            case TYPE.DRAWER:
                m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.DRAWER_TITLE);
                m_selectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DRAWER_BUTTON);
                break;

            case TYPE.DEPOSIT:
                m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.DEPOSIT_TITLE);
                m_selectButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DEPOSIT_BUTTON);
                break;
        }
    }

    private void PushOK()
    {
        switch (m_type)
        {
            case TYPE.DRAWER:
                // The coroutine is started on GameSystem.inst, so it keeps running after this
                // window's GameObject is deactivated below.
                GameSystem.inst.StartCoroutine(m_mane.DrawerTask(m_item, m_itemInfo, m_itemCount));
                break;

            case TYPE.DEPOSIT:
                GameSystem.inst.StartCoroutine(m_mane.DepositTask(m_item, m_itemInfo, m_itemCount));
                break;
        }
        gameObject.SetActive(false);
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "OKButton":
                PushOK();
                break;

            case "CancelButton":
                // Cancel gives control back to the manager's main view and clears its bar-click
                // flag, the same as OnBackKey.
                m_mane.isClickBarTask = false;
                m_mane.SetMainActive(true);
                gameObject.SetActive(false);
                break;

            case "UpButton":
                // The up arrow is hidden once the count reaches the cap, so further clicks can't
                // push it past m_maxStack.
                ++m_itemCount;
                if(m_itemCount >= m_maxStack)
                {
                    m_upButton.SetActive(false);
                }

                if (!m_downButton.activeSelf)
                {
                    m_downButton.SetActive(true);
                }

                m_coutInputLabel.text = m_itemCount.ToString();
                break;

            case "DownButton":
                // The down arrow is hidden at 1, so the count can't be lowered to zero.
                --m_itemCount;
                if (m_itemCount <= 1)
                {
                    m_downButton.SetActive(false);
                }

                if (!m_upButton.activeSelf)
                {
                    m_upButton.SetActive(true);
                }

                m_coutInputLabel.text = m_itemCount.ToString();
                break;

            default:
                break;
        }
    }

    //通常ボタンによる終了
    public override void OnBackKey()
    {
        m_mane.isClickBarTask = false;
        m_mane.SetMainActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 個数インプットに値が書き込まれた時
    /// </summary>
    /// <param name="_message">入力された文字</param>
    private void OnInputItemCount(string _message)
    {
        // Any non-digit character replaces the whole input with "1". For example, "12a" becomes 1,
        // and "250" with a cap of 99 is clamped to 99 and hides the up arrow. Empty input is
        // ignored, which leaves the count and the text unchanged.
        char[] charArray = _message.ToCharArray();

        if (charArray.Length > 0)
        {
            for (int i = 0; i < charArray.Length; ++i)
            {
                if (charArray[i] >= '0' && charArray[i] <= '9')
                {
                    continue;
                }
                else
                {
                    _message = "1";
                    break;
                }
            }

            int inputNum;
            if (!System.Int32.TryParse(_message, out inputNum))
            {
                inputNum = m_maxStack;
            }

            // Zero and 1 both end up at 1 here, the lowest amount that can be chosen.
            if (inputNum <= 1)
            {
                inputNum = 1;
                m_upButton.SetActive(m_maxStack > 1);
                m_downButton.SetActive(false);
            }
            else if (inputNum >= m_maxStack)
            {
                inputNum = m_maxStack;
                m_upButton.SetActive(false);
                m_downButton.SetActive(true);
            }
            else
            {
                m_upButton.SetActive(true);
                m_downButton.SetActive(true);
            }
            m_itemCount = inputNum;

            // The clamped value is written back, so the field always shows the count that OK will
            // send.
            m_coutInputLabel.text = m_itemCount.ToString();
        }
    }

    void OnEnable()
    {
        if (m_focusCom != null)
        {
            // The focus selection is reset each time the hidden window is shown again.
            m_focusCom.SelectReset();
        }
    }

    /// <summary>
    /// フォーカス移動用オブジェクトを定義
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusList()
    {
        List<GameObject> focuslist = new List<GameObject>();
        focuslist.Add(m_downButton.gameObject);
        focuslist.Add(m_upButton.gameObject);
        // The OK and cancel entries are the parents of their labels, meaning the button objects
        // themselves.
        focuslist.Add(m_selectButtonLabel.transform.parent.gameObject);
        focuslist.Add(m_cancelButtonLabel.transform.parent.gameObject);
        return focuslist;
    }

}
