/*
 * A single call that takes a seed id and returns nothing.
 */
using UnityEngine;
namespace GuildRoomField
{
    public interface ISelectSeedSet
    {
        void SetSeedInfo(int seed_id);
    }
}
