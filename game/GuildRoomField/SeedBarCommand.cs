/*
 * Runs when an owned seed is picked. It stores the seed's id and uid on the plant manager and
 * points the decision button at the next window.
 */
using UnityEngine;

namespace GuildRoomField
{
	public class SeedBarCommand: IBarCommand{

		IPlantManager m_plant_manager;
		ChangeWindowComponent m_decision_command;

		public SeedBarCommand(IPlantManager plant_manager, ChangeWindowComponent decision_command){
			m_plant_manager = plant_manager;
			m_decision_command = decision_command;
		}

		public void Execute(BarBase bar){
			// With an amount of zero, the decision button goes to the no-seed warning instead of
			// planting. The manager still receives the id and uid.
			SeedBar.BarMetaData meta_data = (SeedBar.BarMetaData)bar.MetaData;
			//植えるためのIDのセット
			m_plant_manager.item_id = meta_data.seed_info.seed_id;
			//植える為のUIDのセット
			m_plant_manager.item_uid = meta_data.seed_info.item_uid;
			//種を持っているかどうか
			if (meta_data.seed_info.amount > 0) {
				//植えるウィンドウへ
				m_decision_command.next_window_type = GuildRoomWindowType.SET_ITEM;
			} else {
				//種ないよ警告
				m_decision_command.next_window_type = GuildRoomWindowType.FIELD_NONE_ITEM;
			}
		}
	}
}
