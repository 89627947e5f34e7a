/*
 * Holds the minimap options (shown or hidden, a scale and an opacity) in the public m_Setting and
 * redraws their button labels. There is no Create here. SetManager must be called with an
 * OptionWindowManager before Start, because SetText reads texts by index from the manager's
 * m_TextDict and every click checks its IsUpdateTask flag. Since m_Setting is public, the labels
 * match it only after ChangeDispObj or DefaultSetting runs. Clicks change m_Setting in place.
 * ButtonOff and ButtonOn disable and re-enable the colliders of direct children.
 */
using System.Collections.Generic;
using UnityEngine;

/* ------------------------------------------------------------------------- */
/*
 *  @class OptionMiniMapSettingWindow
 *  @brief マップ設定
 */
/* ------------------------------------------------------------------------- */
public class OptionMiniMapSettingWindow : UiPanelControl
{
    /// <summary>
    /// Modulus for the alpha and scale cycles. With 3, each cycle only lands on 1 or 2, because a
    /// result of 0 is replaced by 1.
    /// </summary>
    const int MAX_ALPHA = 3;
    const int MAX_SCALE = 3;


    /// <summary>
    /// TRUE is 0, so a default-initialised MiniMapSetting counts as shown.
    /// </summary>
    public enum IsDisp
    {
        TRUE = 0,
        FALSE = 1,
    }
    /// <summary>
    /// Scale 1 means narrow and any other value wide; alpha 1 means light and any other value
    /// normal.
    /// </summary>
    public struct MiniMapSetting
    {
        public IsDisp m_isDisp;
        public int m_Scale;
        public int m_DispAlpha;
    }

    /// <summary>
    /// These three are label objects. Their parents are the actual buttons, which get the click
    /// component and the focus.
    /// </summary>
    [SerializeField]
    private GameObject m_DrawAlphaLabel;

    [SerializeField]
    private GameObject m_MapOnOffLabel;

    [SerializeField]
    private GameObject m_MapScaleLabel;

    private OptionWindowManager m_Mane;

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_MapDispNameLabel;
    [SerializeField]
    private UILabel m_ScaleNameLabel;
    [SerializeField]
    private UILabel m_AlphaNameLabel;

    [HideInInspector]
    public MiniMapSetting m_Setting;


    /* ------------------------------------------------------------------------- */
    /*
     *  Awake
     */
    /* ------------------------------------------------------------------------- */
    protected override void Awake()
    {
        base.Awake();

        // Click components go on each label's parent, so OnChildClick sees the parent's name, not
        // the label's.
        m_DrawAlphaLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_MapOnOffLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_MapScaleLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;


    }

    void SetText()
    {
        // Reads texts by fixed keys 12, 40, 42 and 41 from the manager, so SetManager must have
        // run before Start.
        this.m_TitleLabel.text = m_Mane.m_TextDict[12];
        this.m_MapDispNameLabel.text = m_Mane.m_TextDict[40];
        this.m_AlphaNameLabel.text = m_Mane.m_TextDict[42];
        this.m_ScaleNameLabel.text = m_Mane.m_TextDict[41];
    }

	// Use this for initialization
	private void Start ()
    {
        SetText();

	}
	/* ------------------------------------------------------------------------- */
	/*
	 * Setter
	 */
	/* ------------------------------------------------------------------------- */
	public void SetManager(OptionWindowManager opmane)
    {
        this.m_Mane = opmane;
    }

    /* ------------------------------------------------------------------------- */
    /*
     * クリック
     */
    /* ------------------------------------------------------------------------- */
    public override void OnChildClick(GameObject component)
    {
        // Clicks are ignored while the manager reports an update task in progress.
        if(m_Mane.IsUpdateTask) { return; }

        switch (component.name)
        {
            case "MapOnOffButton":
                ClickMapOnOff();
                break;
            case "MapScaleButton":
                ClickMapScale();
                break;
            case "DrawAlphaButton":
                ClickDrawAlpha();
                break;
            default:
                break;
        }
    }

