/*
 * The window numbers of the furniture edit panel's buttons: move, removal and accessory location.
 * The panel's ChangeWindowComponents carry them to the window factory that it is given.
 */
namespace FurnitureControl
{
    public class FurnitureButtonWindowFactory
    {
        public enum WindowType
        {
            MOVE,
            REMOVAL,
            LOCATION,
        }
    }
}
