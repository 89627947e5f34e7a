/*
 * One row in the owned-seed list. Setting MetaData labels it with the seed name and the owned
 * amount, in the same format as harvest lines.
 */
using UnityEngine;

namespace GuildRoomField{
	/// <summary>
	/// シードバー
	/// </summary>
	public class SeedBar : HighlightBarBase {
		[SerializeField]
		UILabel m_name_label;

		/// <summary>
		/// バーのメタデータ作成
		/// </summary>
		public class BarMetaData{
			//状態
			public PossessionSeedInfo seed_info;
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
				GuildRoomSeedItemElement seed_item = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find (m_meta_data.seed_info.seed_id);
				if (seed_item != null) {
					// For example, a seed with amount 3 shows its name and 3. An unknown seed id
					// leaves the label unchanged.
					m_name_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.HARVEST_PLANT_ITEM), seed_item.name, m_meta_data.seed_info.amount);
				}
			}
		}
	}
}
