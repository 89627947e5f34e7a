/*
 * Holds the scene references of the shop preview screen's UI and turns its four button clicks into
 * calls on delegates that the owning window assigns. Awake subscribes each button once. Each
 * private handler forwards to the matching UnityAction property and does nothing while that
 * property is unset, so clicks that come before the window has wired them in are ignored. The
 * window reaches the title and name texts, the scrollbar, the prototype bar and the bar parent
 * through the properties and uses them to fill its list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ShopPreview
{
    public class ShopPreviewCanvas : MonoBehaviour
    {
        [SerializeField]
        private GameObject uiBaseObj;

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text playerNameText;

        [SerializeField]
        private Scrollbar itemScrollBar;

        [SerializeField]
        private GameObject itemBarParent;

        [SerializeField]
        private ShopPreviewItemBar protoItemBar;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Button shutDownButton;

        [SerializeField]
        private Button resetButton;

        [SerializeField]
        private Button modelChangeButton;

        //--------------------------------------
        // プロパティ
        //--------------------------------------
        // ベースオブジェクト
        public GameObject UIBaseObj {
            get {
                return uiBaseObj;
            }
        }

        // タイトルテキスト
        public Text TitleText {
            get {
                return titleText;
            }
            set {
                titleText = value;
            }
        }

        // プレイヤー名テキスト
        public Text PlayerNameText {
            get {
                return playerNameText;
            }
            set {
                playerNameText = value;
            }
        }

        // スクロールバー
        public Scrollbar ItemScrollBar {
            get {
                return itemScrollBar;
            }
            set {
                itemScrollBar = value;
            }
        }
        
        // アイテムバーの親
        public GameObject ItemBarParent {
            get {
                return itemBarParent;
            }
        }

        // アイテムバーのプロトタイプ
        public ShopPreviewItemBar ProtoItemBar {
            get {
                return protoItemBar;
            }
        }

        // キャラチェンジボタンのオブジェクト
        public GameObject CharaChangeButtonObj {
            // Exposes only the GameObject, so callers can show or hide the model change button
            // without touching its click wiring.
            get {
                return modelChangeButton.gameObject;
            }
        }

        //--------------------------------------
        // 設定
        //--------------------------------------
        // 初期化
        private void Awake()
        {
            // Listeners are added once per instance. The handlers read the delegate properties at
            // click time rather than capturing them, so the owner can assign or replace them after
            // Awake and the change takes effect on the next click.
            closeButton.onClick.AddListener(OnCloseButton);
            shutDownButton.onClick.AddListener(OnShutDownButton);
            resetButton.onClick.AddListener(OnResetButton);
            modelChangeButton.onClick.AddListener(OnModelChangeButton);
        }

        // 戻るボタンの制御
        public UnityEngine.Events.UnityAction CloseButtonFunc { get; set; }

        private void OnCloseButton()
        {
            // An unset delegate makes the click a no-op; the same pattern repeats for the
            // shutdown, reset and model change handlers below.
            if (CloseButtonFunc != null)
            {
                CloseButtonFunc();
            }
        }

        // シャットダウンボタンの制御
        public UnityEngine.Events.UnityAction ShutDownButtonFunc { get; set; }

        private void OnShutDownButton()
        {
            if (ShutDownButtonFunc != null)
            {
                ShutDownButtonFunc();
            }
        }

        // リセットボタンの制御
        public UnityEngine.Events.UnityAction ResetButtonFunc { get; set; }

        private void OnResetButton()
        {
            if (ResetButtonFunc != null)
            {
                ResetButtonFunc();
            }
        }

        // キャラ変更ボタンの制御
        public UnityEngine.Events.UnityAction ModelChangeButtonFunc { get; set; }

        private void OnModelChangeButton()
        {
            if (ModelChangeButtonFunc != null)
            {
                ModelChangeButtonFunc();
            }
        }

    }
}
