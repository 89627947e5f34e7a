/*
 * Item bar that also stores the market serial code of the entry it shows, so a clicked bar can
 * name that entry.
 */
using UnityEngine;

/// <summary>
/// カバンのひとつ
/// </summary>
public class SyvoDexInfoBar : ItemInfoBar
{
    /// <summary>シリアルコード</summary>
    string serialCode;

    public SyvoDexInfoBar()
    {
    }

    public string SerialCode
    {
        get { return serialCode; }
        set { serialCode = value; }
    }
}
