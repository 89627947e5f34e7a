/// <summary>
/// Who sees an NPC (table file NPCFilterData: npcNo, wvw_rank_id, reincarnation_count, level): an NPC with
/// no row is shown to everyone; one with rows only to a player who reaches every minimum of one of them.
/// </summary>
public class NPCFilterData : DatTable<NPCFilterData.Row>
{
	public class Row
	{
		public int npcNo;
		public int wvw_rank_id;
		public int reincarnation_count;
		public int level;
	}

	public bool IsDisplay(int npcNo, int wvwRankId, int reincarnationCount, int level)
	{
		var filters = FindRows(npcNo);
		if (filters.Count == 0) return true;
		return filters.Exists(f => wvwRankId >= f.wvw_rank_id && reincarnationCount >= f.reincarnation_count && level >= f.level);
	}
}
