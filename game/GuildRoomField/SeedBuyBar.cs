/*
 * Row for a seed that can be bought; it holds only the seed id. Setting MetaData writes the seed
 * name.
 */
using UnityEngine;

namespace GuildRoomField{
	/// <summary>
	/// シード購入バー
	/// </summary>
	public class SeedBuyBar : HighlightBarBase {
		[SerializeField]
		UILabel m_name_label;

		/// <summary>
		/// バーのメタデータ作成
		/// </summary>
		public class BarMetaData{
			//シードid
			public int seed_id;
		}

		BarMetaData m_meta_data;

		/// <summary>
		/// 表示データを取得・設定
		/// </summary>
		/// <value>The meta data.</value>
		public override object MetaData {
			get {
				return m_meta_data;
			}
			set {
				// The cast throws if the row is given data of another bar type.
				m_meta_data = (BarMetaData)value;
				GuildRoomSeedItemElement seed_item = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find (m_meta_data.seed_id);
				// An unknown seed id leaves the label as it was.
				if (seed_item != null) {
					m_name_label.text = seed_item.name;
				}
			}
		}
	}
}
