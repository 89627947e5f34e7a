using UnityEngine;

/// <summary>
/// Start-up step that gets the device permissions the game needs; InitGameSystem goes on once
/// this component is gone. Only Android asks the player at run time; elsewhere (this build
/// included) there is nothing to ask, so the step ends at once.
/// </summary>
public class PermissionControl : MonoBehaviour
{
    void Start()
    {
        Destroy(this);
    }
}
