/*
 * Right-hand panel for a plot that is still growing: it shows the seed name and counts down to
 * the plot's finish time. Its button goes back to the plots through a ChangeWindowComponent
 * targeting SELECT_FRAME, so SetWindowFactory must run after Awake. Clicks are forwarded to the clicked object's
 * ButtonCommandComponent.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
	public class DetailWindow : UiPanelControl
	{
		[SerializeField]
		UILabel m_title_label;
		[SerializeField]
		UILabel m_time_label;
		[SerializeField]
		UILabel m_button_label;
		[SerializeField]
		GameObject m_scroll_collider;

		FrameSituation m_situation;

		protected override void Awake()
		{
			base.Awake();
			m_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(transform.parent.gameObject, GuildRoomWindowType.SELECT_FRAME);
		}

		// ウィンドウファクトリーセット
		public void SetWindowFactory(IWindowFactory factory)
		{
			m_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		void Start()
		{
			m_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE_WINDOW);
		}

		// 畑状況をセット
		public void SetFrameSituation(FrameSituation situation)
		{
			m_situation = situation;
			GuildRoomSeedItemElement seed_item = GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData.Find(situation.seed_id);
			if (seed_item != null)
			{
				m_title_label.text = seed_item.name;
			}
			Update();
		}

		// 残り時間
		void Update()
		{
			if (m_situation == null)
			{
				return;
			}
			TimeSpan delta = m_situation.finish_time - DateTime.Now;
			m_time_label.text = delta.TotalSeconds > 0 ? CommonApi.GetRestTimeText(delta, false) : StringTable.GetStringTable(StringTable.TableData.HARVEST_TITLE);
		}

		// 子供クリック処理
		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if (command != null)
			{
				command.Execute();
			}
		}

		// 表示可能なフォーカスリスト
		public GameObject[] GetFocusObjects()
		{
			return new GameObject[] { m_scroll_collider, m_button_label.transform.parent.gameObject };
		}
	}
}
