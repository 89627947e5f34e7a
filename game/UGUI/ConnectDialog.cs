/*
 * Unity UI version of the connecting dialog: the message is read and written through a Text
 * component, Destroy clears the shared instance before removing the object immediately, and
 * SetModal does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
	public class ConnectDialog : ConnectingDialogBase {

		[SerializeField] Text _messageText;
		private Text messageText { get { return _messageText; } }

		protected override string labelText {
			get { return messageText.text; }
			set { messageText.text = value; }
		}

		public override void Destroy() {
			Inst = null;
			DestroyImmediate(gameObject);    // workaround: オブジェクトが破棄されるより前に次の通信処理のためのダイアログが作られないように、タイミングをズラす
		}

		public override void SetModal() { }

	}
}
