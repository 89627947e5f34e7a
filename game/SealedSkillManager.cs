/*
 * Tracks which skill item numbers are sealed. SetSealedSkill adds a number only when it is absent,
 * so the list holds no duplicates, and removes every match when unsealing. ResetSealedSkill
 * empties the list, and IsSealdSkill does a linear search over it.
 */
using System.Collections.Generic;

public class SealedSkillManager
{
    List<int>                   m_sealed_skill_items = new List<int>();

    public  void  SetSealedSkill(bool is_sealed, int skill_item_no)
    {
        if (is_sealed)
        {
            int     inout_list_idex = this.m_sealed_skill_items.FindIndex((int sealed_skill) => {
                return (sealed_skill == skill_item_no);
            });

            // FindIndex returns -1 when the number is absent, so sealing an already sealed number
            // changes nothing.
            if (inout_list_idex < 0)
            {
                this.m_sealed_skill_items.Add(skill_item_no);
            }
        }
        else
        {
            this.m_sealed_skill_items.RemoveAll((int sealed_skill) => {
                return (sealed_skill == skill_item_no);
            });
        }
    }

    public  void  ResetSealedSkill()
    {
        this.m_sealed_skill_items.Clear();
    }

    public  bool  IsSealdSkill(int skill_item_no)
    {
        return this.m_sealed_skill_items.Exists((int sealed_skill) => {
            return (sealed_skill == skill_item_no);
        });
    }
}
