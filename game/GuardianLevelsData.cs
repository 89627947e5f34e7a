/// <summary>The levels of the guild guardians (table file GuardianLevelsData: level, exp, point), exp being the total needed for the level.</summary>
public class GuardianLevelsData : DatTable<GuardianLevelsElement>
{
	/// <summary>The level reached with an amount of exp: the highest level whose exp is not above it.</summary>
	public GuardianLevelsElement find(int exp)
	{
		GuardianLevelsElement reached = null;
		foreach (var row in elements)
		{
			if (row.exp <= exp && (reached == null || row.level > reached.level)) reached = row;
		}
		return reached;
	}

	public GuardianLevelsElement findFromLevel(int level)
	{
		return System.Array.Find(elements, row => row.level == level);
	}

	/// <summary>The largest status point value of the table.</summary>
	public int getMaxStatusPoint()
	{
		int max = 0;
		foreach (var row in elements)
		{
			if (row.point > max) max = row.point;
		}
		return max;
	}
}
