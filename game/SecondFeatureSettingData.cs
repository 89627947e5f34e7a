using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// What unlocking a job takes (table SecondFeatureSettingData: jobId, unlockLevel, IsStoneUnlockOk, needMasterJobIDList,
/// unlockItems): the items of the column unlockItems are written "item:count" split at ','.
/// </summary>
public class SecondFeatureSettingData : DatTable<SecondFeatureSettingElement>
{
    public SecondFeatureSettingElement find(object a0) { return FindRow(a0); }

    protected override void OnLoaded()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            foreach (var part in Cell(i, "unlockItems").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = part.Split(':');
                elements[i].unlockItemDict[int.Parse(pair[0], CultureInfo.InvariantCulture)] = int.Parse(pair[1], CultureInfo.InvariantCulture);
            }
        }
    }

    string Cell(int row, string column)
    {
        int c = Array.IndexOf(header, column);
        return c >= 0 && c < rows[row].Length ? rows[row][c].Trim() : string.Empty;
    }

    string[] header = new string[0];

    public override void Load(string text)
    {
        header = text.Replace("\r", string.Empty).Split('\n')[0].Split('\t');
        base.Load(text);
    }
}
