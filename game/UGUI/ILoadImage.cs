/*
 * Exposes an image name and an AtlasImage, both read-only.
 */
namespace UGUI
{
    public interface ILoadImage
    {
        string imageName { get; }
        AtlasImage atlasImage { get; }
    }
}
