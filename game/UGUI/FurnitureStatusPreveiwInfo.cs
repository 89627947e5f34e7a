/*
 * Builds the title, the description and an asset-bundle preview starter for one furniture item,
 * looked up by id in the global furniture data. When no item matches, both texts stay empty and
 * the starter has no resource path, so starting a preview with it loads nothing.
 */
using UnityEngine;


namespace UGUI
{
	public class FurnitureStatusPreveiwInfo : StatusPreviewInfo
	{
		public string title_text { get { return this.m_title_text; } }
		public string status_text { get { return this.m_status_text; } }
		public IPreviewStarter preview_starter { get { return this.m_preview_starter; } }

		private string m_title_text;
		private string m_status_text;
		private IPreviewStarter m_preview_starter;

		public FurnitureStatusPreveiwInfo(int id)
		{
			FurnitureElement furniture	=	GlobalResources.GLOBAL_RESOURCES.furnitureData.Find(id);

			this.m_title_text			=	string.Empty;
			this.m_status_text			=	string.Empty;
			var preview_starter			=	new PreviewStarterAssetBundle();

			if (furniture != null)
			{
				this.m_title_text	=	furniture.name;
				this.m_status_text	=	furniture.description;
				preview_starter.resource_path = furniture.resource_path;
				preview_starter.start_angle = 0.0f;

				// Without preview settings the starter keeps its own camera defaults; when
				// settings exist, view_size feeds both the field of view and the viewport full
				// size.
				PreviewSettingElement build_info = furniture.preview_element;
				if (build_info != null)
				{
					preview_starter.is_orthographic		=	build_info.is_orthographic;
					preview_starter.field_of_view		=	build_info.view_size;
					preview_starter.full_size			=	build_info.view_size;
					preview_starter.camera_position		=	build_info.camera_position;
					preview_starter.camera_rotation		=	build_info.camera_rotation;
					preview_starter.DollyInLimit		=	build_info.DollyInLimit;
					preview_starter.DollyOutLimit		=	build_info.DollyOutLimit;
				}
				preview_starter.change_preview_shader	= false;
			}
			this.m_preview_starter	=	preview_starter;
		}
	}
}
