/*
 * Helpers of the auto guide: the nav mesh obstacle a character puts in the way of the guided
 * player, sized to the character's model.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Avabel.AutoGuide
{
    public static class AutoGuideUtils
    {
        /// <summary>Adds (or resizes) a cylinder obstacle around the character's model.</summary>
        public static NavMeshObstacle SetPlayerObstacle(FieldPlayerController player)
        {
            NavMeshObstacle obstacle = player.GetComponent<NavMeshObstacle>();
            if (obstacle == null)
            {
                obstacle = player.gameObject.AddComponent<NavMeshObstacle>();
            }
            Renderer model = player.GetComponentInChildren<Renderer>();
            Bounds bounds = model != null ? model.bounds : new Bounds(player.transform.position, Vector3.one);
            obstacle.shape = NavMeshObstacleShape.Capsule;
            obstacle.center = player.transform.InverseTransformPoint(bounds.center);
            obstacle.radius = Mathf.Max(bounds.extents.x, bounds.extents.z);
            obstacle.height = bounds.size.y;
            obstacle.carving = false;
            return obstacle;
        }
    }
}
