/*
 * One furniture row: shown name, description and icon, placement category, preview settings and
 * resource path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FurnitureElement
{
    public string description;
    public string icon_name;
    public string name;
    public int placement_category;
    public PreviewSettingElement preview_element;
    public string resource_path;
}
