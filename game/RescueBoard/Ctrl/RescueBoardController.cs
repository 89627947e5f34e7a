/*
 * Drives the rescue board. Awake builds the window and wires its buttons, and Start creates a pool
 * of ten row bars and then loads the list. A refresh downloads relief rooms, keeps those with
 * joined players whose quest the player has cleared or accepted, resets to page 1 and fills the
 * page's bars with each creator's name. Clicking a bar hides the board and asks whether to join,
 * view the creator's profile or go back. Close invokes OnClose and destroys the window and the
 * controller.
 */
using RescueBoard.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RescueBoard.Ctrl {
	public class RescueBoardController : MonoBehaviour {

		//-----初期設定-----

		private RescueBoardWindow boardWindow;

		/// <summary>
		/// The pool is reused for every page. Bar i always shows the i-th row of the current page.
		/// </summary>
		private List<RescueInfoBar> rescueInfoBarList = new List<RescueInfoBar>();

		private List<ReliefListResponsePacket.ReliefInfo> rescuePacketList = new List<ReliefListResponsePacket.ReliefInfo>();

		/// <summary>
		/// This flag is set for the whole refresh, so an Update click during it is ignored rather
		/// than clearing the list while it is being filled.
		/// </summary>
		private bool doProcess = false;

		public event System.Action OnClose = () => { };

		/// <summary>
		/// 作成処理
		/// </summary>
		public static RescueBoardController Create(System.Action onClose) {
			var controllerObject = new GameObject();

			var ctrl = controllerObject.AddComponent<RescueBoardController>();
			// AddComponent on this active new object has already run Awake, so the window exists
			// before this assignment replaces the default no-op handler.
			ctrl.OnClose = onClose;
			return ctrl;
		}


		//初回読み込み時に呼ばれます
		private void Awake() {

			//UIを作成
			this.boardWindow = RescueBoardWindow.Create();

			//テキスト設定
			this.SettingText();

			//ボタンの挙動設定
			this.boardWindow.OnCloseButtonClick += this.Close;
			this.boardWindow.OnUpdateButtonClick += () => { this.StartCoroutine(this.RefreshRescueInfoList()); };

			//バー選択時
			this.boardWindow.ScrollBarPanel.BarClickFunc = this.OnBarClick;

			// Page changes redraw the bars from the list already downloaded. They neither request
			// the list again nor check doProcess.
			this.boardWindow.BarPageCtrl.UpdateFunc = (page) => { this.StartCoroutine(this.UpdateBarList()); } ;
		}

		/// <summary>
		/// 開始時
		/// </summary>
		IEnumerator Start() {

			// The bars must exist before the first refresh, because UpdateBarList indexes
			// rescueInfoBarList directly.
			this.CreateSelectBar();

			//救済情報を受取り更新
			yield return this.RefreshRescueInfoList();

		}


		/// <summary>
		/// テキスト設定
		/// </summary>
		private void SettingText() {
			this.boardWindow.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.relief_title);
			this.boardWindow.UpdateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.relief_roomUpdate);
			this.boardWindow.CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.cancel);

			this.boardWindow.TitleRescueInfo.RoomNameLabel.text = StringTable.GetStringTable(StringTable.TableData.relief_roomName);
			this.boardWindow.TitleRescueInfo.NumLabel.text = StringTable.GetStringTable(StringTable.TableData.relief_maxPeople);
			this.boardWindow.TitleRescueInfo.RoomCreateNameLabel.text = StringTable.GetStringTable(StringTable.TableData.relief_creater);
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		private void Close() {

			// OnClose runs before anything is destroyed. The window check uses Unity's null test,
			// which is false if the window was already destroyed.
			this.OnClose();
			if (this.boardWindow) {
				Destroy(this.boardWindow.gameObject);
			}
			Destroy(this.gameObject);
		}

		private static readonly int BAR_MAX = 10;

		/// <summary>
		/// バーを作成します
		/// </summary>
		private void CreateSelectBar() {

			var scrollBarPanel = this.boardWindow.ScrollBarPanel;

			var perfab = (GameObject)Resources.Load("ui/RescueBoard/RescueInfoBar");

			for (var i = 0; i < BAR_MAX; i++) {

				var tmpBar = CommonApiBase.CreatePreUI(perfab, scrollBarPanel.BarRoot.transform).GetComponent<RescueInfoBar>();

				scrollBarPanel.AddBar(tmpBar.gameObject);
				tmpBar.gameObject.SetActive(false);

				this.rescueInfoBarList.Add(tmpBar);

			}

			//更新
			scrollBarPanel.BarRoot.Reposition();
		}

		/// <summary>
		/// 連絡待ちルームのリストを更新
		/// </summary>
		private IEnumerator RefreshRescueInfoList() {

			if (this.doProcess) {
				yield break;
			}
			this.doProcess = true;

			//リストを取得
			yield return this.GetRescueInfoList();

			//バーリストを更新
			yield return this.UpdateBarList();

			this.boardWindow.SetFocusComponent();			

			this.doProcess = false;

		}

		private IEnumerator GetRescueInfoList() {
			rescuePacketList.Clear();

			CommonUtilBase.CreateConnectDialog();
			yield return
				NetManager.inst.ExchangePacket<ReliefListResponsePacket>(
					(list) => {
						if (list.infoS.Length <= 0) { return; }
						for (int i = 0; i < list.infoS.Length; i++) {
							ReliefListResponsePacket.ReliefInfo info = list.infoS[i];
							if (info.currentJoin <= 0) {								
								continue;
							}
							// A room is kept only if its quest is among the player's cleared or
							// accepted quests. Failing both checks skips it.
							if(!GameSystem.inst.questManager.ContainsClearedQuest(info.questNo)
									&& !GameSystem.inst.questManager.ContainsAcceptedQuest(info.questNo)) {
								continue;
							}
							rescuePacketList.Add(list.infoS[i]);
						}
					}, new ReliefListRequestPacket(), 10f);

			CommonUtilBase.DeleteConnectDialog();

			var pageCtrl = this.boardWindow.BarPageCtrl;
			// Paging is recomputed from the filtered count, not the server's count, and the view
			// jumps back to page 1.
			pageCtrl.CalcMaxPage(this.rescuePacketList.Count, BAR_MAX);
			pageCtrl.NowPage = 1;
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		private IEnumerator UpdateBarList() {

			// For example, with 23 kept rooms and NowPageAsIdx 2, index starts at 20. Bars 0-2
			// show rooms 20-22, and bars 3-9 are hidden.
			var index = this.boardWindow.BarPageCtrl.NowPageAsIdx * BAR_MAX;

			for (int i = 0; i < BAR_MAX; i++ , index++) {
				if (index < this.rescuePacketList.Count) {
					//バーの情報を更新
					var info = this.rescueInfoBarList[i];
					var packet = this.rescuePacketList[index];

					// The bar stores its absolute list position, so a later click can find its
					// packet in rescuePacketList.
					info.Index = index;


					var ele = GlobalResources.GLOBAL_RESOURCES.questData.find(packet.questNo);

					if (info) {
						info.RoomNameLabel.text = ele.quest_name;
					}

					info.NumLabel.text = string.Format("{0}/{1}", packet.currentJoin, packet.maxJoin);

					//キャラクター情報から名前を表示する
					yield return CommonApi.GetCharacterProfileStart(
						(dst) => {
							info.RoomCreateNameLabel.text = dst.character_name;
						}, packet.createCharacterNo);

					//表示を有効に
					this.rescueInfoBarList[i].gameObject.SetActive(true);
				} else {
					//無効に
					this.rescueInfoBarList[i].gameObject.SetActive(false);
				}
			}
			//更新
			this.boardWindow.ScrollBarPanel.BarRoot.Reposition();

			this.boardWindow.ScrollBarPanel.ScrollReset();
		}

		void OnBarClick(GameObject barObject) {
			var bar = barObject.GetComponent<RescueInfoBar>();
			this.StartCoroutine(this.CheckDoRescue(bar));
		}

		/// <summary>
		/// 参加するか確認
		/// </summary>
		private IEnumerator CheckDoRescue(RescueInfoBar rescueinfo) {
			// The board stays hidden until a branch below shows it again. The profile branch
			// relies on re-entering this coroutine.
			this.boardWindow.gameObject.SetActive(false); //処理中はUIOFF

			sbyte nextAction = 0;

			YesNoWindowWithButton yesNoUi = YesNoWindowWithButton.Create((result) => {
				nextAction = result;
			});
			yesNoUi.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.reliuf_rescure_check_title)
							, string.Format(StringTable.GetStringTable(StringTable.TableData.reliuf_rescure_check_message)
													, rescueinfo.RoomCreateNameLabel.text
													, rescueinfo.RoomNameLabel.text));
			yesNoUi.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.reliuf_sya_statas)
					, StringTable.GetStringTable(StringTable.TableData.no)
					, StringTable.GetStringTable(StringTable.TableData.yes));

			// The wait lasts until the dialog is destroyed, since a destroyed Unity object
			// converts to false.
			yield return new WaitWhile(() => yesNoUi);


			// A result of 2 opens the creator's profile and, on Back or Close, repeats this
			// confirmation. A result of 1 starts the rescue. A result of 0, or any other value,
			// just shows the board again.
			switch (nextAction) {
				case 2: {
						FriendProfileExec.Create((result) => {
							if (result == FriendManager.Result.Back || result == FriendManager.Result.Close) {
								//もどる
								this.StartCoroutine(CheckDoRescue(rescueinfo));
							}
						}, rescuePacketList[rescueinfo.Index].createCharacterNo);
					}
					break;
				case 1: {
						this.StartCoroutine(this.StartRescueProcess(this.rescuePacketList[rescueinfo.Index]));
					}
					break;
				case 0:
				default: {
						this.boardWindow.gameObject.SetActive(true);
					}
					yield break;
			}
		}

		/// <summary>
		/// 救済開始
		/// </summary>
		private IEnumerator StartRescueProcess(ReliefListResponsePacket.ReliefInfo info) {
			// Starting at the busy result means that if the callback never assigns apiResult, the
			// coroutine ends as if the player were busy, without a message.
			ServerApiResult apiResult = ServerApiResult.e_reliefmoveMapPlayerBusy;

			CommonUtilBase.CreateConnectDialog();
			CommonUtilBase.DeleteConnectDialog();
			yield return
				NetManager.inst.ExchangePacket<ReliefMoveMapResponsePacket>(
					(response)=> {
						apiResult = response.result;
					}, 
					new ReliefMoveMapRequestPacket(info.crossFieldNo,info.baseFieldNo,info.portNo, info.room_uid), 10f);
			if (apiResult == ServerApiResult.e_reliefmoveMapPlayerBusy) {
				yield return null;
				yield break;
			}

			OkWindowExec okw = OkWindowExec.Create(
				(result)=> {
				}, 
				StringTable.GetStringTable(StringTable.TableData.relief_rescure_title),
				StringTable.GetStringTable(StringTable.TableData.relief_rescure_OK_message)
			);
			yield return new WaitWhile(() => okw);

			this.boardWindow.gameObject.SetActive(true);
			yield return null;
		}
	}
}
