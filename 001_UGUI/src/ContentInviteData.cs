using System;
using System.Collections.Generic;
using System.Linq;

public class ContentInviteData : DatTable<ContentInviteElement>
{
    public ContentInviteElement? Find(object a0) { int i = FindRowIndex(a0); return i < 0 ? (ContentInviteElement?)null : elements[i]; }
}
