/*
 * The "touch to start" prompt of the first login: while it is shown (inst), other players'
 * names and the main UI stay hidden; a tap closes it.
 */
using UnityEngine;

public class FirstLoginPleaseTouch : MonoBehaviour
{
    public static FirstLoginPleaseTouch inst;

    void Awake()
    {
        inst = this;
    }

    void OnDestroy()
    {
        if (inst == this)
        {
            inst = null;
        }
    }

    void Update()
    {
        Vector2 pos;
        if (TouchManager.GetTouchBegan(out pos))
        {
            Destroy(gameObject);
        }
    }
}
