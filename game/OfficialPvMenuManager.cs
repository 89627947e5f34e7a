/*
 * Runs the tournament desk for an NPC. It fetches server time, finds the tournaments running for
 * the given shop numbers and opens a window chosen from how many there are, the player's team and
 * the tournament state. One manager instance lives on its own GameObject, and most opened windows
 * call Delete from their callback, which clears the cached time and destroys the manager. The time
 * cached in nowTime is shared with GetOfficialPvState, so a state is only meaningful after
 * GetNowTime has filled it. Helper coroutines return the player's team, rank and guild team
 * details through callbacks.
 */
using System.Collections;
using static GameConstants;
using UGUI;
using System;
using UnityEngine;

/// <summary>
/// 大武闘大会メニュー
/// 一通りの処理を行う。
/// </summary>
public class OfficialPvMenuManager : MonoBehaviour
{
  // インスタンス
  public static OfficialPvMenuManager inst;
  // サーバー時刻保存
  private static DateTime? nowTime = null;
  /// <summary>
  /// NowTime exposes the same static cache that Delete sets to null.
  /// </summary>
  public static DateTime? NowTime { get => nowTime; set => nowTime = value; }

  /// <summary>
  /// サーバー時刻取得(既にあればそれを返す)
  /// </summary>
  /// <param name="time">取得した時刻</param>
  /// <param name="update">更新有無</param>
  /// <returns>コルーチン</returns>
  public static Coroutine GetNowTime(Action<DateTime?> time, bool update)
  {

    // With a cached time and update false, the callback runs at once and null is returned; a
    // coroutine yielding on null only waits one frame.
    if (nowTime != null && !update)
    {
      time.Invoke(nowTime);
      return null;
    }
    // Otherwise the server time is requested, converted by GetServerTime, cached, and then handed
    // to the callback.
    return CommonApi.GetServerTime(t =>
    {
      nowTime = GetServerTime(t);
      time.Invoke((DateTime)nowTime);
    });
  }

  /// <summary>
  /// サーバー時刻を取得(キャラメイク用処理)
  /// </summary>
  /// <param name="localTIme">タイムデータ</param>
  /// <returns>サーバー時刻データ</returns>
  [Obsolete("<廃止>CommonUtilBase.GetTimeOnLocaleに切り替えて下さい。")]
  public static DateTime GetServerTime(DateTime localTIme)
  {
    // Only forwards to CommonUtilBase.GetTimeOnLocale.
    return CommonUtilBase.GetTimeOnLocale(localTIme);
  }

  /// <summary>
  /// 大武闘大会状態取得(大会期間情報)
  /// "Non" = その他
  /// "Entry" = エントリー
  /// "Qualifying" = 予選
  /// "Final selection" = 決勝戦
  /// "End" = 終了
  /// </summary>
  /// <param name="ele">大会情報</param>
  /// <returns>大会状態</returns>
  public static OfficialPvState GetOfficialPvState(OfficialPvElement ele, bool isEntry)
  {
    // ここエラーならサーバークライアント時刻ずれ
    if (nowTime == null || ele == null)
    {
      // Without a cached server time or a tournament, the state is always Non.
      return OfficialPvState.Non;
    }
    // Checks run in order and the first match wins. Each window ends at its end date plus one day,
    // so an end date at midnight covers that whole day: with qualifying ending on the 10th at
    // 00:00, the 10th at 23:00 still counts as qualifying.
    var now = nowTime.Value;
    // 予選
    if (isEntry && now >= ele.qualifying_start_date && now < ele.qualifying_end_date.AddDays(1))
    {
      // Qualifying is returned only when isEntry is true; other callers on the same days fall
      // through to the Entry check.
      return OfficialPvState.Qualifying;
    }
    // 決勝
    if (now >= ele.finalselection_start_date && now < ele.finalselection_end_date.AddDays(1))
    {
      return OfficialPvState.FinalSelection;
    }
    // エントリー表示期間
    if (now >= ele.tournament_start_date && now < ele.qualifying_end_date.AddDays(1))
    {
      // Entry spans from the tournament start through the qualifying end day, that is, before
      // qualifying, or during it when isEntry is false.
      return OfficialPvState.Entry;
    }
    // 大会中
    if (now >= ele.tournament_start_date && now < ele.tournament_end_date.AddDays(1))
    {
      // Any remaining time inside the tournament period, such as after the finals, gives End.
      return OfficialPvState.End;
    }
    return OfficialPvState.Non;
  }

