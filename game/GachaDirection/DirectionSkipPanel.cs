/*
 * A tap-anywhere panel over a direction (the opening movie, the gacha drawing): it shows its text
 * (e.g. "TAP TO SKIP") on the Alert layer, and a tap on it calls onSkip once. The caller destroys
 * it when the direction ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace GachaDirection
{
    public class DirectionSkipPanel : UGUI.UIPanel
    {
        public const string ResourcePath = "UGUI/GachaDirection/DirectionSkipPanel";

        [SerializeField]
        private Button _skipButton;
        [SerializeField]
        private Text _text;

        private Action _onSkip;

        public static DirectionSkipPanel Create(Action onSkip, string text)
        {
            DirectionSkipPanel panel = UIUtil.CreatePanelUI<DirectionSkipPanel>(ResourcePath, CanvasManager.Layer.Alert);
            panel._onSkip = onSkip;
            panel._text.text = text;
            panel._skipButton.onClick.AddListener(panel.Skip);
            return panel;
        }

        private void Skip()
        {
            Action onSkip = _onSkip;
            _onSkip = null;
            if (onSkip != null)
            {
                onSkip();
            }
        }
    }
}
