/*
 * Runs the daily consecutive login bonus window: one reward bar per configured day, with today's
 * bar stamped, followed by the notification window. Create fills in the response packet that Start
 * reads. Start builds the bars and sets m_scrollUpdate. From there Update steps through its flags:
 * focus today's bar, wait 0.5 s, animate its stamp, then open the notification window. Closing
 * that window clears m_backEventSkip, so the OK button and the back key can close everything. The
 * skip button closes both windows at any time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotifyLoginContinueWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_okButtonLabel;
	[SerializeField]
	private UILabel m_skipButtonLabel;
	[SerializeField]
	private ScrollBarPanel_lambda m_scrollBarPanel;
	[SerializeField]
	private GameObject m_skipButton;
	[SerializeField]
	ItemDescPanel  m_MassegePanel;
	
	LoginBonusGetResponsePacket m_responsePacket;

	GameObject[] m_rewardBars;

	GameObject m_selectBar;

	private UIFocusableComponent m_focusCom;

	/// <summary>
	/// While true, OnBackKey does nothing. The notification window's result callback clears it.
	/// </summary>
	private bool m_backEventSkip = true;

	private bool m_scrollUpdate = false;

	private bool m_animationStart = false;
	private float m_animationStartDelay = 0.0f;

	private bool m_windowDispStart;
	private float m_windowDispStartDelay;

	private GameObject m_barPrefab;

	private OkWindowLoginBonusNotify m_notifyWindow;
	public static NotifyLoginContinueWindow Create(LoginBonusGetResponsePacket response)
	{
		NotifyLoginContinueWindow notifyLoginContinueWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/LoginBonus/NotifyLoginContinueWindow").GetComponent<NotifyLoginContinueWindow>();
		// Set right after creation. Awake does not use the packet; Start, which runs later, does.
		notifyLoginContinueWindow.m_responsePacket = response;
		return notifyLoginContinueWindow;
	}
	
	protected override void Awake()
	{
		base.Awake();
		m_barPrefab = Resources.Load<GameObject>("ui/LoginBonus/LoginRewardBar");
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.LoginBonus);
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Yes);
		m_skipButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Skip);
		
		m_MassegePanel.SetTextNonScroll(StringTable.GetStringTable(StringTable.TableData.ContinueLoginContent) + "\n"+ StringTable.GetStringTable(StringTable.TableData.SkipNote));
	}
	
	IEnumerator Start()
	{
		// The packet's chain gain count becomes today's place in the period; 0 gains marks no bar
		// as cleared or selected.
		int gainNum = LoginBonusUtil.GetGainCount(m_responsePacket.dailyLoginBonusInfo.chainGainCount);
		
		m_rewardBars = new GameObject[GameConstants.LOGIN_DATE_SEVEN];
		m_selectBar = null;
		
		for (int i = 0; i < m_rewardBars.Length; i++)
		{
			// For example, with gainNum 3, days 1–3 are cleared and day 3 becomes the selected
			// bar.
			bool clear = (gainNum >= i + 1);
			int itemId = GlobalResources.GLOBAL_RESOURCES.constData.GetEverydayLoginBonus(i + 1);
			// Days with no configured item get no bar, and their slot in the array stays null.
			if (itemId <= 0)
			{
				continue;
			}

			ItemElement loginBonusItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemId);

			GameObject obj = CommonApiBase.CreatePreUI(m_barPrefab, m_scrollBarPanel.BarRoot.transform);
			if (obj != null)
			{
				LoginRewardBar bar = obj.GetComponent<LoginRewardBar>();
				bar.SetInfo(i + 1, loginBonusItem.jpName, 1, clear);
				m_rewardBars [i] = obj;

				m_scrollBarPanel.AddBar(obj);

				if (gainNum == i + 1)
				{
					m_selectBar = m_rewardBars[i];

					// Today's stamp is hidden so that StartLoginBonusAnimation can reveal it.
					bar.Icon.gameObject.SetActive(false);
				}
			}
		}
		
		m_scrollBarPanel.ScrollReset();
		// Waits one frame after the scroll reset before Update's sequence starts.
		yield return null;
		
		m_scrollUpdate = true;
		
		m_MassegePanel.ScrollReset();
		
		SetFocus();
		yield break;
	}

	void Update()
	{
		if (m_windowDispStart)
		{
			m_windowDispStartDelay -= Time.deltaTime;
			if (m_animationStartDelay <= 0.0f)
			{
				m_windowDispStart = false;
			
				// Today's and tomorrow's rewards are looked up by place in the period.
				// GetGainCount wraps the +1, so after the last day of the period tomorrow is day
				// 1.
				LoginBonussElement thisBonus = new LoginBonussElement();
				thisBonus.item_no = GlobalResources.GLOBAL_RESOURCES.constData.GetEverydayLoginBonus(LoginBonusUtil.GetGainCount(m_responsePacket.dailyLoginBonusInfo.chainGainCount));
				thisBonus.item_num = 1;
				
				LoginBonussElement nextBonus = new LoginBonussElement();
				nextBonus.item_no = GlobalResources.GLOBAL_RESOURCES.constData.GetEverydayLoginBonus(LoginBonusUtil.GetGainCount(m_responsePacket.dailyLoginBonusInfo.chainGainCount + 1));
				nextBonus.item_num = 1;

				// The back key stays blocked while the notification window is open.
				m_backEventSkip = true;
				OkWindowLoginBonusNotify loginBonusWindow =
					LoginBonusUtil.CreateOkWindowLoginBonusNotify(
													(bool ret) =>
													{
														m_backEventSkip = false;
														// Moves the skip button back by the same z offset it
														// was shifted by when the window opened.
														m_skipButton.transform.localPosition += new Vector3(0, 0, 610);
													},
													StringTable.GetStringTable(StringTable.TableData.LoginBonus),
													m_responsePacket.dailyLoginBonusInfo.isSendMailBonus,
													thisBonus,
													nextBonus,
													false,
													m_responsePacket.dailyLoginBonusInfo.chainGainCount,
													false,
													false);
				// Shifts the notification window 30 units down from where it was created.
				loginBonusWindow.transform.localPosition -= new Vector3(0f, 30f, 0f);
				m_notifyWindow = loginBonusWindow;
				m_skipButton.transform.localPosition -= new Vector3(0, 0, 610);
			}
		}

		if( m_animationStart )
		{
			m_animationStartDelay -= Time.deltaTime;
			if (m_animationStartDelay <= 0.0f)
			{
				m_animationStart = false;

				// With no selected bar, for example when there are no gains, the sequence skips
				// the stamp animation and opens the window directly.
				if (m_selectBar != null)
				{
					LoginRewardBar selectLoginRewardBar = m_selectBar.GetComponent<LoginRewardBar>();
					if (selectLoginRewardBar != null)
					{
						selectLoginRewardBar.StartLoginBonusAnimation(() =>
							{
								m_windowDispStart = true;
								m_windowDispStartDelay = 0.0f;
							});
					}
				}
				else
				{
					m_windowDispStart = true;
					m_windowDispStartDelay = 0.0f;
				}
			}
		}
	
		if( m_scrollUpdate == true )
		{
			// Cleared at once, so focusing and scheduling the animation happen only once after
			// Start.
			m_scrollUpdate = false;
			
			// ターゲットを選択状態にする
			m_focusCom.SelectObject ( m_selectBar , true );

			// 少し待ってからアニメーション開始
			m_animationStart = true;
			// Half a second passes before today's stamp animation begins.
			m_animationStartDelay = 0.5f;
		}
	}
	
	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
		case "OKButton":
			OnBackKey();
			break;
		case "SkipButton":
			// Skip ignores m_backEventSkip and destroys this window along with any notification
			// window.
			Destroy (this.gameObject);
			if (m_notifyWindow != null)
			{
				Destroy (m_notifyWindow.gameObject);
			}
			break;
		}
	}
	
	public override void OnBackKey()
	{
		if (m_backEventSkip)
		{ 
			return;
		}
		Destroy (this.gameObject);
		if (m_notifyWindow != null)
		{
			Destroy (m_notifyWindow.gameObject);
		}
	}

	private void SetFocus()
	{
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Free, this.gameObject );
		// The cancel key moves focus to the OK button instead of closing the window.
		m_focusCom.onCancelKeyAction = () =>
			{
				m_focusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
			};
	}

	private List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		// Focus order is the bars in day order, then the OK button, then the skip button.
		foreach (var obj in m_rewardBars)
		{
			list.Add(obj);
		}
		list.Add(m_okButtonLabel.transform.parent.gameObject);
		list.Add(m_skipButton);
		return list;
	}
}
