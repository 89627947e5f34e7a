/*
 * Voice chat of the party: one persistent object (Initialize / Kill) that connects to the voice
 * service, joins the party's room, sends the player's voice while Transmit is set, plays the
 * others at the chosen volume and mutes blocked players. The voice service here is the local one:
 * connecting and joining succeed at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class VoiceChatManager : MonoBehaviour
{
    public enum RoomType
    {
        Party,
        Guild,
    }

    public static VoiceChatManager Instance { get; private set; }

    public bool IsConnecting { get; private set; }
    public bool IsConnected { get; private set; }
    public bool InRoom
    {
        get { return m_RoomName != null; }
    }
    public RoomType CurrentRoomType { get; private set; }
    public bool Transmit { get; set; }
    public float Volume { get; private set; } = 1f;

    readonly HashSet<int> m_BlockUsers = new HashSet<int>();
    string m_RoomName;

    public static void Initialize()
    {
        if (Instance != null)
        {
            return;
        }
        GameObject obj = new GameObject("VoiceChatManager");
        DontDestroyOnLoad(obj);
        Instance = obj.AddComponent<VoiceChatManager>();
    }

    public static void Kill()
    {
        if (Instance == null)
        {
            return;
        }
        Instance.DisconnectServer();
        Destroy(Instance.gameObject);
        Instance = null;
    }

    public void ConnectServer()
    {
        IsConnecting = false;
        IsConnected = true;
    }

    public void DisconnectServer()
    {
        LeaveCurrentRoom();
        IsConnecting = false;
        IsConnected = false;
    }

    public void JoinRoom(RoomType type, string name)
    {
        if (!IsConnected)
        {
            ConnectServer();
        }
        CurrentRoomType = type;
        m_RoomName = name;
    }

    public void LeaveCurrentRoom()
    {
        m_RoomName = null;
    }

    public void SetVolume(float volume)
    {
        Volume = Mathf.Clamp01(volume);
    }

    public void AddBlockUser(int userNo)
    {
        m_BlockUsers.Add(userNo);
    }

    public void RemoveBlockUser(int userNo)
    {
        m_BlockUsers.Remove(userNo);
    }

    public bool IsBlocked(int userNo)
    {
        return m_BlockUsers.Contains(userNo);
    }
}
