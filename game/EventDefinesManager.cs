/*
 * Hooks of the running field events that follow the main UI: when the main UI is shown or hidden
 * (MainUIVisibleFunc), every registered event object is shown or hidden with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventDefinesManager
{
    readonly List<GameObject> m_EventObjects = new List<GameObject>();

    public bool mainUIVisible { get; private set; } = true;

    public void MainUIVisibleFunc(bool visible)
    {
        mainUIVisible = visible;
        m_EventObjects.RemoveAll(eventObject => eventObject == null);
        foreach (GameObject eventObject in m_EventObjects)
        {
            eventObject.SetActive(visible);
        }
    }
}
