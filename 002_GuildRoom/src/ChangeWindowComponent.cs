/*
 * Button command that switches windows: the window factory makes the window of next_window_type
 * and the current window is closed.
 */
using UnityEngine;

public class ChangeWindowComponent : ButtonCommandComponent
{
    public IWindowFactory window_factory;
    public int next_window_type;
    GameObject m_current_window;

    public void Set(GameObject current_window, int window_type)
    {
        m_current_window = current_window;
        next_window_type = window_type;
    }

    public void Set(GameObject current_window, UiWindowNameEnum window_type)
    {
        Set(current_window, (int)window_type);
    }

    public override void Execute()
    {
        if (window_factory != null)
        {
            window_factory.CreateWindow(next_window_type);
        }
        if (m_current_window != null)
        {
            Destroy(m_current_window);
        }
    }
}
