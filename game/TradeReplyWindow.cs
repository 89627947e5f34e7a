/*
 * Shows an incoming trade offer and reports the player's decision through a callback. Create
 * builds the prefab and runs Init, which fills the fixed labels, starts the InfoUpdate coroutine
 * that fills the item bars and net amount, and builds the focus list. Item bars report clicks to
 * SelectExec, which hides this window while an item detail window is open. Button clicks go
 * through OnClickTask. Start asks for confirmation and then reports FIRST_BUTTON. Refuse tells the
 * server, shows a notice and then reports THIRD_BUTTON. Back, by button or key, reports
 * THIRD_BUTTON at once. Each closing path invokes the callback and then destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradeReplyWindow : UiPanelControl {
    /// <summary>タイトル</summary>
    [SerializeField] private UILabel TitleLabel;
    /// <summary>開始ボタンテキスト</summary>
    [SerializeField] private UILabel StartButtonLabel;
    /// <summary>キャンセルボタンテキスト</summary>
    [SerializeField] private UILabel CancelButtonLabel;
    /// <summary>戻るボタンテキスト</summary>
    [SerializeField] private UILabel BackButtonLabel;
    /// <summary>アイテムテキスト</summary>
    [SerializeField] private UILabel ItemTextLabel;
    /// <summary>金額テキスト</summary>
    [SerializeField] private UILabel SumTextLabel;
    /// <summary>テキスト</summary>
    [SerializeField] private UILabel TextLabel;
    /// <summary>アドレス</summary>
    [SerializeField] private UILabel AddressLabel;
    /// <summary>プレイヤーNO</summary>
    [SerializeField] private UILabel PlayerNoLabel;
    /// <summary>合計者金額</summary>
    [SerializeField] private UILabel SumLabel;

    /// <summary>アイテム情報</summary>
    [SerializeField] private TradeItemBar[] selectItemBar;

    // トレードの情報を取得する為のバック
    private TradeListResponse.TradeDisplayInfo tradeInfo;
    // フォーカス
    UIFocusableComponent m_FocusCom = null;

    // 戻り値用コールバック
    private System.Action<GameConstants.WindowResult> result;

    // アイテム選択時の通知メソッド名
    private readonly string SELECT_METHOD_NAME = "SelectExec";

    /// <summary>
    /// Tint passed to ButtonOffMode for item bars that have no item to show, marking those slots as
    /// unusable.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    /// <summary>
    /// The window must be built through here, because Init is private and sets the callback and
    /// trade data that every other method reads. name is shown both in the message and in the
    /// address label, and playerNo is shown with thousands separators after the player-number
    /// prefix.
    /// </summary>
    public static TradeReplyWindow Create(System.Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, string name, int playerNo) {
        TradeReplyWindow work = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TradeWindow/TradeReplyWindow").GetComponent<TradeReplyWindow>();
        work.Init(res, info, name, playerNo);
        return work;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init(System.Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, string name, int playerNo) {
        result = res;
        tradeInfo = info;

        // タイトル
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_REPLY_TITLE);

        // 開始ボタン
        StartButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_START);

        // キャンセルボタン
        CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CANCEL);

        // 戻るボタン
        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);

        // アイテム
        ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_ITEM);

        // 金額
        SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_AMOUNT);

        // テキスト
        TextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TRADE_REPLY_MESSAGE), name);

        // アドレス
        AddressLabel.text = name;

        // PlayerNo
        PlayerNoLabel.text = string.Format("{0}{1:#,0}", StringTable.GetStringTable(StringTable.TableData.PLAYER_NO), playerNo);

        // 情報更新
        StartCoroutine(InfoUpdate());

        // フォーカスをセットします
        SetFocus();
    }

    /// <summary>
    /// 情報を更新する
    /// </summary>
    private IEnumerator InfoUpdate() {
        // 合計金額
        SumLabel.text = CommonUtil.GetTextOfMoneyAmount(tradeInfo.money - tradeInfo.commission_amount, true) + "G";

        // Items are matched to bars by position. The loop is bounded by the number of bars, so
        // items beyond the last bar are never shown. The net amount above is money minus
        // commission_amount: 10,000 with a 500 commission shows 9,500 before formatting and the G
        // suffix.
        MinimumItemInfo[] itemInfos = tradeInfo.itemS;

        for (int i = 0; i < selectItemBar.Length; i++) {
            // A slot is filled only if an item exists at that index with a positive item number
            // and a positive amount. For example, with three bars and one item, bars 1 and 2 take
            // the blank branch below.
            if (i < itemInfos.Length && itemInfos[i].item_no > 0 && itemInfos[i].item_amount > 0) {
                ItemElement ele =
                    GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfos[i].item_no);
                // An item number that is not found in the global item data also leaves the bar
                // blank instead of failing.
                if (ele != null) {
                    // 武器の場合は武器種別を取得する
                    InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();
                    bag.itemUniqueNo = itemInfos[i].item_uid;
                    bag.itemNo = itemInfos[i].item_no;
                    bag.itemCount = itemInfos[i].item_amount;
                    bag.locked = false;

                    if (ele.isWeapon) {
                        // For weapons the coroutine waits on this lookup by uid before filling the
                        // bar. Bars after a weapon are therefore filled only once that call
                        // completes. The returned weapon_type is stored in uneven_reduce.
                        yield return CommonUtil.GetWeaponUniqueInfoInAuction(itemInfos[i].item_uid, 0, (uid, res) => {
                            bag.uneven_reduce = res.weapon_type;
                        });
                    }

                    // 設定
                    selectItemBar[i].SetBag(bag, bag.itemCount);

                    // 通知関数の設定
                    selectItemBar[i].SetEventReceiver(gameObject, SELECT_METHOD_NAME);

                    // SelectExec indexes selectItemBar with the value it receives, so the Index
                    // set here must equal the bar's position i.
                    selectItemBar[i].Index = i;
                } else {
                    // アイテムがない場合は欠け処理
                    selectItemBar[i].SetBag(null, 0);

                    // The bag is set to null so that SelectExec returns early if this slot is
                    // clicked.
                    selectItemBar[i].SetLabel(string.Empty, string.Empty);

                    // 押せない仕様扱い
                    selectItemBar[i].ButtonOffMode(OFF_BUTTON_COLOR);
                }
            } else {
                // 押せない仕様扱い
                selectItemBar[i].SetBag(null, 0);

                selectItemBar[i].SetLabel(string.Empty, string.Empty);

                selectItemBar[i].ButtonOffMode(OFF_BUTTON_COLOR);
            }
        }
    }

    /// <summary>
    /// 選択処理
    /// </summary>
    private void SelectExec(int index) {
        // バッグ内容の取得
        InventoryListResponsePacket.Bag? bag = selectItemBar[index].Bag;

        // Empty or unusable slots hold a null bag, so a click on them does nothing.
        if (bag == null) {
            return;
        }

        // The reply window is hidden, not destroyed, while the detail window is open. The detail
        // callback reactivates it whatever the result is.
        gameObject.SetActive(false);
        // アイテム詳細Windows
        TradeItemDetailWindow.Create((res) => {
            gameObject.SetActive(true);
        }, bag.Value);
    }

    /// <summary>
    /// 他ボタン入力
    /// </summary>
    /// <param name="component">Component.</param>
    public override void OnChildClick(GameObject component) {
        // 処理コルーチン
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// 入力処理（コルーチン）
    /// </summary>
    /// <param name="component">Component.</param>
    /// <returns></returns>
    protected virtual IEnumerator OnClickTask(GameObject component) {
        // Buttons are told apart by GameObject name, so a renamed button in the prefab would match
        // no case and do nothing.
        switch (component.name) {
        case "StartButton": {     // 開始ボタン
                // In languages where account trading is blocked, a notice is shown instead. The
                // window then comes back unchanged and the callback is not fired.
                if (GameConstants.CheckAccountTradeBlockLang(StringTable.languageType)) {
                    this.gameObject.SetActive(false);
                    // メッセージウィンドウ
                    OkWindowExec.Create((res) => {
                        this.gameObject.SetActive(true);
                    }, StringTable.GetStringTable(StringTable.TableData.MESSAGE_TITLE), StringTable.GetStringTable(StringTable.TableData.FUNCTION_UNAVAILABLE));
                    yield break;
                }

                // Only a Yes answer reports FIRST_BUTTON and closes the window; No leaves it open.
                // No server call is made on this path.
                YesNoExec.Create((res) => {
                    if (res) {
                        result(GameConstants.WindowResult.FIRST_BUTTON);
                        Destroy(this.gameObject);
                    }
                }, StringTable.GetStringTable(StringTable.TableData.TRADE_CONFIRM_TITLE), StringTable.GetStringTable(StringTable.TableData.TRADE_START_CONFIRM));
                break;
            }

        case "CancelButton": {    // 拒否ボタン
                YesNoExec.Create((res) => {
                    if (res) {
                        // The connect dialog stays up for the duration of the refuse request. It
                        // is removed in the response callback before the refusal notice appears.
                        CommonUtilBase.CreateConnectDialog();
                        CommonApi.TradeRefuseStart((s_res) => {
                            CommonUtilBase.DeleteConnectDialog();

                            // 処理中ウィンドウを蹴ったらキャンセルされましたよ？表示
                            OkWindowExec.Create((o_res) => {
                                // Refusal reports THIRD_BUTTON, the same value used for going
                                // back. The caller cannot tell the two apart by the result alone.
                                result(GameConstants.WindowResult.THIRD_BUTTON);
                                Destroy(this.gameObject);
                            }, StringTable.GetStringTable(StringTable.TableData.TRADE_REFUSE_TITLE), StringTable.GetStringTable(StringTable.TableData.TRADE_REFUSED_MESSAGE));

                        }, tradeInfo.display_no);
                    }
                }, StringTable.GetStringTable(StringTable.TableData.TRADE_CONFIRM_TITLE), StringTable.GetStringTable(StringTable.TableData.TRADE_REFUSE_CONFIRM));
                break;
            }

        case "BackButton": {      // 戻る
                // Back closes at once, with no confirmation and no server call.
                result(GameConstants.WindowResult.THIRD_BUTTON);
                Destroy(this.gameObject);
                break;
            }
        }

        yield break;
    }

    /// <summary>
    /// 戻る選択時
    /// </summary>
    public override void OnBackKey() {
        // オーバーレイ表示されているPanelがある場合は処理しない
        if (OverlayUiPanelControl.isExist) {
            // While an overlay panel is showing, the back key is ignored here and this window
            // stays open.
            return;
        }

        result(GameConstants.WindowResult.THIRD_BUTTON);
        Destroy(gameObject);
    }

    /// <summary>
    /// フォーカスをセットする
    /// </summary>
    private void SetFocus() {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.SIMPLE_LIST,
            gameObject
        );
    }

    /// <summary>
    /// Focus order is all item bars first, then start, cancel and back. Each button is taken as the
    /// parent of its label, so each label must stay a direct child of its button object.
    /// </summary>
    public List<GameObject> GetFocusObjList() {
        List<GameObject> list = new List<GameObject>();

        // アイテムバー
        foreach (TradeItemBar bar in this.selectItemBar)
            list.Add(bar.gameObject);

        // 開始ボタン
        list.Add(this.StartButtonLabel.transform.parent.gameObject);
        // キャンセルボタン
        list.Add(this.CancelButtonLabel.transform.parent.gameObject);
        // 戻るボタン
        list.Add(this.BackButtonLabel.transform.parent.gameObject);

        return list;
    }
}
