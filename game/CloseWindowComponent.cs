/*
 * Button command that closes a window: it destroys destroy_object.
 */
using UnityEngine;

public class CloseWindowComponent : ButtonCommandComponent
{
    public GameObject destroy_object;

    public override void Execute()
    {
        if (destroy_object != null)
        {
            Destroy(destroy_object);
        }
    }
}
