/*
 * The tutorial's guide marks (arrows, highlights): they show only while visible is set — it
 * follows the main UI — and while they exist.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TutorialGuideCreate
{
    static readonly List<GameObject> s_Guides = new List<GameObject>();
    static bool s_Visible = true;

    public static bool visible
    {
        get { return s_Visible; }
        set
        {
            s_Visible = value;
            s_Guides.RemoveAll(g => g == null);
            foreach (GameObject guide in s_Guides)
            {
                guide.SetActive(value);
            }
        }
    }
}
