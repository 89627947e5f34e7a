/*
 * Character select screen. The character list the server sent (m_ChrListResPacket) is kept here
 * for the whole session; FindCharacter looks a character up in it. SetMane asks the server for the
 * list again (a character made or deleted since the title changes it), then builds one bar per
 * character and a bar for a new character, and selects the character that logged in last. The
 * login button opens the channel select over this window for the selected character (its back
 * button returns here); the new-character bar goes to character making, the title button asks and
 * then goes back to the title. The delete button asks, counts down (CharacterDeleteCountWindow; its stop button
 * keeps the character) and deletes the selected character; the rename button asks for a new name
 * (NameInputWindow) and renames it. Either reads the list again. Texts come from the manager's text table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelectWindow : UiPanelControl
{
	/// <summary>
	/// Loaded again for every bar CreateBar makes.
	/// </summary>
	public const string kBarResourcePath = "ui/CharacterSelectWindow/CharacterSelectBar";

	/// <summary>キャラクター選択バーの種類</summary>
	public enum ChrSelectBarType
	{
		CHARACTER,
		NEW_CREATE,
		EXTENSION,
	}

	/// <summary>サーバーから受け取ったキャラクター一覧</summary>
	public static ChrListResponsePacket m_ChrListResPacket;

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	GameObject m_LoginButton;
	[SerializeField]
	UILabel m_LoginButtonLabel;
	[SerializeField]
	GameObject m_TitleButton;
	[SerializeField]
	UILabel m_TitleButtonLabel;
	[SerializeField]
	ScrollBarPanel m_ScrollBarPanel;
	[SerializeField]
	GameObject m_DeleteButton;
	[SerializeField]
	GameObject m_RenameButton;

	CharacterSelectWindowManager m_Mane;
	readonly List<CharacterSelectBar> m_BarList = new List<CharacterSelectBar>();
	CharacterSelectBar m_NowSelectBar;
	UIFocusableComponent m_FocusCom;

	/// <summary>キャラクター番号からキャラクター情報を探す（無ければ既定値）</summary>
	public static ChrListResponsePacket.LoginCharacterInfo FindCharacter(int charaNo)
	{
		// A linear search over the last list received; with no list or no matching number it
		// returns the default.
		if (m_ChrListResPacket != null && m_ChrListResPacket.inCharaInfo != null)
		{
			foreach (ChrListResponsePacket.LoginCharacterInfo info in m_ChrListResPacket.inCharaInfo)
			{
				if (info.inCharaNo == charaNo)
				{
					return info;
				}
			}
		}
		return default(ChrListResponsePacket.LoginCharacterInfo);
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_LoginButton);
		AddRedirectComponentToChild(m_TitleButton);
		AddRedirectComponentToChild(m_DeleteButton);
		AddRedirectComponentToChild(m_RenameButton);
	}

	/// <summary>マネージャーを受け取り、キャラクター一覧を取り直してバーを作る</summary>
	public void SetMane(CharacterSelectWindowManager mane)
	{
		m_Mane = mane;
		m_TitleLabel.text = Text(CharacterSelectWindowManager.TEXT_KEY.CHR_SELECT_TITLE);
		m_TitleButtonLabel.text = Text(CharacterSelectWindowManager.TEXT_KEY.TITLE_BUTTON);
		m_LoginButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CS708);
		// The bars are built only when this coroutine has the list, so the window shows none until
		// then.
		StartCoroutine(LoadCharacterList());
	}

	IEnumerator LoadCharacterList()
	{
		// The list exchange runs between StartAuth and EndAuth, as the rename call does.
		yield return NetManager.inst.StartAuth();
		// each character's looks come as an avatar packet beside the list
		m_Avatars.Clear();
		// The handler keeps one avatar per character number; a later avatar for the same number
		// replaces the earlier one.
		PacketRecieveHandler avatars = (type, packet) =>
		{
			if (type == PacketType.CHR_AVATAR2)
			{
				ChrAvatar2ResponsePacket avatar = (ChrAvatar2ResponsePacket)packet;
				m_Avatars[avatar.inCharactorNumber] = avatar;
			}
		};
		NetManager.inst.packetRecieveEvent += avatars;
		yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>(res => m_ChrListResPacket = res, new ChrListRequestPacket());
		// Detached once the exchange returns, so avatar packets arriving later are not kept.
		NetManager.inst.packetRecieveEvent -= avatars;
		NetManager.inst.EndAuth();
		CreateBars();
	}

	/// <summary>受け取ったキャラクターの見た目（キャラクター番号ごと）</summary>
	readonly Dictionary<int, ChrAvatar2ResponsePacket> m_Avatars = new Dictionary<int, ChrAvatar2ResponsePacket>();

	void CreateBars()
	{
		// The old bars go first, so a reload after a delete or rename rebuilds the list instead of
		// adding to it.
		DeleteCharacterObj();
		ChrListResponsePacket.LoginCharacterInfo[] infos = (m_ChrListResPacket != null && m_ChrListResPacket.inCharaInfo != null)
			? m_ChrListResPacket.inCharaInfo : new ChrListResponsePacket.LoginCharacterInfo[0];
		CharacterSelectBar last_login = null;
		// Bar numbers follow the list order, 0 to n-1, and the new-character bar takes n: with two
		// characters, bars 0 and 1, then create bar 2.
		for (int i = 0; i < infos.Length; ++i)
		{
			CharacterSelectBar bar = CreateBar(i, ChrSelectBarType.CHARACTER);
			bar.PlayerNo = infos[i].inCharaNo;
			bar.NameLabel = infos[i].inCharaName;
			// The {0:#,0} format adds group separators of the current culture, so 12345 shows as
			// 12,345 under en-US.
			bar.InfoInputLabel = string.Format(StringTable.GetStringTable(StringTable.TableData.SELECTCHARA_PLAYERNAME), string.Format("{0:#,0}", infos[i].inCharaNo));
			// The loop only runs when the packet and its list exist, so this read always has a
			// packet.
			if (infos[i].inCharaNo == m_ChrListResPacket.inLastLoginCharacterNo)
			{
				last_login = bar;
			}
		}
		CharacterSelectBar create_bar = CreateBar(infos.Length, ChrSelectBarType.NEW_CREATE);
		create_bar.NotPlayerInfo();
		create_bar.InfoInputLabel = Text(CharacterSelectWindowManager.TEXT_KEY.NEW_CREATE_BAR_NAME);
		m_ScrollBarPanel.ScrollReset(true);

		// m_BarList holds at least the create bar, so index 0 exists; with no last-login match the
		// first character is chosen, or the create bar when there are no characters.
		SelectBar(last_login != null ? last_login : m_BarList[0]);
		UpdateFocus();
	}

	CharacterSelectBar CreateBar(int bar_no, ChrSelectBarType type)
	{
		// Each bar is a new copy of the prefab, handed to the scroll panel along with this window.
		GameObject barObject = (GameObject)Instantiate(Resources.Load<GameObject>(kBarResourcePath));
		barObject.name = "CharacterSelectBar" + bar_no.ToString();
		m_ScrollBarPanel.AddBar(barObject, this);
		CharacterSelectBar bar = barObject.GetComponent<CharacterSelectBar>();
		bar.BarNo = bar_no;
		bar.BarType = type;
		m_BarList.Add(bar);
		return bar;
	}

	string Text(CharacterSelectWindowManager.TEXT_KEY key)
	{
		// Needs m_Mane, so it only works after SetMane.
		return m_Mane.m_TextDict[(int)key];
	}

	void SelectBar(CharacterSelectBar bar)
	{
		foreach (CharacterSelectBar it in m_BarList)
		{
			it.NotSelect();
		}
		m_NowSelectBar = bar;
		bar.Select();
		// 新規作成は決定ボタンがいらない
		m_LoginButton.SetActive(bar.BarType == ChrSelectBarType.CHARACTER);
		// Delete and rename follow the login button's rule: only a character bar shows them.
		m_DeleteButton.SetActive(bar.BarType == ChrSelectBarType.CHARACTER);
		m_RenameButton.SetActive(bar.BarType == ChrSelectBarType.CHARACTER);
	}

	void UpdateFocus()
	{
		// Focus order is every bar in list order, then login, then title; delete and rename are
		// not in it.
		List<GameObject> objects = m_BarList.ConvertAll(bar => bar.gameObject);
		objects.Add(m_LoginButton);
		objects.Add(m_TitleButton);
		if (m_FocusCom != null)
		{
			// DestroyImmediate removes the old focus object now, not at the end of the frame,
			// before the new one is made.
			DestroyImmediate(m_FocusCom.gameObject);
		}
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(objects.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_LoginButton)
		{
			OpenChannelSelect();
			return;
		}
		if (component == m_TitleButton)
		{
			OnBackKey();
			return;
		}
		// m_IsTask keeps a second delete or rename from starting while one runs; login and title
		// clicks are not checked against it.
		if ((component == m_DeleteButton || component == m_RenameButton) && m_NowSelectBar != null && m_NowSelectBar.BarType == ChrSelectBarType.CHARACTER && !m_IsTask)
		{
			// The player number is taken now, so the task keeps it even if the selection changes
			// during the dialogs.
			StartCoroutine(component == m_DeleteButton ? DeleteTask(m_NowSelectBar.PlayerNo) : RenameTask(m_NowSelectBar.PlayerNo));
			return;
		}
		CharacterSelectBar bar = m_BarList.Find(it => it.gameObject == component);
		if (bar == null)
		{
			return;
		}
		if (bar.BarType == ChrSelectBarType.NEW_CREATE)
		{
			// The new-character bar loads the making scene instead of being selected.
			UnityEngine.SceneManagement.SceneManager.LoadScene("SceneCharaMaking");
			return;
		}
		SelectBar(bar);
	}

	// 選んだキャラクターでチャンネル選択を開く
	void OpenChannelSelect()
	{
		if (m_NowSelectBar == null || m_NowSelectBar.BarType != ChrSelectBarType.CHARACTER)
		{
			return;
		}
		// The avatar is added to PlayerInfo only when one arrived for that character number.
		ChrListResponsePacket.LoginCharacterInfo info = FindCharacter(m_NowSelectBar.PlayerNo);
		PlayerInfo player_info = new PlayerInfo();
		player_info.SetInfo(info);
		ChrAvatar2ResponsePacket avatar;
		if (m_Avatars.TryGetValue(info.inCharaNo, out avatar))
		{
			player_info.SetInfo(avatar);
		}
		// The channel select gets the list entry and the built PlayerInfo; this window stays
		// beneath it.
		ChannelSelectWindow window = ChannelSelectWindow.CreateFromTitle();
		window.CharaInfo = info;
		window.PlayerInfo = player_info;
	}

	bool m_IsTask;

	// 確認し、カウントダウンの後にキャラクターを削除する（カウント中の停止で取りやめ）
	IEnumerator DeleteTask(int player_no)
	{
		m_IsTask = true;
		bool yes = false;
		YesNoExec confirm = YesNoExec.Create(res => yes = res, Text(CharacterSelectWindowManager.TEXT_KEY.DELETE_TITLE),
			string.Format(Text(CharacterSelectWindowManager.TEXT_KEY.DELETE_CONFIRM_A), FindCharacter(player_no).inCharaName));
		// A UnityEngine.Object counts as false once destroyed, so this waits until the dialog is
		// gone.
		yield return new WaitWhile(() => confirm);
		if (yes)
		{
			CharacterDeleteCountWindow count = CommonApiBase.CreateUi("UI Root (2D)", "ui/CharacterSelectWindow/CharacterDeleteCountWindow").GetComponent<CharacterDeleteCountWindow>();
			count.SetText(Text(CharacterSelectWindowManager.TEXT_KEY.DELETE_TITLE), Text(CharacterSelectWindowManager.TEXT_KEY.DELETE_CANCEL_BUTTON));
			// The count window only deactivates itself; m_isCountZERO then tells a finished count
			// from a stop.
			yield return new WaitWhile(() => count.gameObject.activeSelf);
			// Read before Destroy, while the component still exists.
			bool counted = count.m_isCountZERO;
			Destroy(count.gameObject);
			if (counted)
			{
				// Starts as FAILURE, so if the callback never sets it, no deletion notice is
				// shown.
				PacketResult result = PacketResult.FAILURE;
				yield return CommonApi.DeletePlayerStart(res => result = res, player_no);
				if (result == PacketResult.SUCCESS)
				{
					OkWindowExec done = OkWindowExec.Create(res => { }, Text(CharacterSelectWindowManager.TEXT_KEY.DELETE_TITLE), Text(CharacterSelectWindowManager.TEXT_KEY.DELETE_CONP));
					yield return new WaitWhile(() => done);
				}
				// The list is read again after any result, so the bars match the server either
				// way.
				yield return LoadCharacterList();
			}
		}
		// Reached on every path, including a No answer and a stopped count.
		m_IsTask = false;
	}

	// 新しい名前を入れてもらい、キャラクターの名前を変える（空の名前は送らない）
	IEnumerator RenameTask(int player_no)
	{
		m_IsTask = true;
		bool ok = false;
		string name = string.Empty;
		NameInputWindow input = NameInputWindow.Create();
		input.SetText(StringTable.GetStringTable(StringTable.TableData.SELECTCHARA_PLAYERNAME), FindCharacter(player_no).inCharaName,
			Text(CharacterSelectWindowManager.TEXT_KEY.OK), StringTable.GetStringTable(StringTable.TableData.BUTTON_NO));
		// The callback only stores the button and text; the coroutine reads them after the window
		// deactivates.
		input.OnPushButtonFunc = (res, text) => { ok = res; name = text; };
		yield return new WaitWhile(() => input.gameObject.activeSelf);
		Destroy(input.gameObject);
		// Cancel or an empty name skips the server call and the reload.
		if (ok && !string.IsNullOrEmpty(name))
		{
			// Starts as FAILED, so a callback that never runs counts as refused.
			ServerApiResult result = ServerApiResult.FAILED;
			yield return NetManager.inst.StartAuth();
			yield return CommonApi.RenameSelfStart(res => result = res, player_no, name);
			NetManager.inst.EndAuth();
			if (result != ServerApiResult.SUCCESS)
			{
				// Every result other than SUCCESS shows the duplicate-entry notice.
				OkWindowExec refused = OkWindowExec.Create(res => { }, StringTable.GetStringTable(StringTable.TableData.SELECTCHARA_PLAYERNAME), StringTable.GetStringTable(StringTable.TableData.GENERAL_WINDOW_DUPLICATE_ENTRY));
				yield return new WaitWhile(() => refused);
			}
			yield return LoadCharacterList();
		}
		m_IsTask = false;
	}

	// タイトルへ戻るか確認する
	public override void OnBackKey()
	{
		// Only Yes loads the title scene; No just closes the question.
		YesNoExec.Create(res =>
		{
			if (res)
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene("SceneTitle");
			}
		}, Text(CharacterSelectWindowManager.TEXT_KEY.TITLE_TITLE), Text(CharacterSelectWindowManager.TEXT_KEY.TITLE_SHIFT));
	}

	/// <summary>作ったキャラクターのオブジェクト（バー）を消す</summary>
	public void DeleteCharacterObj()
	{
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();
		// With the selection cleared, login, delete and rename do nothing until a bar is selected
		// again.
		m_NowSelectBar = null;
	}
}
