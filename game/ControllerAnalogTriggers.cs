/*
 * The two analogue triggers of a game pad.
 */
public enum ControllerAnalogTriggers
{
    LT = 0,
    RT = 1,
}
