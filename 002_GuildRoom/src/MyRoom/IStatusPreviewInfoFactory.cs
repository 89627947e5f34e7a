using UnityEngine;

namespace MyRoom
{
    public interface IStatusPreviewInfoFactory
    {
        StatusPreviewInfo CreateStatusPreviewInfo(int furniture_id);
    }
}
