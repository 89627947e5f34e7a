/*
 * Displays a single friend row. SetInfo fills its labels and remembers whom to notify, a click
 * sends the stored FriendInfo to that receiver by method name, and BackColorCheck toggles the
 * selected look. Each frame the row disables its own collider when it lies outside the visible
 * part of the scrolling panel, so hidden rows cannot be clicked.
 */
using UnityEngine;

public class WisperFriendBar : MonoBehaviour {
	[SerializeField]
	private UILabel m_NameLabel;			// 名前
	[SerializeField]
	private UILabel m_LevelLabel;			// レベル
	[SerializeField]
	private UILabel m_JobLabel;				// 職業
	[SerializeField]
	private UILabel m_OnlineLabel;			// オンライン

	[SerializeField]
	private UISlicedSprite m_buttonBack;

	private GameObject eventReceiver;
	private string callWhenSelected;
	private FriendInfo friendInfo;
	private WisperChatExec whisExec;

	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";

	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	private readonly int WINDOW_HALF_SIZE = 210;

	private UIPanel m_panel;
	private Transform parent;

	void Start()
	{
		parent = transform.parent;
		// The bar sits under a grid whose parent holds the clipping UIPanel, and Update depends on
		// this hierarchy.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	// Barの表示位置が画面外なら判定を消す
	void Update()
	{
		// clipRange.y minus the grid offset is the visible centre in grid space. For example, a
		// centre of 0 and a bar at -300 gives 0 > -90, so the collider turns off.
		if( (m_panel.clipRange.y - parent.localPosition.y) > ( transform.localPosition.y + WINDOW_HALF_SIZE ) ||
			(m_panel.clipRange.y - parent.localPosition.y) < ( transform.localPosition.y - WINDOW_HALF_SIZE ) )
		{
			GetComponent<Collider>().enabled = false;
		}
		else
		{
			GetComponent<Collider>().enabled = true;
		}
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, FriendInfo in_info)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		friendInfo = in_info;

		m_NameLabel.text = in_info.inCharaName;
		m_LevelLabel.text = in_info.inLevel.ToString();
		m_JobLabel.text	= GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName((int)friendInfo.inJobNo);

		if( friendInfo.inLogined )
		{
			m_OnlineLabel.text = 	StringTable.GetStringTable( StringTable.TableData.FRIEND_ONLINE );	// online
		}
		else
		{
			m_OnlineLabel.text =	StringTable.GetStringTable( StringTable.TableData.FRIEND_OFFLINE );	// offline
		}
	}

	void OnClick()
	{
		// With DontRequireReceiver, a receiver lacking the named method ignores the click without
		// an error.
		eventReceiver.SendMessage( callWhenSelected, friendInfo, SendMessageOptions.DontRequireReceiver );
	}

	//引数のプレイヤー番号に合致するかどうかで背景を切り替える
	public void BackColorCheck(int select_pc_no)
	{
		if( friendInfo.inCharaNo == select_pc_no )
		{
			// The sprite and colour are rewritten only when the state actually changes.
			if( m_buttonBack.spriteName != SELECT_SPRITE )
			{
				m_buttonBack.spriteName = SELECT_SPRITE;
				m_buttonBack.color = SELECT_COLOR;
			}
		}
		else
		{
			if( m_buttonBack.spriteName != NON_SELECT_SPRITE )
			{
				m_buttonBack.spriteName = NON_SELECT_SPRITE;
				m_buttonBack.color = NON_SELECT_COLOR;
			}
		}
	}

}
