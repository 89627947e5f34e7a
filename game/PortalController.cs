/*
 * A portal on the field: where touching it leads (field, entrance, or a fixed position), what kind
 * it is (a normal door, a dungeon's exit, the next step of a guild quest, a user raid, ...) and
 * whether it is unlocked and shown on the mini map. It registers with the field's PortalManager
 * while it exists; the player walks into it (PortalManager.GetCollidedPortal).
 */
using UnityEngine;

public class PortalController : MonoBehaviour
{
    public enum PortalType
    {
        NORMAL,
        CHALLENGE,
        EVOLUTION,
        QUEST_MAP,
        GRAID_QUEST_NEXT,
        USER_RAID,
        MY_TOWER,
        ETC,
    }

    public int portal_id;
    public PortalType portalType;
    public int toFieldNo;
    public int toEntransNo;
    /// <summary>Fixed arrival point in the next field; null to use the entrance.</summary>
    public Vector3? sendPosition;
    public int NextQuestID;
    public int UserRaidUID;
    /// <summary>Quest that must be cleared before the portal opens (0: always open).</summary>
    public int unlockQuestNo;
    public bool UnlockPortal = true;
    public bool IsMinimapEnable = true;
    /// <summary>Horizontal reach of the portal.</summary>
    public float radius = 1.5f;
    /// <summary>Vertical reach of the portal above and below its position.</summary>
    public float height = 3f;

    void OnEnable()
    {
        if (SceneManager.portalManager != null)
        {
            SceneManager.portalManager.Register(this);
        }
    }

    void OnDisable()
    {
        if (SceneManager.portalManager != null)
        {
            SceneManager.portalManager.Unregister(this);
        }
    }

    /// <summary>True when position lies within the portal's reach and the portal is open.</summary>
    public bool IsCollided(Vector3 position)
    {
        if (!UnlockPortal)
        {
            return false;
        }
        Vector3 diff = position - transform.position;
        if (Mathf.Abs(diff.y) > height)
        {
            return false;
        }
        diff.y = 0f;
        return diff.sqrMagnitude <= radius * radius;
    }
}
