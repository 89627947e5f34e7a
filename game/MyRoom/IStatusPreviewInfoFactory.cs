/*
 * Turns a furniture id into the status preview that the room's furniture windows show.
 */
using UnityEngine;
using UGUI;

namespace MyRoom
{
    public interface IStatusPreviewInfoFactory
    {
        StatusPreviewInfo CreateStatusPreviewInfo(int furniture_id);
    }
}
