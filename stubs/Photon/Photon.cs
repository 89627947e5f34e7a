// Stand-in for Photon PUN (the Photon.MonoBehaviour base, the PunRPC attribute, PhotonStream and
// PhotonMessageInfo): the game only names these types; no network. The game's own copy of PUN's
// enums and IPunObservable sits in namespace PhotonEngine, so these types sit there too.
namespace PhotonEngine
{
    /// <summary>Marks a method that other clients in the room may call.</summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class PunRPC : System.Attribute { }

    /// <summary>The stream an observed view writes to and reads from.</summary>
    public class PhotonStream { }

    /// <summary>Who sent a message and when.</summary>
    public struct PhotonMessageInfo { }
}

namespace Photon
{
    /// <summary>Base of components that belong to a networked view.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}
