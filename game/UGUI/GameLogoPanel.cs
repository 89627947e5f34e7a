/*
 * Holds the game logo image on the top camera layer and animates it into a corner. Create loads
 * the panel prefab, Awake makes the image visible, and MoveLogo re-anchors the image to the
 * bottom-right corner. It then shrinks the image to 30% scale and slides it there over half a
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class GameLogoPanel : UIPanel
    {
        #region SERIALIZE

        [SerializeField]
        private Image _gameLogoImage = null;

        #endregion

        #region Get/Set

        private Image gameLogoImage
        {
            get { return _gameLogoImage; }
        }

        #endregion

        #region UNITY_EVENT

        /// <summary>
        /// Create object.
        /// </summary>
        public static GameLogoPanel Create()
        {
            return UIUtil.CreatePanelUI<GameLogoPanel>("UGUI/GameLogo/GameLogoPanel", CanvasManager.Layer.CAMERA_TOP);
        }

        private void Awake()
        {
            gameLogoImage.gameObject.SetActive(true);
        }

        #endregion

        #region Move

        public void MoveLogo()
        {
            // Changing the anchors shifts where the same local position is drawn, so the position
            // is saved here and restored after the anchor change to avoid a jump.
            var pos = gameLogoImage.transform.localPosition;
            gameLogoImage.rectTransform.anchorMin = new Vector2(1, 0);
            gameLogoImage.rectTransform.anchorMax = new Vector2(1, 0);
            gameLogoImage.transform.localPosition = pos;

            uTools.TweenScale.Begin(gameLogoImage.gameObject, new Vector3(1, 1, 1), new Vector3(0.3f, 0.3f, 0.3f), 0.5f);
            // The tween runs from the current anchored position to 16 units left of and above the
            // new bottom-right anchor.
            uTools.TweenPosition.Begin(gameLogoImage.gameObject, gameLogoImage.rectTransform.anchoredPosition, new Vector3(-16, 16, 0), 0.5f);
        }

        #endregion
    }
}
