/*
 * Opens the party windows as one group. Awake records itself in the static m_inst, hides the main
 * UI, and creates the menu window when the party manager has no leader info, otherwise the info
 * window. The delete methods restore the main UI and tear down their window and this manager, and
 * OnDestroy clears the shared references.
 */
using UnityEngine;

/// <summary>
/// パーティウィンドウ群のマネージャー
/// </summary>
public class PartyWindowManager : MonoBehaviour
{
	private PartyManager	partyManager;
	[HideInInspector]
	public PartyMenuWindow	PartyMenu;
	[HideInInspector]
	public PartyInfoWindow	PartyInfo;
	public static PartyWindowManager	m_inst;

	/// <summary>
	/// 生成
	/// </summary>
	/// <returns></returns>
	public static GameObject Create()
	{
		return Instantiate(Resources.Load("ui/PartyWindow/PartyWindowManager")) as GameObject;
	}

	void Awake()
	{
		m_inst = this;

		// 他のUIを出されるとバグるから
		UIManager.MainUIVisible = false;

		partyManager = PartyManager.inst;
		// パーティリーダかどうか
		if( partyManager.leaderInfo == null ) {
			// メニュー出す
			PartyMenu = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartyMenuWindow").GetComponent<PartyMenuWindow>();

		} else {
			// 情報出す
			PartyInfo = CommonApiBase.CreateUi("UI Root (2D)", "ui/PartyWindow/PartyInfoWindow").GetComponent<PartyInfoWindow>();
		}
	}

	/// <summary>
	/// 全ウィンドウを破棄(メインUI他を有効にして)
	/// </summary>
	public void PartyMenuAllDelete()
	{
		UIManager.MainUIVisible = true;
		if (PartyMenu != null) {
			DestroyImmediate(PartyMenu.gameObject);
		}
		// DestroyImmediate runs OnDestroy at once, so m_inst is already null when this call
		// returns.
		DestroyImmediate(this.gameObject);
	}

	/// <summary>
	/// 情報ウィンドウを破棄(メインUI他を有効にして)
	/// </summary>
	public void PartyInfoAllDelete()
	{
		UIManager.MainUIVisible = true;
		if (PartyInfo != null) {
			DestroyImmediate(PartyInfo.gameObject);
		}
		DestroyImmediate(this.gameObject);
	}
	
	void OnDestroy()
	{
		m_inst = null;
		partyManager = null;
		PartyMenu = null;
		PartyInfo = null;
	}
}
