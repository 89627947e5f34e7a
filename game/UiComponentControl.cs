/*
 * Put on a button of a window: its click, press, submit, scroll and drag go to the window
 * (panelControll.OnChildClick / OnChildPress / OnChildSubmit / OnChildScroll / OnChildDrag with the
 * button's object).
 */
using UnityEngine;

public class UiComponentControl : MonoBehaviour
{
    public UiPanelControl panelControll;

    // A button that the window's code wires to it once more (a blank prefab's button is wired when the window
    // first shows) reaches the window once.
    bool IsFirst()
    {
        foreach (UiComponentControl control in GetComponents<UiComponentControl>())
        {
            if (control.panelControll == panelControll)
            {
                return control == this;
            }
        }
        return true;
    }

    void OnClick()
    {
        if (panelControll != null && IsFirst())
        {
            panelControll.OnChildClick(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (panelControll != null && IsFirst())
        {
            panelControll.OnChildPress(gameObject, isPressed);
        }
    }

    void OnSubmit()
    {
        if (panelControll != null && IsFirst())
        {
            panelControll.OnChildSubmit(gameObject);
        }
    }

    void OnScroll(float delta)
    {
        if (panelControll != null && IsFirst())
        {
            panelControll.OnChildScroll(gameObject, delta);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (panelControll != null && IsFirst())
        {
            panelControll.OnChildDrag(gameObject, delta);
        }
    }
}
