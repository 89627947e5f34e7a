/*
 * Plain data classes for guild room server responses: guild points, facilities and their rental
 * slots, materials, furniture with attached accessories, and production slots. Id fields are
 * resolved to master data through GlobalResources each time the matching property is read.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;

namespace GuildRoom
{
	/// <summary>
	/// ギルド情報
	/// </summary>
	public class GuildInfo
	{
		public long				gp;		//ギルドポイント
	}

	/// <summary>
	/// サーバーから返ってくる設備クラス
	/// </summary>
	public class Facility
	{
		public int				id;		//設備ID
		public int				exp;	//設備の経験値

		public GuildRoomFacilityElement facility_element
		{
			get
			{
				// A lookup happens on every read; the result can be null when the id has no master
				// entry.
				return GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.Find( id );
			}
		}
	}

	/// <summary>
	/// 施設のレンタル情報
	/// </summary>
	public class FacilityRentalInfo
	{
		public Facility		facility;		//設備情報 ( ID と exp だけ
		public int			frame_index;	//レンタル枠
		public TimeSpan		rest_time;		//期間
		public bool			is_open;		//使われているかどうか(制作中かどうか

		/// <summary>
		/// 期間無制限かどうか
		/// </summary>
		public bool is_permanent_open
		{
			get
			{
				// facility must be set. The result is false when the facility has no master entry.
				GuildRoomFacilityElement	element	= facility.facility_element;

				if ( element != null )
				{
					return element.is_permanent_open;
				}

				return false;
			}
		}

		/// <summary>
		///残り時間が1日以上か
		/// </summary>
		public bool is_rest_time_more_one_day
		{
			get
			{
				// Whole days are truncated: 23h59m gives 0 (false), and 1d5h gives 1 (true).
				return ( int )( rest_time.TotalDays ) >= 1;
			}
		}

		/// <summary>
		/// 空かどうか
		/// </summary>
		public bool is_empty
		{
			get
			{
				// A slot counts as empty when its time has run out or when it holds facility id 0.
				return rest_time.TotalSeconds <= 0.0
					|| facility.id == 0;
			}
		}
	}

	/// <summary>
	/// サーバーから返ってくる材料情報
	/// </summary>
	public class MaterialInfo
	{
		public int	stone_amount;			//石の量
		public int	wood_amount;			//木の量
		public	Key[]	bag_items;				//バックの中身
		public	Key[]	warehouse_items;		//倉庫の中身

		public int GetItemAmountInBag( int item_id )
		{
			return GetItemAmount( bag_items, item_id );
		}

		public int GetItemAmountInWarehouse( int item_id )
		{
			return GetItemAmount( warehouse_items, item_id );
		}

		public int GetItemAmountAll( int item_id )
		{
			// The sum of the first matching bag entry and the first matching warehouse entry.
			return GetItemAmountInBag( item_id ) + GetItemAmountInWarehouse( item_id );
		}

		/// <summary>
		/// Only the first entry with the id is counted; it returns 0 when none matches.
		/// </summary>
		private int GetItemAmount( Key[] keys, int item_id )
		{
			int result	= 0;
			int index	= Array.FindIndex( keys, key => key.item_id == item_id );
			if ( index >= 0 )
			{
				result	= keys[ index ].amount;
			}
			return result;
		}
	}

	/// <summary>
	/// 持ち物
	/// </summary>
	public class Key
	{
		public int	item_id;	//アイテムID
		public int	amount;		//量
	}

	/// <summary>
	/// 家具情報
	/// </summary>
	public class Furniture
	{
		public int										id;		//家具ID
		public long										uid;	//家具ユニークID
		/// <summary>
		/// Initialised, so a new Furniture reports 0 accessories rather than failing.
		/// </summary>
		public List<Accessory>							accessorys = new List<Accessory>();	//付属品

		public FurnitureElement furniture_element
		{
			get
			{
				return GlobalResources.GLOBAL_RESOURCES.furnitureData.Find( id );
			}
		}

		public ItemElement item_element
		{
			get
			{
				// The same id is also looked up in the general item data.
				return GlobalResources.GLOBAL_RESOURCES.itemData.find( id );
			}
		}

		public int GetAccessoryCount()
		{
			return accessorys.Count;
		}
	}

	/// <summary>
	/// 家具のアクセサリー情報
	/// </summary>
	public class Accessory
	{
		public Furniture furniture;	//付属品の家具情報
		public int		 placement_no; //家具に対する位置
		public long	 parent_uid; // 親UID

		public int		 angle;
	}

	/// <summary>
	/// One production slot: the recipe in it, when it finishes, and whether furniture can be made
	/// there.
	/// </summary>
	public class ProductionSituation
	{
		public int			frame_index;	//製作枠の番号
		public int			recipe_id;		//レシピの番号
		public DateTime		finish_time;	//制作完了時間
		public bool			is_open;		//開いているかどうか(家具が作れるかどうか
	}
}
