using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A room size: the room models of a size are the furniture's models with the size's suffix on their path,
/// and a size may set its own preview camera (else the furniture's own is used).
/// </summary>
public class MyRoomSizeElement
{
    public int id;
    public string resource_suffix;
    public PreviewSettingElement preview_element;

    public PreviewSettingElement GetPreviewSetting(FurnitureElement furniture)
    {
        return preview_element ?? furniture.preview_element;
    }

    public string GetResourcePath(FurnitureElement furniture)
    {
        return string.IsNullOrEmpty(resource_suffix) ? furniture.resource_path : furniture.resource_path + resource_suffix;
    }
}
