/*
 * Displays one stamp choice. Setting element requests the stamp's sprite from the Stamp atlas, and
 * the texture is filled when the sprite arrives. Setting selected swaps the frame sprite and its
 * tint. Changing or clearing the element cancels the request for the previous image, and OnDestroy
 * clears the element so its request is cancelled as well.
 */
using UnityEngine;
using UnityEngine.Events;


public class OptionStampSelectBar : MonoBehaviour {

    private const string NON_SELECT_SPRITE = "windowFrameBlack";
    private const string SELECT_SPRITE = "windowFrameWhite";

    [SerializeField]
    private UISprite _backSprite;
    [SerializeField]
    private UITexture _stampImage;

    
    private StampElement _element;
    private bool _selected;
    private readonly Color32 NON_SELECT_COLOR = new Color32(0xFF, 0xFF, 0xFF, 0xFF);
    /// <summary>
    /// Partially transparent green. The unselected color is opaque white, which leaves the frame
    /// sprite untinted.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(0x54, 0xFF, 0x00, 0x50);

    private UISprite backSprite { get { return this._backSprite; } }
    private UITexture stampImage { get { return this._stampImage; } }

    public StampElement element
    {
        get { return this._element; }
        set
        {
            // Assigning the same element again does nothing, so no duplicate request is made.
            if (this._element != value)
            {
                if (this._element != null)
                {
                    // Cancels the request made for the old element's image name before switching
                    // to the new one.
                    UGUI.SpriteAtlasManager.instance.CancelRequestSprite(
                        new UnityAction<Sprite>(OnLoadedImage),
                        UGUI.SpriteAtlasManager.AtlasType.Stamp,
                        this._element.imageName);
                }
                this._element = value;
                if (this._element != null)
                {
                    UGUI.SpriteAtlasManager.instance.RequestSprite(
                        new UnityAction<Sprite>(OnLoadedImage),
                        UGUI.SpriteAtlasManager.AtlasType.Stamp,
                        this._element.imageName);
                }
            }
        }
    }

    public bool selected
    {
        get { return this._selected; }
        set
        {
            this._selected = value;
            if (this.selected)
            {
                this.backSprite.spriteName = SELECT_SPRITE;
                this.backSprite.color = this.SELECT_COLOR;
            }
            else
            {
                this.backSprite.spriteName = NON_SELECT_SPRITE;
                this.backSprite.color = this.NON_SELECT_COLOR;
            }
        }
    }

    /// <summary>
    /// Returns -1 when no element is set.
    /// </summary>
    public int id { get { return this.element != null ? this.element.id : -1; } }

    private void OnLoadedImage(Sprite sprite)
    {
        // A destroyed component tests false, so a callback arriving after destruction is dropped.
        // A null sprite is ignored as well and leaves the image as it was.
        if (this && sprite)
        {
            this.stampImage.gameObject.SetActive(true);
            this.stampImage.mainTexture = sprite.texture;
            this.stampImage.uvRect = UGUI.UIExtension.GetNGUITextureUVRect(sprite);
        }
    }

    private void OnDestroy()
    {
        this.element = null;
    }
}
