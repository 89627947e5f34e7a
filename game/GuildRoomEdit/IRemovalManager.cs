/*
 * Holds a Furniture, and Removal takes a callback and returns void.
 */
using System;
using UnityEngine;
using GuildRoom;
namespace GuildRoomEdit {
    public interface IRemovalManager {
        Furniture furniture { get; set; }
        void Removal(Action dst);
    }
}
