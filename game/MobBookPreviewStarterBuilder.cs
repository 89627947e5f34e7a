/*
 * Fills a PreviewStarterAssetBundle for one monster from its encyclopedia entry and that entry's
 * preview settings, both looked up in the constructor. CreatePreviewStarter must run before any
 * Set call. Each Set step leaves its field untouched when the entry or its preview settings are
 * missing. The exceptions are the start angle of 20 and the preview shader flag, which are always
 * set.
 */
using UnityEngine;


public class MobBookPreviewStarterBuilder : IPreviewStarterAssetBundleBuilder
{
	PreviewStarterAssetBundle m_preview_starter;

	MonsterCollectsElement m_mob_book_element;
	PreviewSettingElement m_preview_element;

	public MobBookPreviewStarterBuilder( int monster_id )
	{
		m_mob_book_element = GlobalResources.GLOBAL_RESOURCES.monsterCollectsData.find( monster_id );
		if( m_mob_book_element != null ){
			m_preview_element = m_mob_book_element.GetPreviewElement();
		}
	}

	public void CreatePreviewStarter()
	{
		m_preview_starter = new PreviewStarterAssetBundle();
	}

	public void SetResourcePath()
	{
		if( m_mob_book_element != null ){
			string mesh_name = m_mob_book_element.mesh_name;
			// The mesh name serves as both folder and file, e.g. mesh m01 gives RESOURCE_PATH_MOB
			// + "m01" + RESOURCE_PATH_SLASH + "m01".
			m_preview_starter.resource_path = GameConstants.RESOURCE_PATH_MOB
											+ mesh_name
											+ GameConstants.RESOURCE_PATH_SLASH
											+ mesh_name;
		}
	}

	public void SetStartAngle()
	{
		m_preview_starter.start_angle = 20f;
	}

	public void SetPerspectiveFlag()
	{
		if( m_preview_element != null ){
			m_preview_starter.is_orthographic = m_preview_element.is_orthographic;
		}
	}

	public void SetViewSize()
	{
		if( m_preview_element != null ){
			float view_size = m_preview_element.view_size;
			// The same view size is written to both field_of_view and full_size.
			m_preview_starter.field_of_view = view_size;
			m_preview_starter.full_size = view_size;
		}
	}

	public void SetCameraPosition()
	{
		if( m_preview_element != null ){
			m_preview_starter.camera_position = m_preview_element.camera_position;
		}
	}

	public void SetCameraRotation()
	{
		if( m_preview_element != null ){
			m_preview_starter.camera_rotation = m_preview_element.camera_rotation;
		}
	}

	public void SetPreviewShaderFlag()
	{
		m_preview_starter.change_preview_shader = true;
	}

	public PreviewStarterAssetBundle GetPreviewStarter()
	{
		return m_preview_starter;
	}
}
