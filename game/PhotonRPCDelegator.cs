/*
 * Photon RPC targets that forward block and unblock requests for a user number to
 * VoiceChatManager.Instance.
 */
using UnityEngine;
using PhotonEngine;

public class PhotonRPCDelegator : Photon.MonoBehaviour
{
    [PunRPC]
    public void AddBlockUser(int userNo)
    {
        VoiceChatManager.Instance.AddBlockUser(userNo);
    }


    [PunRPC]
    public void RemoveBlockUser(int userNo)
    {
        VoiceChatManager.Instance.RemoveBlockUser(userNo);
    }
}
