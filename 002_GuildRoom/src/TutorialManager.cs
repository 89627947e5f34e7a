/*
 * Progress of the beginners' tutorial (m_Progress, saved per account in PlayerPrefs
 * "TutorialProgress" by SaveProgress) and the monsters it puts in front of the player: their
 * numbers, level and distance come from the constant table (TUTORIAL_EASY_MONSTER,
 * TUTORIAL_NORMAL_MONSTER, TUTORIAL_MONSTER_LEVEL, TUTORIAL_MONSTER_DISTANCE). inst is the
 * running tutorial.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public enum TutorialProgress
    {
        CONTROL_TUTORIAL_MOVE,
        CONTROL_TUTORIAL_ATTACK,
        CONTROL_TUTORIAL_SHORTCUT,
        CONTROL_RE_TUTORIAL,
        BATTLE,
        BATTLE_RETRY,
        TUTORIAL_END,
    }

    const string PREFS_KEY = "TutorialProgress";

    public static TutorialManager inst;

    public TutorialProgress m_Progress;

    public int TUTORIAL_EASY_MONSTER { get; private set; }
    public int TUTORIAL_NORMAL_MONSTER { get; private set; }
    public int TUTORIAL_MONSTER_LEVEL { get; private set; }
    public int TUTORIAL_MONSTER_DISTANCE { get; private set; }

    static int ConstValue(string name)
    {
        ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(name);
        int value;
        return element != null && element.value != null && element.value.Length > 0 && int.TryParse(element.value[0], out value) ? value : 0;
    }

    void Awake()
    {
        inst = this;
        m_Progress = (TutorialProgress)PlayerPrefs.GetInt(PREFS_KEY, (int)TutorialProgress.CONTROL_TUTORIAL_MOVE);
        TUTORIAL_EASY_MONSTER = ConstValue("TUTORIAL_EASY_MONSTER");
        TUTORIAL_NORMAL_MONSTER = ConstValue("TUTORIAL_NORMAL_MONSTER");
        TUTORIAL_MONSTER_LEVEL = ConstValue("TUTORIAL_MONSTER_LEVEL");
        TUTORIAL_MONSTER_DISTANCE = ConstValue("TUTORIAL_MONSTER_DISTANCE");
    }

    void OnDestroy()
    {
        if (inst == this)
        {
            inst = null;
        }
    }

    public void SaveProgress()
    {
        PlayerPrefs.SetInt(PREFS_KEY, (int)m_Progress);
        PlayerPrefs.Save();
    }
}
