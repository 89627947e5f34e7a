using UnityEngine;

namespace OverheadPanel
{
    /// <summary>
    /// The panel over one character's head: its life bar with name and guild, its icons and the
    /// stamp it last sent. It follows the character on screen and hides when the character is
    /// destroyed or, by the player's display options, should not show one.
    /// </summary>
    public class OverheadPanelFPC : MonoBehaviour
    {
        /// <summary>Height above the character's feet that the panel stands at.</summary>
        const float HeadHeight = 2.2f;

        public FieldPlayerController owner { get; private set; }
        public OverheadLifebar lifebar { get; private set; }
        public OverheadIconCtrl iconCtrl { get; private set; }
        public OverheadStampIcon stampIcon { get; private set; }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        void Awake()
        {
            lifebar = GetComponentInChildren<OverheadLifebar>(true) ?? gameObject.AddComponent<OverheadLifebar>();
            iconCtrl = GetComponentInChildren<OverheadIconCtrl>(true) ?? gameObject.AddComponent<OverheadIconCtrl>();
            stampIcon = GetComponentInChildren<OverheadStampIcon>(true) ?? gameObject.AddComponent<OverheadStampIcon>();
        }

        public void SetOwner(FieldPlayerController fpc)
        {
            owner = fpc;
            lifebar.owner = fpc;
        }

        public void InitAll()
        {
            InitLifebar();
            InitIcon();
            UpdateDisplay();
        }

        public void InitLifebar()
        {
            lifebar.Init();
        }

        /// <summary>Rebuilds the icons: a monster's element and race icons.</summary>
        public void InitIcon()
        {
            iconCtrl.ClearIcon();
            iconCtrl.initialized = false;
            if (owner != null && owner.monster != null)
            {
                iconCtrl.AddElementIcon(owner);
                iconCtrl.AddTypeIcon(owner);
            }
            iconCtrl.initialized = true;
        }

        /// <summary>Shows the parts that the display options allow and refreshes the life bar.</summary>
        public void UpdateDisplay()
        {
            bool isMe = owner != null && owner.fieldPlayer != null && owner.fieldPlayer.playerType == GameConstants.PlayerType.ME;
            FieldPlayerManager manager = SceneManager.fieldPlayerManager;
            bool nameOn = manager == null || (isMe ? manager.ownNameDisp : manager.nameDispKind != 0);
            bool iconOn = manager == null || !isMe || manager.ownIconDisp;
            lifebar.SetVisible(nameOn);
            iconCtrl.enabled = iconOn;
            lifebar.UpdateHpRate();
        }

        void LateUpdate()
        {
            if (owner == null)
            {
                Destroy(gameObject);
                return;
            }
            Camera cam = Camera.main;
            if (cam != null)
            {
                rectTransform.position = cam.WorldToScreenPoint(owner.transform.position + Vector3.up * HeadHeight);
            }
        }
    }
}
