/*
 * Put on a button of a window: its click goes to the window (panelControll.OnChildClick with
 * the button's object).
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
}
