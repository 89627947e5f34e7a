/*
 * Exposes race bar data and a parameterless void Update.
 */
using UnityEngine;
namespace MobBook
{
    public interface IRaceListAcquisition
    {
        RaceBar.BarMetaData[] races { get; }
        void Update();
    }
}
