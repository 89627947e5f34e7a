/*
 * Shows an incoming friend or party request and sends the player's answer to the server. Create
 * chooses the window: party requests get the PartyPromptWithMemberWindow subclass and friend
 * requests get the basic prefab, and Setup then stores the sender and the result callback. Every
 * button press and the back key first fetch the sender's profile again to check whether the
 * character was deleted. Only if it was not does the window show the profile, answer through
 * PromptExec, or hold the request. Every closing path calls m_Result once and then destroys the
 * window; the profile view instead hides the window and later shows it again.
 */
using UnityEngine;
using System.Collections.Generic;

//reply a application friend to another player

public class FriendPromptExec : UiPanelControl
{
	//===Variable===
	//---public---
	#region Editor
	[SerializeField]
	private UILabel m_TitleLabel;
	
	[SerializeField]
	private UILabel m_Label;
	
	[SerializeField]
	private UILabel m_MessageLabel;
	
	[SerializeField]
	private UILabel m_ProfileButtonLabel;
	
	[SerializeField]
	private UILabel m_YesButtonLabel;
	
	[SerializeField]
	private UILabel m_NoButtonLabel;
	
	[SerializeField]
	private UILabel m_ReserveButtonLabel;
	
	[SerializeField]
	private UILabel m_MessageTextLabel;
	#endregion
	//---private---
	private int m_PlayerNo;
	private string m_Name;
	private ApplyCheckExec.BarKind m_Kind;
	/// <summary>
	/// Receives Sellect after an answer or a deleted sender, and Reserve when the request is held.
	/// </summary>
	private System.Action<GameConstants.WindowResult> m_Result;
	/// <summary>
	/// Focus handler made by SetFocus, kept so a later SetFocus call can destroy it before making a
	/// new one.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	//===Property===
	#region Property
	protected GameObject yes_button
	{
		// Each button is the parent object of its label, so the label fields also locate the
		// clickable buttons.
		get{ return m_YesButtonLabel.transform.parent.gameObject; }
	}
	protected GameObject no_button
	{
		get{ return m_NoButtonLabel.transform.parent.gameObject; }
	}
	protected GameObject reserve_button
	{
		get{ return m_ReserveButtonLabel.transform.parent.gameObject; }
	}
	#endregion

	//===Function===
	#region Function
	//Create
	public static FriendPromptExec Create(System.Action<GameConstants.WindowResult> res, int in_plNo, string in_name, string in_message, ApplyCheckExec.BarKind in_kind, long party_no)
	{
		FriendPromptExec window;

		// Party requests use the subclass, which also needs party_no to load the member list;
		// friend requests ignore party_no.
		if(in_kind == ApplyCheckExec.BarKind.Party)
		{
			window = PartyPromptWithMemberWindow.Create(res, in_plNo, in_name, in_message, in_kind, party_no);
		}
		else
		{
			window = CommonApiBase.CreateUi("UI Root (2D)","ui/FriendWindow/FriendPromptWindow").GetComponent<FriendPromptExec>();
			// Setup stores the callback and sender details that every later button path relies on.
			window.Setup(res, in_plNo, in_name, in_message, in_kind);
		}

		return window;
	}
	
