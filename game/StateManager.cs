/*
 * The windows of the guild room building flow, numbered for the window factory
 * (ChangeWindowComponent.Set(window, (int)StateName.X)).
 */
public static class StateManager
{
    public enum StateName
    {
        MAIN_MENU,
    }
}
