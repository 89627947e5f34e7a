using System;
using UnityEngine;

namespace MyRoomEnter
{
    /// <summary>
    /// The own character's level, read from the server's character status; a character that has
    /// been reborn (reincarnated at least once) meets the room's level condition whatever its level.
    /// </summary>
    public class LevelConditionAcquisition : ILevelConditionAcquisition
    {
        public int level { get; private set; }
        public bool is_rein_carnation_ok { get; private set; }

        public Coroutine UpdateStart(Action dst)
        {
            return CommonApi.GetCharaStatusStart(packet =>
            {
                if (packet != null)
                {
                    level = packet.inBaseLv;
                    is_rein_carnation_ok = packet.inReincarnationCount > 0;
                }
                dst();
            });
        }
    }
}
