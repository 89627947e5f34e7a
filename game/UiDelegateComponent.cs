/*
 * Put on a button: its click raises OnClickEvent.
 */
using System;
using UnityEngine;

public class UiDelegateComponent : MonoBehaviour
{
    public event Action OnClickEvent;

    void OnClick()
    {
        if (OnClickEvent != null)
        {
            OnClickEvent();
        }
    }
}
