/*
 * Opens the room entry screens for the my room keeper (an NPC): makes the UIFactory with the entry
 * operations and starts it, then waits until the screens are closed or the player goes into a room
 * (the map change that entering sends).
 */
using System.Collections;
using UnityEngine;

namespace MyRoomEnter
{
    public static class UIClient
    {
        public static IEnumerator Run()
        {
            bool finished = false;
            yield return new UIFactory(new OperationFactory(), () => finished = true).Start();
            yield return new WaitUntil(() => finished || NetManager.inst.duringFieldChange);
        }
    }
}
