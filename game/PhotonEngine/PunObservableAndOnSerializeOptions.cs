/*
 * An observable contract with OnPhotonSerializeView, plus enums that pick which transform or
 * rigidbody parts are serialized.
 */
namespace PhotonEngine
{
    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    /// <summary>
    /// Combined choices are separate values, not flags: PositionAndRotation is 3 and All is 4.
    /// </summary>
    public enum OnSerializeTransform
    {
        OnlyPosition = 0,
        OnlyRotation = 1,
        OnlyScale = 2,
        PositionAndRotation = 3,
        All = 4,
    }

    public enum OnSerializeRigidBody
    {
        OnlyVelocity = 0,
        OnlyAngularVelocity = 1,
        All = 2,
    }
}
