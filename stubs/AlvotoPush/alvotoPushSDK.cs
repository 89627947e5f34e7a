// Stand-in for the push notification SDK (alvotoPushSDK, on top of Firebase messaging): no push
// service is reached. initialize keeps what it is given and finishes at once, as on a device
// without a push token; Login, FirstLaunch, Purchase and CustomEvent are kept in order.
using System.Collections.Generic;
using UnityEngine;

public class alvotoPushSDK : MonoBehaviour
{
    protected bool m_Init;
    /// <summary>The device's push token: none without a push service.</summary>
    protected string m_Token;

    readonly List<string> sent = new List<string>();

    public int ServerID { get; private set; }
    public string UserID { get; private set; }
    public int LanguageID { get; private set; }
    public int PlatformID { get; private set; }
    public bool LoggedIn { get; private set; }
    /// <summary>What was reported so far: "FirstLaunch", "Purchase", "CustomEvent:N".</summary>
    public IReadOnlyList<string> Sent { get { return sent; } }

    public void initialize(int serverID, string userID, int languageID, int platformID, bool isDebug, bool isDebugLog)
    {
        ServerID = serverID;
        UserID = userID;
        LanguageID = languageID;
        PlatformID = platformID;
        m_Init = true;
    }

    public void Login() { LoggedIn = m_Init; }

    public void FirstLaunch() { sent.Add("FirstLaunch"); }

    public void Purchase() { sent.Add("Purchase"); }

    public void CustomEvent(int eventID) { sent.Add("CustomEvent:" + eventID); }
}
