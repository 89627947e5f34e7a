/*
 * One row of the fixed-message editor: it shows a row number, a filtered and truncated message,
 * and an optional stamp image loaded asynchronously through SpriteAtlasManager. The full message
 * is kept in templateString, while templateLabel shows at most maxString characters. Data packs
 * the message and stamp id for saving. Edits come in through PreProcess, which loads the stored
 * text into input, and OnSubmit, which filters the text and stores it.
 */
using UnityEngine;
using UGUI;

public class OptionChatSettingInputBar : MonoBehaviour {

    //Inspectorの定数
    [SerializeField]
    private int maxString;
    [SerializeField]
    private UILabel countLabel;
    [SerializeField]
    private UILabel templateLabel;
    [SerializeField]
    private UISprite backSprite;
    [SerializeField]
    private UIInput input;
    [SerializeField]
    private UITexture stampTexture;
    [SerializeField]
    private GameObject _stampButton;

    //定数
    private readonly string OriginalSpriteName = "windowFrameBlack";
    private readonly Color OriginalColor = new Color32(255, 255, 255, 255);
    private readonly string SelectSpriteName = "windowFrameWhite";
    /// <summary>
    /// An alpha of 80 out of 255 makes the selection tint about one third opaque.
    /// </summary>
    private readonly Color SelectColor = new Color32(84, 255, 0, 80);

    private StampElement _stampElement = null;

    public GameObject stampButton
    {
        get { return _stampButton; }
    }

    public string CountLabel
    {
        get
        {
            return countLabel.text;
        }
        set
        {
            countLabel.text = value;
        }
    }

    public string Label
    {
        get
        {
            return templateLabel.text;
        }
        set
        {
            templateLabel.text = value;
        }
    }

    public string templateString
    {
        get;
        set;
    }

    public StampElement stampElement
    {
        get
        {
            return _stampElement;
        }
        set
        {
            // The old image is hidden and its pending request cancelled before the new request
            // starts, so a load still pending for the previous stamp is withdrawn first. Assigning
            // null only hides the image and cancels the request.
            if(_stampElement != value)
            {
                if(stampTexture)
                {
                    stampTexture.gameObject.SetActive(false);
                    stampTexture.mainTexture = null;
                }

                if(_stampElement != null)
                {
                    SpriteAtlasManager.instance.CancelRequestSprite(OnStampImageLoaded, SpriteAtlasManager.AtlasType.Stamp, _stampElement.imageName);
                }
                _stampElement = value;
                if(_stampElement != null)
                {
                    SpriteAtlasManager.instance.RequestSprite(OnStampImageLoaded, SpriteAtlasManager.AtlasType.Stamp, _stampElement.imageName);
                }
            }
        }
    }

    public FixedMessagePair Data
    {
        get
        {
            // A row with no stamp reports stamp id 0.
            return new FixedMessagePair(templateString, stampElement != null ? stampElement.id : 0);
        }
    }

    // Use this for initialization
    void Awake ()
    {
        // The label line limit and maxString are made equal here. The truncation checks below rely
        // on this, since they compare against maxLineCount but cut at maxString.
        templateLabel.maxLineCount = maxString;
        templateString = string.Empty;
    }

    public void SetInfo(int index, FixedMessagePair data)
    {
        //数字登録
        countLabel.text = index.ToString();


        SetFixedString(data.message);

        // Assigning through the stampElement property starts the image load for this row.
        stampElement = GlobalResources.GLOBAL_RESOURCES.stampData.Find(data.stampId);
    }

    private void SetFixedString(string fixedString)
    {
        string shortString = null;
        // NGワードにあたった場合は置き換える
        fixedString = CommonUtilBase.ReplaceInvalidChars(GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(fixedString));
        templateString = fixedString;
        // Example with maxString 20: a 25-character message is stored whole in templateString, but
        // only its first 20 characters are shown.
        if(templateLabel.maxLineCount < fixedString.Length)
        {
            shortString = fixedString.Substring(0, maxString);
        }
        else
        {
            shortString = fixedString;
        }
        templateLabel.text = shortString;
    }

    public void ChangeColor(bool isSelect)
    {
        if(isSelect)
        {
            backSprite.spriteName = SelectSpriteName;
            backSprite.color = SelectColor;
        }
        else
        {
            backSprite.spriteName = OriginalSpriteName;
            backSprite.color = OriginalColor;
        }
    }

    private void OnSubmit()
    {
        // Input longer than maxChars is ignored entirely, leaving the label, template and input
        // unchanged.
        if(input.text.Length <= input.maxChars)
        {
            string shortString = null;

            // NGワードにあたった場合は置き換える
            string str = CommonUtilBase.ReplaceInvalidChars(
                GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(
                input.text
            ));

            if(templateLabel.maxLineCount < str.Length)
            {
                shortString = str.Substring(0, maxString);
            }
            else
            {
                shortString = str;
            }

            // If filtering leaves an empty string, the previous template is restored into both the
            // label and the input, so a message cannot be cleared to empty here.
            if(str.Length != 0)
            {
                templateLabel.text = shortString;
                templateString = str;
                input.text = str;
            }
            else
            {
                templateLabel.text = templateString;
                input.text = templateString;
            }
        }
    }

    void PreProcess()
    {
        input.text = templateString;
    }

    private void OnStampImageLoaded(Sprite sprite)
    {
        // The Unity object check skips the update when the row was destroyed before the sprite
        // arrived, or when no sprite was delivered.
        if(this && sprite)
        {
            stampTexture.mainTexture = sprite.texture;
            stampTexture.uvRect = sprite.GetNGUITextureUVRect();
            stampTexture.gameObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        // Clearing through the setter cancels any sprite request still pending for this row.
        stampElement = null;
    }
}
