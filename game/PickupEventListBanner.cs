/*
 * Shows one pickup event as a banner. If the element has a banner image URL, the image is
 * downloaded and shown through an atlas built at runtime. With no URL, or when the download fails,
 * the label shows the event title instead. ImageSetup hides the label and restores it through
 * TextSetup only when the load callback reports failure. The atlas built from a download is
 * flagged so that OnDestroy deletes it along with the component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UGUI;

public class PickupEventListBanner : MonoBehaviour
{
    [SerializeField] private UILabel textLabel;
    [SerializeField] private UISprite spriteImage;

    private int npcNo;

    private static readonly string BANNER_SPRITE_NAME = "banner";
    private static readonly string BANNER_ATLAS_NAME = "OtherLinkSpriteAtlasBunner";

    public PickupEventElement element { get; private set; }
    /// <summary>内部で作ったTextureによるアトラスを掃除するか</summary>
    bool isCloseAndDeleteAtlas = false;

    public void SetInfo(PickupEventElement element)
    {
        this.element = element;

        if(!string.IsNullOrEmpty(element.bannerImageURL))
        {
            ImageSetup(element);
        }
        else
        {
            TextSetup(element);
        }
    }

    private void ImageSetup(PickupEventElement element)
    {
        textLabel.gameObject.SetActive(false);

        StartCoroutine(SetBannerImage((bool res) =>
        {
            if(!res)
            {
                textLabel.gameObject.SetActive(true);
                TextSetup(element);
            }
        }, element.bannerImageURL));
    }

    private IEnumerator SetBannerImage(System.Action<bool> callBack, string bannerImageURL)
    {
        Texture2D img = null;
        string wwwError = null;
        if(!string.IsNullOrEmpty(bannerImageURL))
        {
            // The callback only copies the texture and error into locals. They are checked after
            // the yield, once the load has ended.
            yield return WWWUtil.LoadWWW(delegate(string error, Texture2D texture)
            {
                img = texture;
                wwwError = error;
            }, bannerImageURL, new byte[1], new Dictionary<string, string>() { { "Cache-Control", "no-cache" } }, 30f, 6);
        }
        // Failure covers a missing texture or any error string. It also covers an empty URL, where
        // no load is attempted and img stays null.
        if(img == null || wwwError != null)
        {
            callBack(false);
        }
        else
        {
            spriteImage.spriteName = BANNER_SPRITE_NAME;
            spriteImage.atlas = UIUtil.CreateAtlas(img, BANNER_ATLAS_NAME, BANNER_SPRITE_NAME);
            img = null;
            // Set only for an atlas built here, so OnDestroy never deletes an atlas the sprite
            // already had from its prefab.
            isCloseAndDeleteAtlas = true;

            callBack(true);
        }
    }

    private void TextSetup(PickupEventElement element)
    {
        if(string.IsNullOrEmpty(element.title))
        {
            //タイトルが入力されていなければデフォルト文字列をセットする
            textLabel.text = StringTable.GetStringTable(StringTable.TableData.PICKUP_EVENT_DEFAULT_TITLE);
        }
        else
        {
            textLabel.text = element.title;
            // The size is applied only to a real title, and the default title keeps the label's
            // existing scale.
            SetTitleSize(element.titleSize);
        }
    }

    public void SetTitleSize(string setSize)
    {
        if(string.IsNullOrEmpty(setSize))
            return;

        float sizeTemp = 0f;
        // The invariant culture makes "1.5" parse the same on any device locale. The value becomes
        // both the X and Y scale while Z is unchanged, and an unparseable value leaves the scale
        // as it was.
        if(float.TryParse(setSize, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out sizeTemp))
        {
            float originalScale = textLabel.transform.localScale.y;
            textLabel.transform.SetLocalScaleX(sizeTemp);
            textLabel.transform.SetLocalScaleY(sizeTemp);
        }
    }

    private void OnDestroy()
    {
        if(!isCloseAndDeleteAtlas)
            return;

        if(spriteImage && spriteImage.atlas)
        {
            UIUtil.DeleteAtlas(spriteImage.atlas);
            spriteImage.atlas = null;
        }
    }
}
