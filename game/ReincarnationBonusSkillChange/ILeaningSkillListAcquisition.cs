/*
 * Exposes skill_items as SkillBar.BarMetaData and an UpdateStart coroutine taking a callback.
 */
using System;
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public interface ILeaningSkillListAcquisition
    {
        SkillBar.BarMetaData[] skill_items { get; }

        Coroutine UpdateStart(Action dst);
    }
}
