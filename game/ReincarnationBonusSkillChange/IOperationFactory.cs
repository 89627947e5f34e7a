/*
 * Creates the ILeaningSkillListAcquisition, the skill type list and the skill type change manager
 * for this namespace.
 */
namespace ReincarnationBonusSkillChange
{
    public interface IOperationFactory
    {
        ILeaningSkillListAcquisition CreateLeaningBonusSkillListAcquisition();
        ISkillTypeListAcquisition CreateSkillTypeListAcquisition();
        ISkillTypeChangeManager CreateSkillTypeChangeManager();
    }
}
