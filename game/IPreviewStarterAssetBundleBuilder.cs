/*
 * Builds a PreviewStarterAssetBundle step by step for PreviewStarterAssetBundleDirector: each
 * step sets one of its values, GetPreviewStarter hands it out.
 */
public interface IPreviewStarterAssetBundleBuilder
{
    void CreatePreviewStarter();
    void SetResourcePath();
    void SetStartAngle();
    void SetPerspectiveFlag();
    void SetViewSize();
    void SetCameraPosition();
    void SetCameraRotation();
    void SetPreviewShaderFlag();
    PreviewStarterAssetBundle GetPreviewStarter();
}
