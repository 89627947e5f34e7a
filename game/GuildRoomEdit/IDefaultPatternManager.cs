/*
 * Read-only int values for the ceiling, wall and floor patterns.
 */
using UnityEngine;

namespace GuildRoomEdit
{
    public interface IDefaultPatternManager
    {
		int ceiling { get; }
		int wall { get; }
		int floor { get; }
    }
}
