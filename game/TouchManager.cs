/*
 * Touch (and mouse) bookkeeping shared by the screens. Each frame it records how far the mouse or
 * first touch moved (deltaMousePos) and which fingers are still down; a viewer that takes a finger
 * for itself marks it used (AddUsedFingerId) and keeps it while ContainsFingerId says it is down.
 * GetTouchBegan reports where a new touch or click started this frame. The single instance is made
 * on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchManager : MonoBehaviour
{
    /// <summary>Finger id that stands for the mouse.</summary>
    public const int MOUSE_FINGER_ID = -1;

    static TouchManager s_Inst;

    static TouchManager inst
    {
        get
        {
            if (s_Inst == null)
            {
                GameObject managerObject = new GameObject("TouchManager");
                DontDestroyOnLoad(managerObject);
                s_Inst = managerObject.AddComponent<TouchManager>();
            }
            return s_Inst;
        }
    }

    /// <summary>Movement of the mouse or first touch since the last frame, in pixels.</summary>
    public Vector2 deltaMousePos { get; private set; }

    readonly HashSet<int> m_UsedFingerIds = new HashSet<int>();
    Vector2 m_LastMousePos;
    bool m_Began;
    Vector2 m_BeganPos;
    int m_Frame = -1;

    void Awake()
    {
        s_Inst = this;
        m_LastMousePos = Input.mousePosition;
    }

    void Update()
    {
        Refresh();
    }

    /// <summary>Brings the frame's state up to date once a frame, whoever asks first.</summary>
    void Refresh()
    {
        if (m_Frame == Time.frameCount)
        {
            return;
        }
        m_Frame = Time.frameCount;
        m_Began = false;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            deltaMousePos = touch.deltaPosition;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.phase == TouchPhase.Began && !m_Began)
                {
                    m_Began = true;
                    m_BeganPos = t.position;
                }
            }
        }
        else
        {
            Vector2 pos = Input.mousePosition;
            deltaMousePos = Input.GetMouseButton(0) ? pos - m_LastMousePos : Vector2.zero;
            m_LastMousePos = pos;
            if (Input.GetMouseButtonDown(0))
            {
                m_Began = true;
                m_BeganPos = pos;
            }
        }
        m_UsedFingerIds.RemoveWhere(id => !IsFingerDown(id));
    }

    static bool IsFingerDown(int fingerId)
    {
        if (fingerId == MOUSE_FINGER_ID)
        {
            return Input.GetMouseButton(0);
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            if (t.fingerId == fingerId && t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Marks a finger as taken by a viewer until it is lifted.</summary>
    public static void AddUsedFingerId(int fingerId)
    {
        inst.Refresh();
        inst.m_UsedFingerIds.Add(fingerId);
    }

    /// <summary>True while a finger marked by AddUsedFingerId is still down.</summary>
    public static bool ContainsFingerId(int fingerId)
    {
        inst.Refresh();
        return inst.m_UsedFingerIds.Contains(fingerId);
    }

    /// <summary>True when a touch or click started this frame; position gets where.</summary>
    public static bool GetTouchBegan(out Vector2 position)
    {
        inst.Refresh();
        position = inst.m_BeganPos;
        return inst.m_Began;
    }
}
