/*
 * The guild farm field: instance is set while the player is on it.
 */
using UnityEngine;

public class GuildRoomFarmController : MonoBehaviour
{
    public static GuildRoomFarmController instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
