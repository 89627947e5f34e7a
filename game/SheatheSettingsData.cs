using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Where the weapons are stowed when sheathed (file SheatheSettingsData: right weapon, left weapon and dual
/// types, then for each bone of GameConstants.ST_BONE_TYPE in order its storage bone name, the delay before
/// the weapon moves there, and its position and rotation on that bone).
/// </summary>
public class SheatheSettingsData : DatTable<SheatheSettingsElement>
{
    public SheatheSettingsElement Find(byte a0, byte a1, byte a2) { return FindRow(a0, a1, a2); }

    protected override void OnLoaded()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            var datas = new SheatheSettingsElement.SheatheData[Enum.GetValues(typeof(GameConstants.ST_BONE_TYPE)).Length];
            for (int b = 0; b < datas.Length; b++)
            {
                int c = 3 + b * 4;
                datas[b] = new SheatheSettingsElement.SheatheData
                {
                    storage_name = Cell(i, c),
                    set_start_time = (float)ParseValue(Cell(i, c + 1), typeof(float)),
                    set_position = (Vector3)ParseValue(Cell(i, c + 2), typeof(Vector3)),
                    set_rotation = (Vector3)ParseValue(Cell(i, c + 3), typeof(Vector3)),
                };
            }
            elements[i].sheath_datas = datas;
        }
    }

    string Cell(int row, int column)
    {
        return column < rows[row].Length ? rows[row][column].Trim() : string.Empty;
    }
}
