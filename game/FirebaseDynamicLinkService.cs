/*
 * The invitation link the application was opened with: who invited the player (inviter_id) and
 * for which event (event_id). Initialize reads them from the link the application was started
 * with (Application.absoluteURL, query "inviter_id" and "event_id"); without a link both stay null.
 */
using System;
using System.Collections;
using UnityEngine;

public class FirebaseDynamicLinkService : MonoBehaviour
{
    public string inviter_id { get; private set; }
    public string event_id { get; private set; }

    public IEnumerator Initialize()
    {
        string url = Application.absoluteURL;
        int q = string.IsNullOrEmpty(url) ? -1 : url.IndexOf('?');
        if (q >= 0)
        {
            foreach (string pair in url.Substring(q + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }
                string key = pair.Substring(0, eq);
                string value = Uri.UnescapeDataString(pair.Substring(eq + 1));
                if (key == "inviter_id")
                {
                    inviter_id = value;
                }
                else if (key == "event_id")
                {
                    event_id = value;
                }
            }
        }
        yield break;
    }
}
