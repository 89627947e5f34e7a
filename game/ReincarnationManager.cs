/*
 * Owns the rebirth screens and switches between them. Start shows a one-time intro dialog, then
 * creates the main, confirmation and count windows, leaving only the main one active. m_nowWindow
 * tracks the window in front, and each Change method hides it before swapping. Opening the
 * confirmation window refreshes status and runs its condition checks behind a connecting dialog
 * before showing it. ReincarnationExc hides the screen, sends the request with the chosen extra
 * item count, refreshes the character on success, shows the result and then destroys everything
 * through Close.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 転生画面のマネージャー
/// </summary>
public class ReincarnationManager : MonoBehaviour {

    /// <summary>転生ウィンドウ</summary>
    private ReincarnationWindow m_reinWindow;
    /// <summary>転生実行前の確認ウィンドウ</summary>
    private ReincarnationConfirmationWindow m_reinConfirmationWindow;
    /// <summary>転生処理ウィンドウ</summary>
    private ReincarnationCountWindow m_reinCountWindow;

    /// <summary>現在開いているウインドウ</summary>
    private GameObject m_nowWindow;

    /// <summary>
    /// Extra cost items sent with the request; set through UseCostItemNum.
    /// </summary>
    private int useCostItemNum;

    public int UseCostItemNum { set { useCostItemNum = value; } }

    /// <summary>
    /// 生成
    /// </summary>
    public static GameObject Create() {
        GameObject managerObject;

        managerObject = new GameObject("ReincarnationManager");
        ReincarnationManager rein = managerObject.AddComponent<ReincarnationManager>();

        return managerObject;
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    private IEnumerator Start() {
        // 転生システムが初めて開かれたかどうか確認
        if (!PlayerPrefs.HasKey("REINCARNATION")) {
            // The key is written as soon as the intro is shown, so it appears only on the first
            // opening.
            PlayerPrefs.SetInt("REINCARNATION", 1);
            OKWindow okw = OKWindow.Create();
            okw.SetModal();
            okw.SetText(StringTable.GetStringTable(StringTable.USER_COLOR_START + 99), StringTable.GetStringTable(StringTable.USER_COLOR_START + 138));
            okw.SetButtonText(StringTable.GetStringTable(StringTable.CHOICE));
            // Polls each frame until the dialog hides itself, then destroys it.
            while (okw.gameObject.activeSelf) {
                yield return null;
            }
            Destroy(okw.gameObject);
        }

        // The windows are built only after the intro closes; all three are kept and toggled rather
        // than recreated.
        m_reinWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReincarnationWindow/ReincarnationWindow").GetComponent<ReincarnationWindow>();
        m_reinWindow.Manager = this;
        m_reinWindow.gameObject.SetActive(true);

        m_reinConfirmationWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReincarnationWindow/ReincarnationConfirmationWindow").GetComponent<ReincarnationConfirmationWindow>();
        m_reinConfirmationWindow.Manager = this;
        m_reinConfirmationWindow.gameObject.SetActive(false);

        m_reinCountWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ReincarnationWindow/ReincarnationCountWindow").GetComponent<ReincarnationCountWindow>();
        m_reinCountWindow.Manager = this;
        m_reinCountWindow.gameObject.SetActive(false);

        // Start yields while the intro is open, so m_nowWindow stays null until this line runs.
        m_nowWindow = m_reinWindow.gameObject;
    }

    /// <summary>
    /// 転生実行用ウィンドウを開く
    /// </summary>
    public void ChangeReincarnationExecWindow() {
        m_nowWindow.SetActive(false);
        // The confirmation window stays hidden here; it is shown only in the CheckCondition
        // callback, once its labels hold real values.
        m_nowWindow = m_reinConfirmationWindow.gameObject;
        StartCoroutine(ChangeReincarnationExecWindowInternal());
    }

    public IEnumerator ChangeReincarnationExecWindowInternal() {
        CommonUtilBase.CreateConnectDialog();
        bool canRein = false;
        // canRein stays false unless the callback runs.
        yield return m_reinConfirmationWindow.CanDoReincarnation(_canRein => canRein = _canRein);

        // もっかい確認して、転生できなけりゃ表示しない
        if (!canRein) {
            CommonUtilBase.DeleteConnectDialog();
            var okw = OKWindow.Create();
            okw.SetText(StringTable.GetStringTable(StringTable.USER_COLOR_START + 99), StringTable.GetStringTable(StringTable.USER_COLOR_START + 107));
            okw.SetButtonText(StringTable.GetStringTable(StringTable.CHOICE));
            while (okw.gameObject.activeSelf) {
                yield return null;
            }
            Destroy(okw.gameObject);
            ChangeReincarnationWindow();
            yield break;
        }
        {
            // The connecting dialog is removed in the callback, after the checks have finished.
            StartCoroutine(m_reinConfirmationWindow.CheckCondition(() => {
                CommonUtilBase.DeleteConnectDialog();
                m_nowWindow.SetActive(true);
            }));
        }
    }


    /// <summary>
    /// 転生画面を開く
    /// </summary>
    public void ChangeReincarnationWindow() {
        m_nowWindow.SetActive(false);
        m_nowWindow = m_reinWindow.gameObject;
        m_nowWindow.SetActive(true);
    }

    /// <summary>
    /// 転生処理実行ウィンドウ
    /// </summary>
    public void ChangeReincarnationCountWindow() {
        m_nowWindow.SetActive(false);

        m_nowWindow = m_reinCountWindow.gameObject;
        m_nowWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// 転生処理の実行
    /// </summary>
    public void ReincarnationExc() {
        StartCoroutine(ReincarnationExce());
    }

    /// <summary>
    /// 転生処理
    /// </summary>
    private IEnumerator ReincarnationExce() {

        // Hiding m_nowWindow first also stops the count window's Update from calling here again.
        m_nowWindow.SetActive(false);
        CommonUtilBase.CreateConnectDialog();

        // Starts as Error, so a missing response is treated as a failure.
        var packetResult = ServerApiResult.Error;

        // The count is clamped to the short range. Example: 40,000 is sent as 32,767.
        yield return CommonApi.ReincarnationExecStart(response => {
            packetResult = response.result;
        }, (short)Mathf.Min(useCostItemNum, short.MaxValue)
        );
        if (packetResult == ServerApiResult.Success) {
            // アイテム、PlayerStatus、ChrStatが転生の影響を受ける。

            // 更新
            InventoryListResponsePacket.Bag[] bagList = new InventoryListResponsePacket.Bag[] { };
            // The bag list and the equipment response are both fetched before the avatar is
            // rebuilt, because SetAvatarTask takes both.
            yield return CommonApi.GetInventoryItemListStart(inventory => { bagList = inventory.inBag; });

            // 見た目を初期化する
            EquipListResponsePacket eqPacket = null;
            yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(equipList => {
                eqPacket = equipList;
            }, new EquipListRequestPacket());
            yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck();
            yield return GameSystem.inst.StartCoroutine(AvatarUtil.SetAvatarTask(PlayerController.inst, eqPacket, bagList));
            yield return GameSystem.inst.StartCoroutine(PlayerController.inst.LoadSkillBoostList());
            // 味方がいないので、自分のHPしか更新されない。
            PlayerController.inst.LifeBarUpdate(false, true);
            // 新規受注クエストリストのリセット
            QuestUtil.ResetNewAcceptQuestList();

        }
        // Runs on both paths, so the connecting dialog is always removed before the result is
        // shown.
        CommonUtilBase.DeleteConnectDialog();

        var okWindow = OKWindow.Create();
        if (packetResult == ServerApiResult.Success) {
            EffectManager.inst.StartSuccessEffect();
            UISoundManager.PlaySound(UISoundManager.SoundType.JobChange);
            okWindow.SetText(StringTable.GetStringTable(StringTable.USER_COLOR_START + 99), string.Format(StringTable.GetStringTable(StringTable.USER_COLOR_START + 120), PlayerController.inst.fieldPlayer.playerName));
        } else {
            okWindow.SetText(StringTable.GetStringTable(StringTable.USER_COLOR_START + 99), StringTable.GetStringTable(StringTable.USER_COLOR_START + 121));
        }
        while (okWindow.gameObject.activeSelf) {
            yield return null;
        }
        Destroy(okWindow.gameObject);
        // Close destroys every window and this manager, so another rebirth needs the screen to be
        // created again.
        Close();
    }

    /// <summary>
    /// ウィンドウを閉じる
    /// </summary>
    public void Close() {
        // The null checks let Close run even before Start has built the windows.
        if (m_reinWindow != null) {
            Destroy(m_reinWindow.gameObject);
        }
        if (m_reinConfirmationWindow != null) {
            Destroy(m_reinConfirmationWindow.gameObject);
        }
        if (m_reinCountWindow != null) {
            Destroy(m_reinCountWindow.gameObject);
        }
        Destroy(this.gameObject);
    }
}
