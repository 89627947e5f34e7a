/*
 * The managers of the guild room housing flow that talk to the server: making furniture in a
 * production frame, the categories that may be made, taking a finished furniture to the garage,
 * opening a new frame, the garage's furniture and its sale, and the facility rental frames and the
 * facilities that may be rented.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoom
{
	/// <summary>Makes a furniture of the chosen category in the selected frame, from the guild's materials; dst gets
	/// the server's answer and the time until the furniture is done.</summary>
	public class FurnitureCreateManager : IFurnitureCreateManager
	{
		public int furniture_category { get; set; }
		public ISelectProductionSituationManager select_frame_manager { get; set; }
		public int cost_gp { get; set; }
		public int cost_key_id { get; set; }

		public GuildRoomHouseCategoryElement category_element
		{
			get { return Array.Find( GlobalResources.GLOBAL_RESOURCES.guildRoomHouseCategoryData.elements, element => element.category == furniture_category ); }
		}

		public Coroutine CreateStart( Action<ServerApiResult, TimeSpan> dst )
		{
			return CommonUtilBase.StartCoroutine( CreateTask( dst ) );
		}

		IEnumerator CreateTask( Action<ServerApiResult, TimeSpan> dst )
		{
			int frame_index = select_frame_manager.situation.frame_index;
			ServerApiResult result = ServerApiResult.ERROR;
			yield return CommonApi.GuildRoomHouseCreate( res => result = res, frame_index, furniture_category, cost_gp, cost_key_id, true );
			TimeSpan time = TimeSpan.Zero;
			yield return CommonApi.GuildRoomHouseSlotInfoGet( slots =>
			{
				GuildRoomHouseSlotInfo slot = Array.Find( slots, info => info.slot_index == frame_index );
				if( slot != null ){ time = new TimeSpan( 0, 0, slot.left_time ); }
			} );
			dst( result, time );
		}
	}

	/// <summary>The categories of furniture the house may make now.</summary>
	public class FurnitureCreateCategoryManager : IFurnitureCreateCategoryManager
	{
		public CategoryBar.BarMetaData[] categories { get; private set; } = new CategoryBar.BarMetaData[0];

		public Coroutine UpdateCategories( Action dst )
		{
			return CommonApi.GuildRoomHouseCreateCategoryGet( packet =>
			{
				categories = Array.ConvertAll( packet.categories, category => new CategoryBar.BarMetaData
				{
					element = Array.Find( GlobalResources.GLOBAL_RESOURCES.guildRoomHouseCategoryData.elements, element => element.category == category ),
				} );
				dst();
			} );
		}
	}

	/// <summary>Takes the furniture finished in the selected frame to the garage.</summary>
	public class FurnitureTakeManager : IFurnitureTakeManager
	{
		public ISelectProductionSituationManager select_frame_manager { get; set; }

		public Coroutine Take( Action dst )
		{
			return CommonUtilBase.StartCoroutine( TakeTask( dst ) );
		}

		IEnumerator TakeTask( Action dst )
		{
			CommonApi.GuildRoomTakeFurniture( select_frame_manager.situation.frame_index );
			yield return null;
			dst();
		}
	}

	/// <summary>Opens the selected frame, which is not open yet, for the guild points of the constant
	/// GuildRoomFrameOpenGP.</summary>
	public class FrameExtensionManager : IFrameExtensionManager
	{
		readonly ISelectProductionSituationManager m_select_frame_manager;

		public FrameExtensionManager( ISelectProductionSituationManager select_frame_manager )
		{
			m_select_frame_manager = select_frame_manager;
		}

		public int GetNeedGP()
		{
			return GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry( "GuildRoomFrameOpenGP" ) ?? 0;
		}

		public Coroutine FrameExtension( Action<ServerApiResult> dst )
		{
			return CommonApi.GuildRoomHouseSlotOpen( dst, m_select_frame_manager.situation.frame_index );
		}
	}

	/// <summary>The furniture in the guild's garage.</summary>
	public class GarageFurnitureManager : IGarageFurnitureManager
	{
		public int garage_max { get; private set; }
		public Furniture[] furnitures { get; private set; } = new Furniture[0];

		public Coroutine UpdateFurniture( Action dst )
		{
			return CommonApi.GuildRoomHouseGarageGet( packet =>
			{
				garage_max = packet.garage_max;
				furnitures = new Furniture[ packet.furniture_ids.Length ];
				for( int i = 0; i < furnitures.Length; i++ )
				{
					furnitures[ i ] = new Furniture { id = packet.furniture_ids[ i ], uid = packet.furniture_uids[ i ] };
				}
				dst();
			} );
		}
	}

	/// <summary>Sells the furniture of the guild's garage one after another; dst gets the first answer that is not a
	/// success, else success.</summary>
	public class FurnitureSaleManager : IFurnitureSaleManager
	{
		public Furniture[] furnitures { get; set; } = new Furniture[0];

		public Coroutine Sell( Action<ServerApiResult> dst )
		{
			return CommonUtilBase.StartCoroutine( SellTask( dst ) );
		}

		IEnumerator SellTask( Action<ServerApiResult> dst )
		{
			ServerApiResult result = ServerApiResult.SUCCESS;
			for( int i = 0; i < furnitures.Length && result == ServerApiResult.SUCCESS; i++ )
			{
				yield return CommonApi.GuildRoomFirnitureSel( answer => result = answer, furnitures[ i ].uid );
			}
			dst( result );
		}
	}

	/// <summary>The guild's rental frames: the facility each holds and the time left.</summary>
	public class FacilityFrameManager : IFacilityFrameManager
	{
		public Coroutine GetFacilityFrameInfo( Action<FacilityRentalInfo[]> dst )
		{
			return CommonApi.GuildRoomRentalInfoGet( packet =>
			{
				FacilityRentalInfo[] frames = new FacilityRentalInfo[ packet.facility_ids.Length ];
				for( int i = 0; i < frames.Length; i++ )
				{
					frames[ i ] = new FacilityRentalInfo
					{
						facility = new Facility { id = packet.facility_ids[ i ], exp = packet.facility_exps[ i ] },
						frame_index = i,
						rest_time = new TimeSpan( 0, 0, packet.rest_seconds[ i ] ),
						is_open = packet.facility_ids[ i ] != 0,
					};
				}
				dst( frames );
			} );
		}
	}

	/// <summary>The facilities the guild may rent.</summary>
	public class CanRentalFacilityManager : ICanRentalFacilityManager
	{
		public Coroutine GetCanRentalFacility( Action<Facility[]> dst )
		{
			return CommonApi.GuildRoomFacilityEnableRental( ( types, exps ) =>
			{
				Facility[] facilities = new Facility[ types.Length ];
				for( int i = 0; i < facilities.Length; i++ )
				{
					facilities[ i ] = new Facility { id = types[ i ], exp = exps[ i ] };
				}
				dst( facilities );
			} );
		}
	}
}
