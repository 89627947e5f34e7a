/*
 * One row of the challenge dungeon menu, reused for three kinds of rows: a dungeon category
 * (SetCategoryBar, Category), a dungeon to try (DungeonInfo, with its active campaign and the
 * time left today), or a recruiting party's room (RoomInfo); SetNoneBar makes it a notice row and
 * GrayOut shows a dungeon that can't be entered. On the recruit list it shows a member (NameLabel,
 * SetCategoryTag). A click sends the row to the receiver set by SetEventReceiver.
 */
using System;
using UnityEngine;

public class ChallengeDungeonMenuBar : MonoBehaviour
{
	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_InfoLabel;
	[SerializeField]
	UILabel m_TimeLabel;
	[SerializeField]
	UISprite m_Background;
	[SerializeField]
	GameObject m_CampaignMark;
	[SerializeField]
	UILabel m_TagLabel;

	GameObject m_Receiver;
	string m_MethodName;
	ChallengeDungeonElement m_DungeonInfo;
	PvpRoomInfo m_RoomInfo;

	public UILabel NameLabel { get { return m_NameLabel; } }
	public ChallengeDungeonElement.Category Category { get; private set; }
	/// <summary>開催中のキャンペーン（無ければ null）</summary>
	public RoutineCampaignElement campaignElement { get; private set; }

	public ChallengeDungeonElement DungeonInfo
	{
		get { return m_DungeonInfo; }
		set
		{
			BarInfoReset();
			m_DungeonInfo = value;
			campaignElement = value != null ? RoutineCampaignUtil.FindActiveCampaign(value) : null;
			m_NameLabel.text = value != null ? value.dungeon_name : string.Empty;
			m_InfoLabel.text = value != null ? value.person_num : string.Empty;
			m_CampaignMark.SetActive(campaignElement != null);
		}
	}

	public PvpRoomInfo RoomInfo
	{
		get { return m_RoomInfo; }
		set
		{
			BarInfoReset();
			m_RoomInfo = value;
			ChallengeDungeonElement element = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(value.mission_no);
			m_NameLabel.text = element != null ? element.dungeon_name : string.Empty;
			m_InfoLabel.text = value.current_join + "/" + value.maximum_join + " " + value.comment;
		}
	}

	/// <summary>クリックを receiver の method_name へ送る</summary>
	public void SetEventReceiver(GameObject receiver, string method_name)
	{
		m_Receiver = receiver;
		m_MethodName = method_name;
	}

	void OnClick()
	{
		if (m_Receiver != null && !m_IsGray)
		{
			m_Receiver.SendMessage(m_MethodName, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	bool m_IsGray;

	/// <summary>表示を空にする</summary>
	public void BarInfoReset()
	{
		m_DungeonInfo = null;
		m_RoomInfo = default(PvpRoomInfo);
		campaignElement = null;
		m_IsGray = false;
		m_NameLabel.text = string.Empty;
		m_InfoLabel.text = string.Empty;
		m_TimeLabel.text = string.Empty;
		m_TagLabel.text = string.Empty;
		m_Background.color = Color.white;
		m_CampaignMark.SetActive(false);
	}

	/// <summary>ダンジョンの種類のバーにする</summary>
	public void SetCategoryBar(ChallengeDungeonElement.Category category, bool is_campaign)
	{
		BarInfoReset();
		Category = category;
		m_NameLabel.text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(category);
		m_CampaignMark.SetActive(is_campaign);
	}

	/// <summary>お知らせだけのバーにする（押せない）</summary>
	public void SetNoneBar(string text)
	{
		BarInfoReset();
		m_IsGray = true;
		m_NameLabel.text = text;
	}

	/// <summary>入れないダンジョンの表示</summary>
	public void GrayOut()
	{
		m_IsGray = true;
		m_Background.color = Color.gray;
	}

	/// <summary>今日の残り時間を表示する</summary>
	public void UpdateRemainingTime(DateTime now)
	{
		TimeSpan rest = now.Date.AddDays(1) - now;
		m_TimeLabel.text = string.Format("{0:D2}:{1:D2}", (int)rest.TotalHours, rest.Minutes);
	}

	public void SetCategoryTag(ChallengeDungeonElement.Category category)
	{
		m_TagLabel.text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(category);
	}
}
