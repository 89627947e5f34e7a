using UnityEngine;

namespace GuildRoomEdit
{
    /// <summary>The root of the guild room editing screens (MenuIconExec opens it from its prefab).</summary>
    public class UIClient : MonoBehaviour
    {
        public const string kResourcePath = "ui/GuildRoomEdit/UIClient";
    }
}
