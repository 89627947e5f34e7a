/*
 * Voice chat of the party: one persistent object (Initialize / Kill) that connects to the voice
 * service, joins the party's room, sends the player's voice while Transmit is set, plays the
 * others at the chosen volume and mutes blocked players, all through the voice service
 * (PhotonVoiceNetwork).
 */
using ExitGames.Client.Photon.Voice;
using UnityEngine;

public class VoiceChatManager : MonoBehaviour
{
    public enum RoomType
    {
        Party,
        Guild,
    }

    public static VoiceChatManager Instance { get; private set; }

    public bool IsConnecting
    {
        get { return PhotonVoiceNetwork.IsConnecting; }
    }

    public bool IsConnected
    {
        get { return PhotonVoiceNetwork.IsConnected; }
    }

    public bool InRoom
    {
        get { return PhotonVoiceNetwork.InRoom; }
    }

    public RoomType CurrentRoomType { get; private set; }

    public bool Transmit
    {
        get { return PhotonVoiceNetwork.Transmit; }
        set { PhotonVoiceNetwork.Transmit = value; }
    }

    public float Volume
    {
        get { return PhotonVoiceNetwork.Volume; }
    }

    public static void Initialize()
    {
        if (Instance != null)
        {
            return;
        }
        GameObject managerObject = new GameObject("VoiceChatManager");
        DontDestroyOnLoad(managerObject);
        Instance = managerObject.AddComponent<VoiceChatManager>();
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
        PhotonVoiceNetwork.Connect();
    }

    public void DisconnectServer()
    {
        PhotonVoiceNetwork.Disconnect();
    }

    /// <summary>Joins the voice room of the party or guild called name (connecting first when needed).</summary>
    public void JoinRoom(RoomType type, string name)
    {
        if (!PhotonVoiceNetwork.IsConnected)
        {
            PhotonVoiceNetwork.Connect();
        }
        if (PhotonVoiceNetwork.JoinRoom(type + ":" + name))
        {
            CurrentRoomType = type;
        }
    }

    public void LeaveCurrentRoom()
    {
        PhotonVoiceNetwork.LeaveRoom();
    }

    public void SetVolume(float volume)
    {
        PhotonVoiceNetwork.Volume = Mathf.Clamp01(volume);
    }

    public void AddBlockUser(int userNo)
    {
        PhotonVoiceNetwork.Block(userNo);
    }

    public void RemoveBlockUser(int userNo)
    {
        PhotonVoiceNetwork.Unblock(userNo);
    }

    public bool IsBlocked(int userNo)
    {
        return PhotonVoiceNetwork.IsBlocked(userNo);
    }
}
