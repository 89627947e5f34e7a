/*
 * Button command that switches windows: the window factory makes the window of next_window_type
 * and the current window is closed.
 */
using UnityEngine;

public class ChangeWindowComponent : ButtonCommandComponent
{
    public IWindowFactory window_factory;
    public int next_window_type;
    /// <summary>The window closed after the change.</summary>
    public GameObject window_object;

    public void Set(GameObject current_window, int window_type)
    {
        window_object = current_window;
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
        if (window_object != null)
        {
            Destroy(window_object);
        }
    }
}
