/// <summary>
/// Builds a PreviewStarterAssetBundle by calling the builder's steps in a fixed order, creating the
/// starter first and fetching it last, so every setter works on the same new starter.
/// </summary>
public class PreviewStarterAssetBundleDirector
{
	/// <summary>
	/// 各情報を流し込んだビルダーからプレビュースターターを作成する
	/// </summary>
	/// <param name="builder"></param>
	/// <returns></returns>
	public PreviewStarterAssetBundle Create(IPreviewStarterAssetBundleBuilder builder)
	{
		builder.CreatePreviewStarter();
		builder.SetResourcePath();
		builder.SetStartAngle();
		builder.SetPerspectiveFlag();
		builder.SetViewSize();
		builder.SetCameraPosition();
		builder.SetCameraRotation();
		builder.SetPreviewShaderFlag();
		return builder.GetPreviewStarter();
	}
}
