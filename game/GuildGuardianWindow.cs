/*
 * The hub for the guild's guardian shows the active guardian either as a 3D model or as a status
 * sheet, shows a guardian count on the pen button, and opens the hiring, pen and facility windows.
 * Start runs ReloadGuardianInfo, which fetches all guardians and then the facility list. It picks
 * the first guardian with a non-zero taking_state, loads that guardian's model, builds its status
 * text and switches to preview. Opening a sub-window hides the hub and drops the model, then waits
 * until the sub-window is destroyed before reloading. The static status and buff helpers are also
 * used by the raise window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildGuardianWindow : UiPanelControl {
	
	[SerializeField] private UILabel	m_LeftTitleLabel = null;
	[SerializeField] private UILabel	m_RightTitleLabel = null;
	[SerializeField] private UILabel	m_EmployButtonLabel = null;
	[SerializeField] private UILabel	m_CageButtonLabel = null;
	[SerializeField] private UILabel	m_FacilitiesButtonLabel = null;
	[SerializeField] private UILabel	m_CloseButtonLabel = null;
	[SerializeField] private UILabel	m_PreviewButtonLabel = null;
	[SerializeField] private UILabel	m_StatusButtonLabel = null;
	
	[SerializeField] private MonsterViewer	m_PetViewer = null;
	[SerializeField] private ItemDescPanel	m_StateDescPanel = null;
	
	
	[SerializeField] private UISprite	m_PreviewButtonBack = null;
	[SerializeField] private UISprite	m_StatusButtonBack = null;

	private readonly string	NON_SELECT_SPRITE = "windowFrameBlack";
	private readonly string	SELECT_SPRITE     = "windowFrameWhite";

	/// <summary>
	/// Tint for the selected mode button's background, used together with SELECT_SPRITE; the other
	/// button gets white and NON_SELECT_SPRITE.
	/// </summary>
	private readonly Color32	BUTTONSELECT_COLOR = new Color32( 0x54, 0xFF, 0x00, 0x50 );

	/// <summary>
	/// Starts at Non so that the first SetWindowMode call always takes effect; NextWindowExec
	/// resets it to Non for the same reason.
	/// </summary>
	private PetManageWindow.WindowMode	m_SelectMode = PetManageWindow.WindowMode.Non;

	private	bool	m_IsClickDisable = false;

	/// <summary>
	/// Invoked without a null check from Delete, so Create must be given a non-null callback.
	/// </summary>
	private System.Action<bool>	m_Result;

	/// <summary>
	/// Number of guardians in the last fetch, shown in the pen button caption; it keeps its old
	/// value if the fetch returns null.
	/// </summary>
	private	int		m_GuardianNum;
	
	private UIFocusableComponent	m_Focus = null;

	public static GuildGuardianWindow Create(System.Action<bool> result) {
		GuildGuardianWindow	window =
			CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianWindow")
						 .GetComponent<GuildGuardianWindow>();
		window.m_Result = result;
		return window;
	}
	protected override void Awake() {
		base.Awake();

		m_LeftTitleLabel.text	= StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_MENU );
		m_EmployButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_EMPLOY );
		m_CageButtonLabel.text	 = StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_PEN );
		m_FacilitiesButtonLabel.text	= StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_FACILITIES );
		m_CloseButtonLabel.text	 = StringTable.GetStringTable( StringTable.TableData.COMMON_CLOSE );
		m_PreviewButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_LOOK );
		m_StatusButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_STATUS );

		m_IsClickDisable = true;

		SetFocus();
	}

	/// <summary>
	/// Every close reports false to the caller, then releases the 3D model before the window itself
	/// is destroyed.
	/// </summary>
	private void	Delete() {
		m_Result( false );
		m_PetViewer.DestroyModel();
		Destroy( gameObject );
	}
	private IEnumerator Start() {
		yield return ReloadGuardianInfo();

		// These are attached only after the first reload, and clicks stay blocked until then. Each
		// button root gets a UiComponentControl pointing back at this panel.
		m_EmployButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CageButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll    = this;
		m_FacilitiesButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll    = this;
		m_PreviewButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll   = this;
		m_StatusButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll    = this;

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
	/// The mode buttons only switch the view. The three window buttons each create their window,
	/// then wait in NextWindowExec until it closes and the hub has reloaded.
	/// </summary>
	private IEnumerator	OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;

		switch( component.name ) {
			case "CloseButton":
				Delete();
				yield break;
			case "EmployButton":
				yield return CommonUtilBase.StartCoroutine( NextWindowExec( GuildGuardianEmployWindow.Create().gameObject ) );
				break;
			case "CageButton":
				yield return CommonUtilBase.StartCoroutine( NextWindowExec( GuildGuardianCageWindow.Create().gameObject ) );
				break;
			case "FacilitiesButton":
				yield return CommonUtilBase.StartCoroutine( NextWindowExec( GuildGuardianFacilitiesWindow.Create().gameObject ) );
				break;
			case "PreviewButton":
				SetWindowMode( PetManageWindow.WindowMode.Preview );
				break;
			case "StatusButton":
				SetWindowMode( PetManageWindow.WindowMode.Status );
				break;
		}
		m_IsClickDisable = false;
		yield break;
	}

	private IEnumerator	ReloadGuardianInfo() {
		CommonUtilBase.CreateConnectDialog();

		m_RightTitleLabel.text = string.Empty;
		m_StateDescPanel.DescText = string.Empty;

		// Nullable so that having no active guardian can be told apart; only the first guardian
		// with a non-zero taking_state is taken.
		GuardianData?	guardianData = null;
		yield return CommonApi.GuildGuardianGetInfo( (GuardianData[] data) => {
			if( data != null ) {
				for( int i = 0; i < data.Length; ++i ) {
					if( data[i].taking_state != 0 ) {
						guardianData = data[i];
						break;
					}
				}
				m_GuardianNum = data.Length;
			}
		});

		int	cageNum = GetCageDefaultNum();
		FacilityData[]	facilityDatas = null;
		yield return CommonApi.GuildGuardianGetFacilityInfo( (FacilityData[] datas) => {
			facilityDatas = datas;
			if( datas == null ) { return; }
			
			foreach( FacilityData data in datas ) {
				GuildGuardianFacilityElement	eleme = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find( data.facility_no );
				if( eleme == null ) {
					continue;
				}

				if( eleme.type == 6 ) {
					cageNum += eleme.value;
					break;
				}
			}
		});

		// Shows the count of all fetched guardians; for example, 3 guardians gives the pen caption
		// followed by "(3)".
		m_CageButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_PEN ) + "(" + m_GuardianNum.ToString() + ")";

		// When there is no active guardian, or its monster row is missing, the title and status
		// stay empty and the mode is left unchanged.
		if( guardianData != null ) {
			Monster monEle = GlobalResources.GLOBAL_RESOURCES.monsterData.find( guardianData.Value.mob_no );
			if( monEle != null ) {
				// The per-guardian model scale and vertical offset are applied only when this row
				// exists.
				GuildGuardianInfoListElement guardianMobInfo = GlobalResources.GLOBAL_RESOURCES.guildGuardianInfoListData.find( guardianData.Value.mob_no );
				if( guardianMobInfo != null ) {
					m_PetViewer.SetScale( guardianMobInfo.scale );
					m_PetViewer.SetYCorrection( guardianMobInfo.y_correction );
				}

				m_RightTitleLabel.text = monEle.monster_jname;

				// 3Dモデルの情報を取得
				string path
					= GameConstants.RESOURCE_PATH_MOB + monEle.msh_name + GameConstants.RESOURCE_PATH_SLASH + monEle.msh_name;
				// The model path uses msh_name as both the folder and the file name. The status
				// text is built only after the model has loaded.
				yield return m_PetViewer.InitTask( path );

				// ステータス
				m_StateDescPanel.DescText = GetGuardianStatusString(
					guardianData.Value.status_text,
					guardianData.Value.mob_no,
					guardianData.Value.exp,
                    guardianData.Value.mhp,
					guardianData.Value.atk,
					guardianData.Value.matk,
					guardianData.Value.def,
					guardianData.Value.mdef,
					guardianData.Value.cri,
					facilityDatas );

				// A reload that found a guardian always ends in preview mode.
				SetWindowMode( PetManageWindow.WindowMode.Preview );
			}
		}

		CommonUtilBase.DeleteConnectDialog();
	}
	/// <summary>
	/// Does nothing when the mode is unchanged. Otherwise it shows either the status panel or the
	/// model viewer, toggles model rendering, and swaps the two buttons' tint and sprite. Every
	/// mode other than Preview, including Non, is treated as status mode.
	/// </summary>
	private void	SetWindowMode(PetManageWindow.WindowMode	mode)
	{
		if( m_SelectMode == mode ) {
			return;
		}
		m_SelectMode = mode;
		if( m_SelectMode == PetManageWindow.WindowMode.Preview ) {
			// プレビューモード
			m_StateDescPanel.gameObject.SetActive( false );
			m_PetViewer.gameObject.SetActive( true );
			m_PetViewer.EnableModel = true;
			
			m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
			m_PreviewButtonBack.spriteName = SELECT_SPRITE;

			m_StatusButtonBack.color = Color.white;
			m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;

		} else {
			// ステータスモード
			m_StateDescPanel.gameObject.SetActive( true );
			m_PetViewer.gameObject.SetActive( false );
			m_PetViewer.EnableModel = false;

			m_PreviewButtonBack.color = Color.white;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;

			m_StatusButtonBack.color = BUTTONSELECT_COLOR;
			m_StatusButtonBack.spriteName = SELECT_SPRITE;
		}
	}

	/// <summary>
	/// Flat bonuses from facilities, one field per facility type; all start at zero, so missing
	/// facilities add nothing.
	/// </summary>
	public class FacilityBuffStatus {
		public int	hp;
		public int	atk;
		public int	matk;
		public int	def;
		public int	mdef;
		public int	cri;
		public int	cage;
		public int	revival_gp;

		public FacilityBuffStatus() {
			hp   = 0;
			atk  = 0;
			matk = 0;
			def  = 0;
			mdef = 0;
			cri  = 0;
			cage = 0;
			revival_gp = 0;
		}
	}
	/// <summary>
	/// Passes null as the proxy text and the current points as the previous ones, so the result is
	/// always the computed sheet with no line highlighted.
	/// </summary>
	public static string	GetGuardianStatusString(
		string	proxy_text,
		int		mobNo,
		int		exp,
		int		hpPoint,
		int		atkPoint,
		int		matkPoint,
		int		defPoint,
		int		mdefPoint,
		int		criPoint,
		FacilityData[]	datas )
	{
		string result = string.Empty;

		result = GetGuardianStatusString(
			null,
			mobNo,
			exp,
			hpPoint,
			atkPoint,
			matkPoint,
			defPoint,
			mdefPoint,
			criPoint,
			datas,
			hpPoint,
			atkPoint,
			matkPoint,
			defPoint,
			mdefPoint,
			criPoint );

		return result;
	}

	/// <summary>
	/// Builds a multi-line sheet: first the level, with the experience still needed for the next
	/// level, then six stat lines. Each stat is the monster's base value, plus the points times the
	/// guardian's per-point rate truncated to an int, plus the facility bonus. Any stat whose
	/// points differ from the matching previous value starts with the highlight colour tag.
	/// </summary>
	public static string	GetGuardianStatusString(
		string	proxy_text,
		int		mobNo,
		int		exp,
		int		hpPoint,
		int		atkPoint,
		int		matkPoint,
		int		defPoint,
		int		mdefPoint,
		int		criPoint,
		FacilityData[] datas,
		int		hpPointPrev,
		int		atkPointPrev,
		int		matkPointPrev,
		int		defPointPrev,
		int		mdefPointPrev,
		int		criPointPrev )
	{
		// A non-empty proxy text replaces the whole sheet and skips every lookup.
		if( string.IsNullOrEmpty(proxy_text) == false ) {
			return proxy_text;
		}

		string result = string.Empty;

		Monster monEle = GlobalResources.GLOBAL_RESOURCES.monsterData.find( mobNo );
		// Returns an empty string when the monster row, the guardian info row or the level row is
		// missing, so callers show a blank panel.
		if( monEle == null ) {
			return string.Empty;
		}
		GuildGuardianInfoListElement guardianMobInfo = GlobalResources.GLOBAL_RESOURCES.guildGuardianInfoListData.find( mobNo );
		if( guardianMobInfo == null ) {
			return string.Empty;
		}
		GuardianLevelsElement	level = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.find( exp );
		if( level == null ) {
			return string.Empty;
		}

		FacilityBuffStatus	buffStatus = GetFacilityBuffStatus( datas );

		result = result + "Lv " + level.level.ToString() + "\n";

		// At the top level there is no next row and the experience part is left out. For example,
		// next.exp of 1500 with exp of 1200 shows 300 still needed.
		GuardianLevelsElement	next = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.findFromLevel( level.level + 1 );
		if( next != null ) {
			int	restExp = next.exp - exp;
			result = result + " (" + StringTable.GetStringTable( StringTable.TableData.GET_GUARDIAN_STATUS_EXP ) + CommonUtil.GetTextOfMoneyAmount( restExp ) + ")";
		}
		result += "\n";

		int	hp     = 0;
		int	atkMin = 0;
		int	atkMax = 0;
		int	matkMin = 0;
		int	matkMax = 0;
		int	def     = 0;
		int	mdef    = 0;
		int	cri     = 0;

		// For example, a base of 1000 HP with 5 points at a rate of 20.5 gives (int)102.5 = 102,
		// plus a facility bonus of 50, for a total of 1152.
		hp		= monEle.status_mhp + (int)( hpPoint * guardianMobInfo.hp ) + buffStatus.hp;

		// The same point bonus and facility bonus are added to both ends of the weapon range, so
		// the spread stays that of the base monster.
		atkMin	= monEle.weapon_min_atk   + (int)( atkPoint * guardianMobInfo.atk )   + buffStatus.atk;
		atkMax	= monEle.weapon_max_atk   + (int)( atkPoint * guardianMobInfo.atk )   + buffStatus.atk;

		matkMin	= monEle.weapon_min_magatk + (int)( matkPoint * guardianMobInfo.matk ) + buffStatus.matk;
		matkMax	= monEle.weapon_max_magatk + (int)( matkPoint * guardianMobInfo.matk ) + buffStatus.matk;

		def		= monEle.protector_phydef + (int)( defPoint * guardianMobInfo.def )  + buffStatus.def;
		mdef	= monEle.protector_magdef + (int)( mdefPoint * guardianMobInfo.mdef )+ buffStatus.mdef;
		cri		= monEle.status_dex       + (int)( criPoint * guardianMobInfo.cri )  + buffStatus.cri;
		
		// These are NGUI colour tags. endPrev is appended to every line whether or not startPrev
		// was added.
		string	startPrev = "[4CCCFF]";
		string	endPrev   = "[FFFFFF]";
		result = result + StringTable.GetStringTable( StringTable.TableData.ALLIANCE_HP )		+ "   : " + ( ( hpPoint != hpPointPrev ) ? startPrev : string.Empty ) + hp.ToString() + endPrev + "\n";
		result = result + StringTable.GetStringTable( StringTable.TableData.ALLIANCE_ATTACK )	+ "  : " + ( ( atkPoint != atkPointPrev ) ? startPrev : string.Empty ) + atkMin.ToString() + "～" + atkMax.ToString() + endPrev + "\n";
		result = result + StringTable.GetStringTable( StringTable.TableData.ALLIANCE_MAGIC )	+ " : " + ( ( matkPoint != matkPointPrev ) ? startPrev : string.Empty ) + matkMin.ToString() + "～" + matkMax.ToString() + endPrev + "\n";
		result = result + StringTable.GetStringTable( StringTable.TableData.ALLIANCE_DEFENCE )	+ "  : " + ( ( defPoint != defPointPrev ) ? startPrev : string.Empty ) + def.ToString() + endPrev + "\n";
		result = result + StringTable.GetStringTable( StringTable.TableData.ALLIANCE_MENTAL_DEFENSE )	+ " : " + ( ( mdefPoint != mdefPointPrev ) ? startPrev :string.Empty ) + mdef.ToString() + endPrev + "\n";
		result = result + StringTable.GetStringTable( StringTable.TableData.ALLIANCE_CRITICAL )	+ "  : " + ( ( criPoint != criPointPrev ) ? startPrev : string.Empty ) + cri.ToString() + endPrev + "\n";

		return result;
	}

	/// <summary>
	/// Maps each facility's table type to one bonus field. A later facility of the same type
	/// overwrites an earlier one rather than adding to it, and unlisted types or missing table rows
	/// are skipped. A null array yields all zeros.
	/// </summary>
	public static FacilityBuffStatus GetFacilityBuffStatus( FacilityData[] datas ) {
		FacilityBuffStatus result = new FacilityBuffStatus();

		if( datas != null ) {
			foreach( FacilityData data in datas ) {
				GuildGuardianFacilityElement	eleme = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find( data.facility_no );
				if( eleme == null ) {
					continue;
				}

				if( eleme.type == 0 ) {
					result.hp   = eleme.value;
				} else if( eleme.type == 1 ) {
					result.atk  = eleme.value;
				} else if( eleme.type == 2 ) {
					result.matk = eleme.value;
				} else if( eleme.type == 3 ) {
					result.def  = eleme.value;
				} else if( eleme.type == 4 ) {
					result.mdef = eleme.value;
				} else if( eleme.type == 5 ) {
					result.cri  = eleme.value;
				} else if( eleme.type == 6 ) {
					result.cage = eleme.value;
				} else if( eleme.type == 7 ) {
					result.revival_gp = eleme.value;
                }
            }
        }

		return result;
	}

	/// <summary>
	/// Reads the first value of the guild guardian cage count constant and returns 0 if the
	/// constant is absent; int.Parse throws if the value is not an integer.
	/// </summary>
	public static int GetCageDefaultNum()
	{
		int	result = 0;

		ConstElement	cageCount = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.GUILD_GUARDIAN_CAGE_COUNT );
		if( cageCount != null ) {
			result = int.Parse( cageCount.value[0] );
		}

		return	result;
	}
	/// <summary>
	/// Hides the hub and destroys the model while the sub-window is open. Resetting the mode lets
	/// the reload's SetWindowMode(Preview) take effect instead of being skipped as unchanged. The
	/// loop ends once Unity's null check sees that the sub-window has been destroyed.
	/// </summary>
	private IEnumerator	NextWindowExec(GameObject nextWnd)
	{
		gameObject.SetActive( false );
		m_PetViewer.DestroyModel();
		m_SelectMode = PetManageWindow.WindowMode.Non;

		while( nextWnd != null ) {
			yield return null;
		}
		gameObject.SetActive( true );
		yield return CommonUtilBase.StartCoroutine( ReloadGuardianInfo() );

		yield break;
	}
	private void SetFocus() {
		m_Focus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.UP_DOWN, gameObject );
		// The cancel key sends focus to the Close button.
		m_Focus.onCancelKeyAction = () => {
			m_Focus.SelectObject( m_CloseButtonLabel.transform.parent.gameObject, false );
		};
	}

	/// <summary>
	/// Button roots in this order: the three window buttons, Close, then the two mode buttons.
	/// </summary>
	private List<GameObject> GetFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		list.Add( m_EmployButtonLabel.transform.parent.gameObject );
		list.Add( m_CageButtonLabel.transform.parent.gameObject );
		list.Add( m_FacilitiesButtonLabel.transform.parent.gameObject );
		list.Add( m_CloseButtonLabel.transform.parent.gameObject );
		list.Add( m_PreviewButtonLabel.transform.parent.gameObject );
		list.Add( m_StatusButtonLabel.transform.parent.gameObject );
		return list;
	}
}
