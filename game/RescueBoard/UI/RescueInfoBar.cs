/*
 * Labels for one rescue-board row: room name, player count and creator. Index holds the row's
 * position in the controller's filtered room list.
 */
using UnityEngine;
using RescueBoard.Ctrl;
namespace RescueBoard.UI {
	public class RescueInfoBar : MonoBehaviour {

		[SerializeField]
		private UILabel roomNameLabel;

		[SerializeField]
		private UILabel numLabel;

		[SerializeField]
		private UILabel roomCreatorNameLabel;

		public UILabel RoomNameLabel {
			get {
				return this.roomNameLabel;
			}
		}

		public UILabel NumLabel {
			get {
				return this.numLabel;
			}
		}

		public UILabel RoomCreateNameLabel {
			get {
				return this.roomCreatorNameLabel;
			}
		}

		public int Index { get; set; }

	}
}
