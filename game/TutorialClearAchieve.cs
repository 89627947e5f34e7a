/*
 * Records, per player, whether the tutorial clear achievement has been earned.
 * CheckTutorialClearAchieve asks the server for the list of cleared achievements only when no
 * local flag is set yet. It then stores 1 or 0 in PlayerPrefs under a key built from the player
 * number. IsTutorialClearAchieve reads that flag with no server call, and only a stored 1 counts
 * as cleared. The achievement number comes from const data, read once and cached.
 */
using System.Collections;
using UnityEngine;

public class TutorialClearAchieve
{
    private static readonly string KEY_BASE = "TutorialClearAchieve_{0}";
    private static readonly string CONST_NAME = "TutorialClearAchieveNo";

    private static int? _achieveNo = null;
    private static int achieveNo
    {
        get
        {
            // Cached after the first read; a missing entry or an unparsable first value falls back
            // to the built-in number, which is then cached too.
            if (!_achieveNo.HasValue)
            {
                ConstElement achieveNoElement =
                    GlobalResources.GLOBAL_RESOURCES.constData.Find(CONST_NAME);

                if (achieveNoElement != null)
                {
                    int no = 0;
                    if (int.TryParse(achieveNoElement.value[0], out no))
                    {
                        _achieveNo = no;
                    }
                }

                if (!_achieveNo.HasValue)
                {
                    // ハードコードされてる値を採用
                    _achieveNo = 1015;
                }
            }

            return _achieveNo.Value;
        }
    }

    /// <summary>
    /// ゲーム開始時、サーバーにチュートリアルクリア実績の有無を確認しに行く
    /// </summary>
    /// <param name="playerNo"></param>
    /// <returns></returns>
    public static IEnumerator CheckTutorialClearAchieve(int playerNo)
    {
        // ローカルに保存してない（初回、もしくは実績取得できてない）時サーバーに問い合わせる
        if (!IsTutorialClearAchieve(playerNo))
        {
            // A list without the achievement stores 0, so the server is asked again on the next
            // check.
            yield return CommonApi.AchieveGetClearListStart((int[] res) =>
            {
                bool clear = false;
                int no = achieveNo;

                foreach (var id in res)
                {
                    if (id == no)
                    {
                        clear = true;
                        break;
                    }
                }
                    
                // ローカルに保存
                PlayerPrefs.SetInt(GetKey(playerNo), clear ? 1 : 0);
            });
        }
    }

    /// <summary>
    /// サーバーに確認なしでのチュートリアルクリア実績がある有無取得（ローカルを参照する）
    /// </summary>
    /// <returns></returns>
    public static bool IsTutorialClearAchieve(int playerNo)
    {
        bool clear = PlayerPrefs.GetInt(GetKey(playerNo), 0) == 1 ? true : false;
        return clear;
    }

    //-----------------------
    private static string GetKey(int playerNo)
    {
        // For example, player 42 gives the key TutorialClearAchieve_42.
        return string.Format(KEY_BASE, playerNo);
    }
}
