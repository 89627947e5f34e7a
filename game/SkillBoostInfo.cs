/// <summary>A skill boost as the server lists it: the boosted skill item, whether it is cooling down, and its time.</summary>
public class SkillBoostInfo
{
    public int skill_item_no;
    public bool is_cooldown;
    public int time;
}
