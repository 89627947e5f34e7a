/*
 * Opens pop-up windows over a calling screen and restores that screen when they close. Each public
 * Show method starts a coroutine that may deactivate the calling screen, creates the pop-up, waits
 * frame by frame until the pop-up's GameObject goes inactive, destroys it, reactivates the screen
 * and then runs the optional callback. The manager is itself a UI prefab built by Create, which
 * stores a result callback that CloseUI fires once before destroying the manager. Each Show call
 * starts its own coroutine, so several pop-ups can be waiting at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class WindowManager : MonoBehaviour {
    /// <summary>
    /// Set once by Create and invoked only by CloseUI, with CLOSE, just before this manager
    /// destroys itself.
    /// </summary>
    protected System.Action<GameConstants.WindowResult>	m_result;

    /// <summary>
    /// ウィンドウ管理作成
    /// </summary>
    public static WindowManager Create(System.Action<GameConstants.WindowResult> result, string resource_path) {
        // CreateUi builds the prefab at resource_path under the "UI Root (2D)" root, and
        // GetComponent is used on the result directly, so the prefab must carry a WindowManager.
        WindowManager manage = CommonApiBase.CreateUi("UI Root (2D)", resource_path).GetComponent<WindowManager>();
        manage.m_result = result;
        return manage;
    }

    /// <summary>
    /// OKウインドウ作成
    /// </summary>
    public void ShowOKWindow(GameObject client_window, string title_text, string message_text) {
        // Overloads without z pass false for the keep-visible flag, so the calling screen is
        // hidden while the pop-up is open and the pop-up sits at z 0. Overloads with z keep the
        // screen visible and place the pop-up at that depth.
        StartCoroutine(this.CreateOKWindow(client_window, title_text, message_text, false, 0.0f));
    }
    public void ShowOKWindow(GameObject client_window, string title_text, string message_text, System.Action call_back) {
        StartCoroutine(this.CreateOKWindow(client_window, title_text, message_text, false, 0.0f, call_back));
    }
    public void ShowOKWindow(GameObject client_window, string title_text, string message_text, float z) {
        StartCoroutine(this.CreateOKWindow(client_window, title_text, message_text, true, z));
    }
    public void ShowOKWindow(GameObject client_window, string title_text, string message_text, float z, System.Action call_back) {
        StartCoroutine(this.CreateOKWindow(client_window, title_text, message_text, true, z, call_back));
    }

    /// <summary>
    /// YESNOウインドウ作成
    /// </summary>
    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text) {
        // When no labels are given, the yes and no buttons get the KOZENI_YES and KOZENI_NO texts
        // from the string table.
        StartCoroutine(this.CreateYesNoWindow(client_window, title_text, message_text, false, 0.0f, null, StringTable.GetStringTable(StringTable.TableData.KOZENI_YES), StringTable.GetStringTable(StringTable.TableData.KOZENI_NO)));
    }
    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, System.Action<bool> call_back) {
        StartCoroutine(this.CreateYesNoWindow(client_window, title_text, message_text, false, 0.0f, call_back, StringTable.GetStringTable(StringTable.TableData.KOZENI_YES), StringTable.GetStringTable(StringTable.TableData.KOZENI_NO)));
    }
    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, float z) {
        StartCoroutine(this.CreateYesNoWindow(client_window, title_text, message_text, true, z, null, StringTable.GetStringTable(StringTable.TableData.KOZENI_YES), StringTable.GetStringTable(StringTable.TableData.KOZENI_NO)));
    }
    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, float z, System.Action<bool> call_back) {
        StartCoroutine(this.CreateYesNoWindow(client_window, title_text, message_text, true, z, call_back, StringTable.GetStringTable(StringTable.TableData.KOZENI_YES), StringTable.GetStringTable(StringTable.TableData.KOZENI_NO)));
    }
    public void ShowYesNoWindow(GameObject client_window, string title_text, string message_text, float z, System.Action<bool> call_back, string yes_text, string no_text) {
        StartCoroutine(this.CreateYesNoWindow(client_window, title_text, message_text, true, z, call_back, yes_text, no_text));
    }

    /// <summary>
    /// StatusWindow作成
    /// </summary>
    public void ShowStatusWindow(GameObject client_window, int item_no) {
        // Unlike the other pop-ups, the status window has no depth or keep-visible option, so the
        // calling screen is always hidden.
        StartCoroutine(this.CreateStatusWindow(client_window, item_no));
    }

    /// <summary>
    /// 固定ウィンドウ作成
    /// </summary>
    public void ShowWindow(GameObject client_window, string resource_path, float z) {
        StartCoroutine(this.CreateWindow(client_window, resource_path, true, z));
    }
    public void ShowWindow(GameObject client_window, string resource_path) {
        StartCoroutine(this.CreateWindow(client_window, resource_path, false, 0.0f));
    }

    //クローズ
    public void CloseUI() {
        // Destroying the GameObject also stops this manager's coroutines, so any pop-up still
        // waiting is neither destroyed by them nor followed by reactivating its calling screen.
        m_result(GameConstants.WindowResult.CLOSE);
        Destroy(gameObject);
    }

    /// <summary>
    /// OKウインドウ作成
    /// </summary>
    protected IEnumerator CreateOKWindow(GameObject client_window, string title_text, string message_text, bool is_manage_window_active, float z, System.Action call_back = null)
    {
        if(!is_manage_window_active) {
            client_window.gameObject.SetActive(false);
        }

        GameObject window = CopperCoinGashaOKWindow.Create(title_text, message_text, z).gameObject;
        // Polls once per frame until the pop-up's GameObject is deactivated. The pop-up is
        // destroyed only here, after that.
        while(window.activeSelf) {
            yield return 0;
        }

        GameObject.Destroy(window);
        // The calling screen is reactivated even when it was never hidden. The callback runs only
        // after this, so it sees the screen active again.
        client_window.gameObject.SetActive(true);

        if (call_back != null)
        {
            call_back();
        }
    }

    /// <summary>
    /// YESNOウインドウ作成
    /// </summary>
    protected IEnumerator CreateYesNoWindow(GameObject client_window, string title_text, string message_text, bool is_manage_window_active, float z, System.Action<bool> call_back = null,string yes_text="",string no_text = "")
    {
        if(!is_manage_window_active) {
            client_window.gameObject.SetActive(false);
        }

        // Stays false unless the pop-up invokes the delegate, so a window closed without an answer
        // reports false to call_back. A later answer overwrites an earlier one.
        bool result = false;
        GameObject window = CopperCoinGashaYesNoWindow.Create(title_text, message_text, z, delegate(bool res){ result = res; }, yes_text, no_text).gameObject;
        while(window.activeSelf) {
            yield return 0;
        }

        GameObject.Destroy(window);
        client_window.gameObject.SetActive(true);

        if(call_back != null) {
            call_back(result);
        }
    }

    /// <summary>
    /// StatusWindow作成
    /// </summary>
    protected IEnumerator CreateStatusWindow(GameObject client_window, int item_no)
    {
        client_window.gameObject.SetActive(false);
        GameObject window = CopperCoinGashaStatusWindow.Create(item_no).gameObject;
        while(window.activeSelf) {
            yield return 0;
        }

        GameObject.Destroy(window);
        client_window.gameObject.SetActive(true);
    }

    /// <summary>
    /// 固定ウィンドウ作成
    /// </summary>
    protected IEnumerator CreateWindow(GameObject client_window, string resource_path, bool is_manage_window_active, float z)
    {
        if(!is_manage_window_active) {
            client_window.gameObject.SetActive(false);
        }

        GameObject window = CommonApiBase.CreateUi("UI Root (2D)", resource_path);
        Vector3 p = window.transform.localPosition;
        // Only z is replaced, and x and y keep the prefab's position. The overload without z sets
        // z to 0.
        window.transform.localPosition = new Vector3(p.x, p.y, z);        
        while(window.activeSelf) {
            yield return 0;
        }

        GameObject.Destroy(window);
        client_window.gameObject.SetActive(true);
    }
}
