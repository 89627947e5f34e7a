/*
 * Runs the field part of the tutorial as numbered steps; each shows a paged message, and some also
 * open a menu guide. Create makes the single instance. Awake reads field numbers, quest ids and a
 * trainer area from const data, with built-in fallbacks. It then starts whichever steps the
 * current field and the per-player PlayerPrefs done-flags call for. CallTask runs a step only
 * while its flag is 0 and sets it to 1 once the step finishes. Other code turns quest accepts,
 * reports and achievement pop-ups into step numbers through the public lookups, then passes them
 * to Call.
 */
using System.Collections;
using System.Collections.Generic;

using UGUI;
using UnityEngine;

public class TutorialFlowManager : MonoBehaviour
{
    /// <summary>
    /// Set only by Create; a destroyed instance compares as false there, so Create then makes a new
    /// one.
    /// </summary>
    public static TutorialFlowManager instance { get; private set; }

    #region 定数
    /// <summary>
    /// Done-flag key: tutorial number, then player number. For example, step 7 for player 42 is
    /// Tutorial7_42.
    /// </summary>
    private static readonly string KEY_TUTORIAL_DONE = "Tutorial{0}_{1}";
    private static readonly string TutorialFieldNo_Grassland = "TutorialFieldNo_Grassland";
    private static readonly string TutorialFieldNo_Mine = "TutorialFieldNo_Mine";
    private static readonly string TutorialFieldNo_Revere = "TutorialFieldNo_Revere";
    private static readonly string TutorialQuestID_LeafLiz = "TutorialQuestID_LeafLiz";
    private static readonly string TutorialQuestID_ClassChange = "TutorialQuestID_ClassChange";
    private static readonly string TutorialQuestIDList_Celebration = "TutorialQuestIDList_Celebration";
    private static readonly string TutorialQuestID_Jabbawock = "TutorialQuestID_Jabbawock";
    private static readonly string TutorialQuestID_Gift = "TutorialQuestID_Gift";
    private static readonly string TutorialQuestID_BeginnerRing = "TutorialQuestID_BeginnerRing";
    private static readonly string TutorialArea_TrainerBenan = "TutorialArea_TrainerBenan";

    #endregion 定数

    #region フィールド
    private int FIELD_NO_GRASSLAND;
    private int FIELD_NO_MINE;
    private int FIELD_NO_REVERE;
    private int QUEST_ID_LEAF_LIZ;
    private int QUEST_ID_CLASS_CHANGE;
    private List<int> QUEST_ID_LIST_CELEBRATION;
    private int QUEST_ID_JABBAWOCK;
    private int QUEST_ID_GIFT;
    private int QUEST_ID_BEGINNER_RING;

    /// <summary>
    /// Centre and radius of the trainer area; InArea compares only x and z.
    /// </summary>
    private Vector3 TRAINER_BENAN_AREA_POS;
    private float TRAINER_BENAN_AREA_DISTANCE;

    private FieldPlayer player;
    private int currentFieldNo;
    #endregion フィールド

    /// <summary>
    /// True while the recommended-equipment guide is open; set by RecommendEquipSetTask, cleared by
    /// Tutorial8 and read by MainUIVisibleFunc.
    /// </summary>
    public bool IsViewRecommendEquipSet { get; private set; }
    /// <summary>
    /// Same for the status-up guide: set by StatusUpTask and cleared by Tutorial10.
    /// </summary>
    public bool IsViewStatusUp { get; private set; }

    /// <summary>
    /// Returns the live instance if there is one. Otherwise Unity runs Awake inside AddComponent,
    /// so the constants are read and the field checks start before instance is assigned.
    /// </summary>
    public static TutorialFlowManager Create()
    {
        if (!instance)
        {
            GameObject managerObject = new GameObject();
            managerObject.name = "TutorialFlowManager";
            instance = managerObject.AddComponent<TutorialFlowManager>();
        }

        return instance;
    }

