using UnityEngine;
using GuildRoom;

namespace GuildRoomEdit
{
    /// <summary>
    /// A piece of furniture placed in the room: the furniture it shows, whether it stands on
    /// another piece (a pedestal), and the places on it where accessories go.
    /// </summary>
    public class FurnitureObject : MonoBehaviour
    {
        public Furniture furniture { get; set; }

        /// <summary>The editing windows, which a tap on the piece asks for its edit panel.</summary>
        public WindowFactory window_factory { get; set; }

        public bool on_pedestal { get; set; }

        /// <summary>The accessory locations on this piece.</summary>
        public Transform[] locations = new Transform[0];

        public int location_count
        {
            get { return locations.Length; }
        }

        /// <summary>Where the selection marker goes: the top centre of the piece's renderers.</summary>
        public Vector3 target_effect_position
        {
            get
            {
                Renderer[] renderers = GetComponentsInChildren<Renderer>();
                if (renderers.Length == 0)
                {
                    return transform.position;
                }
                Bounds bounds = renderers[0].bounds;
                for (int i = 1; i < renderers.Length; i++)
                {
                    bounds.Encapsulate(renderers[i].bounds.min);
                    bounds.Encapsulate(renderers[i].bounds.max);
                }
                return new Vector3(bounds.center.x, bounds.max.y, bounds.center.z);
            }
        }

        void OnClick()
        {
            if (window_factory != null)
            {
                window_factory.EditFurniture(this);
            }
        }
    }
}
