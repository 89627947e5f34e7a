/*
 * Shows a matched trade with two sides: the player's own listing on this window, and the partner's
 * request in a TradePartnerContentWindow created alongside it. Create builds the prefab, and Init
 * stores the callback and both trade infos, fills the labels, starts InfoUpdate and sets focus.
 * Clicks go through OnClickTask. Enter confirms, calls TradeExchangeStart, refreshes the applying
 * info and runs CompleteExec. Interruption builds a summary in InterruptionCoroutine and runs
 * InterruptionExec. Both end paths call TradeDownloaddStart, retry once with to_garage set on some
 * results, then call result and destroy both windows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TradeEstablishedWindow : UiPanelControl
{

    // 取引名ラベル.
    [SerializeField]
    private UILabel TitleLabel = null;
    // 取引するボタンラベル.
    [SerializeField]
    private UILabel EnterButtonLabel = null;
    // 取引中止ボタンラベル.
    [SerializeField]
    private UILabel InterruptionButtonLabel = null;
    // 戻るボタンラベル.
    [SerializeField]
    private UILabel BackButtonLabel = null;
    // アイテム表記ラベル.
    [SerializeField]
    private UILabel ItemTextLabel = null;
    // ギルドマタルー表記ラベル.
    [SerializeField]
    private UILabel SumTextLabel = null;
    // 住所ラベル.
    [SerializeField]
    private UILabel AddressLabel = null;
    // ギルドマタルーラベル.
    [SerializeField]
    private UILabel SumLabel = null;
    // アイテムバー.
    [SerializeField]
    private TradeItemBar[] selectItemBar = null;

    /// <summary>
    /// A separate object from this window, so every path that hides, shows or destroys this window
    /// does the same to partnerContent.
    /// </summary>
    private TradePartnerContentWindow partnerContent;
    /// <summary>
    /// The player's own listing. InfoUpdate displays it, and after a successful exchange it is
    /// replaced by the refreshed copy from GetApplyingTradeInfo, but only when one is returned.
    /// </summary>
    private TradeListResponse.TradeDisplayInfo applyingTradeInfo;
    /// <summary>
    /// The partner's side. It is handed to the partner window and read again after a successful
    /// exchange to build the received-items text.
    /// </summary>
    private TradeListResponse.TradeDisplayInfo requestTradeInfo;
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Each closing path calls this with OK or CANCEL just before the two windows are destroyed.
    /// </summary>
    private System.Action<GameConstants.WindowResult> result;

    /// <summary>
    /// TradeItemBar calls this handler through SendMessage, which finds methods by name, so the
    /// string must stay equal to SelectExec's name.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    /// <summary>
    /// Tint passed to TradeItemBar.ButtonOffMode for rows that have no usable item.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    // ウィンドウを生成する.
    public static TradeEstablishedWindow Create(System.Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, TradeListResponse.TradeDisplayInfo req_info, string partnerName, int partnerPlayerNo)
    {
        // Init must run right after instantiation, because InfoUpdate and the click handlers read
        // the fields it sets.
        TradeEstablishedWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TradeWindow/TradeEstablishedWindow").GetComponent<TradeEstablishedWindow>();
        window.Init(res, info, req_info, partnerName, partnerPlayerNo);

        return window;
    }

    private void Init(System.Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo sent_info, TradeListResponse.TradeDisplayInfo req_info, string partnerName, int partnerPlayerNo)
    {
        // 登録
        result = res;
        // Stored before InfoUpdate starts, because that coroutine reads applyingTradeInfo.
        applyingTradeInfo = sent_info;
        requestTradeInfo = req_info;

        // 取引主情報(商品部分)生成
        partnerContent = TradePartnerContentWindow.Create(requestTradeInfo, StringTable.GetStringTable((int)StringTable.TableData.TRADE_PARTNER_HEADER), partnerName, partnerPlayerNo, this.gameObject);

        // タイトル文言
        TitleLabel.text = StringTable.GetStringTable((int)StringTable.TableData.TRADE_ESTABLISHED_TITLELABEL_TEXT);
        // 取引するボタン文言
        EnterButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.TRADE_ESTABLISHED_ENTERBUTTON_TEXT);
        // 取引中止ボタン文言
        InterruptionButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.TRADE_ESTABLISHED_INTERRUPTIONBUTTON_TEXT);
        // 戻るボタン文言
        BackButtonLabel.text = StringTable.GetStringTable((int)StringTable.TableData.GLOBAL_TEXT_BACK);
        // 区切り文言
        ItemTextLabel.text = StringTable.GetStringTable((int)StringTable.TableData.GARAGE_PARTNER_ITME_SEPARATE);
        // ギルドマタルー区切り
        SumTextLabel.text = StringTable.GetStringTable((int)StringTable.TableData.GARAGE_PARTNER_MONEY_SEPARATE);

        // コルーチン呼び出し
        StartCoroutine(InfoUpdate());

        // Runs after partnerContent is created, because GetFocusObjList also adds the partner
        // window's focus objects.
        SetFocus();
    }

    // TradeEstablishedWindow性 更新
    private IEnumerator InfoUpdate()
    {
        // 住所
        AddressLabel.text = PlayerController.inst.fieldPlayer.playerName;
        // ギルドマタルー量
        SumLabel.text = CommonUtil.GetTextOfMoneyAmount(applyingTradeInfo.money - applyingTradeInfo.commission_amount, true) + "G";

        // Bar idx is filled from item idx. A bar is blanked and disabled when it lies beyond the
        // item count, when its entry has a zero item number or amount, or when its item is missing
        // from the item table. Example: with 5 bars and 3 items whose second has item_amount 0,
        // bars 0 and 2 are filled and bars 1, 3 and 4 are turned off.
        MinimumItemInfo[] itemInfos = applyingTradeInfo.itemS;
        for (int idx = 0; idx < selectItemBar.Length; idx++)
        {
            // アイテム
            if (idx < itemInfos.Length)
            {
                if (itemInfos[idx].item_no > 0 && itemInfos[idx].item_amount > 0)
                {
                    ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfos[idx].item_no);
                    if (ele != null)
                    {
                        // Builds an inventory-style Bag from the trade entry so the bar can show
                        // it like an owned item. The entry's unique number is kept for later
                        // weapon lookups.
                        InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();
                        bag.itemUniqueNo = itemInfos[idx].item_uid;
                        bag.itemNo = itemInfos[idx].item_no;
                        bag.itemCount = itemInfos[idx].item_amount;
                        bag.locked = false;   // 一応 false 確定.

                        // Bag is a struct, since it is used as a nullable. The lambda writes
                        // weapon_type into this same captured local. The loop waits on the lookup
                        // before SetBag copies the bag, so the bars fill one after another in
                        // order.
                        if (ele.isWeapon)
                        {
                            // 装備補正(武器)
                            yield return CommonUtil.GetWeaponUniqueInfoInAuction(itemInfos[idx].item_uid, 0L, (uid, res) =>
                            {
                                bag.uneven_reduce = res.weapon_type;
                            });
                        }

                        // The row shows the entry's full amount as its count. It is then wired to
                        // call SelectExec with its own index when clicked.
                        selectItemBar[idx].SetBag(bag, bag.itemCount);
                        selectItemBar[idx].SetEventReceiver(gameObject, SELECT_METHOD_NAME);
                        selectItemBar[idx].Index = idx;
                    }
                    else
                    {
                        // とりあえず空のバーにしておく.
                        selectItemBar[idx].SetBag(null, 0);
                        selectItemBar[idx].SetLabel(string.Empty, string.Empty);
                        // Turns off the row's collider as well as greying it, so a blank row
                        // cannot be clicked.
                        selectItemBar[idx].ButtonOffMode(OFF_BUTTON_COLOR);
                    }
                }
                else
                {
                    // とりあえず空のバーにしておく.
                    selectItemBar[idx].SetBag(null, 0);
                    selectItemBar[idx].SetLabel(string.Empty, string.Empty);
                    selectItemBar[idx].ButtonOffMode(OFF_BUTTON_COLOR);
                }
            }
            else
            {
                // とりあえず空のバーにしておく.
                selectItemBar[idx].SetBag(null, 0);
                selectItemBar[idx].SetLabel(string.Empty, string.Empty);
                selectItemBar[idx].ButtonOffMode(OFF_BUTTON_COLOR);
            }
        }
    }

    // TradeEstablishedWindow アイテム詳細表示.
    private void SelectExec(int index)
    {
        // The index comes from the bar's Index, set in InfoUpdate. A bar without a bag has nothing
        // to show, so the click is ignored.
        InventoryListResponsePacket.Bag? bag = selectItemBar[index].Bag;
        if (!bag.HasValue)
        {
            return;
        }

        // Both windows are hidden rather than destroyed while the detail window is open, and the
        // close callback shows them again, so the trade state stays in place.
        partnerContent.gameObject.SetActive(false);
        this.gameObject.SetActive(false);

        TradeItemDetailWindow.Create((res) =>
        {
            this.gameObject.SetActive(true);
            partnerContent.gameObject.SetActive(true);
        }, bag.Value);
    }

    // TradeEstablishedWindow 完了処理
    private IEnumerator CompleteExec(bool to_garage, string mess_text, string item_text)
    {
        CommonUtilBase.CreateConnectDialog();

        // Outcomes: success shows the result window. With to_garage false, not_enough_item,
        // not_enough_money or queue_up run CompleteExec once more with to_garage true and a
        // different message. With to_garage true, not_enough_item shows a failure message. NG_word
        // and every other result also show a failure, with warehouse_limit_over getting its own
        // text. The retry happens at most once, because its branch requires to_garage false.
        yield return CommonApi.TradeDownloaddStart((s_res) =>
        {
            if (s_res == ServerApiResult.success)
            {
                CommonUtilBase.DeleteConnectDialog();

                // 各表示ウィンドウを非表示にする.
                partnerContent.gameObject.SetActive(false);
                // The window is hidden until the result window closes, and only then are the
                // callback and the destruction run.
                this.gameObject.SetActive(false);

                // 取引終了ウィンドウ生成
                TradeResultWindow.Create((res2) =>
                {
                    // ショートカットの更新
                    if (!to_garage)
                    {
                        // Shortcut and quest target refreshes run only on the path where to_garage
                        // is false.
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());

                        CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo());
                    }

                    // The result is reported when the player closes the result window, not when
                    // the server replies.
                    result(GameConstants.WindowResult.OK);
                    UnityEngine.Object.Destroy(partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                },
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_TITLE_TEXT),
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_SUCCESS_SUBTITLE_TEXT),
                mess_text,
                item_text);
            }
            else if (!to_garage && (s_res == ServerApiResult.not_enough_item || s_res == ServerApiResult.not_enough_money || s_res == ServerApiResult.queue_up))
            {
                // ガレージに送って出品を中断する
                StartCoroutine(CompleteExec(true, StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_SUCCESS_SUBTITLE_TEXT_2),  item_text));
            }
            else if (to_garage && s_res == ServerApiResult.not_enough_item)
            {
                CommonUtilBase.DeleteConnectDialog();

                // 各表示ウィンドウを非表示にする.
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);

                // Reached only on the retry, when the garage attempt still reports
                // not_enough_item.
                OkWindowExec.Create((res) =>
                {
                    result(GameConstants.WindowResult.OK);
                    UnityEngine.Object.Destroy(partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                },
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_TITLE_TEXT),
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_SUBTITLE_TEXT));
            }
            else if(s_res == ServerApiResult.NG_word)
            {
                CommonUtilBase.DeleteConnectDialog();

                // 各表示ウィンドウを非表示にする.
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);

                // NG_word shows the general comment-failure text. The last branch shows the same
                // text unless the result is warehouse_limit_over.
                OkWindowExec.Create((res) =>
                {
                    result(GameConstants.WindowResult.OK);
                    UnityEngine.Object.Destroy(partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                },
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_TITLE_TEXT),
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_COMMENT_SUBTITLE_TEXT));
            }
            else
            {
                CommonUtilBase.DeleteConnectDialog();

                // 各表示ウィンドウを非表示にする.
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);

                OkWindowExec.Create((res) =>
                {
                    result(GameConstants.WindowResult.OK);
                    UnityEngine.Object.Destroy(partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                },
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_TITLE_TEXT),
                s_res == ServerApiResult.warehouse_limit_over ? StringTable.GetStringTable((int)StringTable.TableData.ERROR_TEXT_1718) : StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_COMMENT_SUBTITLE_TEXT));
            }
        },
        applyingTradeInfo.display_no,
        applyingTradeInfo.exchange_display_no,
        to_garage);
    }

    // TradeEstablishedWindow 中断処理
    private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
    {
        CommonUtilBase.CreateConnectDialog();

        // Same server call and display numbers as CompleteExec, with the same retry rule. The
        // differences are that no NG_word branch exists, the titles differ, and success updates
        // quest target items entry by entry instead of calling UpdateTargetInfo.
        yield return CommonApi.TradeDownloaddStart((s_res) =>
        {
            if (s_res == ServerApiResult.success)
            {
                CommonUtilBase.DeleteConnectDialog();

                // 各表示ウィンドウを非表示にする.
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);

                // 取引終了ウィンドウ生成
                TradeResultWindow.Create((res2) =>
                {
                    // ショートカットの更新
                    if (!to_garage)
                    {
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());

                        // Every entry with a positive item number is reported to the quest
                        // progress manager with its amount. Entries with item_no 0 are skipped, as
                        // InfoUpdate also does.
                        for (int idx = 0; idx < info.itemS.Length; idx++)
                        {
                            if (info.itemS[idx].item_no > 0)
                            {
                                // クエスト対象アイテム情報更新
                                SceneManager.questProgressManager.SetTargetItemInfo(info.itemS[idx].item_no, info.itemS[idx].item_amount);
                            }
                        }
                    }

                    result(GameConstants.WindowResult.OK);
                    UnityEngine.Object.Destroy(partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                },
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_TITLE_TEXT_2),
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_SUCCESS_SUBTITLE_TEXT_3),
                mess_text,
                item_text);
            }
            else if (!to_garage && (s_res == ServerApiResult.not_enough_item || s_res == ServerApiResult.not_enough_money || s_res == ServerApiResult.queue_up))
            {
                // ガレージに送って中止を再試行を確定する
                StartCoroutine(InterruptionExec(info, true, StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_SUCCESS_SUBTITLE_TEXT_4),  item_text));
            }
            else if (to_garage && s_res == ServerApiResult.not_enough_item)
            {
                // Final failure after the garage retry. Like every closing branch here, it still
                // reports OK.
                CommonUtilBase.DeleteConnectDialog();

                // 各表示ウィンドウを非表示にする.
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);

                OkWindowExec.Create((res) =>
                {
                    result(GameConstants.WindowResult.OK);
                    UnityEngine.Object.Destroy(partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                },
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_TITLE_TEXT_3),
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_SUBTITLE_TEXT));
            }
            else
            {
                CommonUtilBase.DeleteConnectDialog();

                // 各表示ウィンドウを非表示にする.
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);

                OkWindowExec.Create((res) =>
                {
                    result(GameConstants.WindowResult.OK);
                    UnityEngine.Object.Destroy(partnerContent.gameObject);
                    UnityEngine.Object.Destroy(this.gameObject);
                },
                StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_TITLE_TEXT_3),
                s_res == ServerApiResult.warehouse_limit_over ? StringTable.GetStringTable((int)StringTable.TableData.ERROR_TEXT_1718) : StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_SUBTITLE_TEXT_2));
            }
        },
        info.display_no,
        info.exchange_display_no,
        to_garage);
    }

    // イベントハンドラクリック.
    public override void OnChildClick(GameObject component)
    {
        // The click runs as a coroutine so the Enter path can wait on the confirm dialog and the
        // server calls across frames.
        StartCoroutine(OnClickTask(component));
    }
    
    // イベントハンドラクリック.
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // Dispatch uses the clicked child's GameObject name, so the prefab's button objects must
        // keep exactly these names.
        switch (component.name)
        {
            case "EnterButton":
                {
                    // While trading is blocked for the current language, only a notice is shown.
                    // No server call is made, and the window reappears after the notice closes.
                    if (GameConstants.CheckAccountTradeBlockLang(StringTable.languageType))
                    {
                        // 取引が停止中です。
                        partnerContent.gameObject.SetActive(false);
                        gameObject.SetActive(false);
                        OkWindowExec.Create((res) =>
                        {
                            gameObject.SetActive(true);
                            partnerContent.gameObject.SetActive(true);
                        },
                        StringTable.GetStringTable((int)StringTable.TableData.TITLE_TRADE_IS_STOPPING),
                        StringTable.GetStringTable((int)StringTable.TableData.TEXT_TRADE_IS_STOPPING));
                    }
                    else
                    {
                        // 本当に取引しますか？
                        bool yes_no = false;
                        // The lambda captures the answer. The loop then polls until the dialog
                        // object is destroyed, because Unity's bool conversion of a destroyed
                        // object yields false.
                        YesNoExec window = YesNoExec.Create((res) =>
                        {
                            yes_no = res;
                        },
                        StringTable.GetStringTable((int)StringTable.TableData.TRADE_PARTNER_HEADER),
                        StringTable.GetStringTable((int)StringTable.TableData.TRADE_ESTABLISHED_ENTERBUTTON_MESSAGE));

                        while (window)
                        {
                            yield return null;
                        }

                        if (!yes_no)
                        {
                            yield break;
                        }

                        CommonUtilBase.CreateConnectDialog();

                        // ギルドマタルー交換.
                        ServerApiResult s_res = ServerApiResult.error;
                        // s_res starts as error, so if the callback never sets it, the failure
                        // branch runs.
                        yield return CommonApi.TradeExchangeStart((res) =>
                        {
                            s_res = res;
                        },
                        applyingTradeInfo.display_no,
                        requestTradeInfo.display_no);

                        if (s_res == ServerApiResult.success)
                        {
                            // 履歴情報を取得する.
                            yield return TradeMenuWindow.GetApplyingTradeInfo((info) =>
                            {
                                // When the refresh returns no value, the earlier applyingTradeInfo
                                // stays in use.
                                if (info.HasValue)
                                {
                                    applyingTradeInfo = info.Value;
                                }
                            });

                            // アイテム一覧取得
                            string text = string.Empty;
                            // One line per partner item found in the item table: name, weapon type
                            // suffix from GetWeaponType, and amount. Items not found are left out.
                            // Example: two found entries with amounts 1 and 3 give two lines
                            // ending in "x 1" and "x 3".
                            foreach (MinimumItemInfo info in requestTradeInfo.itemS)
                            {
                                ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.item_no);
                                if(ele != null)
                                {
                                    string type = "";
                                    yield return CommonUtil.GetWeaponType((arg) => { type = arg;}, info.item_uid, ele.isWeapon);
                                    text += ele.jpName + type + " x " + info.item_amount + "\n";
                                }
                            }
                            // ギルドマタルー
                            if (requestTradeInfo.money > 0)
                            {
                                // Added only when money is positive, and it shows money minus
                                // commission. Example: money 1000 and commission 50 give the text
                                // for 950 followed by G.
                                text += CommonUtil.GetTextOfMoneyAmount(requestTradeInfo.money - requestTradeInfo.commission_amount, false) + "G";
                            }

                            // 完了処理実行
                            yield return CompleteExec(false, string.Empty, text);
                        }
                        else
                        {
                            // Any non-success exchange result closes both windows with a failure
                            // message, yet the callback still gets OK.
                            CommonUtilBase.DeleteConnectDialog();

                            // 各表示ウィンドウを非表示にする.
                            partnerContent.gameObject.SetActive(false);
                            this.gameObject.SetActive(false);

                            // ウィンドウを閉じる.
                            OkWindowExec.Create((res) =>
                            {
                                result(GameConstants.WindowResult.OK);
                                UnityEngine.Object.Destroy(partnerContent.gameObject);
                                UnityEngine.Object.Destroy(this.gameObject);
                            },
                            StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_TITLE_TEXT),
                            StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_FAILED_COMMENT_SUBTITLE_TEXT));
                        }
                    }
                }
                break;

            case "InterruptionButton":
                {
                    // Interruption starts only on a yes answer. On no, the dialog simply closes
                    // and this window is left as it was.
                    YesNoExec.Create((res) =>
                    {
                        if (res)
                        {
                            StartCoroutine(InterruptionCoroutine());
                        }
                    },
                    StringTable.GetStringTable((int)StringTable.TableData.TRADE_RESULT_TITLE_TEXT_2),
                    StringTable.GetStringTable((int)StringTable.TableData.TRADE_ESTABLISHED_INTERRUPTIONBUTTON_MESSAGE));
                }
                break;

            case "BackButton":
                // Back reports CANCEL and destroys both windows at once, with no server call.
                result(GameConstants.WindowResult.CANCEL);
                UnityEngine.Object.Destroy(partnerContent.gameObject);
                UnityEngine.Object.Destroy(this.gameObject);
                break;
        }
    }

    // 中止処理
    private IEnumerator InterruptionCoroutine()
    {
        // The summary comes from the bars, so only bars holding a bag with a positive count are
        // listed. A bar whose item is missing from the item table adds no text, but it still
        // counts toward premium tickets if its flag is set.
        string text = string.Empty;
        int premium_count = 0;
        for (int idx = 0; idx < selectItemBar.Length; idx++)
        {
            if (!selectItemBar[idx].Bag.HasValue || selectItemBar[idx].SelectItemCount <= 0)
            {
                continue;
            }

            // アイテム
            ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(selectItemBar[idx].Bag.Value.itemNo);
            if (ele != null)
            {
                string type = "";
                yield return CommonUtil.GetWeaponType((arg) => { type = arg; }, selectItemBar[idx].Bag.Value.itemUniqueNo, ele.isWeapon);
                text += ele.jpName + type + " x " + selectItemBar[idx].SelectItemCount + "\n";
            }

            // プレミアムチケット使用フラグがあれば
            if (applyingTradeInfo.used_premium_flgS.Length > idx && applyingTradeInfo.used_premium_flgS[idx])
            {
                // Flags are matched to bars by index, and the length check means a shorter flag
                // array just counts fewer. Example: bars 0 and 2 filled with flags true, false,
                // true give premium_count 2, which adds one ticket line ending "x 2".
                premium_count++;
            }
        }

        // プレミアムチケット使用に成功があれば、取引品目に「プレチケ」を追加
        if (premium_count > 0)
        {
            // アイテム名取得
            if (StreetStallManager.inst.PremiumTicketItemNo.HasValue)
            {
                // The ticket line is added only if the ticket item number is known and that item
                // exists in the item table.
                ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
                if (ele != null)
                {
                    text += ele.jpName + " x " + premium_count + "\n";
                }
            }
        }
        // ギルドマタルー
        if (applyingTradeInfo.money > 0)
        {
            // Unlike the exchange summary, this shows the full money with no commission deducted.
            text += CommonUtil.GetTextOfMoneyAmount(applyingTradeInfo.money, false) + "G";
        }

        // Runs inline, so this coroutine ends when InterruptionExec's server call has been
        // handled.
        yield return InterruptionExec(applyingTradeInfo, false, string.Empty, text);
    }

    // バックキー制御.
    #region UiPanelControl オーバーライド
    public override void OnBackKey()
    {
        // While an overlay panel exists, the back key does nothing here, so it cannot close this
        // window behind that overlay.
        if (OverlayUiPanelControl.isExist)
            return;

        // 戻るボタン選択制御
        result(GameConstants.WindowResult.CANCEL);
        UnityEngine.Object.Destroy(partnerContent.gameObject);
        UnityEngine.Object.Destroy(this.gameObject);
    }
    #endregion

    // フォーカス設定.
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.INSIDE, this.gameObject);
    }
    // フォーカスされているオブジェクトのリストを返す.
    public List<GameObject> GetFocusObjList()
    {
        // Order: item bars, then the Enter, Interruption and Back buttons, then the partner
        // window's objects. Each button is taken as its label's parent, so every label must sit
        // directly under its button object.
        List<GameObject> buttons = new List<GameObject>();
        // 判定可能なオブジェクトは登録しておく
        foreach(TradeItemBar item in selectItemBar)
        {
            buttons.Add(item.gameObject);
        }
        buttons.Add(EnterButtonLabel.transform.parent.gameObject);
        buttons.Add(InterruptionButtonLabel.transform.parent.gameObject);
        buttons.Add(BackButtonLabel.transform.parent.gameObject);
        buttons.AddRange(partnerContent.GetFocusObjList());

        return buttons;
    }
}
