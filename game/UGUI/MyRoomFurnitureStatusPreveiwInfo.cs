/*
 * Builds the title, description and preview-camera settings for one furniture item in a my-room
 * status preview. The constructor looks up the furniture record and the room-size record. The size
 * record, when found, replaces both the furniture's preview setting and its asset path. The
 * results go into a PreviewStarterAssetBundle, which is exposed with the two texts through
 * read-only properties. If the furniture id is not found, both texts stay empty and the starter is
 * stored without any of its fields assigned here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class MyRoomFurnitureStatusPreveiwInfo : StatusPreviewInfo
    {
        private string m_title_text;
        private string m_status_text;
        private IPreviewStarter m_preview_starter;

        public MyRoomFurnitureStatusPreveiwInfo(int furniture_id, int myroom_size_id)
        {
            var furniture_element = GlobalResources.GLOBAL_RESOURCES.furnitureData.Find(furniture_id);
            m_title_text = string.Empty;
            m_status_text = string.Empty;

            // The starter is created before the lookup check, so preview_starter is never null,
            // even for an unknown furniture id.
            var starter = new PreviewStarterAssetBundle();
            if (furniture_element != null)
            {
                PreviewSettingElement preview_element = furniture_element.preview_element;

                var furniture_size = GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.Find(myroom_size_id);
                if (furniture_size != null)
                {
                    // A found size record overrides the furniture's own preview setting; a missing
                    // one keeps the furniture default from the line above.
                    preview_element = furniture_size.GetPreviewSetting(furniture_element);
                }

                m_title_text = furniture_element.name;
                m_status_text = furniture_element.description;

                starter.resource_path = GetResourcePath(furniture_element, furniture_size);
                starter.start_angle = 0.0f;

                // デフォルト値は設定しない。
                if (preview_element != null)
                {
                    // field_of_view and full_size both take view_size, so one table value serves
                    // both perspective and orthographic previews.
                    starter.is_orthographic = preview_element.is_orthographic;
                    starter.field_of_view = preview_element.view_size;
                    starter.full_size = preview_element.view_size;
                    starter.camera_position = preview_element.camera_position;
                    starter.camera_rotation = preview_element.camera_rotation;
                    starter.DollyInLimit = preview_element.DollyInLimit;
                    starter.DollyOutLimit = preview_element.DollyOutLimit;
                }

                starter.change_preview_shader = false;
            }
            m_preview_starter = starter;
        }

        /// <summary>
        /// Returns null for a missing furniture record, the furniture's own path when no size
        /// record is given, and otherwise the path the size record chooses for this furniture.
        /// </summary>
        string GetResourcePath(FurnitureElement furniture, MyRoomSizeElement size = null)
        {
            if (furniture == null)
            {
                return null;
            }

            return size == null ? furniture.resource_path : size.GetResourcePath(furniture);
        }

        public string title_text
        {
            get
            {
                return m_title_text;
            }
        }

        public string status_text
        {
            get
            {
                return m_status_text;
            }
        }

        public IPreviewStarter preview_starter
        {
            get
            {
                return m_preview_starter;
            }
        }
    }
}//UGUI
