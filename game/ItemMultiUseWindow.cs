/*
 * Lets the player use several of one bag item at once. Create builds the window, Init sets up a
 * count input from 1 to the stack size, and the Use button opens a yes/no dialog. On yes, the
 * caller's coroutine runs with the bag and the chosen count. On no, Back or the back key, the
 * window reports BACK and destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ItemMultiUseWindow : UiPanelControl {

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_UseButtonLabel;
    [SerializeField]
    private UILabel m_BackButtonLabel;
    [SerializeField]
    private UILabel m_TextLabel;
    [SerializeField]
    private DispItemBarBase m_DispItemBar;
    [SerializeField]
    private CountInput m_CountInput;


    private bool isWindowDisp
    {
        get; set;
    }

    private InventoryListResponsePacket.Bag m_Bag;
    private ItemElement m_Element;
    /// <summary>
    /// Called with BACK on every exit path, including after a successful use.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result;
    /// <summary>
    /// Supplied by the caller and run as a coroutine. It is assigned after Init, so it stays null
    /// until Create returns.
    /// </summary>
    private System.Func<InventoryListResponsePacket.Bag, int, IEnumerator> m_UseTask;
    private UIFocusableComponent m_FocusCom;

    public static ItemMultiUseWindow Create(Action<GameConstants.WindowResult> res, System.Func<InventoryListResponsePacket.Bag, int, IEnumerator> useTask, InventoryListResponsePacket.Bag in_Bag)
    {
        ItemMultiUseWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/ItemBag/ItemMultiUseWindow").GetComponent<ItemMultiUseWindow>();
        window.Init(res, in_Bag);
        window.m_UseTask = useTask;
        return window;
    }

    private void Init(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_Bag)
    {
        m_Result = res;
        m_Bag = in_Bag;
        // Example: a stack of 5 gives a range of 1 to 5 that starts at 5, so by default the whole
        // stack is used.
        m_CountInput.MinCnt = 1;
        m_CountInput.MaxCnt = m_Bag.itemCount;
        m_CountInput.NowCnt = m_Bag.itemCount;

        m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);
        m_DispItemBar.NameLabel.text = m_Element.jpName;
        m_DispItemBar.ParamLabel.text = string.Empty;
        m_DispItemBar.SetItemIcon(m_Element);
        m_DispItemBar.ElementIconPath = string.Empty;
        m_DispItemBar.CommonParts.Reset();
        // Cycling the active state makes Unity call the bar's OnDisable and OnEnable again after
        // its fields have changed.
        m_DispItemBar.gameObject.SetActive(false);
        m_DispItemBar.gameObject.SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();
        isWindowDisp = true;

        m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)295);
        m_UseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)216);
        m_BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);
        m_TextLabel.text = StringTable.GetStringTable((StringTable.TableData)335);

        SetFocus();
    }
    /// <summary>
    /// Waits for the caller's use coroutine to finish before reporting and destroying the window,
    /// so the window's object stays alive while that coroutine runs.
    /// </summary>
    IEnumerator UseTask()
    {
        yield return m_UseTask(m_Bag, m_CountInput.NowCnt);
        m_Result(GameConstants.WindowResult.BACK);
        DestroyImmediate(gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "UseButton":
                // The confirmation text puts the item name and count into the formatted string,
                // e.g. 「name × 3」. Hiding all children and clearing isWindowDisp stops the back
                // key from closing the window while the dialog is open. A no answer closes the
                // whole window instead of returning to it.
                YesNoExec.Create((res) =>
                {
                    if(res)
                    {
                        StartCoroutine(UseTask());
                    }
                    else
                    {
                        ClickBackButton();
                    }
                }, StringTable.GetStringTable((StringTable.TableData)295), string.Format(StringTable.GetStringTable((StringTable.TableData)301), "「" + m_Element.jpName + " × " + m_CountInput.NowCnt + "」")
                + "\n" + StringTable.GetStringTable((StringTable.TableData)305));
                CommonUtilBase.SetChildActiveRecursively(gameObject, false);
                isWindowDisp = false;
                break;

            case "BackButton":
                ClickBackButton();
                break;
        }
        yield break;
    }

    private void ClickBackButton()
    {
        m_Result(GameConstants.WindowResult.BACK);
        DestroyImmediate(gameObject);
    }

    public override void OnBackKey()
    {
        if (!isWindowDisp)
        {
            return;
        }

        ClickBackButton();
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Free, this.gameObject);
    }

    List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();
        focusObjList.AddRange(m_CountInput.GetFocusObjList());
        // Buttons are focused through each label's parent object. The order is the count input
        // objects, then Use, then Back.
        focusObjList.Add(m_UseButtonLabel.transform.parent.gameObject);
        focusObjList.Add(m_BackButtonLabel.transform.parent.gameObject);

        return focusObjList;
    }
}
