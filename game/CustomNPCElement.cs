/*
 * Row of the custom NPC table, holding the NPC's avatar display.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CustomNPCElement
{
    public List<SysmotionElement> GetAllMotionElementList(object a0, object a1) {  return default; }
    public AvatarDisplay avatar_display;
}
