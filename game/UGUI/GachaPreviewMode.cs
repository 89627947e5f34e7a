/*
 * Switches between avatar, pet and furniture preview viewers assigned in the inspector. Each Boot
 * method enables exactly one viewer and disables the other two, StopAllViewer disables all three,
 * and DestoryAllViewer destroys their GameObjects. The enable properties are write-only and skip
 * any viewer that is missing or destroyed, so a screen without one of the viewers still works.
 */
using UnityEngine;

namespace UGUI
{
    public class GachaPreviewMode : MonoBehaviour
    {
        // -- アタッチデータ
        [SerializeField] RenderBaseBehaviour renderBase = null;
        [SerializeField] AvatarViewer avatarViewer = null;
        [SerializeField] PetViewer petViewer = null;
        [SerializeField] FurnitureViewer furnitureViewer = null;
        public RenderBaseBehaviour RenderBase { get { return renderBase; } }
        public AvatarViewer AvatarViewer { get { return avatarViewer; } set { avatarViewer = value; } }
        public PetViewer PetViewer { get { return petViewer; } set { petViewer = value; } }
        public FurnitureViewer FurnitureViewer { get { return furnitureViewer; } set { furnitureViewer = value; } }

        // -- 各Viewer制御用プロパティ
        public bool AvatarViewerEnabled
        {
            set { if (AvatarViewer) { AvatarViewer.IsEnabledPreview = value; } }
        }
        public bool PetViewerEnabled
        {
            // The pet viewer is toggled through IsEnableModel, while the other two use
            // IsEnabledPreview.
            set { if (PetViewer) { PetViewer.IsEnableModel = value; } }
        }
        public bool FurnitureViewerEnabled
        {
            set { if (FurnitureViewer) { FurnitureViewer.IsEnabledPreview = value; } }
        }


        // ---- Viewer制御用メソッド

        /// <summary>
        /// アバタービューワーを起動.
        /// </summary>
        public void BootAvatarViewer()
        {
            // All three setters are written each time, so the result does not depend on which
            // viewer was on before.
            AvatarViewerEnabled = true;
            PetViewerEnabled = false;
            FurnitureViewerEnabled = false;
        }

        /// <summary>
        /// ペットビューワーを起動.
        /// </summary>
        public void BootPetViewer()
        {
            AvatarViewerEnabled = false;
            PetViewerEnabled = true;
            FurnitureViewerEnabled = false;
        }

        /// <summary>
        /// 家具ビューワーを起動.
        /// </summary>
        public void BootFurnitureViewer()
        {
            AvatarViewerEnabled = false;
            PetViewerEnabled = false;
            FurnitureViewerEnabled = true;
        }

        /// <summary>
        /// 全てのビューワー（アバター、ペット、家具）を停止.
        /// </summary>
        public void StopAllViewer()
        {
            AvatarViewerEnabled = false;
            PetViewerEnabled = false;
            FurnitureViewerEnabled = false;
        }

        /// <summary>
        /// 全てのビューワー（アバター、ペット、家具）を破棄.
        /// </summary>
        public void DestoryAllViewer()
        {
            // Only the viewer objects are destroyed. The references stay, and once destruction
            // completes, Unity's null checks in the setters treat them as missing.
            if (AvatarViewer) { Destroy(AvatarViewer.gameObject); }
            if (PetViewer) { Destroy(PetViewer.gameObject); }
            if (FurnitureViewer) { Destroy(FurnitureViewer.gameObject); }
        }
    }
}
