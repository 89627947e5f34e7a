/*
 * One entry of a team recruiting list: it shows the leader's name and the member count against the
 * maximum, for example "3/5". When clicked, it sends the stored team data to a receiver by method
 * name.
 */
using UnityEngine;

public class OfficialPvRecruitingBar : MonoBehaviour
{
    [SerializeField]
    private UILabel NameLabel;


    [SerializeField]
    private UILabel NumberLabel;


    private GameObject eventReceiver;
    private string callWhenSelected;
    private UIPanel m_panel;
    private Transform parent;
    int player_no;
    private OfficialPvpTeamdata recruitTeamData;

    public void SetInfo(GameObject in_eventReceiver, string callName, OfficialPvpTeamdata data, int numMax, float in_windowHalfSize)
    {
        eventReceiver = in_eventReceiver;
        callWhenSelected = callName;
        recruitTeamData = data;
        NameLabel.text = data.leader_name;
        NumberLabel.text = data.member_num + "/" + numMax;
    }

    private void OnClick()
    {
        // Sends only when both a receiver and a method name are set; DontRequireReceiver means no
        // error is raised when the receiver lacks that method.
        if (eventReceiver != null && callWhenSelected != string.Empty)
        {
            eventReceiver.SendMessage(callWhenSelected, recruitTeamData, SendMessageOptions.DontRequireReceiver);
        }
    }
}
