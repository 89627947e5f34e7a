/*
 * The managers of a guild farm's plots that talk to the server: the selected plot and the farm's
 * kind (the field's plots or the mine's), the plots' states, the seeds in the bag, planting a seed,
 * and the harvest of a plot (the items it gives, taken one by one or all, the rest thrown away).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
	public class SelectFrameManager : ISelectFrameManager
	{
		public FrameSituation situation { get; set; }
	}

	/// <summary>The facility and the kind of its plots (1: the field, 2: the mine).</summary>
	public class StatusManager : IStatusManager
	{
		public int facility_id { get; set; }
		public int kind { get; set; }
		public int level { get { return 1; } }
	}

	/// <summary>The states of the plots of the kind; a plot's place in the list is its index.</summary>
	public class FrameManager : IFrameManager
	{
		readonly IStatusManager m_status_manager;
		readonly int m_count;

		public FrameManager( IStatusManager status_manager, int count )
		{
			m_status_manager = status_manager;
			m_count = count;
		}

		public FrameSituation[] situations { get; private set; } = new FrameSituation[0];

		public Coroutine UpdateStart( Action dst )
		{
			return CommonUtilBase.StartCoroutine( UpdateTask( dst ) );
		}

		IEnumerator UpdateTask( Action dst )
		{
			var list = new List<FrameSituation>();
			for( int i = 0; i < m_count; i++ )
			{
				yield return CommonApi.GuildRoomFarmSingleGet( packet => list.Add( new FrameSituation
				{
					index = i,
					state = packet.state,
					seed_id = packet.seed_id,
					finish_time = DateTime.Now + new TimeSpan( 0, 0, packet.left_time ),
				} ), m_status_manager.facility_id, m_status_manager.kind, i );
			}
			situations = list.ToArray();
			dst();
		}
	}

	/// <summary>The seeds (items of the seed table) in the bag, and the seeds of the table that the bag lacks.</summary>
	public class SeedManager : ISeedManager
	{
		public Coroutine GetSeeds( Action<PossessionSeedInfo[]> dst )
		{
			return CommonApi.GetInventoryItemListStart( packet =>
			{
				var seeds = new List<PossessionSeedInfo>();
				foreach( InventoryListResponsePacket.Bag bag in packet.inBag )
				{
					if( GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find( bag.itemNo ) != null )
					{
						seeds.Add( new PossessionSeedInfo { seed_id = bag.itemNo, item_uid = bag.itemUniqueNo, amount = bag.itemCount } );
					}
				}
				dst( seeds.ToArray() );
			} );
		}

		public Coroutine GetNotPossessionSeeds( Action<int[]> dst )
		{
			return GetSeeds( seeds =>
			{
				var missing = new List<int>();
				foreach( GuildRoomSeedItemElement element in GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.elements )
				{
					if( Array.FindIndex( seeds, seed => seed.seed_id == element.id ) < 0 ){ missing.Add( element.id ); }
				}
				dst( missing.ToArray() );
			} );
		}
	}

	/// <summary>Plants the chosen seed in the selected plot.</summary>
	public class PlantManager : IPlantManager
	{
		ISelectFrameManager m_select_frame_manager;
		IStatusManager m_status_manager;

		public int item_id { get; set; }
		public long item_uid { get; set; }
		public ISelectFrameManager select_frame_manager { set { m_select_frame_manager = value; } }
		public IStatusManager status_manager { set { m_status_manager = value; } }

		public Coroutine Plant( Action<ServerApiResult> dst )
		{
			return CommonApi.GuildRoomFarmPlantSeed( dst, m_status_manager.facility_id, m_status_manager.kind, m_select_frame_manager.situation.index, item_id, item_uid );
		}
	}

	/// <summary>The harvest of the selected plot: its items are read, taken (to the bag or the garage), and what
	/// is left is thrown away, which empties the plot.</summary>
	public class HarvestManager : IHarvestManager
	{
		protected readonly IStatusManager m_status_manager;

		public HarvestManager( IStatusManager status_manager )
		{
			m_status_manager = status_manager;
		}

		public ISelectFrameManager select_frame_manager { get; set; }
		public CatalogItemInfo[] accept_items { get; private set; } = new CatalogItemInfo[0];
		public CatalogItemInfo accept_request_item { get; set; }
		public int accept_request_amount { get; set; }

		protected int frame_index { get { return select_frame_manager.situation.index; } }

		public Coroutine UpdateAcceptItems( Action<ServerApiResult> dst )
		{
			return CommonApi.GuildRoomFarmPlantHarvest( packet =>
			{
				accept_items = packet.items ?? new CatalogItemInfo[0];
				select_frame_manager.situation.harvest_items = new List<HarvestInfo>( Array.ConvertAll( accept_items, item => new HarvestInfo { item_id = item.item_no, amount = item.item_amount } ) );
				OnHarvest( packet );
				dst( packet.result );
			}, m_status_manager.facility_id, m_status_manager.kind, frame_index );
		}

		/// <summary>What else a harvest gives (the mine's materials).</summary>
		protected virtual void OnHarvest( GuildRoomFarmHarvestResponsePacket packet )
		{
		}

		public Coroutine Accept( Action<ServerApiResult> dst, bool to_garage )
		{
			return CommonUtilBase.StartCoroutine( AcceptTask( dst, accept_request_item, accept_request_amount, to_garage ) );
		}

		IEnumerator AcceptTask( Action<ServerApiResult> dst, CatalogItemInfo item, int amount, bool to_garage )
		{
			ServerApiResult result = ServerApiResult.ERROR;
			int index = Array.IndexOf( accept_items, item );
			yield return CommonApi.GuildRoomFarmPlantHarvestGain( res => result = res, m_status_manager.facility_id, m_status_manager.kind, frame_index,
				index, true, !to_garage, amount );
			if( result == ServerApiResult.SUCCESS )
			{
				accept_items[ index ].item_amount -= amount;
			}
			dst( result );
		}

		public Coroutine AcceptAll( Action<CatalogItemInfo[], CatalogItemInfo[]> dst )
		{
			return CommonUtilBase.StartCoroutine( AcceptAllTask( dst ) );
		}

		IEnumerator AcceptAllTask( Action<CatalogItemInfo[], CatalogItemInfo[]> dst )
		{
			var success = new List<CatalogItemInfo>();
			var failure = new List<CatalogItemInfo>();
			for( int i = 0; i < accept_items.Length; i++ )
			{
				CatalogItemInfo item = accept_items[ i ];
				if( item.item_amount <= 0 ){ continue; }
				ServerApiResult result = ServerApiResult.ERROR;
				yield return CommonApi.GuildRoomFarmPlantHarvestGain( res => result = res, m_status_manager.facility_id, m_status_manager.kind, frame_index, i, true, true, item.item_amount );
				( result == ServerApiResult.SUCCESS ? success : failure ).Add( new CatalogItemInfo { item_no = item.item_no, item_amount = item.item_amount } );
				if( result == ServerApiResult.SUCCESS ){ accept_items[ i ].item_amount = 0; }
			}
			dst( success.ToArray(), failure.ToArray() );
		}

		public Coroutine AllDestroy( Action dst )
		{
			return CommonApi.GuildRoomFarmHarvestClear( result =>
			{
				accept_items = new CatalogItemInfo[0];
				dst();
			}, m_status_manager.facility_id, m_status_manager.kind, frame_index );
		}
	}
}
