/*
 * Holds a field number, and GoModelRoom takes no arguments and returns void.
 */
using UnityEngine;
namespace MyRoom
{
    public interface IGoModelRoomManager
    {
        int field_no { get; set; }
        void GoModelRoom();
    }
}
