/*
 * Shows the unlock conditions for a job (a level, two mastered jobs and cost items), marks each as
 * cleared or not, and enables the OK button only when the checked conditions pass. Awake fills
 * placeholder texts and builds focus, and Init must then be called with the job. Init loads its
 * setting row, gathers the player's matching item stacks from ThirdJobChangeMenuManager, evaluates
 * the conditions and rebuilds focus. OK sends an unlock request, then on success a job-change
 * request, refreshes status, job storage and items, and returns to the main menu. m_isClick and
 * m_isBackKey gate input across frames and during server calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThirdJobChangeUnlockMenu : UiPanelControl 
{
    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_MsgLabel;
    [SerializeField] private UILabel m_OKButtonLabel;
    [SerializeField] private UILabel m_CancelButtonLabel;
    [SerializeField] private UILabel m_NeedMatLabel;

    [SerializeField] private UISprite      m_OKButtonSprite;
    [SerializeField] private UILabel[]     m_ConditionDescLabels;
    [SerializeField] private UILabel[]     m_ConditionResultLabels;
    [SerializeField] private BoxCollider   m_OKButtonCollider;

    /// <summary>
    /// Set by the first accepted click or back key and cleared by Update each frame, so only one
    /// button action is taken per frame.
    /// </summary>
    bool m_isClick = false;
    /// <summary>
    /// False while the unlock and job-change coroutines run, so OnBackKey ignores the back key
    /// until they restore it.
    /// </summary>
    bool m_isBackKey = false;

    /// <summary>
    /// Maps each required item id to the player's stacks of that item, keyed by unique number with
    /// the stack count; filled by Init and summed by HasCostItem.
    /// </summary>
    CompactDictionary<int, CompactDictionary<long, int>> m_MatItemDict;
    JobElement m_JobInfo;
    UIFocusableComponent m_FocusCom;

    protected override void Awake()
    {
        base.Awake();

        m_isBackKey = true;
        m_MatItemDict = new CompactDictionary<int, CompactDictionary<long, int>>();
        SetText();
        SetFocus();
    }

    void SetText()
    {
        m_TitleLabel.text      = StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_TITLE);
        m_MsgLabel.text        = StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_MESSAGE);
        m_OKButtonLabel.text   = StringTable.GetStringTable(StringTable.TableData.JOB_LIBERATION_BUTTON);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
        m_NeedMatLabel.text    = StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_NEED_MATERIAL);
        SetDescription();
        // Every result label starts as not cleared, and CheckJobChangeCondition later overwrites
        // the ones it decides.
        for (int index=0; index < m_ConditionResultLabels.Length; index++)
        {
			m_ConditionResultLabels[index].text = StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_NOT_CLEAR);
        }
    }

    /// <summary>
    /// Placeholder descriptions with level 0 and empty names; label 0 is the level, labels 1 and 2
    /// are the mastered jobs and label 3 is the items.
    /// </summary>
    void SetDescription()
    {

		m_ConditionDescLabels[0].text = string.Format(StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_CONDITION_LEVEL), 0);
		m_ConditionDescLabels[1].text = string.Format(StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_CONDITION_MASTER), string.Empty);
		m_ConditionDescLabels[2].text = string.Format(StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_CONDITION_MASTER), string.Empty);
		m_ConditionDescLabels[3].text = string.Format(StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_CONDITION_ITEM), string.Empty, 0);
    }

    /// <summary>
    /// The mastered job at position i of needMasterJobIDList writes label i+1. Every required item
    /// writes label 3, so with several items only the last one enumerated stays shown.
    /// </summary>
    void SetDescription(SecondFeatureSettingElement ele)
    {
        m_ConditionDescLabels[0].text = string.Format(StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_CONDITION_LEVEL), ele.unlockLevel);
        for (int index=0; index < ele.needMasterJobIDList.Count; index++)
        {
            var jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(ele.needMasterJobIDList[index]);
			m_ConditionDescLabels[index+1].text = string.Format(StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_CONDITION_MASTER), jobInfo.name);
        }
        foreach (var itemId in ele.unlockItemDict.Keys)
        {
            var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemId);
			m_ConditionDescLabels[3].text = string.Format(StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_CONDITION_ITEM), item.jpName, ele.unlockItemDict[itemId]);                
        }
    }    

    void Update()
    {
        m_isClick = false;
    }

    /// <summary>
    /// Must run after Awake, which creates m_MatItemDict and m_FocusCom. Clear drops the previous
    /// job's stacks. For example, required item 100 with player stacks (unique 5, count 3) and
    /// (unique 9, count 2) gives m_MatItemDict[100] = {5:3, 9:2}.
    /// </summary>
    public void Init(JobElement jobInfo)
    {
        var ele = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(jobInfo.id);
        SetDescription(ele);
        m_MatItemDict.Clear();
        foreach (var mats in ele.unlockItemDict.Keys)
        {
            m_MatItemDict.Add(mats, new CompactDictionary<long, int>());
            foreach (var item in ThirdJobChangeMenuManager.Inst.ItemList)
            {
                if (item.itemNo == mats)
                {
                    m_MatItemDict[mats].Add(item.itemUniqueNo, item.itemCount);
                }
            }
        }
        // Set before CheckJobChangeCondition because HasCostItem reads m_JobInfo.id.
        m_JobInfo = jobInfo;        
        CheckJobChangeCondition(ele);
        // Rebuilt after the OK collider state is decided, since GetFocusObjList includes the OK
        // button only while it is enabled.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// Uses &amp;= rather than &amp;&amp;, so every IsJobMaster and HasCostItem call runs even
    /// after a false and every result label is updated. The combined value then sets the OK button.
    /// </summary>
    void CheckJobChangeCondition(SecondFeatureSettingElement ele)
    {
        var result = true;
        var status = PlayerController.inst.playerStatus;
        
        
        // 条件ラベル表示更新処理
        result &= true;
        m_ConditionResultLabels[0].text = StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_CLEAR);

        result &= IsJobMaster(1, ele.needMasterJobIDList[0]);
        result &= IsJobMaster(2, ele.needMasterJobIDList[1]);
        result &= HasCostItem();
        ChangeEnebleOKButton(result);
        
    }

    /// <summary>
    /// Requires a strictly higher level: nowLevel 50 against needLevel 50 returns false.
    /// </summary>
    bool IsJobChangeLevel(int nowLevel, int needLevel)
    {
        return nowLevel > needLevel;
    }

    /// <summary>
    /// Writes cleared or not cleared into result label labelID and returns the same answer.
    /// </summary>
    bool IsJobMaster(int labelID, int jobID)
    {
        if (ThirdJobChangeMenuManager.Inst.IsMaster(jobID))
        {
			m_ConditionResultLabels[labelID].text = StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_CLEAR);
            return true;
        }
		m_ConditionResultLabels[labelID].text = StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_NOT_CLEAR);
        return false;
    }

    /// <summary>
    /// Sums the counts of all stacks for each required item and compares the total with the needed
    /// amount. For example, a need of 4 against stacks of 3 and 2 gives 5 and passes. It relies on
    /// Init having added every required item id to m_MatItemDict.
    /// </summary>
    bool HasCostItem()
    {
        var result = true;
        // 現時点でがっつりJobを引いてくる方法が思いつかないので
        var ele = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(m_JobInfo.id);
        foreach (var itemId in ele.unlockItemDict.Keys)
        {
            var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemId);
            var totalItemCount = 0;
            foreach (var itemStack in m_MatItemDict[itemId].GetEnumerable())
            {
                totalItemCount += itemStack.Value;
            }
            result &= totalItemCount >= ele.unlockItemDict[itemId];
        }
        // Label 3 is only written on success; otherwise it keeps the not-cleared text from
        // SetText.
        if (result) { m_ConditionResultLabels[3].text = StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_CLEAR); }
        
        return result;
    }

    #region Over Ride Function
    public override void OnChildClick(GameObject component)
    {
        // Rejects a second click in the same frame; Update clears the flag.
        if (m_isClick) { return; }
        m_isClick = true;
        switch (component.name)
        {
            case "OKButton":
                StartCoroutine(ClickOKButton());
                break;
            case "CancelButton":
                ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
                break;
            default:
                break;
        }
    }

    public override void OnBackKey()
    {
        // The back key is ignored during server calls and when a click was already taken this
        // frame.
        if (m_isBackKey && !m_isClick)
        {
            m_isClick = true;
            ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
        }
    }
    #endregion

    IEnumerator ClickOKButton()
    {
        yield return LiberationJob();
    }


    /// <summary>
    /// Gray colouring plus a disabled collider makes the OK button unclickable when conditions
    /// fail.
    /// </summary>
    void ChangeEnebleOKButton(bool isActive)
    {
        Color buttonColor = isActive ? Color.white : Color.gray;
        m_OKButtonSprite.color = buttonColor;
        m_OKButtonLabel.color = buttonColor;
        m_OKButtonCollider.enabled = isActive;
        
    }


    /// <summary>
    /// res starts as UNKNOWN_ERROR, so if the callback never sets it the failure path runs. The
    /// connect dialog covers only the server call.
    /// </summary>
    IEnumerator LiberationJob()
    {
        m_isBackKey = false;
        CommonUtilBase.CreateConnectDialog();
        ServerApiResult res = ServerApiResult.UNKNOWN_ERROR;
        yield return CommonApi.LiberationJobStart((ServerApiResult unlockResult) =>
        {
            res = unlockResult;
        }, m_JobInfo.id);
        CommonUtilBase.DeleteConnectDialog();
        if (res == ServerApiResult.SUCCESS)
        {
            yield return UnlockSuccessMessage();
        }
        else
        {
            yield return UnlockFailedMessage();
        }
    }
    
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UNDER_LEVEL, this.gameObject);
    }

    /// <summary>
    /// Focus targets are the button objects, reached as the parents of their labels.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        var result = new List<GameObject>();
        if (m_OKButtonCollider.enabled) { result.Add(m_OKButtonLabel.transform.parent.gameObject); }
        result.Add(m_CancelButtonLabel.transform.parent.gameObject);
        return result;
    }

    /// <summary>
    /// Sends the job-change request for the unlocked job and waits for the modal OK window. On
    /// success it refreshes character status and job storage and removes equipment and skills. In
    /// every case it then reloads items, job storage and status before returning to the main menu.
    /// </summary>
    IEnumerator UnlockSuccessMessage()
    {
        EffectManager.inst.StartJob2Effect();
        m_isBackKey = false;
        
        CommonUtilBase.CreateConnectDialog();
        var res = ServerApiResult.UNKNOWN_ERROR;
        var takeOff = 0;
        yield return CommonApi.JobChangeStart((ServerApiResult changeResult, int takeOffId) =>
        {
            res = changeResult;
            takeOff = takeOffId;
        }, m_JobInfo.id);
        CommonUtilBase.DeleteConnectDialog();

        GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
        var okw = okWindow.AddComponent<OKWindow>();
        okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
        if (res == ServerApiResult.SUCCESS)
        {
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_LIBERATION_SUCCESS), m_JobInfo.name));
        }
        else
        {
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_ERROR_MESSAGE));
        }
        okw.SetModal();
        // Polls once per frame until the window deactivates itself, then destroys it.
        while (okWindow.activeSelf) { yield return null; }
        DestroyImmediate(okWindow);

        CommonUtilBase.CreateConnectDialog();
        if (res == ServerApiResult.SUCCESS) {
            yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetCharcterStatus());
            yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetJobStrageInfo());
            yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenu.RemoveEquip());
            yield return ThirdJobChangeMenu.RemoveSkill();
        }

        // These refreshes run whether or not the job change succeeded.
        yield return ThirdJobChangeMenuManager.Inst.GetMyItem();
        yield return ThirdJobChangeMenuManager.Inst.GetJobStrageInfo();
        yield return ThirdJobChangeMenuManager.Inst.GetCharcterStatus();
        CommonUtilBase.DeleteConnectDialog();
        
        ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
        m_isBackKey = true;
    }

    IEnumerator UnlockFailedMessage()
    {

        GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
        var okw = okWindow.AddComponent<OKWindow>();
        okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
        okw.SetText(StringTable.GetStringTable(StringTable.TableData.THIRD_JOB_UNLOCK_TITLE), StringTable.GetStringTable(StringTable.TableData.JOB_LIBERATION_FAILED));
        okw.SetModal();
        while (okWindow.activeSelf) { yield return null; }
        // Back key is re-enabled only after the failure window is dismissed.
        m_isBackKey = true;
        DestroyImmediate(okWindow);
    }

}
