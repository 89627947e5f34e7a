/*
 * Shows the guardian whose uid was passed to Create, along with the guild's GP, its unspent stat
 * points and its status sheet, and opens the level-up and stat-up windows for it. Start runs
 * ReloadInfo once. ReloadInfo fetches guild info, then all guardians, then the facility list, all
 * under a connect dialog, and then fills the labels. Clicks are ignored from Awake until that
 * first load finishes, and again while a click task runs. Each sub-window hides this one and waits
 * for the sub-window to be destroyed, then shows this one again and reloads so the labels reflect
 * the change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildGuardianRaiseWindow : UiPanelControl {
	[SerializeField] private UILabel	m_TitleLabel = null;
	[SerializeField] private UILabel	m_LvUpButtonLabel = null;
	[SerializeField] private UILabel	m_StatusUpButtonLabel = null;
	[SerializeField] private UILabel	m_CloseButtonLabel = null;
	[SerializeField] private UILabel	m_GPLabel = null;
	[SerializeField] private UILabel	m_StatusPointLabel = null;
	[SerializeField] private UILabel	m_StatusPointNumLabel = null;
	[SerializeField] private ItemDescPanel	m_DescPanel = null;
	[SerializeField] private UISprite	m_LvUpButtonSprite = null;
	[SerializeField] private BoxCollider	m_LvUpButtonCol = null;

	/// <summary>
	/// True while input must be ignored: it is set in Awake, cleared after the first load, and set
	/// again for as long as each click task runs.
	/// </summary>
	private	bool		m_IsClickDisable = false;
	private	long		m_UID;
	private	GuardianData[]	m_GuardianData;
	/// <summary>
	/// Stays null when no fetched guardian has m_UID, and ReloadInfo then stops before filling the
	/// title, the button state and the stats.
	/// </summary>
	private GuardianData?	m_SelectGuardianData;
	private FacilityData[]	m_FacilityDatas;

	private UIFocusableComponent	m_FocusCom = null;

	public static GuildGuardianRaiseWindow Create(long	uid)
	{
		GuildGuardianRaiseWindow	result =
			CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianRaiseWindow" ).GetComponent<GuildGuardianRaiseWindow>();
		// Set after the prefab is instantiated, so m_UID can be read from Start onward but not in
		// Awake.
		result.m_UID = uid;

		return result;
	}
	protected override void Awake() {
		base.Awake();

		m_TitleLabel.text = string.Empty;
		m_LvUpButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_LEVEL_UP );
		m_StatusUpButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_STATUS_UP );
		m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_CLOSE );
		m_StatusPointLabel.text = StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_STATUS_POINT );

		m_GPLabel.text = string.Empty;
		m_StatusPointNumLabel.text = string.Empty;

		m_IsClickDisable = true;

		SetFocus();

	}

	private void	Delete() {
		Destroy( gameObject );
	}
	private IEnumerator Start() {
		yield return ReloadInfo();

		m_IsClickDisable = false;
	}

	public override void OnBackKey()
	{
		if( m_IsClickDisable == false ) {
			Delete();
		}
	}

	public override void OnChildClick(UnityEngine.GameObject component)
	{
		if( m_IsClickDisable == false ) {
			CommonUtilBase.StartCoroutine( OnClickTask(component) );
		}
	}

	/// <summary>
	/// Close destroys the window and returns without clearing the flag, since nothing is left to
	/// click. The two raise buttons wait for their sub-window and the reload before input is
	/// allowed again.
	/// </summary>
	private IEnumerator	OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;

		switch( component.name ) {
			case "CloseButton":
				Delete();
				yield break;
			case "LevelUpButton":
				yield return CommonUtilBase.StartCoroutine( ClickLevelUpButton() );
				break;
			case "StatusUpButton":
				yield return CommonUtilBase.StartCoroutine( ClickStatusUpButton() );
				break;
		}
		m_IsClickDisable = false;
		yield break;
	}

	private IEnumerator	ReloadInfo()
	{
		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.GetGuildInfoStart( (GuildInfo info, GuildMemberInfo[] menbers) => {
			m_GPLabel.text = CommonUtil.GetTextOfMoneyAmount( info.deliveryPoint ) + " GP";
		});

		// Reset before the fetch so that a guardian that disappeared since the last reload leaves
		// the field null instead of holding stale data.
		m_SelectGuardianData = null;
		yield return CommonApi.GuildGuardianGetInfo( (GuardianData[] data) => {
			m_GuardianData = data;
			for( int i = 0; i < m_GuardianData.Length; ++i ) {
				if( m_GuardianData[i].uid == m_UID ) {
					m_SelectGuardianData = m_GuardianData[i];
					break;
				}
			}
		});

		yield return CommonApi.GuildGuardianGetFacilityInfo( (FacilityData[] datas) => {
			m_FacilityDatas = datas;
		});
		CommonUtilBase.DeleteConnectDialog();

		m_DescPanel.DescText = string.Empty;

		
		// Everything after this point needs the selected guardian, so without one the title and
		// point count keep their previous text and the description stays empty.
		if( m_SelectGuardianData == null ) {
			yield break;
		}
		
		// モン名
		Monster	monEle = GlobalResources.GLOBAL_RESOURCES.monsterData.find( m_SelectGuardianData.Value.mob_no );
		if( monEle != null ) {
			m_TitleLabel.text = monEle.monster_jname;
		}

		// LvUp を押せるかどうか
		GuardianLevelsElement	currentLevel = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.find( m_SelectGuardianData.Value.exp );
			
		// The level row is looked up by experience total. Level-up is offered only when a row for
		// the next level exists, so at the top level the button's collider is off and it is drawn
		// grey. If no row matches the experience, the button, points and stats are all left
		// untouched.
		if( currentLevel != null ) {
			GuardianLevelsElement	nextLevel = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.findFromLevel( currentLevel.level + 1 );
			if( nextLevel != null ) {
				m_LvUpButtonCol.enabled   = true;
				m_LvUpButtonLabel.color   = Color.white;
				m_LvUpButtonSprite.color = Color.white;
			} else {
				m_LvUpButtonCol.enabled   = false;
				m_LvUpButtonLabel.color   = new Color32( 121, 121, 121, 255 );
				m_LvUpButtonSprite.color = new Color32( 121, 121, 121, 255 );
			}
		
			// 残りポイント
			int	powerTotal = m_SelectGuardianData.Value.mhp +
							 m_SelectGuardianData.Value.atk +
							 m_SelectGuardianData.Value.matk +
							 m_SelectGuardianData.Value.def +
							 m_SelectGuardianData.Value.mdef +
							 m_SelectGuardianData.Value.cri;
			// Unspent points are the level's point allowance minus the points already put into the
			// six stats, clamped at zero. For example, an allowance of 30 with 25 spent shows 5,
			// and with 35 spent it shows 0.
			int	useable = currentLevel.point - powerTotal;
			if( useable < 0 ) {
				useable = 0;
			}
			m_StatusPointNumLabel.text = useable.ToString();
		
			// 能力詳細
			m_DescPanel.DescText = GuildGuardianWindow.GetGuardianStatusString(
				m_SelectGuardianData.Value.status_text,
				m_SelectGuardianData.Value.mob_no,
				m_SelectGuardianData.Value.exp,
				m_SelectGuardianData.Value.mhp,
				m_SelectGuardianData.Value.atk,
				m_SelectGuardianData.Value.matk,
				m_SelectGuardianData.Value.def,
				m_SelectGuardianData.Value.mdef,
				m_SelectGuardianData.Value.cri,
				m_FacilityDatas );
		}
	}
	private IEnumerator	ClickLevelUpButton()
	{
		gameObject.SetActive( false );
		GuildGuardianRaiseLvUpWindow	modalWindow = GuildGuardianRaiseLvUpWindow.Create( m_UID );
		// Unity's overloaded null check becomes true once the sub-window is destroyed, so this
		// waits frame by frame until the sub-window closes itself.
		while( modalWindow != null ) {
			yield return null;
		}
		gameObject.SetActive( true );
		yield return CommonUtilBase.StartCoroutine( ReloadInfo() );

		yield break;
	}
	private IEnumerator	ClickStatusUpButton()
	{
		gameObject.SetActive( false );
		GuildGuardianRaiseStatusUpWindow	modalWindow = GuildGuardianRaiseStatusUpWindow.Create( m_UID );
		while( modalWindow != null ) {
			yield return null;
		}
		gameObject.SetActive( true );
		yield return CommonUtilBase.StartCoroutine( ReloadInfo() );

		yield break;
	}

	private void SetFocus() {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UP_DOWN, gameObject );
	}

	/// <summary>
	/// Each entry is a button's root object: the level-up collider's object and the parents of the
	/// other two labels.
	/// </summary>
	private List<GameObject> GetFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		list.Add( m_LvUpButtonCol.gameObject );
		list.Add( m_StatusUpButtonLabel.transform.parent.gameObject );
		list.Add( m_CloseButtonLabel.transform.parent.gameObject );
		return list;
	}
}
