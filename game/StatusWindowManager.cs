/*
 * Shows a character's status screen, built from a main window and a point-allocation window that
 * both report back to this manager. On startup it refreshes the bag and pet list from the server
 * in turn, then sets up the tutorial step, and finally creates the windows unless no-window mode
 * is on. The Change methods swap which window is visible and copy status points between the two
 * windows. CloseAll restores the main UI and destroys everything, and the static Inst exposes the
 * single live instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class StatusWindowManager : MonoBehaviour {


    private GameObject m_statusMainWindowObj;
    private StatusMainWindow m_statusMainCom;

    private GameObject m_StatusUpObj;
    private StatusUpWindow m_StatusUpCom;

    //現在のウインドウ
    private GameObject m_NowWindow;

    public ChrStatResponsePacket m_StatusPacket;

    /// <summary>
    /// When true, Initialize skips hiding the main UI and never creates the windows, so the Change
    /// methods have no windows to switch between.
    /// </summary>
    protected virtual bool isNoWindowMode { get; set; }

    //--------------------------------------------------
    // ペット関連
    //--------------------------------------------------
    private List<PetData> m_MyPetList;
    // WorldStatusと同様ペット召還中on なら下が埋まり、off なら消えるか空
    private System.Nullable<PetGetStatusEffectResponse.Info> m_TakingPetEffect;
    /// <summary>
    /// Cleared at the start of every GetPetInfo call and set again only when a pet summoned by the
    /// current character is found.
    /// </summary>
    private System.Nullable<PetData> m_TakingPetData;


    //アイテムリスト取得
    private List<InventoryListResponsePacket.Bag> m_BagItemList;    
	/// <summary>
	/// True only after GetPetInfo has found a pet whose taking_mode is 1 and whose
	/// taking_character_no matches the player's charaNo.
	/// </summary>
	public bool IsTakePet { get { return m_TakingPetData != null; } }
	public System.Nullable<PetData> TakingPetData {  get { return m_TakingPetData; } }
	public PetGetStatusEffectResponse.Info TakingPetEffect {  get { return m_TakingPetEffect.Value; } }
	


    /// <summary>
    /// Returns the same list that BagUpdateTask clears and refills, so if a new list is assigned
    /// here, the next refresh fills that new list.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> ItemList
    {
        get { return m_BagItemList; }
        set { m_BagItemList = value; }
    }


    /// <summary>
    /// The order of the values matters because CloseAll compares with &gt;= CLOSE, so both CLOSE
    /// and DONE trigger the tutorial callback.
    /// </summary>
    public enum TUTORIAL_STATE
    {
        NONE = 0, //なし
        STATUS_UP = 1, //ステータス上昇タップ
        CONFIRMATION = 2, //ステ上昇確認
        REFLECTION = 3, //反映
        CLOSE = 4, //閉じる
        DONE = 5, //終了
    }
    /// <summary>
    /// Initialize sets this to STATUS_UP when the tutorial is viewing the status-up step, and
    /// ChangeStatusUp moves it back from REFLECTION to CONFIRMATION.
    /// </summary>
    public TUTORIAL_STATE tutorialState{ get; set; }

    bool  _isInitialize = false;
    public bool isInitialize{ get { return _isInitialize;}}


    private bool m_IsWvW = false;
	public bool IsWvW { get { return m_IsWvW; } }

	//--- Static --- 
	public static StatusWindowManager Inst { get; set;}
	//------------------

   	public enum TEXT_KEY {
        STATUS_PT,
        STATUS_UP,
        CLOSE,
        INSPECTION,
        STATUS_TITLE,
        CANCEL,
        SIM_OK,
        SIM_TITLE,
        ST_UP_MSG,
        ST_UP_CHECK,
        RESULT_SUCCESS_TITLE,
        RESULT_SUCCESS_MSG,
        RESULT_FAIL_TITLE,
        RESULT_FAIL_MSG,
        OK,
        INSP_OPEN,
        INSP_CLOSE,
        INSP_RANK,
        INSP_RATE
   	};
	
	public CompactDictionary<int,string> m_TextDict;
	/// <summary>
	/// Adds one placeholder per enum name first, so every key exists before the table lookups
	/// overwrite it. With 19 names that gives keys 0 to 18, each then replaced by its own
	/// StringTable entry.
	/// </summary>
	void LoadText(){
		m_TextDict = new CompactDictionary<int, string>();
        for (int i = 0; i < System.Enum.GetNames(typeof(TEXT_KEY)).Length; i++)
        {
			string defStr = "aa";
			m_TextDict.Add(i, defStr);
        }
        m_TextDict[(int)TEXT_KEY.STATUS_PT] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_MAIN007);
        m_TextDict[(int)TEXT_KEY.STATUS_UP] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_MAIN008);
        m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_MAIN009);
        m_TextDict[(int)TEXT_KEY.INSPECTION] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_MAIN010);
        m_TextDict[(int)TEXT_KEY.STATUS_TITLE] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_TITLE_LENGTH);
        m_TextDict[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_SIMULATE004);
        m_TextDict[(int)TEXT_KEY.SIM_OK] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_SIMULATE003);
        m_TextDict[(int)TEXT_KEY.SIM_TITLE] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_SIMULATE009);
        m_TextDict[(int)TEXT_KEY.ST_UP_MSG] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_UP021);
        m_TextDict[(int)TEXT_KEY.ST_UP_CHECK] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_UP004);
        m_TextDict[(int)TEXT_KEY.RESULT_SUCCESS_TITLE] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_UP011);
        m_TextDict[(int)TEXT_KEY.RESULT_SUCCESS_MSG] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_UP012);
        m_TextDict[(int)TEXT_KEY.RESULT_FAIL_TITLE] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_UP013);
        m_TextDict[(int)TEXT_KEY.RESULT_FAIL_MSG] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_UP014);
        m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable((int)StringTable.TableData.FILE_COMMON_DIALOG_OK_CAPTION);
        m_TextDict[(int)TEXT_KEY.INSP_OPEN] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_INSPECTION020);
        m_TextDict[(int)TEXT_KEY.INSP_CLOSE] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_INSPECTION021);
        m_TextDict[(int)TEXT_KEY.INSP_RANK] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_MAIN015);
        m_TextDict[(int)TEXT_KEY.INSP_RATE] = StringTable.GetStringTable((int)StringTable.TableData.FILE_STATUSSCENE_INSPECTION002);
	}
    
    /// <summary>
    /// Loads and instantiates the manager prefab, then stores the no-window flag on its component.
    /// </summary>
    public static StatusWindowManager Create(bool noWindowMode = false)
    {
        var managerObject = Instantiate(Resources.Load("ui/StatusWindow/StatusWindowManager")) as GameObject;
        var com = managerObject.GetComponent<StatusWindowManager>();

        com.isNoWindowMode = noWindowMode;

        return com;
    }

	/// <summary>
	/// The lists must exist before Initialize runs, because BagUpdateTask and GetPetInfo clear them
	/// before filling them.
	/// </summary>
	void Awake() {
        Inst = this;
        LoadText();
        m_MyPetList = new List<PetData>();
        m_BagItemList = new List<InventoryListResponsePacket.Bag>();
	}

	void Start() {
        StartCoroutine(Initialize());
	}
	
	/// <summary>
	/// The steps run strictly one after another: bag, then pets, then the tutorial check, then the
	/// windows. isInitialize stays false until all of them finish, so callers can poll it.
	/// </summary>
	private IEnumerator Initialize(){
        _isInitialize = false;

        //他の画面を消す
        if( !isNoWindowMode )
        {
            UIManager.MainUIVisible = false;//MainUIをオフにする
        }

        //バッグを更新
        yield return BagUpdateTask();

        //ペットリストを更新
        yield return GetPetInfo();

        // Checks the instance with Unity's object boolean test, which is false when no tutorial
        // manager exists.
        if (TutorialFlowManager.instance && TutorialFlowManager.instance.IsViewStatusUp)
        {
            tutorialState = TUTORIAL_STATE.STATUS_UP;
        }

        if( !isNoWindowMode )
        {
            CreateWindow();
        }

        _isInitialize = true;
	}


	/// <summary>
	/// Resets the list and the summoned-pet state, shows the connecting dialog, and waits for the
	/// listing callback to fill the list. It then scans the list for the current character's
	/// summoned pet. If several pets match, the last one wins, and an empty list leaves the pet
	/// null.
	/// </summary>
	public IEnumerator GetPetInfo() {
        m_MyPetList.Clear();
        m_TakingPetEffect = null;
        m_TakingPetData = null;
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.PetListingStart((PetData[] ary) => {
            m_MyPetList.AddRange(ary);
        });
        m_TakingPetData = null;
        foreach (var petData in m_MyPetList) {
            if ((1 == petData.taking_mode) && (petData.taking_character_no == PlayerController.inst.playerStatus.charaNo)) {
                m_TakingPetData = petData;
            }
        }
        CommonUtilBase.DeleteConnectDialog();
	}	

	

	/// <summary>
	/// Creates both windows under the 2D UI root and hides the up window, then gives each window a
	/// back-reference to this manager. The main window starts out as the current window.
	/// </summary>
	private void CreateWindow(){
		// メインウィンドウ
		m_statusMainWindowObj = CommonApiBase.CreateUi("UI Root (2D)","ui/StatusWindow/StatusMainWindow");
		m_statusMainCom =m_statusMainWindowObj.GetComponent<StatusMainWindow>();
		// アップウィンドウ
        m_StatusUpObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StatusWindow/StatusUpWindow");
        m_StatusUpCom = m_StatusUpObj.GetComponent<StatusUpWindow>();

        CommonUtilBase.SetActiveRecursively(m_StatusUpObj, false);
		
		m_statusMainCom.SetManager(this);
        m_StatusUpCom.SetMane(this);

        m_NowWindow = m_statusMainWindowObj;

	}
	
	/// <summary>
	/// Sends the inspection notification, shows the main UI again, and destroys whichever windows
	/// still exist. It runs the tutorial callback only at state CLOSE or later, and destroys this
	/// manager last.
	/// </summary>
	public void CloseAll(){
		CommonApi.ActionInspectionNotifyStart();

        UIManager.MainUIVisible = true;//MainUIをオンにする
        if (m_statusMainWindowObj) {
        	Destroy(m_statusMainWindowObj);
        }
        if (m_StatusUpObj) {
        	Destroy(m_StatusUpObj);            
        }
		//チュートリアルステート
		if (TutorialFlowManager.instance && tutorialState >= TUTORIAL_STATE.CLOSE){
			TutorialFlowManager.instance.Call(null, 10);
		}
        Destroy(this.gameObject);
	}

	/// <summary>
	/// When isBack is false, it copies the main window's status and points into the up window. When
	/// isBack is true, the up window keeps its own values and only the tutorial is rewound.
	/// CreateWindow must have run first.
	/// </summary>
	public void ChangeStatusUp(bool isBack){
        if (!isBack){
            m_StatusUpCom.SetStatus(m_statusMainCom.m_Status);
            m_StatusUpCom.SetStatusPt(m_statusMainCom.m_StatusPt);
        }
        else
        {
            if (tutorialState == TUTORIAL_STATE.REFLECTION){
                tutorialState = TUTORIAL_STATE.CONFIRMATION;
            }
        }
        m_NowWindow.SetActive(false);
        m_StatusUpObj.SetActive(true);
        m_NowWindow = m_StatusUpObj;
	}
	
	//メインウィンドウに戻る
	public void ChangeMain(){
		// Carries the points the up window has left back to the main window, then restarts the
		// main window in normal mode with Init(false).
		m_NowWindow.SetActive(false);
		m_statusMainWindowObj.SetActive(true);
        m_statusMainCom.SetStatusPt(m_StatusUpCom.currentStatusPt);
        StartCoroutine(m_statusMainCom.Init(false));
        m_NowWindow = m_statusMainWindowObj;
	}
	
	//シミュレート結果に飛ぶ
	public void ChangeSimulate(StatusMainWindow.StatusValue in_Status,StatusMainWindow.StatusValue in_Diff,short m_NowStatusPt){
        // Puts the difference and the point count on the main window before Init(true) so that the
        // simulated result can be shown.
        m_NowWindow.SetActive(false);
        m_statusMainWindowObj.SetActive(true);
        m_statusMainCom.m_diffStatus = in_Diff;
        m_statusMainCom.m_diffStatusPt = m_NowStatusPt;
        StartCoroutine(m_statusMainCom.Init(true));
        m_NowWindow = m_statusMainWindowObj;
	}
	
	/// <summary>
	/// Clears the list before fetching so that the bag contents are replaced, not added on top of
	/// the old ones; the dialog stays up until the listing finishes.
	/// </summary>
	public IEnumerator BagUpdateTask() {
        m_BagItemList.Clear();
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.ListupBagStart((InventoryListResponsePacket.Bag[] ary, int cnt) => {
            	m_BagItemList.AddRange(ary);
        	}
		);
		CommonUtilBase.DeleteConnectDialog();
 	}

	/// <summary>
	/// Sets the flag one way only; nothing shown here ever clears it.
	/// </summary>
	public void SetWvW(){
		m_IsWvW = true;
	}
}