  // 大会状態
  public enum OfficialPvState
  {
    Non = 1,
    Entry = 2,
    Qualifying = 3,
    FinalSelection = 4,
    End = 5,
  }

  /// <summary>
  /// 大武闘大会メニューマネージャー作成
  /// 大武闘大会メニューマネージャーに必要な情報を指定して生成・初期化する。
  /// </summary>
  /// <param name="npc_no">NPCナンバー</param>
  /// <param name="shopNos">ショップナンバー配列</param>
  /// <returns>大武闘大会メニューマネージャー</returns>
  public static OfficialPvMenuManager Create(int npc_no, int[] shopNos)
  {
    // A second Create while an instance exists returns that instance without running Init again,
    // so no second flow starts.
    if (inst != null)
    {
      return inst;
    }
    var gameObj = new GameObject("OfficialPvMenuManager");
    // AddComponent runs Awake, which stores inst before Init starts the flow.
    var win = gameObj.AddComponent<OfficialPvMenuManager>();
    win.Init(npc_no, shopNos);
    return win;
  }

  // 削除
  public static void Delete()
  {
    // A destroyed Unity object compares equal to null, so inst needs no reset after Destroy.
    if (inst != null)
    {
      // Clearing the cache makes GetOfficialPvState return Non until the time is fetched again.
      NowTime = null;
      Destroy(inst.gameObject);
    }
  }

  /// <summary>
  /// 初期化処理
  /// </summary>
  /// <param name="npc_no">NPCナンバー</param>
  /// <param name="shopNos">ショップナンバー配列</param>
  private Coroutine Init(int npc_no, int[] shopNos)
  {
    // The flow coroutine runs on the manager, so Delete stops any step still waiting.
    return StartCoroutine(init(npc_no, shopNos));
  }

