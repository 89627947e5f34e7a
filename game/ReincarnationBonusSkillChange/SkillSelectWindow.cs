/*
 * The skill choice of the reincarnation bonus skill change; its builder (ISkillSelectWindowBuilder)
 * hands it out. Nothing of it is called yet.
 */
namespace ReincarnationBonusSkillChange
{
    public class SkillSelectWindow : UiPanelControl
    {
    }
}
