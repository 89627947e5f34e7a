/*
 * Button command that runs the action handed to it (nothing while none is set).
 */
using System;

public class ActionCommandComponent : ButtonCommandComponent
{
    public Action action;

    public override void Execute()
    {
        if (action != null)
        {
            action();
        }
    }
}
