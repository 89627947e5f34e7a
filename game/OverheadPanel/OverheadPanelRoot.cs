using UGUI;
using UnityEngine;

namespace OverheadPanel
{
    /// <summary>
    /// The layer that holds the panels over the characters' heads (name, guild, life bar, icons,
    /// stamp). UIManager creates it with the main UI; each mob and other player gets its panel
    /// through AddPanelOPC when it appears, and the own player gets one as soon as it exists.
    /// </summary>
    public class OverheadPanelRoot : MonoBehaviour
    {
        public const string kResourcePath = "UGUI/OverheadPanel/OverheadPanelRoot";
        public const string kPanelResourcePath = "UGUI/OverheadPanel/OverheadPanelFPC";

        public static OverheadPanelRoot Create()
        {
            return UIUtil.CreateUI<OverheadPanelRoot>(kResourcePath, CanvasManager.Layer.LifeBar);
        }

        /// <summary>A new panel over owner's head, following it.</summary>
        public OverheadPanelFPC AddPanelOPC(FieldPlayerController owner)
        {
            OverheadPanelFPC panel = UIUtil.CreateUI<OverheadPanelFPC>(kPanelResourcePath, transform);
            if (panel != null)
            {
                panel.SetOwner(owner);
            }
            return panel;
        }

        void LateUpdate()
        {
            PlayerController me = PlayerController.inst;
            if (me != null && me.overheadPanel == null)
            {
                me.overheadPanel = AddPanelOPC(me);
                if (me.overheadPanel != null)
                {
                    me.overheadPanel.InitAll();
                }
            }
        }
    }
}
