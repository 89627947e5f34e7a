/*
 * A popup for acting on another party member. Create loads the leader or member prefab and calls
 * Init. The caller then passes the target player to SetInfo. Button clicks go through OnChildClick
 * to one of four actions: expel (its label is set only for the leader kind), friend request, visit
 * the target's my room, or close. The Action<bool> from Create gets true only after a confirmed
 * expel. Closing, the back key, a declined expel and a finished friend request all report false,
 * and the my-room path never calls it. The my-room button stays greyed out until SetInfo's server
 * check finds the target owns a room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyMemberSelectWindow : UiPanelControl
{
	/// <summary>
	/// Picks which prefab Create loads. Leader also gives the reject button its expel label.
	/// </summary>
	public enum SelectKind
	{
		Leader,
		Member,
	}



	[SerializeField] private UILabel TitleLabel;
	[SerializeField] private UILabel RejectButtonLabel;
	[SerializeField] private UILabel FriendApplyButtonLabel;
	[SerializeField] private UILabel CloseButtonLabel;
	[SerializeField] private UILabel MyRoomButtonLabel;
	[SerializeField] private UISprite MyRoomButtonSprite;
    [SerializeField] private UILabel IDLabel;

	/// <summary>
	/// The target player number, used by expel, friend request, room check and room entry.
	/// </summary>
	private int tgt_playerNo;
	private string tgt_name;

	/// <summary>
	/// Result callback passed through Create. Every path that closes the window calls it once,
	/// except room entry.
	/// </summary>
	private Action<bool> result;

	private GameObject CallObj;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Returns the live window. The caller still has to call SetInfo, or the title, ID and room
	/// button are never filled in.
	/// </summary>
	public static PartyMemberSelectWindow Create(Action<bool> res, SelectKind kind)
	{
		PartyMemberSelectWindow prefab;

		if(kind == SelectKind.Leader)
			prefab = CommonApi.CreateUi("UI Root (2D)", "ui/PartyWindow/PartyLeaderSelectWindow").GetComponent<PartyMemberSelectWindow>();//リーダーメニュー
		else
			prefab = CommonApi.CreateUi("UI Root (2D)", "ui/PartyWindow/PartyMemberSelectWindow").GetComponent<PartyMemberSelectWindow>();//通常メニュー

		prefab.Init(res,kind);
		return prefab;

	}

	protected override void Awake()
	{
		base.Awake();
		ChangeMyRoomButtonColor(false);
		MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_AFK_001);//マイ部屋に行く

		SetFocus();
	}


	void Init(Action<bool> res,SelectKind kind)
	{
		result = res;

		CloseButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.NG_RESOURCE_GUILD_015);//閉じる

		Vector3 window_position = gameObject.transform.localPosition;
		// A z of -20 draws this window in front of the windows behind it.
		gameObject.transform.localPosition = new Vector3(window_position.x,window_position.y,-20f);//一つ手前に持ってくる

		if (kind == SelectKind.Leader)
		{
			RejectButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.NG_RESOURCE_GUILD_011);//追放する
		}

		FriendApplyButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.NG_RESOURCE_FRIEND_001);//フレンド申請
	}

	public void SetInfo(int in_playerNo,string in_name,GameObject callObj)
	{
		tgt_playerNo = in_playerNo;
        // The table text has its double quotes trimmed and is used as a format string, with the
        // player number as argument 0.
        IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_PARTY_053)), tgt_playerNo);
		tgt_name = in_name;
		TitleLabel.text = tgt_name;
		CallObj = callObj;

		// On servers where IsWvWServer holds for the current group, the friend button is greyed
		// out and its collider disabled. The room button is forced off, and no room check is made.
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			// The Background child is optional, so only its tint depends on the null check.
			UnityEngine.Transform fr_byn = FriendApplyButtonLabel.transform.parent.Find("Background");
			if (fr_byn != null)
			{
				fr_byn.GetComponent<UISlicedSprite>().color = Color.gray;
			}
			FriendApplyButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;


			FriendApplyButtonLabel.color = Color.gray;

			ChangeMyRoomButtonColor(false);
		}
		else
		{
			StartCoroutine(MyRoomButtonCheck(in_playerNo));
		}


	}

	/// <summary>
	/// Hides the window's children and waits on the yes/no window. The flag is read after the
	/// yield, so it holds the answer the callback set. Only a yes sends PartyExpelRequest for
	/// tgt_playerNo and reports true.
	/// </summary>
	IEnumerator RejectTask()
	{
		//キックしますか？

		bool yes_noFlag = false;

		yield return GuildManager.CreateYesNoWindowTask((bool yes) =>
												 {
													yes_noFlag = yes;
												 }
		,StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_GUILD_014),
						   string.Format(StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_GUILD_016),tgt_name) + 
						   "\n" + 
						   StringTable.GetStringTable (StringTable.TableData.NG_RESOURCE_GUILD_013));

		if (yes_noFlag)
		{
			NetManager.inst.SendPacket(new PartyExpelRequest(tgt_playerNo), true);
			result(true);

		}
		else
		{
			result(false);
		}

	}

	/// <summary>
	/// Deactivates the whole window and opens the friend input. On submit, the message goes through
	/// ReplaceInvalidChars and the request is sent. Its completion callback reports false and
	/// destroys this window. On cancel, the window is shown again. This flow uses callbacks, not a
	/// coroutine, so deactivating the root does no harm here.
	/// </summary>
	void FriendApplyTask()
	{
		CommonApi.SetActiveRecursively(gameObject, false);


		FriendInputExec.Create((bool res, string message) =>
						{
							if (res)
							{
								FriendManager.m_inst.FriendApplyTask(tgt_playerNo, tgt_name,
									CommonApi.ReplaceInvalidChars(message),() =>
																	{
																		result(false);
																		DestroyImmediate(gameObject);
																	});

							}
							else
							{
								CommonApi.SetActiveRecursively (gameObject, true);
							}
						}, 
		StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_FRIEND_002),
		string.Format (StringTable.GetStringTable (StringTable.TableData.NG_RESOURCE_FRIEND_003),tgt_name),
		StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_FRIEND_004) + ":",
		StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_FRIEND_006));


	}


	/// <summary>
	/// Hides only the child objects. The root stays active, so a coroutine running on this
	/// component, such as RejectTask, keeps going.
	/// </summary>
	void WindowChildOnOff(bool in_switchFlag)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			CommonApi.SetActiveRecursively(child, in_switchFlag);//このウィンドウの子オブジェクトはOn Offの制御をする
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		// Buttons are matched by GameObject name. Any other name does nothing.
		switch (component.name)
		{
			case "RejectButton":
				WindowChildOnOff(false);
				yield return RejectTask();
				// The window is destroyed after the confirmation whatever the answer, because
				// RejectTask has already reported the result.
				Destroy(this.gameObject);
				break;
			case "FriendApplyButton":
				FriendApplyTask();//時間差で閉じるので、ここでは閉じたりしない
				break;
			case "MyRoomButton":
				StartCoroutine(EnterMyRoom());
				break;
			case "CloseButton":
				result(false);
				DestroyImmediate(this.gameObject);
				break;
		}
	}

	///<summary>
	/// 戻るボタンを押した際の処理
	///</summary>
	public override void OnBackKey()
	{
		result(false);//キャンセルを返してDestroy;
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// The bool sets the label text, the colors of the label and sprite, and the collider on the
	/// sprite's parent button together.
	/// </summary>
	void ChangeMyRoomButtonColor(bool hasMyRoom)
	{
		if (hasMyRoom)
		{
			MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_AFK_001);//マイ部屋に行く
			MyRoomButtonLabel.color = Color.white;
			MyRoomButtonSprite.color = Color.white;
			MyRoomButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else {
			MyRoomButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_CHARACTER_032);//マイ部屋未購入
			MyRoomButtonLabel.color = Color.gray;
			MyRoomButtonSprite.color =Color.gray;
			MyRoomButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	/// <summary>
	/// Raises the shared connection counter before the request and lowers it in the callback. The
	/// button is enabled only when the returned room Capacity is above 0.
	/// </summary>
	IEnumerator MyRoomButtonCheck(int playerNo)
	{
		ConnectCounter counter = ConnectCounter.GetInstance();
		counter.PlusCount();

		yield return CommonApi.GetMyRoomBaseInfo((ServerApiResult result, MyRoomBaseInfo my_room_base_info) =>
			   {
				   counter.MinusCount();
				   ChangeMyRoomButtonColor((my_room_base_info.Capacity > 0) ? true : false);
			   },playerNo);
	}

	/// <summary>
	/// Polls until the yes/no window is gone. A Unity object tests false once it is destroyed. A no
	/// ends the coroutine. A yes loads the target's room info and changes the map to that room in
	/// the callback.
	/// </summary>
	IEnumerator EnterMyRoom()
	{
		bool isEnter = false;

		YesNoExec ynw = YesNoExec.Create((bool res) => { isEnter = res; }, StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_AFK_001), StringTable.GetStringTable(StringTable.TableData.NG_RESOURCE_AFK_003));

		while (ynw)
		{
			yield return null;
		}

		if (isEnter == false)
		{
			yield break;
		}

		yield return MyRoomEdit.MyRoomEditManager.GetInstance().SetRoomInfo(() =>
																			{
																			CommonApi.MapChangeCharactorRoom(tgt_playerNo);
																			}
																			,
																			tgt_playerNo);

	}


	/// <summary>
	/// Focus order runs top to bottom. The reject button comes first, and only when its label is
	/// assigned. The cancel key moves the focus to the close button instead of closing the window.
	/// </summary>
	void SetFocus()
	{
		List<GameObject> lst = new List<GameObject>();

		if (RejectButtonLabel != null)
		{
			lst.Add(RejectButtonLabel.transform.parent.gameObject);
		}

		lst.Add(FriendApplyButtonLabel.transform.parent.gameObject);

		lst.Add(MyRoomButtonLabel.transform.parent.gameObject);

		lst.Add(CloseButtonLabel.transform.parent.gameObject);

		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(lst.ToArray(), UIFocusableComponent.OperationMode.TOP_DOWN_SELECT_KEY, this.gameObject);

		m_FocusCom.onCancelKeyAction = () =>
									   {
										   m_FocusCom.SelectObject(CloseButtonLabel.transform.parent.gameObject);
									   };
	}
}
