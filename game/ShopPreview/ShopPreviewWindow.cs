/*
 * Runs the shop preview screen: a window on the cut-in layer with a separately created canvas,
 * showing an avatar dressed in each item set that a gacha's prizes complete. Create builds both
 * objects and wires them together, and SetInfo stores the gacha and preview pack and marks them
 * for a rebuild. The next OpenTask then rebuilds the set list with one bar per set and selects the
 * first bar. Clicking a bar loads its set onto the avatar, one load at a time, and a long press
 * opens a lineup window of that set's prizes. CloseTask fades out and hands the preview pack back
 * through the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UGUI;

namespace ShopPreview
{
    public class ShopPreviewWindow : UGUI.UIPanel
    {
        /// <summary>
        /// Resource paths of the window and canvas prefabs that Create loads.
        /// </summary>
        private static readonly string WINDOW_PATH = "UGUI/ShopPreviewWindow/ShopPreviewWindow";

        private static readonly string CANVAS_PATH = "UGUI/ShopPreviewWindow/ShopPreviewCanvas";

        // 描画ベース
        [SerializeField]
        private RenderBaseBehaviour renderBase;

        // アバタービューアー
        [SerializeField]
        private AvatarViewer avatarViewer;

        // コールバック
        private Action<PaidShop.AvatarPreviewPack> callBack;

        // キャンバス
        private ShopPreviewCanvas privateCanvas;

        // ラインナップウインドウ
        private ShopLineup.ShopLineupWindow lineupWindow;

        // ブラービュー
        private BlurView blur;

        // アバターアイテムセットリスト
        private List<AvatarItemSet> avatarItemSetList;

        // アバターアイテムセットのチェックデータ
        private List<AvatarItemSetCheckData> avatarItemSetCheckDataList;

        // ガチャの詳細情報
        private PaidShop.GachaDetailInfo gachaDetailInfo;

        // アイテムバーのリスト
        private List<ShopPreviewItemBar> itemBarList;

        // 選択されているアイテムバー
        private ShopPreviewItemBar selectItemBar;

        // アバタープレビューパック
        private PaidShop.AvatarPreviewPack avatarPreviewPack;

        // デフォルトアバターフラグ
        private bool isDefaultAva;

        // アバターチェンジフラグ
        private bool isAvatarChange;

        // 更新フラグ
        private bool isUpdate;

        // ラインナップフラグ
        private bool isLineup;

        // クローズタスクフラグ
        private bool isCloseTask;

        //--------------------------------------
        // プロパティ
        //--------------------------------------
        // シャットダウンボタンの制御
        public UnityEngine.Events.UnityAction ShutDownButtonFunc { private get; set; }

        //--------------------------------------
        // 設定
        //--------------------------------------
        // 生成
        public static ShopPreviewWindow Create(Action<PaidShop.AvatarPreviewPack> res)
        {
            // The window goes on the cut-in layer, and the callback stored here is invoked once
            // each time CloseTask finishes.
            var manager = CanvasManager.instance;
            var window = UIUtil.CreatePanelUI<ShopPreviewWindow>
                (WINDOW_PATH, CanvasManager.Layer.CUTIN);

            // GeneratedProcess runs only when both the window and its canvas exist; the window is
            // returned either way.
            if (window)
            {
                // コールバック設定
                window.callBack = res;
                // The canvas is created as its own UI object rather than found inside the window
                // prefab, which is why OnDestroy destroys it explicitly.
                var canvas = UIUtil.CreateUI(CANVAS_PATH).GetComponent<ShopPreviewCanvas>();
                if (canvas)
                {
                    window.privateCanvas = canvas;
                    window.GeneratedProcess();
                }
            }

            return window;
        }

        // 生成時だけの処理
        private void GeneratedProcess()
        {
            // リストの生成
            itemBarList = new List<ShopPreviewItemBar>();
            // The lists are created once here and only cleared later, so bars made for one gacha
            // are reused for the next.
            avatarItemSetList = new List<AvatarItemSet>();
            avatarItemSetCheckDataList = new List<AvatarItemSetCheckData>();
            // タイトルテキスト
            privateCanvas.TitleText.text
                = StringTable.GetStringTable(StringTable.TableData.SHOPTOP_SHOPMENU_PREVIEW);

            // アバタービューアーの設定
            avatarViewer.Independent();

            // ベースバーを非アクティブへ
            privateCanvas.ProtoItemBar.gameObject.SetActive(false);

            // メソッド設定
            privateCanvas.CloseButtonFunc = OnCloseButton;
            // Close goes through CloseTask and reset goes straight to the viewer. Shutdown reaches
            // ShutDownButtonFunc only through OnShutDownButton, which turns the viewer camera off
            // first.
            privateCanvas.ShutDownButtonFunc = OnShutDownButton;
            privateCanvas.ResetButtonFunc = avatarViewer.ResetButtonFunc;
            privateCanvas.ModelChangeButtonFunc = OnModelChangeButton;

            // アバタービューアーにドラッグのメソッドを設定
            renderBase.DragFunc = avatarViewer.DragFunc;
        }

        // 情報設定処理
        public void SetInfo(PaidShop.GachaDetailInfo info, PaidShop.AvatarPreviewPack previewPack)
        {
            // Only stores the data and raises isUpdate; the set list is rebuilt by the next
            // OpenTask, not here.
            isUpdate = true;
            gachaDetailInfo = info;
            avatarPreviewPack = previewPack;
        }

        // 更新処理
        private void UpdateTask()
        {
            // Called from OpenTask in place of JointObjActivateTask. It shows the canvas and fades
            // its base in, drops the previous sets and selection, rebuilds the avatar and name,
            // then refills the bars, which also selects the first set.
            if (privateCanvas)
            {
                privateCanvas.gameObject.SetActive(true);
                StartCoroutine(UIUtil.Wakeup(privateCanvas.UIBaseObj.gameObject, 0.25f));
            }

            // アバター情報をクリア
            ClearAvatarItemList();

            // プレビュー設定
            PreviewSetting();

            // アバター情報の更新
            UpdateAvatarSetInfo(gachaDetailInfo);
        }

        // プレビュー設定
        private void PreviewSetting()
        {
            // Starts with no load marked as running, so the first set change from
            // UpdateAvatarSetInfo does not wait.
            isAvatarChange = false;
            avatarViewer.LightsActive = true;

            // When logged in, the switch button is hidden and the main player's name is shown, and
            // the viewer's base avatar is not replaced here. When logged out, the pack decides:
            // with no player info, a default avatar of sexNo is used and the button later toggles
            // sex; otherwise playerInfo[playerIndex] is used and the button cycles through the
            // characters.
            if (NetManager.inst.isLogin)
            {
                privateCanvas.CharaChangeButtonObj.SetActive(false);
                privateCanvas.PlayerNameText.text = NetManager.inst.mainPlayer.playerName;
            }
            else
            {
                privateCanvas.CharaChangeButtonObj.SetActive(true);
                if (avatarPreviewPack.playerInfo == null || avatarPreviewPack.playerInfo.Length <= 0)
                {
                    isDefaultAva = true;
                    avatarViewer.BaseAvatar = AvatarUtil.CreateDefaultAvatar(avatarPreviewPack.sexNo);
                    privateCanvas.PlayerNameText.text = GetGenderText(avatarPreviewPack.sexNo);
                }
                else
                {
                    isDefaultAva = false;
                    avatarViewer.BaseAvatar = new AvatarDisplay(avatarPreviewPack.playerInfo[avatarPreviewPack.playerIndex]);
                    privateCanvas.PlayerNameText.text = avatarPreviewPack.playerInfo[avatarPreviewPack.playerIndex].CharaName;
                }
            }
        }

        // アバター情報の更新処理
        private void UpdateAvatarSetInfo(PaidShop.GachaDetailInfo gachaInfo)
        {
            // アバター用のアイテム情報の取得
            foreach (PaidShop.GachaPrize prize in gachaInfo.gacha_prize)
            {
                // Each prize's item is looked up and prizes with no item data are skipped;
                // AvatarItemListAdd lists any set that this item completes.
                var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(prize.game_id);
                if (ele != null)
                {
                    AvatarItemListAdd(ele);
                }
            }

            // Sorts the sets by their set index, and a set with no setData sorts as index 0.
            // Example: indices 5, 2 and 7 end up in the order 2, 5, 7, and bar i then shows set i.
            avatarItemSetList.Sort((AvatarItemSet item1, AvatarItemSet item2) =>
            {
                int setIndex1 = item1.setData != null ? item1.setData.index : 0;
                int setIndex2 = item2.setData != null ? item2.setData.index : 0;
                return  setIndex1 - setIndex2;
            });

            // アバターバーのスクロールバー
            privateCanvas.ItemScrollBar.value = 1f;
            // The scroll position is reset before the bars are refilled.
            this.CreateItemBar(avatarItemSetList);

            // 先頭のアバター設定
            if (itemBarList.Count > 0 && itemBarList[0].gameObject.activeSelf)
            {
                // Selecting the first bar starts loading its set. The activeSelf test skips this
                // when there are no sets, because the pooled bars were all deactivated.
                this.OnBarClick(itemBarList[0]);
            }
        }

        // アイテムバーの生成処理
        private void CreateItemBar(List<AvatarItemSet> setList)
        {
            // 生成サイズが次と違っていたら生成
            int beginSize = itemBarList.Count;
            // Bars are pooled: the pool grows to the number of sets but never shrinks. Example:
            // with 2 bars and 5 sets, 3 clones of the prototype are added; with 5 bars and 3 sets,
            // bars 3 and 4 are deactivated and bars 0 to 2 are refilled.
            int endSize = setList.Count;
            ShopPreviewItemBar prefab = privateCanvas.ProtoItemBar;
            Transform parent = privateCanvas.ItemBarParent.transform;

            if (beginSize < endSize)
            {
                // 足りない数を出す
                for (int i = 0; i < endSize - beginSize; i++)
                {
                    // The clone starts inactive like the prototype, and the fill loop below
                    // activates it. SetParent with false keeps its local layout under the parent.
                    ShopPreviewItemBar tmp = Instantiate(prefab) as ShopPreviewItemBar;
                    tmp.transform.SetParent(parent, false);
                    itemBarList.Add(tmp);
                }
            }
            else if (beginSize > endSize)
            {
                // 余分なものを非アクティブに
                StartCoroutine(SleepItemBar(endSize));
            }

            // バーにアイテム情報を入れる
            for (int i = 0; i < setList.Count; i++)
            {
                // Each bar gets its list index as AvatarSetNumber, which matches the order of the
                // sorted set list.
                itemBarList[i].gameObject.SetActive(true);
                SetItemBarContents(i, itemBarList[i], setList[i]);
            }
        }

        // アイテムバーを非アクティブにする
        private IEnumerator SleepItemBar(int generateCnt)
        {
            int setNo = itemBarList.Count - 1;
            for (int i = setNo; i >= generateCnt; i--)
            {
                itemBarList[i].gameObject.SetActive(false);
            }
            yield break;
        }

        // アイテムバーの内容を設定する
        private void SetItemBarContents(int setNo, ShopPreviewItemBar bar
            , AvatarItemSet avatarItemSet)
        {
            // アバターセットナンバー
            bar.AvatarSetNumber = setNo;
            // テキスト
            bar.ItemNameText.text = avatarItemSet.setName;
            // デリゲート
            bar.clickFunc = OnBarClick;
            bar.longPressFunc = OnBarLongPress;
            // アイテムのカラーを非選択へ
            bar.ChangeColor(false);
        }
        // アバター設定切り替え
        private IEnumerator AvatarSetChange(int setNo, int playerIndex, int sexNo)
        {
            // Loads run one at a time through isAvatarChange. This coroutine waits a frame at a
            // time while another load runs, and quits without loading once the selection, player
            // index or sex differs from its own. After a burst of clicks, only the newest request
            // is loaded. Example: clicking bars 1, 2 and 3 during one load leaves only the request
            // for 3 to run.
            while (true)
            {
                if (IsLastestModelInfo(setNo, playerIndex, sexNo) == false)
                {
                    yield break;
                }
                if (isAvatarChange == false)
                {
                    break;
                }
                yield return null;
            }
            // The flag stays set for the whole task, so JointObjActivateTask does not re-enable
            // the preview in the middle of a load.
            isAvatarChange = true;
            yield return AvatarSetChangeTask(setNo, playerIndex, sexNo);
            isAvatarChange = false;
        }

        private IEnumerator AvatarSetChangeTask(int setNo, int playerIndex, int sexNo)
        {
            // An out-of-range index loads nothing and leaves the viewer as it is.
            if (setNo < 0 || avatarItemSetList.Count <= setNo)
            {
                yield break;
            }

            var itemSet = avatarItemSetList[setNo];
            // Zero in a slot means nothing is worn there.
            int handR = 0;
            int handL = 0;
            int head = 0;
            int tops = 0;
            int bottoms = 0;
            int acce1 = 0;
            int acce2 = 0;
            int acce3 = 0;
            int acce4 = 0;

            if (itemSet.setData != null)
            {
                for (int i = 0; i < itemSet.setData.itemNo.Length; i++)
                {
                    int itemNo = itemSet.setData.itemNo[i];
                    // Item number 0 and items with no item data are skipped.
                    if (itemNo == 0)
                    {
                        continue;
                    }

                    ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
                    if (ele == null)
                    {
                        continue;
                    }

                    // The first item of either of these two kinds goes to handR and any later one
                    // goes to handL. The branches are tried in order, so an item that matches an
                    // earlier test never reaches the later ones.
                    if (ele.itemKind == (int)ItemDefine.ITEM_KIND.BOO
                        || ele.itemKind == (int)ItemDefine.ITEM_KIND.SHIELD)
                    {
                        if (handR == 0)
                        {
                            handR = itemNo;
                        }
                        else
                        {
                            handL = itemNo;
                        }
                    }
                    else if (ele.itemsubKind == 1)
                    {
                        head = itemNo;
                    }
                    else if (ele.itemsubKind == 2)
                    {
                        tops = itemNo;
                    }
                    else if (ele.itemsubKind == 3)
                    {
                        bottoms = itemNo;
                    }
                    else if (ele.itemKind == 7 && ele.itemsubKind == 4)
                    { //装飾品
                        // Accessories fill acce1 to acce4 in list order, and any beyond the fourth
                        // are dropped.
                        if (acce1 == 0)
                        {
                            acce1 = itemNo;
                        }
                        else if (acce2 == 0)
                        {
                            acce2 = itemNo;
                        }
                        else if (acce3 == 0)
                        {
                            acce3 = itemNo;
                        }
                        else if (acce4 == 0)
                        {
                            acce4 = itemNo;
                        }
                    }
                    else if (ele.itemsubKind == (int)ItemDefine.ITEM_SUB_KIND.MAGIC_PAPER)
                    { //魔導書
                        // This overwrites any hand item that was placed in handL earlier in the
                        // loop.
                        handL = itemNo;
                    }
                    else if (ele.isCompositeArmor == true)
                    { //一体型衣装
                        // Reached only when none of the tests above matched; the item takes the
                        // tops slot and replaces any earlier tops item.
                        tops = itemNo;
                    }
                }
            }

            // ライン切断防止
            CommonUtilBase.CreateConnectDialog();
            // The connect dialog stays up and the preview stays disabled until the model has
            // finished loading.
            avatarViewer.IsEnabledPreview = false;
            avatarViewer.PreviewStart(handR, handL, head, tops
                , bottoms, acce1, acce2, acce3, acce4);
            yield return new WaitUntil(() => avatarViewer.ModelLoadEnd);
            // After loading, only a request that is still the latest removes the dialog and
            // re-enables the preview, and even then not while the lineup is open or the window is
            // closing. HideUI and CloseTask remove the dialog themselves in those cases.
            if (IsLastestModelInfo(setNo, playerIndex, sexNo) == true)
            {
                CommonUtilBase.DeleteConnectDialog();
                if (isLineup == false)
                {
                    if (isCloseTask == false)
                    {
                        avatarViewer.IsEnabledPreview = true;    
                    }
                }
            }
        }

        // 最新のモデル情報かどうか
        private bool IsLastestModelInfo(int setNo, int playerIndex, int sexNo)
        {
            // バーナンバーとプレイヤー番号と性別が同じかどうか
            if (selectItemBar.AvatarSetNumber != setNo
                || avatarPreviewPack.playerIndex != playerIndex
                || avatarPreviewPack.sexNo != sexNo)
            {
                // 違うモデル
                return false;
            }
            // True only when the selected bar, the player index and the sex all still match the
            // values the request was started with.
            return true;
        }

        // アバター情報にアイテムを追加
        public void AvatarItemListAdd(ItemElement ele)
        {
            // Items not flagged isPrev are ignored, so they never count towards a set.
            if (ele == null || ele.isPrev == false)
            {
                return;
            }

            // Every avatar set that lists this item is updated, so one item can count towards
            // several sets.
            var includes = GlobalResources.GLOBAL_RESOURCES.itemAvatarSetsData
                .FindFromItemNoArray(ele.itemNo);
            if(includes == null)
            {
                return;
            }

            // 属しているプレビューアバターを取得
            foreach (var inc in includes)
            {
                // A check entry is created the first time a set is met. Its itemNo array starts at
                // zero and collects the set's items as they are found.
                var isData = false;
                // すでに入っていないかどうか
                foreach (var check in avatarItemSetCheckDataList)
                {
                    // 入っているならフラグを立てて抜ける
                    if (inc == check.setData)
                    {
                        isData = true;
                        break;
                    }
                }
                // 新規
                if (isData == false)
                {
                    AvatarItemSetCheckData setCheckData = new AvatarItemSetCheckData();
                    setCheckData.setData = inc;
                    avatarItemSetCheckDataList.Add(setCheckData);
                }

                // アイテム番号の登録
                foreach (var check in avatarItemSetCheckDataList)
                {
                    if (inc != check.setData)
                    {
                        continue;
                    }

                    // The item is recorded in each slot where the set lists it.
                    for (int i = 0; i < inc.itemNo.Length; i++)
                    {
                        if (inc.itemNo[i] == ele.itemNo)
                        {
                            check.itemNo[i] = ele.itemNo;
                        }
                    }
                }
            }

            // リストの追加
            foreach (var check in avatarItemSetCheckDataList)
            {
                // Each check entry whose set is not yet listed is compared slot by slot with the
                // set's own item numbers, and only a full match adds the set. A set therefore
                // appears once every item it lists has been seen; slots the set leaves at 0
                // already match the zero-filled record. Example: for a set listing 10 and 20,
                // adding 10 records only slot 0 and nothing is added; adding 20 then completes the
                // match and the set is listed.
                var isData = false;
                foreach (var set in avatarItemSetList)
                {
                    if (set.setData == check.setData)
                    {
                        isData = true;
                        break;
                    }
                }

                // もし無かったら
                if (isData == false)
                {
                    // 一致しているかどうか
                    var isEqual = true;
                    for (int i = 0; i < check.setData.itemNo.Length; i++)
                    {
                        if (check.setData.itemNo[i] != check.itemNo[i])
                        {
                            isEqual = false;
                            break;
                        }
                    }
                    if (isEqual)
                    {
                        AvatarItemSet set;
                        set = new AvatarItemSet();
                        set.setData = check.setData;
                        set.setName = check.setData.setName;
                        avatarItemSetList.Add(set);
                    }
                }
            }
        }

        // アバターアイテムリストのクリア
        public void ClearAvatarItemList()
        {
            // Clearing selectItemBar lets the next OnBarClick select a bar even if it has the same
            // index as before. The bars themselves are kept for reuse.
            avatarItemSetList.Clear();
            selectItemBar = null;
            avatarItemSetCheckDataList.Clear();
        }

        // アバターアイテムセットのチェック用クラス
        class AvatarItemSetCheckData
        {
            public ItemAvatarSetsElement setData;
            /// <summary>
            /// Holds the item numbers found so far for setData, slot for slot.
            /// </summary>
            public int[] itemNo = new int[ItemAvatarSetsElement.ITEM_NO_MAX];
        }
        
        // アバターアイテムセット構造体
        struct AvatarItemSet
        {
            /// <summary>
            /// An entry in the sorted list that the bars show; setName is copied from the set data
            /// for the bar text.
            /// </summary>
            public ItemAvatarSetsElement setData;
            public string setName;
        }

        //--------------------------------------
        // コールバック設定
        //--------------------------------------
        // バックキー
        public override bool OnBackKey()
        {
            // Returns true so the back key counts as handled, while closing runs as a coroutine
            // started through CommonUtilBase.
            CommonUtilBase.StartCoroutine(CloseTask());
            return true;
        }

        // 戻るボタンの処理
        public void OnCloseButton()
        {
            CommonUtilBase.StartCoroutine(CloseTask());
        }

        // シャットダウンボタンの処理
        private void OnShutDownButton()
        {
            if (ShutDownButtonFunc != null)
            {
                // The viewer camera is turned off only when a handler is assigned, and just before
                // that handler runs.
                avatarViewer.IsCameraActive = false;
                ShutDownButtonFunc();
            }
        }

        // バーをクリックされたとき
        private void OnBarClick(ShopPreviewItemBar bar)
        {
            // Clicking the already selected bar again does nothing, so the same set is not
            // reloaded. Otherwise the old bar is recolored, the new bar is highlighted, and a load
            // of its set starts with the current player index and sex.
            if (avatarItemSetList.Count > 0)
            {
                // バーナンバーの範囲チェック
                if (bar.AvatarSetNumber >= 0
                    && (bar.AvatarSetNumber < avatarItemSetList.Count))
                {
                    // 選択済み
                    if (selectItemBar)
                    {
                        //同じものをクリックしたら処理しない
                        if (bar.AvatarSetNumber == selectItemBar.AvatarSetNumber)
                        {
                            return;
                        }
                        else
                        {
                            selectItemBar.ChangeColor(false);
                        }
                    }

                    // 選択中のバー
                    selectItemBar = bar;

                    // 選択中にする
                    selectItemBar.ChangeColor(true);

                    // アバター切り替え処理
                    StartCoroutine(AvatarSetChange(selectItemBar.AvatarSetNumber, avatarPreviewPack.playerIndex, avatarPreviewPack.sexNo));
                }
            }
        }

        // バー長押し時
        private void OnBarLongPress(ShopPreviewItemBar bar)
        {
            // もし、ラインナップ表示中なら何もしない
            if (isLineup == true)
            {
                return;
            }

            // ラインナップ
            isLineup = true;

            // 生成
            if (lineupWindow == false)
            {
                // The lineup window is created once and then reused. Its close callback shows this
                // UI again and clears isLineup so that another long press can open it. Comparing
                // with false uses Unity's object test, so a destroyed window is also recreated.
                lineupWindow = ShopLineup.ShopLineupWindow.Create(
                    () =>
                    {
                        CommonUtilBase.StartCoroutine(DisplayUI());
                        isLineup = false;
                    },
                    true);
            }

            // アバターリストの設定
            lineupWindow.SetAvatarPreviewPack(avatarPreviewPack);
            // The lineup gets a copy of the gacha info whose prizes are narrowed to this bar's
            // set.
            lineupWindow.SetGachaInfo(GetPackageGachaDetailInfo(bar.AvatarSetNumber));

            // タスク開始
            StartCoroutine(lineupWindow.OpenTask());
            // The lineup opens while this window hides its render base and canvas; isLineup keeps
            // a pending model load from re-enabling the preview in the meantime.
            StartCoroutine(HideUI());
        }

        // ガチャ詳細情報の取得
        private PaidShop.GachaDetailInfo GetPackageGachaDetailInfo(int setNum)
        {
            // Builds a new info object so the stored gachaDetailInfo keeps its full prize list.
            // The fields are copied one by one, then only gacha_prize and its count are replaced.
            PaidShop.GachaDetailInfo tmpInfo = new PaidShop.GachaDetailInfo();
            tmpInfo.gacha_id = gachaDetailInfo.gacha_id;
            tmpInfo.name = gachaDetailInfo.name;
            tmpInfo.category = gachaDetailInfo.category;
            tmpInfo.sub_category = gachaDetailInfo.sub_category;
            tmpInfo.sub_category_img_url = gachaDetailInfo.sub_category_img_url;
            tmpInfo.sub_category_explain = gachaDetailInfo.sub_category_explain;
            tmpInfo.sub_category_view_num = gachaDetailInfo.sub_category_view_num;
            tmpInfo.pickup_flg = gachaDetailInfo.pickup_flg;
            tmpInfo.explain1 = gachaDetailInfo.explain1;
            tmpInfo.free_remaining = gachaDetailInfo.free_remaining;
            tmpInfo.gacha_set = gachaDetailInfo.gacha_set;
            tmpInfo.gacha_prize = gachaDetailInfo.gacha_prize;
            tmpInfo.gacha_prize_count = gachaDetailInfo.gacha_prize_count;
            tmpInfo.purchase_end_date = gachaDetailInfo.purchase_end_date;
            tmpInfo.sale_limit_date = gachaDetailInfo.sale_limit_date;
            tmpInfo.box_flg = gachaDetailInfo.box_flg;
            tmpInfo.probability_url = gachaDetailInfo.probability_url;
            tmpInfo.ribbon_img_url = gachaDetailInfo.ribbon_img_url;
            tmpInfo.icon_img_url = gachaDetailInfo.icon_img_url;
            tmpInfo.banner_img_url = gachaDetailInfo.banner_img_url;
            
            // Keeps each prize whose item number appears in the set, in prize order, once for each
            // matching slot. Example: set items 10 and 20 with prizes for items 10, 30 and 20 give
            // the prizes for 10 and 20, with a count of 2.
            int[] itemNo = avatarItemSetList[setNum].setData.itemNo;
            // ガチャの情報を取得
            List<PaidShop.GachaPrize> prizeList = new List<PaidShop.GachaPrize>();
            for (int j = 0; j < tmpInfo.gacha_prize.Length; j++)
            {
                var gachaPrize = tmpInfo.gacha_prize[j];
                var ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(gachaPrize.game_id);
                if (ele == null)
                {
                    continue;
                }
                for (int i = 0; i < itemNo.Length; i++)
                {
                    if (itemNo[i] == ele.itemNo)
                    {
                        prizeList.Add(tmpInfo.gacha_prize[j]);
                    }
                }
            }
            tmpInfo.gacha_prize = prizeList.ToArray();
            tmpInfo.gacha_prize_count = prizeList.Count;
            return tmpInfo;
        }
        // UI表示
        private IEnumerator DisplayUI()
        {
            // Used by the lineup window's close callback. The render base comes back first, then
            // the canvas fades in and the preview is re-enabled unless a load is running.
            renderBase.gameObject.SetActive(true);
            yield return JointObjActivateTask(true);
        }

        // UI非表示
        private IEnumerator HideUI()
        {
            // Removes any connect dialog that a running load left up, since the lineup now covers
            // this window.
            CommonUtilBase.DeleteConnectDialog();
            renderBase.gameObject.SetActive(false);
            yield return JointObjActivateTask(false);
        }

        // キャラチェンジボタンの処理
        private void OnModelChangeButton()
        {
            StartCoroutine(ModelChange());
        }

        // キャラチェンジ
        private IEnumerator ModelChange()
        {
            // With a default avatar the button toggles sex; otherwise it moves to the next
            // character. Nothing happens while no bar is selected.
            if (isDefaultAva)
            {
                // 男女チェンジ
                yield return SexChangeTask();
            }
            else
            {
                // キャラ切り替え
                if (selectItemBar == false)
                {
                    yield break;
                }
                // Wraps around the character list. Example: with 3 characters, index 2 becomes (2
                // + 1) % 3 = 0.
                avatarPreviewPack.playerIndex 
                    = (avatarPreviewPack.playerIndex + 1) % avatarPreviewPack.playerInfo.Length;
                yield return CharacterChangeTask(avatarPreviewPack.playerIndex);
            }
        }

        // キャラ切り替え
        private IEnumerator CharacterChangeTask(int selectNo)
        {
            // キャラ選択が可能であることが条件
            if (avatarPreviewPack.playerInfo == null
                    || isDefaultAva == true || selectItemBar == false)
            {
                yield break;
            }

            // 数値チェック
            if (selectNo < 0 || avatarPreviewPack.playerInfo.Length <= selectNo)
            {
                yield break;
            }

            // Reached only with player info, a non-default avatar, a selected bar and an index
            // inside playerInfo. The base avatar and name switch at once, then the selected set is
            // loaded onto the new base.
            avatarViewer.BaseAvatar = new AvatarDisplay(avatarPreviewPack.playerInfo[selectNo]);
            privateCanvas.PlayerNameText.text = avatarPreviewPack.playerInfo[selectNo].CharaName;

            // モデル切り替え
            yield return AvatarSetChange(selectItemBar.AvatarSetNumber
                , selectNo, avatarPreviewPack.sexNo);
        }

        // 性別切り替え
        private IEnumerator SexChangeTask()
        {
            // 男女切り替え
            // デフォルトのアバターでなかったら
            // アバターアイテムが選択されてなかったら
            if (isDefaultAva == false || selectItemBar == false)
            {
                yield break;
            }

            // Only 0 and 1 are toggled; any other sexNo stays as it is.
            if (avatarPreviewPack.sexNo == 0)
            {
                avatarPreviewPack.sexNo = 1;
            }
            else if (avatarPreviewPack.sexNo == 1)
            {
                avatarPreviewPack.sexNo = 0;
            }
            privateCanvas.PlayerNameText.text = GetGenderText(avatarPreviewPack.sexNo);
            avatarViewer.BaseAvatar = AvatarUtil.CreateDefaultAvatar(avatarPreviewPack.sexNo);
            // モデル切り替え
            yield return AvatarSetChange(selectItemBar.AvatarSetNumber
                , avatarPreviewPack.playerIndex, avatarPreviewPack.sexNo);
        }

        // 性別テキストの返却
        private string GetGenderText(int sexNo)
        {
            if (sexNo == 0)
            {
                return StringTable.GetStringTable(StringTable.TableData.CHARACTER_ENTRY_SEX_MALE);
            }
            else if (sexNo == 1)
            {
                return StringTable.GetStringTable(StringTable.TableData.CHARACTER_ENTRY_SEX_FEMALE);
            }        
            // Any sexNo other than 0 or 1 gets an empty label.
            return string.Empty;
        }

        // オープンタスク
        public IEnumerator OpenTask()
        {
            // Keeps the canvas hidden while the blur is set up; it is shown again either by
            // UpdateTask or by JointObjActivateTask below.
            if (privateCanvas)
            {
                privateCanvas.gameObject.SetActive(false);
            }

            // ブラー設定
            if (blur == false)
            {
                // The blur is created once as the window's first child so it draws behind the
                // rest; on later opens it only captures the screen again.
                blur = BlurView.Create(transform);
                blur.transform.SetSiblingIndex(0);
            }
            else
            {
                blur.Capture();
            }

            yield return null;
            CommonUtilBase.StartCoroutine(UIUtil.Wakeup(gameObject, 0.25f));

            // 更新処理
            if (isUpdate == true)
            {
                // isUpdate is cleared after the rebuild, so later opens without a new SetInfo just
                // show the existing list.
                UpdateTask();
                isUpdate = false;
            }
            else
            {
                // 通常の表示へ
                yield return JointObjActivateTask(true);
            }
        }

        // クローズタスク
        public IEnumerator CloseTask()
        {
            // すでに閉じる処理が動いていたら返す
            if (isCloseTask == true)
            {
                yield break;
            }

            // isCloseTask stops a second close from starting while one runs. It also stops a load
            // that finishes during closing from re-enabling the preview.
            isCloseTask = true;
            CommonUtilBase.DeleteConnectDialog();
            // ブラー終了処理のために使う
            var isSleep = false;
            // The window's own sleep runs alongside the canvas fade, and the callback is invoked
            // only after both have ended. The preview pack it receives carries any player index or
            // sex change made here.
            StartCoroutine(UIUtil.Sleep(() => isSleep = true, gameObject, 0.25f));
            yield return JointObjActivateTask(false);
            yield return new WaitUntil(() => isSleep);
            callBack(avatarPreviewPack);
            isCloseTask = false;
        }

        // 本体とキャンバス両方をアクティブ化
        private IEnumerator JointObjActivateTask(bool active)
        {
            if (active == true)
            {
                if (privateCanvas)
                {
                    privateCanvas.gameObject.SetActive(true);
                    yield return UIUtil.Wakeup(privateCanvas.UIBaseObj, 0.25f);
                }
                // While a load is running the preview stays off, and AvatarSetChangeTask enables
                // it when that load ends.
                if (!isAvatarChange)
                {
                    avatarViewer.IsEnabledPreview = true;
                }
            }
            else
            {
                avatarViewer.IsEnabledPreview = false;
                if (privateCanvas)
                {
                    // The canvas is deactivated only after its base has faded; the check inside
                    // the callback covers a canvas destroyed during the fade.
                    yield return UIUtil.Sleep(() =>
                    {
                        if (privateCanvas)
                        {
                            privateCanvas.gameObject.SetActive(false);
                        }
                    }, privateCanvas.UIBaseObj, 0.25f);
                }
            }
        }

        //--------------------------------------
        // 破棄
        //--------------------------------------
        private void OnDestroy()
        {
            // The canvas, the viewer and the lineup window are destroyed along with this window;
            // each check skips an object that is missing.
            if (privateCanvas)
            {
                Destroy(privateCanvas.gameObject);
            }
            if (avatarViewer)
            {
                Destroy(avatarViewer.gameObject);
            }
            if (lineupWindow)
            {
                Destroy(lineupWindow.gameObject);
            }
        }
    }
}
