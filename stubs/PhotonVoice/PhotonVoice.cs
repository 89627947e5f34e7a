// Stand-in for Photon Voice (ExitGames.Client.Photon.Voice): the types that the game's own copy of
// the Voice API file names, and a local voice room (PhotonVoiceNetwork) that keeps whether it is
// connected and joined, which room, whether it transmits, its volume and the blocked users. No
// sound is captured, sent or played.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Voice
{
    public interface IEncoder : IDisposable { }

    public interface IEncoderDataFlow<T> : IEncoder { }

    public enum Flip { None, Vertical, Horizontal }

    public static class AudioUtil
    {
        public interface IVoiceDetector { }
        public interface ILevelMeter { }
    }

    /// <summary>Describes a voice stream.</summary>
    public class VoiceInfo { }

    /// <summary>A voice sent by this client; it only sends while TransmitEnabled.</summary>
    public class LocalVoice
    {
        public bool TransmitEnabled { get; set; }
    }

    /// <summary>The client's link to the voice service: here one local room.</summary>
    public static class PhotonVoiceNetwork
    {
        static readonly HashSet<int> blocked = new HashSet<int>();

        public static bool IsConnected { get; private set; }
        /// <summary>Connecting finishes at once locally, so this is never true after Connect returns.</summary>
        public static bool IsConnecting { get { return false; } }
        public static bool InRoom { get { return CurrentRoomName != null; } }
        public static string CurrentRoomName { get; private set; }
        static readonly LocalVoice voice = new LocalVoice();
        /// <summary>Whether this client's voice is sent while in the room.</summary>
        public static bool Transmit { get { return voice.TransmitEnabled; } set { voice.TransmitEnabled = value; } }
        public static float Volume { get; set; } = 1f;

        public static void Connect() { IsConnected = true; }

        public static void Disconnect()
        {
            LeaveRoom();
            IsConnected = false;
        }

        /// <summary>Joins the named room; false when not connected.</summary>
        public static bool JoinRoom(string roomName)
        {
            if (!IsConnected) return false;
            CurrentRoomName = roomName;
            return true;
        }

        public static void LeaveRoom() { CurrentRoomName = null; }

        public static void Block(int userNo) { blocked.Add(userNo); }
        public static void Unblock(int userNo) { blocked.Remove(userNo); }
        public static bool IsBlocked(int userNo) { return blocked.Contains(userNo); }
    }
}
