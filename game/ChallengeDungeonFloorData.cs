/// <summary>The floors of the challenge dungeons (table file ChallengeDungeonFloorData: dungeon_no, floor_id, field_no, ...).</summary>
public class ChallengeDungeonFloorData : DatTable<ChallengeDungeonFloorElement>
{
	/// <summary>All floors of a dungeon.</summary>
	public ChallengeDungeonFloorElement[] Find(int dungeonNo)
	{
		return FindRows(dungeonNo).ToArray();
	}

	/// <summary>One floor of a dungeon, or null.</summary>
	public ChallengeDungeonFloorElement Find(int dungeonNo, int floorId)
	{
		return FindRow(dungeonNo, floorId);
	}
}
