using System;
using System.Collections.Generic;
using System.Linq;

public class ClientRecipesData : DatTable<ClientRecipesElement>
{
    public ClientRecipesElement[] FindAll(object a0) { return FindRows(a0).ToArray(); }
    public ClientRecipesElement find(int a0) { return FindRow(a0); }
    public string npc_category_name_list;
    public string skill_category_name_list;
}
