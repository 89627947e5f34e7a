/*
 * Stores a list of named event times edited in the Inspector and exposes it read-only as
 * eventElements.
 */
#pragma warning disable 0414
using System;
using UnityEngine;


public class EventTime : MonoBehaviour
{
    /// <summary>
    /// イベント時間情報
    /// </summary>
    [Serializable]
    public struct Element
    {
        public string name;
        public float time;
    }

    /// <summary>
    /// [SerializeField] イベント時間情報
    /// </summary>
    [SerializeField] private Element[] _eventElements = new Element[0];

    /// <summary>
    /// イベント時間情報
    /// </summary>
    public Element[] eventElements
    {
        // Returns the serialized array itself, so callers can change its elements.
        get { return _eventElements; }
    }
}
