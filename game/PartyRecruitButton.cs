/*
 * Drives a field button that advertises another player's party recruitment. SetData must be called
 * first to store the recruit info and the recruiting player. Both SetData and Update destroy the
 * button when the recruiter is gone, the player is logged out or the member count is out of range.
 * Clicking asks the server for the recruiter's current recruitment before opening the join-check
 * window, so fresher data can replace the stored copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyRecruitButton : MonoBehaviour
{
	[SerializeField]
	private Text m_Comment;
	[SerializeField]
	private Image m_KeyTexture;
    [SerializeField]
    private Button button;

	// パーティ
	private PartyManager partyMane { get { return PartyManager.inst; } }
	private PartyAcceptInfo m_PartyInfo;
	public PartyAcceptInfo PartyInfo { get { return m_PartyInfo; } }
	// 募集PC
	private FieldPlayerController RecruitPlayer;
	// これフィールド上に表示されているかどうか
	public bool DispEnable
	{
		get { return this.gameObject.activeSelf; }
		set { this.gameObject.SetActive(value); }
	}

	private void Awake()
	{
		m_KeyTexture.enabled = false;
		this.button.onClick.AddListener(this.OnClick);
	}


	void Update()
	{
		// Unity's null check also catches a recruiting player whose object has been destroyed.
		if( !RecruitPlayer || !NetManager.inst.isLogin) {
            Destroy(this.gameObject);
			return;
		}
		if( m_PartyInfo.amount <= 0 || m_PartyInfo.amount > PartyManager.PARTY_MEMBER_MAX ) {
            // A count outside 1 to PARTY_MEMBER_MAX removes the button, except when the recruiter
            // is the local player's own character.
            if (!RecruitPlayer.isOwnPC && this.gameObject)
            {
                Destroy(this.gameObject);
            }
			return;
		}
	}


	// クリックしたら処理
	private void OnClick()
	{
		// Clicking the local player's own recruitment, matched by seat number, does nothing. So
		// does any click while the main UI is hidden, which also keeps a second window from
		// opening while one is up.
		if(	!( partyMane.myPartyAcceptInfo != null && m_PartyInfo.seatNo == partyMane.myPartyAcceptInfo.Value.seatNo) )
		{
			if( UIManager.MainUIVisible ) {
				CommonUtilBase.StartCoroutine( OnClickTask(m_PartyInfo, RecruitPlayer.fieldPlayer.playerNo) );
            }
        }
	}
	
	private System.Collections.IEnumerator OnClickTask(PartyAcceptInfo partyInfo, int characterNo)
	{
		yield return CommonApi.GetPartyAcceptInfoByCharacter(delegate (PartyInfoByCharacterResponse info) {
			if (info.count > 0)
			{
				//既に募集状態であった場合
				UIManager.MainUIVisible = false;
				PartyJoinCheckWithMemberWindow.Create (delegate(bool res){
					UIManager.MainUIVisible = true;
				},info.info);
			}
			else
			{
				//そうでない場合
				UIManager.MainUIVisible = false;
				PartyJoinCheckWithMemberWindow.Create (delegate(bool res){
					UIManager.MainUIVisible = true;
				},partyInfo);
			}
		}, characterNo);
	}

	public void SetData(PartyAcceptInfo in_PartyInfo, FieldPlayerController recruitPlayer)
	{
		this.transform.localScale = new Vector3(1f, 1f, 1f);
		m_PartyInfo = in_PartyInfo;
		m_Comment.text = in_PartyInfo.comment;
		RecruitPlayer = recruitPlayer;

		// 自分の場合は表示しない
		if( ((m_PartyInfo.seatNo == NetManager.inst.mainPlayer.SeatId) && !PartyManager.inst.recruitFlag)
			|| RecruitPlayer == null || (m_PartyInfo.amount <= 0 || m_PartyInfo.amount > PartyManager.PARTY_MEMBER_MAX || !NetManager.inst.isLogin) ) {
            Destroy(this.gameObject);
			return;
		}
		if( m_PartyInfo.password != string.Empty ) {
			m_KeyTexture.enabled = true;
		}
	}
}
