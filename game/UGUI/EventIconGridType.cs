/*
 * Grid kind passed to IMainUI.RegistEventIcon together with the icon GameObject.
 */
namespace UGUI
{
    public enum EventIconGridType
    {
        Sale = 0,
        Room = 1,
    }
}
