/*
 * Hosts the copper-coin lottery screen. Create builds it under the 2D UI root and keeps the
 * caller's result callback, and Awake shows a notice once per device. ShowResultWindow hides the
 * caller's window while the result window is open, then restores it and runs the optional callback
 * once the result window is destroyed.
 */
using UnityEngine;
using System;
using System.Collections;

public class CopperCoinGashaManager : WindowManager {
	private static readonly string RESOURCE_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaManager";

	private static readonly string FIRST_FLAG_DATA_NAME = "CopperCoinGashaFirstOpenFlag";

	// ========================================
	//		SerializeField
	// ========================================
	[SerializeField]
	private GameObject m_gasha_window = null;

	// ========================================
	//		Create
	// ========================================
	public static CopperCoinGashaManager Create(Action<GameConstants.WindowResult> result) {
		CopperCoinGashaManager manager = CommonApiBase.CreateUi ("UI Root (2D)", RESOURCE_PATH).GetComponent<CopperCoinGashaManager>();
		manager.m_result = result;
		// the prefab's gacha window runs the screen
		manager.m_gasha_window.GetComponent<CopperCoinGashaWindow>();
		manager.transform.localPosition = Vector3.zero;
		return manager;
	}

	// ========================================
	//		Open
	// ========================================
	public void ShowResultWindow(GameObject client_window, GameGachaDoResponse res) {
		StartCoroutine (CreateResultWindow (client_window, res, null));
	}

	public void ShowResultWindow(GameObject client_window, GameGachaDoResponse res, Action call_back) {
		StartCoroutine (CreateResultWindow (client_window, res, call_back));
	}

	// ========================================
	//		MonoBehaviourMessage
	// ========================================
	void Awake() {
		// The flag is set before the notice is shown, so the notice appears only on the first
		// open, however it is dismissed.
		int first_open = PlayerPrefs.GetInt (FIRST_FLAG_DATA_NAME, 0);
		if (first_open == 0) {
			PlayerPrefs.SetInt (FIRST_FLAG_DATA_NAME, 1);

			ShowOKWindow (m_gasha_window, StringTable.GetStringTable((StringTable.TableData)4037), StringTable.GetStringTable((StringTable.TableData)4038));
		}
	}

	// ========================================
	//		Private
	// ========================================
	private IEnumerator CreateResultWindow(GameObject client_window, GameGachaDoResponse res, Action call_back) {
		client_window.SetActive (false);

		GameObject window = CopperCoinGashaResultWindow.Create (res, this).gameObject;
		// Polls once per frame. A destroyed Unity object compares equal to null, so the loop ends
		// when the result window destroys itself from its OK button or back key.
		while (window != null) {
			yield return 0;
		}

		client_window.SetActive (true);

		if (call_back != null) {
			call_back.Invoke ();
		}
	}
}
