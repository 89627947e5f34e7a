/*
 * Holds a single int furniture category that can be read and written.
 */
using UnityEngine;
namespace GuildRoom
{
    public interface ISelectCategoryManager
    {
        int furniture_category { get; set; }
    }
}
