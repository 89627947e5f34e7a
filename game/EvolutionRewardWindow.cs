/*
 * Shows the evolution dungeon's temporary bag as pages of up to ten item bars beside the bag
 * window passed to Create, and lets the player take one item or all of them. InfoUpdate fetches
 * the bag list into m_Bags and works out the page count. CreateExec then rebuilds only the current
 * page's bars from that array, and the page buttons and page field just change m_NumPage and
 * rebuild. Taking items hides both windows and opens a follow-up window; on return, InfoUpdate
 * here and Init on the bag reload both from the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// m_NumPage and m_PageMax are 1-based and both start at 1. SELECT_METHOD_NAME must stay equal to
/// the name of SelectExec, because the bars call back by that name.
/// </summary>
public class EvolutionRewardWindow : UiPanelControl
{
    /** タイトルラベル */
    [SerializeField]
    private UILabel m_TitleLabel;
    /** テキストラベル */
    [SerializeField]
    private UILabel m_TextLabel;
    /** ページラベル*/
    [SerializeField]
    private UILabel m_PageLabel;
    /** すべて受け取るボタンに出ているテキスト*/
    [SerializeField]
    private UILabel m_AllAcceptButtonLabel;
    /** ページ送り入力フォーム*/
    [SerializeField]
    private InputCheck m_PageInput;
    /** すべて受け取るボタン*/
    [SerializeField]
    private GameObject m_AllAcceptButtonObj;
    /** すべて受け取るボタンの背景スプライト*/
    [SerializeField]
    private UISprite m_AllAcceptButtonBack;
    /** グリッドオブジェクト*/
    [SerializeField]
    private UIGrid m_Grid;
    /** ドラッグ可能なパネル*/
    [SerializeField]
    private UIDraggablePanel m_DraggablePanel;
    /** バー管理リスト*/
    private List<ItemInfoBar> m_BarList;
    /** バープレハブ*/
    private GameObject m_BarPrefab;
    /** スプリングポジションリセット用*/
    private SpringPosition m_SpringPos;
    /** バー選択時に呼ぶメソッド名*/
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    /** ドラッグ可能なパネルのデフォルト座標*/
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 0f, -1f);
    /** ドラッグ可能なパネルのデフォルトクリッピング範囲*/
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 480, 400);
    /** すべて受け取るボタンをOFFにした時の色*/
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(81, 81, 81, 255);
    /** ポップアップバーの最大数*/
    private readonly int MAX_BAR_COUNT = 10;
    /** ページの最大数（デフォルトで１）*/
    private int m_PageMax = 1;
    /** 現在のページ（デフォルトで１）*/
    private int m_NumPage = 1;

    /** 獲得アイテム保管庫*/
    private EvolutionBagWindow m_EvolutionBag;
    /** 一時保管庫のアイテムリスト*/
    private InventoryListResponsePacket.Bag[] m_Bags;

    /// <summary>
    /// Instantiates the prefab under the 2D UI root and stores the bag window. Use this rather than
    /// placing the prefab directly, because the first refresh, selection, accept-all and focus
    /// updates all read m_EvolutionBag.
    /// </summary>
    public static EvolutionRewardWindow Create(EvolutionBagWindow bag)
    {
        EvolutionRewardWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonController/EvolutionRewardWindow").GetComponent<EvolutionRewardWindow>();
        window.m_EvolutionBag = bag;
        return window;
    }

    /// <summary>
    /// 生成
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // The prefab is loaded once, and every bar on every page is cloned from it.
        m_BarPrefab = Resources.Load("ui/EvolutionDungeonController/EvolutionRewardItemBar") as GameObject;
        m_BarList = new List<ItemInfoBar>();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_TEMPORARY_BAG_TITLE);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.EVOLUTION_REWARD_TEXT);
        m_AllAcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ALL_ACCEPT_BUTTON);

        Vector3 pos = this.transform.localPosition;
        // Only x is moved, to half the UI root width minus 265. With a root 1136 wide the window
        // sits at x = 303 and keeps its y and z.
        this.transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 265f, pos.y, pos.z);
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    IEnumerator Start()
    {
        // Start yields the refresh, so the first page is built only after the bag list has
        // arrived.
        yield return InfoUpdate();
    }

    /**
     * @brief 更新コルーチン開始
     * @return コルーチン情報
     */
    public Coroutine infoUpdate()
    {
        // Lets other code restart the refresh on this object and wait on the returned Coroutine.
        return StartCoroutine(InfoUpdate());
    }

    /**
     * @brief 初期化.
     */
    IEnumerator InfoUpdate()
    {
        // 生成済オブジェクトの破棄
        DeleteBar();

        // The callback replaces m_Bags, and everything below reads the new array.
        yield return CommonApi.ListupSubBagStart((in_bags, cap) =>
        {
            m_Bags = in_bags;
        }, InventoryType.EVOLUTION_BAG);

        //ページネーション更新
        m_PageMax = m_Bags.Length / MAX_BAR_COUNT;
        //もしwindowに余白があるとしたら
        if (m_Bags.Length % MAX_BAR_COUNT > 0)
        {
            //ページを増やす
            m_PageMax += 1;
        }
        //初めは0になりえるので
        if (m_PageMax == 0)
        {
            // Example: 23 items give 23 / 10 = 2 pages, plus one for the remainder of 3, so 3
            // pages. Zero items give 0, which is raised to 1 here so the label never reads 1/0. If
            // taking items leaves 20, a current page of 3 is pulled back to 2 below.
            m_PageMax++;
        }
        //もし、最大ページ数を超えていたら、
        if (m_NumPage > m_PageMax)
        {
            //最大ページに合わせる
            m_NumPage = m_PageMax;
        }

        // The label is written before the empty check, so an empty bag still shows page 1/1.
        PageLabelUpdate();

        //もし、所持数がなかったら、
        if (m_Bags.Length <= 0)
        {
            //空のウインドウを生成する
            GameObject itemBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_Grid.transform);
            // With no items, a single bar in off mode is shown instead of an empty grid.
            ItemInfoBar bar = itemBar.GetComponent<ItemInfoBar>();
            bar.SetOffMode();
            m_BarList.Add(bar);
            m_Grid.Reposition();

            //すべて受け取るボタンをOFFにする
            m_AllAcceptButtonObj.GetComponent<Collider>().enabled = false;
            //ボタンを薄くさせる
            m_AllAcceptButtonBack.color = OFF_BUTTON_COLOR;
            m_AllAcceptButtonLabel.color = OFF_BUTTON_COLOR;

            // Leaving here skips CreateExec.
            UpdateFocusList();
            yield break;
        }
        // The button is re-enabled on every non-empty refresh, because an earlier empty refresh
        // may have turned it off and greyed it.
        m_AllAcceptButtonObj.GetComponent<Collider>().enabled = true;
        m_AllAcceptButtonBack.color = Color.white;
        m_AllAcceptButtonLabel.color = Color.white;

        //ポップアップバーの生成
        CreateExec();

        // The focus list is rebuilt after CreateExec so that it holds the new bars.
        UpdateFocusList();
    }

    /**
     * @brief ポップアップバーの生成
     */
    private void CreateExec()
    {
        //古いバーの削除処理
        DeleteBar();

        //開始
        int local_num = (m_NumPage - 1) * MAX_BAR_COUNT;
        //終了
        int local_max = m_Bags.Length - local_num;
        // Example: page 3 of 23 items starts at (3 - 1) * 10 = 20 and has 23 - 20 = 3 bars,
        // indices 20 to 22. Page 1 has 23 remaining, capped to 10, so indices 0 to 9.
        if (local_max > MAX_BAR_COUNT)
        {
            local_max = MAX_BAR_COUNT;
        }
        for (int i = local_num; i < local_num + local_max; i++)
        {
            GameObject itemBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_Grid.transform);
            if (itemBar != null)
            {
                //コンポーネントを取得
                UIDragPanelContents dragPanel = itemBar.AddComponent<UIDragPanelContents>();
                // This lets a drag that starts on a bar scroll the shared draggable panel.
                dragPanel.draggablePanel = m_DraggablePanel;
                ItemInfoBar itemInfoBar = itemBar.GetComponent<ItemInfoBar>();
                // The item master lookup by itemNo supplies the name shown on the bar.
                ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bags[i].itemNo);
                //ウインドウサイズを半分にする
                itemInfoBar.WindowHalfSize = 200f;
                //各情報を更新する
                itemInfoBar.SetBag(m_Bags[i]);
                //コールバック先を割り当てる
                itemInfoBar.SetEventReceiver(this.gameObject, SELECT_METHOD_NAME);
                itemInfoBar.SetLabel(element.jpName, string.Empty);
                itemInfoBar.SetEquipMark(false, string.Empty, Color.white, Color.white);
                m_BarList.Add(itemInfoBar);
            }
        }
        // The grid is laid out once, after all of the page's bars exist.
        m_Grid.Reposition();
    }

    /**
     * @brief ポップアップバーの削除
     */
    private void DeleteBar()
    {
        //生成されたバーリストがあったら、
        if (m_BarList != null)
        {
            //削除リストの数まで削除する
            for (int i = 0; i < m_BarList.Count; i++)
            {
                // DestroyImmediate removes the bars now rather than at frame end, so the
                // Reposition that follows in CreateExec sees only the new children.
                DestroyImmediate(m_BarList[i].gameObject);
            }
            //一回消したら、中身を空にする
            m_BarList.Clear();
        }
    }

    /**
     * @brief 任意のバーをタッチして選択した場合の処理
     * @param [in] bag アイテム情報
     */
    private void SelectExec(InventoryListResponsePacket.Bag bag)
    {
        // Only a bag with a positive itemUniqueNo opens the count window; touching any other bar
        // does nothing.
        if(0 < bag.itemUniqueNo)
        {
            //保管庫を見えなくする
            CommonUtilBase.SetActiveRecursively(m_EvolutionBag.gameObject, false);
            //このウインドウを見えなくする
            CommonUtilBase.SetActiveRecursively(this.gameObject, false);
            //結果画面を表示する
            EvolutionRewardItemCountWindow.Create((result)=>
                {
                    //保管庫を表示する
                    CommonUtilBase.SetActiveRecursively(m_EvolutionBag.gameObject, true);
                    //このウインドウを表示する
                    CommonUtilBase.SetActiveRecursively(this.gameObject, true);

                    // Only the Closed result refreshes this window and the bag; any other result
                    // just shows both again with their old contents.
                    if (result == GameConstants.WindowResult.Closed)
                    {
                        //総情報更新コルーチン開始
                        StartCoroutine(InfoUpdate());
                        StartCoroutine(m_EvolutionBag.Init());
                    }
                }, bag);
        }
    }

    /**
     * @brief ページ表示ラベルの更新
     */
    private void PageLabelUpdate()
    {
        // Example: on page 2 of 3 the label reads the PAGE string followed by 2/3, and the page
        // field is set to 2 so the typed and shown pages agree.
        m_PageLabel.text = StringTable.GetStringTable(StringTable.TableData.PAGE) + m_NumPage + "/" + m_PageMax;
        m_PageInput.text = m_NumPage.ToString();
    }

    /**
     * @brief ドラッグ可能なパネルのリセット
     */
    public void DraggablePanelReset()
    {
        // Puts the scroll panel back at its default position and clip range, so a newly built page
        // does not keep the previous page's scroll offset.
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
    }

    /**
     * @brief ページ数を送る
     * @param [in] in_page ページ番号
     */
    private void PageUpdate(int in_page)
    {
        //もし、最大ページ数が２ページ以上なかったら、
        if (m_PageMax <= 1)
        {
            // With a single page, the page buttons and page field do nothing, and m_NumPage stays
            // 1.
            return;
        }

        //もし、スプリングポジションが空だったら、
        if (m_SpringPos == null)
        {
            //新規設定
            m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
        }
        //もし、設定されていたら、オフにする
        if (m_SpringPos != null)
        {
            // The panel's SpringPosition is looked up once and disabled, so a running spring
            // cannot move the panel after the reset below.
            m_SpringPos.enabled = false;
        }

        //送るページ番号
        int local_page = in_page;
        //もし、送るページ番号が１より小さかったら、
        //最大ページ番号を送る
        if (local_page < 1)
        {
            // Pages wrap around. From page 1 of 3, Left asks for 0 and lands on 3; from page 3,
            // Right asks for 4 and lands on 1.
            local_page = m_PageMax;
        }
        //もし、送るページ番号が最大ページ番号を超えていたら、
        //１を送る
        else if (local_page > m_PageMax)
        {
            local_page = 1;
        }
        //現在のページ番号を送る
        m_NumPage = local_page;
        //ドラッグ可能なパネルのリセット
        DraggablePanelReset();
        //ポップアップバーの生成
        CreateExec();
        //ページ表示ラベルの更新
        PageLabelUpdate();
        UpdateFocusList();
    }

    /** 子要素をクリックされた時の処理 */
    public override void OnChildClick(GameObject component)
    {
        // Clicks are dispatched by GameObject name, so these strings must match the child names in
        // the prefab; other names are ignored.
        switch (component.name)
        {
            case "LeftPageButton":
                //左ページへ進む処理
                PageUpdate(m_NumPage - 1);
                break;
            case "RightPageButton":
                //右ページへ進む処理
                PageUpdate(m_NumPage + 1);
                break;
            case "AcceptButton":
                //すべて受け取る処理
                StartCoroutine(OnClickTask(component));
                // Accepting all runs as a coroutine because each item is moved with its own server
                // call.
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The name is checked again, so only AcceptButton does any work here.
    /// </summary>
    IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "AcceptButton":
                //すべて受け取る処理
                yield return AllAcceptTask((text, success, pet_get) =>
                {
                    //保管庫を見えなくする
                    m_EvolutionBag.gameObject.SetActive(false);
                    //このウインドウを見えなくする
                    this.gameObject.SetActive(false);
                    //受け取り完了ダイアログの生成
                    ChallengeDungeonRewardAllAcceptWindow.Create((result) =>
                    {
                        // Cancel on the completion dialog closes the bag window. Any other result
                        // shows both windows again and reloads them from the server.
                        if (result == GameConstants.WindowResult.Cancel)
                        {
                            //保管庫を閉じる
                            m_EvolutionBag.DestroyObj();
                        }
                        else
                        {
                            //保管庫を表示する
                            m_EvolutionBag.gameObject.SetActive(true);
                            //このウインドウを表示する
                            this.gameObject.SetActive(true);

                            //情報取得コルーチン
                            StartCoroutine(InfoUpdate());
                            StartCoroutine(m_EvolutionBag.Init());
                        }
                    }, text, success, pet_get);
                });
                break;
            default:
                break;
        }
    }

    /**
     * @brief 一時保管庫のアイテム全て受け取る処理
     * @parma [in] res 受け取ったアイテムリスト
     * @return コルーチン情報
     */
    IEnumerator AllAcceptTask(Action<string, bool, bool> res)
    {
        // Moves every usable entry of m_Bags out of the temporary bag, one server call at a time
        // in array order. It then calls res once, with a text list, a flag that is true only if
        // every move succeeded, and whether any pet was among the items.
        CommonUtilBase.CreateConnectDialog();
        string success_text = string.Empty;
        string fail_text = string.Empty;
        int exec_cnt = 0;
        int accepted_cnt = 0;
        bool pet_get = false;
        CommonUtilBase.CreateConnectDialog();
        // This walks the m_Bags array from the last refresh, not a freshly fetched list.
        foreach (var info in m_Bags)
        {
            // Entries with itemNo or itemCount of zero or less are skipped and not counted in
            // exec_cnt.
            if (info.itemNo <= 0)
            {
                continue;
            }
            if (info.itemCount <= 0)
            {
                continue;
            }
            //結果
            ServerApiResult s_res = ServerApiResult.NONE;
            //倉庫に異動させる
            yield return CommonApi.MoveFromGarageStart((moveResult) =>
            {
                s_res = moveResult;
            }, InventoryType.EVOLUTION_BAG, info.itemUniqueNo, info.itemCount);
            CommonUtilBase.DeleteConnectDialog();
            // The item master entry gives the name and the pet flag; pet lines leave out the
            // count.
            ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.itemNo);
            exec_cnt++;
            string text = string.Empty;
            if (ele.isPet)
            {
                pet_get = true;
                text = "・" + ele.jpName + "\n";
            }
            else
            {
                text = "・" + ele.jpName + " x" + info.itemCount + "\n";
            }

            // A successful move also reports the item number and count to the quest progress
            // manager.
            if (s_res == ServerApiResult.OK)
            {
                //討伐ターゲットにアイテムセット。
                SceneManager.questProgressManager.SetTargetItemInfo(ele.itemNo, info.itemCount);
                accepted_cnt++;
                success_text += text;
            }
            else
            {
                fail_text += text;
            }
        }
        // Example: with 4 items tried and 3 OK, exec_cnt is 4 and accepted_cnt is 3, so res gets
        // only the failed item's line and false. With all 4 OK, it gets all four lines and true.
        if (exec_cnt <= accepted_cnt)
        {
            res(success_text, true, pet_get);
        }
        else
        {
            res(fail_text, false, pet_get);
        }
        CommonUtilBase.DeleteConnectDialog();
    }

    /** 子要素でSubmitが対象で呼ばれた時の処理 */
    public override void OnChildSubmit(GameObject component)
    {
        if (component.name == "PageInput")
        {
            // The typed text is converted with 1 and m_PageMax passed as bounds, written back to
            // the field, and then the page is rebuilt.
            m_NumPage = CommonUtilBase.StringToInt(1, m_PageMax, m_PageInput.text);
            m_PageInput.text = m_NumPage.ToString();
            PageUpdate(m_NumPage);
        }
    }

    /**
     * @brief フォーカスリストの更新処理
     */
    void UpdateFocusList()
    {
        // The bag window's focus objects come first and this window's after them, and the combined
        // list is set on the bag window's focus component.
        List<GameObject> list = new List<GameObject>();
        list.AddRange(m_EvolutionBag.GetFocusObjList());
        list.AddRange(GetFocusObjList());
        m_EvolutionBag.m_FocusCom.SetParts(list, true);
    }
    /// <summary>
    /// Returns the current bars in display order, followed by the left button, the page field and
    /// the right button.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        foreach(ItemInfoBar bar in m_BarList)
        {
            objList.Add(bar.gameObject);
        }
        // transform.Find with a bare name searches direct children only, so the prefab must keep
        // LeftPageButton and RightPageButton at that level.
        objList.Add(transform.Find("LeftPageButton").gameObject);
        objList.Add(m_PageInput.gameObject);
        objList.Add(transform.Find("RightPageButton").gameObject);

        return objList;
    }
}
