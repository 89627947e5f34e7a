/*
 * Update is a plain void call rather than a coroutine, and skill_item_id is write-only.
 */
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public interface ISkillTypeListAcquisition
    {
        SkillBar.BarMetaData[] skill_items { get; }
        int skill_item_id
        {
            set;
        }

        void Update();
    }
}
