/*
 * Shows gacha prizes as cards on horizontally snapping pages and plays their opening effects.
 * Create builds the panel and fills the shop frame, then SetInfo splits the prizes into pages of
 * cardMaxPerPage cards, each a copy of the page template, and records them in cardPageDic. Card
 * clicks, the all-open button and the page buttons first check shared state: isAnyOpening,
 * scrollView.animationing, an open result window and the scroll view's blocksRaycasts flag. If
 * those allow it, they start a coroutine, and every card opening goes through CardsOpenTask. Once
 * every card is Opened, close and continue are passed on through onClickClose and onClickContinue,
 * and a card click shows the result window instead.
 */
using PaidShop;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UGUI;
using GachaResult;

namespace GachaDirection
{
    public class GachaDirectionGrid : UGUI.UIPanel
    {
        [SerializeField]
        private GameObject _fadePanel;

        [SerializeField]
        private PaidShopFrameArea _frameArea;

        [SerializeField]
        private GameObject _pageRootTemplate;

        [SerializeField]
        private GameObject _effectRoot;

        /// <summary>
        /// Cards per page. SetInfo divides the prize count by this value, so it must be above zero;
        /// with zero, integer division throws DivideByZeroException.
        /// </summary>
        [SerializeField]
        private int _cardMaxPerPage = 10;

        [SerializeField]
        private Text _skipText;

        [SerializeField]
        private Text _continueText;

        [SerializeField]
        private Text _closeText;

        [SerializeField]
        private Button _allOpenButton;

        [SerializeField]
        private Button _continueButton;

        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private Button _nextButton;

        [SerializeField]
        private Button _prevButton;

        [SerializeField]
        private Button _openSkipButton;

        [SerializeField]
        private GameObject _skipRoot;

        [SerializeField]
        private GameObject _closeRoot;

        [SerializeField]
        private SnapScrollRect _scrollView;

        [SerializeField]
        private RawImage _backgroundRawImage;

        private GameObject _flashEffect;

        private GameObject _backgroundObject;

        private GameObject _cloudEffect;

        private GameObject _openSE;

        /// <summary>
        /// In CardsOpenTask a skip is honoured only while more than this many seconds of the wait
        /// remain. The flash effect and open sound are then seeked to this far before their end.
        /// </summary>
        private const float SeekEnableRemainTime = 0.15f;

        // プロパティ

        // Inspector
        private GameObject fadePanel { get { return _fadePanel; } }
        public PaidShopFrameArea frameArea { get { return _frameArea; } }

        private GameObject pageRootTemplate { get { return _pageRootTemplate; } }

        private GameObject effectRoot { get { return _effectRoot; } }

        private int cardMaxPerPage { get { return _cardMaxPerPage; } }

        private Text skipText { get { return _skipText; } }

        private Text continueText { get { return _continueText; } }

        private Text closeText { get { return _closeText; } }

        private Button allOpenButton { get { return _allOpenButton; } }

        private Button continueButton { get { return _continueButton; } }

        private Button closeButton { get { return _closeButton; } }

        private Button nextButton { get { return _nextButton; } }

        private Button prevButton { get { return _prevButton; } }

        private Button openSkipButton { get { return _openSkipButton; } }

        private GameObject skipRoot { get { return _skipRoot; } }

        private GameObject closeRoot { get { return _closeRoot; } }

        private SnapScrollRect scrollView { get { return _scrollView; } }

        private RawImage backgroundRawImage { get { return _backgroundRawImage; } }

        // 内部保持用
        private RenderTexture backgroundRenderTex { get; set; }

        /// <summary>
        /// One entry per page, created in SetInfo. The key is the page's GridLayoutGroup and the
        /// value holds its cards in prize order. isAllOpened and isAnyOpening scan every entry, and
        /// CardAllOpenTask walks the entries in enumeration order while it scrolls page by page.
        /// </summary>
        private CompactDictionary<GridLayoutGroup, List<GachaDirectionCard>> cardPageDic { get; set; }