    /// <summary>
    /// True if fieldNo matches any of the three tutorial field numbers in const data; unlike
    /// ConstantSetting, a missing or unparsable entry is just skipped, with no fallback number.
    /// </summary>
    public static bool IsGeneratable(int fieldNo)
    {
        ConstData constData = GlobalResources.GLOBAL_RESOURCES.constData;

        //-- 草原
        ConstElement constElement = constData.Find(TutorialFieldNo_Grassland);
        if (constElement != null)
        {
            int no = 0;
            if (int.TryParse(constElement.value[0], out no))
            {
                if (fieldNo == no)
                {
                    return true;
                }
            }
        }

        //-- 鉱山
        constElement = constData.Find(TutorialFieldNo_Mine);
        if (constElement != null)
        {
            int no = 0;
            if (int.TryParse(constElement.value[0], out no))
            {
                if (fieldNo == no)
                {
                    return true;
                }
            }
        }

        //-- リヴリー
        constElement = constData.Find(TutorialFieldNo_Revere);
        if (constElement != null)
        {
            int no = 0;
            if (int.TryParse(constElement.value[0], out no))
            {
                if (fieldNo == no)
                {
                    return true;
                }
            }
        }

        return false;
    }


    private void Awake()
    {
        // If either manager is missing, the field keeps its default (null or 0); player is first
        // used only after a field check below passes.
        if (PlayerController.inst)
        {
            player = PlayerController.inst.fieldPlayer;
        }

        if (NetManager.inst)
        {
            currentFieldNo = NetManager.inst.channelFieldNo;
        }

        // Constants must be loaded before ConfirmTutorialProcess compares the current field with
        // them.
        ConstantSetting();
        ConfirmTutorialProcess();
    }

