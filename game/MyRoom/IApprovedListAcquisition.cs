/*
 * Exposes candidate and approved permission bar lists, with an UpdateStart coroutine that takes a
 * callback.
 */
using System;
using UnityEngine;

namespace MyRoom
{
    public interface IApprovedListAcquisition
    {
        PermissionBar.BarMetaData[] candidates { get; }
        PermissionBar.BarMetaData[] approved_characters { get; }
        Coroutine UpdateStart(Action dst);
    }
}
