namespace PhotonEngine
{
    public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

    /// <summary>Options for optimized communication with PUN's ViewSynchronization (not used by the PhotonServer).</summary>
    public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }

    /// <summary>Options to define how Ownership Transfer is handled per PhotonView.</summary>
    public enum OwnershipOption { Fixed, Takeover, Request }

    [System.Flags]
    public enum PropertyTypeFlag : byte
    {
        None = 0x00,
        Game = 0x01,
        Actor = 0x02,
        GameAndActor = Game | Actor,
    }

    public enum EncryptionMode
    {
        /// <summary>
        /// This is the default encryption mode: Only messages get encrypted.
        /// </summary>
        PayloadEncryption,
        /// <summary>
        /// This mode also encrypts the messages and encrypts headers. Slower but increases security.
        /// </summary>
        DatagramEncryption = 10
    }

    public static class EncryptionDataParameters
    {
        /// <summary>
        /// Key for encryption mode. This key has to be provided in the "Custom Initialization Data" in the settings of the Dashboard.
        /// Possible values: see enum EncryptionMode
        /// </summary>
        public const byte Mode = 0;

        /// <summary>
        /// Key for the secret used for diffie-hellman key exchange. This key has to be provided in the "Custom Initialization Data" in the settings of the Dashboard.
        /// Possible values: uint64 (as defined by DiffieHellmannCryptoProvider, you may use other secrets with your custom implementation)
        /// </summary>
        public const byte Secret1 = 1;

        /// <summary>
        /// Key for additional secret used for diffie-hellman key exchange (max 512 bit).
        /// </summary>
        public const byte Secret2 = 2;
    }

    /// <summary>Options for authentication modes. Different types available for backwards compatibility.</summary>
    /// <remarks>Used to define the AuthModes when instantiating a client inside the Peer class.</remarks>
    public enum AuthModeOption
    {
        /// <summary>Authentication on Photon server level, and each time we connect to a new server (e.g. Game Server). This was the original version.</summary>
        Auth,
        /// <summary>Authentication on Photon server level only, once. Recommended for WebGL.</summary>
        AuthOnce,
        /// <summary>Authentication on Photon server. Same as AuthOnce but using secure connections via WSS protocol.</summary>
        AuthOnceWss
    }

    public enum ConnectionState
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
        InitializingApplication = 4,
    }

    public enum LobbyType : byte
    {
        /// <summary>This default lobby uses a list to keep rooms available for clients. Room names must be unique.</summary>
        Default = 0,

        /// <summary>This lobby type lists rooms like Default does but supports SQL-like filter queries for matchmaking.</summary>
        SqlLobby = 2,

        /// <summary>This lobby is used internally to support matchmaking with MatchMakingMode.RandomMatching. Do not use this LobbyType manually.</summary>
        AsyncRandomLobby = 3
    }


    public enum MatchmakingMode : byte
    {
        /// <summary>Fills up rooms (oldest first) to get players together as fast as possible. Default.</summary>
        /// <remarks>Makes most sense with MaxPlayers > 0 and games that can only start with more players.</remarks>
        FillRoom = 0,
        /// <summary>Distributes players across available rooms sequentially but takes filter into account. Without filter, rooms get players evenly distributed.</summary>
        SerialMatching = 1,
        /// <summary>Joins a (fully) random room. Expected MaxPlayers and filter-properties must match value of an available room.</summary>
        RandomMatching = 2
    }

    public enum JoinMode : byte
    {
        /// <summary>Regular join.</summary>
        Default = 0,
        /// <summary>Creates the room if it does not exist yet.</summary>
        CreateIfNotExists = 1,
        /// <summary>Joins or rejoins the room.</summary>
        JoinOrRejoin = 2,
        /// <summary>Only rejoins a room this client was in before.</summary>
        RejoinOnly = 3,
    }

    public enum ReceiverGroup : byte
    {
        Others = 0,
        All = 1,
        MasterClient = 2,
    }
}
