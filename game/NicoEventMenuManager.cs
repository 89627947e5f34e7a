/*
 * The team event of the field: its start and finish effects, the score and rest times the server
 * sends, and each team's info (the icon shown over its players).
 */
using UnityEngine;

public class NicoEventMenuManager : MonoBehaviour
{
    public struct TeamInfo
    {
        public string PlayerIconPath;
    }

    public static NicoEventMenuManager m_instance;

    public int restTime { get; private set; }
    public int restStartTime { get; private set; }
    public object scoreInfo { get; private set; }

    void Awake()
    {
        m_instance = this;
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    void Create(string path)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab != null)
        {
            Instantiate(prefab);
        }
    }

    public void CreateStartEffect()
    {
        Create("effect/NicoEventStart");
    }

    public void CreateFinishEffect()
    {
        Create("effect/NicoEventFinish");
    }

    public void SetScoreInfo(int restTime, object scoreInfo, int restStartTime)
    {
        this.restTime = restTime;
        this.scoreInfo = scoreInfo;
        this.restStartTime = restStartTime;
    }

    /// <summary>The team's info (icon "nico_team_<team>"); null for players in no team.</summary>
    public TeamInfo? GetTeamInfo(GameConstants.TeamType team)
    {
        if (team == GameConstants.TeamType.NONE)
        {
            return null;
        }
        TeamInfo info = new TeamInfo();
        info.PlayerIconPath = "nico_team_" + (int)team;
        return info;
    }
}
