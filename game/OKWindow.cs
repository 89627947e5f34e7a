/*
 * One-button message dialog created from a prefab under the 2D UI root. The OK button or the back
 * key hides it, and when the auto-destroy flag is set, hiding also destroys it. SetText,
 * SetButtonText and SetModal adjust the dialog after it is created.
 */
using UnityEngine;
using System.Collections.Generic;

public class OKWindow : UiPanelControl
{
	//	true:Disableになったらこのオブジェクトを破棄する
	private bool m_AutoDestroyFlag = false;

	//	メッセージのロード
	private UILabel	m_MsgLabel;

	//	TextMeshのtextEncoding機能の有効化
	public bool EnableSupportEncoding
	{
		// Reads and writes the label cached in Awake.
		set { m_MsgLabel.supportEncoding = value; }
		get	{ return m_MsgLabel.supportEncoding; }
	}

	public static OKWindow Create()
	{
		var panel = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		// The component is added at runtime, so on an active object Awake runs during AddComponent
		// and finds the Message label and OK button by child name before Create returns.
		return panel.AddComponent<OKWindow>();
	}

	protected override void Awake()
	{
		base.Awake();

		m_MsgLabel = gameObject.transform.Find("Message").GetComponent<UILabel>();

		//	イベント設定
		var	componentObj = (new List<GameObject>(2) {gameObject.transform.Find("OKButton").gameObject}).ToArray();
		// The OK button is the only focus target, handled in cursor mode.
		UIFocusableComponent.CreateAndSetFocus(componentObj, UIFocusableComponent.OperationMode.CURSOR, gameObject);
	}

	// データ設定
	public void SetText(string in_title, string in_message)
	{
		// 引数の文字列を設定
		gameObject.transform.Find("TitleLabel").GetComponent<UILabel>().text = in_title;
		gameObject.transform.Find("Message").GetComponent<UILabel>().text = in_message;
	}

	public void SetText(string in_title, string in_message, UIWidget.Pivot pivot, Vector3 msgPos)
	{
		// 引数の文字列を設定
		gameObject.transform.Find("TitleLabel").GetComponent<UILabel>().text = in_title;
		UILabel msgLabel = gameObject.transform.Find("Message").GetComponent<UILabel>();
		msgLabel.text = in_message;
		msgLabel.pivot = pivot;
		msgLabel.transform.localPosition = msgPos;
	}


	// ボタンのテキストの差し替え
	public void SetButtonText(string Text)
	{
		gameObject.transform.Find("OKButton/Label").gameObject.GetComponent<UILabel>().text = Text;
	}

	// 背景をモーダルに変更
	public void SetModal()
	{
		// 背景のBoxColliderのサイズを画面よりちょっと大きめに変更する（背景をクリックさせない）
		GameObject back = gameObject.transform.Find("Back").gameObject;
		// The back collider is sized to 1.5 times the UI root in each direction after dividing out
		// the back's scale. For example, a root 1280 wide with a back scale of 2 gives 960 local
		// units, which is 1920 in root units.
		back.GetComponentInChildren<BoxCollider>().size = new Vector3(GameSystemBase.UIRootWidth / back.transform.localScale.x * 1.5f,
			GameSystemBase.UIRootHeight / back.transform.localScale.y * 1.5f, 1);

		// ウィンドウが、三次元キャラクタより手前に表示されるよう、Z座標を調整する
		Vector3	UIPos = this.gameObject.transform.position;
		// Z is set in world space and multiplied by the window's own scale, so the -600 offset
		// holds in local terms.
		UIPos.z = -600 * this.gameObject.transform.lossyScale.z;
		this.gameObject.transform.position = UIPos;
	}

	public void SetAutoDestroyFlag(bool enable)
	{
		m_AutoDestroyFlag = enable;
	}

	public override void OnChildClick(GameObject component)
	{
		if(component.name == "OKButton")
		{
			gameObject.SetActive(false);
		}
	}

	public override void OnBackKey()
	{
		gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		// Only when the flag is set does hiding destroy the window, whether the hiding comes from
		// the OK button, the back key or any other disable.
		if(m_AutoDestroyFlag)
		{
			Destroy(gameObject);
		}
	}
}
