/*
 * Exposes login_field_no, a FieldInfo lookup by field number, and an UpdateStart coroutine.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
    public interface IFieldInfoAcquisition
    {
        int login_field_no { get; }
        FieldInfo GetFieldInfo(int field_no);
        Coroutine UpdateStart(Action dst);
    }
}
