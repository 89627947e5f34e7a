/*
 * Static entry point for menu icons, working on the shared MenuIconDatas held by GameSystem.
 * AddIcon passes each kind through CheckIconDispEnable before storing it, and DeleteIcon treats
 * All as a full clear. IconClickAction opens the screen or dialog behind each kind, and ignores
 * further clicks while a window it tracked in executeGameObj still exists. Home return asks for
 * confirmation, then runs ReturnHome's countdown before requesting a mapchange. The two Check
 * methods recompute whether their icon should show from the current field and option settings.
 */
using MobBook;

using System;
using UnityEngine;

using UGUI;
using RescueBoard.Ctrl;

using GuildRoomEdit;
using MyRoomEdit;

//****************************************************
//メニューアイコン処理
//****************************************************
public static class MenuIconExec
{
	static MenuIconDatas menuIconDatas{
		get{ return GameSystem.inst.menuIconDatas; }
	}
	static bool isWvW{
		get{ return GameConstants.IsWvWServer( ServerInfo.currentServerInfo.serverGroupNo ); }
	}
	/// <summary>
	/// Holds the window opened by the last tracked click (mail, emotion description, login bonus).
	/// Unity's destroyed-object check makes it false once that object is gone, which lets clicks
	/// through again.
	/// </summary>
	static GameObject executeGameObj{ get; set; }

	// アイコンを追加する
	public static void AddIcon( MenuIconDatas.IconKind kind )
	{
		// A kind whose conditions fail is silently not added, and an icon already shown is left as
		// it is.
		if( CheckIconDispEnable( kind ) ){
			menuIconDatas.AddIcon( kind );
		}
	}

	// アイコンを削除する.すべてのアイコンを削除する場合は、MenuIconDatas.IconKind.Allを指定する.
	public static void DeleteIcon( MenuIconDatas.IconKind kind )
	{
		// All is a sentinel rather than a real icon, so it clears the whole list.
		if( kind == MenuIconDatas.IconKind.All ){
			menuIconDatas.DeleteAllIcon();
		}else{
			menuIconDatas.DeleteIcon( kind );
		}
	}

	// アイコンが存在しているかどうか
	public static bool IsExistsIcon( MenuIconDatas.IconKind kind )
	{
		return menuIconDatas.IsExistIcon( kind );
	}

