/*
 * Result code of a map (room) request; 0 is success.
 */
public enum MapApiResult
{
    Failed = 1,
    UNKNOWN_ERROR = 2,
}
