/*
 * The title, description and model preview of one furniture item for the global ModelViewer
 * (CopperCoinGashaStatusWindow), the counterpart of UGUI.MyRoomFurnitureStatusPreveiwInfo, whose
 * starter serves the UGUI viewer: the room size record, when found, chooses the preview setting
 * and the asset path.
 */
public class MyRoomFurnitureStatusPreveiwInfo
{
    public string title_text { get; private set; }
    public string status_text { get; private set; }
    public IPreviewStarter preview_starter { get; private set; }

    public MyRoomFurnitureStatusPreveiwInfo(int furniture_id, int myroom_size_id)
    {
        title_text = string.Empty;
        status_text = string.Empty;
        var starter = new PreviewStarterAssetBundle();
        FurnitureElement furniture = GlobalResources.GLOBAL_RESOURCES.furnitureData.Find(furniture_id);
        if (furniture != null)
        {
            MyRoomSizeElement size = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find(myroom_size_id);
            PreviewSettingElement preview = size != null ? size.GetPreviewSetting(furniture) : furniture.preview_element;
            title_text = furniture.name;
            status_text = furniture.description;
            starter.resource_path = size != null ? size.GetResourcePath(furniture) : furniture.resource_path;
            starter.start_angle = 0.0f;
            if (preview != null)
            {
                starter.is_orthographic = preview.is_orthographic;
                starter.field_of_view = preview.view_size;
                starter.full_size = preview.view_size;
                starter.camera_position = preview.camera_position;
                starter.camera_rotation = preview.camera_rotation;
                starter.DollyInLimit = preview.DollyInLimit;
                starter.DollyOutLimit = preview.DollyOutLimit;
            }
            starter.change_preview_shader = false;
        }
        preview_starter = starter;
    }
}
