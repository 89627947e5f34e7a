/*
 * Guide lines on the field (the route hints towards a goal). They show only while the option
 * allows them (SettingOptionFlag) and the main UI is visible (Visible); Reset drops the lines of
 * the field that is left.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideLineManager
{
    readonly List<GameObject> m_Lines = new List<GameObject>();
    bool m_OptionFlag = true;
    bool m_Visible = true;

    public bool Visible
    {
        get { return m_Visible; }
        set
        {
            m_Visible = value;
            Apply();
        }
    }

    public bool IsShown
    {
        get { return m_OptionFlag && m_Visible; }
    }

    public void SettingOptionFlag(bool enable)
    {
        m_OptionFlag = enable;
        Apply();
    }

    public void Reset()
    {
        foreach (GameObject line in m_Lines)
        {
            if (line != null)
            {
                Object.Destroy(line);
            }
        }
        m_Lines.Clear();
    }

    void Apply()
    {
        m_Lines.RemoveAll(line => line == null);
        foreach (GameObject line in m_Lines)
        {
            line.SetActive(IsShown);
        }
    }
}
