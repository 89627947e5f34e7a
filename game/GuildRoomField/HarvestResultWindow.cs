/*
 * Summary dialog for an accept-all. SetHarvestResult writes one formatted line per known item. OK
 * or the back key runs the stored callback and destroys the window. Start fills the fixed title,
 * message and button texts.
 */
using UnityEngine;

namespace GuildRoomField{
	public class HarvestResultWindow : UiPanelControl{
		public  static readonly string kResourcePath = "ui/GuildRoomField/HarvestResultWindow";

		//タイトルラベル
		[SerializeField]
		UILabel m_title_label;
		//メッセージラベル
		[SerializeField]
		UILabel m_message_label;
		//結果ラベル
		[SerializeField]
		UILabel m_result_label;
		//OKボタンラベル
		[SerializeField]
		UILabel m_ok_button_label;

		System.Action m_callback;

		public System.Action callback{set{m_callback = value;}}

		//アクティブになった時に呼ばれる
		void Start(){
			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.HARVEST_WINDOW_TITLE);
			m_message_label.text = StringTable.GetStringTable(StringTable.TableData.HARVEST_RESULT_MESSAGE);
			m_ok_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK_BUTTON);
		}

		public void SetHarvestResult(HarvestInfo[] harvest_items){
			string item_text = string.Empty;
			foreach(HarvestInfo harvest_item in harvest_items){
				// Ids missing from the item data are skipped, so unknown items add no line. A list
				// of only unknown items gives an empty label.
				ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(harvest_item.item_id);
				if(item == null){
					continue;
				}
				// Each line is the item's jpName and amount in the shared format. For example, two
				// items give two newline-terminated lines.
				item_text += string.Format(StringTable.GetStringTable (StringTable.TableData.HARVEST_PLANT_ITEM), item.jpName, harvest_item.amount) + "\n";
			}
			m_result_label.text = item_text;
		}

		public override void OnChildClick (GameObject component)
		{
			// The OK button is found as the parent of its label and matched by object, not by
			// name.
			if (component == m_ok_button_label.transform.parent.gameObject) 
			{
				if(m_callback != null) {
					m_callback();
				}
				Destroy (gameObject);
			}
		}

		public override void OnBackKey ()
		{
			// The back key behaves like OK, so the callback runs however the window is closed.
			if(m_callback != null) {
				m_callback();
			}
			Destroy (gameObject);
		}
	}
}
