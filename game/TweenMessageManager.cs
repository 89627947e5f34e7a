/*
 * Notices that slide in over the screen one after another: applications and mail (ApplyMessage),
 * achievements (AchieveMessage) and inspection changes. Each waits in its queue and is shown for
 * SHOW_TIME seconds in turn, as a line of the chat log as well. The single instance is made on
 * first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TweenMessageManager : MonoBehaviour
{
    const float SHOW_TIME = 3f;

    static TweenMessageManager s_Instance;

    public static TweenMessageManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject managerObject = new GameObject("TweenMessageManager");
                DontDestroyOnLoad(managerObject);
                s_Instance = managerObject.AddComponent<TweenMessageManager>();
            }
            return s_Instance;
        }
    }

    readonly Queue<string> m_Queue = new Queue<string>();

    /// <summary>The notice shown now (null: none).</summary>
    public string current { get; private set; }

    void Awake()
    {
        s_Instance = this;
        StartCoroutine(ShowTask());
    }

    public void AddMessageQueue(ApplyMessage.Info info)
    {
        m_Queue.Enqueue(info.message);
    }

    public void AddAchieveQueue(AchieveMessage.Info info)
    {
        m_Queue.Enqueue(info.message);
    }

    /// <summary>The inspection value changed from oldValue to newValue.</summary>
    public void AddInspectionQueue(int oldValue, int newValue)
    {
        m_Queue.Enqueue(CommonUtil.GetTextOfMoneyAmount(oldValue) + " → " + CommonUtil.GetTextOfMoneyAmount(newValue));
    }

    IEnumerator ShowTask()
    {
        while (true)
        {
            if (m_Queue.Count == 0)
            {
                current = null;
                yield return null;
                continue;
            }
            current = m_Queue.Dequeue();
            Chat.AddSystemMessage(current);
            yield return new WaitForSeconds(SHOW_TIME);
        }
    }
}
