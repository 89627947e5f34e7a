/*
 * Shows one party slot: SetInfo fills the labels from an optional member record, or shows an empty
 * slot when the record is null. Clicking the bar calls back the receiver object through
 * SendMessage, using the method name given to SetInfo. The local player's own bar is tinted and
 * cannot be clicked. SetInfo has to run before any click, because OnClick reads the receiver and
 * the record it stores.
 */
using UnityEngine;


public class PartyMemberInfoBar : MonoBehaviour
{
	[SerializeField] private UILabel NameLabel;
	[SerializeField] private UILabel LevelLabel;
	[SerializeField] private UILabel JobLabel;
	[SerializeField] private UILabel LoginLabel;
	[SerializeField] private UILabel LevelTextLabel;
	[SerializeField] private UISprite LeaderMarkSprite;

	/// <summary>
	/// Null marks an empty slot. This choice drives both the layout in SetInfo and which
	/// SendMessage form OnClick uses.
	/// </summary>
	private PartyMemberInfo? MemberInfo;
	private GameObject eventReceiver;
	/// <summary>
	/// Name of the method that OnClick calls on eventReceiver.
	/// </summary>
	private string callWhenSelected;
	private readonly Color32 MY_INFO_COLOR = new Color32(0x00,0xFF,0x00,0xFF);


	public void SetInfo(GameObject in_eventReceiver,string callName,PartyMemberInfo? in_memberInfo,bool isLeader)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;

		MemberInfo = in_memberInfo;

		// The leader mark is set before the null check, so an empty slot can still show it if
		// isLeader is passed as true.
		LeaderMarkSprite.enabled = isLeader;

		if(MemberInfo != null)
		{
			NameLabel.enabled = true;
			LevelLabel.enabled = true;
			JobLabel.enabled = true;
			LoginLabel.enabled = true;
			LevelTextLabel.enabled = true;
			NameLabel.text = MemberInfo.Value.name;
			LevelLabel.text = MemberInfo.Value.lv.ToString ();
			JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName (MemberInfo.Value.jobNo);


			if(MemberInfo.Value.logined)
			{
				// For example, login_channel 3 gives "ch3".
				LoginLabel.text = "ch" + MemberInfo.Value.login_channel;
			}else
			{
				LoginLabel.text = StringTable.GetStringTable (StringTable.TableData.NG_RESOURCE_JOB_003);//オフライン
			}
		   

			// Compares the member with the local field player to find the viewer's own entry.
			if(MemberInfo.Value.playerNo == PlayerController.inst.fieldPlayer.playerNo)
			{
				SetColor (MY_INFO_COLOR);
				// Turning off the collider stops the viewer's own bar from taking clicks. The else
				// branches turn it back on, because the bar may be reused for another slot.
				GetComponent<Collider> ().enabled = false;
			} else
			{
				SetColor (Color.white);
				GetComponent<Collider> ().enabled = true;
			}

		} else
		{
			// An empty slot keeps only the name label and stays clickable.
			SetColor (Color.white);
			GetComponent<Collider> ().enabled = true;
			NameLabel.enabled = true;
			NameLabel.text = StringTable.GetStringTable (StringTable.TableData.NG_RESOURCE_JOB_005);//未スカウト
			LevelLabel.enabled = false;
			JobLabel.enabled = false;
			LoginLabel.enabled = false;
			LevelTextLabel.enabled = false;
		}
	
	}
	

	void OnClick()
	{
		if (MemberInfo != null)
		{
			// The member record goes along as the argument. With DontRequireReceiver, nothing
			// happens if the receiver has no such method.
			eventReceiver.SendMessage(callWhenSelected, MemberInfo.Value, SendMessageOptions.DontRequireReceiver);//パーティーメンバーの詳細を出す
		}
		else
		{
			eventReceiver.SendMessage(callWhenSelected, SendMessageOptions.DontRequireReceiver);//新規に参加申請する
		}
	}


	/// <summary>
	/// Tints all five labels together. The leader mark keeps its own color.
	/// </summary>
	void SetColor(Color32 color)
	{
		NameLabel.color = color;
		LevelLabel.color = color;
		JobLabel.color = color;
		LoginLabel.color = color;
		LevelTextLabel.color  = color;
	}

}
