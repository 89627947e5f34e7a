/*
 * Shows one event's details and lets the player jump to its NPC, open its gacha in the paid shop,
 * or read its web page. Create hides the main UI, spawns the prefab, stores the result callback
 * and fills the window from the element. The banner image then loads in a coroutine that can
 * finish after focus was built, so on failure it removes the banner and rebuilds focus. The close,
 * back and confirmed-jump paths call CloseWindow and then report Cancel, JumpToNPC or JumpToShop
 * to the callback. CloseWindow refuses while the details web view is open and frees the banner
 * atlas made from a download.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UGUI;

/// <summary>
/// 期間限定イベント詳細.
/// </summary>
public class  PickupEventWindow : UiPanelControl
{
    // Attention :大きいタイトル時対応
    [SerializeField]
    private UIPanel             dragPanel = null;
    [SerializeField]
    private UILabel             titleLabel = null;
    [SerializeField]
    private GameObject          eventTerm = null;
    [SerializeField]
    private UILabel             startDateLabel = null;
    [SerializeField]
    private UILabel             endDateLabel = null;
    /// <summary>
    /// Receives a runtime atlas built from the downloaded texture when the banner loads.
    /// </summary>
    [SerializeField]
    private UISprite            bannarImage = null;
    [SerializeField]
    private UILabel             descriptionLabel = null;
    [SerializeField]
    private UILabel             joinButtonLabel = null;
    [SerializeField]
    private UILabel             datailsButtonLabel = null;
    [SerializeField]
    private UILabel             closeButtonLabel = null;
    // OBJECT_NAMEと連動のこと.
    [SerializeField]
    private GameObject          joinButton = null;
    [SerializeField]
    private GameObject          detailsButton = null;
    [SerializeField]
    private GameObject          closeButton = null;
    /// <summary>
    /// Destroyed and set to null when there is no image URL or the load fails; loses its click
    /// components when there is no details URL.
    /// </summary>
    [SerializeField]
    private GameObject          bannerButton = null;
    
    /// <summary>
    /// Must be set before SetEventInfo, which calls it at once for a null element.
    /// </summary>
    private System.Action<ResultActionType> resultAction { get; set; }

    /// <summary>
    /// Above zero enables the join button and takes precedence over gachaId.
    /// </summary>
    private int     npcNo = 0;
    private string  detailsWebURL = null;
    private int     gachaId = 0;       // ガチャへのジャンプID
    /// <summary>
    /// Kept so that CloseWindow can tell whether its web view is still open.
    /// </summary>
    private PaidShop.PaidShopWebViewWindow  detailWindow = null;
    /// <summary>
    /// Set only after an atlas is created from a download, so CloseWindow never deletes an atlas
    /// the prefab supplied.
    /// </summary>
    private bool    isCloseAndDeleteAtlas = false;  // 閉じる時にアトラスを破棄するか

    private const float UI_POS_Z = -30.0f;      // 生成座標
    /// <summary>
    /// Added to the banner's Y scale when moving the term and description below the image.
    /// </summary>
    private const float tarmPaddingToTop = 10f; // 画像と期間表示の間隔
    private static readonly string  UI_PATH = "ui/PickupEventWindow/PickupEventWindow";
    private static readonly string  BANNER_SPRITE_NAME = "banner";
    private static readonly string  BANNER_ATLAS_NAME = "OtherLinkSpriteAtlasBunner";

    private UIFocusableComponent focusCom = null;

    #region 生成関連

    //----------------------------------------------------------------------------------------------------
    // リザルト動作
    public enum  ResultActionType
    {
        Cancel,      // キャンセル
        JumpToNPC,  // NPCにジャンプ
        JumpToShop, // ショップへ遷移
    };

    /// <summary>
    /// 生成.
    /// </summary>
    public static PickupEventWindow  Create(System.Action<ResultActionType> resultAction, PickupEventElement element)
    {
        UIManager.MainUIVisible = false;
        GameObject          window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, UI_PATH);
        PickupEventWindow   compWindow = window.GetComponent<PickupEventWindow>();
        compWindow.transform.SetLocalPosZ(UI_POS_Z);

        // Assigned before SetEventInfo because that call can invoke resultAction straight away.
        compWindow.resultAction = resultAction;
        compWindow.SetEventInfo(element);
        return compWindow;
    }

    /// <summary>
    /// デフォルト情報設定.
    /// </summary>
    public void  SetEventInfo(PickupEventElement currentEvent)
    {
        if(currentEvent == null) {
            // A null element closes the window at once and reports Cancel, which makes the list
            // window visible again.
            this.CloseWindow();
            this.resultAction(ResultActionType.Cancel);
            return;
        }

        // Buttons are kept or destroyed before SetFocus, so the focus chain matches what remains.
        this.SetParamToWindow(currentEvent);

        //----------
        // フォーカス設定
        SetFocus();
    }

    /// <summary>
    /// Window本文にパラメータをセットする.
    /// </summary>
    private void  SetParamToWindow(PickupEventElement currentEvent)
    {
        // タイトル
        if(string.IsNullOrEmpty(currentEvent.title))    // 名前がないなら代替テキストを格納
            this.titleLabel.text = StringTable.GetStringTable(StringTable.EVENT, 11);
        else
            this.titleLabel.text = currentEvent.title;

        // 表示期間
        this.startDateLabel.text = currentEvent.startDate.ToString();
        // These are the raw start and end strings, not the display dates that the list filter
        // used.
        this.endDateLabel.text = currentEvent.endDate.ToString();

        // 概要
        this.descriptionLabel.text = currentEvent.description;

        // ボタン
        this.datailsButtonLabel.text = StringTable.GetStringTable(StringTable.EVENT, 9);    // 詳細を確認する
        this.closeButtonLabel.text = StringTable.GetStringTable(StringTable.COMMON, 1);     // 閉じる

        // タイトルの大きさ指定を行っているならそれに合わせて大きくする
        this.SetTitleSize(currentEvent.titleSize);

        // 移動ボタン.
        this.npcNo = currentEvent.npcNo;
        this.gachaId = currentEvent.gachaId;
        bool    enableNpc = (this.npcNo > 0);
        bool    enableGacha = (this.gachaId > 0);
        // The button shows when either id is above zero, and the NPC label wins: npcNo 3 with
        // gachaId 12 shows the NPC label, and ClickJoinButton then opens the NPC confirmation.
        this.joinButton.SetActive(enableNpc || enableGacha);
        this.joinButtonLabel.gameObject.SetActive(enableNpc || enableGacha);
        if(enableNpc)
            this.joinButtonLabel.text = StringTable.GetStringTable(StringTable.EVENT, 8);   // NPCとの参加条件を確認する
        else if(enableGacha)
            this.joinButtonLabel.text = StringTable.GetStringTable(StringTable.EVENT, 17);  // ガチャへ移動する

        // 詳細情報
        this.detailsWebURL = currentEvent.detailsWebURL;
        // Without a URL the details button is removed, and the banner stays visible but no longer
        // reacts like a button.
        if(string.IsNullOrEmpty(this.detailsWebURL)) {
            Destroy(this.detailsButton);
            // Destroy takes effect at the end of the frame, so the field is set to null to keep
            // SetFocus, called later in this same frame, from adding the button.
            detailsButton = null;
            // 詳細URL無しは画像も無効化
            Destroy(this.bannerButton.GetComponent<BoxCollider>());     // ボタンの機能削除
            Destroy(this.bannerButton.GetComponent<UIButtonColor>());
            Destroy(this.bannerButton.GetComponent<UISoundButton>());   // それっぽく見えないとだめよね
        }

        // 画像URLがない
        if(string.IsNullOrEmpty(currentEvent.bannerImageURL)) {
            Destroy(this.bannerButton);
            // Set to null for the same reason, since GetFocusObjList would otherwise still see the
            // object as active.
            bannerButton = null;
        } else {
            // 取得
            this.StartCoroutine(this.SetBannerImage(currentEvent.bannerImageURL));
        }
    }

    /// <summary>
    /// タイトルサイズ設定.
    /// </summary>
    private void  SetTitleSize(string setSize)
    {
        // An empty size keeps the prefab's scale.
        if(string.IsNullOrEmpty(setSize))
            return;
        // サイズ取得
        float   size = 0f;
        // Parsing with the invariant culture reads "1.5" the same on every device; a value that
        // fails to parse leaves the title unchanged.
        if(float.TryParse(setSize, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out size)) {
            float   defaultSize = this.titleLabel.transform.localScale.y;
            // X and Y are set to the parsed size itself, not multiplied; the default that the
            // offset is measured against is the prefab's Y scale.
            this.titleLabel.transform.SetLocalScaleX(size);
            this.titleLabel.transform.SetLocalScaleY(size);

            // 大きくなった分だけディスクリプションと画像を下に下げる
            float   fontAdd = -(size - defaultSize);
            // Draggableパネルの大きさを伸ばして、下げる
            UIPanel clip = this.dragPanel;
            Vector4 clipRange = clip.clipRange;
            // With NGUI's clipRange as center and size: a default of 1 and a size of 1.5 give
            // fontAdd of -0.5, so the clip center rises 0.25, its height shrinks 0.5 and the panel
            // drops 0.5. The clip's bottom edge stays put while its top edge moves down 0.5, below
            // the enlarged title.
            clipRange.y -= (fontAdd / 2.0f);
            clipRange.w += fontAdd;
            clip.clipRange = clipRange;
            this.dragPanel.transform.AddLocalPosY(fontAdd);
        }
    }

    /// <summary>
    /// バナー画像をウェブから取得.
    /// </summary>
    private IEnumerator  SetBannerImage(string bannerImageURL)
    {
        // 画像をロード
        Texture2D   img = null;
        string      wwwError = null;
        if(!string.IsNullOrEmpty(bannerImageURL)) {
            // The coroutine waits on the load, and the callback hands back both the texture and
            // any error; the no-cache header asks for a fresh copy rather than a cached one.
            yield return WWWUtil.LoadWWW((string error, Texture2D texture) => {
                img = texture;
                wwwError = error;
            }, bannerImageURL, new byte[1], new Dictionary<string, string> { { "Cache-Control", "no-cache" } }, 30f, 6);
        }

        // 画像が見つからないならボタンそのものを消す
        if(img == null || wwwError != null) {
            // Either a missing texture or any error removes the banner.
            Destroy(this.bannerButton);
            bannerButton = null;
            // 構築済みのフォーカスリンクを作り直す
            if(this.focusCom != null) {
                // Focus was built in SetEventInfo after this coroutine started, so an existing
                // chain still links the removed banner; it is rebuilt, and the banner now drops
                // out because the field is null.
                Destroy(this.focusCom.gameObject);
                SetFocus();
            }
        } else {
            // スプライト生成
            this.bannarImage.spriteName = BANNER_SPRITE_NAME;
            // The atlas is created here from the downloaded texture, which is why this window
            // frees it when closing.
            this.bannarImage.atlas = UIUtil.CreateAtlas(img, BANNER_ATLAS_NAME, BANNER_SPRITE_NAME);

            // クリックのイベントをセット
            bannerButton.AddComponent<UiComponentControl>().panelControll = this;
            img = null;

            // 破棄の予約を記録する
            this.isCloseAndDeleteAtlas = true;

            // タームと詳細の文字列を画像の大きさだけズラす
            float   bannerDiff = -(this.bannarImage.transform.localScale.y + tarmPaddingToTop);
            // Example: a banner Y scale of 200 with the padding of 10 moves the term and the
            // description down by 210.
            this.eventTerm.transform.AddLocalPosY(bannerDiff);
            this.descriptionLabel.transform.AddLocalPosY(bannerDiff);
        }
    }
    #endregion // 生成関連

    //----------------------------------------------------------------------------------------------------

    /// <summary>
    /// クリックイベント.
    /// </summary>
    public override void  OnChildClick(GameObject component)
    {
        // Routing is by object name, so the prefab's button objects must keep these names; the
        // details and banner buttons both open the web page.
        switch(component.name) {
        case "JoinButton":
            this.ClickJoinButton();
            break;
        case "DetailsButton":
        case "BannerButton":
            this.ClickDetailsButton();
            break;
        case "CloseButton":
            this.ClickCloseButton();
            break;
        }
    }
    private void  ClickJoinButton()
    {
        // The NPC is checked first, matching the label chosen in SetParamToWindow.
        if(this.npcNo > 0) {
            this.OpenJoinWindow();
        } else if(this.gachaId > 0) {
            this.OpenShopWindow();
        }
    }
    private void  ClickDetailsButton()
    {
        // The reference is held so CloseWindow can refuse while this web view is still open.
        this.detailWindow = PaidShop.PaidShopWebViewWindow.LoginWebShop(this.detailsWebURL, UGUI.CanvasManager.Layer.Window);
    }
    private void  ClickCloseButton()
    {
        this.CloseWindow();
        // Cancel makes the list window visible again.
        this.resultAction(ResultActionType.Cancel);
    }

    //----------------------------------------------------------------------------------------------------

    /// <summary>
    /// イベント参加ウィンドウを開く.
    /// </summary>
    private void OpenJoinWindow()
    {
        // Attention:YesNoExecを表示するため、バックグラウンドを消す
        this.gameObject.SetActive(false);

        // 確認
        YesNoExec   yesNo = YesNoExec.Create((bool result) => {
            // Attention:YesNoExec側で不正な動作（Nullを参照するなど）が発生するのを抑止する
            if(!this) return;

            // The preceding !this check uses Unity's destroyed-object test, so a window destroyed
            // while the dialog was open ignores the answer. A No, or a WarpToEvent that cannot
            // find the NPC or its field, shows this window again.
            if(result == true && this.WarpToEvent(this.npcNo, 0)) {
                // ジャンプ先が決まったなら閉じる
                CloseWindow();
                this.resultAction(ResultActionType.JumpToNPC);
            } else {
                this.gameObject.SetActive(true);
            }
        }, StringTable.GetStringTable(StringTable.EVENT, 12), StringTable.GetStringTable(StringTable.EVENT, 10));
    }
    
    /// <summary>
    /// npcのもとにワープする.
    /// </summary>
    private bool WarpToEvent(int npcNo, int eventNo)
    {
        // Both the NPC and the field it belongs to must exist, or nothing is sent and false is
        // returned.
        NPCElement      npcElement = GlobalResources.GLOBAL_RESOURCES.npcData.find(npcNo);
        if(npcElement == null)
            return false;
        FieldElement    fieldElement = GlobalResources.GLOBAL_RESOURCES.fieldData.find(npcElement.fieldNo);
        if(fieldElement == null)
            return false;

        // OpenJoinWindow always passes 0 as eventNo.
        CommonApi.SendClientLog(string.Format("Jump_event_npc,{0}", eventNo));
        QuestUtil.QuestReportMapChange(npcElement);
        return true;
    }

    /// <summary>
    /// ショップ窓を開く.
    /// </summary>
    private void  OpenShopWindow()
    {
        // Attention:YesNoExecを表示するため、バックグラウンドを消す
        this.gameObject.SetActive(false);

        // 確認
        YesNoExec   yesNo = YesNoExec.Create((bool result) => {
            // Attention:YesNoExec側で不正な動作（Nullを参照するなど）が発生するのを抑止する
            if(!this) return;

            // カテゴリを取得してジャンプ
            if(result == true) {
                // 子ウィンドウを開くので、このウィンドウは閉じる
                this.CloseWindow();
                // Reported after CloseWindow while this component's fields are still readable,
                // because Destroy waits until the end of the frame; gachaId is read below.
                this.resultAction(ResultActionType.JumpToShop);

                // カテゴリ取得
                PaidShop.GachaDetailInfo                targetGacha = SceneManager.noticeSaleExec.manager.allGachaInfoList.Find((PaidShop.GachaDetailInfo gacha) => {
                    return (gacha.gacha_id == this.gachaId);
                });
                // When no loaded gacha has the id, the shop opens in the Pickup category.
                var     category = (targetGacha == null) ?
                        PaidShop.PaidShopCategory.Pickup :
                        PaidShop.PaidShopWindow.GetGachaCategory(targetGacha);

                // ガチャへジャンプ
                PaidShop.PaidShopManager    manager = PaidShop.PaidShopManager.Create(null, category, this.gachaId);
            } else {
                this.gameObject.SetActive(true);
            }
        }, StringTable.GetStringTable(StringTable.EVENT, 15), StringTable.GetStringTable(StringTable.EVENT, 16));
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    private void  CloseWindow()
    {
        // 開いてるWebViewを閉じる前に閉じると表示状態が不正になるため、開いている場合は閉じない
        if(this.detailWindow != null && this.detailWindow.IsOpenWebView)
            return;

        // アトラス開放予定なら破棄
        if(this.isCloseAndDeleteAtlas && this.bannarImage && this.bannarImage.atlas) {
            // Freed only when the flag is set and both the image and its atlas still exist, then
            // cleared so it is not freed twice.
            UIUtil.DeleteAtlas(bannarImage.atlas);
            this.bannarImage.atlas = null;
        }
        // Not reached while the web view is open, so the window stays in place then.
        GameObject.Destroy(this.gameObject);
    }

    //----------------------------------------------------------------------------------------------------

    /// <summary>
    /// 戻るキー押下.
    /// </summary>
    public override void  OnBackKey()
    {
        this.CloseWindow();
        this.resultAction(ResultActionType.Cancel);
    }

    //----------------------------------------------------------------------------------------------------

    #region Focus関連

    private void  SetFocus()
    {
        List<GameObject> focusObjList = GetFocusObjList();

        //  移動リンク
        this.focusCom = UIFocusableComponent.CreateAndSetFocus(
                focusObjList.ToArray(), UIFocusableComponent.OperationMode.Vertical, this.gameObject);

        for(int i = 0; i < focusObjList.Count; i++) {
            var     currentObj  = focusObjList[i];
            var     nextObj     = focusObjList[(i + focusObjList.Count + 1) % focusObjList.Count];
            var     previousObj = focusObjList[(i + focusObjList.Count - 1) % focusObjList.Count];
            this.focusCom.AddItemLinkElem(
                new UIFocusableItemLinkElem(currentObj, previousObj, nextObj, nextObj, previousObj));
        }

        // ペアレント、移動有効化
        this.focusCom.gameObject.SetActive(true);

        // フォーカス設定
        UIFocusManager.RequestFocus(this.focusCom);
    }

    private List<GameObject>  GetFocusObjList()
    {
        List<GameObject>    focusObjList = new List<GameObject>();

        // The order is banner, join, details, close, keeping only assigned, active objects; with
        // all four present, focus runs banner, join, details, close and wraps back to the banner.
        if(this.bannerButton != null && this.bannerButton.activeSelf) {
            focusObjList.Add(this.bannerButton);
        }
        if(this.joinButton != null && this.joinButton.activeSelf) {
            focusObjList.Add(this.joinButton);
        }
        if(this.detailsButton != null && this.detailsButton.activeSelf) {
            focusObjList.Add(this.detailsButton);
        }
        if(this.closeButton != null && this.closeButton.activeSelf) {
            focusObjList.Add(this.closeButton);
        }

        return focusObjList;
    }

    #endregion Focus関連
}
