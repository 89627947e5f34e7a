/*
 * One pet's row of the pet table: number, rank, rarity, names, model and icon paths, level cap,
 * experience data and what evolving it costs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PetsElement
{
    public string FullLowModelPath;
    public string FullModelPath;
    public string evo_cost;
    public List<PetsElement.PetEvoItemInfo> evo_items;
    public int exp_table_no;
    public string icon_path;
    public int material_exp;
    public int max_lv;
    public string model_path;
    public string pet_desc;
    public string pet_name;
    public int pet_no;
    /// <summary>
    /// Row of the preview setting table that gives PetViewer's camera position and view size.
    /// </summary>
    public int preview_setting;
    public int rank;
    public int rare;
    public string script;
    public class PetEvoItemInfo
    {
        public int evo_item_no;
        public int need_cnt;
    }
}
