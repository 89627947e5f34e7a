/*
 * Both inputs are write-only setters, and Remark takes no arguments and returns nothing.
 */
using UnityEngine;

namespace WvWMenu
{
    public interface ISimpleCommandManager
    {
        int command_index { set; }

        int chat_type { set; }

        void Remark();
    }
}
