/*
 * Shows the tournament's top menu and sends each button to the rules, spectating, team-detail or
 * entry screen. Create instantiates the prefab. Init stores the team and tournament and sets the
 * title and entry text from whether a team exists and from the tournament type. Start then runs
 * with that data: for guild tournaments it reloads guild info, which sets the master and
 * sub-master flags and refreshes the stored team copy. Each button hides this window while a child
 * window is open and shows it again from that window's callback. Paths that finish the desk report
 * through the stored callback and destroy the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UGUI;
using UnityEngine;

/// <summary>
/// 大武闘大会トップメニュー
/// </summary>
public class OfficialPvMenu : UiPanelControl
{
  // タイトルラベル
  [SerializeField]
  private UILabel TitleLabel;
  // ルール一覧ボタンラベル
  [SerializeField]
  private UILabel RuleButtonLabel;
  // 観戦ボタンラベル
  [SerializeField]
  private UILabel WatchingButtonLabel;
  // エントリーボタンラベル
  [SerializeField]
  private UILabel EntryButtonLabel;
  // 閉じるボタンラベル
  [SerializeField]
  private UILabel CloseButtonLabel;

  // 自分のチーム情報
  private OfficialPvpTeamdata? myTeamData;
  // 開催中大会情報
  private OfficialPvElement PvInSessionEle;
  // 開催中大会のルール
  private OfficialPvRulesElement PvInSessionRule;
  // ギルドマスター判定
  private bool isGuildMaster = false;
  // ギルド副マスター判定
  private bool isGuildSubMaster = false;
  // 観戦開始か予選開始前かを判別
  private bool isBattleStart = false;
  // ギルドのメンバー数
  private int guildMemberNum = 0;
  // フォーカス用
  private UIFocusableComponent m_FocusCom;
  // 戻り値
  private System.Action<GameConstants.WindowResult> result;

  /// <summary>
  /// 大武闘大会トップメニュー作成
  /// </summary>
  /// <param name="teamData">チーム情報</param>
  /// <param name="ele">大会情報</param>
  /// <param name="res">戻り値</param>
  /// <returns>大武闘大会トップメニュー</returns>
  public static OfficialPvMenu Create(OfficialPvpTeamdata? teamData, OfficialPvElement ele, System.Action<GameConstants.WindowResult> res)
  {
    // Init runs straight after creation and before Start, so Start can read the tournament and
    // team data that Init stores.
    OfficialPvMenu win = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvMenu").GetComponent<OfficialPvMenu>();
    win.Init(teamData, ele, res);
    return win;
  }

  /// <summary>
  /// 初期化
  /// </summary>
  /// <param name="teamData">チーム情報</param>
  /// <param name="ele">大会情報</param>
  /// <param name="res">戻り値</param>
  private void Init(OfficialPvpTeamdata? teamData, OfficialPvElement ele, System.Action<GameConstants.WindowResult> res)
  {
    myTeamData = teamData;
    PvInSessionEle = ele;
    result = res;
    // A non-null team means the player is already registered. The entry button then leads to team
    // details instead of entry and is drawn white, not the yellow used for open entry.
    if (myTeamData != null)
    {
      // 参加している場合
      if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Character || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Ogvg_character)
      {
        // 個人戦大会タイトル
        TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3269);
        // メニューからルール入力画面に遷移
        EntryButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3272);
      }
      else
      {
        // ギルド戦大会タイトル
        TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3285);
        // メニューからギルド戦詳細に遷移
        EntryButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3282);
      }
      // テキスト色
      EntryButtonLabel.color = Color.white;
    }
    else
    {
      // 未参加の場合
      if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Character || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Ogvg_character)
      {
        // 個人戦大会タイトル
        TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3269);
      }
      else
      {
        // ギルド戦大会タイトル
        TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3285);
      }
      // 個人戦：エントリーする
      // ギルド戦：エントリーする（登録内容変更）
      EntryButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3271);
      // テキスト色
      EntryButtonLabel.color = Color.yellow;
    }
    // ルール一覧
    PvInSessionRule = GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(PvInSessionEle.qualifying_rule_no);
  }

  /// <summary>
  /// 初期化メソッド
  /// </summary>
  protected override void Awake()
  {
    // Unity calls Awake when the prefab is instantiated, ahead of Init. The entry label text
    // written here is therefore only a default that Init replaces.
    base.Awake();
    //各ボタン名文言設置
    RuleButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3270);
    WatchingButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3392);
    EntryButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3271);
    CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);
    // 各ボタンにフォーカス設定
    SetFocus();
  }

  /// <summary>
  /// 初期化処理
  /// </summary>
  /// <returns>コルーチン</returns>
  private IEnumerator Start()
  {
    // チーム情報からギルド情報を取得
    if ((PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Guild ||
        PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Ogvg_guild) &&
        PlayerController.inst.guildName != string.Empty)
    {
      // The connect dialog covers the guild request. Until the callback runs, both role flags stay
      // false, so an entry press in a guild tournament is refused with the role message.
      CommonUtilBase.CreateConnectDialog();
      yield return CommonApi.GetGuildInfoStart((info, mem) =>
      {
        // playerがギルドマスター
        isGuildMaster = (info.leader_no == PlayerController.inst.fieldPlayer.playerNo);
        // メンバー人数取得
        guildMemberNum = mem.Length;
        // The player's own member record supplies the sub-master flag, where a value of 1 means
        // sub-master.
        var myInfo = System.Array.Find(mem, member => PlayerController.inst.fieldPlayer.playerNo == member.charactor_no);
        isGuildSubMaster = (myInfo.sub_leader_flg == 1);
        if (myTeamData != null)
        {
          // myTeamData is a nullable struct, so its Value is a copy. The copy is edited and then
          // assigned back, or the changes would be lost.
          var temp_team = myTeamData.Value;
          temp_team.team_name = info.name;
          temp_team.leader_no = info.leader_no;
          temp_team.member_num = mem.Length;

          // リーダー名があれば取得
          if (info.leader_no > 0 && mem.Length > 0)
          {
            // The leader name comes from the member whose character number equals the guild's
            // leader number. The lookup is skipped when there is no leader number or no members.
            temp_team.leader_name = System.Array.Find(mem, item => item.charactor_no == info.leader_no).name;
          }
          myTeamData = temp_team;
        }
      
      }, 0, true);
      CommonUtilBase.DeleteConnectDialog();
    }
    else
    {
      // Individual tournaments and players without a guild get both flags false; only guild
      // tournaments read them at entry.
      isGuildMaster = false;
      isGuildSubMaster = false;
    }
  }

  /// <summary>
  /// エントリー処理
  /// </summary>
  /// <returns>コルーチン</returns>
  private IEnumerator OfficialPvEntryExec()
  {
    // Entry calls the individual or the guild endpoint by tournament type. Both callbacks treat
    // results the same way, apart from the success text.
    CommonUtilBase.CreateConnectDialog();
    if(PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Character || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Ogvg_character){
      // Registers a team under the player's name for this tournament number.
      yield return CommonApi.MakeOfficialPvPTeam((res) =>
                 {
                   // The menu is hidden before the result dialog opens and is shown again only on
                   // failure.
                   CommonUtilBase.DeleteConnectDialog();
                   gameObject.SetActive(false);
                   // 成功
                   if (res == ServerApiResult.Success)
                   {
                              // パーティ参戦後の成功ウィンドウ
                              OkWindowExec.Create((okres) =>
                             {
                               // On success the caller is told Cancel and the menu is destroyed,
                               // so the player does not return here; the manager's callback then
                               // deletes the manager.
                               result.Invoke(GameConstants.WindowResult.Cancel);
                               Destroy(gameObject);
                             }, StringTable.GetStringTable((StringTable.TableData)3276), StringTable.GetStringTable((StringTable.TableData)3277) + "\n\n" + StringTable.GetStringTable((StringTable.TableData)3278));
                   }
                   else if (res == ServerApiResult.Invalid_LevelLimit_Out || res == ServerApiResult.Invalid_LevelLimit_Over)  // レベル制限外
                   {
                     // Both level-limit results show the allowed range: with a lower limit of 50
                     // and an upper limit of 99, the message is formatted with 50 and 99.
                     OkWindowExec.Create((okres) =>
                     {
                       gameObject.SetActive(true);
                     }, StringTable.GetStringTable((StringTable.TableData)3279), string.Format(StringTable.GetStringTable((StringTable.TableData)3286), PvInSessionEle.limit_level_lower, PvInSessionEle.limit_level_upper));
                   }
                   else  // チーム未登録
                   {
                     // Any other result code lands here and brings the player back to this menu.
                     OkWindowExec.Create((okres) =>
                     {
                       gameObject.SetActive(true);
                     }, StringTable.GetStringTable((StringTable.TableData)3279), StringTable.GetStringTable((StringTable.TableData)3280));
                   }
                 }, PlayerController.inst.fieldPlayer.playerName, PvInSessionEle.tournament_no);
    }
    else{
      // The guild endpoint is sent only the tournament number; its results are handled as in the
      // individual branch.
      yield return CommonApi.OGvGMake((res) =>
                 {
                   CommonUtilBase.DeleteConnectDialog();
                   gameObject.SetActive(false);
                   // 成功
                   if (res == ServerApiResult.Success)
                   {
                              // パーティ参戦後の成功ウィンドウ
                              OkWindowExec.Create((okres) =>
                             {
                               result.Invoke(GameConstants.WindowResult.Cancel);
                               Destroy(gameObject);
                             }, StringTable.GetStringTable((StringTable.TableData)3276), StringTable.GetStringTable((StringTable.TableData)3277) + "\n\n" + StringTable.GetStringTable((StringTable.TableData)3284));
                   }
                    else if (res == ServerApiResult.Invalid_LevelLimit_Out || res == ServerApiResult.Invalid_LevelLimit_Over)  // レベル制限外
                   {
                     OkWindowExec.Create((okres) =>
                     {
                       gameObject.SetActive(true);
                     }, StringTable.GetStringTable((StringTable.TableData)3279), string.Format(StringTable.GetStringTable((StringTable.TableData)3286), PvInSessionEle.limit_level_lower, PvInSessionEle.limit_level_upper));
                   }
                   else  // チーム未登録
                   {
                     OkWindowExec.Create((okres) =>
                     {
                       gameObject.SetActive(true);
                     }, StringTable.GetStringTable((StringTable.TableData)3279), StringTable.GetStringTable((StringTable.TableData)3280));
                   }
                 }, PvInSessionEle.tournament_no);
    }
  }

  /// <summary>
  /// 各コンポーネントボタンを押した際の動作メソッド
  /// </summary>
  /// <param name="component">各ボタン</param>
  public override void OnChildClick(GameObject component)
  {
    // Buttons are told apart by GameObject name, so renaming a button object in the prefab stops
    // its case from matching.
    switch (component.name)
    {
      // ルール一覧ボタン
      case "RuleButton":
        // ルール確認メニュー画面表示
        // このウィンドウを非表示にして開く
        gameObject.SetActive(false);
        // The schedule window gets the state computed with isEntry set by whether a team exists,
        // so non-entrants never get the qualifying state.
        OfficialPvScheduleWindow.Create((GameConstants.WindowResult res) =>
        {
          //　コールバックでウィンドウ開く
          gameObject.SetActive(true);
        }, PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, myTeamData != null));
        break;
      // 観戦ボタン
      case "WatchingButton":
        // The state is computed as if entered, so the whole qualifying period counts. Spectating
        // opens only during qualifying or the finals.
        var state = OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, true);
        isBattleStart = state == OfficialPvMenuManager.OfficialPvState.FinalSelection || state == OfficialPvMenuManager.OfficialPvState.Qualifying;
        gameObject.SetActive(false);
        // 予選から観戦が可能なら観戦処理に行く
        if (isBattleStart)
        {
          // Cancel from the spectating window ends the whole desk; any other result shows this
          // menu again.
          OfficialPvWatchingMenuWindow.Create((res) =>
          {
            if (res == GameConstants.WindowResult.Cancel)
            {
              result.Invoke(GameConstants.WindowResult.Cancel);
              Destroy(gameObject);
            }
            else
            {
              gameObject.SetActive(true);
            }
          }, PvInSessionEle, PvInSessionRule, myTeamData);
        }
        else
        {
          //　参戦日時を取りそこから、観戦案内時間を開戦日時で表示
          string start_time = PvInSessionEle.qualifying_start_date.ToString("M/d ") + PvInSessionRule.game_start_time;
          // Dates use the "M/d " format and the rule's time strings are appended as they are. A
          // qualifying start on March 5 gives "3/5 " followed by the rule's start time.
          string end_time = PvInSessionEle.qualifying_end_date.ToString("M/d ") + PvInSessionRule.game_end_time;

          OkWindowExec.Create((res) =>
          {
            gameObject.SetActive(true);
          },
              StringTable.GetStringTable((StringTable.TableData)3392),
              string.Format(StringTable.GetStringTable((StringTable.TableData)3287), start_time, end_time));
        }
        break;
      // エントリーボタン
      case "EntryButton":
        // 参加していたら自チーム詳細へ
        // このウィンドウを非表示にして開く
        // エントリー済みの判定を行う
        // 詳細画面に遷移
        // 未エントリーの場合はエントリー有無を聞く
        if (myTeamData != null)
        {
          // Registered players go to their team details, and the menu stays hidden until that
          // window calls back.
          gameObject.SetActive(false);
          // 個人戦なら自チーム詳細へ
          if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Character || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Ogvg_character)
          {
            // Individual team details can end the desk with Cancel, as the spectating path does.
            OfficialPvTeamInfoWindow.Create((GameConstants.WindowResult res) =>
            {
              if (res == GameConstants.WindowResult.Cancel)
              {
                result.Invoke(GameConstants.WindowResult.Cancel);
                Destroy(gameObject);
              }
              else
              {
                gameObject.SetActive(true);
              }
            }, myTeamData.Value, PvInSessionEle);
          }
          // ギルド戦 自チーム詳細
          else
          {
            // The guild details window's result is ignored; it always brings this menu back.
            OfficialPvJoinFormalitiesWindow.Create((res) =>
            {
              gameObject.SetActive(true);
            }, myTeamData.Value, PvInSessionEle);
          }
        }
        else
        {
          // Unregistered players pass the level check, then the guild role check, then a yes/no
          // confirmation before the entry request is sent.
          int level = PlayerController.inst.playerStatus.level;
          // The level range is checked only when the tournament has a limit set, and it is
          // inclusive. With limits 50 and 99, levels 50 and 99 pass, while 49 and 100 show the
          // limit message.
          if (PvInSessionEle.IsLimitSetting())
          {
            // レベルメッセージ表示
            if (PvInSessionEle.limit_level_lower > level || PvInSessionEle.limit_level_upper < level)
            {
              // The menu stays visible on this path, so the dialog's callback has nothing to
              // restore.
              OkWindowExec.Create((res) =>
              {
              }, StringTable.GetStringTable((StringTable.TableData)3279), string.Format(StringTable.GetStringTable((StringTable.TableData)3286), PvInSessionEle.limit_level_lower, PvInSessionEle.limit_level_upper));
              return;
            }
          }
          // Guild tournaments require the master or sub-master flag that Start sets.
          if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Guild || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Ogvg_guild)
          {
            // ギルドマスターと副ギルドマスタ以外はエントリー禁止
            if (!isGuildMaster && !isGuildSubMaster)
            {
              OkWindowExec.Create((res) =>
              {
              }, StringTable.GetStringTable((StringTable.TableData)3279), StringTable.GetStringTable((StringTable.TableData)3283));
              return;
            }
          }
          // エントリーの有無
          YesNoExec.Create((res) =>
          {
            if (res)
            {
              // The entry coroutine runs on this component, so destroying the menu while it waits
              // would stop it.
              StartCoroutine(OfficialPvEntryExec());
            }
          }, StringTable.GetStringTable((StringTable.TableData)3273), StringTable.GetStringTable((StringTable.TableData)3274));
        }
        break;
      // 閉じるボタン
      case "CloseButton":
        // オフィシャルページを閉じて、この作成を閉じて遷移前に戻る
        result.Invoke(GameConstants.WindowResult.Unknown);
        // Close reports Unknown; the manager's callback answers any result by deleting itself.
        Destroy(this.gameObject);
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Back works like the close button, but does nothing while an overlay panel exists.
  /// </summary>
  public override void OnBackKey()
  {
    // 他のウィンドウが開いているか

    // 閉じるボタン
    if (OverlayUiPanelControl.isExist == true)
    {
      return;
    }
    result.Invoke(GameConstants.WindowResult.Unknown);
    Destroy(this.gameObject);
  }

  /// <summary>
  /// フォーカス設定
  /// </summary>
  private void SetFocus()
  {
    // Focus covers the rules, entry and close buttons in that order, using this window as the
    // owner.
    m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
        GetFocusObjList().ToArray(),
        UIFocusableComponent.OperationMode.MOUSE_ON_OFF,
        this.gameObject);
  }

  /// <summary>
  /// 各ボタンのフォーカス一覧を返す
  /// </summary>
  /// <returns>各ボタンのフォーカス</returns>
  public List<GameObject> GetFocusObjList()
  {
    // Each label's parent is used as the button, so a label must stay a direct child of its button
    // object.
    List<GameObject> focusObjList = new List<GameObject>();
    focusObjList.Add(RuleButtonLabel.transform.parent.gameObject);
    focusObjList.Add(EntryButtonLabel.transform.parent.gameObject);
    focusObjList.Add(CloseButtonLabel.transform.parent.gameObject);
    return focusObjList;
  }
}
