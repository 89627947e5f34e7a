/*
 * Exposes a read-only authority flag and a parameterless Update that returns a Coroutine.
 */
using UnityEngine;
namespace GuildRoom
{
    public interface IAuthorityManager
    {
        Coroutine Update();
        bool authority { get; }
    }
}
