using System;
using System.Collections.Generic;
using System.Linq;

public class FieldElement
{
    public string bgm_name;
    public int capacity;
    public string field_jname;
    public int field_no;
    public FieldVsRule field_rule;
    public FieldType field_type;
    public int fixedShortcutNo;
    public bool heal_item_use;
    public bool is_boss_stage;
    public bool is_death_Penalty;
    public bool is_dual_floor;
    public bool is_non_rule_map;
    public bool is_random_dungeon;
    public bool is_revive;
    /// <summary>Bundle path of the field's map (a prefab, or a content map scene), loaded by CommonApi.LoadMapScene.</summary>
    public string map_path;
    /// <summary>The field is shared by all servers.</summary>
    public bool isInternationalSpecialMap;
}
