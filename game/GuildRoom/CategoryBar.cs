/*
 * A category row in the guild room category picker. It shows the category name and, when a
 * furniture switching limit applies, the time left. The time is recomputed every frame, and the
 * row removes itself once the limit has passed.
 */
#pragma warning disable 1591
using System;
using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// カテゴリー選択画面用のカテゴリーバー
	/// </summary>
	public class CategoryBar : BarBase
	{
		/// <summary>
		/// Data for one row; category is 0 when no category element is attached.
		/// </summary>
		public class BarMetaData 
		{
			public GuildRoomHouseCategoryElement element;			// カテゴリデータ
			public DateTime? finish_time;							// 家具切り替え制限終了時間

			public int category
			{
				get
				{
					if ( element != null )
					{
						return element.category;
					}
					return 0;
				}
			}
		}

		[ SerializeField ]
		private UILabel m_name_label;
		[ SerializeField ]
		private UILabel m_time_label;

		private BarMetaData m_meta_data;

		/// <summary>
		/// The setter clears the time text first, so a row without finish_time never shows an old
		/// countdown. Any value other than a BarMetaData makes the cast throw. With a null element,
		/// the name and time labels are left untouched.
		/// </summary>
		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				m_time_label.text = string.Empty;

				m_meta_data = ( BarMetaData )value;
				if ( m_meta_data.element != null )
				{
					m_name_label.text = m_meta_data.element.name;

					if ( m_meta_data.finish_time != null )
					{
						m_time_label.text = CommonApi.GetRestTimeText( m_meta_data.finish_time.Value - DateTime.Now, true );
					}
				}
			}
		}

		/// <summary>
		/// Unlike the setter, this runs even when element is null. For example, a finish time 90 s
		/// ahead counts down on the label, and the row calls Remove on the first frame when the
		/// remaining time is 0 s or less.
		/// </summary>
		public void Update()
		{
			if ( m_meta_data != null && m_meta_data.finish_time != null )
			{
				// 制限時間のTimeSpan作成
				TimeSpan finish_time = m_meta_data.finish_time.Value - DateTime.Now;
				// 制限時間更新
				m_time_label.text = CommonApi.GetRestTimeText( finish_time, true );

				// 時間経過でバー削除
				if ( finish_time.TotalSeconds <= 0.0 )
				{
					Remove();
				}
			}
		}
	}
}
