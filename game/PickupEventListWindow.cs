/*
 * Shows the filtered events as a scrollable list of banners and opens the detail window for the
 * one clicked. Create hides the main UI and spawns the prefab. SetEventInfo then starts a
 * coroutine that clones the hidden banner prototype once per event, waits one frame, resets
 * scrolling and builds a wrap-around focus chain over the banners and the close button. While the
 * detail window is open this window is hidden: a Cancel result shows it again and any other result
 * destroys it. Closing or the back key restores the main UI before destroying the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 期間限定イベント一覧.
/// </summary>
public class  PickupEventListWindow : UiPanelControl
{
    [SerializeField]
    private UILabel               titleLabel = null;
    [SerializeField]
    private ScrollBarPanel_lambda scrollBarPanel = null;
    [SerializeField]
    private GameObject            bannerProtoObj = null;
    [SerializeField]
    private UILabel               closeButtonLabel = null;
    [SerializeField]
    private GameObject            closeButtonObj = null;

    private const float UI_POS_Z = -30.0f;      // 生成座標
    /// <summary>
    /// Example: with one event the draggable panel's position is also reset; with two or more
    /// events only ScrollReset runs.
    /// </summary>
    private const int REPOSITION_BANNER_NUM = 1;// バナー数がこの数以下なら位置をリセットする

    private UIFocusableComponent focusCom = null;

    private static readonly string  UI_PATH = "ui/PickupEventListWindow/PickupEventListWindow";

    //----------------------------------------------------------------------------------------------------

    /// <summary>
    /// 生成.
    /// </summary>
    public static PickupEventListWindow Create()
    {
        // The main UI hidden here is shown again only by CloseWindow; the non-Cancel branch of
        // OpenDetailWindow destroys this window without calling it.
        UIManager.MainUIVisible = false;
        GameObject      window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, UI_PATH);
        PickupEventListWindow    compWindow = window.GetComponent<PickupEventListWindow>();
        compWindow.transform.SetLocalPosZ(UI_POS_Z);
        return compWindow;
    }

    /// <summary>
    /// デフォルト情報設定.
    /// </summary>
    public void  SetEventInfo(List<PickupEventElement> eventList)
    {
        // A null or empty list leaves the window open with no banners, no title text and no focus
        // set.
        if(eventList == null || eventList.Count <= 0)
            return;
        this.StartCoroutine(this.EventUpdateTask(eventList));
    }
    private IEnumerator  EventUpdateTask(List<PickupEventElement> eventList)
    {
        this.SetTexts();

        // Attention :イベント数分のバナーをスクロールパネルに登録する
        this.bannerProtoObj.gameObject.SetActive(false);
        // The prototype is deactivated first so it stays hidden, and each clone is activated in
        // GenerateEventBanner.
        for(int i = 0; i < eventList.Count; i++) {
            var     eventBanner = this.GenerateEventBanner();
            this.scrollBarPanel.AddBar(eventBanner.gameObject);
            // Reset after AddBar, so whatever transform the clone carried is replaced by zero
            // position and unit scale.
            eventBanner.transform.localPosition = Vector3.zero;
            eventBanner.transform.localScale    = Vector3.one;
            eventBanner.SetInfo(eventList[i]);

            // ドラッグ用
            UIDragPanelContents compContents = eventBanner.gameObject.AddComponent<UIDragPanelContents>();
            // Pointing the drag contents at the scroll panel's draggable panel lets a drag that
            // starts on a banner scroll the list.
            compContents.draggablePanel = scrollBarPanel.draggablePanel;
        }
        // Set once, after all bars are added; ClickBanner receives the clicked bar object.
        this.scrollBarPanel.BarClickFunc = this.ClickBanner;

        // Attention :次フレで初期化
        yield return null;
        // Runs one frame after the bars were added, once they have spent a frame in the scene.
        this.scrollBarPanel.ScrollReset();
        if(REPOSITION_BANNER_NUM >= eventList.Count)
            this.scrollBarPanel.draggablePanel.ResetPosition();

        // フォーカス設定
        SetFocus();

        yield break;
    }
    private void  SetTexts()
    {
        this.titleLabel.text = StringTable.GetStringTable(StringTable.EVENT, 14);// 開催中のイベント
        this.closeButtonLabel.text = StringTable.GetStringTable(StringTable.COMMON, 0);
    }

    /// <summary>
    /// ボタン生成.
    /// </summary>
    private PickupEventListBanner  GenerateEventBanner()
    {
        GameObject  banner = GameObject.Instantiate(this.bannerProtoObj);
        banner.SetActive(true);
        // The clone's banner component supplies SetInfo here and element later in ClickBanner.
        return banner.GetComponent<PickupEventListBanner>();
    }

    //----------------------------------------------------------------------------------------------------

    /// <summary>
    /// クリックイベント.
    /// </summary>
    public override void  OnChildClick(GameObject component)
    {
        // Only the close button is routed by name; banners report through BarClickFunc instead.
        switch(component.name) {
        case "CloseButton":
            this.ClickCloseButton();
            break;
        }
    }
    private void  ClickBanner(GameObject banner)
    {
        PickupEventListBanner   compBanner = banner.GetComponent<PickupEventListBanner>();
        // A clicked object without a banner component is ignored.
        if(!compBanner)
            return;
        this.OpenDetailWindow(compBanner.element);
    }
    private void  ClickCloseButton()
    {
        this.CloseWindow();
    }

    //----------------------------------------------------------------------------------------------------

    /// <summary>
    /// 詳細画面を開く.
    /// </summary>
    private void  OpenDetailWindow(PickupEventElement element)
    {
        // Attention :親ウィンドウを非表示にして子を出す
        this.gameObject.SetActive(false);
        // The detail window closes itself, and this callback only decides whether the list comes
        // back or is destroyed.
        PickupEventWindow eventWindow = PickupEventWindow.Create((PickupEventWindow.ResultActionType actionType) => {
            if(actionType == PickupEventWindow.ResultActionType.Cancel) {
                this.gameObject.SetActive(true);        // 表示
            } else {
                GameObject.Destroy(this.gameObject);    // 消す
            }
        }, element);
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    private void  CloseWindow()
    {
        // Shows again the main UI that Create hid.
        UIManager.MainUIVisible = true;
        GameObject.Destroy(this.gameObject);
    }

    //----------------------------------------------------------------------------------------------------

    /// <summary>
    /// 戻るキー押下.
    /// </summary>
    public override void  OnBackKey()
    {
        this.CloseWindow();
    }

    //----------------------------------------------------------------------------------------------------

    #region Focus関連

    private void SetFocus()
    {
        List<GameObject> focusObjList = GetFocusObjList();

        //  移動リンク
        this.focusCom = UIFocusableComponent.CreateAndSetFocus(
                focusObjList.ToArray(), UIFocusableComponent.OperationMode.Vertical, this.gameObject);

        for (int i = 0; i < focusObjList.Count; i++)
        {
            var currentObj = focusObjList[i];
            // Adding Count before the modulo keeps index minus one from going negative; with three
            // objects, index 0 links next 1 and previous 2, and index 2 links next 0 and previous
            // 1.
            var nextObj = focusObjList[(i + focusObjList.Count + 1) % focusObjList.Count];
            var previousObj = focusObjList[(i + focusObjList.Count - 1) % focusObjList.Count];
            this.focusCom.AddItemLinkElem(
                new UIFocusableItemLinkElem(
                    currentObj,
                    previousObj,
                    nextObj,
                    nextObj,
                    previousObj));
        }

        // ペアレント、移動有効化
        this.focusCom.gameObject.SetActive(true);

        // フォーカス設定
        UIFocusManager.RequestFocus(this.focusCom);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();
        // Banners come first in bar order, then the close button when assigned, so vertical focus
        // moves down the list and wraps back to the top.
        focusObjList.AddRange(scrollBarPanel.BarList);

        if (closeButtonObj != null)
        {
            focusObjList.Add(closeButtonObj);
        }

        return focusObjList;
    }

    #endregion Focus関連
}
