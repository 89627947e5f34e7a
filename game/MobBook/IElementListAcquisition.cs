/*
 * Exposes element bar data and a parameterless void Update.
 */
using UnityEngine;
namespace MobBook
{
    public interface IElementListAcquisition
    {
        ElementBar.BarMetaData[] elements { get; }

        void Update();
    }
}
