/*
 * Bag side of the harvest selection pair. It is linked to HarvestItemSelectWindow through a setter
 * that also fills the base class's box reference. Closing checks whether harvested items remain
 * and asks for confirmation if any do. CloseWindow discards the harvest through the manager and
 * shows the close message titled with the field name. It then reopens frame selection and destroys
 * both windows. Setting the factory also replaces window_result, so every base-class result opens
 * frame selection.
 */
using UnityEngine;

namespace GuildRoomField
{
	/// <summary>
	/// 核選択カバンウィンドウ
	/// </summary>
	public class HarvestItemSelectBagWindow : ChallengeDungeonRewardBagWindow
	{
		public  static readonly string kResourcePath = "ui/GuildRoomField/HarvestItemSelectBagWindow";

		// 核選択リストウィンドウ
		HarvestItemSelectWindow m_harvest_item_select_window;
		//フィールド名
		string m_mightiness_name;
		// ウィンドウ閉じたときのメッセージ
		string m_close_message;
		// ウィンドウファクトリ
		IWindowFactory m_factory;
		//収穫管理
		IHarvestManager m_harvest_manager;
		/// <summary>
		/// 核選択リストウィンドウプロパティ
		/// </summary>
		/// <value>The harvest item select window.</value>
		public HarvestItemSelectWindow harvest_item_select_window{ set{
				m_harvest_item_select_window = value;
				// cd_reward_box is the base class's reference to the paired window, so both names
				// point at the same object.
				cd_reward_box = value;
			} }

		/// <value>The mightiness_name.</value>
		public string mightiness_name{ set{ m_mightiness_name = value;} }

		/// <summary>
		/// 閉じたときのメッセージ
		/// </summary>
		/// <value>The close message.</value>
		public string close_message{ set{m_close_message = value;} }

		/// <summary>
		/// ウィンドウファクトリープロパティ
		/// </summary>
		/// <value>The factory.</value>
		public IWindowFactory factory{
			set{ m_factory = value; 
				// The lambda ignores the result value, so every result leads to frame selection.
				window_result = result => m_factory.CreateWindow(GuildRoomWindowType.SELECT_FRAME);
			}
		}
		/// <summary>
		/// 収穫管理プロパティ
		/// </summary>
		/// <value>The harvest manager.</value>
		public IHarvestManager harvest_manager{set{m_harvest_manager = value;}}
		/// <summary>
		/// 閉じるボタンのタスク
		/// </summary>
		protected override void CloseButtonTask(){
			// ウィンドウを閉じる前に、収穫リストが何もないかを確認し0なら除き1以上なら確認をして閉じる
			if(!m_harvest_item_select_window.is_empty){
				// The player's choice arrives after the end of this method has hidden both
				// windows, so choosing No must reactivate them.
				YesNoWindowWithMultiMessage.Create(result => {
					// 戻る場合
					if(result){
						CloseWindow();
					}else{
						// 戻らない場合
						gameObject.SetActive(true);
						m_harvest_item_select_window.gameObject.SetActive(true);
					}
				} , StringTable.GetStringTable(StringTable.TableData.HARVEST_WINDOW_TITLE), StringTable.GetStringTable(StringTable.TableData.HARVEST_CLOSE_WINDOW_MESSAGE), StringTable.GetStringTable(StringTable.TableData.COMMON_OK_BUTTON), StringTable.GetStringTable(StringTable.TableData.COMMON_NO_BUTTON));
			}else{
				// 0の場合
				CloseWindow();
			}
			// Both windows are hidden in either branch. CloseWindow destroys them only later,
			// inside its dialog callback.
			gameObject.SetActive(false);
			m_harvest_item_select_window.gameObject.SetActive(false);
		}

		public void CloseWindow(){
			// AllDestroy finishes before the message appears. The factory and both windows are
			// touched only when OK is pressed.
			m_harvest_manager.AllDestroy(() => {
				OKWindowWithMultiMessage.Create(() => {
					m_factory.CreateWindow(GuildRoomWindowType.SELECT_FRAME);
					Destroy(gameObject);
					Destroy(m_harvest_item_select_window.gameObject);
				}, m_mightiness_name, m_close_message);
			});
		}
	}
}
