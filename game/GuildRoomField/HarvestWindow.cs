/*
 * Right-hand panel for a harvestable plot: it shows the seed name and the crop list, and its
 * harvest button switches windows. Awake attaches a ChangeWindowComponent targeting INFO to the
 * button, so SetWindowFactory must run after Awake. Start routes button clicks to this panel. The
 * panel forwards each click to any ButtonCommandComponent on the clicked object. The protected and
 * virtual members are there for subclasses to override.
 */
using UnityEngine;

namespace GuildRoomField{
	public class HarvestWindow : UiPanelControl{
		
		[SerializeField]
		UILabel m_title_label;
		[SerializeField]
		UILabel m_message_label;
		[SerializeField]
		UILabel m_items_label;
		[SerializeField]
		UILabel m_harvest_button_label;
		[SerializeField]
		GameObject m_scroll_collider;

		// タイトルテキストプロパティ
		protected string title_text{ set{m_title_label.text = value;} }
		// 案内テキストプロパティ
		protected string message_text{ set{m_message_label.text = value;} }
		// 収穫ボタンラベルプロパティ
		protected UILabel harvest_button_label{get{return m_harvest_button_label;}}

		protected override void Awake()
		{
			base.Awake();
			// The button is the label's parent. Its component switches the window's parent object,
			// with INFO as the target.
			m_harvest_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(transform.parent.gameObject, GuildRoomWindowType.INFO);
		}

		// ウィンドウファクトリーセット
		public void SetWindowFactory(IWindowFactory factory) {
			// Depends on the component added in Awake; before Awake, GetComponent finds nothing.
			m_harvest_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		protected virtual void Start()
		{
			m_harvest_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_message_label.text = StringTable.GetStringTable(StringTable.TableData.HARVEST_MESSAGE);
			m_harvest_button_label.text = StringTable.GetStringTable(StringTable.TableData.HARVEST_TITLE);
		}

		// 畑状況をセット
		public virtual void SetFrameSituation(FrameSituation situation){
			GuildRoomSeedItemElement seed_item = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find (situation.seed_id);
			// An unknown seed id leaves the previous title in place.
			if (seed_item != null) {
				m_title_label.text = seed_item.name;
			}
			//収穫物をセット
			string item_text = string.Empty;
			// Uses the same line format as the result window. Unknown item ids are skipped, and an
			// empty harvest list clears the label.
			foreach(HarvestInfo harvest_item in situation.harvest_items){
				ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(harvest_item.item_id);
				if(item == null){
					continue;
				}
				item_text += string.Format(StringTable.GetStringTable (StringTable.TableData.HARVEST_PLANT_ITEM), item.jpName, harvest_item.amount) + "\n";
			}
			m_items_label.text = item_text;
		}

		// 子供クリック処理
		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent> ();
			// Objects without a command component are ignored.
			if (command != null) {
				command.Execute ();
			}
		}

		// 表示可能なフォーカスリスト
		public virtual GameObject[] GetFocusObjects(){
			// The array order is the focus order: the scroll area first, then the harvest button.
			GameObject[] buttons = new GameObject[]{ m_scroll_collider, m_harvest_button_label.transform.parent.gameObject };
			return buttons;
		}

	}

}