  /// <summary>
  /// 大武闘大会メニュー開始処理メソッド
  /// 大会情報、サーバー時刻、大会状態等を確認し、処理を分岐させる。
  /// 各大武闘大会関連の全ての処理はここから始まる。
  /// </summary>
  /// <param name="npc_no">NPCナンバー</param>
  /// <param name="shopNos">ショップナンバー配列</param>
  /// <returns>オフィシャル大会メニュー作成</returns>
  public IEnumerator init(int npc_no, int[] shopNos)
  {
    // 表示中の大会データを取得
    CommonUtilBase.CreateConnectDialog();
    // update is true, so the time is always fetched fresh; nowTime.Value below relies on this call
    // having filled the cache.
    yield return GetNowTime((t) =>
    {
    }, true);
    CommonUtilBase.DeleteConnectDialog();
    var eles = GlobalResources.GLOBAL_RESOURCES.officialPvData.GetTournamentsBeingHeld(nowTime.Value, shopNos);

    var npcName = GlobalResources.GLOBAL_RESOURCES.npcData.find(npc_no).name;

    // 該当の大会が無い場合

    if (eles.Length <= 0)
    {
      // クローズメッセージ
      var msg = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npc_no, 1);
      var msgWin = UGUI.PagedMessageWindow.Create(null);
      msgWin.SetMessageInfo(msg, npcName);
      // A destroyed message window compares equal to null, so the loop waits one frame at a time
      // until the player closes it.
      while (msgWin != null)
      {
        yield return null;
      }
      Delete();
    }
    // 該当の大会が複数ある場合
    else if (eles.Length > 1)
    {
      // 複数メッセージ
      var msg = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npc_no, 2);
      // With several tournaments, the selection window opens after the message and the manager is
      // not deleted here.
      var msgWin = UGUI.PagedMessageWindow.Create(null);
      msgWin.SetMessageInfo(msg, npcName);
      while (msgWin != null)
      {
        yield return null;
      }
      //　開催中のタイトルをスクロールリストで表示して、大会を選択できるようにする。
      OfficialPvInSessionWindow.Create(eles);
    }
    // 大会一つの場合
    else
    {
      // 該当ナンバーの大会を見つける
      var msg = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npc_no, 2);
      var msgWin = UGUI.PagedMessageWindow.Create(null);
      msgWin.SetMessageInfo(msg, npcName);
      while (msgWin != null)
      {
        yield return null;
      }

      OfficialPvpTeamdata? teamData = null;
      // 選ばれた大会の情報
      // 大会状態を確認して、参加している場合は各画面に飛ばして処理を終了させる。
      // 大会に参加していない場合メニュー画面に飛ばして、ここのインスタンスを破棄する。
      var ele = eles[0];
      // The team lookup finishes before the state is worked out, because the qualifying state
      // depends on having a team.
      yield return GetMyTeamData(team => teamData = team, ele);

      var state = GetOfficialPvState(ele, teamData != null);

      // Registered players in qualifying go to the preliminary menu.
      if (teamData != null && state == OfficialPvState.Qualifying)
      {
        // 予戦表示中
        OfficialPvPreliminaryMenuWindow.Create((res) =>
            {
              Delete();
            }, teamData.Value, ele);
      }
      // 決勝中
      else if (state == OfficialPvState.FinalSelection)
      {
        // Individual and guild types read the qualifying ranking, and the finals window opens only
        // for ranks 1 to 50.
        if (ele.tournament_type == OfficialPvElement.TournamentType.Character ||
            ele.tournament_type == OfficialPvElement.TournamentType.Guild)
        {
          int rank = 0;
          yield return GetMyTeamRank(r => rank = r, teamData, false, ele);
          // GetMyTeamRank gives -1 when there is no team, so a rank from 1 to 50 also means
          // teamData has a value for the finals window.
          if (rank > 0 && rank <= 50)
          {
            OfficialPvFinalSelectionMenuWindow.WindowCreate((res) =>
            {
              Delete(); // 閉じたらマネージャー削除
            }, teamData.Value, ele);
          }
          else
          {
            OfficialPvWatchingMenuWindow.Create((res) =>
            {
              Delete();
            }, ele, GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(ele.finalselection_rule_no), teamData);
          }
        }
        else if (teamData != null)
        {
          // The other types ask for the team's next match. A round number above zero means there
          // is one, and the bracket window opens; otherwise the player watches.
          TournamentData? tournamentData = null;
          //予選トーナメント対戦表生成画面
          yield return CommonApi.OTPvPGetNextBattleInfo(nextBattle =>
          {
            if (nextBattle.round_no > 0)
            {
              tournamentData = nextBattle;
            }
            else
            {
              tournamentData = null;
            }
          }, ele.tournament_no, teamData.Value.team_no);

          if (tournamentData != null)
          {
            OfficialPvTournamentMenuWindow.Create(res =>
            {
              Delete();
            }, teamData.Value, ele, tournamentData.Value);
          }
          else
          {
            OfficialPvWatchingMenuWindow.Create((res) =>
            {
              Delete();
            },
            ele, GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(ele.finalselection_rule_no), teamData);
          }
        }
        else
        {
          // Non-entrants during the finals can only watch.
          OfficialPvWatchingMenuWindow.Create((res) =>
              {
                Delete();
              },
              ele, GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(ele.finalselection_rule_no), teamData);
        }
      }
      // 終了
      else if (state == OfficialPvState.End)
      {
        //終了メニュー
        OfficialPvEndMenuWindow.Create((res) =>
            {
              // 終了メニュー終了
              // ここのマネージャーを削除
              Delete();
            }, ele);
      }
      // 未参加者（チーム情報が無い or エントリー期間）
      else if (teamData == null || (teamData != null && state == OfficialPvState.Entry))
      {
        // Players without a team, or with one during the entry period, get the top menu, and its
        // callback ends the desk.
        OfficialPvMenu.Create(teamData, ele, (res) =>
        {
          Delete();
        });
      }
      else
      {
        //正常な処理の流れなら通られないはず
        Delete();
      }
    }
  }

  // インスタンスセット
  private void Awake()
  {
    // Each new manager replaces the static instance.
    inst = this;
  }

  /// <summary>
  /// 自チーム情報一覧を取得
  /// </summary>
  /// <param name="myTeam">自チーム情報一覧</param>
  /// <param name="ele">大会情報</param>
  /// <returns>コルーチン</returns>
  public static IEnumerator GetMyTeamData(Action<OfficialPvpTeamdata?> myTeam, OfficialPvElement ele)
  {
    // A null tournament reports no team. Otherwise the individual or guild endpoint is used, and a
    // team number of zero or less counts as not registered.
    if (ele == null)
    {
      myTeam(null);
      yield break;
    }
    // 個人戦の場合
    if (ele.tournament_type == OfficialPvElement.TournamentType.Character || ele.tournament_type == OfficialPvElement.TournamentType.Ogvg_character)
    {
      yield return CommonApi.OPvPGetTeamInfo(dst =>
      {
        if (dst.team_no > 0)
        {
          myTeam(dst);
        }
        else
        {
          myTeam(null);
        }
      }, ele.tournament_no, -1);
    }
    // ギルド戦
    else
    {
      yield return CommonApi.OGvGGetGuild(dst =>
      {
        if (dst.team_no > 0)
        {
          myTeam(dst);
        }
        else
        {
          myTeam(null);
        }
      }, ele.tournament_no);
    }
  }

  /// <summary>
  /// 自チーム順位を取得
  /// </summary>
  /// <param name="myRank">自チームの順位</param>
  /// <param name="myTeam">自チーム情報</param>
  /// <param name="isFinal">決勝か</param>
  /// <param name="ele">大会情報</param>
  /// <returns>コルーチン</returns>
  public static IEnumerator GetMyTeamRank(Action<int> myRank, OfficialPvpTeamdata? myTeam, bool isFinal, OfficialPvElement ele)
  {
    // -1 means no rank: it is given for no team, no tournament, or a team missing from the
    // ranking.
    if (myTeam == null || ele == null)
    {
      myRank(-1);
      yield break;
    }
    PvpTotalRankingCorse corse;
    // The ranking course is chosen from the tournament type and isFinal.
    if (ele.tournament_type == OfficialPvElement.TournamentType.Character || ele.tournament_type == OfficialPvElement.TournamentType.Ogvg_character)
    {
      corse = isFinal ? PvpTotalRankingCorse.OfficialPvpFinal : PvpTotalRankingCorse.OfficialPvpQualifying;
    }
    else
    {
      corse = isFinal ? PvpTotalRankingCorse.OfficialOgvgFinal : PvpTotalRankingCorse.OfficialOgvgQualifying;
    }
    CommonUtilBase.CreateConnectDialog();
    // If the callback never fills the array, it stays empty, the index is -1 and the rank is -1.
    PvpTotalRanking[] rankings = new PvpTotalRanking[0];
    yield return CommonApi.PvpGetTotalRankingStart(dst => rankings = dst, corse, ele.tournament_no);
    CommonUtilBase.DeleteConnectDialog();
    // The team number is matched against each entry's character_no.
    int index = System.Array.FindIndex(rankings, item => myTeam.Value.team_no == item.character_no);
    if (index < 0)
    {
      myRank(-1);
      yield break;
    }

    // オフィシャル大会予選
    // 同点時の判定に自身の判定を取り込むため、ここで計算する。
    int rank = 1;
    // The rank is 1 plus the number of other entries with strictly more points, so ties share a
    // rank: with points 120, 100, 100 and 80, and ours 100, the rank is 2.
    PvpTotalRanking myRankInfo = rankings[index];
    for (int i = 0; i < rankings.Length; i++)
    {
      // The player's own entry is skipped so it is not counted against itself.
      if (rankings[i].character_no == myRankInfo.character_no)
      {
        continue;
      }
      if (myRankInfo.pvp_point < rankings[i].pvp_point)
      {
        rank++;
      }
    }
    myRank(rank);
  }

  /// <summary>
  /// ギルドチーム名とギルドマスター名を更新(取得)
  /// </summary>
  /// <param name="dst">ギルド名とギルドリーダー名を更新したデータ</param>
  /// <param name="team_data">チームデータ</param>
  /// <returns>コルーチン</returns>
  public static IEnumerator GetGuildTeamInfo(Action<OfficialPvpTeamdata> dst, OfficialPvpTeamdata team_data)
  {
    // team_data is a struct copy. The callback edits this local copy, and dst receives it after
    // the request in any case, unchanged if the callback never ran.
    OfficialPvpTeamdata data = team_data;
    yield return CommonApi.GetGuildInfoStart((info, mem) =>
    {
      data.team_name = info.name;
      data.leader_no = info.leader_no;
      data.member_num = mem.Length;

      // リーダー名があれば取得
      if (info.leader_no > 0 && mem.Length > 0)
      {
        // The leader name is taken from the member whose character number equals the guild's
        // leader number.
        var item = System.Array.Find(mem, member => member.charactor_no == info.leader_no);
        data.leader_name = item.name;
      }
    }, team_data.team_no, true);
    dst(data);
  }
}
