/*
 * One row in the plot list. Setting MetaData labels the row with the seed name, or with the none
 * text for an empty plot. Update counts down to the plot's finish time every frame. When the time
 * is up, it shows the harvest text and disables itself.
 */
using System;
using UnityEngine;

namespace GuildRoomField{
	/// <summary>
	/// メインバー
	/// </summary>
	public class MainBar : HighlightBarBase {
		[SerializeField]
		UILabel m_name_label;
		[SerializeField]
		UILabel m_time_label;

		/// <summary>
		/// バーのメタデータ作成
		/// </summary>
		public class BarMetaData{
			//状態
			public FrameSituation situation;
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
				m_meta_data = (BarMetaData)value;
				// Empty plots show the none text and no time, and Update skips them.
				if (m_meta_data.situation.is_empty) {
					m_name_label.text = StringTable.GetStringTable (StringTable.TableData.HARVEST_SELECT_NONE);
					m_time_label.text = string.Empty;
				} else {
					GuildRoomSeedItemElement seed_item = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find (m_meta_data.situation.seed_id);
					// An unknown seed id keeps the previous name label.
					if (seed_item != null) {
						m_name_label.text = seed_item.name;
					}
				}
			}
		}

		/// <summary>
		/// 現状シードの時間を取る
		/// </summary>
		void Update(){
			if(m_meta_data == null){
				return;
			}
			// 収穫しない部分は変更しない
			if (m_meta_data.situation.is_empty) {
				return;
			}
			// finish_time is compared against local DateTime.Now. For example, 90 seconds left is
			// shown as remaining-time text, and zero or less switches to the harvest text.
			TimeSpan delta = m_meta_data.situation.finish_time - DateTime.Now;
			if (delta.TotalSeconds > 0) {
				m_time_label.text = CommonApi.GetRestTimeText (delta, false);
			} else {
				m_time_label.text = StringTable.GetStringTable(StringTable.TableData.HARVEST_TITLE);
				// Disabling the component stops Update, so the harvest text stays on the label.
				enabled = false;
			}
		}
	}
}
