/// <summary>States of a team slot in a PvP room, as team types.</summary>
public static class TeamState
{
	public const GameConstants.TeamType NONE = GameConstants.TeamType.NONE;
}
