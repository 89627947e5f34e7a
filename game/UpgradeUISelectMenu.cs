/*
 * Hub menu that leads to each equipment upgrade feature. Awake blocks game play, hides the main
 * UI, sets labels, looks up the help book and sets focus. Start hides all children while a
 * coroutine asks the server for character status. It shows a one-time arousal notice if the player
 * qualifies, then re-shows the children. Most buttons open another menu and destroy this one. The
 * element and help-book buttons hide the panel and restore it in their callbacks, and Close
 * restores game play and the main UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeUISelectMenu : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_UpgradeButtonLabel;
	[SerializeField] private UILabel m_EvolutionButtonLabel;
	[SerializeField] private UILabel m_ArousaButtonLabel;
	[SerializeField] private UILabel m_ElementGranrButtonLabel;
	[SerializeField] private UILabel m_TypeEnhanceButtonLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;

	/// <summary>
	/// Set on the first handled click and cleared in Update, so at most one click is handled per
	/// frame.
	/// </summary>
	private bool m_isClick;  // 連打できないようにする
	[SerializeField] private GameObject m_helpBookButton;
	/// <summary>
	/// Cleared while the arousal notice is open, so the back key can't close this menu underneath
	/// it.
	/// </summary>
	private bool m_backKeyEnable = true;

	/// <summary>
	/// Stays null when the content entry is missing or disabled, or no help book matches. The help
	/// button is then hidden and ClickHelpBook returns at once.
	/// </summary>
	private HelpBookElement m_helpBookElement;

	protected override void Awake()
	{
		base.Awake();
		// These are set back in ClickClose; the feature buttons destroy the panel without touching
		// them.
		SceneManager.invalidGamePlay = true;
		UIManager.MainUIVisible = false;
		SetText();
		m_isClick = false;
		//------------
		SetHelpBookElement();
		//------------
		SetFocus();
	}


	private IEnumerator Start()
	{
		// 非表示にしてチェック
		TransformExtend.SetLocalPosZ( transform, 0f );
		// Children stay inactive until the release check finishes, so nothing is visible or
		// clickable while the status request is pending.
		for( int i = 0; i < transform.childCount; i++ )
		{
			transform.GetChild( i ).gameObject.SetActive( false );
		}

		yield return CheckEquipArousalRelease( () => {
			for( int i = 0; i < transform.childCount; i++ )
			{
				transform.GetChild( i ).gameObject.SetActive( true );
			}
		} );

		// The callback reactivated every child, which may include the help button hidden in Awake,
		// so it is hidden again here.
		if(m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	//-----------------------------------------------------
	private void SetText()
	{
		m_TitleLabel.text 					= StringTable.GetStringTable(StringTable.TableData.SYT_EQUIP_UPGRADE_SELECT_TITLE);
		m_UpgradeButtonLabel.text     = StringTable.GetStringTable(StringTable.TableData.SYT_EQUIP_UPGRADE_SELECT_UPGRADE);
		m_EvolutionButtonLabel.text     	= StringTable.GetStringTable(StringTable.TableData.SYT_EQUIP_UPGRADE_SELECT_EVOLUTION);
		m_ArousaButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SYT_AROUSAL_TUTORIAL_NAME);
		m_ElementGranrButtonLabel.text 	= StringTable.GetStringTable(StringTable.TableData.SYT_ELEMENTGRANR_TUTORIAL_NAME);
		m_TypeEnhanceButtonLabel.text 	= StringTable.GetStringTable(StringTable.TableData.SYT_TYPE_ENHANCE_TUTORIAL_NAME);
		m_CloseButtonLabel.text 			= StringTable.GetStringTable(StringTable.TableData.SYT_COMMON_CLOSE);

	}

	private void SetHelpBookElement()
	{
		// Find returns a nullable value, hence the null check before reading Value.
		var contentElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.EquipUpgradeMenu);
		if (contentElement != null)
		{
			if (contentElement.Value.isEnable)
			{
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentElement.Value.help_book_id);
			}
		}

		if(m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	//-----------------------------------------------------
	public override void OnChildClick(GameObject component)
	{
		if (m_isClick)
		{
			return;
		}
		m_isClick = true;
		switch (component.name)
		{
			case "EvolutionButton":		ClickEvolution();		break;
			case "UpgradeButton":		ClickUpgrade();		break;
			case "ArousalButton":		ClickArousal();		break;
			case "ElementGranrButton":
					// The panel is hidden while the element window is open. A Close result closes
					// the whole menu, and any other result shows this panel again.
					gameObject.SetActive( false );
					ElementGranrWindow.Create( (res) =>{
						if (res == GameConstants.WindowResult.Close)
						{
							ClickClose();
						}
						else {
							gameObject.SetActive( true );
						}
					} );
					break;
			case "TypeEnhanceButton": 	ClickTypeEnhance();	break;
			case "CloseButton": 			ClickClose();		break;
			case "HelpBookButton":		ClickHelpBook();	break;
		}
	}

	private void Update()
	{
		// Resets the click guard every frame.
		m_isClick = false;
	}

	//-----------------------------------------------------
	public override void OnBackKey()
	{
		if( m_backKeyEnable )
		{
			ClickClose();
		}
	}
	//-----------------------------------------------------
	private void ClickEvolution()
	{
		Instantiate(Resources.Load("ui/EquipEvolutionMenu/EquipEvolutionMenuManager"));
		Destroy(gameObject);
	}
	//-----------------------------------------------------
	private void ClickUpgrade()
	{
		Instantiate(Resources.Load("ui/EquipUpgrade/EQUpgradeWindowManager"));
		Destroy(gameObject);
	}
	//-----------------------------------------------------
	private void ClickArousal()
	{
		EquipArousalManager.Create();
		Destroy(gameObject);
	}
	//-----------------------------------------------------
	private void ClickTypeEnhance()
	{
		EquipTypeEnhanceManager.Create();
		Destroy(gameObject);
	}

	//-----------------------------------------------------
	private void ClickClose()
	{
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
		Destroy(gameObject);
	}

	//-----------------------------------------------------
	private void ClickHelpBook()
	{
		if(m_helpBookElement == null)
		{
			return;
		}

		gameObject.SetActive(false);

		var exec = HelpContentExec.Create((res)=>
		{
			gameObject.SetActive(true);
		},
		m_helpBookElement);
	}

	//-----------------------------------------------------
	private void SetFocus() {
		// The help book button is not in this focus list.
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.STOP, gameObject);
	}
	//-----------------------------------------------------
	private List<GameObject> GetFocusObjList() {
		List<GameObject> focusList = new List<GameObject>();
		focusList.Add(m_UpgradeButtonLabel.transform.parent.gameObject);
		focusList.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
		focusList.Add(m_ArousaButtonLabel.transform.parent.gameObject);
		focusList.Add(m_ElementGranrButtonLabel.transform.parent.gameObject);
		focusList.Add(m_TypeEnhanceButtonLabel.transform.parent.gameObject);
		focusList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return focusList;
	}



	// 解放チェック
	private IEnumerator CheckEquipArousalRelease( Action dst ) {
		ChrStatResponsePacket chrStatPacket = null;
		yield return NetManager.inst.ExchangePacket( ( ChrStatResponsePacket status ) => { chrStatPacket = status; }, new ChrStatRequestPacket() );

		// 解放レベル
		var constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find( "EquipArousalReleaseLebel" );
		// Uses the constant's first value as the release level, or 55 when the constant or that
		// value is missing.
		var releaseLv = constEle != null && !string.IsNullOrEmpty( constEle.value[0] ) ? int.Parse( constEle.value[0] ) : 55;
		// Released if the base level reaches the release level or the player has reincarnated at
		// least once. For example, level 40 with one reincarnation qualifies.
		if( chrStatPacket.inBaseLv >= releaseLv || chrStatPacket.inReincarnationCount > 0 ) {
			// 覚醒を解放した表示を行ったか
			var keyName = "ReleaseShowEquipArousal" + PlayerController.inst.fieldPlayer.playerNo;
			var release = PlayerPrefs.GetInt( keyName, -1 );
			if( release == -1 ) {
				m_backKeyEnable = false;
				// 装備覚醒アップデート
				var okWin = OkWindowExec.CreateLabelScrollMenu( ( res ) => { }, StringTable.GetStringTable( StringTable.TableData.SYT_AROUSAL_TUTORIAL_NAME ), StringTable.GetStringTable( StringTable.TableData.SYT_AROUSAL_RELEASE_MSG ) );
				// Polls each frame until the notice window object is destroyed.
				while( okWin != null && okWin.gameObject != null ) {
					yield return null;
				}
				m_backKeyEnable = true;

				// Written only after the notice is dismissed, so it is shown again if the menu is
				// left before then.
				PlayerPrefs.SetInt( keyName, 1 );
			}
		}
		// Called on every path once the status request returns, which re-shows the menu's
		// children.
		dst();
	}
}
