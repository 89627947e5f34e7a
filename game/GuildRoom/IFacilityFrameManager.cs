/*
 * A single coroutine whose callback receives an array of FacilityRentalInfo values.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IFacilityFrameManager
    {
        Coroutine GetFacilityFrameInfo(Action<FacilityRentalInfo[]> dst);
    }
}
