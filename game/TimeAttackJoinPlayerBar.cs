/*
 * One row showing a player's name, level and job, which forwards a click to a receiver object as a
 * named message carrying the player number. SetInfo stores the receiver, message name and number
 * and fills the labels. The properties set the same labels one at a time.
 */
using UnityEngine;

public class TimeAttackJoinPlayerBar : MonoBehaviour
{
  [SerializeField]
	private UILabel NameLabel;
  [SerializeField]
	private UILabel LevelLabel;
  [SerializeField]
	private UILabel JobLabel;
  [SerializeField]
	private UILabel LevelTextLabel;

	private GameObject eventReceiver;
	private string callWhenSelected;
	private int playerNo;

	public int PlayerNo {
		get {
			return playerNo;
		}
		set {
			playerNo = value;
		}
	}

	public string Name {
		set	{
			NameLabel.text = value;
		}
	}

	public int Level {
		set	{
			LevelLabel.text = value.ToString();
		}
	}

	public string JobName {
		set	{
			JobLabel.text = value.ToString();
		}
	}

	private int m_Index;
	public int Index {
		get {
			return m_Index;
		}
		set
        {
			m_Index = value;
		}
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, int in_playerNo, string name, 
	                    int level, string job, int window_half_size) 
    {
		eventReceiver	= in_eventReceiver;
		callWhenSelected= callName;
		playerNo		= in_playerNo;
		
		NameLabel.text			= name;
		LevelLabel.text			= level.ToString();
		JobLabel.text			= job;
	}
	
	private void OnClick() {
		// Nothing is sent without a receiver, with an empty message name, or for a player number
		// of 0 or below.
		if (eventReceiver == null || callWhenSelected == string.Empty || playerNo <= 0)
			return;

        // DontRequireReceiver means no error is raised when the receiver has no matching method.
        eventReceiver.SendMessage(callWhenSelected, playerNo, SendMessageOptions.DontRequireReceiver);
	}

  /// <summary>
  /// Also tints LevelTextLabel, which nothing here writes text into.
  /// </summary>
  public void LabelColorSet(Color color){
    NameLabel.color = color;
    LevelLabel.color = color;
    JobLabel.color = color;
    LevelTextLabel.color = color;
  }
}
