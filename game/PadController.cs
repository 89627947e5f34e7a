/*
 * Reads the game pad once a frame: which button or trigger was pressed first this frame
 * (firstInputButtonID: joystick button numbers, then the two triggers; -1 none), and whether a
 * stick is tilted in a direction (isDown). Button ids turn into pad buttons or triggers and into
 * the symbol shown for them. The single instance is made on first use.
 */
using UnityEngine;

public class PadController : MonoBehaviour
{
    public const int BUTTON_COUNT = 14;
    public const int TRIGGER_LT_ID = BUTTON_COUNT;
    public const int TRIGGER_RT_ID = BUTTON_COUNT + 1;
    /// <summary>Tilt beyond which a stick or trigger counts as pressed.</summary>
    const float THRESHOLD = 0.5f;

    static PadController s_Inst;

    public static PadController inst
    {
        get
        {
            if (s_Inst == null)
            {
                GameObject obj = new GameObject("PadController");
                DontDestroyOnLoad(obj);
                s_Inst = obj.AddComponent<PadController>();
            }
            return s_Inst;
        }
    }

    public int firstInputButtonID { get; private set; } = -1;

    float m_PrevRightX;
    float m_RightX;
    float m_LeftX;

    void Awake()
    {
        s_Inst = this;
    }

    void Update()
    {
        firstInputButtonID = -1;
        for (int id = 0; id < BUTTON_COUNT; id++)
        {
            if (Input.GetKeyDown(KeyCode.JoystickButton0 + id))
            {
                firstInputButtonID = id;
                break;
            }
        }
        if (firstInputButtonID < 0)
        {
            if (Input.GetAxis("LT") > THRESHOLD)
            {
                firstInputButtonID = TRIGGER_LT_ID;
            }
            else if (Input.GetAxis("RT") > THRESHOLD)
            {
                firstInputButtonID = TRIGGER_RT_ID;
            }
        }
        m_PrevRightX = m_RightX;
        m_RightX = Input.GetAxis("RightStickX");
        m_LeftX = Input.GetAxis("Horizontal");
    }

    public static bool IsButtonHeld(int buttonId)
    {
        if (buttonId == TRIGGER_LT_ID)
        {
            return Input.GetAxis("LT") > THRESHOLD;
        }
        if (buttonId == TRIGGER_RT_ID)
        {
            return Input.GetAxis("RT") > THRESHOLD;
        }
        return buttonId >= 0 && buttonId < BUTTON_COUNT && Input.GetKey(KeyCode.JoystickButton0 + buttonId);
    }

    public static bool IsButtonDown(int buttonId)
    {
        if (buttonId == TRIGGER_LT_ID || buttonId == TRIGGER_RT_ID)
        {
            return inst.firstInputButtonID == buttonId;
        }
        return buttonId >= 0 && buttonId < BUTTON_COUNT && Input.GetKeyDown(KeyCode.JoystickButton0 + buttonId);
    }

    public bool isDown(ControllerAnalogSticks direction)
    {
        switch (direction)
        {
            case ControllerAnalogSticks.LEFT_STICK_LEFT: return m_LeftX < -THRESHOLD;
            case ControllerAnalogSticks.LEFT_STICK_RIGHT: return m_LeftX > THRESHOLD;
            case ControllerAnalogSticks.LEFT: return m_RightX < -THRESHOLD;
            case ControllerAnalogSticks.RIGHT: return m_RightX > THRESHOLD;
            case ControllerAnalogSticks.STICK_LEFT: return m_LeftX < -THRESHOLD || m_RightX < -THRESHOLD;
            case ControllerAnalogSticks.STICK_RIGHT: return m_LeftX > THRESHOLD || m_RightX > THRESHOLD;
            case ControllerAnalogSticks.LEFT_TO_RIGHT: return m_PrevRightX <= THRESHOLD && m_RightX > THRESHOLD;
            case ControllerAnalogSticks.RIGHT_TO_LEFT: return m_PrevRightX >= -THRESHOLD && m_RightX < -THRESHOLD;
        }
        return false;
    }

    /// <summary>The pad button or trigger of a button id; false for an id that is neither.</summary>
    public bool ButtonID2Controller(int buttonId, out ControllerButtons button, out ControllerAnalogTriggers trigger)
    {
        button = unchecked((ControllerButtons)(-1));
        trigger = unchecked((ControllerAnalogTriggers)(-1));
        if (buttonId >= 0 && buttonId < BUTTON_COUNT)
        {
            button = (ControllerButtons)buttonId;
            return true;
        }
        if (buttonId == TRIGGER_LT_ID || buttonId == TRIGGER_RT_ID)
        {
            trigger = (ControllerAnalogTriggers)(buttonId - TRIGGER_LT_ID);
            return true;
        }
        return false;
    }

    /// <summary>The symbol printed for a button id.</summary>
    public string ButtonID2SymbolString(int buttonId)
    {
        ControllerButtons button;
        ControllerAnalogTriggers trigger;
        if (!ButtonID2Controller(buttonId, out button, out trigger))
        {
            return string.Empty;
        }
        return buttonId < BUTTON_COUNT ? button.ToString() : trigger.ToString();
    }
}
