/*
 * Shows a confirmation window for merging pets and carries out the merge when the player confirms.
 * Create instantiates the prefab and then calls Init, which relies on Awake having already created
 * the material uid list, set the fixed labels and built keyboard focus. Pressing the synthesis
 * button runs a coroutine that sends the merge request and, on success, reloads the pet list,
 * opens the result window and hides this one. The result window's callback later reports
 * CONVERGED_WINDOW and destroys this window, while cancel and the back key report SUB_WINDOW at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class PetSynthesisConfirmWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_SynthesisButtonLabel;
    [SerializeField]
    private UILabel m_CancelButtonLabel;
    [SerializeField]
    private UILabel m_BaseTextLabel;
    [SerializeField]
    private UILabel m_MaterialPetTextLabel;
    [SerializeField]
    private UILabel m_CostTextLabel;
    [SerializeField]
    private UILabel m_CostLabel;
    [SerializeField]
    private UILabel m_TextLabel;
    [SerializeField]
    private SynthesisPetBar m_BasePetBar;
    [SerializeField]
    private ItemDescPanel m_MaterialPetDescPanel;

    PetData m_BasePetData;
    /// <summary>
    /// Uids sent to the server as merge materials; only Init fills it, and only with pets found in
    /// the pet table.
    /// </summary>
    List<long> m_MatPetUidList;

    UIFocusableComponent m_FocusCom;
    System.Action<GameConstants.WindowResult> m_Result;
    public static PetSynthesisConfirmWindow Create(System.Action<GameConstants.WindowResult> result, PetData data, List<PetData> list, int exp, string cost)
    {
        var ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetSynthesisConfirmWindow").GetComponent<PetSynthesisConfirmWindow>();
        // Init runs after creation, so it needs the list allocated in Awake.
        ui.Init(result, data, list, exp, cost);
        return ui;
    }
    void Init(System.Action<GameConstants.WindowResult> result, PetData data, List<PetData> list, int exp, string cost)
    {
        m_Result = result;
        m_BasePetData = data;
        m_BasePetBar.PetData = data;
        // The bar works out the projected level from the base pet and the exp this merge will add.
        m_BasePetBar.CalculateSynthesisLv(exp);
        m_CostLabel.text = cost;
        foreach (var d in list)
        {
            PetsElement pet = GlobalResources.GLOBAL_RESOURCES.petsData.find(d.pet_no);
            // A material whose pet_no is missing from the table is skipped entirely. With three
            // materials and one unknown, two lines are listed and two uids are sent.
            if (pet == null) continue;
            // Appends one "name LvN" line per material to the panel's existing text.
            m_MaterialPetDescPanel.DescText = m_MaterialPetDescPanel.DescText + pet.pet_name +" Lv"+ d.st_lv + "\n";
            m_MatPetUidList.Add(d.pet_uid);
        }
    }
    protected override void Awake()
    {
        base.Awake();
        m_MatPetUidList = new List<long>();
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0008);
        m_SynthesisButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0003);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
        m_BaseTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0013);
        m_MaterialPetTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0014);
        m_CostTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0015);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0016);
        SetFocus();
    }
    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine so the click handler can wait on the server calls.
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "SynthesisButton":

                CommonUtilBase.CreateConnectDialog();

                // Starts as a general error, so if the callback never sets it the generic error
                // branch runs.
                var apiRes = ServerApiResult.MelnozoApiGeneralError;
                var isGreatSuccess = false;
                yield return CommonApi.PetMixStart((result, critical_suc) =>
                {
                    apiRes = result;
                    isGreatSuccess = critical_suc;
                }
                , m_BasePetData.pet_uid, m_MatPetUidList.ToArray());
                if (apiRes == ServerApiResult.MelnozoApiSuccess)
                {
                    // Falls back to the pre-merge data if the reloaded list has no pet with the
                    // base uid.
                    var after_pet = m_BasePetData;
                    yield return CommonApi.PetListingStart((PetData[] pets) =>
                    {
                        foreach (var pet in pets)
                        {
                            if (m_BasePetData.pet_uid == pet.pet_uid)
                            {
                                after_pet = pet;
                                break;
                            }
                        };
                    });
                    CommonUtilBase.DeleteConnectDialog();
                    // Closing the result window is what reports CONVERGED_WINDOW to the caller and
                    // destroys this window.
                    PetSynthesisResultWindow.Create((res) =>
                    {
                        m_Result(GameConstants.WindowResult.CONVERGED_WINDOW);
                        Destroy(gameObject);
                    }, m_BasePetData, after_pet, isGreatSuccess);
                    if (isGreatSuccess)
                    {
                        EffectManager.inst.StartExcellentSuccessEffect();
                    }
                    else
                    {
                        EffectManager.inst.StartSuccessEffect();
                    }
                    UISoundManager.PlaySound(UISoundManager.SoundType.BuildUp);
                    // Hidden rather than destroyed, because the result window's callback still
                    // calls m_Result and destroys this object.
                    gameObject.SetActive(false);
                }
                else if (apiRes == ServerApiResult.MelnozoApiLock_DupAppError)
                {
                    // The lock or duplicate error shows STR0011. This window stays open, so the
                    // player can try again or cancel.
                    OkWindowExec.Create((res) =>
                    {

                    }, StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0009), StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0011));
                }
                else
                {
                    // Every other server result shows the generic STR0010 message.
                    OkWindowExec.Create((res) =>
                    {

                    }, StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0009), StringTable.GetStringTable(StringTable.TableData.PETSYSTEM_STR0010));
                }
                // Reached on every branch, so the connect dialog is also removed after an error.
                CommonUtilBase.DeleteConnectDialog();
                break;
            case "CancelButton":
                m_Result(GameConstants.WindowResult.SUB_WINDOW);
                Destroy(gameObject);
                break;
        }
    }
    public override void OnBackKey()
    {
        // While an overlay window exists, the back key is ignored so this window is not closed
        // underneath it.
        if (OverlayUiPanelControl.isExist) return;
        m_Result(GameConstants.WindowResult.SUB_WINDOW);
        Destroy(gameObject);
    }
    
    void SetFocus()
    {
        // Focus moves up and down in this order: material panel entries, then the synthesis
        // button, then the cancel button.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UpDpwn, gameObject);
        m_FocusCom.onCancelKeyAction = () =>
        {
            // The cancel key only moves focus to the cancel button's parent object. Closing still
            // needs a click or the back key.
            m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
        };
    }
    List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();
        list.AddRange(m_MaterialPetDescPanel.GetFocusObjList());
        list.Add(m_SynthesisButtonLabel.transform.parent.gameObject);
        list.Add(m_CancelButtonLabel.transform.parent.gameObject);
        return list;
    }


}
