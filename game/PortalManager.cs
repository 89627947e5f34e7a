/*
 * The portals of the current field: those placed by the field register themselves, and the game
 * adds the exits of dungeons, quest maps, PvP rooms and the own tower when they open. The player's
 * position is checked against them (GetCollidedPortal); PortalUnlockCheck opens portals whose
 * quest has been cleared; Reset removes the added portals when the field is left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PortalManager : MonoBehaviour
{
    readonly List<PortalController> m_Portals = new List<PortalController>();
    readonly List<PortalController> m_Added = new List<PortalController>();

    public IList<PortalController> portals
    {
        get { return m_Portals; }
    }

    public void Register(PortalController portal)
    {
        if (!m_Portals.Contains(portal))
        {
            m_Portals.Add(portal);
        }
    }

    public void Unregister(PortalController portal)
    {
        m_Portals.Remove(portal);
    }

    /// <summary>The open portal that position stands in, or null.</summary>
    public PortalController GetCollidedPortal(Vector3 position)
    {
        for (int i = 0; i < m_Portals.Count; i++)
        {
            PortalController portal = m_Portals[i];
            if (portal != null && portal.isActiveAndEnabled && portal.IsCollided(position))
            {
                return portal;
            }
        }
        return null;
    }

    PortalController AddPortal(PortalController.PortalType type, Vector3 position, int toFieldNo, int toEntranceNo)
    {
        GameObject obj = new GameObject("Portal" + type);
        obj.transform.position = position;
        PortalController portal = obj.AddComponent<PortalController>();
        portal.portalType = type;
        portal.toFieldNo = toFieldNo;
        portal.toEntransNo = toEntranceNo;
        Register(portal);
        m_Added.Add(portal);
        return portal;
    }

    /// <summary>Position of a pop point of the current field (pop points are numbered along the x axis here).</summary>
    static Vector3 PopPosition(int popPos)
    {
        return new Vector3(popPos, 0f, 0f);
    }

    public void AddNewEtcPortal(int popPos, int toFieldNo)
    {
        AddPortal(PortalController.PortalType.ETC, PopPosition(popPos), toFieldNo, 0);
    }

    public void AddNewEvolutionPortal(int popPos, int toFieldNo, byte toEntranceNo)
    {
        AddPortal(PortalController.PortalType.EVOLUTION, PopPosition(popPos), toFieldNo, toEntranceNo);
    }

    public void AddNewMapQuestPortal(int popPos, int toFieldNo, byte toEntranceNo)
    {
        AddPortal(PortalController.PortalType.QUEST_MAP, PopPosition(popPos), toFieldNo, toEntranceNo);
    }

    /// <summary>The portal the server spawned for the own tower; touching it is reported to the server.</summary>
    public void AddNewMyTowerPortal(Vector3 position)
    {
        AddPortal(PortalController.PortalType.NORMAL, position, 0, 0);
    }

    /// <summary>Opens the portals whose unlock quest is cleared.</summary>
    public IEnumerator PortalUnlockCheck()
    {
        if (GameSystem.inst != null && !GameSystem.inst.questManager.isLoaded)
        {
            yield return GameSystem.inst.questManager.LoadTask();
        }
        foreach (PortalController portal in m_Portals)
        {
            if (portal != null && portal.unlockQuestNo != 0 && GameSystem.inst != null)
            {
                portal.UnlockPortal = GameSystem.inst.questManager.ContainsClearedQuest(portal.unlockQuestNo);
            }
        }
    }

    /// <summary>Removes the portals added for the field that is left.</summary>
    public void Reset()
    {
        foreach (PortalController portal in m_Added)
        {
            if (portal != null)
            {
                m_Portals.Remove(portal);
                Destroy(portal.gameObject);
            }
        }
        m_Added.Clear();
        m_Portals.RemoveAll(p => p == null);
    }
}
