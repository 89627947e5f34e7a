/*
 * Loading screen of the start-up and of the network hub: Create puts it on the Fade layer.
 * SetMainProgress shows the overall progress (0 to 1) (SetMainProgressPos moves it), SetSubProgress that of the current step
 * when the sub progress is shown (SetSubProgressView). SetNetIndicatorView shows the network
 * indicator, DisplayTips the tips area, LogoNoDisplay hides the logo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class LoadingWindow : UIPanel
    {
        public const string ResourcePath = "UGUI/LoadingWindow";

        [SerializeField]
        private Text _mainProgressText;
        [SerializeField]
        private Text _subProgressText;
        [SerializeField]
        private GameObject _subProgressRoot;
        [SerializeField]
        private GameObject _netIndicator;
        [SerializeField]
        private GameObject _tipsRoot;
        [SerializeField]
        private GameObject _logo;

        public float mainProgress { get; private set; }
        public float subProgress { get; private set; }

        public static LoadingWindow Create()
        {
            LoadingWindow window = UIUtil.CreatePanelUI<LoadingWindow>(ResourcePath, CanvasManager.Layer.Fade);
            window._tipsRoot.SetActive(false);
            window.SetSubProgressView(false);
            window.SetNetIndicatorView(false);
            window.SetMainProgress(0f);
            return window;
        }

        public void SetMainProgress(float progress)
        {
            mainProgress = Mathf.Clamp01(progress);
            _mainProgressText.text = Mathf.FloorToInt(mainProgress * 100f).ToString() + "%";
        }

        /// <summary>全体の進み具合の表示を position（ワールド座標）へ動かす</summary>
        public void SetMainProgressPos(Vector3 position)
        {
            _mainProgressText.transform.position = position;
        }

        public void SetSubProgress(float progress)
        {
            subProgress = Mathf.Clamp01(progress);
            _subProgressText.text = Mathf.FloorToInt(subProgress * 100f).ToString() + "%";
        }

        public void SetSubProgressView(bool visible)
        {
            _subProgressRoot.SetActive(visible);
        }

        public void SetNetIndicatorView(bool visible)
        {
            _netIndicator.SetActive(visible);
        }

        public void DisplayTips()
        {
            _tipsRoot.SetActive(true);
        }

        public void LogoNoDisplay()
        {
            _logo.SetActive(false);
        }

        // ロード中はバックキーを受け付けない
        public override bool OnBackKey()
        {
            return true;
        }
    }
}
