/*
 * Receives one text reply from native platform code: the plugin sends it to this object's
 * OnRecieve by the object's name; recieved tells when it has come, message holds it. Create makes
 * one with a name of its own.
 */
using UnityEngine;

public class NativeStringMessageReciever : MonoBehaviour
{
    public bool recieved { get; private set; }
    public string message { get; private set; }

    public static NativeStringMessageReciever Create()
    {
        return new GameObject("NativeStringMessageReciever_" + Random.Range(0, int.MaxValue)).AddComponent<NativeStringMessageReciever>();
    }

    void OnRecieve(string text)
    {
        message = text;
        recieved = true;
    }
}
