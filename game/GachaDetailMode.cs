/*
 * Holds inspector-assigned references to an item bar and an item description panel and exposes
 * both through read-write properties, so other code can read or replace them.
 */
using UnityEngine;
using UGUI;

public class GachaDetailMode : MonoBehaviour
{
    // -- データ登録箇所 -- //
    /// <summary>
    /// 魔法石アイテム表示
    /// </summary>
    [SerializeField] DispItemBarBase dispItemBarBase = null;
    /// <summary>
    /// アイテム詳細表示
    /// </summary>
    [SerializeField] ItemDescPanel itemDescPanel = null;

    public DispItemBarBase DispItemBarBase
    {
        get
        {
            return dispItemBarBase;
        }

        set
        {
            dispItemBarBase = value;
        }
    }

    public ItemDescPanel ItemDescPanel
    {
        get
        {
            return itemDescPanel;
        }

        set
        {
            itemDescPanel = value;
        }
    }
}
