/*
 * Runs the chat log window. Awake sets the labels, looks up an optional help book and builds the
 * focus groups, then Start creates one ChatLogBar per stored log entry and filters them by the
 * current display mask. The chat data's display-type event re-runs FilterLog, which shows or hides
 * bars, relayouts the grid, rebuilds focus order and shifts the draggable panel so later bars stay
 * in view. Clicks from child objects arrive through OnChildClick and run as a coroutine. The
 * isOpenChildWindow flag drops clicks while the category menu animates or a child window is open.
 * The main UI stays hidden until Delete restores it and destroys the window.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Events;
using System;
using UnityEngine;

public class DetailChatExec : UiPanelControl
{
    /// <summary>
    /// Panel position and clip range used when DISP_BAR_MAX or fewer bars are visible; FilterLog
    /// offsets both from these by BAR_SIZE per extra bar.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, 50, 0);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 600, 450);
    private readonly int BAR_SIZE = 90;
    private readonly int DISP_BAR_MAX = 5;
    /// <summary>
    /// Number of visible bars at the front of barFocusList, recorded by GetFocusObjList; stays -1
    /// until that first runs, and the focus move condition and item links read it.
    /// </summary>
    private int bar_list_count = -1;

    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel DispButtonLabel;
    [SerializeField]
    private UILabel CloseButtonLabel;
    [SerializeField]
    private TweenScale m_TweenScale;
    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private UIDraggablePanel parentDraggablePanel;
    [SerializeField]
    private GameObject DispButtonObj;

    /// <summary>
    /// Every bar created by CreateLogBar, visible or hidden, in log order; FilterLog toggles their
    /// active state instead of removing them.
    /// </summary>
    private List<ChatLogBar> m_barList;

    /// <summary>
    /// True from DispListOpen until DispListClose; DispListPopUp reads it to decide whether to open
    /// or close the menu.
    /// </summary>
    private bool m_dispListOpenFlag;

    [SerializeField]
    private GameObject m_helpBookButton;
    /// <summary>
    /// Set while the category menu tween runs or a help or log-menu child window is open;
    /// OnClickTask ignores every click while it is true.
    /// </summary>
    private bool isOpenChildWindow { get; set; }

    /// <summary>
    /// Lets OnEnable skip the first enable, which Unity runs after Awake and before Start, when no
    /// bars exist yet.
    /// </summary>
    private bool firstEnableFlag;

    /// <summary>
    /// Static reference to the most recently awakened window, assigned in Awake and not cleared in
    /// this class.
    /// </summary>
    public static DetailChatExec m_instance = null;

    /// <summary>
    /// Focus group over the visible bars plus the display and close buttons; FilterLog replaces its
    /// parts whenever the filter changes.
    /// </summary>
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Focus group over the seven category buttons; enabled only while the category menu is open.
    /// </summary>
    private UIFocusableComponent m_CatFocus;

    /// <summary>
    /// Stays null unless an enabled help entry exists for the chat window; then the help button is
    /// hidden and OnClickHelpBook returns at once.
    /// </summary>
    private HelpBookElement helpBookElement;

    protected override void Awake()
    {
        base.Awake();
        m_instance = this;

        m_barList = new List<ChatLogBar>();

        // The true argument includes inactive children, so the category menu's labels are
        // collected while the menu is collapsed.
        Chat.SetLabelButtonList(m_TweenScale.GetComponentsInChildren<UILabel>(true));

        titleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_LOG_TITLE);
        DispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_LOG_DISP_BUTTON);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);

        // ヘルプ情報取得
        ContentInviteElement? msg = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.CHAT);
        // Find returns a nullable struct; the help book is looked up only when an entry exists and
        // its isEnable is set.
        if (msg != null)
        {
            if (msg.Value.isEnable)
            {
                this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(msg.Value.help_book_id);
            }
        }

        if (this.helpBookElement == null)
        {
            this.m_helpBookButton.SetActive(false);
        }
        // Hides the main UI for as long as this window lives; Delete sets it back.
        UIManager.MainUIVisible = false;

        // Must run in Awake, before Start, because DispButtonReset in Start disables m_CatFocus,
        // which SetFocus creates.
        this.SetFocus();
    }

    private void Start()
    {
        // Collapse the menu first, then create bars, then filter; FilterLog needs the bars and
        // also builds focus order and panel offsets.
        this.DispButtonReset();
        CreateLogBar();

        FilterLog();

        GameSystem.inst.chatDatas.onChatDispTypeChanged.AddListener(OnDispTypeChanged);
    }

    private void OnEnable()
    {
        if (!this.firstEnableFlag)
        {
            this.firstEnableFlag = true;
            return;
        }

        // On later enables, such as a child window's callback reactivating this object, the grid
        // is laid out again when bars exist.
        if (this.m_barList.Count > 0)
        {
            m_Grid.Reposition();
        }
    }

    private void OnDestroy()
    {
        // Removes the listener Start added, so the chat data no longer calls FilterLog on a
        // destroyed window.
        GameSystem.inst.chatDatas.onChatDispTypeChanged.RemoveListener(OnDispTypeChanged);
    }

    /*******************/
    // 削除.
    private void Delete()
    {
        // Restores the main UI that Awake hid before the window is destroyed.
        UIManager.MainUIVisible = true;
        GameObject.Destroy(this.gameObject);
    }
    /*******************/
    // 表示切替メニュー.
    // リセット
    private void DispButtonReset()
    {
        if (m_dispListOpenFlag)
        {
            m_TweenScale.Reset(false);
        }

        // Zero y scale and a disabled tween leave the menu collapsed; the buttons are deactivated
        // and category focus turned off to match.
        this.m_TweenScale.scale = new Vector3(1f, 0f, 1f);
        this.m_TweenScale.enabled = false;

        DispButtonEnable(false);
        m_dispListOpenFlag = false;
        m_CatFocus.enabled = false;
    }
    //ボタン表示切替
    private void DispButtonEnable(bool enable)
    {
        Transform m_transform;
        int childCnt;

        m_transform = m_TweenScale.transform;
        childCnt = m_transform.childCount;

        // Switches each direct child of the tween object and all their descendants, leaving the
        // tween object itself active.
        for (int i = 0; i < childCnt; i++)
        {
            CommonUtilBase.SetActiveRecursively(m_transform.GetChild(i).gameObject, enable);
        }
    }
    //表示メニュー開く
    private void DispListOpen()
    {
        // Buttons are activated before Toggle so they are visible while the menu grows.
        DispButtonEnable(true);
        m_TweenScale.Toggle();

        m_dispListOpenFlag = true;
        m_CatFocus.enabled = true;
    }
    //表示メニューを閉じる
    public void DispListClose()
    {
        // Toggles only when the tween object is active in the hierarchy; the buttons stay active
        // until DispListPopUp hides them after the shrink animation.
        if (m_TweenScale.gameObject.activeInHierarchy)
        {
            m_TweenScale.Toggle();
        }

        m_dispListOpenFlag = false;
        m_CatFocus.enabled = false;
    }
    //表示メニュー開閉
    public IEnumerator DispListPopUp()
    {
        // Blocks other clicks and the display button's collider so a second press cannot start
        // another toggle mid-animation.
        isOpenChildWindow = true;

        DispButtonObj.GetComponent<Collider>().enabled = false;

        if (m_dispListOpenFlag)
        {
            DispListClose();
        }
        else
        {
            DispListOpen();
        }

        // Waits frame by frame until the tween finishes and disables itself.
        while (m_TweenScale.enabled)
        {
            if (m_TweenScale == null)
            {
                break;
            }
            yield return null;
        }

        // Buttons are hidden only after the closing animation ends, so they shrink visibly instead
        // of vanishing.
        if (!m_dispListOpenFlag)
        {
            DispButtonEnable(false);
        }
        DispButtonObj.GetComponent<Collider>().enabled = true;
        isOpenChildWindow = false;
    }

    /*******************/
    // BAR作成.
    private void CreateLogBar()
    {
        ChatElement[] logData;
        logData = GameSystem.inst.chatDatas.allLogDatas;

        GameObject obj;
        // The prefab is loaded once and instantiated under the grid for each log entry.
        obj = (GameObject)Resources.Load("ui/ChatWindow/ChatLogBar");
        foreach (ChatElement data in logData)
        {
            GameObject objInstance;
            objInstance = CommonApiBase.CreatePreUI(obj, m_Grid.transform);

            // When CreatePreUI returns null the entry is skipped, so m_barList can hold fewer bars
            // than there are log entries.
            if (objInstance != null)
            {
                // Links the bar to the parent draggable panel so dragging on a bar scrolls the
                // list.
                UIDragPanelContents dragContent =
                    objInstance.AddComponent<UIDragPanelContents>();
                dragContent.draggablePanel = parentDraggablePanel;

                ChatLogBar logBar = objInstance.GetComponent<ChatLogBar>();

                logBar.SetData(
                    data.name,
                    data.message,
                    data.chat_type.type,
                    data.character_id,
                    data.name,
                    ":");
                // Gives the bar a UiComponentControl pointing at this panel; OnClickTask
                // recognises bars by the name "ChatLogBar(Clone)".
                objInstance.AddComponent<UiComponentControl>().panelControll = this;

                m_barList.Add(logBar);
            }
        }
    }

    // テキスト表示フィルタ変更
    private void OnDispTypeChanged(ChatType type, bool enable)
    {
        // Both arguments are ignored; the whole current mask is reapplied to every bar.
        this.FilterLog();
    }

    // テキスト表示フィルタを適用して、バー再配置
    public void FilterLog()
    {
        int mask = GameSystem.inst.chatDatas.displayBitMask;
        int activeMsgCnt = 0;
        for (int i = 0; i < m_barList.Count; i++)
        {
            ChatLogBar bar = m_barList[i];
            // A bar is shown when its type's maslBit shares any bit with the display mask.
            bool activeState = (mask & bar.chatType.maslBit) > 0;
            if (activeState)
            {
                ++activeMsgCnt;
            }

            bar.gameObject.SetActive(activeState);
        }
        // Relayout after the active states change so the grid reflects the new set.
        this.m_Grid.Reposition();

        // GetFocusObjList also updates bar_list_count and barFocusList, which
        // update_bar_focus_items_link reads, so this order is required.
        m_FocusCom.SetParts(GetFocusObjList(), true);
        update_bar_focus_items_link();

        // Example: 8 visible bars gives moveY 3, panel y 50 + 3 * 90 = 320 and clip y 0 - 270 =
        // -270; content moves up while the clip window shifts back by the same amount.
        if (activeMsgCnt > DISP_BAR_MAX)
        {
            int moveY = activeMsgCnt - DISP_BAR_MAX;
            parentDraggablePanel.transform.localPosition = new Vector3(
                    DEFAULT_PANEL_POS.x, DEFAULT_PANEL_POS.y + (moveY * BAR_SIZE), 0);
            parentDraggablePanel.panel.clipRange = new Vector4(
                    DEFAULT_PANEL_CLIPRANGE.x, DEFAULT_PANEL_CLIPRANGE.y - (moveY * BAR_SIZE), DEFAULT_PANEL_CLIPRANGE.z, DEFAULT_PANEL_CLIPRANGE.w);
        }
        else
        {
            this.parentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
            this.parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        }
    }

    // クリック時の処理
    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine so DispListPopUp can be awaited inside OnClickTask.
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        if (this.isOpenChildWindow)
        {
            yield break;
        }

        // Dispatches on the clicked object's name; names not listed do nothing.
        switch (component.name)
        {
            case "CloseButton":
                {
                    this.Delete();
                    // Stops right after Delete because the window is being destroyed.
                    yield break;
                }
            case "DispListButton":
                {
                    yield return this.DispListPopUp();
                    break;
                }
            case "ChatLogBar(Clone)":
                {
                    this.ClickLogBar(component);
                    break;
                }
            case "HelpBookButton":
                {
                    this.OnClickHelpBook();
                    break;
                }
        }
    }
    // ヘルプ
    private void OnClickHelpBook()
    {
        if (this.helpBookElement == null)
        {
            return;
        }

        // The window hides itself while help content is shown; the callback ignores its bool
        // result, reactivates the window and clears the flag.
        this.isOpenChildWindow = true;
        this.gameObject.SetActive(false);
        HelpContentExec.Create((bool res) =>
        {
            this.gameObject.SetActive(true);
            this.isOpenChildWindow = false;
            return;
        }, this.helpBookElement);
    }

    private void ClickLogBar(GameObject component)
    {
        ChatLogBar chatLogBar = component.GetComponent<ChatLogBar>();
        // No menu opens for CharNo 0, the local player's own number, or names containing "GM" in
        // half-width or full-width letters.
        if (chatLogBar.CharNo == 0 ||
            chatLogBar.CharNo == PlayerController.inst.fieldPlayer.playerNo ||
            chatLogBar.CharName.Contains("GM") ||
            chatLogBar.CharName.Contains("ＧＭ"))
        {
            return;
        }
        // The menu is created under the "UI Root (2D)" root; this window stays hidden until the
        // menu's callback, which also collapses the category menu.
        GameObject go = CommonApiBase.CreateUi("UI Root (2D)", "ui/BlackList/ChatLogMenuWindow");
        ChatLogMenuWindow window = go.GetComponent<ChatLogMenuWindow>();
        this.isOpenChildWindow = true;

        this.gameObject.SetActive(false);

        window.Init(
            chatLogBar.CharNo,
            chatLogBar.CharName,
            chatLogBar.Msg,
            () =>
            {
                this.gameObject.SetActive(true);
                this.isOpenChildWindow = false;
                this.DispButtonReset();
            });
    }

    // バックキーが選択された場合
    public override void OnBackKey()
    {
        // The back key closes the window the same way as the close button.
        this.Delete();
    }

    /*******************/
    // フォーカス関連.
    /*******************/
    // フォーカス生成.
    private void SetFocus()
    {
        // At Awake m_barList is still empty, so this first focus list holds only the display and
        // close buttons and bar_list_count becomes 0.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.FORMAL, gameObject);
        m_FocusCom.onSubmitKeyAction = delegate (GameObject submitted)
        {
            // Submitting the display button also enables category focus, on top of the click that
            // opens the menu.
            if (submitted != null && submitted.name == "DispListButton")
            {
                this.m_CatFocus.enabled = true;
            }
        };

        // 左右が呼ばれたら、何もしない
        m_FocusCom.disableDefaultLRMove = true;

        // キャンセルキー
        m_FocusCom.SetCancelButtonChange(this.CloseButtonLabel.transform.parent.gameObject);

        // True when no bars are visible, or when the object's index in barFocusList is at or past
        // bar_list_count; with 3 bars the display button at index 3 gives true, and an object not
        // in the list (index -1) gives false.
        m_FocusCom.defaultMoveIgnoreCond = delegate (GameObject _selobj)
        {
            return bar_list_count <= 0 || (0 < bar_list_count && bar_list_count <= barFocusList.IndexOf(_selobj));
        };

        //--- カテゴリフォーカス
        m_CatFocus = UIFocusableComponent.CreateAndSetFocus(
            this.GetCatFocusObjList(),
            UIFocusableComponent.OperationMode.FORMAL,
            gameObject
        );

        // キャンセルキー
        m_CatFocus.onCancelKeyAction = delegate ()
        {
            // Cancel in the category menu turns its focus off and runs DispListPopUp, which closes
            // the menu because it is open.
            this.m_CatFocus.enabled = false;

            this.StartCoroutine(this.DispListPopUp());
        };

        // 左右が呼ばれたら、何もしない
        m_CatFocus.disableDefaultLRMove = true;

        return;
    }

    // フォーカスの順番を更新.
    private void update_bar_focus_items_link()
    {
        // With no visible bars both stay null, so the link entries below refer to null bars.
        GameObject firstBarObj = null;
        GameObject lastBarObj = null;
        if (null != barFocusList && 0 < bar_list_count)
        {
            firstBarObj = barFocusList[0];
            lastBarObj = barFocusList[bar_list_count - 1];
        }

        // Old links are cleared first so links from the previous filter do not remain.
        m_FocusCom.ResetItemLinkElem();
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            DispButtonObj,
            lastBarObj,
            firstBarObj,
            CloseButtonLabel.transform.parent.gameObject,
            null
        ));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            CloseButtonLabel.transform.parent.gameObject,
            lastBarObj,
            firstBarObj,
            null,
            DispButtonObj
        ));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            firstBarObj,
            CloseButtonLabel.transform.parent.gameObject,
            null,
            null,
            null
        ));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
            lastBarObj,
            null,
            CloseButtonLabel.transform.parent.gameObject,
            null,
            null
        ));

        return;
    }

    // フォーカスリスト作成
    private List<GameObject> barFocusList;

    private List<GameObject> GetFocusObjList()
    {
        //--- BAR初期化
        List<GameObject> focusObjList = new List<GameObject>(0);
        foreach (ChatLogBar logBar in m_barList)
        {
            // Tests activeSelf, the flag FilterLog just set, so hidden bars are left out of focus.
            if (logBar.gameObject.activeSelf)
            {
                focusObjList.Add(logBar.gameObject);
            }
        }

        // Counted before the two buttons are appended, so indices below bar_list_count are always
        // bars.
        bar_list_count = focusObjList.Count;
        focusObjList.Add(DispButtonObj);
        focusObjList.Add(CloseButtonLabel.transform.parent.gameObject);

        barFocusList = focusObjList;

        return focusObjList;
    }

    /// <summary>
    /// Fixed order of the seven category buttons under DispTween; the names match the cases in
    /// DispListButton.GetChatType.
    /// </summary>
    private GameObject[] GetCatFocusObjList()
    {
        //--- カテゴリ
        GameObject[] focusObjList = new GameObject[] {
            base.transform.Find("DispTween/SayButton").gameObject,
            base.transform.Find("DispTween/AllianceButton").gameObject,
            base.transform.Find("DispTween/ShoutButton").gameObject,
            base.transform.Find("DispTween/PartyButton").gameObject,
            base.transform.Find("DispTween/GuildButton").gameObject,
            base.transform.Find("DispTween/WisperButton").gameObject,
            base.transform.Find("DispTween/SysButton").gameObject,
        };

        return focusObjList;
    }
}
