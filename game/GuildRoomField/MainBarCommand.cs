/*
 * Runs when a plot row is picked. It records the plot on the select-frame manager, then shows one
 * of the three right-hand panels according to the plot's state. For a harvestable plot with no
 * harvest items loaded, it first asks the harvest manager to refresh and fills the harvest panel
 * in the callback.
 */
using UnityEngine;

namespace GuildRoomField{
	public class MainBarCommand : IBarCommand{
		// 収穫ウィンドウ
		HarvestWindow m_harvest_window;
		// 詳細ウィンドウ
		DetailWindow m_detail_window;
		//フレーム選択
		EmptyWindow m_empty_window;
	
		// 現在の状況プロパティ用
		ISelectFrameManager m_select_frame_manager;
		// 収穫実行用プロパティ
		IHarvestManager m_harvest_manager;

		public MainBarCommand(HarvestWindow harvest_window, DetailWindow detail_window, EmptyWindow empty_window){
			m_harvest_window = harvest_window;
			m_detail_window = detail_window;
			m_empty_window = empty_window;
		}

		/// <summary>
		/// 今の状況をセットするためのプロパティ
		/// </summary>
		/// <value>The save item id.</value>
		public ISelectFrameManager select_frame_manager{ set{m_select_frame_manager = value;} }

		/// <summary>
		/// 収穫マネージャプロパティ
		/// </summary>
		/// <value>The harvest manager.</value>
		public IHarvestManager harvest_manager{set{m_harvest_manager = value;}}

		/// <summary>
		/// 実行
		/// </summary>
		/// <param name="bar">Bar.</param>
		public void Execute(BarBase bar){
			MainBar.BarMetaData meta_data = (MainBar.BarMetaData)bar.MetaData;
			// select_frame_manager must be set before any row runs this command.
			m_select_frame_manager.situation = meta_data.situation;
			// 状態で切り替え
			bool is_harvest = false;
			bool is_detail = false;
			bool is_empty = false;
			// Per the case comments, state 1 is empty, 2 is growing and 3 is harvestable. Any
			// other value leaves all three panels hidden.
			switch(meta_data.situation.state){
			// 何もなかった場合
			case 1:
				is_empty = true;
				break;
			// まだ育ちきっていなかった場合
			case 2:
				is_detail = true;
				m_detail_window.SetFrameSituation(meta_data.situation);
				break;
			// 収穫できる場合
			case 3:
				is_harvest = true;
				// Without a harvest manager, the panel is filled from whatever the situation
				// already holds.
				if (m_harvest_manager != null) {
					//収穫アイテムを更新するかどうか
					if(meta_data.situation.harvest_items.Count == 0){
						//更新
						m_harvest_manager.UpdateAcceptItems(result => { 
							// The harvest panel is shown immediately below and is filled when the
							// refresh answers. The result value is not checked.
							m_harvest_window.SetFrameSituation(meta_data.situation);
						});

					}else{
						//更新しない
						m_harvest_window.SetFrameSituation(meta_data.situation);
					}
				}else{
					m_harvest_window.SetFrameSituation (meta_data.situation);
				}
				break;
			}
			// Exactly one flag is true for states 1 to 3, so only the matching panel stays active.
			m_harvest_window.gameObject.SetActive (is_harvest);
			m_detail_window.gameObject.SetActive (is_detail);
			m_empty_window.gameObject.SetActive (is_empty);
		}

	}

}