        /// <summary>
        /// ガチャ結果画面パーツ
        /// </summary>
        GachaResultWindow resultWindow { get; set; }

        /// <summary>
        /// False when no result window has been created yet, or when it exists but is inactive in
        /// the hierarchy.
        /// </summary>
        bool isResultWindowOpend { get { return resultWindow && resultWindow.gameObject.activeInHierarchy; } }

        // 公開

        /// <summary>
        /// クローズボタンクリック時のイベント
        /// </summary>
        public Button.ButtonClickedEvent onClickClose { get; private set; }

        /// <summary>
        /// 続けてガチャボタンクリック時のイベント
        /// </summary>
        public Button.ButtonClickedEvent onClickContinue { get; private set; }

        /// <summary>
        /// フラッシュエフェクト
        /// </summary>
        public GameObject flashEffect
        {
            get { return _flashEffect; }
            // Destroys any previous flash effect first, so only one exists at a time; assigning
            // null just removes the current one. The new effect is parented under effectRoot with
            // its local transform kept and given the flash sorting order.
            set
            {
                if (_flashEffect)
                {
                    Destroy(_flashEffect);
                }

                _flashEffect = value;

                if (_flashEffect)
                {
                    _flashEffect.transform.SetParent(effectRoot.transform, false);
                    GachaDirection.SetSortingOrder(_flashEffect, OrderLayer.FlashEffect);
                }
            }
        }

