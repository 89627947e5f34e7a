/*
 * Keeps the list of menu icons that are currently shown and reports every change through
 * UnityEvents, so views can subscribe to changes. AddIcon and DeleteIcon never allow duplicates,
 * and they fire their event only when the list actually changes. DeleteAllIcon always fires its
 * event. The constructor reads one PlayerPrefs value that decides whether the emotion shortcut
 * description is still due.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

//****************************************************
//メニューアイコン管理データ
//****************************************************
public class MenuIconDatas
{
	public class IconEvent : UnityEvent<MenuIconDatas.IconKind>{}
	public class IconSwitchEvent : UnityEvent<MenuIconDatas.IconKind,MenuIconDatas.IconKind>{}
	public class AllIconEvent : UnityEvent {}

	virtual public IconEvent onIconAdd{
		get{ return this._onIconAdd;	}
	}
	private IconEvent _onIconAdd = new IconEvent();

	virtual public IconEvent onIconDelete{
		get{ return this._onIconDelete;	}
	}
	private IconEvent _onIconDelete = new IconEvent();

	virtual public AllIconEvent onAllIconDelete{
		get{ return this._onAllIconDelete;	}
	}
	private AllIconEvent _onAllIconDelete = new AllIconEvent();

	virtual public IconSwitchEvent onIconImageSwitch{
		get{ return this._onIconImageSwitch;	}
	}
	private IconSwitchEvent _onIconImageSwitch = new IconSwitchEvent();

	/// <summary>
	/// Backing list, kept in insertion order; outside code only ever receives copies of it.
	/// </summary>
	private List<MenuIconDatas.IconKind> iconExistData{ get; set; }
	public List<MenuIconDatas.IconKind> iconExistDataList{
		// Returns a new copy on each call, so callers cannot change the stored set, and later adds
		// or deletes don't affect a copy they are iterating.
		get{ return new List<MenuIconDatas.IconKind>( this.iconExistData ); }
	}

	public bool isShowEmotionShortcutDesc{ get; set; }
	public int fieldNo { get; set; }	// ホーム復帰イベント者を冒険を始めたフィールド番号に戻す.
	public int questNo { get; set; }

	//アイコン表示パターン
	public enum IconKind : byte {
		Mail,					//手紙アイコン
		Apply,					//申請アイコン
		Achieve,				//達成アイコン
		FreeGacha,				//無料ガチャアイコン
		Sale,					//セールアイコン
		WvWReturn,				//帰還アイコン
		WvWCircumstances,		//状態表示アイコン
		WvWFixedChat,			//固定ちゃっとアイコン
		LevelUp,				//レベルアップアイコン
		Quest,					//クエスト帰還アイコン
		GuildRoomEdit,			//ギルドルーム編集アイコン

		EmotionShortCutOn,		//表情モードアイコン
		EmotionShortCutOff,		//通常モードアイコン

		TutorialVideo,			//チュートリアルビデオ
		Description,			//説明アイコン
		HomeReturn,				//ホーム帰還アイコン
		QuestAccept,			//クエスト受注アイコン
		MyRoomEdit,				//マイルーム編集アイコン
		PortraitChat,			//会話アイコン
		LoginBonus,				//ログインボーナス
		QuestReport,			//クエスト報告アイコン
		All,
	}

	// Menu icons named by what they switch: the shortcut icon is the one the emotion mode is shown on.
	public enum IconMenu : byte {
		ShortCut = IconKind.EmotionShortCutOff,
	}

	public MenuIconDatas()
	{
		this.iconExistData = new List<MenuIconDatas.IconKind>();
		// Stays true until the key holds a non-zero value, so a missing key (default 0) means the
		// description is still shown.
		this.isShowEmotionShortcutDesc = ( PlayerPrefs.GetInt( "ShowEmotionShortcutDesc", 0 ) == 0 );
	}

	// アイコンを追加する
	public void AddIcon( MenuIconDatas.IconKind kind )
	{
		// Adding Mail twice leaves one entry and fires onIconAdd only once.
		if( !this.IsExistIcon( kind ) ){
			this.iconExistData.Add( kind );
			this.onIconAdd.Invoke( kind );
		}
	}

	// アイコンを削除する
	public void DeleteIcon( MenuIconDatas.IconKind kind )
	{
		// Deleting a kind that isn't present does nothing and fires no event.
		if( this.IsExistIcon( kind ) ){
			this.iconExistData.Remove( kind );
			this.onIconDelete.Invoke( kind );
		}
	}

	// アイコンが存在するかどうか
	public bool IsExistIcon( MenuIconDatas.IconKind kind )
	{
		return this.iconExistData.Contains( kind );
	}

	// すべてのアイコンを削除
	public void DeleteAllIcon()
	{
		this.iconExistData.Clear();
		// Fires even when the list was already empty.
		this.onAllIconDelete.Invoke();
	}
}
