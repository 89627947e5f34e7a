/*
 * Editor window for the fixed chat messages. The full list is copied from
 * GameSystem.inst.fixedChatMessageList, but only barItemMax rows exist, so the list is shown one
 * page, called a kind, at a time. Bars are created once in Awake and reused; switching kind first
 * copies the bars back into barDataList and then loads the next slice. Closing by button or back
 * key flushes the visible page and saves the whole list in one call; Delete then removes the stamp
 * selector, calls the callback and destroys the window. The stamp button hides this window while
 * the stamp selector is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// %/定型文設定ウインドウが呼ばれたときの処理
/// </summary>
public class OptionChatSettingInputWindow : UiPanelControl
{
    /// <summary>
    /// The member count sets kindMax, so adding a member adds a page. That also needs a label case
    /// in ClickKindButton and barItemMax more entries in the message list.
    /// </summary>
    private enum FixedStringKind
    {
        KIND_ONE = 0,
        KIND_TWO,
        KIND_THREE
    }

    //定型文の種類の最大
    private int kindMax
    {
        get
        {
            if(_kindMax == null)
            {
                // Computed once by reflection and cached; with three members this is 3.
                _kindMax = System.Enum.GetValues(typeof(FixedStringKind)).Length;
            }
            return _kindMax.Value;
        }
    }

    private int? _kindMax = null;

    //Inspectorの定数
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel explanationLabel;
    [SerializeField]
    private UILabel kindButtonLabel;
    [SerializeField]
    private UILabel templateElementLabel;
    [SerializeField]
    private UILabel stampElementLabel;
    [SerializeField]
    private UILabel closeButtonLabel;
    [SerializeField]
    private UILabel warningLabel;
    [SerializeField]
    private ScrollBarPanel_lambda scrollBarPanel;
    [SerializeField]
    private int barItemMax;
    [SerializeField]
    private GameObject kindButton;
    [SerializeField]
    private GameObject closeButton;
    [SerializeField]
    private GameObject helpBookButton;
    [SerializeField]
    private GameObject barPrefab;

    //%/定型文種類
    FixedStringKind nowDispKind = FixedStringKind.KIND_ONE;
    //固定ﾒｯｾｰｼﾞのリスト
    private List<FixedMessagePair> barDataList;
    private OptionStampSelectWindow stampSelectWindow = null;

    private UIFocusableComponent focusList;
    
    private HelpBookElement helpBookElement = null;

    private System.Action resAction;

    /// <summary>
    /// 定型文設定ウインドウを作るメソッド
    /// </summary>
    /// <returns>作ったウインドウ</returns>
    /// <param name="resAction">閉じた後のコールバック</param>
    public static OptionChatSettingInputWindow Create(System.Action resAction)
    {
        // Windows should be made through this method, since Delete calls resAction without a null
        // check.
        GameObject window = CommonApiBase.CreateUi("UI Root (2D)", "ui/OptionWindow/OptionChatSettingInputWindow");
        OptionChatSettingInputWindow select = window.GetComponent<OptionChatSettingInputWindow>();
        select.resAction = resAction;
        return select;
    }

    ///////////////////////////////////////////////////////
    //computation////////////////////////////////////////
    //////////////////////////////////////////////////////
    protected override void Awake()
    {
        base.Awake();
        titleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SETTING_TITLE);
        explanationLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SETTING_EXPLANATION);
        kindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SETTING_KIND_ONE);
        templateElementLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SETTING_TEMPLATE_ELEMENT);
        stampElementLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SETTING_STAMP_ELEMENT);
        warningLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SETTING_WARNING);
        closeButtonLabel.text = StringTable.GetStringTable(0);
        // This is a working copy; edits reach fixedChatMessageList only through
        // FixedStringDataSave.
        barDataList = new List<FixedMessagePair>();
        barDataList.AddRange(GameSystem.inst.fixedChatMessageList.datas);
        barPrefab.SetActive(false);
        GenerateBar(scrollBarPanel, barItemMax, barPrefab);
        // The bars must exist before SetBarData runs, since it indexes BarList up to barItemMax.
        SetBarData(nowDispKind);

        ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.CHATSETTINGINPUT_WINDOW);
        if(element != null)
        {
            if(element.Value.isEnable)
            {
                helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id);
            }
        }
        // Hiding the button before SetFocus keeps it out of the focus order, because
        // GetFocusObjList checks activeSelf.
        if(helpBookElement == null)
        {
            helpBookButton.SetActive(false);
        }

        SetFocus();
    }

    ///////////////////////////////////////////////////////
    //functions///////////////////////////////////////////
    /////////////////////////////////////////////////////
    /// <summary>
    /// スクロールバーを作るメソッド
    /// </summary>
    /// <param name="scrollBarPanel">作成対象のScrollBar</param>
    /// <param name="barMaxNum">barの数</param>
    /// <param name="barPrefab">作るbar1個</param>
    private void GenerateBar(ScrollBarPanel_lambda scrollBarPanel, int barMaxNum, GameObject barPrefab)
    {
        //scrollBar作成
        scrollBarPanel.ScrollReset();
        scrollBarPanel.ScrollBar.gameObject.SetActive(false);
        // Each bar and its stamp button get a UiComponentControl whose panelControll is this
        // window. OnChildClick then tells them apart by GameObject name.
        for(int i = 0; i < barMaxNum; i++)
        {
            //bar作成
            OptionChatSettingInputBar bar = CommonApiBase.CreatePreUI(barPrefab, scrollBarPanel.BarRoot.transform).GetComponent<OptionChatSettingInputBar>();
            bar.gameObject.SetActive(true);
            bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            bar.stampButton.AddComponent<UiComponentControl>().panelControll = this;
            scrollBarPanel.AddBar(bar.gameObject);
        }

        scrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>
    /// %/定型文種類に対する定型文をbarに登録する
    /// </summary>
    /// <param name="kind">%/定型文種類</param>
    private void SetBarData(FixedStringKind kind)
    {
        // Page offset example: with barItemMax 10 and KIND_TWO (1), the rows show entries 10 to
        // 19, numbered 11 to 20. barDataList must hold at least kindMax times barItemMax entries.
        int number = (int)kind * barItemMax;

        for(int i = 0; i < barItemMax; i++)
        {
            OptionChatSettingInputBar bar = scrollBarPanel.BarList[i].GetComponent<OptionChatSettingInputBar>();
            bar.SetInfo(number + 1 + i, barDataList[number + i]);
        }
    }

    /// <summary>
    /// %/定型文種類に対するbarのデータをstringに登録する
    /// </summary>
    /// <param name="kind">%/定型文種類</param>
    private void ReceiveBarData(FixedStringKind kind)
    {
        // Mirror of SetBarData: each bar's current Data overwrites the same slice of barDataList
        // it was loaded from.
        int barPosition = (int)kind * barItemMax;
        for(int i = 0; i < barItemMax; i++)
        {
            OptionChatSettingInputBar bar = scrollBarPanel.BarList[i].GetComponent<OptionChatSettingInputBar>();
            barDataList[barPosition + i] = bar.Data;
        }
    }

    public override void OnChildClick(GameObject component)
    {
        // Dispatch is by GameObject name, so renaming a button or the bar prefab stops its clicks
        // from being handled.
        switch(component.name)
        {
            case "KindButton"://<ボタン>
                ClickKindButton();
                break;
            case "CloseButton":
                FixedStringDataSave();
                Delete();
                break;
            case "OptionChatSettingInputBar(Clone)":
                // Loads the bar's full stored message into its input before editing.
                component.SendMessage("PreProcess");
                break;
            case "StampButton":
                CommonUtilBase.StartCoroutine(ClickStampButton(component));
                break;
            case "HelpBookButton":
                OnClickHelpBook();
                break;
        }
    }

    public override void OnBackKey()
    {
        FixedStringDataSave();
        Delete();
    }

    private IEnumerator ClickStampButton(GameObject barObj)
    {
        // The clicked object is the stamp button; its bar is found among its parents.
        OptionChatSettingInputBar parentBar = barObj.GetComponentInParent<OptionChatSettingInputBar>();
        if(!parentBar)
        {
            yield break;
        }

        // The window hides itself and is shown again only by the selection callback below.
        gameObject.SetActive(false);
        // The selector is created once per window, after clearing the unlocked-stamp list and
        // waiting for stamp data behind a connection dialog. Later clicks reuse it.
        if(!stampSelectWindow)
        {
            CommonUtilBase.CreateConnectDialog();
            //データのリセット
            GameSystem.inst.stampUserData.ClearUnlockIdList();

            yield return StampUserData.GetStampData();
            CommonUtilBase.DeleteConnectDialog();
            stampSelectWindow = OptionStampSelectWindow.Create();
        }

        // The bar's current stamp is passed as the initial selection, and the chosen element is
        // assigned back to the same bar.
        stampSelectWindow.Init(
            (StampElement element) => 
            {	
                parentBar.stampElement = element;
                gameObject.SetActive(true);
            },
            parentBar.stampElement
        );
    }

    /// <summary>
    /// (kindButton)  /定型文1～3を返すボタン
    /// </summary>
    public void ClickKindButton()
    {
        //今のいる%/定型文種類を記録
        FixedStringKind nowKind = nowDispKind;

        //<クリックした回数 %/定型文種類数>のあまり (例 "定型文2"→"定型文3") ループで"定型文1"に
        nowDispKind = (FixedStringKind)(((int)nowDispKind + 1) % kindMax);

        //barのデータをlistに移す
        ReceiveBarData(nowKind);
        // The page being left was copied from the bars before they are overwritten here; swapping
        // these two calls would lose its edits. Example: from KIND_THREE (2), (2 + 1) % 3 gives
        // KIND_ONE.
        SetBarData(nowDispKind);

        //ボタンの表示を、今の%/定型文種類の名前にする
        switch(nowDispKind)
        {
            case FixedStringKind.KIND_ONE:
                kindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SETTING_KIND_ONE);
                break;
            case FixedStringKind.KIND_TWO:
                kindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SETTING_KIND_TWO);
                break;
            case FixedStringKind.KIND_THREE:
                kindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SETTING_KIND_THREE);
                break;
        }

        // Keeps focus on the kind button after the page change.
        focusList.SelectObject(kindButton, false);
    }

    private void OnClickHelpBook()
    {
        if(helpBookElement == null)
        {
            return;
        }

        // Hidden while the help content is shown, and restored in its callback whatever the
        // result.
        gameObject.SetActive(false);
        HelpContentExec exec = HelpContentExec.Create(
            (bool res)
            => 
            {
                gameObject.SetActive(true);
            },
            helpBookElement);
    }

    /// <summary>
    /// %/定型文設定を保存するメソッド
    /// </summary>
    private void FixedStringDataSave()
    {
        //最後の<定型文種類kind>を保存しておく
        ReceiveBarData(nowDispKind);
        // 一括保存する
        GameSystem.inst.fixedChatMessageList.SaveAllSettings(barDataList.ToArray());
    }

    /// <summary>
    /// %/定型文設定(自身)を消去する
    /// </summary>
    public void Delete()
    {
        // The stamp selector, if one was created, is destroyed along with this window.
        if(stampSelectWindow)
        {
            GameObject.Destroy(stampSelectWindow.gameObject);
        }

        // The callback runs before this window is destroyed.
        resAction();
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// フォーカスを作るメソッド
    /// </summary>
    private void SetFocus()
    {
        focusList = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
    }

    /// <summary>
    /// フォーカスの置き方を決める
    /// </summary>
    /// <returns>置き方</returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> orderList = new List<GameObject>();

        // Focus order: the help button if shown, then the kind button, then each bar followed by
        // its stamp button, then the close button.
        if (helpBookButton.activeSelf)
        {
            orderList.Add(helpBookButton);
        }

        orderList.Add(kindButton);

        List<GameObject> barList = scrollBarPanel.BarList;
        for (int i = 0; i < barList.Count; i++)
        {
            OptionChatSettingInputBar barComp = barList[i].GetComponent<OptionChatSettingInputBar>();
            orderList.Add(barComp.gameObject);
            orderList.Add(barComp.stampButton);
        }

        orderList.Add(closeButton);

        return orderList;
    }
}
