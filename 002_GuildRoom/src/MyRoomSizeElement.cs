using System;
using System.Collections.Generic;
using System.Linq;

public class MyRoomSizeElement
{
    public PreviewSettingElement GetPreviewSetting(FurnitureElement a0) {  return default; }
    public string GetResourcePath(FurnitureElement a0) {  return default; }
}
