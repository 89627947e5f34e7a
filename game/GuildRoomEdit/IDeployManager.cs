/*
 * Holds a place index and a Furniture, and Deploy takes a callback and returns void.
 */
using GuildRoom;
using UnityEngine;
namespace GuildRoomEdit {
    public interface IDeployManager {
        int place_index { get; set; }
        Furniture furniture { get; set; }
        void Deploy(System.Action dst);
    }
}
