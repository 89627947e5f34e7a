/*
 * The skill type choice of the reincarnation bonus skill change; its builder
 * (ISkillTypeSelectWindowBuilder) hands it out. Nothing of it is called yet.
 */
namespace ReincarnationBonusSkillChange
{
    public class SkillTypeSelectWindow : UiPanelControl
    {
    }
}
