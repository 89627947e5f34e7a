/*
 * The window factory of the furniture edit panel's buttons: move, removal and accessory location.
 * The panel's ChangeWindowComponents carry the window numbers to it; it asks the room's editing
 * windows to move or remove the piece it edits, and then goes, with the holder it sits on.
 */
using UnityEngine;

namespace FurnitureControl
{
    public class FurnitureButtonWindowFactory : MonoBehaviour, IWindowFactory
    {
        public enum WindowType
        {
            MOVE,
            REMOVAL,
            LOCATION,
        }

        /// <summary>The room's editing windows, which change the layout.</summary>
        public GuildRoomEdit.WindowFactory room_window_factory;
        /// <summary>The piece being edited.</summary>
        public GuildRoomEdit.FurnitureObject furniture_object;

        public void CreateWindow(int window_type)
        {
            switch (window_type)
            {
                case (int)WindowType.MOVE:
                    room_window_factory.MoveFurniture(furniture_object);
                    break;
                case (int)WindowType.REMOVAL:
                    room_window_factory.ConfirmRemoval(furniture_object);
                    break;
            }
            Destroy(gameObject);
        }
    }
}
