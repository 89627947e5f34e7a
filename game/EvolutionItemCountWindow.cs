/*
 * Shows a count picker for one inventory stack, then either destroys that many items on the server
 * (Destroy) or moves them out of the reward inventory (Drawer). Create instantiates the prefab and
 * calls Init, which sets the title, the OK label and the panel's side by type, and then calls
 * SetInfo to load the item description and reset the count. The chosen amount lives in m_NowCount
 * and is kept between 1 and the stack size by button taps (NumberChange), by hold-to-repeat
 * (OnPressTask, Update, CountPress) and by typed input (CountCheck). The OK button runs the
 * matching server coroutine and shows a result dialog whose close fires m_Result with NEXT and
 * destroys the panel; Cancel and the back key fire CANCEL instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EvolutionItemCountWindow : UiPanelControl {
    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_OkButtonLabel;
    [SerializeField] private UILabel m_CancelButtonLabel;
    [SerializeField] private UILabel m_NumberTextLabel;

    [SerializeField] private UILabel m_ItemNameLabel;
    [SerializeField] private UILabel m_ItemDetailLabel;
    [SerializeField] private UILabel m_ItemEffectLabel;
    [SerializeField] private UISprite m_ElementIcon;
    [SerializeField] private UIGrid m_RankRoot;
    [SerializeField] private UILabel m_SlashLabel;

    [SerializeField] private InputCheck m_CountInput;
    [SerializeField] private GameObject m_UpButton;
    [SerializeField] private GameObject m_DownButton;
    [SerializeField] private Transform m_itemIconRoot;

    /// <summary>
    /// A tap, and the first 1.5 seconds of a hold, step the count every 0.25 s; after that a hold
    /// steps every 0.05 s. Holding for 2 s therefore gives about 6 steps, then about 10 more in the
    /// last half second.
    /// </summary>
    private readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
    private readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;
    private readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;

    /// <summary>
    /// m_CountTime is the time since the last auto step, m_SpeadUpTime is the time since the hold
    /// began, and m_IntervalTime is the current step interval; OnClickTask and OnPressTask reset
    /// all three.
    /// </summary>
    private float m_CountTime;
    private float m_SpeadUpTime;
    private float m_IntervalTime;

    /// <summary>
    /// m_PressFlag is true while Up or Down is held so that Update repeats the step, m_UpDownFlag
    /// holds the direction (true means up), and m_NowCount is the amount sent to the server.
    /// </summary>
    private bool m_PressFlag;
    private bool m_UpDownFlag;
    private int m_NowCount;

    private UIFocusableComponent m_FocusCom;

    [SerializeField] GameObject m_BarWindow;

    private InventoryListResponsePacket.Bag m_Bag;
    private ItemElement element;

    /// <summary>
    /// Holds the yes/no or result dialog that is currently open; OnBackKey does nothing while it is
    /// set, and Unity's null check treats it as empty again once the object is destroyed.
    /// </summary>
    private GameObject dialog { get; set; }
    /// <summary>
    /// Invoked with NEXT after a result dialog is closed, or with CANCEL from Cancel or the back
    /// key, in each case just before the panel destroys itself.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result;
    protected ItemBarCommonParts CommonParts;
    private ItemIcon m_itemIcon;

    /// <summary>
    /// Chooses the labels and screen side in Init and the server flow run by the OK button.
    /// </summary>
    public enum Type {
        Destroy,
        Drawer
    }
    private Type m_WindowType;

    /// <summary>
    /// Init needs m_itemIcon, m_FocusCom and CommonParts, which Awake prepares, because SetInfo
    /// uses them right away.
    /// </summary>
    public static EvolutionItemCountWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag, Type type) {
        var itemCount = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonController/EvolutionItemCountWindow").GetComponent<EvolutionItemCountWindow>();
        itemCount.Init(res, in_bag, type);
        return itemCount;
    }

    /// <summary>
    /// The Destroy window sits on the left and the Drawer window on the right: with UIRootWidth
    /// 1280 the x position is -640 + 265 = -375 or 640 - 265 = 375.
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag, Type type) {
        m_Result = res;
        m_Bag = in_bag;
        m_WindowType = type;

        if(m_WindowType == Type.Destroy) {
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GenericDestruction);
            m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GenericItemDestructionBtn);

            var pos = transform.localPosition;

            transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + 265, pos.y, pos.z);
        } else {
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EvoRewardRemovalInit);
            // The item is looked up here only to choose between the pet and material wording for
            // OK; SetInfo looks it up again.
            element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);
            if (element.isPet)
            {
                m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EvoRewardPetRemovalBtn);
            } else
            {
                m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EvoRewardMaterialRemovalBtn);
            }            

            var pos = transform.localPosition;

            transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 265, pos.y, pos.z);
        }

        SetInfo(m_Bag);
    }

    /// <summary>
    /// Sets the labels that do not depend on the item, builds the icon and rank parts, and
    /// registers focus navigation once for the panel's lifetime.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GenericCancel);
        m_NumberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.GenericNoSelectionNumber);


        m_itemIcon = ItemIcon.Create(m_itemIconRoot);

        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

        SetFocus();
    }

    /// <summary>
    /// The connect dialog stays up until the description callback deletes it. The count always
    /// restarts at the full stack.
    /// </summary>
    public void SetInfo(InventoryListResponsePacket.Bag in_Bag) {
        CommonUtilBase.CreateConnectDialog();
       
        m_Bag = in_Bag;
        element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);

        m_itemIcon.SetItemInfo(element);

        // The callback runs when the description is ready, so the labels may fill in after the
        // count buttons below are already set.
        StartCoroutine(ItemDescription.SetDescription(m_Bag, 0, (ItemDescription.ItemDescInfo dec) => {
            // Pets show the item's own description followed by two blank lines instead of the
            // generated desc text.
            if (element.isPet) {
                m_ItemDetailLabel.text = element.jpDescription + "\n\n";
            } else {
                m_ItemDetailLabel.text = dec.desc;
            }

            m_ItemNameLabel.text = dec.name;
            m_ItemEffectLabel.text = dec.param;
            CommonParts.SetDescription(dec);
            // The element icon is hidden whenever the description gives no attribute icon name.
            if (dec.attIconName != string.Empty) {
                m_ElementIcon.enabled = true;
                m_ElementIcon.spriteName = dec.attIconName;
            } else {
                m_ElementIcon.enabled = false;
            }
            // The bar window's collider is turned on only when the scaled detail text is taller
            // than the window's y scale minus 10. With a window scale of 300, a text height of 290
            // leaves it off and a height of 295 turns it on.
            if (m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y <= m_BarWindow.transform.localScale.y - 10) {
                m_BarWindow.GetComponent<Collider>().enabled = false;
            } else {
                m_BarWindow.GetComponent<Collider>().enabled = true;
            }

            CommonUtilBase.DeleteConnectDialog();
        }));

        // The stack starts at its maximum, so Up is hidden; Down is shown only when the stack
        // holds more than one item.
        m_NowCount = m_Bag.itemCount;
        m_CountInput.text = m_NowCount.ToString();

        CommonUtilBase.SetActiveRecursively(m_UpButton, false);
        if (m_NowCount > 1) {
            CommonUtilBase.SetActiveRecursively(m_DownButton, true);
        } else {
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);
        }
        m_CountTime = 0;
        m_SpeadUpTime = 0;
        // Re-registers the focus targets because the Up and Down buttons may have been shown or
        // hidden.
        m_FocusCom.SetParts(GetFocusObjList(), true);

    }

    //アイテム破壊
    IEnumerator ItemDestroy() {
        // Opens a modal yes/no box naming the item and the chosen count, and continues only if the
        // player confirms.
        dialog = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
        var ynw = dialog.AddComponent<YesNoWindow>();
        ynw.SetModal();
        ynw.SetText(StringTable.GetStringTable(StringTable.TableData.GenericDestruction), string.Format(StringTable.GetStringTable(StringTable.TableData.DestructionCheckDialogMainBody) + "\n" + StringTable.GetStringTable(StringTable.TableData.DestructionCheckDialogDetailBody), element.jpName + " x" + m_NowCount));
        ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.GenericYes), StringTable.GetStringTable(StringTable.TableData.GenericNo));
        // The coroutine waits one frame at a time until the yes/no window deactivates itself.
        while (dialog.activeSelf) {
            yield return null;
        }

        // The answer is read before DestroyImmediate, because the component goes away with the
        // dialog.
        bool isFlag = ynw.m_result;
        DestroyImmediate(dialog);

        if (isFlag == true) {
            CommonUtilBase.CreateConnectDialog();
            
            InventoryDumpResponsePacket resPacket = null;
            // Waits for the dump exchange; resPacket is only filled in through this callback. The
            // count is cast to short for the request.
            yield return NetManager.inst.ExchangePacket<InventoryDumpResponsePacket>(dumpResult => {
                resPacket = dumpResult;
            }, new InventoryDumpRequestPacket(m_Bag.itemUniqueNo, (short)m_NowCount));

            // Item kind 1 updates shortcuts by item number and equipment updates them by unique
            // number; other items skip the update.
            if(element.itemKind == 1)
            {
                yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_Bag.itemNo);

            } else if(element.isEquipItem)
            {
                yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_Bag.itemUniqueNo);

            }

            CommonUtilBase.DeleteConnectDialog();
            // The panel is hidden, not destroyed, so that it can still run m_Result from the
            // result dialog's callback before destroying itself.
            CommonUtilBase.SetActiveRecursively(gameObject, false);

            // Each handled result opens an OK window with its own message. A result code not
            // listed here opens no dialog.
            switch (resPacket.inResult) {
                case InventoryDumpResponsePacket.Result.SUCCESS:
                    dialog = OkWindowExec.Create((bool res) => {
                        m_Result(GameConstants.WindowResult.NEXT);
                        Destroy(gameObject);
                    }, StringTable.GetStringTable(StringTable.TableData.GenericDestruction), string.Format(StringTable.GetStringTable(StringTable.TableData.SuccessfullyDestroyedDialog), "「" + element.jpName + " x" + m_NowCount + "」\n")).gameObject;
                    break;
                case InventoryDumpResponsePacket.Result.UNKNOWN_ERROR:
                    dialog = OkWindowExec.Create((bool res) => {
                        m_Result(GameConstants.WindowResult.NEXT);
                        Destroy(gameObject);
                    }, StringTable.GetStringTable(StringTable.TableData.GenericDestruction), StringTable.GetStringTable(StringTable.TableData.UnknownErrorMainBody)).gameObject;
                    break;
                case InventoryDumpResponsePacket.Result.PARAM_ERROR:
                    dialog = OkWindowExec.Create((bool res) => {
                        m_Result(GameConstants.WindowResult.NEXT);
                        Destroy(gameObject);
                    }, StringTable.GetStringTable(StringTable.TableData.GenericDestruction), StringTable.GetStringTable(StringTable.TableData.InventoryDumpParamErrorMainBody)).gameObject;
                    break;
                case InventoryDumpResponsePacket.Result.NOT_FOUND_ERROR:
                    dialog = OkWindowExec.Create((bool res) => {
                        m_Result(GameConstants.WindowResult.NEXT);
                        Destroy(gameObject);
                    }, StringTable.GetStringTable(StringTable.TableData.GenericDestruction), StringTable.GetStringTable(StringTable.TableData.InventoryDumpNotFoundErrorMainBody)).gameObject;
                    break;
                default:
                    break;
            }
        } else {
            yield break;
        }


        yield break;
    }

    //アイテム排除
    IEnumerator ItemDrawer() {
        // Moves m_NowCount items of this stack out of the NORMAL inventory type. s_res starts as
        // ERROR, and ERROR lands in the default case below.
        CommonUtilBase.CreateConnectDialog();

        ServerApiResult s_res = ServerApiResult.ERROR;
        yield return CommonApi.MoveFromGarageStart((moveResult) => { s_res = moveResult; }, InventoryType.NORMAL, m_Bag.itemUniqueNo, m_NowCount);

        CommonUtilBase.DeleteConnectDialog();

        // The item is looked up again from the bag because the success text needs its name.
        element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bag.itemNo);
         

        switch (s_res) {

            // Full inventory and missing object share the main error text, while the upper limit
            // and shortage share the sub text; every error dialog uses the same header as success.
            case ServerApiResult.ERR_EVENT_INVENTORY_FULL:
            case ServerApiResult.ERR_EVENT_INVENTORY_MATERIAL_OBJ_NOT_FOUND:
                dialog = OkWindowExec.Create((bool res) => {
                    m_Result(GameConstants.WindowResult.NEXT);
                    Destroy(gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.EvoRewardSuccessHeader), StringTable.GetStringTable(StringTable.TableData.EvoRewardErrorMainBody)).gameObject;

                break;
            case ServerApiResult.ERR_EVENT_INVENTORY_UPPER_LIMIT:
            case ServerApiResult.ERR_EVENT_INVENTORY_MATERIAL_OBJ_SHORTAGE:
                dialog = OkWindowExec.Create((bool res) => {
                    m_Result(GameConstants.WindowResult.NEXT);
                    Destroy(gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.EvoRewardSuccessHeader), StringTable.GetStringTable(StringTable.TableData.EvoRewardErrorSubBody)).gameObject;

                break;
            case ServerApiResult.SUCCESS:
                string smallWindowBody = string.Empty;

                // Materials report name and count; pets then replace that text with a name-only
                // message.
                smallWindowBody = string.Format(StringTable.GetStringTable(StringTable.TableData.EvoRewardMaterialRemovedBody), element.jpName, m_NowCount);

                if (element.isPet) {
                    smallWindowBody = string.Format(StringTable.GetStringTable(StringTable.TableData.EvoRewardPetRemovedBody), element.jpName);
                }

                //排除成功
                dialog = OkWindowExec.Create((bool res) => {
                    m_Result(GameConstants.WindowResult.NEXT);
                    Destroy(gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.EvoRewardSuccessHeader), smallWindowBody).gameObject;

                break;
            default:
                break;
        }

        yield break;
    }

    //数字変更
    public void NumberChange(bool in_UpDownFlag) {
        // Moves the count by one within 1 to the stack size and hides the button for a limit once
        // it is reached. With a stack of 3 and a count of 2, Up gives 3 and hides Up; Down then
        // shows Up again and gives 2.
        if (in_UpDownFlag) {
            if (m_DownButton.activeInHierarchy == false) {
                CommonUtilBase.SetActiveRecursively(m_DownButton, true);
            }

            if (m_NowCount < m_Bag.itemCount) {
                m_NowCount++;
                m_CountInput.text = m_NowCount.ToString();
                if(m_NowCount == m_Bag.itemCount) {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                }
            } else if (m_UpButton.activeInHierarchy == true) {
                CommonUtilBase.SetActiveRecursively(m_UpButton, false);
            }
        } else {
            if (m_UpButton.activeInHierarchy == false) {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }

            if (m_NowCount > 1) {
                m_NowCount--;
                m_CountInput.text = m_NowCount.ToString();
                if(m_NowCount == 1) {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
            } else if (m_DownButton.activeInHierarchy == true) {
                CommonUtilBase.SetActiveRecursively(m_DownButton, false);
            }
        }
    }

    /// <summary>
    /// Checks typed input against a stack of, say, 5: "3" shows both buttons; "7" is clamped to 5,
    /// which hides Up and shows Down; "0" or "-2" becomes 1, which hides Down. Text that is not a
    /// number resets the count to 1.
    /// </summary>
    public void CountCheck() {
        int inputCount;
        if (int.TryParse(m_CountInput.text, out inputCount)) {
            if (inputCount < m_Bag.itemCount && inputCount > 1) {
                if (m_UpButton.activeInHierarchy == false) {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, true);
                }

                if (m_DownButton.activeInHierarchy == false) {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, true);
                }
            } else {
                if (inputCount >= m_Bag.itemCount) {
                    inputCount = m_Bag.itemCount;
                    if (m_UpButton.activeInHierarchy == true) {
                        CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                    }
                    // A stack of one item is both the maximum and the minimum, so this branch and
                    // the one below both run and leave both buttons hidden.
                    if (m_DownButton.activeInHierarchy == false && inputCount > 1) {
                        CommonUtilBase.SetActiveRecursively(m_DownButton, true);
                    }
                }
                if (inputCount <= 1) {
                    inputCount = 1;
                    if (m_DownButton.activeInHierarchy == true) {
                        CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                    }
                    if (m_UpButton.activeInHierarchy == false && inputCount < m_Bag.itemCount) {
                        CommonUtilBase.SetActiveRecursively(m_UpButton, true);
                    }
                }

            }

            m_NowCount = inputCount;
            m_CountInput.text = m_NowCount.ToString();

        } else {
            m_NowCount = 1;
            m_CountInput.text = m_NowCount.ToString();
            if (m_DownButton.activeInHierarchy == true) {
                CommonUtilBase.SetActiveRecursively(m_DownButton, false);
            }
            if (m_UpButton.activeInHierarchy == false && m_NowCount < m_Bag.itemCount) {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }
        }

    }

    /// <summary>
    /// Runs as a coroutine so that the OK flows can wait on dialogs and server calls.
    /// </summary>
    public override void OnChildClick(GameObject component) {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// ワインドウボタン選択時の処理
    /// </summary> 
    IEnumerator OnClickTask(GameObject component) {
        // Buttons are told apart by GameObject name, so renaming them in the prefab breaks this
        // routing.
        switch (component.name) {
            case ("OkButton"):
                if (m_WindowType == Type.Destroy) {
                    yield return ItemDestroy();
                } else {
                    yield return ItemDrawer();
                }

                break;
            case ("CancelButton"):

                m_Result(GameConstants.WindowResult.CANCEL);
                Destroy(gameObject);
                break;
            // A tap steps the count once and clears the hold state, so a click that arrives after
            // a long press starts again from the normal interval.
            case ("UpButton"):  //上ボタン押下
                m_PressFlag = false;
                m_UpDownFlag = true;
                m_CountTime = 0;
                m_SpeadUpTime = 0;
                m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                NumberChange(m_UpDownFlag);
                break;
            case ("DownButton"):    //下ボタン押下
                m_PressFlag = false;
                m_UpDownFlag = false;
                m_CountTime = 0;
                m_SpeadUpTime = 0;
                m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                NumberChange(m_UpDownFlag);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ワインドウ系ダイアログのバックキー処理
    /// </summary>
    public override void OnBackKey() {
        // Back is ignored while a confirm or result dialog is open, so those dialogs handle it
        // instead.
        if (dialog) {
            return;
        }

        m_Result(GameConstants.WindowResult.CANCEL);
        Destroy(gameObject);
    }

    /// <summary>
    /// Steps happen only while a button is held; the timers themselves are driven by CountPress.
    /// </summary>
    private void Update() {
        if (m_PressFlag == true) {
            CountPress(m_UpDownFlag);
        }
    }

    public override void OnChildPress(GameObject component, bool isPressed) {
        OnPressTask(component, isPressed);
    }

    /// <summary>
    /// Pressing starts a hold at the normal interval in the matching direction, and releasing stops
    /// it.
    /// </summary>
    void OnPressTask(GameObject component, bool isPressed) {
        switch (component.name) {
            case ("UpButton"):  //上ボタン押下検知
                if (isPressed) {
                    m_PressFlag = true;
                    m_UpDownFlag = true;
                    m_CountTime = 0;
                    m_SpeadUpTime = 0;
                    m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                } else {
                    m_PressFlag = false;
                }
                break;
            case ("DownButton"):    //下ボタン押下検知
                if (isPressed) {
                    m_PressFlag = true;
                    m_UpDownFlag = false;
                    m_CountTime = 0;
                    m_SpeadUpTime = 0;
                    m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                } else {
                    m_PressFlag = false;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Uses frame time to count. For example, after 0.25 s held the count steps and m_CountTime
    /// resets; once m_SpeadUpTime passes 1.5 s, every later step comes after only 0.05 s.
    /// </summary>
    private void CountPress(bool in_UpDownFlag) {
        m_CountTime += Time.deltaTime;
        m_SpeadUpTime += Time.deltaTime;
        if (m_CountTime >= m_IntervalTime) {
            NumberChange(in_UpDownFlag);
            m_CountTime = 0;
        }
        if (m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME) {
            m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
        }
    }

    /// <summary>
    /// Horizontal mode moves focus through the targets in the order built by GetFocusObjList.
    /// </summary>
    private void SetFocus() {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
    }

    /// <summary>
    /// The order is the focus path: info window, Up, the input field, Down, OK, then Cancel. The OK
    /// and Cancel targets are the parents of their labels, and Find throws if a named child path is
    /// missing.
    /// </summary>
    private List<GameObject> GetFocusObjList() {
        List<GameObject> objList = new List<GameObject>();

        objList.Add(transform.Find("Disp/InfoWindow").gameObject);
        objList.Add(transform.Find("UpButton").gameObject);
        objList.Add(m_CountInput.gameObject);
        objList.Add(transform.Find("DownButton").gameObject);
        objList.Add(m_OkButtonLabel.transform.parent.gameObject);
        objList.Add(m_CancelButtonLabel.transform.parent.gameObject);

        return objList;
    }
}
