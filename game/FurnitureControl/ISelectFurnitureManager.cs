/*
 * Holds a single GuildRoom.Furniture value that can be read and written.
 */
using GuildRoom;
using UnityEngine;

namespace FurnitureControl {

	public interface ISelectFurnitureManager {
		GuildRoom.Furniture furniture { get; set; }
	}
}
