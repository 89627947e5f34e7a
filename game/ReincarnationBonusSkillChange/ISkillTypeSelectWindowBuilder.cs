/*
 * Build steps for a SkillTypeSelectWindow: the change manager, skills, a back command, the
 * use-item name, SetSkillTypeChangeFinished, and GetWindow.
 */
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public interface ISkillTypeSelectWindowBuilder
    {
        void CreateWindow();
        void SetSkillTypeChangeManager();
        void SetSkills();
        void SetBackButtonCommand();
        void SetUseItemName();
        void SetSkillTypeChangeFinished();
        SkillTypeSelectWindow GetWindow();
    }
}
