/*
 * A plain coloured background over the whole canvas of a layer (the logo scene's white
 * backdrop). Create puts it on the layer in the given colour; blockInput makes it catch taps so
 * nothing behind it reacts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class BackgroundPanel : UIPanel
    {
        public const string ResourcePath = "UGUI/BackgroundPanel";

        [SerializeField]
        private Image _image;

        public Color color
        {
            get { return _image.color; }
            set { _image.color = value; }
        }

        public static BackgroundPanel Create(CanvasManager.Layer layer, Color color, bool blockInput)
        {
            BackgroundPanel panel = UIUtil.CreatePanelUI<BackgroundPanel>(ResourcePath, layer);
            panel.color = color;
            panel._image.raycastTarget = blockInput;
            return panel;
        }
    }
}
