/*
 * Modal name-entry window. Create instantiates the prefab and sets which result the OK button
 * reports. Start reads the name length limit and sets up focus. A button press or the back key
 * passes the result flag and the entered text to the OnPushButtonFunc callback, then hides the
 * window. On submit the text is cleaned of spaces, control characters, surrogates and symbols.
 */
using UnityEngine;
using System;
using UGUI;

public class NameInputWindow : UiPanelControl
{
    [SerializeField]
    private UIInput m_nameInput;
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_messageLabel;
    [SerializeField]
    private UILabel m_okButton;
    [SerializeField]
    private UILabel m_cancelButton;

    [SerializeField]
    private BoxCollider m_modul;

    public string InputName
    {
        get{ return m_nameInput.text; }
    }

    public string DefaultText{
        set { m_nameInput.defaultText = value; }
    }

    private UIFocusableComponent m_focus;
    private static Action<bool, string> gwp;
    public Action<bool, string> OnPushButtonFunc
    {
        set { m_onPushButton = value; }
    }

    /// <summary>
    /// The default callback does nothing, so pressing a button before OnPushButtonFunc is set
    /// doesn't throw.
    /// </summary>
    private Action<bool, string> m_onPushButton = (bool isOk, string inputText) =>
    {
        // do nothing
    };

    /// <summary>
    /// Fallback length limit, used when the constants table has no MAX_PLAYER_NAME_CHAR entry.
    /// </summary>
    private const int defaultMxCharName = 14;
    /// <summary>
    /// The flag OK reports; Cancel reports its inverse. With Create(false), OK reports false and
    /// Cancel true.
    /// </summary>
    private bool m_okResultValue = true;

    public static NameInputWindow Create (bool defaultOkValue = true) {
        var uiGO = CommonApiBase.CreateUi("UI Root (2D)", "ui/CharacterCreateWindow/NameInputWindow");
        var script = uiGO.GetComponent<NameInputWindow>();
        script.m_okResultValue = defaultOkValue;
        return script;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start ()
    {
        // The limit is the first value of the MAX_PLAYER_NAME_CHAR constant, parsed as an integer;
        // a non-numeric value makes Int32.Parse throw.
        ConstElement customData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAX_PLAYER_NAME_CHAR);
        if (customData != null)
        {
            m_nameInput.maxChars = Int32.Parse(customData.value[0]);
        }else {
            m_nameInput.maxChars = defaultMxCharName;
        }
        
        UpdateFocusObjects();
	}

    public void SetText (string titleLabel, string msgLabel, string okLabel, string cancelLabel) {
        m_titleLabel.text= titleLabel;
        m_messageLabel.text = msgLabel;
        m_okButton.text = okLabel;
        m_cancelButton.text = cancelLabel;
        // Also clears any previous input, so a reused window starts empty.
        m_nameInput.text = string.Empty;
    }

    public void SetActive(bool enable) {
        this.gameObject.SetActive (enable);
    }
    
    public override void OnChildClick(GameObject component)
    {
        switch(component.name)
        {
            case "OKButton":
                m_onPushButton.Invoke(m_okResultValue, m_nameInput.text);
                this.gameObject.SetActive(false);
                break;

            case "CancelButton":
                m_onPushButton.Invoke(!m_okResultValue, m_nameInput.text);
                this.gameObject.SetActive(false);
                break;
        }
    }

    public override void OnBackKey()
    {
        // The back key reports the same flag as Cancel, the inverse of m_okResultValue.
        m_onPushButton.Invoke(!m_okResultValue, m_nameInput.text);
        this.gameObject.SetActive(false);
    }

    private void OnSubmit()
    {
        string strInputText = string.Empty;

        strInputText = CommonUtilBase.ReplaceInvalidChars(m_nameInput.text);
        // Generic invalid-character replacement runs first, then the name rules in CheckName.
        strInputText = CheckName(strInputText);

        m_nameInput.text = strInputText;

        // An entirely rejected name clears both the displayed label and the text.
        if (strInputText.Length == 0)
        {
            m_nameInput.label.text = string.Empty;
            m_nameInput.text = string.Empty;
        }
    }

    // 名前の制約チェック
    private string CheckName(string inName )
    {
        string result = inName;
        string resultName = string.Empty;

        for (int i = 0; i < result.Length; i++)
        {
            //半角,全角スペース, と他の規則に反する文字を消去
            bool isValidChar = true;
            // Drops half-width and full-width spaces, anything at or below the space code (control
            // characters), the U+FFFD replacement character and either half of a surrogate pair.
            // Emoji outside the basic plane are removed that way.
            if (result[i] == ' ' || result[i] == '　')
                isValidChar = false;
            if (' ' >= result[i])
                isValidChar = false;
            if ('\xfffd' == result[i])
                isValidChar = false;
            if (char.IsSurrogate(result[i]))
                isValidChar = false;

            if (isValidChar)
                resultName += result[i];
        }

        // Two symbol-stripping passes then remove any symbol characters the loop let through.
        resultName = NGUITools.StripSymbols(resultName, string.Empty);  //エンコード法が違うときの絵文字の削除
        resultName = UIUtil.StripSymbols(resultName, string.Empty);     //エンコード法が違う絵文字の削除
        return resultName;
    }

    public void SetModal()
    {
        var scale = m_modul.gameObject.transform.localScale;
        // Makes the blocking collider 1.5 times the UI root size, divided by the collider's scale,
        // so it covers the whole screen and catches taps behind the window.
        m_modul.size = new Vector3(GameSystemBase.UIRootWidth / scale.x * 1.5f, GameSystemBase.UIRootHeight / scale.y * 1.5f, 1);

        var pos = this.gameObject.transform.position;
        // Places the window at z = -580, scaled by its world z scale.
        pos.z = -580 * this.gameObject.transform.lossyScale.z;
        this.gameObject.transform.position = pos;
    }

    /// <summary>
    /// Focus order is the input field, then the OK and Cancel buttons; the labels' parents are used
    /// because the labels sit inside their buttons.
    /// </summary>
    private void UpdateFocusObjects() {
        var objList = new GameObject[]
        {
            m_nameInput.gameObject,
            m_okButton.transform.parent.gameObject,
            m_cancelButton.transform.parent.gameObject
        };
        
        // Any earlier focus group is destroyed first, so repeated calls don't leave stacked focus
        // groups.
        if (m_focus != null) {
            UnityEngine.Object.DestroyImmediate(m_focus.gameObject);
        }

        m_focus = UIFocusableComponent.CreateAndSetFocus(
                objList,
                UIFocusableComponent.OperationMode.LIST,
                this.gameObject
        );
    }
} // class NameInputWindow
