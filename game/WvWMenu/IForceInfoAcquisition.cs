/*
 * Six read-only ints give the daily and total points for each of the red, blue and green forces,
 * plus an UpdateStart coroutine taking a callback.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
    public interface IForceInfoAcquisition
    {
        int daily_red_point
        {
            get;
        }

        int daily_blue_point
        {
            get;
        }

        int daily_green_point
        {
            get;
        }

        int total_red_point
        {
            get;
        }

        int total_blue_point
        {
            get;
        }

        int total_green_point
        {
            get;
        }

        Coroutine UpdateStart(Action dst);
    }
}