	//Awake
	protected override void Awake()
	{
		base.Awake();

		m_MessageTextLabel.text = StringTable.GetStringTable((StringTable.TableData)428)+":";

		m_YesButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)445);
		m_NoButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)446);
		m_ReserveButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)433);
		
		// The profile button label may be absent from the prefab, so its text is set only when it
		// is assigned.
		if(m_ProfileButtonLabel != null)
		{
			m_ProfileButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1325);
		}
		
		// Builds keyboard focus from GetFocusObjList; because the call is virtual, the party
		// subclass supplies its own list.
		SetFocus();
	}

	//Setup
	protected void Setup(System.Action<GameConstants.WindowResult> res, int in_plNo, string in_name, string in_message, ApplyCheckExec.BarKind in_kind)
	{
		m_Result = res;
		m_PlayerNo = in_plNo;
		m_Name = in_name;
		m_Kind = in_kind;

		//Label
		if(m_Kind == ApplyCheckExec.BarKind.Party)
		{
			//パーティー
			m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)1005);
			// Both kinds put the formatted sender line above a second fixed line; any other kind
			// leaves the title and body labels unchanged.
			m_Label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)1007),m_Name)+"\n"+StringTable.GetStringTable((StringTable.TableData)1008);
		}
		else if(m_Kind == ApplyCheckExec.BarKind.Friend)
		{
			//フレンド
			m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)1006);
			m_Label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)1009),m_Name)+"\n"+StringTable.GetStringTable((StringTable.TableData)1010);
		}
		
		//MessageLabel
		m_MessageLabel.text = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(in_message);
		m_MessageLabel.text = CommonUtilBase.ReplaceInvalidChars(m_MessageLabel.text);
	}
	
	//CharDeleteCheck
	private System.Collections.IEnumerator CharDeleteCheck(System.Action<bool> IsDelete)
	{
		// The connect dialog stays up for the whole profile request and is removed after the
		// request returns.
		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.GetCharacterProfileStart(
			(GetCharacterProfileRespons.CharacterProfileInfo in_prof) =>
			{
				// A job_no of zero or less counts as a deleted character; if this callback never
				// runs, the caller's flag keeps its default of false.
				IsDelete(in_prof.job_no <= 0);
			}
			, m_PlayerNo);
		CommonUtilBase.DeleteConnectDialog();
	}
	
	//OnClickButton
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	//OnClickButton
	private System.Collections.IEnumerator OnClickTask(GameObject component)
	{
		// Every button checks the sender again first, because the character may have been deleted
		// while the request was pending.
		bool isDel = false;
		yield return CharDeleteCheck
		(
			(bool del) =>
			{
				isDel = del;
			}
		);
		if(isDel)
		{
			OkWindowExec.Create(
				(bool res) =>
				{
					m_Result(GameConstants.WindowResult.Sellect);	//申請中に削除されたのでCancel扱い
					DestroyImmediate(gameObject);
				}
				,StringTable.GetStringTable((StringTable.TableData)1011)
				,StringTable.GetStringTable((StringTable.TableData)1012)
			);
			
			// Stops here, so no answer is sent for a deleted sender.
			yield break;
		}	
		
		switch(component.name)
		{
		case "ProfileButton":
		{
			// The prompt is hidden, not destroyed, while the profile is open; the callback shows
			// it again whatever result the profile returns.
			gameObject.SetActive(false);
			
			FriendProfileExec.Create(
				(FriendManager.Result res)=>
				{
					gameObject.SetActive(true);
				}
				,m_PlayerNo
			);
			break;
		}
			
		case "Yes":
		{
			yield return PromptExec(true);
			break;
		}
			
		case "No":
		{
			yield return PromptExec(false);
			break;
		}
			
		case "Reserve":
		{
			// Holding the request reports Reserve without any server call.
			m_Result(GameConstants.WindowResult.Reserve);
			DestroyImmediate (gameObject);
			break;
		}
		}
	}

	//OnBackKey
	public override void OnBackKey()
	{
		// While an overlay panel is open, this prompt ignores the back key.
		if(OverlayUiPanelControl.isExist)
		{
			return;
		}
		
		StartCoroutine(OnBackKeyTask());
	}

	//OnBackKey
	private System.Collections.IEnumerator OnBackKeyTask()
	{
		bool isDel = false;
		yield return CharDeleteCheck
		(
			(bool del) =>
			{
				isDel = del;
			}
		);
		if(isDel)
		{
			OkWindowExec.Create(
				(bool res) =>
				{
					m_Result(GameConstants.WindowResult.Sellect);	//申請中に削除されたのでCancel扱い
					DestroyImmediate(gameObject);	
				}
				,StringTable.GetStringTable((StringTable.TableData)1011)
				,StringTable.GetStringTable((StringTable.TableData)1012)
				);
			
			yield break;
		}
		
		// Once the sender is known to exist, the back key acts like the Reserve button and holds
		// the request.
		m_Result(GameConstants.WindowResult.Reserve);
		DestroyImmediate (gameObject);
	}


	private System.Collections.IEnumerator PromptExec(bool YesOrNo)
	{
		// Starts as ANSWER, so if the party answer callback never sets it, the message of the
		// ANSWER case is shown.
		ServerApiResult result = ServerApiResult.ANSWER;

		bool NonFlag = false; //申請内容がなくなったか
		string title = string.Empty;
		string text = string.Empty;

		if(m_Kind == ApplyCheckExec.BarKind.Party)
		{
			bool answer = YesOrNo;

			//申請内容がなくなったか
			NonFlag = PartyManager.inst.IsPartyMember(m_PlayerNo);

			if(!NonFlag)
			{
				//通信
				yield return CommonApi.AnswerPartyInviteStart(
					(ServerApiResult apiResult) => result = apiResult
					,m_PlayerNo
					,answer
				);
				
				//Answerが成功したか
				switch(result)
				{
					case ServerApiResult.ANSWER:
					{
						title = StringTable.GetStringTable((StringTable.TableData)1015);
						text = StringTable.GetStringTable((StringTable.TableData)1016);
						
						break;
					}
					
					case ServerApiResult.SUCCESS:
					{
						if(answer)
						{
							title = StringTable.GetStringTable((StringTable.TableData)1005);
							text = StringTable.GetStringTable((StringTable.TableData)1013);
							// After an accepted invite, the local party info is refreshed through
							// GetPartyInfoExec.
							PartyManager.inst.GetPartyInfoExec();
						}
						else
						{
							title = StringTable.GetStringTable((StringTable.TableData)1005);
							text = StringTable.GetStringTable((StringTable.TableData)1014);
						}
						break;
					}
					
					//リーダーがいなかったら
					case ServerApiResult.PARTY_NO_LEADER:
					{
						title = StringTable.GetStringTable((StringTable.TableData)572);
						// Uses the leader's name when PartyManager has leaderInfo, otherwise a
						// fixed message.
						text = PartyManager.inst.leaderInfo.HasValue ? 
						string.Format(StringTable.GetStringTable((StringTable.TableData)1019), PartyManager.inst.leaderInfo.Value.name) :
							StringTable.GetStringTable((StringTable.TableData)573);
						break;
					}

					default:
					{
						title = StringTable.GetStringTable((StringTable.TableData)1017);
						text = StringTable.GetStringTable((StringTable.TableData)1018);
						break;
					}
				}
			}
			else
			{
				title = StringTable.GetStringTable((StringTable.TableData)1005);
				text = string.Format(StringTable.GetStringTable((StringTable.TableData)1019), m_Name);
			}
		}
		else if(m_Kind == ApplyCheckExec.BarKind.Friend)
		{
			int friendNum = 0;

			//現在のフレンド人数取得、既にフレンドになっているか
			yield return CommonApi.ListingFriend
			(
				(FriendInfo[] infos)=>
				{
					// friendNum counts the current list, and NonFlag becomes true if the sender is
					// already in it.
					friendNum = infos.Length;

					foreach(var item in infos)
					{
						if(item.inCharaNo == m_PlayerNo)
						{
							NonFlag = true;
							break;
						}
					}
				}
				,false
			);

			if(!NonFlag)
			{
				// Accepting with a full list, for example when friendNum equals FRIEND_MEMBER_MAX,
				// sends a decline instead and shows a full-list message; the server result is not
				// checked on this path.
				if(YesOrNo && friendNum >= FriendManager.FRIEND_MEMBER_MAX)
				{
					//まだ削除されてないのにYESを選択していた場合は削除扱い(フレンド人数オーバー時はYESを押しても削除されなかったため)
					yield return CommonApi.AnswerApplicationFriend
					(
						(ServerApiResult apiResult)=> result = apiResult
						,m_PlayerNo
						,false
					);

					title = StringTable.GetStringTable((StringTable.TableData)1006);
					text = StringTable.GetStringTable((StringTable.TableData)1020);
				}
				else
				{
					yield return CommonApi.AnswerApplicationFriend
					(
						(ServerApiResult apiResult)=> result = apiResult
						,m_PlayerNo
						,YesOrNo
					);

					//比較
					switch(result)
					{
						//友達登録に成功した場合に、「<名前>が友達になりました！」をシステムチャットで表示
						case ServerApiResult.SUCCESS:
						{
							// Only an accepted success adds a chat line and a local friend entry;
							// a successful decline sets no title or text, so no dialog appears.
							if(YesOrNo)
							{
								Chat.AddSystemMessage(string.Format(StringTable.GetStringTable((StringTable.TableData)1021), m_Name));

								//ローカルのフレンドデータにも登録
								GameSystem.inst.friendDatas.AddFriend(m_PlayerNo);
							}
							
							break;
						}
						
						//友達定員超過
						case ServerApiResult.FRIEND_OVER:
						{
							title = StringTable.GetStringTable((StringTable.TableData)1022);
							text = StringTable.GetStringTable((StringTable.TableData)1024);
							
							break;
						}
						
						default:
						{
							title = StringTable.GetStringTable((StringTable.TableData)1022);
							text = StringTable.GetStringTable((StringTable.TableData)1018);
							
							break;
						}
					}
				}
			}
			else
			{
				title = StringTable.GetStringTable((StringTable.TableData)1006);
				text = string.Format(StringTable.GetStringTable((StringTable.TableData)1023), m_Name);
			}
		}

		// A dialog appears only when both strings were set, and its OK closes the prompt with
		// Sellect; without a message the prompt closes at once.
		if(title != string.Empty && text != string.Empty)
		{
			// ok ダイアログを出して、okで前の画面に戻る
			OkWindowExec.Create(
				(bool res) =>
				{
					m_Result(GameConstants.WindowResult.Sellect);
					Destroy(gameObject);
				}
				,title
				,text
			);
		}
		else
		{
			m_Result(GameConstants.WindowResult.Sellect);
			Destroy(gameObject);
		}
	}

	//SetFocus
	protected void SetFocus()
	{
		if(m_FocusCom != null)
		{
			// Destroys the earlier focus object, so repeated calls (the party subclass calls again
			// after loading members) leave only one.
			Destroy(m_FocusCom.gameObject);
		}
		
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus
			(
				GetFocusObjList().ToArray(),
				UIFocusableComponent.OperationMode.MODE_UPRIGHTARROW,
				gameObject
			);
	}

	//GetFocusObjList
	public virtual List<GameObject> GetFocusObjList()
	{
		// The order is profile, yes, no, reserve, and each button is found as its label's parent.
		List<GameObject> focusObjs = new List<GameObject>();

		focusObjs.Add(m_ProfileButtonLabel.transform.parent.gameObject);
		focusObjs.Add(m_YesButtonLabel.transform.parent.gameObject);
		focusObjs.Add(m_NoButtonLabel.transform.parent.gameObject);
		focusObjs.Add(m_ReserveButtonLabel.transform.parent.gameObject);
		return focusObjs;
	}
	#endregion
}
