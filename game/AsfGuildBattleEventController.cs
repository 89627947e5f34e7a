/*
 * A field event whose start and end are announced with an effect over the screen (prefabs
 * "effect/AsfGuildBattleEventControllerStart" / "effect/AsfGuildBattleEventControllerFinish").
 */
using UnityEngine;

public class AsfGuildBattleEventController : MonoBehaviour
{
    GameObject Create(string path)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        return prefab != null ? Instantiate(prefab) : null;
    }

    public void CreateStartEffect()
    {
        Create("effect/AsfGuildBattleEventControllerStart");
    }

    public void CreateFinishEffect()
    {
        Create("effect/AsfGuildBattleEventControllerFinish");
    }
}