        /// <summary>
        /// 背景用オブジェクト
        /// </summary>
        public GameObject backgroundObject
        {
            get { return _backgroundObject; }
            // When the object has a child camera, a RenderTexture is made at screen size, or at
            // half size rounded up in low-quality mode (a 1335 px width becomes CeilToInt(667.5) =
            // 668). The camera renders into it and backgroundRawImage displays it. Assigning null
            // only clears the field.
            set
            {
                _backgroundObject = value;

                if (_backgroundObject)
                {
                    _backgroundObject.transform.position = new Vector3(0, -5000, 0);
                    Camera backgroundCamera = _backgroundObject.GetComponentInChildren<Camera>();

                    if (backgroundCamera)
                    {
                        int width = SceneManager.inst.UseImageLowQuality ? Mathf.CeilToInt(Screen.width * 0.5f) : Screen.width;
                        int height = SceneManager.inst.UseImageLowQuality ? Mathf.CeilToInt(Screen.height * 0.5f) : Screen.height;

                        backgroundRenderTex = new RenderTexture(width, height, 24, RenderTextureFormat.Default);

                        backgroundCamera.targetTexture = backgroundRenderTex;
                        backgroundRawImage.texture = backgroundRenderTex;

                        // Unity expects a single active AudioListener, so the one on the
                        // background camera is removed.
                        AudioListener audioListener = backgroundCamera.GetComponent<AudioListener>();
                        if (audioListener)
                        {
                            Destroy(audioListener);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// クラウドエフェクト
        /// </summary>
        public GameObject cloudEffect
        {
            get { return _cloudEffect; }
            // Parents the effect under effectRoot with its local transform kept and applies the
            // cloud sorting order.
            set
            {
                _cloudEffect = value;

                if (_cloudEffect)
                {
                    _cloudEffect.transform.SetParent(effectRoot.transform, false);
                    GachaDirection.SetSortingOrder(_cloudEffect, OrderLayer.CloudEffect);
                }
            }
        }

        /// <summary>
        /// オープンSE
        /// </summary>
        public GameObject openSE
        {
            get { return _openSE; }
            // Destroys the previous sound object before storing the new one. The new object's
            // AudioSource, which is expected on its root, takes the UI mute flag and UI volume
            // from the global sound config.
            set
            {
                if (_openSE)
                {
                    Destroy(_openSE);
                }

                _openSE = value;

                if (_openSE)
                {
                    _openSE.transform.SetParent(effectRoot.transform, false);

                    AudioSource audio = _openSE.GetComponent<AudioSource>();

                    audio.mute = GameSystem.inst.uiSoundConfig.isMuteUi;
                    audio.volume = GameSystem.inst.uiSoundConfig.uiVolume;
                }
            }
        }

        /// <summary>
        /// 追加ガチャ有無
        /// </summary>
        private bool enableOneMore
        {
            // Has no field of its own: the continue button's active state is the stored value.
            get { return continueButton.gameObject.activeSelf; }
            set { continueButton.gameObject.SetActive(value); }
        }

        /// <summary>
        /// リソースパステーブル
        /// </summary>
        private CompactDictionary<string, GameObject> resourceTable { get; set; }

        /// <summary>
        /// アバタープレビューパック
        /// </summary>
        private AvatarPreviewPack previewPack { get; set; }

        /// <summary>
        /// 全カードオープン状態かどうか
        /// </summary>
        public bool isAllOpened
        {
            // True only if no card on any page is in a state other than Opened. With no pages, for
            // example before SetInfo or with zero prizes, the loop never runs and the result is
            // true.
            get
            {
                var iter = cardPageDic.Values.GetEnumerator();
                while (iter.MoveNext())
                {
                    List<GachaDirectionCard> cardList = iter.Current;
                    if (cardList.Find((GachaDirectionCard card) => { return card.openState != GachaDirectionCard.State.Opened; }) != null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// 演出中のカードがあるかどうか
        /// </summary>
        public bool isAnyOpening
        {
            // True as soon as any card is in the Opening state; with no pages it is false.
            get
            {
                var iter = cardPageDic.Values.GetEnumerator();
                while (iter.MoveNext())
                {
                    List<GachaDirectionCard> cardList = iter.Current;
                    if (cardList.Find((GachaDirectionCard card) => { return card.openState == GachaDirectionCard.State.Opening; }) != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 演出スキップ
        /// </summary>
        private bool isOpenSkip { get; set; }

        /// <summary>
        /// マネージャーが演出中か調べるための外部参照
        /// </summary>
        public Func<bool> isManagerBusy { private get; set; }

        // 生成・破棄
        public static GachaDirectionGrid Create(CompactDictionary<string, GameObject> resources, AvatarPreviewPack previewPack,
            GemData gemData, DispData dispData)
        {
            // Creates the panel, stores the resource table and preview pack, fills the gem and
            // ticket display, and sets the continue button's visibility from dispData.continueOk.
            // SetInfo must be called afterwards to place any cards.
            GachaDirectionGrid inst = UIUtil.CreatePanelUI<GachaDirectionGrid>("UGUI/GachaDirection/DirectionGridPanel", CanvasManager.Layer.SystemMenu);

            inst.resourceTable = resources;
            inst.previewPack = previewPack;

            inst.frameArea.SetGem(gemData.gem, gemData.ticket);
            inst.frameArea.SetGemEnable(dispData.gemOk, dispData.ticketOk);

            inst.enableOneMore = dispData.continueOk;

            return inst;
        }

        // Unity組み込み関数（仮想関数）
        private void Awake()
        {
            // 背景オブジェクトの設定
            GachaDirection.SetCanvasSortingOrder(backgroundRawImage.gameObject, OrderLayer.BackgroundMap);

            // Canvasの設定
            {
                GachaDirection.SetCanvasSortingOrder(fadePanel, OrderLayer.Canvas);
            }

            // The fade panel starts transparent and ignores input; SetInfo fades it in.
            CanvasGroup canvasGroup = fadePanel.CanvasGroup();
            canvasGroup.alpha = 0;
            canvasGroup.blocksRaycasts = false;

            // Areaの設定
            {
                // The frame area stays hidden until every card is opened, when CardOpenTask or
                // CardAllOpenTask displays it.
                canvasGroup = frameArea.CanvasGroup();
                canvasGroup.alpha = 0;
                canvasGroup.blocksRaycasts = false;
            }

            // ScrollViewの設定
            {
                // The scroll view ignores input until SetInfo enables it. The same flag later
                // serves as a lock: opening tasks turn it off, and OnAllOpenClick, the page
                // buttons and OnBackKey refuse to act while it is off.
                canvasGroup = scrollView.CanvasGroup();
                canvasGroup.blocksRaycasts = false;
            }

            // Created here so that the open-state properties and SetInfo have a collection to work
            // on once Awake has run.
            cardPageDic = new CompactDictionary<GridLayoutGroup, List<GachaDirectionCard>>();

            onClickClose = new Button.ButtonClickedEvent();
            onClickContinue = new Button.ButtonClickedEvent();

            RegistEvent();

            // テキスト情報
            closeText.text = StringTable.GetStringTable((StringTable.TableData)5873);   //閉じる
            continueText.text = StringTable.GetStringTable((StringTable.TableData)5872);   //もう一度ガチャを引く
            skipText.text = StringTable.GetStringTable((StringTable.TableData)5883);   //すべて開く

            // ボタンの初期化
            openSkipButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// The changes are made to the page template, so they reach only pages instantiated after
        /// Start has run.
        /// </summary>
        private void Start()
        {
            // カード間余白の調整
            var paddingSize = CanvasManager.instance.canvasSize - UIUtil.minCanvasSize;
            if (paddingSize.y > 0)
            {
                var grid = pageRootTemplate.GetComponentInChildren<GridLayoutGroup>();
                var space = grid.spacing;

                // Extra canvas height is spread into row spacing, a third of it added and rounded
                // up: spacing 20 with 100 px extra becomes CeilToInt(53.33) = 54.
                space.y = Mathf.CeilToInt(space.y + paddingSize.y / 3);
                grid.spacing = space;
            }

            // スクロールビュー幅の調整
            if (paddingSize.x > 0)
            {
                // On a wider canvas, the template's width is set to the scroll view's width so
                // that each page spans one viewport.
                var rect = pageRootTemplate.RectTransform();
                var size = rect.sizeDelta;

                size.x = scrollView.RectTransform().rect.width;
                rect.sizeDelta = size;
            }
        }

        /// <summary>
        /// Clears the RawImage's texture before destroying the RenderTexture it shows, then
        /// destroys the background object and the result window that this panel created.
        /// </summary>
        private void OnDestroy()
        {
            if (backgroundRawImage)
            {
                backgroundRawImage.texture = null;
            }

            if (backgroundRenderTex)
            {
                Destroy(backgroundRenderTex);
                backgroundRenderTex = null;
            }

            if (backgroundObject)
            {
                Destroy(backgroundObject);
                // Assigning null goes through the setter, which only clears the field because the
                // value is null.
                backgroundObject = null;
            }

            if (resultWindow)
            {
                Destroy(resultWindow.gameObject);
            }

            resourceTable = null;
        }

        // イベント系
        private void RegistEvent()
        {
            allOpenButton.onClick.AddListener(OnAllOpenClick);
            openSkipButton.onClick.AddListener(OnOpenSkipClick);
            continueButton.onClick.AddListener(OnContinueClick);
            closeButton.onClick.AddListener(OnCloseClick);
            nextButton.onClick.AddListener(OnNextClick);
            prevButton.onClick.AddListener(OnPrevClick);

            scrollView.onPageChangedH.AddListener(OnPageChanged);
        }

        private void UnregistEvent()
        {
            allOpenButton.onClick.RemoveListener(OnAllOpenClick);
            openSkipButton.onClick.RemoveListener(OnOpenSkipClick);
            continueButton.onClick.RemoveListener(OnContinueClick);
            closeButton.onClick.RemoveListener(OnCloseClick);
            nextButton.onClick.RemoveListener(OnNextClick);
            prevButton.onClick.RemoveListener(OnPrevClick);

            scrollView.onPageChangedH.RemoveListener(OnPageChanged);
        }

        /// <summary>
        /// Returns null when the table holds no live prefab for the key. Callers assign the result
        /// straight to card or effect properties, so a missing prefab means no effect is shown.
        /// </summary>
        private GameObject InstantiateFromResourceTable(string resourceTableKey)
        {
            GameObject prefab = resourceTable[resourceTableKey];
            if (!prefab)
            {
                return null;
            }

            return GameObject.Instantiate(prefab);
        }

        /// <summary>
        /// ガチャ結果をシーン上にセットする
        /// </summary>
        public void SetInfo(GachaPurchaseInfo purchaseInfo, bool skipOpen)
        {
            // Ceiling division: 11 prizes at 10 per page gives 1 + 1 = 2 pages, 10 prizes gives 1,
            // and 0 prizes gives 0.
            int pageMax = purchaseInfo.gacha_prize.Count / cardMaxPerPage +
                (purchaseInfo.gacha_prize.Count % cardMaxPerPage > 0 ? 1 : 0);

            // カード配置
            for (var pageIndex = 0; pageIndex < pageMax; pageIndex++)
            {
                // Each page is a clone of the template under the scroll content and is activated
                // explicitly.
                GameObject pageObj = Instantiate(pageRootTemplate, scrollView.content);
                {
                    pageObj.SetActive(true);
                }

                var grid = pageObj.GetComponentInChildren<GridLayoutGroup>();

                List<GachaDirectionCard> cardList = new List<GachaDirectionCard>();

                for (var cardIndex = 0; cardIndex < cardMaxPerPage; cardIndex++)
                {
                    var prizeIndex = pageIndex * cardMaxPerPage + cardIndex;

                    // The last page stops early: with 11 prizes, page 1 gets only prize index 10.
                    if (purchaseInfo.gacha_prize.Count <= prizeIndex)
                    {
                        break;
                    }

                    GachaProductObtain obtainData = purchaseInfo.gacha_prize[prizeIndex];

                    // The item is looked up by game_id and kept on the card for the result window.
                    ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(obtainData.game_id);

                    var card = GachaDirectionCard.Create(grid.transform);

                    card.itemElement = item;
                    card.prizeElement = obtainData;
                    card.onClick.AddListener(OnCardClick);

                    // When opening is skipped, the back effect shows the real rarity. Otherwise it
                    // shows the displayed rarity until CardsOpenTask swaps it for the reversal
                    // effect.
                    card.backEffect = InstantiateFromResourceTable(GachaDirection.GetBacksideEffectPath(skipOpen ? obtainData.rare : obtainData.dispRare));
                    // With skipOpen, every card starts Opened, so isAllOpened is true at once.
                    card.openState = skipOpen ? GachaDirectionCard.State.Opened : GachaDirectionCard.State.Closed;

                    cardList.Add(card);
                }

                cardPageDic.Add(grid, cardList);
            }

            // OnPageChanged and the page tasks clamp against this page count.
            scrollView.hPageNum = pageMax;

            // 両方向ボタンの設定
            if (pageMax > 1)
            {
                // Viewing starts on page 0, so only the next button appears.
                StartCoroutine(nextButton.gameObject.Display(0.25f));
                StartCoroutine(prevButton.gameObject.Hide(0f));
            }
            else
            {
                StartCoroutine(nextButton.gameObject.Hide(0f));
                StartCoroutine(prevButton.gameObject.Hide(0f));
            }

            StartCoroutine(fadePanel.Display(0.25f));

            // Cards become clickable only from here.
            scrollView.CanvasGroup().blocksRaycasts = true;

            // 全開封ポップアップ表示
            if (skipOpen)
            {
                // With skipOpen nothing needs opening, so the skip area is hidden and the close
                // area shown straight away.
                StartCoroutine(skipRoot.Hide(0f));
                StartCoroutine(closeRoot.Display(0.25f));
            }
        }

        // UI系

        /// <summary>
        /// 戻る操作
        /// </summary>
        public override bool OnBackKey()
        {
            // While the skip button is visible during an opening wait, back acts as skip.
            // Otherwise it closes only when all cards are opened, no result window is open, and
            // both this panel and the scroll view accept input. It returns true in every case, so
            // the key is always consumed.
            if (openSkipButton.gameObject.activeSelf)
            {
                OnOpenSkipClick();

                return true;
            }

            if (!isResultWindowOpend && this.CanvasGroup().blocksRaycasts &&
                scrollView.CanvasGroup().blocksRaycasts && isAllOpened)
            {
                OnCloseClick();
            }

            return true;
        }

        /// <summary>
        /// 演出スキップボタン押下時
        /// </summary>
        private void OnOpenSkipClick()
        {
            isOpenSkip = true;
        }

        /// <summary>
        /// カード押下時
        /// </summary>
        private void OnCardClick(GachaDirectionCard card)
        {
            // Clicks are ignored while the pages are scrolling or the result window is up.
            if (scrollView.animationing || isResultWindowOpend)
            {
                return;
            }

            // After everything is opened and the manager is not busy, the click shows the result
            // window for that card. The window is created once and reused. isManagerBusy is called
            // without a null check, so it must be assigned first.
            if (isAllOpened && !isManagerBusy())
            {
                if (!resultWindow)
                {
                    resultWindow = GachaResultWindow.Create(() => { });
                }

                resultWindow.SetItemInfo(card.itemElement, previewPack);
                StartCoroutine(resultWindow.OpenTask());
            }
            else
            {
                // Otherwise only a Closed card opens, and only when no other card is mid-opening.
                // A click on an opened card while the manager is busy falls here and returns.
                if (card.openState != GachaDirectionCard.State.Closed || isAnyOpening)
                {
                    return;
                }

                StartCoroutine(CardOpenTask(card));
            }
        }

        /// <summary>
        /// すべて開く
        /// </summary>
        private void OnAllOpenClick()
        {
            // blocksRaycasts being off means an opening task is already running.
            if (isAnyOpening ||
                scrollView.animationing || isAllOpened ||
                isResultWindowOpend || !scrollView.CanvasGroup().blocksRaycasts)
            {
                return;
            }

            StartCoroutine(CardAllOpenTask());
        }

        /// <summary>
        /// 次へボタン
        /// </summary>
        private void OnNextClick()
        {
            if (isAnyOpening ||
                scrollView.animationing || isResultWindowOpend || !scrollView.CanvasGroup().blocksRaycasts)
            {
                return;
            }

            StartCoroutine(NextPageTask());
        }

        /// <summary>
        /// 前へボタン
        /// </summary>
        private void OnPrevClick()
        {
            if (isAnyOpening ||
                scrollView.animationing || isResultWindowOpend || !scrollView.CanvasGroup().blocksRaycasts)
            {
                return;
            }

            StartCoroutine(PrevPageTask());
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        private void OnCloseClick()
        {
            // OnBackKey also calls this, so the same conditions are checked again before listeners
            // are notified.
            if (isAllOpened && !isAnyOpening && !isResultWindowOpend)
                onClickClose.Invoke();
        }

        /// <summary>
        /// もう一度ガチャを引く
        /// </summary>
        private void OnContinueClick()
        {
            if (isAllOpened && !isAnyOpening && !isResultWindowOpend)
                onClickContinue.Invoke();
        }

        // ページ切り替え
        private void OnPageChanged(int prevIndex, int currentIndex)
        {
            // The arrows are toggled only on transitions across the ends. With 3 pages, going from
            // 2 to 1 shows next (3 >= 3 and 1 < 3), going from 1 to 2 hides next (1 < 3 and 3 >=
            // 3), going from 0 to 1 shows prev, and going from 1 to 0 hides it.
            if (prevIndex + 1 >= scrollView.hPageNum && currentIndex < scrollView.hPageNum)
            {
                StartCoroutine(nextButton.gameObject.Display(0.25f));
            }

            if (prevIndex < scrollView.hPageNum && currentIndex + 1 >= scrollView.hPageNum)
            {
                StartCoroutine(nextButton.gameObject.Hide(0.25f));
            }

            if (prevIndex == 0 && currentIndex > 0)
            {
                StartCoroutine(prevButton.gameObject.Display(0.25f));
            }

            if (prevIndex > 0 && currentIndex < 1)
            {
                StartCoroutine(prevButton.gameObject.Hide(0.25f));
            }
        }

        // シーケンサ系

        private IEnumerator NextPageTask()
        {
            // The target is clamped to the last page. If already there, the task ends at once;
            // otherwise it waits until the scroll animation finishes, so a caller that yields on
            // it resumes on the new page.
            var page = Mathf.Min(scrollView.hIndex + 1, scrollView.hPageNum - 1);

            if (scrollView.hIndex == page)
            {
                yield break;
            }
            scrollView.ScrollTo(page, 0, false);

            yield return new WaitWhile(() => scrollView.animationing);
        }

        private IEnumerator PrevPageTask()
        {
            // Clamped to page 0, and otherwise it works the same way as NextPageTask.
            var page = Mathf.Max(scrollView.hIndex - 1, 0);

            if (scrollView.hIndex == page)
            {
                yield break;
            }

            scrollView.ScrollTo(page, 0, false);

            yield return new WaitWhile(() => scrollView.animationing);
        }

        private IEnumerator CardOpenTask(GachaDirectionCard card)
        {
            // Input to the pages is locked for the whole opening and restored at the end.
            scrollView.CanvasGroup().blocksRaycasts = false;

            var cardList = new List<GachaDirectionCard>();
            cardList.Add(card);

            yield return CardsOpenTask(cardList);

            // When this was the last closed card, the skip area is swapped for the close area and
            // the frame area is shown after a 0.1 s gap.
            if (isAllOpened)
            {
                StartCoroutine(skipRoot.Hide(0f));
                yield return new WaitForSeconds(0.1f);

                StartCoroutine(closeRoot.Display(0.25f));
                StartCoroutine(frameArea.gameObject.Display(0.25f));
            }

            scrollView.CanvasGroup().blocksRaycasts = true;
        }

        /// <summary>
        /// Scrolls back to page 0 first, then opens page after page. Between pages the skip button
        /// appears, and the task waits up to 2.5 s or until skip is pressed before scrolling on. A
        /// page with no closed cards still gets this wait, because CardsOpenTask just returns for
        /// it.
        /// </summary>
        private IEnumerator CardAllOpenTask()
        {
            scrollView.CanvasGroup().blocksRaycasts = false;

            // ページを初期値へ飛ばす
            if (scrollView.hIndex != 0)
            {
                scrollView.ScrollTo(0, 0, false);
                yield return new WaitWhile(() => scrollView.animationing);
            }

            // ページごとにカードを開く
            var pageIndex = 0;
            foreach(var cardPageInfo in cardPageDic)
            {
                yield return CardsOpenTask(cardPageInfo.Value);

                // No wait follows the last page: with 3 pages, waits happen after pages 0 and 1
                // only.
                if (pageIndex < scrollView.hPageNum - 1)
                {
                    pageIndex++;

                    openSkipButton.gameObject.SetActive(true);

                    // Reset before each wait so that a skip pressed during the earlier opening
                    // does not cut this wait short.
                    isOpenSkip = false;
                    float timer = 2.5f;

                    while (timer > 0f && !isOpenSkip)
                    {
                        yield return null;
                        timer -= Time.deltaTime;
                    }

                    openSkipButton.gameObject.SetActive(false);
                    yield return NextPageTask();
                }
            }

            StartCoroutine(skipRoot.Hide(0f));
            yield return new WaitForSeconds(0.1f);

            StartCoroutine(closeRoot.Display(0.25f));
            StartCoroutine(frameArea.gameObject.Display(0.25f));

            scrollView.CanvasGroup().blocksRaycasts = true;
        }

        private IEnumerator CardsOpenTask(List<GachaDirectionCard> cardList)
        {
            // Only Closed cards take part; if there are none, no effect or sound is created.
            List<GachaDirectionCard> openList = cardList.FindAll((GachaDirectionCard card) => { return card.openState == GachaDirectionCard.State.Closed; });

            if (openList.Count <= 0)
            {
                yield break;
            }

            openList.ForEach((GachaDirectionCard card) =>
            {
                // Marking the cards Opening first makes isAnyOpening block other input while the
                // effect plays.
                card.openState = GachaDirectionCard.State.Opening;
            });

            // The first card drives the shared flash, sound and wait by default. The last card
            // whose real rarity differs from its displayed one replaces it.
            GachaDirectionCard flashSourceCard = openList[0];

            openList.ForEach((GachaDirectionCard card) =>
            {
                card.frontEffect = InstantiateFromResourceTable(GachaDirection.GetOpenEffectPath(card.prizeElement.rare, card.prizeElement.dispRare));

                if (card.prizeElement.rare != card.prizeElement.dispRare)
                {
                    flashSourceCard = card;
                }
            });

            openSE = InstantiateFromResourceTable(GachaDirection.GetOpenSE(flashSourceCard.prizeElement.rare, flashSourceCard.prizeElement.dispRare));

            // The default wait is 4.6 s when the driving card's rarities differ and 3.5 s when
            // they match. GetEventTime is then given the flash effect and this default, and its
            // result is used.
            float waitTime = flashSourceCard.prizeElement.rare != flashSourceCard.prizeElement.dispRare ? 4.6f : 3.5f;

            flashEffect = InstantiateFromResourceTable(GachaDirection.GetFlashEffectPath(flashSourceCard.prizeElement.rare, flashSourceCard.prizeElement.dispRare));
            waitTime = GachaDirection.GetEventTime(flashEffect, waitTime);

            openSkipButton.gameObject.SetActive(true);

            isOpenSkip = false;
            float timer = waitTime;
            // The loop ends when the timer runs out, or when skip is pressed while more than
            // SeekEnableRemainTime remains. A skip in the final 0.15 s just lets the timer run
            // out.
            while (timer > 0f && !(isOpenSkip && timer > SeekEnableRemainTime))
            {
                yield return null;
                timer -= Time.deltaTime;
            }

            // Reached only on an early skip. With a 3.5 s wait the animations and sound jump to
            // 3.35 s; when the timer ran out on its own, nothing is seeked.
            if (timer > SeekEnableRemainTime)
            {
                float seekPoint = Mathf.Max(waitTime - SeekEnableRemainTime, 0);

                if (flashEffect)
                {
                    CommonUtil.SeekToAnimations(flashEffect.GetComponentsInChildren<Animation>(true), seekPoint);
                }

                if (openSE)
                {
                    CommonUtil.SeekToAudioSource(openSE.GetComponent<AudioSource>(), seekPoint);
                }
            }

            // Each card is set to Opened and its front effect destroyed. A card whose rarities
            // differ gets a reversal back effect chosen by its displayed rarity.
            openList.ForEach((GachaDirectionCard card) =>
            {
                card.openState = GachaDirectionCard.State.Opened;
                Destroy(card.frontEffect);

                if (card.prizeElement.rare != card.prizeElement.dispRare)
                {
                    card.backEffect = InstantiateFromResourceTable(GachaDirection.GetReversalBacksideEffectPath(card.prizeElement.dispRare));
                }
            });

            // Hidden here because the skip button is shown only for the duration of the wait.
            openSkipButton.gameObject.SetActive(false);
        }
    }
}
