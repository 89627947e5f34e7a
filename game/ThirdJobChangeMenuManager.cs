/*
 * Runs the third-tier job-change flow that opens from an NPC conversation. Awake hides the main UI
 * and blocks gameplay. Start then fetches job progress and character status from the server and
 * picks an NPC dialogue from the current job's rank and the character level. When the player
 * qualifies, Init loads the learning skills, equipment and items, builds the third-tier job list,
 * and may show a one-time mastery message and a bonus-skill result before creating the three
 * sub-menus. Only one sub-menu is active at a time, tracked in m_NowWindow, and sub-menus read
 * shared data through the static Inst.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// ３次上位職メニュー管理
/// </summary>
public class ThirdJobChangeMenuManager : MonoBehaviour
{
    /// <summary>
    /// NPC text IDs that PagedMassageExec looks up together with m_NPCNo in the NPC text data.
    /// </summary>
    private const byte TEXT_NONLV = 1;//レベル足りてない
    private const byte TEXT_LOCKUI = 2;//ロック解除済み
    private const byte TEXT_NONJEXP = 3;//転職ゲージ埋まってない
    private const byte TEXT_UNLOCKUI = 4;//ロック解除

    /// <summary>
    /// Compared against JobElement.jobRank in Start; any rank of three or more takes the third-tier
    /// branch.
    /// </summary>
    private const int NOVIS_JOB_RANK = 0;
    private const int FIRST_JOB_RANK = 1;
    private const int SECOND_JOB_RANK = 2;
    private const int THIRD_JOB_RANK = 3;

    #region private

    /// <summary>
    /// 自分
    /// </summary>
    private static ThirdJobChangeMenuManager inst;

    /// <summary>
    /// 現在表示しているウィンドウ
    /// </summary>
    private GameObject m_NowWindow;

    /// <summary>
    /// 転職メインメニュー
    /// </summary>
    private ThirdJobChangeMenu m_MainMenu;

    /// <summary>
    /// 開放メニュー
    /// </summary>
    private ThirdJobChangeUnlockMenu m_UnlockMenu;

    /// <summary>
    /// スキル削除メニュー
    /// </summary>
    private ThirdJobChangeSkillListMenu m_SkillListMenu;

    /// <summary>
    /// 習得中スキルリスト
    /// </summary>
    private List<int> m_LearningSkillList;

    /// <summary>
    /// 一覧ボタンへ表示のジョブリスト
    /// </summary>
    private List<JobElement> m_DispJobInfo;

    /// <summary>
    /// マイアイテムリスト
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_MyItemList;

    /// <summary>
    /// ジョブ進捗状況リスト
    /// </summary>
    private List<JobStrageRespons.JobStrageInfo> m_JobStrageInfo;

    /// <summary>
    /// 今のジョブの成長値
    /// </summary>
    private int m_NowJobEXP;

    /// <summary>
    /// 今のジョブ
    /// </summary>
    private int m_NowJobNo;

    /// <summary>
    /// 装備情報
    /// </summary>
    private EquipListResponsePacket m_EquipItem;

    /// <summary>
    /// 今のキャラクターレベル
    /// </summary>
    private int m_NowLevel;

    /// <summary>
    /// 今のNPCNo
    /// </summary>
    private int m_NPCNo;

    /// <summary>
    /// NPC名
    /// </summary>
    private string npcName;

    /// <summary>
    /// 解放キー
    /// </summary>
    private string unlockKey;

    #endregion

    #region accessor

    /// <summary>
    /// NPC番号設定
    /// </summary>
    public int NPCNo
    {
        // Assign this before Start shows its first dialogue, because PagedMassageExec reads both
        // m_NPCNo and the cached npcName.
        set 
        { 
            m_NPCNo = value;
            npcName = GlobalResources.GLOBAL_RESOURCES.npcData.find(m_NPCNo).name;
        }
    }

    /// <summary>
    /// 自分のレベルゲット
    /// </summary>
    public int NowLevel
    {
        get { return m_NowLevel; }
    }

    /// <summary>
    /// インスタンスアクセス
    /// </summary>
    public static ThirdJobChangeMenuManager Inst
    {
        // Set in Awake and cleared at the start of Close, so sub-menus calling through it get null
        // once the manager has closed.
        get { return inst; }
    }

    /// <summary>
    /// マイアイテムリスト
    /// </summary>
    public List<InventoryListResponsePacket.Bag> ItemList
    {
        get { return m_MyItemList; }
    }

    /// <summary>
    /// 今見ているリストのジョブ情報
    /// </summary>
    public List<JobElement> DispJobInfoList
    {
        get { return m_DispJobInfo; }
        set { m_DispJobInfo = value; }
    }

    /// <summary>
    /// 習得中のスキルリスト
    /// </summary>
    public List<int> LearningSkillList
    {
        get { return m_LearningSkillList; }
    }

    /// <summary>
    /// ジョブ進捗状況リスト
    /// </summary>
    public List<JobStrageRespons.JobStrageInfo> JobStrageList
    {
        get { return m_JobStrageInfo; }
    }

    /// <summary>
    /// 現在のジョブ
    /// </summary>
    public int NowJobNo
    {
        get { return m_NowJobNo; }
    }

    /// <summary>
    /// 現在のジョブの育成経験値
    /// </summary>
    public int NowJobEXP
    {
        get { return m_NowJobEXP; }
    }

    #endregion

    /// <summary>
    /// Instantiates the manager prefab under the UI root and returns its component, so Awake has
    /// already run when the caller gets it.
    /// </summary>
    public static ThirdJobChangeMenuManager Create()
    {
        return CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeMenuManager", true).
            GetComponent<ThirdJobChangeMenuManager>();
    }

    /// <summary>
    /// Close undoes both global flags set here. The lists are created up front, so the accessors
    /// never return null before the server data arrives. unlockKey contains the player number,
    /// which keeps the unlock flag separate for each character on this device.
    /// </summary>
    private void Awake()
    {
        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = true;
        inst = this;
        m_JobStrageInfo = new List<JobStrageRespons.JobStrageInfo>();
        m_DispJobInfo = new List<JobElement>();
        m_MyItemList = new List<InventoryListResponsePacket.Bag>();
        m_LearningSkillList = new List<int>();
        //解放キー文字列
        unlockKey = string.Format("{0}{1}", "ThirdJobUIUnlock", PlayerController.inst.fieldPlayer.playerNo.ToString());
    }

    private IEnumerator Start()
    {
        // Parses the first value of a constant entry with int.Parse, which throws if that value is
        // not an integer.
        int limitLevel = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.THIRD_JOBCHANGE_LEVEL).value[0]);

        // Both requests finish before the job lookup below, which depends on the m_NowJobNo filled
        // in by the status callback.
        yield return GetJobStrageInfo();
        yield return GetCharcterStatus();

        JobElement nowJobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(m_NowJobNo);

        // An unknown job number closes the menu without showing any dialogue.
        if (nowJobInfo == null)
        {
            Close();
            yield break;
        }
        //ノービスならレベル不足の会話のみ
        if (nowJobInfo.jobRank == NOVIS_JOB_RANK)
        {
            // A novice only sees the level-shortage text and then falls through to Close.
            yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_NONLV));
        }
        //現在が１次・２次なら、レベルが条件に満たなければ話せない。
        else if (nowJobInfo.jobRank == FIRST_JOB_RANK || nowJobInfo.jobRank == SECOND_JOB_RANK)
        {
            //レベルが規定値以上か
            if (limitLevel <= m_NowLevel)
            {
                // isLock stays true only when no unlock key exists for this player.
                // CheckThirdJobRelease writes that key, so on a first qualifying visit the unlock
                // window follows the dialogue, and later visits skip it.
                bool isLock = true;
                if (PlayerPrefs.HasKey(unlockKey))
                {
                    isLock = false;
                }
                yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_UNLOCKUI));
                //ロック解除状態の確認
                if (isLock)
                {
                    yield return CommonUtilBase.StartCoroutine(CheckThirdJobRelease());
                }
                // Init runs as its own coroutine on this object. This branch exits without
                // reaching Close, so the menus stay open.
                StartCoroutine(Init());
                yield break;
            }
            else
            {
                // Below the level limit the player sees the shortage text, then execution falls
                // through to Close.
                yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_NONLV));
            }
        }
        else if (nowJobInfo.jobRank >= THIRD_JOB_RANK)
        {
            // Third-tier players skip both the level check and the unlock window.
            yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_UNLOCKUI));
            StartCoroutine(Init());
            yield break;
        }

        // Reached only from the novice branch and the below-limit branch.
        Close();
        yield break;
    }


    private IEnumerator Init()
    {
        // The connect dialog covers three sequential requests. GetEquipInfo must finish before
        // GetMyItem, because CheckEquipItem reads m_EquipItem to leave equipped inventory items
        // out.
        CommonUtilBase.CreateConnectDialog();
         //習得中スキルリスト取得
        yield return GetLearnSkillList();
        //装備品リスト取得
        yield return GetEquipInfo();
        //マイアイテムリスト取得
        yield return GetMyItem();
        CommonUtilBase.DeleteConnectDialog();
        //見るジョブリスト作成
        CreateChangeJobList();
        //マスター完了一回目演出
        if (IsMasterRegistMsg())
        {
            // IsMasterRegistMsg marks the message as read when it returns true, so this window
            // appears once per third-tier job per player.
            var okw = OKWindowWithFrame.Create(false);
            okw.SetModal();

            okw.SetMsg(StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_SKILLREGIST300),
                StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_SKILLREGIST301),
                StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_SKILLREGIST302));
            EffectManager.inst.StartJob3Effect();

            // A destroyed Unity object compares as false, so this loop waits until the player
            // closes the window.
            while (okw)
            {
                yield return null;
            }
        }


        // The bonus-skill request runs on every Init, after the mastery message and before the
        // windows are created.
        yield return LearningBonusSkill();

        // The windows are created last so that their Init calls see the filled lists.
        CreateWindow();

        yield break;
    }

    /// <summary>
    /// ウィンドウをクリエイト
    /// </summary>
    private void CreateWindow()
    {
        // All three windows sit at the origin, and only the main menu starts active.
        Vector3 pos = new Vector3(0, 0, 0);

        m_MainMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeMenu").GetComponent<ThirdJobChangeMenu>();
        m_MainMenu.Init();
        m_NowWindow = m_MainMenu.gameObject;
        m_MainMenu.gameObject.transform.localPosition = pos;
        
        m_UnlockMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeUnlockMenu").GetComponent<ThirdJobChangeUnlockMenu>();
        m_UnlockMenu.gameObject.SetActive(false);
        m_UnlockMenu.transform.localPosition = pos;

        m_SkillListMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeSkillListMenu").GetComponent<ThirdJobChangeSkillListMenu>();
        m_SkillListMenu.gameObject.SetActive(false);
        m_SkillListMenu.transform.localPosition = pos;
    }


    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        // The null checks below are needed because Start can call Close before CreateWindow has
        // run.
        inst = null;

        if (m_MainMenu != null)
        {
            Destroy(m_MainMenu.gameObject);
        }

        if (m_SkillListMenu != null)
        {
            Destroy(m_SkillListMenu.gameObject);
        }

        if (m_UnlockMenu != null)
        {
            Destroy(m_UnlockMenu.gameObject);
        }

        // Restores the two flags that Awake changed.
        UIManager.MainUIVisible = true;
        SceneManager.invalidGamePlay = false;
        Destroy(gameObject);
    }

    /// <summary>
    /// キャラクター情報取得
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetCharcterStatus()
    {
        // The callback stores job number, job experience and base level, which Start reads once
        // this yield completes.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((status) =>
        {
            m_NowJobEXP = status.inJobNowExp;
            m_NowJobNo = status.inJobNo;
            m_NowLevel = status.inBaseLv;
        }, new ChrStatRequestPacket());
    }

    /// <summary>
    /// ジョブ情報取得
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetJobStrageInfo()
    {
        // Clearing first makes a refresh replace the list instead of appending to it; the skill
        // list menu calls this again after a successful registration.
        m_JobStrageInfo.Clear();
        yield return CommonApi.GetJobStrageList(
            (jobStrages) =>
            {
                foreach (var j in jobStrages)
                {
                    m_JobStrageInfo.Add(j);
                }
            });
    }

    /// <summary>
    /// 転職先一覧用
    /// </summary>
    public void CreateChangeJobList()
    {
        // Rebuilt from the current job number; the sub-menus read it through DispJobInfoList.
        m_DispJobInfo.Clear();
        m_DispJobInfo.AddRange(GlobalResources.GLOBAL_RESOURCES.jobData.GetThirdJobElements(m_NowJobNo));
    }

    /// <summary>
    /// 習得中全スキルリスト取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetLearnSkillList()
    {
        // Uses the same clear-then-fill pattern as the job storage list, so repeated calls do not
        // duplicate entries.
        m_LearningSkillList.Clear();
        yield return CommonApi.LerningSkillLoadListStart(
            (learningSkills) =>
            {
                foreach (var s in learningSkills)
                {
                    m_LearningSkillList.Add(s);
                }
            }, true);
    }

    /// <summary>
    /// 装備情報取得
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetEquipInfo()
    {
        // Keeps the whole packet; CheckEquipItem reads its inEquipItemList.
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((equipList) =>
        {
            m_EquipItem = equipList;
        }, new EquipListRequestPacket());
    }

    /// <summary>
    /// ＵＩ表示時点でのアイテムリスト
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetMyItem()
    {
        // Garage items are added before inventory items. Locked items are excluded from both
        // sources, while equipped items are excluded only from the inventory.
        m_MyItemList.Clear();

        //宝物庫アイテム
        yield return CommonApi.ListupGarageStart(
            (garageBags, capacity) =>
            {
                foreach (var item in garageBags)
                {
                    if (item.locked != true)
                    {
                        m_MyItemList.Add(item);
                    }
                }
            });

        //所持品アイテム
        yield return CommonApi.GetInventoryItemListStart(
            (inventory) =>
            {
                foreach (var item in inventory.inBag)
                {
                    if (CheckEquipItem(item.itemUniqueNo) == false && item.locked != true)
                    {
                        m_MyItemList.Add(item);
                    }
                }
            });
    }

    /// <summary>
    /// 指定IDが装備中かどうか
    /// </summary>
    /// <param name="itemUID"></param>
    /// <returns></returns>
    private bool CheckEquipItem(long itemUID)
    {
        // Linear scan that returns true when the unique number appears in the equipped list.
        foreach (long equipUID in m_EquipItem.inEquipItemList)
        {
            if (itemUID == equipUID)
            {
                return true;
            }
        }
        foreach (long equipUID in m_EquipItem.inEquipItemList)
        {
            if (itemUID == equipUID)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 会話オブジェクト生成
    /// </summary>
    /// <returns></returns>
    private IEnumerator PagedMassageExec(byte textID)
    {
        // Shows the NPC's text for textID under the cached NPC name, then yields until the window
        // is destroyed, so callers that yield on this wait for the player to finish reading.
        var msg = UGUI.PagedMessageWindow.Create(null, 0f);

        msg.SetMessageInfo(GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(m_NPCNo, textID), npcName);

        while (msg)
        {
            yield return null;
        }
    }


    /// <summary>
    /// ロック解除確認ウィンドウ表示
    /// </summary>
    private IEnumerator CheckThirdJobRelease()
    {
        // Start only checks HasKey, so the presence of this key is what matters, not the stored
        // value.
        PlayerPrefs.SetInt(unlockKey, 1);

        var okw = OKWindowWithFrame.Create(false);
        okw.SetModal();

        okw.SetMsg(StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_UNLOCK_TITLE),
        StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_SKILLREGIST303),
        StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_SKILLREGIST304));
        EffectManager.inst.StartJob1Effect();

        while (okw)
        {
            yield return null;
        }
    }

    /// <summary>
    /// メインメニューに切り替え
    /// </summary>
    public void ChangeMainMenu()
    {
        // Requires CreateWindow to have run, since m_NowWindow is null before then. Each switch
        // re-runs the target's Init, refreshing its contents.
        m_NowWindow.SetActive(false);
        m_MainMenu.gameObject.SetActive(true);
        m_MainMenu.Init();
        m_NowWindow = m_MainMenu.gameObject;
    }

    /// <summary>
    /// 開放メニューに切り替え
    /// </summary>
    /// <param name="info"></param>
    public void ChangeUnlockMenu(JobElement info)
    {
        // Same switch pattern as ChangeMainMenu: hide the current window, show and initialise the
        // unlock menu, then record it as current.
        m_NowWindow.SetActive(false);
        m_UnlockMenu.gameObject.SetActive(true);
        m_UnlockMenu.Init(info); 
        m_NowWindow = m_UnlockMenu.gameObject;
    }


    /// <summary>
    /// スキル削除メニューに切り替え
    /// </summary>
    /// <param name="bar"></param>
    public void ChangeSkillListMenu(ThirdJobChangeMenuBar bar)
    {
        // Same switch pattern: the skill list menu receives the bar the player picked and reads
        // its JobInfo.
        m_NowWindow.SetActive(false);
        m_SkillListMenu.gameObject.SetActive(true);
        m_SkillListMenu.Init(bar);
        m_NowWindow = m_SkillListMenu.gameObject;
    }

    /// <summary>
    /// 指定JobIDが上級職をマスターしているか
    /// </summary>
    /// <param name="jobID"></param>
    /// <returns></returns>
    public bool IsMaster(int jobID)
    {
        // Returns true if any progress entry for jobID has is_skill_complete set; returns false
        // when there is no entry for the job.
        foreach (var info in m_JobStrageInfo)
        {
            if (jobID == info.job_no)
            {
                if (info.is_skill_complete == true)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// マスター後一回目のチェック
    /// </summary>
    /// <returns></returns>
    private bool IsMasterRegistMsg()
    {
        // Returns true only when the current job has rank 3, is mastered, has master_skillitem_no
        // 0, and has no read key yet. It writes the read key before returning true, so each job
        // triggers the message at most once per player.
        JobElement nowJob = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(m_NowJobNo);

        // 今のジョブが３次職＆今のジョブを既にマスターしてる
        if(nowJob.jobRank == 3 && IsMaster(nowJob.id))
        {
            // 今のジョブの別ジョブ習得数を取得
            JobStrageRespons.JobStrageInfo jobStrageInfo = m_JobStrageInfo.Find((inf) => { return (inf.job_no == m_NowJobNo); });
            // The message is only considered while this entry's master_skillitem_no is zero.
            if(jobStrageInfo.master_skillitem_no == 0)
            {
                // 既読チェック（三次職ごとに１回だけ）
                if(!IsMasterRegistMsgRead(nowJob.id))
                {
                    MarkMasterRegistMsgAsRead(nowJob.id);
                    return true;
                }
            }
        }
        return false;
    }
    
    private static string GetMasterRegistMsgReadKey(int jobId)
    {
        // Uses invariant culture so the numbers format the same everywhere; for example, player 12
        // and job 305 give "12IsMasterRegistMsgRead_job305".
        return string.Format(CultureInfo.InvariantCulture, "{0}IsMasterRegistMsgRead_job{1}", NetManager.inst.mainPlayer.playerNo, jobId);
    }

    private static bool IsMasterRegistMsgRead(int jobId)
    {
        return PlayerPrefs.HasKey(GetMasterRegistMsgReadKey(jobId));
    }

    private static void MarkMasterRegistMsgAsRead(int jobId)
    {
        PlayerPrefs.SetInt(GetMasterRegistMsgReadKey(jobId), 1);
    }

    /// <summary>
    /// ボーナススキル習得処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator LearningBonusSkill()
    {
        ReinCarnationLearningBonusSkillResponsePacket response = null;
        yield return CommonApi.ReincarnationBonusSkillLearningStart((learnResponse) =>
        {
            response = learnResponse;
        });
        // The result window appears only on SUCCESS; any other result leaves Init with no message.
        if(response.result == ServerApiResult.SUCCESS)
        {
            string learningStr = string.Empty;
            // Builds one line per returned skill number found in skill item data and skips numbers
            // it cannot find; for example, two found skills give "A\nB\n", which is appended after
            // the already-learned text.
            for(int i = 0; i < response.learningSkillItemNoS.Length; ++i)
            {
                SkillItemElement learnedSki = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(response.learningSkillItemNoS[i]);
                if(learnedSki != null)
                {
                    learningStr += string.Format("{0}\n", learnedSki.japanese_name);
                }
            }
            var okw = OkWindowExec.CreateLabelScrollMenu(
                delegate(bool res) {
                },
                StringTable.GetStringTable(StringTable.TableData.MESSAGE_BUTTON_INFO),
                StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_ALREADTY_LEARNED) + learningStr);

            // Holds Init here until the window is closed, so the menus are created only
            // afterwards.
            while(okw)
            {
                yield return null;
            }
        }
    }
}
