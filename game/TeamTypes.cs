/// <summary>Team types under the names the PvP result screens use.</summary>
public static class TeamTypes
{
	public static class TeamType
	{
		/// <summary>A player who watches the match.</summary>
		public const GameConstants.TeamType Observer = GameConstants.TeamType.Watching;
	}
}
