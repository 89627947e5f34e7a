/*
 * Only src_skill_item_id can be both read and set; the other two inputs are write-only, and the
 * callback receives a ServerApiResult and a string.
 */
using System;
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public interface ISkillTypeChangeManager
    {
        int src_skill_item_id { get; set; }
        int change_bonus_skill_item_id { set; }
        long use_item_uid { set; }

        Coroutine ChangeSkillTypeStart(Action<ServerApiResult, string> dst);
    }
}
