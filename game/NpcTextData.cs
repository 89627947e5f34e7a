/// <summary>What the NPCs say (table file NpcTextData: npcNo, textId, text).</summary>
public class NpcTextData : DatTable<NpcTextData.Row>
{
	public class Row
	{
		public int npcNo;
		public int textId;
		public string text;
	}

	/// <summary>A text of an NPC, empty when it has none.</summary>
	public string GetText(int npcNo, int textId)
	{
		var row = FindRow(npcNo, textId);
		return row != null ? row.text : string.Empty;
	}
}
