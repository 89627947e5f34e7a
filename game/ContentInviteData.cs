/*
 * Finds the row keyed by a window name and, only when it exists and is enabled, looks up its help
 * book.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ContentInviteData : DatTable<ContentInviteElement>
{
    /// <summary>
    /// A negative row index means no row, so the struct comes back as null.
    /// </summary>
    public ContentInviteElement? Find(object a0) { int i = FindRowIndex(a0); return i < 0 ? (ContentInviteElement?)null : elements[i]; }

    /// <summary>name の窓の有効な項目が指すヘルプブック（無い・無効の時は null）</summary>
    public HelpBookElement FindHelpBook(UiWindowNameEnum name)
    {
        ContentInviteElement? element = Find(name);
        return element != null && element.Value.isEnable ? GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id) : null;
    }
}
