/*
 * Result of a successful creation (recycling, avatar recycling): the title, the message and the
 * item made with its amount (LabelSet). Its buttons answer OK, RETRY ("one more", labelled by
 * OneMoreButtonLabeltext) and CHANGE (back to the categories; CategoryButtonOff hides it); the
 * back key answers OK. The answer goes to the callback and the window destroys itself.
 * WindowReposition puts it back in the middle of the screen.
 */
using System;
using UnityEngine;

public class CreateSuccessWindow : UiPanelControl
{
	public const string kResourcePath = "ui/CreateWindow/CreateSuccessWindow";

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_MessageLabel;
	[SerializeField]
	UILabel m_ItemNameLabel;
	[SerializeField]
	GameObject m_ItemIconRoot;
	[SerializeField]
	GameObject m_OkButton;
	[SerializeField]
	GameObject m_OneMoreButton;
	[SerializeField]
	UILabel m_OneMoreButtonLabel;
	[SerializeField]
	GameObject m_CategoryButton;

	Action<GameConstants.WindowResult> m_Result;
	ItemIcon m_ItemIcon;

	public string OneMoreButtonLabeltext
	{
		set { m_OneMoreButtonLabel.text = value; }
	}

	public static CreateSuccessWindow Create(Action<GameConstants.WindowResult> res)
	{
		CreateSuccessWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<CreateSuccessWindow>();
		window.m_Result = res;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_OkButton);
		AddRedirectComponentToChild(m_OneMoreButton);
		AddRedirectComponentToChild(m_CategoryButton);
		m_ItemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
	}

	public void LabelSet(string title, string message, ItemElement item, int amount)
	{
		m_TitleLabel.text = title;
		m_MessageLabel.text = message;
		m_ItemIcon.SetItemInfo(item);
		m_ItemNameLabel.text = item != null ? item.jpName + " x" + amount : string.Empty;
	}

	/// <summary>画面の中央へ戻す</summary>
	public void WindowReposition()
	{
		transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
	}

	public void CategoryButtonOff()
	{
		m_CategoryButton.SetActive(false);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_OkButton)
		{
			End(GameConstants.WindowResult.OK);
		}
		else if (component == m_OneMoreButton)
		{
			End(GameConstants.WindowResult.RETRY);
		}
		else if (component == m_CategoryButton)
		{
			End(GameConstants.WindowResult.CHANGE);
		}
	}

	public override void OnBackKey()
	{
		End(GameConstants.WindowResult.OK);
	}

	void End(GameConstants.WindowResult result)
	{
		Destroy(gameObject);
		if (m_Result != null)
		{
			m_Result(result);
		}
	}
}
