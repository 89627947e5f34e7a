/*
 * Put on an effect's trail renderer: the trail is cleared whenever the effect is shown again, so
 * it does not draw a streak from where the pooled effect was last.
 */
using UnityEngine;

public class FixedTrailIssue : MonoBehaviour
{
    public TrailRenderer targetTrailRenderer;

    void OnEnable()
    {
        if (targetTrailRenderer != null)
        {
            targetTrailRenderer.Clear();
        }
    }
}
