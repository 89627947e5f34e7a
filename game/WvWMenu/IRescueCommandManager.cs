/*
 * field_no is write-only, and Remark takes no arguments and returns nothing.
 */
using UnityEngine;

namespace WvWMenu
{
    public interface IRescueCommandManager
    {
        int field_no { set; }

        void Remark();
    }
}