	// アイコンクリックで処理を実行する
	public static void IconClickAction( MenuIconDatas.IconKind kind, bool forceExec = false )
	{
		// forceExec skips the guard that blocks a new click while a tracked window is still open.
		if( !forceExec && executeGameObj ){ return; }

		switch( kind ){
			case MenuIconDatas.IconKind.Mail:			//お知らせ
				// Mail toggles: clicking again while the window is open deletes it instead of
				// opening a second one.
				if( MailNotifyWindow.inst == null ){
					executeGameObj = MailNotifyWindow.Create();
				}else{
					MailNotifyWindow.inst.Delete();
				}
				break;

			case MenuIconDatas.IconKind.Apply:			//申請
				ApplyCheckExec.Create();
				break;

			case MenuIconDatas.IconKind.Achieve:		//達成
				AchievementCategoryMenu.Create();
				break;

			case MenuIconDatas.IconKind.FreeGacha:		//無料ガチャ
				PaidShop.PaidShopManager.Create( (_) => {}, PaidShop.PaidShopCategory.Pickup, GameSystem.inst.freeGachaNo );
				break;
				
			case MenuIconDatas.IconKind.Sale:			//セール
				PaidShop.PaidShopManager.Create( (_) => {}, PaidShop.PaidShopCategory.Pickup );
				// The Sale icon is removed as soon as the shop opens, so it disappears after one
				// click.
				MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.Sale );
				CommonApi.ConfirmNewSale();
				break;

			case MenuIconDatas.IconKind.WvWReturn:		//帰還
				WvWReturnLobbyWindow.Create();
				break;
				
			case MenuIconDatas.IconKind.WvWCircumstances:	//状況表示
				UIManager.MainUIVisible = false;
				new WvWMenu.UIClient().Start( ()=>{ UIManager.MainUIVisible = true; } );
				break;
				
			case MenuIconDatas.IconKind.WvWFixedChat:		//固定ちゃっと
				WvWFixedChatSelectWindow.Create();
				break;
				
			case MenuIconDatas.IconKind.LevelUp:			//レベルアップ
				// レベルアップアイコン表示を消去
				string key = "ShowLevelUpIcon_" + NetManager.inst.mainPlayer.playerNo.ToString();
				if( PlayerPrefs.HasKey( key ) ){
					PlayerPrefs.DeleteKey( key );
					DeleteIcon( MenuIconDatas.IconKind.LevelUp );		// 主人公レベルアイコンを削除
				}
				// 主人公ステータスウィンドウを表示
				UnityEngine.Object.Instantiate( (GameObject)Resources.Load( "ui/StatusWindow/StatusWindowManager" ) );
				HelpBookManager.m_inst.HelpUpdateMessage( 4 );
				break;

			case MenuIconDatas.IconKind.Quest:	//クエスト冒険者、冒険を始めた場所へ帰還
				// Target field comes from MenuIconDatas.fieldNo; if that field has no data, the
				// click does nothing and the icon stays.
				FieldElement data = GlobalResources.GLOBAL_RESOURCES.fieldData.find( menuIconDatas.fieldNo );
				if( data != null ){
					YesNoExec yesNoExec = YesNoExec.Create(
						( res ) => {
							if( res ){
								// Uses entrance 0 of the field for an exact position and angle
								// when it exists, otherwise changes map by field number alone.
								FieldEntranceElement ele = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find( menuIconDatas.fieldNo,0 );
								if( ele != null ){
									GameCommandApi.RequestCommand( "mapchange", new object[]{ ele.field_no, ele.position_x, ele.position_y, ele.position_z, ele.angle } );
								}else{
									GameCommandApi.RequestCommand( "mapchange", new object[]{ menuIconDatas.fieldNo } );
								}
								MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.Quest );// メニューアイコンの削除

								// クエスト冒険者表示状態から脱出したフラグを立てる.再ログインしても、メニューアイコンを表示しないようにするため.
								PlayerPrefs.SetInt( "Quest_Return_" + NetManager.inst.mainPlayer.playerNo.ToString() + "_" + menuIconDatas.questNo.ToString(), 1 );
								// The target is cleared only after a confirmed return; answering
								// No keeps both the icon and the target.
								menuIconDatas.fieldNo = 0;
								menuIconDatas.questNo = 0;
							}
						},
						StringTable.GetStringTable( 2836 ),
						string.Format( StringTable.GetStringTable( 2837 ), data.field_jname )
					);
					yesNoExec.SetButtonText(
						StringTable.GetStringTable( 2805 ),
						StringTable.GetStringTable( 2 )
					);
				}
				break;
			case MenuIconDatas.IconKind.GuildRoomEdit:	// ギルドルーム編集
				CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, GuildRoomEdit.UIClient.kResourcePath ).GetComponent<GuildRoomEdit.UIClient>();
				// Stops the player and marks gameplay invalid while the guild room editor is open.
				PlayerController.inst.DoIdling();
				UIManager.MainUIVisible = false;
				SceneManager.invalidGamePlay = true;
				break;

			case MenuIconDatas.IconKind.EmotionShortCutOn:
			case MenuIconDatas.IconKind.EmotionShortCutOff:	// 表情モードショートカット切り替え
				// Both emotion kinds simply toggle the current mode, so On and Off act the same on
				// click; shortcut page 0 is selected before either switch.
				if( ShortCutManager.m_inst.Mode == ShortcutMode.Emotion ){
					ShortCutManager.m_inst.ShortCutChange( 0 );
					ShortCutManager.m_inst.Mode = ShortcutMode.Normal;
				}
				else{
					ShortCutManager.m_inst.ShortCutChange( 0 );
					ShortCutManager.m_inst.Mode = ShortcutMode.Emotion;

					// 初回は説明文表示
					if( menuIconDatas.isShowEmotionShortcutDesc ){
						menuIconDatas.isShowEmotionShortcutDesc = !menuIconDatas.isShowEmotionShortcutDesc;
						PlayerPrefs.SetInt( "ShowEmotionShortcutDesc", 1 );

						var dialog = UGUI.OkDialog.Create( tf => {}, StringTable.GetStringTable( 188 ), 
															StringTable.GetStringTable( 189 ), UGUI.DialogBase.BackgroundType.BlurButton );
						// Tracking the dialog blocks other icon clicks until it is closed.
						executeGameObj = dialog.gameObject;
					}
				}
				break;

			case MenuIconDatas.IconKind.TutorialVideo:	// チュートリアルビデオ.
				TutorialMovieMenu.Create();
				break;

			case MenuIconDatas.IconKind.HomeReturn:	// ホーム帰還.
				// When the home field has no data, the field named by TUTORIAL_AFTER_HOME is used,
				// or 10002 if that constant is missing. This field only supplies the name shown in
				// the dialog; ReturnHome still travels to homeFieldNo.
				FieldElement retHomeData = GlobalResources.GLOBAL_RESOURCES.fieldData.find( NetManager.inst.homeFieldNo );
				if( retHomeData == null ){
					ConstElement constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.TUTORIAL_AFTER_HOME );
					int homeFieldNO = constEle != null ? int.Parse( constEle.value[0] ) : 10002;
					retHomeData = GlobalResources.GLOBAL_RESOURCES.fieldData.find( homeFieldNO );
				}

				if( retHomeData != null ){
					YesNoExec yesNoExec = YesNoExec.Create(
						( res ) => {
							if( res ){
								if( PlayerController.inst.autoGuideController.IsRunning ){
									PlayerController.inst.autoGuideController.StopNodeOnError( StringTable.GetStringTable( 5913 ) );
								}

								ReturnHome( () => { UIManager.MainUIVisible = true; } );
							}
							else{
								UIManager.MainUIVisible = true;
							}
						},
						StringTable.GetStringTable( 2154 ),
						string.Format( StringTable.GetStringTable( 2837 ), retHomeData.field_jname ),
						false
					);
					yesNoExec.SetButtonText(
						StringTable.GetStringTable( 2413 ),
						StringTable.GetStringTable( 2 )
					);
					// The main UI stays hidden while the dialog is open. It comes back on No, or
					// once ReturnHome's callback runs after Yes.
					UIManager.MainUIVisible = false;
					UIManager.stickActive = true;
				}
				break;

			case MenuIconDatas.IconKind.QuestAccept:
			case MenuIconDatas.IconKind.QuestReport:
				CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/QuestWindow/AcceptQuestListWindow" );
				break;

			case MenuIconDatas.IconKind.MyRoomEdit:	// マイルーム編集
				CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, MyRoomEdit.UIClient.kResourcePath ).GetComponent<MyRoomEdit.UIClient>();
				PlayerController.inst.DoIdling();
				UIManager.MainUIVisible = false;
				SceneManager.invalidGamePlay = true;
				break;

			case MenuIconDatas.IconKind.LoginBonus:			// ログインボーナス
				UIManager.MainUIVisible = false;
				// executeGameObj blocks further clicks until the login bonus display is gone.
				executeGameObj = LoginBonusDispExec.Create( () => { UIManager.MainUIVisible = true; } ).gameObject;
				break;
		}
	}

	// ホームに帰る.5秒以内に操作しなかった場合はホームに戻る.
	public static void ReturnHome( Action onFinish = null )
	{
		ConstElement constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.HOME_RETURN_WAIT_SEC );
		// Wait time defaults to 5 seconds when the constant is absent; int.Parse throws if the
		// constant's first value isn't an integer.
		int waitSec = constEle != null ? int.Parse( constEle.value[0] ) : 5;
		CountDownUI.Create(
			waitSec,
			StringTable.GetStringTable( 2154 ),
			StringTable.GetStringTable( 5556 ),
			StringTable.GetStringTable( 2797 ),
			( isOK ) => {
				if( isOK ){
					// On OK, travels to entrance 0 of the home field, or by field number alone
					// when there is no such entrance.
					FieldEntranceElement fieldEntranceEle = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find( NetManager.inst.homeFieldNo, 0 );
					if( fieldEntranceEle != null ){
						GameCommandApi.RequestCommand( "mapchange", new object[]{ fieldEntranceEle.field_no, fieldEntranceEle.position_x, fieldEntranceEle.position_y, fieldEntranceEle.position_z, fieldEntranceEle.angle } );
					}else{
						GameCommandApi.RequestCommand( "mapchange", new object[]{ NetManager.inst.homeFieldNo } );
					}
				}
				else{
					//カウントダウンがOKにならなかった場合は、ガイドをエラー停止する
					if( PlayerController.inst.autoGuideController.IsRunning ){
						PlayerController.inst.autoGuideController.StopNodeOnError( StringTable.GetStringTable( 5913 ) );
					}
				}

				// onFinish runs whether or not the return happened.
				if( onFinish != null ){
					onFinish();
				}
			}
		);
	}

	// アイコンの表示の条件を満たしているかを判定する
	public static bool CheckIconDispEnable( MenuIconDatas.IconKind kind )
	{
		switch( kind ){
			case MenuIconDatas.IconKind.EmotionShortCutOn:
			case MenuIconDatas.IconKind.EmotionShortCutOff:
				// Emotion icons need their option enabled and, on a WvW server, isWvWASFMode
				// turned off.
				return ( !isWvW || !PlannerSetting.instance.isWvWASFMode ) && CommonApi.LoadEmotionShortcutIconEnable();

			case MenuIconDatas.IconKind.QuestAccept:
				//WvWの場合とオプション設定でオフの場合アイコンを追加しない
			case MenuIconDatas.IconKind.QuestReport:
				//WvWの場合とオプション設定でオフの場合アイコンを追加しない
				return ( !isWvW && CommonApi.LoadQuestAcceptIconEnable() );

		}
		// Every other kind is always allowed.
		return true;
	}

	// ホーム帰還アイコンの表示のチェック処理
	public static void CheckCreateHomeReturnIcon()
	{
		// Returns without any change when there is no network manager or the world is WvW, so an
		// icon already shown stays.
		if( NetManager.inst == null ){ return; }

		// WvWサーバーの場合は除外する
		if( isWvW ){ return; }

		int currentFieldNo = NetManager.inst.channelFieldNo;
		int homeFieldNo = NetManager.inst.homeFieldNo;

		// オプションでオフの場合、ホームにいる場合、強制ホームの場合はホーム帰還ボタンを表示しない
		if( !CommonApi.LoadHomeReturnIconEnable() || currentFieldNo == homeFieldNo || (GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry("ForceMakingHome") is int forceHomeFieldNo && homeFieldNo == forceHomeFieldNo) ){
			MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.HomeReturn );
		}else{
			MenuIconExec.AddIcon( MenuIconDatas.IconKind.HomeReturn );
		}
	}

	// 部屋編集アイコンの表示のチェック処理: the player's own my room (entered to edit it) and the guild room's
	// layout map show the editing icon of their room in the main UI's room icons
	public static void CheckCreateRoomEditIcon()
	{
		foreach( RoomEditIcon shown in UnityEngine.Object.FindObjectsOfType<RoomEditIcon>() ){
			UnityEngine.Object.Destroy( shown.gameObject );
		}
		int currentFieldNo = NetManager.inst.channelFieldNo;
		MyRoomEditManager myRoom = MyRoomEditManager.GetInstance();
		if( myRoom.isEdit && myRoom.IsMyRoom( currentFieldNo ) ){
			UIManager.inst.mainUI.RegistEventIcon( EventIconGridType.Room, RoomEditIcon.Create( MenuIconDatas.IconKind.MyRoomEdit ).gameObject );
		}else if( GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry( "LayoutMapNo" ) == currentFieldNo ){
			UIManager.inst.mainUI.RegistEventIcon( EventIconGridType.Room, RoomEditIcon.Create( MenuIconDatas.IconKind.GuildRoomEdit ).gameObject );
		}
	}

	//クエスト受注アイコンの表示をチェック・表示を作る
	public static void CheckCreateQuestAcceptIcon( FieldElement ele = null )
	{
		//必ず状態をリセットしてから正しい状態にする
		DeleteIcon( MenuIconDatas.IconKind.QuestAccept );
		// Because of the delete, every call fires onIconDelete and then onIconAdd when the icon is
		// still allowed; when it is not allowed, the icon ends up removed.
		AddIcon( MenuIconDatas.IconKind.QuestAccept );
	}
}
