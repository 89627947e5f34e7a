/*
 * Detail panel for renting a guild facility. SetFacilityInfo sets the name, rank, experience, day
 * limits and the daily cost. SetGP stores the guild points the guild owns. Each change of the day
 * counter, and each of those two setters, goes through CounterCallBack. CounterCallBack refreshes
 * the day and cost labels and reports days, cost and owned points to call_back. The cost comes
 * from CommonApi.CalculateGuildFacilityRentalGP.
 */
#pragma warning disable 1591
using System;
using UnityEngine;

namespace GuildRoom
{

	public class FacilityDetailUI : MonoBehaviour
	{
		[ SerializeField ]
		private UILabel m_title_label;	// 施設名
		[ SerializeField ]
		private UILabel m_rank_label;	// 施設ランク
		[ SerializeField ]
		private UILabel m_description_label;	//施設説明
		[ SerializeField ]
		private CountUpDown m_counter;	// 期間選択
		[ SerializeField ]
		private UILabel m_period_label;	//期間
		[ SerializeField ]
		private UILabel m_time_label;	//＊＊＊日間
		[ SerializeField ]
		private UILabel m_need_gp_label;	//必要ギルドポイント：
		[ SerializeField ]
		private UILabel m_need_gp_value_label;	//＊＊＊
		[ SerializeField ]
		private UILabel m_possession_gp_label;	//所有ギルドポイント
		[ SerializeField ]
		private UILabel m_possession_gp_value_label;	//＊＊＊

		/// <summary>
		/// Taken from the facility's cost; it stays 0 until SetFacilityInfo succeeds.
		/// </summary>
		private int m_rental_gp_par_day;	// 一日当たりの賃貸ギルドポイント
		private long m_now_gp;				// 現在のギルドポイント数

		/// <summary>
		/// Arguments are rental days, required points and owned points.
		/// </summary>
		private Action< int, int, long >	m_call_back;

		public Action< int, int, long > call_back
		{
			set
			{
				m_call_back	= value;
			}
		}

		void Start()
		{
			m_period_label.text			= StringTable.GetStringTable( ( StringTable.TableData )( 4663 ) );	//期間
			m_need_gp_label.text		= StringTable.GetStringTable( ( StringTable.TableData )( 797 ) );	//必要ギルドポイント：
			m_possession_gp_label.text	= StringTable.GetStringTable( ( StringTable.TableData )( 798 ) );	//所有ギルドポイント

			// The counter is wired in Start; the setters call CounterCallBack directly, so they
			// work before this.
			m_counter.call_back	= CounterCallBack;
		}

		public void SetFacilityInfo( Facility facility_info )
		{
			// 施設情報
			GuildRoomFacilityElement fac = facility_info.facility_element;

			// With no facility entry for the id, the panel keeps its earlier contents.
			if ( fac == null )
			{
				return;
			}

			// ランク計算
			GuildRoomFarmLevelUpElement current_level_element = fac.GetLevelUpTableInExp( facility_info.exp );
			
			// Level 0 is used when no level-up row matches the current experience.
			int current_level = 0;	// レベル0を参照しているのを発見。０以下は他参照を考えても表示しないので、ここは０でいい。
			if ( current_level_element != null )
			{
				current_level = current_level_element.level;
			}

			m_title_label.text		= fac.name;
			m_description_label.text= fac.description;

			// The counter starts at the minimum rental length.
			m_counter.min			= fac.min_rental_day;
			m_counter.max			= fac.max_rental_day;
			m_counter.now_value		= fac.min_rental_day;

			m_rental_gp_par_day		= fac.cost;

			// The target experience is the next level's threshold. If no next row exists, the
			// current row's threshold is used; with neither it is 0. For example, if level 3 has
			// no level 4 row, the label shows the experience over level 3's own threshold.
			GuildRoomFarmLevelUpElement next_level_element = fac.GetLevelUpTableInLevel( current_level + 1 );
			
			int next_exp = 0;
			if ( next_level_element != null )
			{
				next_exp = next_level_element.exp;
			}
			else if ( current_level_element != null )
			{
				next_exp = current_level_element.exp;
			}

			m_rank_label.text		= string.Format( StringTable.GetStringTable( ( StringTable.TableData )( 4662 ) ), current_level, facility_info.exp, next_exp );	// "Lv.{0}  経験値：{1}/{2}";

			// Refreshes the labels and notifies the listener for the starting day count.
			CounterCallBack( m_counter.now_value );
		}

		public void SetGP( long gp )
		{
			m_possession_gp_value_label.text	= string.Format( StringTable.GetStringTable( ( StringTable.TableData )( 799 ) ), gp );
			m_now_gp	= gp;

			// Recomputes with the new balance so the cost colour and the callback values stay
			// current.
			CounterCallBack( m_counter.now_value );
		}

		private void CounterCallBack( int rentalDay )
		{
			UpdateLabelInfo( rentalDay );

			// 必要ギルドポイント算出
			int use_gp	= CommonApi.CalculateGuildFacilityRentalGP( m_rental_gp_par_day, rentalDay );

			if (m_call_back != null)
			{
				m_call_back(rentalDay, use_gp, m_now_gp);
			}
		}

		private void UpdateLabelInfo( int rentalDay )
		{
			// ＊＊＊日間
			m_time_label.text	= string.Format( StringTable.GetStringTable( ( StringTable.TableData )( 4664 ) ), rentalDay );

			// 必要ギルドポイント算出
			int use_gp			= CommonApi.CalculateGuildFacilityRentalGP( m_rental_gp_par_day, rentalDay );
			m_need_gp_value_label.text	= string.Format( StringTable.GetStringTable( ( StringTable.TableData )( 799 ) ), use_gp );	//＊＊＊

			Color setColor	= Color.white;

			// 所有ギルドポイントが必要ギルドポイントを下回っていたとき、色を変更
			if ( use_gp > m_now_gp )
			{
				setColor	= Color.red;
			}

			m_need_gp_value_label.color	= setColor;
		}

		public GameObject[] GetFocusObjects()
		{
			return m_counter.GetFocusObjects();
		}
	}
}
