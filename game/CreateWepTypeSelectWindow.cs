/*
 * Shows the type conversion options for one weapon and lets the player pick one. Init works out
 * the money cost, colors the player's money, and rebuilds a scrollable list with one bar per
 * allowed target type. Picking a bar, by click or when the list is built, fills the right-hand
 * detail view and checks again whether enough conversion items are held. OK either shows a
 * shortage notice or hands the original bag and the chosen bag to the manager's confirm screen.
 * Two focus groups, the bar list with the back button and the detail view with the OK button, pass
 * keyboard focus between them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateWepTypeSelectWindow : UiPanelControl
{
    [SerializeField]
    UILabel m_LeftTitleLabel;
    [SerializeField]
    UILabel m_RightTitleLabel;
    [SerializeField]
    UILabel m_LeftMsgLabel;
    [SerializeField]
    UILabel m_BackButtonLabel;
    [SerializeField]
    UILabel m_OKButtonLabel;
    [SerializeField]
    UILabel m_CostLabel;
    [SerializeField]
    UILabel m_CostValLabel;
    [SerializeField]
    UILabel m_NeedMatLabel;
    [SerializeField]
    UILabel m_HaveCountLabel;
    [SerializeField]
    ScrollBarPanel m_ScrollBarPanel;
    [SerializeField]
    UIDraggablePanel m_ParentPanel;
    [SerializeField]
    MatDispPanel m_MatDispPanel;
    [SerializeField]
    DispItemBarBase m_DispBar;
    [SerializeField]
    UILabel m_playerMoneyTextLabel;
    [SerializeField]
    UILabel m_playerMoneyLabel;
    [SerializeField]
    UILabel m_playerMoneyUnitLabel;

    List<CreateMaterialBar> m_MatBarList;
    CreateMaterialBar m_SelBar;
    /// <summary>
    /// Type value of the selected bar, which is its MyNo minus one. ClickOK finds the bar again by
    /// adding one back.
    /// </summary>
    int m_SelType;
    /// <summary>
    /// SetDispInfo recomputes this on every selection. Only the conversion item count feeds it, not
    /// the money.
    /// </summary>
    bool m_isLowCostItem;
    InventoryListResponsePacket.Bag m_SelItem;
    UIFocusableComponent m_FocusCom;
    UIFocusableComponent m_RightFocusCom;
    /// <summary>
    /// Type value that CreateBar never offers as a target.
    /// </summary>
    const int TYPE_WEAK = 1;
    readonly float COST_DIVISION_INDEX = 2.0f;
    /// <summary>
    /// Must match the name of ClickBar. Each bar receives it in SetInfo along with this object.
    /// </summary>
    const string SELECT_METHOD_NAME = "ClickBar";
    const float WINDOW_HALF_SIZE = 150f;

    protected override void Awake()
    {
        base.Awake();
        
        m_MatBarList = new List<CreateMaterialBar>();
        
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.eCaptionCreateTransform);
        m_LeftMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.eCaptionTransformSelect);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GetBackText);
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eOk);
        m_NeedMatLabel.text = StringTable.GetStringTable(StringTable.TableData.eNeedMaterial);
        m_HaveCountLabel.text = StringTable.GetStringTable(StringTable.TableData.eHaveCount);
        m_CostLabel.text = StringTable.GetStringTable(StringTable.TableData.eCreateCost);
        m_playerMoneyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ePresentCash);
        // Runs before any bar exists, so the left focus group starts with only the back button.
        // Init later replaces its parts.
        SetFocus();
    }

    public void Init(InventoryListResponsePacket.Bag item,bool isUpdate)
    {
        // When isUpdate is false, the weapon from the previous call is kept, so the first call
        // must pass true.
        if (isUpdate) m_SelItem = item;
        //変換コストセット
        ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelItem.itemNo);
        // Cost is half the item's cost, rounded down, so a cost of 1001 gives 500.
        int cost = Mathf.FloorToInt(ele.cost / COST_DIVISION_INDEX);
        m_CostValLabel.text = CommonUtil.GetTextOfMoneyAmount(cost, false);

        int playerMoney = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money;
        // A shortfall only turns the amount and the unit red with NGUI color tags. Nothing here
        // blocks the conversion on money.
        if (playerMoney < cost){
            m_playerMoneyLabel.text = "[FF0000]" + CommonUtil.GetTextOfMoneyAmount(playerMoney, false);
            m_playerMoneyUnitLabel.text = "[FF0000]G[FFFFFF]";
        }else{
            m_playerMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(playerMoney, false);
            m_playerMoneyUnitLabel.text = "G";
        }

        CreateBar();
        // Rebuilds the left focus list so it includes the bars just created.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }
    //変換クリスタ情報作成
    void CreateBar()
    {
        m_ScrollBarPanel.AllBarDestroy();
        m_MatBarList.Clear();
        // Indexes 1 to 4 map to type values 0 to 3, and the weapon's current type and TYPE_WEAK
        // are skipped. With current type 0, bars are requested for types 2 and 3 with indexes 3
        // and 4.
        for (int i = 1; i < 5; i++)
        {
            //変換候補情報をセット
            if (m_SelItem.uneven_reduce != i-1 && i-1 != TYPE_WEAK){
                InventoryListResponsePacket.Bag item = m_SelItem;
                item.uneven_reduce = i - 1;
                ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
                CreateMaterialBar(ele, i, item);
            }
        }
        //リセットしないとスクロール位置がおかしい時がある
        foreach (CreateMaterialBar bar in m_MatBarList)
        {
            bar.BackColorCheck(m_MatBarList[0].MyNo);
        }
        // The first bar is selected by default. At most two of the four types are skipped, so at
        // least two bars are requested.
        m_SelBar = m_MatBarList[0];
        m_SelType = m_MatBarList[0].MyNo-1;
        SetDispInfo(m_SelBar.BagItem);
        m_ScrollBarPanel.ScrollReset(false);

    }
    /// <summary>
    /// Dispatches on the child object's name, so the buttons must keep the names OKButton and
    /// BackButton.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "OKButton":
                StartCoroutine(ClickOK());
                break;
            case "BackButton":
                CreateWepTypeManager.inst.ChangeWepSelect();
                break;
        }
    }
    public override void OnBackKey()
    {
        CreateWepTypeManager.inst.ChangeWepSelect();
    }
    IEnumerator ClickOK()
    {
        // Waits each frame until the player closes the modal notice, then destroys it. The screen
        // stays as it was.
        if (m_isLowCostItem)
        {
            OKWindow okw = OKWindow.Create();
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.eCaptionNoticeHit),
                StringTable.GetStringTable(StringTable.TableData.eCaptionLackHit));
            okw.SetModal();
            while (okw.gameObject.activeSelf)
                yield return null;
            //okがされたら破棄
            GameObject.Destroy(okw.gameObject);
        }
        else
        {
            InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
            // Looks up the selected bar's bag by type. If no bar matches, an empty new Bag is
            // passed on.
            foreach(CreateMaterialBar bar in m_MatBarList)
            {
                if (bar.MyNo == m_SelType+1)
                {
                    item = bar.BagItem;
                }
            }
            CreateWepTypeManager.inst.ChangeConfirm(m_SelItem,item);
        }
        yield break;
    }

    /// <summary>
    /// 変換情報リスト作成
    /// </summary>
    void CreateMaterialBar(ItemElement ele, int index, InventoryListResponsePacket.Bag item)
    {
        CommonUtilBase.WeaponUniqueInfos weaponUniqueinfo = new CommonUtilBase.WeaponUniqueInfos();
        ItemInfoWeaponResponsePacket effectPacket = CreateWindowManager.m_inst.GetWeaponUniqueInfo(item.itemUniqueNo);
        // The callback stores the unique info. Whether its unlimitLvCharaName is non-empty is
        // passed to SetInfo as a flag.
        CommonUtil.GetWeaponUniqueInfo(item, effectPacket, (uniqueInfos)=> {
            weaponUniqueinfo = uniqueInfos;
        },true);

        GameObject barObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateMaterialBar", true);
        if (barObj != null)
        {
            // ドラッグ用コンポーネント設定
            UIDragPanelContents dragContents = barObj.AddComponent<UIDragPanelContents>();
            dragContents.draggablePanel = m_ParentPanel;

            CreateMaterialBar matBar = barObj.GetComponent<CreateMaterialBar>();
            matBar.SetInfo(gameObject, SELECT_METHOD_NAME, ele, index, item.itemCount, WINDOW_HALF_SIZE,
                weaponUniqueinfo.unlimitLvCharaName != string.Empty, item);

            CreateMaterialSelectWindow.WeaponItemInfo itemInfo = new CreateMaterialSelectWindow.WeaponItemInfo();
            itemInfo.bag = item;
            itemInfo.effect = effectPacket;

            matBar.SetWeaponInfo(itemInfo,ele, item, true);

            m_MatBarList.Add(matBar);
            m_ScrollBarPanel.AddBar(barObj, null);

            // Toggling the object off and on makes Unity run its OnDisable and OnEnable handlers
            // again after setup.
            barObj.SetActive(false);
            barObj.SetActive(true);
        }
    }

    /// <summary>
    /// Called with a bar's number. Every bar updates its background against that number, and the
    /// matching bar's bag fills the detail view.
    /// </summary>
    void ClickBar(int in_no)
    {
        m_SelType = in_no - 1;
        foreach (CreateMaterialBar bar in m_MatBarList)
        {
            bar.BackColorCheck(in_no);
            if (bar.MyNo == m_SelType + 1)
            {
                SetDispInfo(bar.BagItem);
            }
        }
    }

    void SetDispInfo(InventoryListResponsePacket.Bag item)
    {
        // Fills the right-hand view: the icon comes from item data, then the typed name, name,
        // element icon, parameter text and slot info come from the weapon's unique info.
        ItemInfoWeaponResponsePacket wepPacket = CreateWindowManager.m_inst.GetWeaponUniqueInfo(item.itemUniqueNo);
        ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        m_DispBar.SetItemIcon(ele);
        CommonUtil.GetWeaponUniqueInfo(item, wepPacket, (uniqueInfos) =>
        {
            m_RightTitleLabel.text = uniqueInfos.nameWithType;
            m_DispBar.NameLabel.text = uniqueInfos.name;
            m_DispBar.ElementIconPath = uniqueInfos.ElementIconPath;
            CommonUtil.WepTypeParamCalc(item, wepPacket, (paramText) => {
                m_DispBar.ParamLabel.text = paramText;
        });
            m_DispBar.CommonParts.SetInfoEx(item, wepPacket.slot_cap, wepPacket.slot_cnt, wepPacket.slot_item_no);
        },true);
        
        // Compares how many conversion items the player holds with the required changecost. With 3
        // held and a cost of 5, the count and description turn red and OK shows the shortage
        // notice.
        int possessionNum = CreateWindowManager.m_inst.GetPossessionNum(
            GlobalResources.GLOBAL_RESOURCES.wepTypeData.changeItemNo);
        ItemElement changeItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(GlobalResources.GLOBAL_RESOURCES.wepTypeData.changeItemNo);
        m_isLowCostItem = (possessionNum < GlobalResources.GLOBAL_RESOURCES.wepTypeData.changecost);
        if (m_isLowCostItem)
        {
            m_MatDispPanel.CountLabel.text = "[FF0000]" + possessionNum.ToString() + "[FFFFFF]";
            m_MatDispPanel.DescText = "[FF0000]" + changeItemElement.jpName + "x" + GlobalResources.GLOBAL_RESOURCES.wepTypeData.changecost + "[FFFFFF]";
        }
        else
        {
            m_MatDispPanel.CountLabel.text = "[FFFFFF]" + possessionNum.ToString() + "[FFFFFF]";
            m_MatDispPanel.DescText = "[FFFFFF]" + changeItemElement.jpName + "x" + GlobalResources.GLOBAL_RESOURCES.wepTypeData.changecost + "[FFFFFF]";
        }
    }

    #region FocusManage
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.NORMAL, gameObject);
        // Submitting on a bar hands focus to the detail group. Other objects are ignored here.
        m_FocusCom.onSubmitKeyAction = submitted =>
        {
            //★ここのOnSubmitの処理は、コンポーネントをセットした側に持たせている為、ここに処理を実装してください。
            if (submitted != null)
            {
                switch (submitted.name)
                {
                    case "CreateMaterialBar":
                        //装備武器リストが選択された時は、武器ステータス部へフォーカスをセットする
                        m_RightFocusCom.enabled = true;
                        break;
                }
            }
        };

        m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus(GetRightFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.NORMAL, gameObject);
        m_RightFocusCom.onCancelKeyAction = () =>
        {
            //ステータス部でキャンセルされた時
            m_RightFocusCom.enabled = false;
        };
        // The detail group starts disabled. Only a submit on a bar enables it, and its own cancel
        // disables it again.
        m_RightFocusCom.enabled = false;

        // Cancel in the list group moves the selection to the back button's parent instead of
        // leaving the screen.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// Holds the bars in list order, then the back button's parent object. Init passes this list
    /// again after the bars are rebuilt.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        foreach (CreateMaterialBar mat in m_MatBarList)
        {
            list.Add(mat.gameObject);
        }
        list.Add(m_BackButtonLabel.transform.parent.gameObject);
        return list;
    }

    /// <summary>
    /// Detail group: the material panel's focus objects, followed by the OK button's parent.
    /// </summary>
    List<GameObject> GetRightFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.AddRange(m_MatDispPanel.GetFocusObjList());
        list.Add(m_OKButtonLabel.transform.parent.gameObject);
        return list;
    }
    #endregion

}
