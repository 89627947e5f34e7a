/*
 * Right-hand panel for an empty plot: it lists the owned seeds, and its decision button goes on
 * to planting. Picking a seed (SeedBarCommand) records it on the plant manager and points the
 * decision button at the planting window, or at the no-seed warning when none is owned. The
 * decision button switches windows through a ChangeWindowComponent, so SetWindowFactory must run
 * after Awake. Clicks are forwarded to the clicked object's ButtonCommandComponent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
	public class EmptyWindow : UiPanelControl
	{
		[SerializeField]
		UILabel m_message_label;
		[SerializeField]
		UILabel m_decision_button_label;
		[SerializeField]
		BarListManager m_seed_list;

		ChangeWindowComponent m_decision_command;

		// 案内テキストプロパティ
		public string message_text { set { m_message_label.text = value; } }

		protected override void Awake()
		{
			base.Awake();
			m_decision_command = m_decision_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>();
			m_decision_command.Set(transform.parent.gameObject, GuildRoomWindowType.FIELD_NONE_ITEM);
		}

		// ウィンドウファクトリーセット
		public void SetWindowFactory(IWindowFactory factory)
		{
			m_decision_command.window_factory = factory;
		}

		// 種植えマネージャのセット（種を選んだ時のコマンドになる）
		public void SetPlantManager(IPlantManager plant_manager)
		{
			m_seed_list.bar_command = new SeedBarCommand(plant_manager, m_decision_command);
		}

		void Start()
		{
			m_decision_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_decision_button_label.text = StringTable.GetStringTable(StringTable.TableData.OK);
		}

		// 所持している種のセット（最初の種を選択する）
		public void SetSeeds(PossessionSeedInfo[] seeds)
		{
			SeedBar.BarMetaData[] datas = new SeedBar.BarMetaData[seeds.Length];
			for (int i = 0; i < seeds.Length; ++i)
			{
				datas[i] = new SeedBar.BarMetaData { seed_info = seeds[i] };
			}
			m_seed_list.meta_datas = datas;
			m_seed_list.FirstBarClick();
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

		// 表示可能なフォーカスリスト：種、決定ボタン
		public GameObject[] GetFocusObjects()
		{
			List<GameObject> objects = new List<GameObject>(m_seed_list.GetFocusObjects());
			objects.Add(m_decision_button_label.transform.parent.gameObject);
			return objects.ToArray();
		}
	}
}
