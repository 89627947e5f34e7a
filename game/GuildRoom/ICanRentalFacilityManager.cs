/*
 * A single coroutine whose callback receives an array of Facility values.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface ICanRentalFacilityManager
    {
        Coroutine GetCanRentalFacility(Action<Facility[]> dst);
    }
}
