/*
 * A single parameterless GoFacility call that returns void and takes no callback.
 */
using UnityEngine;
namespace GuildRoom
{
    public interface IGoFacilityManager
    {
        void GoFacility();
    }
}
