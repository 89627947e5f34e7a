/*
 * The root of a guild farm field's screens, opened by the farm's keeper (an NPC): the window factory
 * of the field (GuildRoomWindowType). It makes the managers, opens the main window with the plots
 * (SELECT_FRAME), plants the seed picked for an empty plot (SET_ITEM) or says that there is none
 * (FIELD_NONE_ITEM), and harvests a ready plot (INFO): its items are taken into the bag in the
 * harvest windows. The window shown before is closed; closing the main window ends the screens.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoomField
{
	public class UIClient : MonoBehaviour, IWindowFactory
	{
		public const string kResourcePath = "ui/GuildRoomField/UIClient";

		/// <summary>The kind of the field's plots.</summary>
		public const int kFieldKind = 1;

		// texts of the factory's dialogs (their titles say what happened)
		const int kTextPlanted = 70020;		// "{0} is planted"
		const int kTextPlantFailed = 70021;	// "Nothing was planted"
		const int kTextNoSeed = 70022;		// "No seeds: buy them at a shop"
		const int kTextNotReady = 70023;	// "Nothing to harvest yet"

		protected StatusManager m_status_manager = new StatusManager();
		protected ISelectFrameManager m_select_frame_manager = new SelectFrameManager();
		protected IHarvestManager m_harvest_manager;
		FrameManager m_frame_manager;
		ISeedManager m_seed_manager = new SeedManager();
		PlantManager m_plant_manager = new PlantManager();
		ITextManager m_text_manager = new ITextManager();

		/// <summary>The window shown now; the next one closes it.</summary>
		protected GameObject m_window;

		/// <summary>Opens the field's screens and waits until they are closed.</summary>
		public static IEnumerator Run()
		{
			UIClient client = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, kResourcePath ).GetComponent<UIClient>();
			yield return new WaitWhile( () => client != null );
		}

		protected virtual void Awake()
		{
			m_status_manager.facility_id = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry( "GuildRoomFarmFacilityId" ) ?? 0;
			m_status_manager.kind = kFieldKind;
			m_frame_manager = new FrameManager( m_status_manager, GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry( "GuildRoomFarmFieldCount" ) ?? 0 );
			m_harvest_manager = new HarvestManager( m_status_manager );
			m_harvest_manager.select_frame_manager = m_select_frame_manager;
			m_plant_manager.select_frame_manager = m_select_frame_manager;
			m_plant_manager.status_manager = m_status_manager;
		}

		protected virtual void Start()
		{
			CreateWindow( GuildRoomWindowType.SELECT_FRAME );
		}

		public virtual void CreateWindow( int window_type )
		{
			if( m_window != null )
			{
				Destroy( m_window );
			}
			switch( window_type )
			{
				case GuildRoomWindowType.SELECT_FRAME:
					CreateMainWindow();
					break;
				case GuildRoomWindowType.SET_ITEM:
					m_plant_manager.Plant( result =>
					{
						GuildRoomSeedItemElement seed = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find( m_plant_manager.item_id );
						Ok( result == ServerApiResult.SUCCESS && seed != null ? Text( kTextPlanted, seed.name ) : Text( kTextPlantFailed ) );
					} );
					break;
				case GuildRoomWindowType.FIELD_NONE_ITEM:
					Ok( Text( kTextNoSeed ) );
					break;
				case GuildRoomWindowType.INFO:
					m_harvest_manager.UpdateAcceptItems( result =>
					{
						if( result == ServerApiResult.SUCCESS ){ CreateHarvestWindows(); }
						else{ Ok( Text( kTextNotReady ) ); }
					} );
					break;
			}
		}

		protected string Text( int no, params object[] args )
		{
			return string.Format( StringTable.GetStringTable( no ), args );
		}

		/// <summary>Says title; OK goes back to the plots.</summary>
		protected void Ok( string title )
		{
			OKWindowWithMultiMessage.Create( () => CreateWindow( GuildRoomWindowType.SELECT_FRAME ), title, string.Empty );
		}

		void CreateMainWindow()
		{
			MainWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, MainWindow.kResourcePath ).GetComponent<MainWindow>();
			m_window = window.gameObject;
			window.title_text = GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.Find( m_status_manager.facility_id )?.name ?? string.Empty;
			window.SetWindowFactory( this );
			window.SetFrameSelectManager( m_select_frame_manager );
			window.SetHarvestManager( m_harvest_manager );
			window.SetPlantManager( m_plant_manager );
			window.SetText( m_text_manager );
			window.SetHelpBookElement( UiWindowNameEnum.FacilityListWindow );
			m_seed_manager.GetSeeds( seeds =>
			{
				if( window == null ){ return; }
				window.SetPossessionSeeds( seeds );
				m_frame_manager.UpdateStart( () =>
				{
					if( window == null ){ return; }
					window.SetFrameSituations( m_frame_manager.situations );
				} );
			} );
		}

		/// <summary>The harvest windows of the selected plot: the items it gives beside the bag.</summary>
		protected void CreateHarvestWindows()
		{
			HarvestItemSelectBagWindow bag = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, HarvestItemSelectBagWindow.kResourcePath ).GetComponent<HarvestItemSelectBagWindow>();
			HarvestItemSelectWindow box = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, HarvestItemSelectWindow.kResourcePath ).GetComponent<HarvestItemSelectWindow>();
			box.harvest_manager = m_harvest_manager;
			box.harvest_item_select_bag_window = bag;
			bag.harvest_item_select_window = box;
			bag.harvest_manager = m_harvest_manager;
			bag.factory = this;
			bag.mightiness_name = GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.Find( m_status_manager.facility_id )?.name ?? string.Empty;
			bag.close_message = StringTable.GetStringTable( StringTable.TableData.HARVEST_CLOSE_WINDOW_MESSAGE );
		}
	}
}
