/*
 * Reads the own character's money from the character status request into possession_money, then
 * signals completion through dst.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
    /// <summary>The own character's money, read from the server's character status.</summary>
    public class PossessionMoneyAcquisition : MyRoom.IPossessionMoneyAcquisition
    {
        public int possession_money { get; set; }

        public Coroutine UpdateStart(Action dst)
        {
            return CommonApi.GetCharaStatusStart(packet =>
            {
                // A null packet leaves the previous amount in place, and dst still runs so waiting
                // callers continue.
                if (packet != null)
                {
                    possession_money = packet.inHaveMoney;
                }
                dst();
            });
        }
    }
}
