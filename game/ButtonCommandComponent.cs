/*
 * A command on a button: the window that receives the button's click runs Execute of the
 * ButtonCommandComponent on the clicked object. Subclasses say what the command does.
 */
using UnityEngine;

public class ButtonCommandComponent : MonoBehaviour
{
    public virtual void Execute()
    {
    }
}
