/*
 * Shows the cumulative login bonus panel: Create stores the server response, and Start builds
 * eight reward chips for the rows around the current total day. Update then runs timed stages: a
 * short delay, today's chip stamp animation, and then the reward notice window. The back key and
 * OK are ignored until that notice closes. Skip destroys the panel and any open notice at any
 * time, and clicking a chip opens its own message window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 累計パネル.
/// </summary>
public class NotifyLoginTotalWindow : UiPanelControl {
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_okButtonLabel;
	[SerializeField]
	private UILabel m_messageLabel;
	[SerializeField]
	private UILabel m_skipButtonLabel;

	/// <summary>
	/// 累計ログインボーナスのアイコンを生成する親.
	/// </summary>
	[SerializeField]
	private UIGrid m_grid;
	/// <summary>
	/// スキップボタン.
	/// </summary>
	[SerializeField]
	private GameObject m_skipButton;

	/// <summary>
	/// ログインボーナスの結果情報.
	/// </summary>
	private LoginBonusGetResponsePacket m_responsePacket;

	/// <summary>
	/// 累計ログインボーナスチップ.
	/// </summary>
	private LoginBonusTotalBigChip[] m_chips;
	/// <summary>
	/// 本日獲得したチップ
	/// </summary>
	private LoginBonusTotalBigChip m_todayChip;
	/// <summary>
	/// フォーカスコンポーネント.
	/// </summary>
	private UIFocusableComponent m_focusCom;

	/// <summary>
	/// アニメーション開始トリガー.
	/// </summary>
	private bool m_animationStart;
	/// <summary>
	/// アニメーション開始までの遅延.
	/// </summary>
	private float m_animationStartDelay;

	/// <summary>
	/// ウィンドウ表示開始トリガー.
	/// </summary>
	private bool m_windowDispStart;
	/// <summary>
	/// ウィンドウ表示開始までの遅延.
	/// </summary>
	private float m_windowDispStartDelay;

	/// <summary>
	/// Eight chips form two rows of four, the current row and the next one.
	/// </summary>
	private readonly int TOTAL_LOGIN_CHIPS_NUM = 8;

	private GameObject m_chipPrefab;

	private OkWindowLoginBonusNotify m_notifyWindow;

	/// <summary>
	/// Starts true so the back key and OK do nothing until the reward notice's close callback
	/// clears it.
	/// </summary>
	private bool m_backEventSkip = true;

	/// <summary>
	/// Set when the reward notice's close callback has run.
	/// </summary>
	private bool m_notifyWindowClosed = false;

	/// <summary>
	/// Start reads m_responsePacket, so it must be set before the first frame, as done here right
	/// after instantiation.
	/// </summary>
	public static NotifyLoginTotalWindow Create(LoginBonusGetResponsePacket response)
    {
		NotifyLoginTotalWindow notifyLoginTotalWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/LoginBonus/NotifyLoginTotalWindow").GetComponent<NotifyLoginTotalWindow>();
		notifyLoginTotalWindow.m_responsePacket = response;

		return notifyLoginTotalWindow;
    }

	protected override void Awake()
	{
		base.Awake();

		// Loaded in Awake because Start instantiates one copy per chip from it.
		m_chipPrefab = (GameObject)Resources.Load("ui/LoginBonus/LoginBonusTotalBigChip");

		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_TOTAL_TITLE);
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
		m_messageLabel.text = StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_TOTAL_MESSAGE_1) + "\n" + StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_TOTAL_MESSAGE_2);
		m_skipButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_SKIP);
	}

	/// <summary>
	/// Runs as a coroutine but does all its work in one frame and ends with yield break.
	/// </summary>
	private IEnumerator Start()
	{
		//DB閲覧用のカウント
		int totalCount = LoginBonusUtil.GetTotalGainCount(m_responsePacket.totalLoginBonusInfo.chainGainCount);
		// The day after today is highlighted as the next reward by comparing it with each chip's
		// wrapped day.
		int nextTotalCount = LoginBonusUtil.GetTotalGainCount(m_responsePacket.totalLoginBonusInfo.chainGainCount + 1);

		bool is2ndCycle = LoginBonusUtil.Is2ndCycle(m_responsePacket.totalLoginBonusInfo.chainGainCount);
		
		//何周目か
		int cycleCount = is2ndCycle ? Mathf.FloorToInt((m_responsePacket.totalLoginBonusInfo.chainGainCount - 1) / LoginBonusUtil.GetFinalDay()) : 0;
		//行目
		int row = Mathf.CeilToInt((float)totalCount / ((float)TOTAL_LOGIN_CHIPS_NUM / 2f));
		//最終日までの日数
		int totalFinalDay = LoginBonusUtil.GetFinalDay();

		m_chips = new LoginBonusTotalBigChip[TOTAL_LOGIN_CHIPS_NUM];

		for (int i = 0; i < m_chips.Length; i++)
		{
			GameObject chip = CommonApiBase.CreatePreUI(m_chipPrefab, m_grid.transform);
			if(chip == null)
            {
				continue;
            }
			chip.AddComponent<UiComponentControl>().panelControll = this;

			m_chips[i] = chip.GetComponent<LoginBonusTotalBigChip>();

			//DB帳簿用の日数
			int bookLoginDay = ((row - 1) * m_chips.Length / 2) + (i + 1);
			//ユーザ表示用の日数
			m_chips[i].Day = bookLoginDay + (cycleCount * totalFinalDay);

			// Overwritten for each chip, so a chip past the final day counts as second cycle even
			// when today is not.
			is2ndCycle = (m_chips[i].Day > totalFinalDay);

			// Wraps the book day back into one cycle. For example, with a final day of 28, day 28
			// gives 0, which maps back to 28.
			int day = bookLoginDay % totalFinalDay;
			if (day == 0)
			{
				day = totalFinalDay;
			}
			m_chips[i].Select_Set(day == nextTotalCount);

			LoginBonussElement loginBonussElement = GlobalResources.GLOBAL_RESOURCES.loginBonussData.find(day);

			m_chips[i].SetBonusInfo(loginBonussElement, bookLoginDay, totalCount, is2ndCycle);
			// Today's stamp is hidden so that StartLoginBonusAnimation can show it being stamped.
			if (bookLoginDay == totalCount)
			{
				m_todayChip = m_chips[i];
				m_todayChip.StampIcon_SetHide(true);
			}
		}

		m_grid.Reposition();

		// Update starts today's chip animation half a second after layout.
		m_animationStart = true;
		m_animationStartDelay = 0.5f;

		SetFocus();
		yield break;
	}

	/// <summary>
	/// Works as two flag-driven stages. m_animationStart counts down and plays today's stamp, then
	/// its completion sets m_windowDispStart, which opens the notice once and clears the flag.
	/// </summary>
	private void Update()
	{
		if (m_windowDispStart)
        {
			m_windowDispStartDelay -= Time.deltaTime;
			if (m_animationStartDelay <= 0f)
			{
				m_windowDispStart = false;

				int total = LoginBonusUtil.GetTotalGainCount(m_responsePacket.totalLoginBonusInfo.chainGainCount);

				LoginBonussElement loginMonthData = GlobalResources.GLOBAL_RESOURCES.loginBonussData.find(LoginBonusUtil.GetTotalGainCount(m_responsePacket.totalLoginBonusInfo.chainGainCount));
				LoginBonussElement loginMonthDataNext = GlobalResources.GLOBAL_RESOURCES.loginBonussData.find(LoginBonusUtil.GetTotalGainCount(m_responsePacket.totalLoginBonusInfo.chainGainCount + 1));

				bool is2ndCycle = LoginBonusUtil.Is2ndCycle(m_responsePacket.totalLoginBonusInfo.chainGainCount);
				bool is2ndCycleNext = LoginBonusUtil.Is2ndCycle(m_responsePacket.totalLoginBonusInfo.chainGainCount + 1);
				m_backEventSkip = true;
				// When the notice closes, back and OK work again and the skip button returns to
				// its earlier depth.
				OkWindowLoginBonusNotify notifyWindow = LoginBonusUtil.CreateOkWindowLoginBonusNotify((bool ret) => {
					m_backEventSkip = false;
					m_notifyWindowClosed = true;
					m_skipButton.transform.localPosition += new Vector3(0, 0, 610);
				}, StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_TOTAL_TITLE),
				m_responsePacket.totalLoginBonusInfo.isSendMailBonus, loginMonthData, loginMonthDataNext,
				true,
				m_responsePacket.totalLoginBonusInfo.chainGainCount, is2ndCycle, is2ndCycleNext);

				// The notice is nudged 30 units down from where it is created.
				notifyWindow.transform.localPosition -= new Vector3(0f, 30f, 0f);

				m_notifyWindow = notifyWindow;

				// Pushes the skip button 610 along z while the notice is open; the close callback
				// adds it back.
				m_skipButton.transform.localPosition -= new Vector3(0, 0, 610);
			}
		}

		if (m_animationStart)
		{
			m_animationStartDelay -= Time.deltaTime;
			if (m_animationStartDelay <= 0f)
			{
				m_animationStart = false;
				if(m_todayChip != null)
                {
					// The notice opens only after the stamp animation reports completion.
					m_todayChip.StartLoginBonusAnimation(() =>
					{
						m_windowDispStart = true;
						m_windowDispStartDelay = 0;
					});
				}
				else
                {
					// If today's day falls outside the eight chips, the notice opens without an
					// animation.
					m_windowDispStart = true;
					m_windowDispStartDelay = 0;
				}
			}
		}
	}

	/// <summary>
	/// 子オブジェクト（またはその配下）がクリックされた場合に呼ばれます.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// OK goes through OnBackKey, so it is ignored while a notice or chip message is open.
		switch (component.name)
		{
			case ("OKButton"):
				{
					OnBackKey();
					break;
				}
			case ("SkipButton"):
				{
					// Skip ignores m_backEventSkip and closes this panel and the notice at once.
					Destroy(gameObject);
					if(m_notifyWindow != null)
                    {
						Destroy(m_notifyWindow.gameObject);
					}
					break;
				}
		}
		if (component == null)
		{
			return;
		}
		// Any other clicked object is checked for a chip, and a chip opens its message window.
		LoginBonusTotalBigChip chip = component.GetComponent<LoginBonusTotalBigChip>();
		if (chip == null)
		{
			return;
		}

		// The back key is blocked until the chip's message window reports it has closed.
		m_backEventSkip = true;
		StartCoroutine(chip.OpenLoginBonusMessageWindow(() =>
		{
			m_backEventSkip = !m_notifyWindowClosed;
		}));
	}

	/// <summary>
	/// [戻るキー] BACKキーの操作が行われた時.
	/// </summary>
	public override void OnBackKey()
	{
		// Blocked while the reward notice or a chip message window is open.
		if (m_backEventSkip)
		{
			return;
		}
		Destroy(gameObject);
		if (m_notifyWindow != null)
		{
			Destroy(m_notifyWindow.gameObject);
		}
	}

	/// <summary>
	/// フォーカス設定.
	/// </summary>
	private void SetFocus()
	{
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
															UIFocusableComponent.OperationMode.SORTED_ORDER,
															gameObject);

		// The cancel key only moves focus to the OK button, and the panel stays open.
		m_focusCom.onCancelKeyAction = () =>
		{
			m_focusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// フォーカス対象オブジェクトリスト.
	/// </summary>
	/// <returns>The focus object list.</returns>
	private List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		// The OK button is the label's parent object, so focus goes to the button and not to its
		// text.
		list.Add(m_okButtonLabel.transform.parent.gameObject);
		list.Add(m_skipButton);
		return list;
	}
}