    /// <summary>
    /// 定数のセッティング
    /// </summary>
    private void ConstantSetting()
    {
        ConstData constData = GlobalResources.GLOBAL_RESOURCES.constData;

        //-- 草原
        ConstElement constElement = constData.Find(TutorialFieldNo_Grassland);
        // Each entry falls back to a built-in number when missing; a present but non-integer first
        // value makes int.Parse throw.
        FIELD_NO_GRASSLAND = (constElement != null) ?
            int.Parse(constElement.value[0]) : 20100;

        //-- 鉱山
        constElement = constData.Find(TutorialFieldNo_Mine);
        FIELD_NO_MINE = (constElement != null) ?
            int.Parse(constElement.value[0]) : 20002;

        constElement = constData.Find(TutorialFieldNo_Revere);
        FIELD_NO_REVERE = (constElement != null) ?
           int.Parse(constElement.value[0]) : 10002;

        //-- リーフリズ発見クエストID 
        constElement = constData.Find(TutorialQuestID_LeafLiz);
        QUEST_ID_LEAF_LIZ = (constElement != null) ?
            int.Parse(constElement.value[0]) : 1000011;

        //-- 職業解放クエストID
        constElement = constData.Find(TutorialQuestID_ClassChange);
        QUEST_ID_CLASS_CHANGE = (constElement != null) ?
            int.Parse(constElement.value[0]) : 1000013;

        //-- リーフリズ 討伐祝賀クエストIDリスト
        constElement = constData.Find(TutorialQuestIDList_Celebration);
        if (constElement != null)
        {
            QUEST_ID_LIST_CELEBRATION = new List<int>();

            // Comma list: empty items are dropped and non-integer items skipped. For example,
            // "1000016,,x,1000017" gives [1000016, 1000017], and a fully malformed entry gives an
            // empty list with no fallback.
            string[] ids = constElement.value[0].Split(new char[]{','},
                                                        System.StringSplitOptions.RemoveEmptyEntries);

            for (int listIndex = 0; listIndex < ids.Length; listIndex++)
            {
                int questId = 0;

                if (int.TryParse(ids[listIndex], out questId))
                {
                    QUEST_ID_LIST_CELEBRATION.Add(questId);
                }
            }
        } 
        else
        {
            QUEST_ID_LIST_CELEBRATION = new List<int>()
            {
                1000016, 1000017, 1000018, 1000019,
                1000020, 1000021, 1000022, 1000023, 1000024
            };
        }

        //-- ジャバウォック討伐クエストID
        constElement = constData.Find(TutorialQuestID_Jabbawock);
        QUEST_ID_JABBAWOCK = (constElement != null) ?
            int.Parse(constElement.value[0]) : 1000012;

        //-- ガチャ祝賀クエストID
        constElement = constData.Find(TutorialQuestID_Gift);
        QUEST_ID_GIFT = (constElement != null) ?
            int.Parse(constElement.value[0]) : 1000025;

        //-- 初心者用のりんごのクエストID
        constElement = constData.Find(TutorialQuestID_BeginnerRing);
        QUEST_ID_BEGINNER_RING = (constElement != null) ?
            int.Parse(constElement.value[0]) : 5001353;

        // ベナン
        //　エリア
        constElement = constData.Find(TutorialArea_TrainerBenan);
        if (constElement != null)
        {
            // Expects x,y,z in the first value and the radius in the second, parsed with the
            // invariant culture so the decimal separator is a dot.
            string[] datas = constElement.value[0].Split(',');
            TRAINER_BENAN_AREA_POS.x = float.Parse(datas[0], System.Globalization.CultureInfo.InvariantCulture);
            TRAINER_BENAN_AREA_POS.y = float.Parse(datas[1], System.Globalization.CultureInfo.InvariantCulture);
            TRAINER_BENAN_AREA_POS.z = float.Parse(datas[2], System.Globalization.CultureInfo.InvariantCulture);
            TRAINER_BENAN_AREA_DISTANCE = float.Parse(constElement.value[1], System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            TRAINER_BENAN_AREA_POS = new Vector3(10.5f, -2.65f, -14.98f);
            TRAINER_BENAN_AREA_DISTANCE = 5f;
        }
    }

    /// <summary>
    /// The grassland checks resume the chain where it stopped: the equipment guide after step 7,
    /// the area wait after step 8 and the status-up guide after step 9.
    /// </summary>
    private void ConfirmTutorialProcess()
    {
        ConfirmRecommendEquipSetTask();
        ConfirmStatusUpTask();
        ConfirmAreaTask();
        ConfirmFieldInTask();
        ConfirmViewChatWindow();
    }

    #region チュートリアル完了の確認/処理

    #region フィールドインから続く処理

    /// <summary>
    /// おすすめ装備セットタスクを行うか否か
    /// </summary>
    private void ConfirmRecommendEquipSetTask()
    {
        if (currentFieldNo != FIELD_NO_GRASSLAND)
        {
            return;
        }

        //　"最初のクエストタスクをしていたら"を先に確認する
        string key = string.Format(KEY_TUTORIAL_DONE, 7, player.playerNo);
        // Flag 7 set and flag 8 clear means the recommendation message ran but step 8 never
        // finished, so the equipment guide is reopened.
        if (PlayerPrefs.GetInt(key, 0) == 0)
        {
            return;
        }

        // "おすすめ装備セットのタスクして以内であれば次へ"
        key = string.Format(KEY_TUTORIAL_DONE, 8, player.playerNo);
        if (PlayerPrefs.GetInt(key, 0) != 0)
        {
            return;
        }

        RecommendEquipSetTask();
    }

    /// <summary>
    /// ステータスアップタスクを行うか否か
    /// </summary>
    private void ConfirmStatusUpTask()
    {
        if (currentFieldNo != FIELD_NO_GRASSLAND)
        {
            return;
        }

        // "おすすめ装備セットの完了チェックをしていたら"を先に確認する
        string key = string.Format(KEY_TUTORIAL_DONE, 9, player.playerNo);
        // Resumes the status-up guide when step 9 is done but step 10 is not.
        if (PlayerPrefs.GetInt(key, 0) == 0)
        {
            return;
        }

        // "ステ振りが終わった以内であれば次へ"
        key = string.Format(KEY_TUTORIAL_DONE, 10, player.playerNo);
        if (PlayerPrefs.GetInt(key, 0) != 0)
        {
            return;
        }

        StatusUpTask();
    }

    /// <summary>
    /// エリアチェックタスクを行うか否か
    /// </summary>
    private void ConfirmAreaTask()
    {
        if (currentFieldNo != FIELD_NO_GRASSLAND)
        {
            return;
        }

        // "おすすめ装備セットの完了チェックをしていたら"を先に確認する
        string key = string.Format(KEY_TUTORIAL_DONE, 8, player.playerNo);
        // Resumes the area wait when step 8 is done but step 9 is not.
        if (PlayerPrefs.GetInt(key, 0) == 0)
        {
            return;
        }

        // "特定のエリアにいる"タスクはまだ完了してない場合
        key = string.Format(KEY_TUTORIAL_DONE, 9, player.playerNo);
        if (PlayerPrefs.GetInt(key, 0) != 0)
        {
            return;
        }

        StartCoroutine(AreaTask());
    }

    /// <summary>
    /// フィールドインタスクを行うか否か
    /// </summary>
    private void ConfirmFieldInTask()
    {
        if (currentFieldNo == FIELD_NO_MINE)
        {
            // No callback; CallTask skips the step once its flag is set, so it runs on the first
            // mine entry only.
            Call(null, 11);
        }
    }

    /// <summary>
    /// チャットウィンドウ表示正否するか否か
    /// </summary>
    private void ConfirmViewChatWindow()
    {
        // Chat is turned off on the grassland and mine fields and turned on everywhere else.
        UIManager.chatActive = (currentFieldNo == FIELD_NO_GRASSLAND
            || currentFieldNo == FIELD_NO_MINE) ? false : true;
    }

    #endregion フィールドインから続く処理

    /// <summary>
    /// チュートリアルの開始
    /// </summary>
    /// <param name="callBack"></param>
    /// <param name="tutorialNo"></param>
    public void Call(System.Action callBack, int tutorialNo)
    {
        StartCoroutine(CallTask(callBack, tutorialNo));
    }

    /// <summary>
    /// If the flag is already set or the number has no step, nothing runs, but the callback is
    /// still invoked. The flag is written only after the step's coroutine ends, so quitting the app
    /// mid-step leaves it at 0 and the step runs again next time.
    /// </summary>
    public IEnumerator CallTask(System.Action callBack, int tutorialNo)
    {
        // チュートリアルが完了してない場合、そのチュートリアルを開く
        // （チュートリアル最後の)リワードメッセージで"次へボタン" 無しに、ユーザが直接アプリをkillしてからアプリ起動した場合対策）
        string key = string.Format(KEY_TUTORIAL_DONE, tutorialNo, player.playerNo);
        if (PlayerPrefs.GetInt(key, 0) == 0)
        {
            IEnumerator enumerator = GetTutorialFunction(tutorialNo);

            if (enumerator != null)
            {
                // Yielding an IEnumerator inside a Unity coroutine runs it to the end before this
                // one continues.
                yield return enumerator;

                PlayerPrefs.SetInt(key, 1);
            }
        }

        if (callBack != null)
        {
            callBack.Invoke();
        }
    }

    /// <summary>
    /// チュートリアルの番号から、そのチュートリアルメソッド等を取ってくる。
    /// </summary>
    /// <param name="tutorialNo"></param>
    /// <returns></returns>
    private IEnumerator GetTutorialFunction(int tutorialNo)
    {
        // Numbers 2 and 3, and any other unlisted number, return null.
        switch (tutorialNo)
        {
            case 1:
                return Tutorial1();
            case 4:
                return Tutorial4();
            case 5:
                return Tutorial5();
            case 6:
                return Tutorial6();
            case 7:
                return Tutorial7();
            case 8:
                return Tutorial8();
            case 9:
                return Tutorial9();
            case 10:
                return Tutorial10();
            case 11:
                return Tutorial11();
            case 12:
                return Tutorial12();
            case 13:
                return Tutorial13();
            case 14:
                return Tutorial14();
            default:
                return null;
        }
    }
    #endregion チュートリアル完了の確認/処理

    #region AfterQuestAcceptから続くチュートリアル
    /// <summary>
    /// The first element whose quest id matches decides the step: class change gives 6, LeafLiz
    /// gives 4, and no match gives null.
    /// </summary>
    public int? QuestAcceptOrder(List<QuestElement> list)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            //-- ギルド曰くクエストのタスクを行うか否か
            if (list[i].quest_id == QUEST_ID_CLASS_CHANGE)
            {
                return 6;
            }

            //-- リーフリズ発見クエストのタスクを行うか否か
            if (list[i].quest_id == QUEST_ID_LEAF_LIZ)
            {
                return 4;
            }
        }

