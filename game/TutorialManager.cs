/*
 * Progress of the beginners' tutorial (m_Progress, saved per character in PlayerPrefs
 * "TutorialProgress" by SaveProgress) and the monsters it puts in front of the player: their
 * numbers, level and distance come from the constant table (TUTORIAL_EASY_MONSTER,
 * TUTORIAL_NORMAL_MONSTER, TUTORIAL_MONSTER_LEVEL, TUTORIAL_MONSTER_DISTANCE). inst is the
 * running tutorial, which entering the tutorial's map makes (NetManager.tutorialMapNo): it runs
 * the steps that the progress calls for, each its own component (the first message, the control
 * explanations, the retry after a fall, the exit transfer at the end), and the battle between them.
 */
using System.Collections;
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

    static string Key { get { return PREFS_KEY + NetManager.inst.mainPlayer.playerNo; } }

    void Awake()
    {
        inst = this;
        m_Progress = (TutorialProgress)PlayerPrefs.GetInt(Key, (int)TutorialProgress.CONTROL_TUTORIAL_MOVE);
        TUTORIAL_EASY_MONSTER = ConstValue("TUTORIAL_EASY_MONSTER");
        TUTORIAL_NORMAL_MONSTER = ConstValue("TUTORIAL_NORMAL_MONSTER");
        TUTORIAL_MONSTER_LEVEL = ConstValue("TUTORIAL_MONSTER_LEVEL");
        TUTORIAL_MONSTER_DISTANCE = ConstValue("TUTORIAL_MONSTER_DISTANCE");
    }

    IEnumerator Start()
    {
        // the first entry's message, then the control explanations, one a step, until they are done or declined
        if (!PlayerPrefs.HasKey(Key)) yield return Step<TutorialFirstInMessage>();
        for (var before = m_Progress; m_Progress < TutorialProgress.CONTROL_RE_TUTORIAL; before = m_Progress)
        {
            yield return Step<TutorialControlManager>();
            if (m_Progress == before) break;
        }
        // after a fall, the retry: its window pops the next monster, or after waiting asks again
        bool popped = false;
        for (; m_Progress == TutorialProgress.BATTLE_RETRY; popped = true) yield return Step<TutorialBattleRetryManager>();
        if (!popped && m_Progress <= TutorialProgress.BATTLE)
        {
            m_Progress = TutorialProgress.BATTLE;
            SaveProgress();
            yield return CommonApi.CallTutorialSpecialPopMobStart(result => { }, TUTORIAL_NORMAL_MONSTER, TUTORIAL_MONSTER_LEVEL, new Vector3(0f, 0f, TUTORIAL_MONSTER_DISTANCE));
        }
        // the battle ends with the monster's fall (the exit) or the player's (NetManager), who enters the map again for the retry
        yield return new WaitWhile(() => m_Progress == TutorialProgress.BATTLE);
        if (m_Progress == TutorialProgress.TUTORIAL_END) yield return Step<TutorialExitTransfer>();
        else GameCommandApi.RequestCommand("mapchange", NetManager.tutorialMapNo);
    }

    /// <summary>Runs a step of the tutorial, an object of its own beside the manager, until it destroys itself.</summary>
    IEnumerator Step<T>() where T : MonoBehaviour
    {
        var step = new GameObject(typeof(T).Name, typeof(T));
        step.transform.parent = transform;
        yield return new WaitWhile(() => step);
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
        PlayerPrefs.SetInt(Key, (int)m_Progress);
        PlayerPrefs.Save();
    }
}
