/*
 * Only id can be read back; frame_index, day and is_new_rental are write-only. Rental's callback
 * takes a ServerApiResult.
 */
using System;
using UnityEngine;
namespace GuildRoom
{
    public interface IRentalManager
    {
        int id { get; set; }
        int frame_index { set; }
        int day { set; }

        /// <summary>
        /// 新設レンタル？
        /// </summary>
        bool is_new_rental { set; }
        Coroutine Rental(Action<ServerApiResult> dst);
    }
}
