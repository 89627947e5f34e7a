namespace Designer
{
    /// <summary>One row of a PvP stage timetable: the remaining match time (seconds) at which it starts.</summary>
    public interface IPvpTimetableEntry
    {
        int StartTimeSeconds { get; }
    }
}
