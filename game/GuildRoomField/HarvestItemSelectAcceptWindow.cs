/*
 * Confirms taking one harvested item. Create builds the prefab, gives it the harvest manager, then
 * initializes it with the chosen item. When the player accepts, AcceptTask passes the chosen count
 * to the manager and waits on its server call behind a connecting dialog. The caller's callback
 * gets OK on success, and also after a failure dialog is dismissed. An isExecuting flag blocks a
 * second request while one is running.
 */
using UnityEngine;
using System.Collections;

namespace GuildRoomField
{

	// 収穫アイテム受け取りウィンドウ
	public class HarvestItemSelectAcceptWindow : ChallengeDungeonRewardAcceptWindow
	{
		// 収穫管理
		IHarvestManager m_harvest_manager;

		/// <summary>
		/// このウィンドウを作る
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="callback">閉じる用コールバック.</param>
		/// <param name="in_item">受け取るアイテム</param>
		/// <param name="harvest_manager">受け取りマネージャ</param>
		/// <param name="parent">父親</param>
 		public static HarvestItemSelectAcceptWindow Create(System.Action<GameConstants.WindowResult> callback, CatalogItemInfo in_item, IHarvestManager harvest_manager, GameObject parent)
		{
			HarvestItemSelectAcceptWindow window = CommonApiBase.CreateUi(parent, GameConstants.UI_ROOT_PATH, "ui/GuildRoomField/HarvestItemSelectAcceptWindow", false).GetComponent<HarvestItemSelectAcceptWindow>();
			// The manager must be set before Init, because the accept task reads it.
			window.harvest_manager = harvest_manager;
			window.Init(callback, in_item, 0);
			return window;
		}


		/// <summary>
		/// 収穫管理プロパティ
		/// </summary>
		/// <value>The harvest manager.</value>
		public IHarvestManager harvest_manager{ set{ m_harvest_manager = value; } }

		/// <summary>
		/// 受け取りタスク
		/// </summary>
		/// <returns>The task.</returns>
		/// <param name="to_garage">ガレージに送るかどうか</param>
		protected override IEnumerator AcceptTask(bool to_garage)
		{
			// Blocks repeated taps. The flag is not cleared here, because the window is destroyed
			// or hidden after one attempt.
			if (isExecuting)
			{
				yield break;
			}
			isExecuting = true;
			// now_count is the quantity picked in the inherited window. It is stored on the
			// manager before Accept runs.
			m_harvest_manager.accept_request_amount = now_count;
			// 収穫タスク
			ServerApiResult accept_result = ServerApiResult.error_other;
			CommonUtilBase.CreateConnectDialog();
			yield return m_harvest_manager.Accept(res => accept_result = res, to_garage);
			CommonUtilBase.DeleteConnectDialog();
			if (accept_result == ServerApiResult.success)
			{
				// 成功時
				window_result(GameConstants.WindowResult.OK);
				Destroy(gameObject);
			}else{
				// エラーメッセージ生成
				string error_message = StringTable.GetStringTable(StringTable.TableData.HARVEST_EXEC_ERROR_MESSAGE);
				// Over-limit and out-of-stock results get their own message, and to_garage picks
				// the storage variant. For example, an over-limit send to storage shows the garage
				// failure text.
				if (accept_result == ServerApiResult.error_exceeding_upper_limit || accept_result == ServerApiResult.error_not_enough_stock)
				{
					error_message = StringTable.GetStringTable(StringTable.TableData.HARVEST_ACCEPT_FAILED_MESSAGE);
					if (to_garage)
					{
						error_message = StringTable.GetStringTable(StringTable.TableData.HARVEST_ACCEPT_GARAGE_FAILED_MESSAGE);
					}
				}
				OKWindowWithMultiMessage.Create(
					() => {
					window_result(GameConstants.WindowResult.OK);
					Destroy(gameObject);
				},
					StringTable.GetStringTable(StringTable.TableData.HARVEST_WINDOW_TITLE),
					error_message
				);
				// The window is hidden rather than destroyed, so the dialog's OK callback can
				// still report the result and destroy it.
				gameObject.SetActive(false);
			}
		}

	}
}
