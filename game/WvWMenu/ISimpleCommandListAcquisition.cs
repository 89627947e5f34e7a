/*
 * Read-only name, chat type, dialog message and commands, with a synchronous Initialize instead of
 * a coroutine.
 */
using UnityEngine;

namespace WvWMenu
{
    public interface ISimpleCommandListAcquisition
    {
        string name { get; }
        int chat_type { get; }
        string dialog_message { get; }
        SimpleCommandBar.BarMetaData[] commands { get; }

        void Initialize();
    }
}
