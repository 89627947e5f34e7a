/*
 * List side of the harvest selection. It shows the manager's accept_items as a paged list and is
 * paired with the bag window through a setter that also fills the base class's bag reference.
 * Picking an item hides both windows and opens the single-item accept window; on OK, the list and
 * bag are reloaded. The accept button takes everything at once. If anything fails, an error dialog
 * appears and both windows reload. If nothing fails, the successes become HarvestInfo entries, are
 * reported to quest progress, and are shown in a result window. Closing that window runs the bag
 * window's CloseWindow.
 */
using UnityEngine;
using System.Collections;

namespace GuildRoomField
{
	/// <summary>
	/// 核獲得窓リストウィンドウ
	/// </summary>
	public class HarvestItemSelectWindow : ChallengeDungeonRewardBoxWindow
	{
		public  static readonly string kResourcePath = "ui/GuildRoomField/HarvestItemSelectWindow";

		// 核選択カバンウィンドウ
		HarvestItemSelectBagWindow m_harvest_item_select_bag_window;

		// 収穫マネージャ
		IHarvestManager m_harvest_manager;

		/// <summary>
		/// 核選択リストウィンドウプロパティ
		/// </summary>
		/// <value>The harvest item select bag window.</value>
		public HarvestItemSelectBagWindow harvest_item_select_bag_window{ set{
				m_harvest_item_select_bag_window = value;
				cd_reward_bag = value;
			} }
		/// <summary>
		/// 収穫管理プロパティ
		/// </summary>
		/// <value>The harvest manager.</value>
		public IHarvestManager harvest_manager{ set{m_harvest_manager = value;} }

		/// <summary>
		/// 宝箱の中が空になったかどうか
		/// </summary>
		/// <value><c>true</c> if is empty; otherwise, <c>false</c>.</value>
		public bool is_empty{
			get{
				// A list that was never loaded counts as empty, so closing skips the confirmation.
				if(box_items == null){
					return true;
				}
				return box_items.Length == 0;
			}
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			title_text = StringTable.GetStringTable(StringTable.TableData.HARVEST_TITLE);
		}

		/// <summary>
		/// 情報更新
		/// </summary>
		/// <returns>The update.</returns>
		protected override IEnumerator InfoUpdate()
		{
			// Reloads from the manager and recomputes the page count before redrawing, so the bar
			// drawing uses the new page total.
			box_items = m_harvest_manager.accept_items;
			UpdateMaxPage();
			UpdateBar(bar_page_control.NowPage);
			yield break;
		}
		
		/// <summary>
		/// Selects the exec.
		/// </summary>
		/// <param name="in_item">In item.</param>
		protected override void SelectExec(CatalogItemInfo in_item)
		{
			// Rows whose item_no is zero or negative do nothing when picked.
			if(in_item.item_no <= 0)
			{
				return;
			}
			// The chosen item is stored on the manager before the accept window is created, so the
			// accept flow can read it.
			m_harvest_manager.accept_request_item = in_item;
			m_harvest_item_select_bag_window.gameObject.SetActive(false);
			gameObject.SetActive(false);
			// The window is parented to this window's parent rather than to this window, which is
			// about to be hidden.
			HarvestItemSelectAcceptWindow.Create(
				res => {
					m_harvest_item_select_bag_window.gameObject.SetActive(true);
					gameObject.SetActive(true);
					// A non-OK result only shows both windows again, without reloading.
					if(res == GameConstants.WindowResult.OK)
					{
						StartCoroutine(InfoUpdate());
						StartCoroutine(m_harvest_item_select_bag_window.Init());
					}
				}, in_item,m_harvest_manager,transform.parent.gameObject);
		}

		/// <summary>
		/// 子供のクリック
		/// </summary>
		/// <param name="component">Component.</param>
		public override void OnChildClick(GameObject component)
		{
			// Only the child named AcceptButton is handled; any other click does nothing here.
			switch(component.name){
			case "AcceptButton":
				AcceptAllTask();
				break;
			}
		}

		/// <summary>
		/// 受け取りボタンのタスク
		/// </summary>
		private void AcceptAllTask()
		{
			m_harvest_manager.AcceptAll(
				(success_items,failure_items) => {
				// A single failure is enough to show only the error dialog. The successful items
				// are not listed, and both windows reload to show what remains.
				if(failure_items.Length > 0){
					OKWindowWithMultiMessage.Create(
						() => {
							m_harvest_item_select_bag_window.gameObject.SetActive(true);
							gameObject.SetActive(true);
							StartCoroutine(InfoUpdate());
							StartCoroutine(m_harvest_item_select_bag_window.Init());
						},
					StringTable.GetStringTable(StringTable.TableData.HARVEST_ACCEPTS_FAILED),
					StringTable.GetStringTable(StringTable.TableData.HARVEST_ACCEPT_FAILED_MESSAGE)
					);
				}else{
					HarvestResultWindow window = CommonApiBase.CreateUi(transform.parent.gameObject, GameConstants.UI_ROOT_PATH, HarvestResultWindow.kResourcePath, false).GetComponent<HarvestResultWindow> ();
					HarvestInfo[] result_infos = new HarvestInfo[success_items.Length];
					// The loop runs backwards but fills the same index, so order matches
					// success_items. For example, two items produce infos [0] and [1] in their
					// original order.
					for (int i = result_infos.Length - 1; i >= 0; --i)
					{
						result_infos[i] = new HarvestInfo{
							item_id = success_items[i].item_no,
							amount = success_items[i].item_amount, 
						};
						SceneManager.questProgressManager.SetTargetItemInfo (result_infos [i].item_id, result_infos [i].amount);
					}
					window.SetHarvestResult (result_infos);

					// Closing the result window runs the bag's CloseWindow, which discards the
					// remaining harvest and returns to frame selection.
					window.callback = () => m_harvest_item_select_bag_window.CloseWindow();
				}
				// Runs in both outcomes, right after the dialog or the result window has been
				// created.
				m_harvest_item_select_bag_window.gameObject.SetActive(false);
				gameObject.SetActive(false);
			});
		}
	}
}
