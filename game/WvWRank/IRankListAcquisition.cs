/*
 * Exposes ranks as RankBar.BarMetaData entries and an UpdateStart coroutine taking a callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace WvWRank
{
    public interface IRankListAcquisition
    {
        RankBar.BarMetaData[] ranks
        {
            get;
        }

        Coroutine UpdateStart(Action dst);
    }
}
