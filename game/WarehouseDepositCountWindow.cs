/*
 * Deposit window that also shows the chosen item's description, item bar and lock icon. The caller
 * sets the manager and calls Init with a bag entry. Init looks up the item definition, sets the
 * count range to the full held amount and loads the description asynchronously. Start fills the
 * texts from the manager's text dictionary and wires focus navigation between the description
 * panel, the count input and the buttons. OK hands the input's current count to the manager's
 * deposit coroutine and hides the window, while cancel and back return to the main view through
 * ChangeToMain.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class WarehouseDepositCountWindow : UiPanelControl
{
    private const string BLUE_COLOR = "[4CCCFF]";

    private WarehouseWindowManager m_Mane;

    private ItemElement m_ItemInfo;
    private InventoryListResponsePacket.Bag m_Item;
    private string m_Description;

    /// <summary>
    /// The back key cancels only while this is true; Init sets it.
    /// </summary>
    private bool m_isBackKey;

    private int m_CompareItemNo;

    private int m_WeightMax;
    private int m_NowWeight;

    private ItemDescription.ItemDescInfo m_ItemDescInfo;
    private float m_attDeltaTime = 0.0f;
    [SerializeField]
    private DispItemBarBase m_DispItemBar;
    [SerializeField]
    private CountInput m_CountInput;

    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;

    [SerializeField]
    private UISprite m_KeyIcon;

    public WarehouseWindowManager Manager
    {
        get { return m_Mane; }
        set { m_Mane = value; }
    }

    #region テキストの設定
    private void SetText() 
    {
        // The texts come from the manager's dictionary under fixed keys, so the manager must be
        // assigned before Start runs.
        transform.Find("TitleLabel").GetComponent<UILabel>().text = m_Mane.m_TextDict[25];
        transform.Find("OKButton/Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[27];
        transform.Find("CancelButton/Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[41];
        transform.Find("CountLabel").GetComponent<UILabel>().text = m_Mane.m_TextDict[26];
    }
    #endregion

    #region 初期化
    /// <summary>
    /// Declared new to hide the base member; Unity finds Start by name and calls it before the
    /// first frame this component updates.
    /// </summary>
    new void Start () 
    {
        //テキスト設定
        SetText();

        var focusobjlist = GetFocusObjList();
        UIFocusableComponent focusable = UIFocusableComponent.CreateAndSetFocus(focusobjlist.ToArray(), UIFocusableComponent.OperationMode.InfiniteAnimation, this.gameObject);
        GameObject cancel = transform.Find("CancelButton").gameObject;
        GameObject ok = transform.Find("OKButton").gameObject;
        // Explicit links name the objects that focus moves to from each count control and button,
        // adding to the default order from GetFocusObjList.
        focusable.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.DownArrowObj, m_ItemDescPanel.ColObj, ok, null, null));
        focusable.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.InputObj, m_ItemDescPanel.ColObj, cancel, null, null));
        focusable.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.UpArrowObj, m_ItemDescPanel.ColObj, cancel, null, null));
        focusable.AddItemLinkElem(new UIFocusableItemLinkElem(transform.Find("OKButton").gameObject, m_CountInput.InputObj, null, null, null));
        focusable.AddItemLinkElem(new UIFocusableItemLinkElem(cancel, m_CountInput.InputObj, null, null, null));
    }
    #endregion

    /// <summary>
    /// フォーカス移動用オブジェクトを定義
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusobjlist = new List<GameObject>();
        focusobjlist.AddRange(m_ItemDescPanel.GetFocusObjList());
        focusobjlist.AddRange(m_CountInput.GetFocusObjList());
        focusobjlist.Add(transform.Find("OKButton").gameObject);
        focusobjlist.Add(transform.Find("CancelButton").gameObject);
        return focusobjlist;    
    }

    public void SetItemElement(ItemElement in_Element)
    {
        this.m_ItemInfo = in_Element;
    }

    #region ボタンが押された時の処理

    /// <summary>
    /// ボタンの処理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name) 
        {
            case "OKButton":
                // StartCoroutine runs PushOK right away up to its yield break, so the deposit
                // coroutine is already started on GameSystem.inst before the window is deactivated
                // on the next line.
                GameSystem.inst.StartCoroutine(PushOK());
                //亜空間に格納する。
                gameObject.SetActive(false);
                break;

            case "CancelButton":
                PushCancel();
                break;
        }
    }

    //通常ボタンによる終了
    public override void OnBackKey()
    {
        if (m_isBackKey)
            PushCancel();
    }

    #endregion

    //OKボタンが押された時
    #region 決定が押された時
    private IEnumerator PushOK() 
    {
        m_isBackKey = false;
        // The count is read from the input at the moment of the click and passed along with the
        // bag entry and the item definition.
        GameSystem.inst.StartCoroutine(m_Mane.DepositTask(m_Item, m_ItemInfo, m_CountInput.NowCnt));
        m_isBackKey = true;
        yield break;
    }

    #endregion

    #region 失敗時のテキスト
    
    /// <summary>
    /// 失敗時のテキストを返す
    /// </summary>
    /// <returns></returns>
    private String GetFailText() 
    {
        String FailText = String.Empty;

        //デポジット不可能な場合
        if (m_ItemInfo.isDeposit == 0)
        {
            FailText = StringTable.GetStringTable(StringTable.TableData.DEPOSIT_NOT_ALLOWED);
        }
        else
        {
            FailText = StringTable.GetStringTable(StringTable.TableData.DEPOSIT_FAILED);
        }
        return FailText;
    }

    #endregion

    //キャンセルボタンが押された時
    #region キャンセルボタン
    private void PushCancel() 
    {
        // ChangeToMain is started on GameSystem.inst, so it survives this window being hidden.
        GameSystem.inst.StartCoroutine(m_Mane.ChangeToMain(false));
    }

    #endregion

    //マネージャーをセット
    #region マネージャーをセット
    public void SetManeger(WarehouseWindowManager in_Mane)
    {
        m_Mane = in_Mane;
    }

    #endregion

	//アイテムデータの初期化
    #region アイテムデータを初期化
    public void Init(InventoryListResponsePacket.Bag in_item) 
    {
        // The scroll is reset first, so a reused window shows the new description from the top.
        m_ItemDescPanel.ScrollReset();
        m_Item = in_item;
        m_ItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_item.itemNo);
        // The range runs up to the whole held amount, and the count starts at that maximum.
        m_CountInput.MaxCnt = in_item.itemCount;
        m_CountInput.NowCnt = in_item.itemCount;
        m_KeyIcon.enabled = in_item.locked;
        DescSet();
        m_isBackKey = true;
    }

    /// <summary>
    /// アイテム説明を設定する
    /// </summary>
    private void DescSet()
    {
        // The description arrives through a callback, so the panel text and item bar update only
        // when it fires. The coroutine runs on this component and stops if the window is
        // deactivated before then.
        StartCoroutine(ItemDescription.SetDescription(m_Item, 0, (ItemDescription.ItemDescInfo descInfo) => {

            m_ItemDescInfo = descInfo;
            m_attDeltaTime = 0.0f;
            m_ItemDescPanel.DescText = descInfo.desc;
            m_DispItemBar.SetItemDescInfo(descInfo, m_ItemInfo);
        }));
    }

    #endregion

    //ポジションを設定
    #region ポジションを設定
    public void SetPos(Vector3 in_Pos) 
    {
        // Sets the position relative to the parent, in the parent's local space, not in world
        // space.
        transform.localPosition = new Vector3(in_Pos.x, in_Pos.y, in_Pos.z);
    }

    #endregion
}
