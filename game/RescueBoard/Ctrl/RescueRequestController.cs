/*
 * An overhead button for one room. When clicked, it sends a relief-settings request for the room
 * uid given to Create, shows a confirmation message, and then greys out its label and background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace RescueBoard.Ctrl {
	public class RescueRequestController : MonoBehaviour {

		[SerializeField]
		private UnityEngine.UI.Text rescueIconLabel;

		[SerializeField]
		private UnityEngine.UI.Image backSprite;

		private UnityEngine.UI.Button button
		{
			get { return this._button; }
		}

		[SerializeField]
		private UnityEngine.UI.Button _button;

		private bool done = false;
		private long roomUid = 0;

		public static RescueRequestController Create(long room_uid) {
			var ctrl = UGUI.UIUtil.CreateUI<RescueRequestController>("UGUI/OverheadPanel/RescueRequestButton", PlayerController.inst.overheadPanel.rectTransform);
			ctrl.roomUid = room_uid;
			return ctrl;
		}

		void Awake() {
			this.rescueIconLabel.text = StringTable.GetStringTable(StringTable.TableData.overheadPanel_rescueMessage);
			this.button.onClick.AddListener(this.OnClick);
		}

		/// <summary>
		/// クリックされた時の処理
		/// </summary>
		void OnClick() {
			// done is set when the request starts and is never cleared, so each button sends at
			// most one request, even if clicked again while waiting.
			if (this.done) { return; }
			this.StartCoroutine(this.RequestRescue());
		}


		private IEnumerator RequestRescue() {
			this.done = true;
			yield return
				NetManager.inst.ExchangePacket<ReliefSetingsResponsePacket>(
					(res) => {
						//nop
					}, 
					new ReliefSetingsRequestPacket(roomUid, true));

			OkWindowExec okw = OkWindowExec.Create(
				 (result) => {
					//nop
				},
				StringTable.GetStringTable(StringTable.TableData.overheadPanel_rescueMessage),
				StringTable.GetStringTable(StringTable.TableData.relief_request_message)
			);
			// The grey-out happens only after the OK window is destroyed. The request's response
			// is ignored.
			yield return new WaitWhile(() => okw);

			this.rescueIconLabel.color = Color.gray;
			this.backSprite.color = Color.gray;

		}

	}
}
