/// <summary>Constants of missions (PvP rooms).</summary>
public static class MissionConstants
{
	/// <summary>Team types of a PvP room's teams; a team not yet formed is Waiting.</summary>
	public static class MissionPvpTeamType
	{
		public const GameConstants.TeamType Waiting = GameConstants.TeamType.NONE;
	}
}
