/// <summary>
/// Timetable states. As declared, Exiting is 0 and therefore the default, not None.
/// </summary>
public enum PvpTimetableId
{
    Exiting,
    None,
    Playing,
    Waiting
}
