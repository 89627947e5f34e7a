/*
 * Put on a button of a window: its click, press, submit, scroll and drag go to the window
 * (panelControll.OnChildClick / OnChildPress / OnChildSubmit / OnChildScroll / OnChildDrag with the
 * button's object).
 */
using UnityEngine;

public class UiComponentControl : MonoBehaviour
{
    public UiPanelControl panelControll;

    void OnClick()
    {
        if (panelControll != null)
        {
            panelControll.OnChildClick(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (panelControll != null)
        {
            panelControll.OnChildPress(gameObject, isPressed);
        }
    }

    void OnSubmit()
    {
        if (panelControll != null)
        {
            panelControll.OnChildSubmit(gameObject);
        }
    }

    void OnScroll(float delta)
    {
        if (panelControll != null)
        {
            panelControll.OnChildScroll(gameObject, delta);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (panelControll != null)
        {
            panelControll.OnChildDrag(gameObject, delta);
        }
    }
}
