/*
 * A field event whose start and end are announced with an effect over the screen (prefabs
 * "effect/BattleRoyaleEventControllerStart" / "effect/BattleRoyaleEventControllerFinish").
 */
using UnityEngine;

public class BattleRoyaleEventController : MonoBehaviour
{
    GameObject Create(string path)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        return prefab != null ? Instantiate(prefab) : null;
    }

    public void CreateStartEffect()
    {
        Create("effect/BattleRoyaleEventControllerStart");
    }

    public void CreateFinishEffect()
    {
        Create("effect/BattleRoyaleEventControllerFinish");
    }
}
