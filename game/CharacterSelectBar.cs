/*
 * A character-select list row that shows a character's name and a "player number / level / job"
 * info line, and swaps its frame sprite and tint when highlighted. SetInfo fills a row from a
 * deleted-character record through the NameLabel and InfoInputLabel setters. NotPlayerInfo clears
 * the row for an empty slot, and SetCharaExtentionBar marks a row as a slot-extension entry.
 */
using UnityEngine;

public class CharacterSelectBar : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Back;

    [SerializeField]
    private GameObject m_infoInpurLabel;

    [SerializeField]
    private UILabel m_nameLabel = null;

    [SerializeField]
    private UISprite m_KeySprite = null;

    [SerializeField]
    private GameObject m_reincarnationRoot;

    [SerializeField]
    private UILabel m_reincarnationNumText;

    private Color m_OriginalColor;

    private int m_BarNo;
    public int BarNo
    {
        get { return m_BarNo; }
        set { m_BarNo = value; }
    }

    private int m_PlayerNo;
    public int PlayerNo
    {
        get { return m_PlayerNo; }
        set { m_PlayerNo = value; }
    }

    /// <summary>
    /// Setting the text also restores the info layout at (-180, -20) with scale 26, undoing the
    /// empty-slot layout that NotPlayerInfo applies.
    /// </summary>
    public string InfoInputLabel
    {
        set
        {
            m_infoInpurLabel.GetComponent<UILabel>().text = value;
            m_infoInpurLabel.transform.SetLocalPosX(-180f);
            m_infoInpurLabel.transform.SetLocalPosY(-20f);
            m_infoInpurLabel.transform.localScale = new Vector3(26f, 26f, 1f);
        }
    }

    public string NameLabel
    {
        set
        {
            m_nameLabel.text = value;
        }
    }

    private CharacterSelectWindow.ChrSelectBarType m_BarType;
    public CharacterSelectWindow.ChrSelectBarType BarType
    {
        get { return m_BarType; }
        set { m_BarType = value; }
    }

    public UISprite KeySprite
    {
        get { return m_KeySprite; }
    }

    private Color m_SelectColor;
    void Awake()
    {
        m_PlayerNo = 0;
        // Green at alpha 0x50 (about 31% opaque), applied by Select.
        m_SelectColor = new Color32(0x54, 0xFF, 0x00, 0x50);
        if (null != m_KeySprite)
        {
            // The key icon stays hidden until SetCharaExtentionBar turns it on.
            m_KeySprite.enabled = false;
        }
    }

    public void Select()
    {
        m_Back.GetComponent<UISlicedSprite>().spriteName = "windowFrameWhite";
        m_Back.GetComponent<UISlicedSprite>().color = m_SelectColor;
    }

    public void NotSelect()
    {
        m_Back.GetComponent<UISlicedSprite>().spriteName = "windowFrameBlack";
        m_Back.GetComponent<UISlicedSprite>().color = Color.white;
    }

    public void NotPlayerInfo()
    {
        m_nameLabel.text = string.Empty;
        // Empty-slot layout: further left, vertically centred and slightly larger (28) than the
        // info layout.
        m_infoInpurLabel.transform.SetLocalPosX(-200f);
        m_infoInpurLabel.transform.SetLocalPosY(-0f);
        m_infoInpurLabel.transform.localScale = new Vector3(28f, 28f, 1f);
        SetReincarnationNum(0);
    }

    public void SetCharaExtentionBar()
    {
        m_KeySprite.enabled = true;
        m_infoInpurLabel.GetComponent<UILabel>().color = Color.yellow;
    }

    public void SetReincarnationNum(int reincarnationNum)
    {
        // The reincarnation display is hidden whatever count is passed.
        m_reincarnationRoot.SetActive(false);
    }

    public void SetInfo(ref DeleteChrListResponse.DeleteCharacterInfo deletedCharaInfo)
    {
        NameLabel = deletedCharaInfo.name;
        PlayerNo = deletedCharaInfo.number;
        var JobStr = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(deletedCharaInfo.feature_no);
        SetReincarnationNum(deletedCharaInfo.reincarnationCount);
        // "{0:#,0}" groups thousands, so player number 12345 shows as "12,345" under a
        // comma-grouping culture.
        var PlayerNoStr = string.Format(StringTable.GetStringTable(StringTable.TableData.SELECTCHARA_PLAYERNAME), string.Format("{0:#,0}", PlayerNo));
        InfoInputLabel = string.Format("{0}\nLv{1} {2}", PlayerNoStr, deletedCharaInfo.level, JobStr);
    }
}
