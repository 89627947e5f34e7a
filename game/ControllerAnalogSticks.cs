/*
 * Directions of the analogue sticks of a game pad that screens ask for (PadController.isDown):
 * the left stick tilted left or right, the right stick tilted left or right, either stick tilted
 * left or right, and a flick of the right stick from one side to the other.
 */
public enum ControllerAnalogSticks
{
    LEFT_STICK_LEFT,
    LEFT_STICK_RIGHT,
    LEFT,
    RIGHT,
    STICK_LEFT,
    STICK_RIGHT,
    LEFT_TO_RIGHT,
    RIGHT_TO_LEFT,
}
