/*
 * The furniture list of a player's own room: the guild room's list whose back button runs the
 * caller's action and closes the window, and whose status previews come from this room's preview
 * factory.
 */
using System;

namespace MyRoom
{
	public class FurnitureListWindow : GuildRoom.FurnitureListWindow
	{
		private IStatusPreviewInfoFactory m_furniture_status_preview_info_factory;

		public static FurnitureListWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MyRoom/FurnitureListWindow", false ).GetComponent<FurnitureListWindow>();
		}

		public void SetBackButtonCommand( Action dst )
		{
			DestroyImmediate( back_button.GetComponent<ChangeWindowComponent>() );
			back_button.AddComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( this.gameObject );
			};
		}

		public void SetFurnitureStatusPreviewInfoFactory( IStatusPreviewInfoFactory factory )
		{
			m_furniture_status_preview_info_factory = factory;
		}

		protected override UGUI.StatusPreviewInfo CreateStatusPreviewInfo( GuildRoom.Furniture furniture )
		{
			if( m_furniture_status_preview_info_factory == null )
			{
				return base.CreateStatusPreviewInfo( furniture );
			}
			return m_furniture_status_preview_info_factory.CreateStatusPreviewInfo( furniture.id );
		}
	}
}