    /* ------------------------------------------------------------------------- */
    /*
     * クリックON_OFF
     */
    /* ------------------------------------------------------------------------- */
    private void ClickMapOnOff()
    {
        if (m_Setting.m_isDisp == IsDisp.TRUE)
        {
            m_Setting.m_isDisp = IsDisp.FALSE;
            m_MapOnOffLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.MINIMAP_OFF);
        }
        else
        {
            m_Setting.m_isDisp = IsDisp.TRUE;
            m_MapOnOffLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.MINIMAP_ON);
        }
    }

    /* ------------------------------------------------------------------------- */
    /*
     * クリック半径
     */
    /* ------------------------------------------------------------------------- */
    private void ClickMapScale()
    {
        // Steps between 1 and 2: from 1, (1 + 1) % 3 = 2; from 2, (2 + 1) % 3 = 0, which is
        // replaced by 1. A starting 0 also becomes 1.
        m_Setting.m_Scale = (m_Setting.m_Scale + 1) % MAX_SCALE;
        if (m_Setting.m_Scale == 0) {
            m_Setting.m_Scale = 1;
        }
        m_MapScaleLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(m_Setting.m_Scale == 1 ? StringTable.TableData.MINIMAP_SCALE_NARROW : StringTable.TableData.MINIMAP_SCALE_WIDE);

    }
    /* ------------------------------------------------------------------------- */
    /*
     * 透過度クリック
     */
    /* ------------------------------------------------------------------------- */
    private void ClickDrawAlpha()
    {
        // Same two-value cycle as the scale: 1 goes to 2, and 2 goes to 0 and then to 1.
        m_Setting.m_DispAlpha = (m_Setting.m_DispAlpha + 1) % MAX_ALPHA;
        if(m_Setting.m_DispAlpha == 0)
        {
            m_Setting.m_DispAlpha = 1;
        }
        m_DrawAlphaLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(m_Setting.m_DispAlpha == 1 ? StringTable.TableData.MINIMAP_ALPHA_LIGHT : StringTable.TableData.MINIMAP_ALPHA_NORMAL);
    }

    /* ------------------------------------------------------------------------- */
    /*
     * //ボタンオフ
     */
    /* ------------------------------------------------------------------------- */
    public void ButtonOff()
    {
        // Visits only direct children, and only those with a BoxCollider on the child itself.
        // Deeper objects keep their colliders.
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject obj = transform.GetChild(i).gameObject;
            BoxCollider collider = obj.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.enabled = false;
            }
        }
    }

    /* ------------------------------------------------------------------------- */
    /*
     * //ボタンオン
     */
    /* ------------------------------------------------------------------------- */
    public void ButtonOn()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject obj = transform.GetChild(i).gameObject;
            BoxCollider collider = obj.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Defaults: shown, scale 1 (narrow), alpha 2 (normal).
    /// </summary>
    public static MiniMapSetting GetDefaultMiniMapSetting()
    {
        MiniMapSetting setting;
        //ONにセット
        setting.m_isDisp = IsDisp.TRUE;
        //狭いにセット
        setting.m_Scale = 1;
        //普通にセット
        setting.m_DispAlpha = 2;

        return setting;
    }
    /* ------------------------------------------------------------------------- */
    /*
     * デフォルトセッティング反映
     */
    /* ------------------------------------------------------------------------- */
    public void DefaultSetting()
    {
        // Resets m_Setting before redrawing, so the labels show the defaults.
        m_Setting = GetDefaultMiniMapSetting();

        ChangeDispObj();
    }

    /// <summary>
    /// Redraws all three labels from m_Setting without changing it.
    /// </summary>
    public void ChangeDispObj()
    {
        if (m_Setting.m_isDisp == IsDisp.TRUE)
        {
            m_MapOnOffLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.MINIMAP_ON);
        }
        else
        {
            m_MapOnOffLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(StringTable.TableData.MINIMAP_OFF);
        }
        m_MapScaleLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(m_Setting.m_Scale == 1 ? StringTable.TableData.MINIMAP_SCALE_NARROW : StringTable.TableData.MINIMAP_SCALE_WIDE);
        m_DrawAlphaLabel.GetComponent<UILabel>().text = StringTable.GetStringTable(m_Setting.m_DispAlpha == 1 ? StringTable.TableData.MINIMAP_ALPHA_LIGHT : StringTable.TableData.MINIMAP_ALPHA_NORMAL);
    }

    /* ------------------------------------------------------------------------- */
    /*
     * フォーカスが当たるオブジェクトのリスト
     */
    /* ------------------------------------------------------------------------- */
    public List<GameObject> GetFocusObjList()
    {
        // Returns the parent button objects, not the labels. This class builds the list but does
        // not pass it to CreateAndSetFocus itself.
        var focusObjList = new List<GameObject>();
        focusObjList.Add(m_MapOnOffLabel.transform.parent.gameObject);
        focusObjList.Add(m_MapScaleLabel.transform.parent.gameObject);
        focusObjList.Add(m_DrawAlphaLabel.transform.parent.gameObject);
        return focusObjList;
    }
}
