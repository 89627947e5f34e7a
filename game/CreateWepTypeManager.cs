/*
 * Runs the weapon type conversion flow. Init hides the calling window and builds the weapon
 * select, type select and confirm windows under the UI root, and only the weapon select stays
 * visible. Those windows call back through the static inst to swap screens. Each swap hides
 * whichever window m_NowWindow tracks, shows and re-initializes the target, then records it. Close
 * refreshes data behind a connect dialog, restores the caller, reports OK through the stored
 * callback and destroys all four objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateWepTypeManager : MonoBehaviour
{
    private CreateWepConfirmWindow m_WepConfirm;
    private CreateWepSelectWindow m_WepSelect;
    private CreateWepTypeSelectWindow m_WepTypeSelect;
    private GameObject m_PreWindow;
    private GameObject m_NowWindow;
    private System.Action<GameConstants.WindowResult> m_Func;

    /// <summary>
    /// Set in Awake and cleared in Close. The child windows call through it, so it must be set
    /// before any of them is used.
    /// </summary>
    public static CreateWepTypeManager inst;

    void Awake()
    {
        inst = this;
    }
    
    public void Init(GameObject preWindow, System.Action<GameConstants.WindowResult> dst)
    {
        m_Func = dst;
        //元画面を消す
        m_PreWindow = preWindow;
        m_PreWindow.SetActive(false);
        CreateWindow();
    }

    void CreateWindow()
    {
        m_WepSelect = CommonApiBase.CreateUi(
            GameConstants.UI_ROOT_PATH,
            "ui/CreateWindow/CreateWepSelectWindow").GetComponent<CreateWepSelectWindow>();
        m_WepSelect.Init();

        m_WepTypeSelect = CommonApiBase.CreateUi(
            GameConstants.UI_ROOT_PATH,
            "ui/CreateWindow/CreateWepTypeSelectWindow").GetComponent<CreateWepTypeSelectWindow>();
        m_WepTypeSelect.gameObject.SetActive(false);

        m_WepConfirm = CommonApiBase.CreateUi(
            GameConstants.UI_ROOT_PATH,
            "ui/CreateWindow/CreateWepConfirmWindow").GetComponent<CreateWepConfirmWindow>();
        m_WepConfirm.gameObject.SetActive(false);

        m_NowWindow = m_WepSelect.gameObject;
    }

    public void ChangeWepSelect()
    {
        m_NowWindow.SetActive(false);
        m_WepSelect.gameObject.SetActive(true);
        m_WepSelect.Init();
        m_NowWindow = m_WepSelect.gameObject;
    }

    public void ChangeTypeSelect(InventoryListResponsePacket.Bag item, bool isUpdate)
    {
        m_NowWindow.SetActive(false);
        m_WepTypeSelect.gameObject.SetActive(true);
        m_WepTypeSelect.Init(item, isUpdate);
        m_NowWindow = m_WepTypeSelect.gameObject;
    }

    public void ChangeConfirm(InventoryListResponsePacket.Bag orgItem, InventoryListResponsePacket.Bag item)
    {
        m_NowWindow.SetActive(false);
        m_WepConfirm.gameObject.SetActive(true);
        m_WepConfirm.Init(orgItem, item);
        m_NowWindow = m_WepConfirm.gameObject;
    }

    /// <summary>
    /// Must run as a coroutine. The data refresh finishes before the caller window reappears, and
    /// inst is cleared before this object is destroyed, so any later call through inst finds null.
    /// </summary>
    public IEnumerator Close()
    {
        CommonUtilBase.CreateConnectDialog();
        yield return CreateWindowManager.m_inst.InitExec();
        CommonUtilBase.DeleteConnectDialog();

        m_PreWindow.SetActive(true);
        m_Func.Invoke(GameConstants.WindowResult.OK);

        // 開放
        inst = null;
        GameObject.Destroy(m_WepConfirm.gameObject);
        GameObject.Destroy(m_WepSelect.gameObject);
        GameObject.Destroy(m_WepTypeSelect.gameObject);
        
        GameObject.Destroy(this.gameObject);
    }
}
