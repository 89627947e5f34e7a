/*
 * Exposes two entry flags and maxPerson, and only entry_in_absence is settable;
 * ReflectionProfileStart takes an int person along with its ServerApiResult callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
    public interface IPublishSettingManager
    {
        bool entry_in_absence { get; set; }
        Coroutine UpdateStart(System.Action dst);
        Coroutine ReflectionAbsenceStart(System.Action<ServerApiResult> dst);
        bool entry_from_profile { get; }
        int maxPerson { get; }
        Coroutine ReflectionProfileStart(System.Action<ServerApiResult> dst, int person);
    }
}
