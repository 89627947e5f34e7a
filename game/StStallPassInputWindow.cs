/*
 * Shows a modal password prompt and records how it was closed. Each time the window is enabled the
 * OK button is greyed out and unclickable, and OnSubmit enables it only while the input holds
 * text. OK stores the typed text in AnswerPass and sets IsOK, while Cancel and the back key clear
 * IsOK. All three close the prompt by deactivating its whole hierarchy, so IsOK and AnswerPass are
 * meant to be read after it goes inactive.
 */
using System.Collections.Generic;
using UnityEngine;

public class StStallPassInputWindow : UiPanelControl
{
	[SerializeField]
	private UIInput m_PassInput;
	[SerializeField]
	private UILabel m_TapMsgLabel;
	// ルート側にアクセスしないと動かなかったのでSerializeField
	[SerializeField]
	private UISlicedSprite m_Bg;
	[SerializeField]
	private BoxCollider m_Modal;
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_MsgLabel;
	//Widgetにアクセスするため分離
	[SerializeField]
	private UISlicedSprite m_OKButtonSprite;
	[SerializeField]
	private UILabel m_OKButtonLabel;
	[SerializeField]
	private BoxCollider m_OKButtonCollider;
	[SerializeField]
	private UILabel m_BackButtonLabel;

	/// <summary>
	/// Written only by the OK button, so after a cancel it still holds whatever an earlier OK
	/// stored.
	/// </summary>
	private string m_AnswerPass;
	private bool m_isOK;

	public string AnswerPass
	{
		get { return m_AnswerPass; }
		set { m_AnswerPass = value; }
	}

	protected override void Awake()
	{
		base.Awake();
		SetFocus();
	}

	public bool IsOK
	{
		get { return m_isOK; }
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "OKButton":
			m_isOK = true;
			m_AnswerPass = m_PassInput.text;
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			break;
		case "CancelButton":
			m_isOK = false;
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			break;
		case "PassInput":
			m_TapMsgLabel.enabled = false;
			break;
		}
	}
	
	public override void OnBackKey()
	{
		m_isOK = false;
		CommonUtilBase.SetActiveRecursively(gameObject, false);
	}

	private void Start()
	{
		var mane = StreetStallManager.inst;
		m_TitleLabel.text = mane.GetText(StreetStallManager.TEXT_KEY.BPI_TITLE);
		m_MsgLabel.text = mane.GetText(StreetStallManager.TEXT_KEY.BPI_MSG);
		m_OKButtonLabel.text = mane.GetText(StreetStallManager.TEXT_KEY.OK);
		m_BackButtonLabel.text = mane.GetText(StreetStallManager.TEXT_KEY.BACK);
		m_TapMsgLabel.text = StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.BPI_PLEASE_TAP);
	}

	private void OnEnable()
	{
		OKButtonOnOff(false);
	}

	/// <summary>
	/// Keeps the OK button in step with the input: empty text greys it out and shows the tap hint
	/// again, and any text enables it and hides the hint.
	/// </summary>
	private void OnSubmit()
	{
		if(m_PassInput.text.Length == 0)
		{
			OKButtonOnOff(false);
			m_TapMsgLabel.enabled = true;
		}
		else
		{
			OKButtonOnOff(true);
			m_TapMsgLabel.enabled = false;
		}
	}

	/// <summary>
	/// Greying alone would not block clicks, so the collider is switched together with the colours.
	/// </summary>
	private void OKButtonOnOff(bool isOn)
	{
		if(isOn)
		{
			m_OKButtonSprite.color = Color.white;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonCollider.enabled = true;
		}
		else
		{
			m_OKButtonSprite.color = Color.gray;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonCollider.enabled = false;
		}
	}

	/// <summary>
	/// The collider is 1.5 times the UI root size divided by the background's scale; e.g. root
	/// width 1280 with background scale x 2 gives 960 local units, which spans 1920, more than the
	/// screen.
	/// </summary>
	public void SetModal()
	{
		// 取得できないためサイズは決め打ち
		m_Modal.size = new Vector3(GameSystemBase.UIRootWidth / m_Bg.transform.localScale.x * 1.5f,
			GameSystemBase.UIRootHeight / m_Bg.transform.localScale.y * 1.5f, 1);

		// フォーカス取得のため合わせてプロンプトのzも変更
		Vector3 pos = gameObject.transform.position;
		// Multiplying -600 by lossyScale.z gives the same local depth at any root scale, placing
		// the prompt in front so it can take focus.
		pos.z = -600 * gameObject.transform.lossyScale.z;
		gameObject.transform.position = pos;
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.SELECT, gameObject);
	}

	/// <summary>
	/// List order is the focus order: input, OK button, back button, with each button taken as its
	/// label's parent object.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		var objList = new List<GameObject>();
		objList.Add(m_PassInput.gameObject);
		objList.Add(m_OKButtonLabel.transform.parent.gameObject);
		objList.Add(m_BackButtonLabel.transform.parent.gameObject);
		return objList;
	}
}
