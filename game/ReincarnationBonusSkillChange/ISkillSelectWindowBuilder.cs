/*
 * Build steps for a SkillSelectWindow: title text, skills, back and change commands, and
 * GetWindow.
 */
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public interface ISkillSelectWindowBuilder
    {
        void CreateWindow();
        void SetTitleText();
        void SetSkills();
        void SetBackButtonCommand();
        void SetChangeButtonCommand();
        SkillSelectWindow GetWindow();
    }
}
