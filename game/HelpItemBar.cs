/*
 * One row of the help book list. It holds a help topic and its release state, and shows the topic
 * name plus a NEW label that is visible only while the state is NEW.
 */
using UnityEngine;

public class HelpItemBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_HelpName;

    [SerializeField]
    private UILabel m_NewLabel;

    private HelpBookManager.ReleaseState m_ReleaseState;
    public HelpBookManager.ReleaseState ReleaseState
    {
        get { return m_ReleaseState; }
        set {
            m_ReleaseState = value;
            if( m_ReleaseState == HelpBookManager.ReleaseState.NEW )
            {
                m_NewLabel.enabled = true;
            }
            else
            {
                m_NewLabel.enabled = false;
            }
        }
    }

    private HelpBookElement m_Element;
    public HelpBookElement Element
    {
        get { return m_Element; }
        set { m_Element = value; }
    }

    void Awake()
    {
      m_NewLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_HELPBOOK_NEWLABEL);
      m_NewLabel.enabled = false;
    }

    public void SetLabel()
    {
      // Without an element, the name label keeps whatever text it had before.
      if (m_Element == null) {
        return;
      }

      m_HelpName.text = m_Element.helpItemName;
    }
}
