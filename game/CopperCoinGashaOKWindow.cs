/*
 * A modal message box with a title, a message and one OK button. Create builds it under the 2D UI
 * root, sets the texts and moves it to the given depth while keeping x and y. Awake labels the
 * button, routes its clicks back to this panel, sizes the background collider to the whole UI root
 * and gives key focus to the button. Closing only deactivates the object and never destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopperCoinGashaOKWindow : UiPanelControl {
	private static readonly string RESOURCE_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaOKWindow";

	private static readonly float DEFAULT_Z = -9f;

	// ========================================
	//		SerializeField
	// ========================================
	[SerializeField]
	private UISprite m_back_ground = null;
	[SerializeField]
	private UILabel m_title_label = null;
	[SerializeField]
	private UILabel m_message_label = null;
	[SerializeField]
	private UILabel m_ok_button_label = null;

	// ========================================
	//		Create
	// ========================================
	public static CopperCoinGashaOKWindow Create(string title_text, string message_text)
	{
		// Uses -9 as the z depth when the caller gives none.
		return Create (title_text, message_text, DEFAULT_Z);
	}

	public static CopperCoinGashaOKWindow Create(string title_text, string message_text, float z) {
		CopperCoinGashaOKWindow window = CreateUi ("UI Root (2D)", RESOURCE_PATH).GetComponent<CopperCoinGashaOKWindow>();
		window.m_title_label.text = title_text;
		window.m_message_label.text = message_text;

		Vector3 position = window.gameObject.transform.localPosition;
		window.gameObject.transform.localPosition = new Vector3 (position.x, position.y, z);

		return window;
	}

	// ========================================
	//		MonoBehaviourMessage
	// ========================================
	override protected void Awake() {
		base.Awake ();

		// 文字セット
		m_ok_button_label.text = StringTable.GetStringTable ((StringTable.TableData)10);

		// ボタン
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl> ().panelControll = this;

		// 画面外globalClickガード
		m_back_ground.gameObject.GetComponent<BoxCollider> ().size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);

		// The OK button is the only focusable object, so vertical navigation has nowhere else to
		// land.
		SetFocus ();
	}

	// ========================================
	//		Override
	// ========================================
	override public void OnChildClick(GameObject component) {
		// Any click routed from a child hides the window, and the OK button is the only child
		// given a routing component.
		gameObject.SetActive (false);
	}

	override public void OnBackKey() {
		gameObject.SetActive (false);
	}

	// ========================================
	//		Private
	// ========================================
	private void SetFocus() {
		List<GameObject> objects = new List<GameObject> ();
		objects.Add (m_ok_button_label.transform.parent.gameObject);

		UIFocusableComponent.CreateAndSetFocus (objects.ToArray (), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}
}
