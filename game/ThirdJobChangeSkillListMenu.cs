/*
 * Lets the player choose a skill of the selected third-tier job and register it with the server.
 * Init takes the job from a main-menu bar, builds one bar per displayable skill node and selects
 * the first. OK appears only when the player is learning a skill of the same line. Pressing OK
 * sends the highest learned level of that line, shows the result and refreshes the manager's job
 * progress. Back and the back key return to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// 上位職UIの転職処理関連のメニュー
/// </summary>
public class ThirdJobChangeSkillListMenu : UiPanelControl 
{
    [SerializeField]
    private UILabel m_LeftTitleLabel;

    [SerializeField]
    private UILabel m_RightTitleLabel;

    [SerializeField]
    private UILabel m_OKButtonLabel;

    [SerializeField]
    private UILabel m_BackButtonLabel;

    [SerializeField]
    private ItemDescPanel m_SkillDescPanel;

    [SerializeField]
    private UILabel m_SkillNameLabel;

    [SerializeField]
    private UISprite m_SkillIconSprite;

    [SerializeField]
    private UISprite m_SkillFrameSprite;

    [SerializeField]
    private ScrollBarPanel m_ScrollBarPanel;

    [SerializeField]
    private UISprite m_OKButtonSprite;

    [SerializeField]
    private GameObject m_OKButton;

    #region private

    /// <summary>
    /// クリックした
    /// </summary>
    private bool m_isClick;

    /// <summary>
    /// バックキー時の処理を可能にしているか
    /// </summary>
    private bool m_isBackKey;

    /// <summary>
    /// 今選択中のジョブ
    /// </summary>
    private JobElement m_JobInfo;

    /// <summary>
    /// バーリスト
    /// </summary>
    private List<ThirdJobChangeSkillBar> m_SkillBarList;

    /// <summary>
    /// 選択バー
    /// </summary>
    private ThirdJobChangeSkillBar m_NowSelectBar;

    /// <summary>
    /// フォーカス用コンポーネント
    /// </summary>
    private UIFocusableComponent m_FocusCom;


    #endregion

    protected override void Awake()
    {
        base.Awake();

        // The back key stays disabled until Init runs. Awake builds the focus component while the
        // bar list is still empty, and Init later replaces its parts.
        m_isBackKey = false;
        m_SkillBarList = new List<ThirdJobChangeSkillBar>();
        SetText();
        SetFocus();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(ThirdJobChangeMenuBar bar)
    {
        m_JobInfo = bar.JobInfo;
        m_OKButton.SetActive(false);
        CreateBar();
        // The focus list is rebuilt after CreateBar so that the new bars become focusable.
        m_FocusCom.SetParts(GetFocusObjList(), true);
        m_isBackKey = true;
    }

    /// <summary>
    /// テキストセット
    /// </summary>
    private void SetText()
    {
        m_LeftTitleLabel.text       = StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_LIST8);
        m_OKButtonLabel.text        = StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_LIST9);
        m_BackButtonLabel.text      = StringTable.GetStringTable(StringTable.TableData.MESSAGE_BUTTON_CANCEL);
    }

    /// <summary>
    /// フォーカスコンポーネント作成
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Normal, gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        foreach (ThirdJobChangeSkillBar s in m_SkillBarList)
        {
            objList.Add(s.gameObject);
        }

        // The back button's parent is added here because it is the object that receives the click.
        objList.Add(m_BackButtonLabel.transform.parent.gameObject);
        objList.AddRange(m_SkillDescPanel.GetFocusObjList());
        objList.Add(m_OKButton);
        return objList;
    }

    /// <summary>
    /// Resetting every frame limits OnChildClick and OnBackKey to one accepted action per frame.
    /// </summary>
    private void Update()
    {
        m_isClick = false;
    }


    /// <summary>
    /// クリック時処理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        if (m_isClick)
        {
            return;
        }
        m_isClick = true;

        switch (component.name)
        {
            //選択確定
            case "OKButton":
                // Runs on the manager because this object is deactivated on the next line, and
                // Unity stops coroutines on inactive objects.
                ThirdJobChangeMenuManager.Inst.StartCoroutine(ClickOKButton());
                gameObject.SetActive(false);
                break;
            //戻る
            case "BackButton":
                ClickBackButton();
                break;
            //バー
            case "ThirdJobChangeSkillBar":
                ClickBar(component);
                break;
        }
    }

    /// <summary>
    /// バックキー時処理
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is ignored while a registration is in progress, because m_isBackKey is
        // false then.
        if (m_isBackKey && !m_isClick)
        {
            m_isClick = true;
            ClickBackButton();
        }
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    private void ClickBackButton()
    {
        ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
    }

    /// <summary>
    /// 決定ボタンクリック時処理
    /// </summary>
    private IEnumerator ClickOKButton()
    {
        // Disabling the back key during the request keeps the player from leaving mid-request;
        // both outcomes re-enable it at the end.
        m_isBackKey = false;
        CommonUtilBase.CreateConnectDialog();
        ServerApiResult res = ServerApiResult.ERROR;
        // Sends the highest learned level of the selected line rather than the node's own skill.
        // For example, if the node is level 1 and the player is learning level 3 of that line, the
        // level 3 number is sent. This relies on OK being visible only when the lookup is
        // non-null.
        int redistSkillNo = GetSkillLearningMaxLevel(m_NowSelectBar.SkillNode.skillItem.skill_item_no).skill_item_no;
        yield return CommonApi.ModifyJobStrageInfo(
            (modifyResult) => 
            {
                res = modifyResult;
            },
            m_JobInfo.id,
            redistSkillNo);
        CommonUtilBase.DeleteConnectDialog();

        //成功時のみOKメッセージ
        if (res == ServerApiResult.SUCCESS)
        {
            RemoveShortCutPreMasterSkill(redistSkillNo);

            var okw = OKWindowWithFrame.Create(false);
            okw.SetModal();
            okw.SetMsg(StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_LIST8),
                       string.Format(StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_COMPLETE),
                       m_NowSelectBar.SkillNode.skillItem.japanese_name),
                       StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_OK));
            while (okw)
            {
                yield return null;
            }
            CommonUtilBase.CreateConnectDialog();
            // Refreshes the manager's job progress so that IsMaster and later checks see the new
            // registration.
            yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetJobStrageInfo());
            CommonUtilBase.DeleteConnectDialog();
        }
        else
        {
            // On failure a different window type with the reconnection warning text is shown.
            GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            OKWindow okw = okWindow.AddComponent<OKWindow>();
            okw.SetModal();
            okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.MESSAGE_BUTTON_OK));
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.THIRD_JOBCHANGE_DATA_ERROR175),
                        StringTable.GetStringTable(StringTable.TableData.MESSAGE_WARNING_TEXT_RECONNOTCOMP));
            while (okw)
            {
                yield return null;
            }
        }
        // Reactivated after either outcome, undoing the deactivation in OnChildClick.
        gameObject.SetActive(true);
        m_isBackKey = true;
    }

    /// <summary>
    /// バークリック時
    /// </summary>
    /// <param name="barObject"></param>
    private void ClickBar(GameObject barObject)
    {
        // Clicking the bar that is already selected does nothing.
        if (barObject == m_NowSelectBar.gameObject)
        {
            return;
        }
        var nomalSkillBar = barObject.GetComponent<ThirdJobChangeSkillBar>();
        nomalSkillBar.Select();
        m_NowSelectBar.NonSelect();
        m_NowSelectBar = nomalSkillBar;
        SetSkillDesc(nomalSkillBar.SkillNode);
    }

    /// <summary>
    /// スキル説明セット
    /// </summary>
    /// <param name="ele"></param>
    private void SetSkillDesc(SkillTreeNodeElement ele)
    {
        // A null node resets to the default icon and hides OK; CreateBar passes null when no bars
        // were made.
        if (ele == null)
        {
            m_SkillDescPanel.DescText = string.Empty;
            m_SkillNameLabel.text = string.Empty;
            m_SkillIconSprite.atlas = AtlasResources.inst.novice_atlas1;
            m_SkillIconSprite.spriteName = "skill";
            m_SkillFrameSprite.atlas = AtlasResources.inst.novice_atlas1;
            m_SkillFrameSprite.spriteName = "waku";
            m_OKButton.SetActive(false);
            return;
        }
        SkillDescription skillDesc = new SkillDescription(ele.skillItem);
        m_RightTitleLabel.text = ele.skillItem.japanese_name;
        m_SkillDescPanel.DescText = skillDesc.GetDescriptionText();
        m_SkillNameLabel.text = ele.skillItem.japanese_name;
        AtlasResources.inst.SetSkillSpriteAtlas(m_SkillIconSprite, ele.skillItem.icon_texture_name);
        m_SkillFrameSprite.atlas = m_SkillIconSprite.atlas;
        m_SkillFrameSprite.spriteName = "waku";
        // OK is shown only when the player is learning a skill of this node's line.
        m_OKButton.SetActive(GetSkillLearningMaxLevel(ele.skillItem.skill_item_no) != null);
    }

    /// <summary>
    /// ジョブに紐ずくスキルリスト
    /// </summary>
    /// <returns></returns>
    private List<SkillTreeNodeElement> GetDispSkillList()
    {
        // Keeps every skill tree node whose jobNo equals the selected job's id, in table order.
        List<SkillTreeNodeElement> resList = new List<SkillTreeNodeElement>();
        var nodeList = GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList;

        foreach (SkillTreeNodeElement element in nodeList)
        {
            if (element.jobNo == m_JobInfo.id)
            {
                resList.Add(element);
            }
        }
        return resList;
    }

    /// <summary>
    /// 習得中のスキルから、同ジョブでかつ同系統のスキルの最大レベルを返す
    /// </summary>
    /// <param name="skillNodeID"></param>
    /// <returns></returns>
    private SkillItemElement GetSkillLearningMaxLevel(int skillNodeID)
    {
        // Keeps the matching learned skill of the same line with the highest level, and returns
        // null if none matches. For example, a request at level 2 while learning levels 1 and 4
        // skips level 1 (2 <= 1 fails) and returns the level 4 item.
        bool isFind = false;
        var nodeEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skillNodeID);
        foreach (int learnSkillNo in ThirdJobChangeMenuManager.Inst.LearningSkillList)
        {
            var learnItem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(learnSkillNo);
            bool compFlag = GlobalResources.GLOBAL_RESOURCES.skillItemData.CompareSkill_Node(learnItem.skill_item_no, nodeEle.skill_item_no);
            if (compFlag && (nodeEle.skill_level <= learnItem.skill_level))
            {
                nodeEle = learnItem;
                isFind = true;
            }
        }
        //見つかんなかったらnullを返す。
        if (!isFind)
        {
            nodeEle = null;
        }

        return nodeEle;
    }

    private void RemoveShortCutPreMasterSkill(int newSkillNo)
    {
    }

    /// <summary>
    /// バー生成
    /// </summary>
    private void CreateBar()
    {
        BarDestroy();

        var skillList = GetDispSkillList();
        foreach (var ele in skillList)
        {
            //デフォルトスキル表示しない
            if (ele.skillItem == null || (ele.skillItem.condition_display == 1 &&  GetSkillLearningMaxLevel(ele.skillItem.skill_item_no) == null))
            {
                continue;
            }
            var bar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeSkillBar", true).
                GetComponent<ThirdJobChangeSkillBar>();
            bar.SkillNode = ele;
            m_ScrollBarPanel.AddBar(bar.gameObject, this);
            m_SkillBarList.Add(bar);
            bar.gameObject.SetActive(false);
            bar.gameObject.SetActive(true);
        }
        // The scroll position is reset once, after all bars have been added.
        m_ScrollBarPanel.ScrollReset(false);

        //トップのバーを選択状態に
        if (m_SkillBarList.Count != 0)
        {
            // The first bar starts selected, so m_NowSelectBar is set whenever any bar exists.
            m_SkillBarList[0].Select();
            SetSkillDesc(m_SkillBarList[0].SkillNode);
            m_NowSelectBar = m_SkillBarList[0];
        }
        else
        {
            SetSkillDesc(null);
        }
    }

    /// <summary>
    /// バー破棄
    /// </summary>
    private void BarDestroy()
    {
        // Clears both the list and the panel, since Init runs every time the menu is opened.
        m_SkillBarList.Clear();
        m_ScrollBarPanel.AllBarDestroy();
    }
}