        return null;
    }
    #endregion AfterQuestAcceptから続くチュートリアル

    #region AfterQuestReportから続くチュートリアル

    /// <summary>
    /// Same scan for reported quests: beginner ring gives 14, gift gives 13 and any celebration id
    /// gives 7; the first matching element wins.
    /// </summary>
    public int? AfterQuestReport(List<QuestElement> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            //-- りんご発見おめでとうクエストのタスクを行うか否か
            if (list[i].quest_id == QUEST_ID_BEGINNER_RING)
            {
                return 14;
            }

            //-- 祝賀クエストのタスクを行うか否か3
            if (list[i].quest_id == QUEST_ID_GIFT)
            {
                return 13;
            }

            //-- 祝賀クエストのタスクを行うか否か2
            if (QUEST_ID_LIST_CELEBRATION.Exists(id => id == list[i].quest_id))
            {
                return 7;
            }
        }

        return null;
    }  

    #endregion AfterQuestReportから続くチュートリアル

    #region CheckQuestAchievementPopUpから続くチュートリアル
    /// <summary>
    /// クエスト実績ポップアップ後に行うタスクがあれば取得する
    /// </summary>
    /// <param name="questID"></param>
    /// <returns></returns>
    public int? CheckQuestAchievementPopUp(int questID)
    {
        //-- クエスト実績ポップアップ時は逐次独立している
        if (questID == QUEST_ID_JABBAWOCK)
        {
            return 12;
        }
        else if (questID == QUEST_ID_LEAF_LIZ)
        {
            return 5;
        }

        // Any other quest id gives null, meaning no step follows the pop-up.
        return null;
    }
    #endregion CheckQuestAchievementPopUpから続くチュートリアル

    #region エリアタスク

    /// <summary>
    /// "特定のエリアにいる"タスク
    /// </summary>
    /// <returns></returns>
    private IEnumerator AreaTask()
    {
        while (true)
        {
            // Polled once per frame until the player enters the trainer area; there is no time
            // limit.
            if (InArea(player.transform.position))
            {
                // Blocks play and idles the player, then waits until the main UI is visible before
                // running step 9 through CallTask, which also sets its flag.
                SceneManager.invalidGamePlay = true;
                if (PlayerController.inst)
                {
                    PlayerController.inst.DoIdling();
                }

                WaitWhile wait = new WaitWhile(() => !UIManager.MainUIVisible);
                yield return wait;

                yield return CallTask(null, 9);

                break;
            }

            yield return null;
        }
    }

    private bool InArea(Vector3 position)
    {
        // Horizontal distance only. With the fallback centre (10.5, -14.98) and radius 5, a player
        // at x 13.5, z -10.98 gives 3²+4² = 25, which is not above 25, so it counts as inside.
        float sqrMag = Vector2.SqrMagnitude(new Vector2(position.x, position.z) - new Vector2(TRAINER_BENAN_AREA_POS.x,
                                                                                                      TRAINER_BENAN_AREA_POS.z
                          ));

        if (sqrMag <= TRAINER_BENAN_AREA_DISTANCE * TRAINER_BENAN_AREA_DISTANCE)
        {
            return true;
        }

        return false;
    }

    #endregion エリアタスク

    #region チュートリアルで起こること

    #region フィールドインから続く処理
    /// <summary> 1-1 ベナンとの接触
    /// </summary>
    private IEnumerator Tutorial1()
    {
        // Step 1 also sets this player's first-login touch flag to 2.
        yield return MessageTask(StringTable.GetStringTable(5062), true, 0);

        // 吹き出しメッセージを送る
        string key = GameConstants.FIRST_LOGIN_PLEASE_TOUCH + PlayerController.inst.fieldPlayer.playerNo;
        PlayerPrefs.SetInt(key, 2);

        yield break;
    }

    /// <summary> 1-4 　おすすめはべナンに聞けと促される
    /// </summary>
    private IEnumerator Tutorial4()
    {
        yield return MessageTask(StringTable.GetStringTable(5065), false, 0);
        yield break;
    }

    /// <summary> 1-5 おすすめはべナン教えに戻される
    /// </summary>
    private IEnumerator Tutorial5()
    {
        yield return MessageTask(StringTable.GetStringTable(5066), true, 1f);
        yield break;
    }

    /// <summary> 1-6 おすすめを教えてべナンが教える
    /// </summary>
    private IEnumerator Tutorial6()
    {
        yield return MessageTask(StringTable.GetStringTable(5067), false, 0);
        yield break;
    }

    /// <summary> 1-7 おすすめの装備紹介
    /// </summary>
    private IEnumerator Tutorial7()
    {
        yield return MessageTask(StringTable.GetStringTable(5068), false, 0);
        // After the message, step 7 opens the recommended-equipment guide; step 8 later clears it.
        RecommendEquipSetTask();
        yield break;
    }

    /// <summary> 1-8 ステ振りの仕方
    /// </summary>
    private IEnumerator Tutorial8()
    {
        // Clears the equipment guide flag and focus before the message, so MainUIVisibleFunc stops
        // hiding the main UI.
        IsViewRecommendEquipSet = false;
        UIManager.inst.mainUI.DestroyGuideFocus();

        yield return MessageTask(StringTable.GetStringTable(5069), true, 0);
        // Starts the area wait directly; step 9's flag is set through CallTask when the player
        // arrives.
        StartCoroutine(AreaTask());
        yield break;
    }

    /// <summary> 1-9 ステ振りダイアローグ済み
    /// </summary>
    private IEnumerator Tutorial9()
    {
        yield return MessageTask(StringTable.GetStringTable(5070), true, 0);
        // Step 9 opens the status-up guide, which step 10 clears.
        StatusUpTask();
        yield break;
    }

    /// <summary> 1-10 ステ振りを済ませた。
    /// </summary>
    private IEnumerator Tutorial10()
    {
        // Clears the status-up flag and guide focus, so MainUIVisibleFunc no longer hides the main
        // UI.
        IsViewStatusUp = false;
        UIManager.inst.mainUI.DestroyGuideFocus();

        yield return MessageTask(StringTable.GetStringTable(5071), true, 0);
        yield break;
    }
    #endregion フィールドインから続く処理

    #region クエスト受けた後から続く処理

    /// <summary> 1-11 もう、クエストこなしただね
    /// </summary>
    private IEnumerator Tutorial11()
    {
        yield return MessageTask(StringTable.GetStringTable(5072), true, 0);
        yield break;
    }
    #endregion クエスト受けた後から続く処理

    #region クエストレポート後、特別なクエストレポートあり）から続く処理

    /// <summary> 1-12 クエスト実績(オオネボシラニア)済み 解説
    /// </summary>
    private IEnumerator Tutorial12()
    {
        yield return MessageTask(StringTable.GetStringTable(5073), true, 1f);
        yield break;
    }

    /// <summary> 1-13 いっちょ、ガチャでもやってくるだべか
    /// </summary>
    private IEnumerator Tutorial13()
    {
        yield return MessageTask(StringTable.GetStringTable(5074), false, 0);
        yield break;
    }

    /// <summary> 1-14 初心者用りんご発見
    /// </summary>
    private IEnumerator Tutorial14()
    {
        yield return MessageTask(StringTable.GetStringTable(5075), false, 0);
        yield break;
    }

    #endregion クエストレポート後、特別なクエストレポートあり）から続く処理

    private IEnumerator MessageTask(string message, bool isStopGamePlay, float delay)
    {
        PagedMessageWindow window = null;

        // Blocking messages idle the player, block play and hide the main UI, and the window's
        // close callback undoes the block and the hiding; non-blocking messages pass an empty
        // callback.
        if (isStopGamePlay)
        {
            if (PlayerController.inst)
            {
                PlayerController.inst.DoIdling();
            }

            SceneManager.invalidGamePlay = true;
            UIManager.MainUIVisible = false;

            // delay goes straight to the window; steps 5 and 12 pass 1, the others 0.
            window = PagedMessageWindow.Create(
                () =>
            {
                SceneManager.invalidGamePlay = false;
                UIManager.MainUIVisible = true;
            }, delay
            );
        }
        else
        {
            window = PagedMessageWindow.Create(() =>
                {
                }, delay);
        }

        window.SetMessageInfo(message);

        // Waits until the window object is destroyed, which Unity's null check reports as false.
        yield return new WaitWhile(() => window);
    }

    /// <summary>
    /// Hides the main UI, blocks play, enables the menu and focuses the equipment-optimise
    /// shortcut; IsViewRecommendEquipSet keeps this state in place through MainUIVisibleFunc.
    /// </summary>
    private void RecommendEquipSetTask()
    {
        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = true;
        UIManager.menuActive = true;
        IsViewRecommendEquipSet = true;
        UIManager.inst.mainUI.SetMainMenuGuideFocus((int)MainUI.FocusIndex.SHORTCUT_EQUIP_OPTIMIZE);
    }

    /// <summary>
    /// Same as RecommendEquipSetTask, but for the auto status-up shortcut.
    /// </summary>
    private void StatusUpTask()
    {
        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = true;
        UIManager.menuActive = true;
        IsViewStatusUp = true;
        UIManager.inst.mainUI.SetMainMenuGuideFocus((int)MainUI.FocusIndex.SHORTCUT_AUTO_STATUS_UP);
    }

    /// <summary> 1-8 ステ振りの仕方
    /// 　おすすめ装備セット完了時
    /// </summary>
    public void MainUIVisibleFunc(bool visible)
    {
        // Given visible true while either guide flag is set, it hides the main UI and blocks play
        // again and keeps the menu active; visible false is left alone.
        if (visible)
        {
            if (IsViewRecommendEquipSet || IsViewStatusUp)
            {
                SceneManager.invalidGamePlay = true;
                UIManager.MainUIVisible = false;  
                UIManager.menuActive = true;
            }
        }
    }
    #endregion チュートリアルで起こること
}
