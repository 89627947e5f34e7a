/*
 * Lists the guild's guardian beasts in a scrolling panel and shows the selected one either as a 3D
 * model or as stats text, with a header giving the guardian count against the cage capacity. Start
 * first reads the guild info to decide whether the player is the leader or a sub-leader.
 * ReloadInfo then fetches guardians and facilities, rebuilds the bars and selects the first one.
 * Clicks go through OnChildClick into OnClickTask, which keeps m_IsClickDisable true until its
 * handler ends, so only one action runs at a time. Raise, appoint and discharge hide this window,
 * wait for a child window, then reload and rebuild focus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 守護獣檻Window
public class GuildGuardianCageWindow : UiPanelControl    // ギルド守護獣制度
{
    // シリアライズフィールド
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private UILabel m_RaiseButtonLabel;
    [SerializeField]
    private UILabel m_AppointButtonLabel;
    [SerializeField]
    private UILabel m_DischargeButtonLabel;
    [SerializeField]
    private UILabel m_PreviewButtonLabel;
    [SerializeField]
    private UILabel m_StatusButtonLabel;
    [SerializeField]
    private MonsterViewer m_PetViewer;                  // プレビュー用
    [SerializeField]
    private ItemDescPanel m_StateDescPanel;             // ステータス詳細表示パネル
    [SerializeField]
    private ScrollBarPanel m_BarScrollPanel;            // ScrollBarを表示するパネル
    [SerializeField]
    private UISprite m_RaiseButtonSprite;               // 育成ボタン用Sprite
    [SerializeField]
    private BoxCollider m_RaiseButtonCol;               // 育成ボタン用Collider
    [SerializeField]
    private UISprite m_AppointButtonSprite;             // 任命ボタン用Sprite
    [SerializeField]
    private BoxCollider m_AppointButtonCol;             // 任命ボタン用Collider
    [SerializeField]
    private UISprite m_DischargeButtonSprite;           // 解任ボタン用Sprite
    [SerializeField]
    private BoxCollider m_DischargeButtonCol;           // 解任ボタン用Collider
    [SerializeField]
    private UISprite m_PreviewButtonBack;               // プレビューボタン背景用Sprite
    [SerializeField]
    private UISprite m_StatusButtonBack;                // ステータスボタン背景用Sprite 

    // セレクトモードのインスタンス
    private PetManageWindow.WindowMode m_SelectMode;  // セレクトモード
    // クリック操作ディセーブルフラグ
    private bool m_IsClickDisable;// クリック操作ディセーブルフラグ
    /// <summary>
    /// Set to true in Start only for the leader or for a member whose sub_leader_flg is 1.
    /// ReloadInfo reads it to enable or grey out the raise, appoint and discharge buttons, so it
    /// must be set before that call.
    /// </summary>
    private bool m_MenuUseFlag;                         // ギルドの権限によってメニューが使用可能かどうか

    // 各セレクトモードの時に使用するスプライトの名前
    private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
    /// <summary>
    /// SetWindowMode gives the active mode's button this frame plus BUTTONSELECT_COLOR, and the
    /// other button NON_SELECT_SPRITE in white.
    /// </summary>
    private readonly string SELECT_SPRITE = "windowFrameWhite";
    // 選択中のボタンのカラー
    private readonly Color32 BUTTONSELECT_COLOR = new Color32(84, 255, 0, 80);
    // モンスターバークラスList
    private List<GuildGuardianMobBar> m_BarList;
    /// <summary>
    /// Server list filled by ReloadInfo. Bar idx shows m_GuardianData[idx], and Length is the count
    /// in the header.
    /// </summary>
    private GuardianData[] m_GuardianData;
    // 選択モンスターのインスタンス
    private GuildGuardianMobBar m_SelectBar;
    // ステータス画面表示用施設情報格納配列
    private FacilityData[] m_FacilityDatas;
    // 守護獣インスタンス保存用
    private Monster m_mob;

    // フォーカス関連
    private UIFocusableComponent m_FocusCom;

    // 共通生成メソッド
    public static GuildGuardianCageWindow Create()
    {
        // Instantiates the prefab under the UI root and returns its component; Unity then runs
        // Awake and Start on it.
        var window = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianCageWindow").GetComponent<GuildGuardianCageWindow>();
        return window;
    }

    // Awake
    protected override void Awake()
    {
        base.Awake();

        // Starts empty so that ReloadInfo and GetFocusObjList have a list before the scroll panel
        // hands over the real one.
        m_BarList = new List<GuildGuardianMobBar>();

        // 左右タイトルテキストの代入
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BOX_MOB_INDEX);
        // The right title stays empty until a guardian is selected.
        m_RightTitleLabel.text = string.Empty;
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EXIT);
        m_RaiseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_RAISE);
        m_AppointButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_APPOINT);
        m_DischargeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_DISCHARGE);
        m_PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MOB_WINDOW_MODE_PREVIEW);
        m_StatusButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MOB_WINDOW_MODE_STATUS);

        // Action buttons stay unclickable until ReloadInfo knows whether there are guardians and
        // what rights the player has.
        m_RaiseButtonCol.enabled = false;
        m_AppointButtonCol.enabled = false;
        m_DischargeButtonCol.enabled = false;

        // Blocks the back key and clicks while Start is loading; Start clears the flag at the end.
        m_IsClickDisable = true;
    }

    // ウィンドウ破棄処理
    private void Delete()
    {
        // The model and bars are torn down before the object is destroyed, and the list of
        // now-destroyed bars is dropped.
        m_PetViewer.DestroyModel();
        // バーを破棄
        m_BarScrollPanel.AllBarDestroy();
        m_BarList = null;
        Destroy(gameObject);
    }

    // Start
    private IEnumerator Start()
    {
        // This dialog covers only the guild info request; it is removed before ReloadInfo shows
        // its own.
        CommonUtil.CreateConnectDialog();
        m_MenuUseFlag = false;

        var guildTask = CommonApi.GetGuildInfoStart((guildinfo, member) =>
        {
            // A leader match grants the menus. Otherwise the player's own member entry is looked
            // up, and only sub_leader_flg 1 grants them; any other member keeps the flag false.
            int player_no = PlayerController.inst.fieldPlayer.playerNo;
            if (guildinfo.leader_no == player_no)
            {
                m_MenuUseFlag = true;
            }
            else
            {
                var memberInfo = System.Array.Find(member, (info) => player_no == info.charactor_no);
                if (memberInfo.sub_leader_flg == 1)
                {
                    m_MenuUseFlag = true;
                }
            }
        });

        // Waiting here makes m_MenuUseFlag final before ReloadInfo reads it.
        yield return guildTask;

        CommonUtil.DeleteConnectDialog();
        // 表示情報をサーバーから取得
        yield return ReloadInfo();

        // 戻るボタンにキーコンポーネント追加
        m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        // Each button's parent gets a UiComponentControl pointing at this panel, so its clicks
        // reach OnChildClick; OnClickTask then dispatches on the clicked object's name.
        m_RaiseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_AppointButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_DischargeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_PreviewButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_StatusButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // Input is enabled only after the reload and the button wiring are done.
        m_IsClickDisable = false;

        SetFocus();
    }

    // 戻るキー入力処理
    public override void OnBackKey()
    {
        // The back key is ignored while a load or an action is running.
        if (m_IsClickDisable == false)
        {
            Delete();
        }
    }

    // クリックされた時に呼ばれる関数
    public override void OnChildClick(GameObject component)
    {
        if (m_IsClickDisable == false)
        {
            // OnClickTask sets the disable flag itself, so this check drops further clicks until
            // that task finishes.
            CommonUtil.StartCoroutine(OnClickTask(component));
        }
    }

    // クリック処理
    private IEnumerator OnClickTask(GameObject component)
    {
        m_IsClickDisable = true;

        // Dispatch is by GameObject name. ReloadInfo renames every bar to "Bar", so all bars share
        // one case.
        switch (component.name)
        {
            // 戻るボタン処理
            case "CloseButton":
                // yield break skips clearing the flag because the window is being destroyed.
                Delete();
                yield break;
            // 育成ボタン処理
            case "RaiseButton":
                yield return CommonUtil.StartCoroutine(ClickRaiseButton());
                break;
            // 任命ボタン処理
            case "AppointButton":
                yield return CommonUtil.StartCoroutine(ClickAppointButton());
                break;
            // 解任ボタン処理
            case "DischargeButton":
                yield return CommonUtil.StartCoroutine(ClickDischargeButton());
                break;
            case "Bar":
                // バークリック処理
                var selectBar = component.GetComponent<GuildGuardianMobBar>();
                if (selectBar != null)
                {
                    // force is false, so clicking the bar that is already selected does nothing.
                    yield return SelectBar_Set(selectBar, false);
                }
                break;
            // プレビューボタン
            case "PreviewButton":
                SetWindowMode(PetManageWindow.WindowMode.Preview);
                break;
            // ステータスボタン
            case "StatusButton":
                SetWindowMode(PetManageWindow.WindowMode.Status);
                break;
        }

        // Input is re-enabled after every case except close, including names that match no case.
        m_IsClickDisable = false;

        yield break;
    }

    // ウィンドウ再読み込み
    private IEnumerator ReloadInfo()
    {
        // Fetches guardians and then facilities in sequence, updates the header and rebuilds the
        // bars. It then sets button state from m_MenuUseFlag and selects the first bar with force
        // true.
        CommonUtil.CreateConnectDialog();

        // 守護獣情報取得
        yield return CommonApi.GuildGuardianGetInfo((GuardianData[] data) =>
        {
            m_GuardianData = data;
        });

        // Capacity starts from the default, and only the facility of type 6 adds to it. For
        // example, a default of 5 plus a value of 2 gives 7.
        int cageNum = GuildGuardianWindow.GetCageDefaultNum();

        // 守護獣檻容量拡張施設情報取得
        yield return CommonApi.GuildGuardianGetFacilityInfo((FacilityData[] datas) =>
        {
            m_FacilityDatas = datas;
            if (datas == null) { return; }

            foreach (var info in datas)
            {
                // Facility entries with no master record are skipped.
                var data = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(info.facility_no);
                if (data == null)
                {
                    continue;
                }
                if (data.type == 6)//守護獣檻容量拡張
                {
                    cageNum += data.value;
                    break;//ギルド施設　守護獣檻拡張は一つしか配置できないのでここで終了する
                }
            }
        });

        // For example, 3 guardians and a capacity of 7 give the index text followed by "(3/7)".
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BOX_MOB_INDEX) + "(" + m_GuardianData.Length.ToString() + "/" + cageNum.ToString() +")";

        CommonUtil.DeleteConnectDialog();

        // バーを破棄
        m_BarScrollPanel.AllBarDestroy();
        // The old list is emptied before the panel supplies the new one.
        if (m_BarList != null)
        {
            m_BarList.Clear();
        }

        // ScrollBar作成
        m_BarScrollPanel.CreateAndSetBar<GuildGuardianMobBar>(delegate (GuildGuardianMobBar bar, int idx)
        {
            // OnClickTask switches on the name "Bar". idx indexes m_GuardianData, and one bar is
            // made per element.
            bar.gameObject.name = "Bar";
            bar.SetParameter(m_GuardianData[idx]);
        },
        delegate (List<GuildGuardianMobBar> list)
        {
            // m_BarList is replaced by the panel's list; the Count check below reads this list.
            m_BarList = list;
        },
        m_GuardianData.Length,
        GuildGuardianMobBar.ResPath, this);


        // ボタン有効化処理
        if (m_BarList.Count > 0)
        {
            // The leader or a sub-leader gets white, clickable buttons; other members see them
            // greyed, with colliders off.
            if (m_MenuUseFlag == true)
            {
                m_RaiseButtonCol.enabled = true;
                m_RaiseButtonLabel.color = Color.white;
                m_RaiseButtonSprite.color = Color.white;
                m_AppointButtonCol.enabled = true;
                m_AppointButtonLabel.color = Color.white;
                m_AppointButtonSprite.color = Color.white;
                m_DischargeButtonCol.enabled = true;
                m_DischargeButtonLabel.color = Color.white;
                m_DischargeButtonSprite.color = Color.white;
            }
            else
            {
                m_RaiseButtonCol.enabled = false;
                m_RaiseButtonLabel.color = new Color32(121, 121, 121, 255);
                m_RaiseButtonSprite.color = new Color32(121, 121, 121, 255);
                m_AppointButtonCol.enabled = false;
                m_AppointButtonLabel.color = new Color32(121, 121, 121, 255);
                m_AppointButtonSprite.color = new Color32(121, 121, 121, 255);
                m_DischargeButtonCol.enabled = false;
                m_DischargeButtonLabel.color = new Color32(121, 121, 121, 255);
                m_DischargeButtonSprite.color = new Color32(121, 121, 121, 255);
            }

            // ペットを飼っていたら先頭ペットを選択状態にする
            yield return CommonUtil.StartCoroutine(SelectBar_Set(m_BarList[0], true));
        }
        else
        {
            // With no guardians, the buttons are greyed whatever the player's rights, and the
            // title, model and stats are cleared.
            m_RaiseButtonCol.enabled = false;
            m_RaiseButtonLabel.color = new Color32(121, 121, 121, 255);
            m_RaiseButtonSprite.color = new Color32(121, 121, 121, 255);
            m_AppointButtonCol.enabled = false;
            m_AppointButtonLabel.color = new Color32(121, 121, 121, 255);
            m_AppointButtonSprite.color = new Color32(121, 121, 121, 255);
            m_DischargeButtonCol.enabled = false;
            m_DischargeButtonLabel.color = new Color32(121, 121, 121, 255);
            m_DischargeButtonSprite.color = new Color32(121, 121, 121, 255);

            // モンスターを持っていない場合は全部消す
            m_RightTitleLabel.text = string.Empty;
            m_PetViewer.DestroyModel();
            m_StateDescPanel.DescText = string.Empty;
        }
    }

    // バーがクリックされたときの処理
    private IEnumerator SelectBar_Set(GuildGuardianMobBar bar, bool force)
    {
        // 選択中だったら終了
        if (force == false && m_SelectBar == bar)
        {
            yield break;
        }
        //　今選択中のものを解除
        if (m_SelectBar != null)
        {
            // The previous bar returns to its normal color before the new one is highlighted.
            m_SelectBar.ChangeNormalColor();
        }

        m_SelectBar = bar;
        // Title and stats are cleared first, so they stay empty if the monster lookup fails.
        m_StateDescPanel.DescText = string.Empty;
        m_RightTitleLabel.text = string.Empty;

        // 一度消す
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeSelectColor();
            // プレビューを破棄する
            m_PetViewer.DestroyModel();

            // Kept in a field because LoadModel builds the mesh path from it.
            m_mob = GlobalResources.GLOBAL_RESOURCES.monsterData.find(m_SelectBar.GuardianData.Value.mob_no);

            if (m_mob != null)
            {
                m_RightTitleLabel.text = m_mob.monster_jname;
                // The stats text also takes m_FacilityDatas, so it relies on ReloadInfo having
                // filled that array.
                m_StateDescPanel.DescText = GuildGuardianWindow.GetGuardianStatusString(m_SelectBar.GuardianData.Value.status_text,m_SelectBar.GuardianData.Value.mob_no, m_SelectBar.GuardianData.Value.exp, m_SelectBar.GuardianData.Value.mhp, m_SelectBar.GuardianData.Value.atk, m_SelectBar.GuardianData.Value.matk, m_SelectBar.GuardianData.Value.def, m_SelectBar.GuardianData.Value.mdef, m_SelectBar.GuardianData.Value.cri, m_FacilityDatas);

                // モデルを読み込む
                switch (m_SelectMode)
                {
                    // While no mode is chosen (Non), switching to Preview loads the model itself.
                    // In Preview the model loads here. In Status no model is loaded now, and
                    // SetWindowMode loads it later on entering Preview.
                    case PetManageWindow.WindowMode.Non:
                        // とりあえずプレビューページを表示
                        SetWindowMode(PetManageWindow.WindowMode.Preview);
                        yield break;
                    case PetManageWindow.WindowMode.Preview:
                        // プレビュー用
                        LoadModel();
                        yield break;
                }
            }
        }
    }

    // モデルを読み込む
    private void LoadModel()
    {
        if (m_SelectBar != null)
        {
            // When the info list has an entry, the per-guardian scale and vertical offset are
            // applied before the model is initialised; otherwise the viewer is left as it was.
            var infoListElement = GlobalResources.GLOBAL_RESOURCES.guildGuardianInfoListData.find(m_SelectBar.GuardianData.Value.mob_no);
            if (infoListElement != null)
            {
                m_PetViewer.SetScale(infoListElement.scale);
                m_PetViewer.SetYCorrection(infoListElement.y_correction);
            }

            if (m_mob != null)
            {
                // The path is RESOURCE_PATH_MOB + msh_name + slash + msh_name, a folder and an
                // asset that share one name.
                string path = GameConstants.RESOURCE_PATH_MOB + m_mob.msh_name + GameConstants.RESOURCE_PATH_SLASH + m_mob.msh_name;
                m_PetViewer.InitModelNoWait(path);
            }
        }
    }

    // セレクトモードを設定
    private void SetWindowMode(PetManageWindow.WindowMode mode)
    {
        // Choosing the current mode again returns early, so clicking the active button does
        // nothing.
        if (m_SelectMode == mode)
        {
            return;
        }
        m_SelectMode = mode;

        switch (m_SelectMode)
        {
            case PetManageWindow.WindowMode.Preview:
                {
                    m_StateDescPanel.gameObject.SetActive(false);
                    m_PetViewer.gameObject.SetActive(true);
                    m_PetViewer.EnableModel = true;

                    m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
                    m_PreviewButtonBack.spriteName = SELECT_SPRITE;

                    m_StatusButtonBack.color = Color.white;
                    m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;

                    // A model is loaded only when entering Preview without one, for example after
                    // a bar was selected while in Status.
                    if (m_PetViewer.Model == null)
                    {
                        LoadModel();
                    }
                }
                break;
            // Every mode other than Preview, Status included, shows the stats panel and hides and
            // disables the viewer.
            default:
                {
                    m_StateDescPanel.gameObject.SetActive(true);
                    m_PetViewer.gameObject.SetActive(false);
                    m_PetViewer.EnableModel = false;

                    m_PreviewButtonBack.color = Color.white;
                    m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;

                    m_StatusButtonBack.color = BUTTONSELECT_COLOR;
                    m_StatusButtonBack.spriteName = SELECT_SPRITE;
                    break;
                }
        }
    }
    // 解任ボタン処理
    private IEnumerator ClickDischargeButton()
    {
        // Needs a selected bar; these buttons are enabled only when ReloadInfo found guardians and
        // selected the first. The window is hidden and the model disabled during the dialog, and
        // the earlier EnableModel is restored at the end on both paths.
        gameObject.SetActive(false);
        bool isPetModel = m_PetViewer.EnableModel;
        m_PetViewer.EnableModel = false;
        bool isYes = false;
        var yesno = YesNoExec.Create((res) => { isYes = res; }, StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_DISCHARGE), string.Format(StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_STRING_12), m_SelectBar.NameLabel.text));

        yesno.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK), StringTable.GetStringTable(StringTable.TableData.CANCEL));

        // Waits frame by frame until yesno compares as null, which ends the wait once the dialog
        // is gone.
        while (yesno != null)
        {
            yield return null;
        }

        if (isYes == true)
        {
            // Starts as UNEXPECTED_ERROR, so if the callback never reports, the generic message is
            // shown.
            ServerApiResult result = ServerApiResult.UNEXPECTED_ERROR;
            yield return CommonApi.GuildGuardianRelease(delegate (ServerApiResult res) { result = res; }, m_SelectBar.GuardianData.Value.uid);

            string resultMsg = string.Empty;
            // Only GUILD_ENTER_ERROR_3 gives the success text with the guardian's name; every
            // other result shows SystemUI1.
            if (result == ServerApiResult.GUILD_ENTER_ERROR_3)
            {
                resultMsg = string.Format(StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_DISCHARGE_MESSEGE_OK), m_SelectBar.NameLabel.text);
            }
            else
            {
                resultMsg = StringTable.SystemUI1;
            }

            yield return CommonApi.MessageBoxStart(delegate () { }, StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_DISCHARGE), resultMsg, true);
            // The window is reactivated, then the list is reloaded and focus is rebuilt over the
            // new bars.
            gameObject.SetActive(true);
            yield return CommonUtil.StartCoroutine(ReloadInfo());
            SetFocus();
        }
        else
        {
            gameObject.SetActive(true);
        }
        // Restores whatever model visibility was in effect before the dialog.
        m_PetViewer.EnableModel = isPetModel;
    }
    // 任命ボタン処理
    private IEnumerator ClickAppointButton()
    {
        gameObject.SetActive(false);
        bool isPetModel = m_PetViewer.EnableModel;
        m_PetViewer.EnableModel = false;
        bool isYes = false;
        var yesno = YesNoExec.Create((res) => { isYes = res; }, StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_APPOINT), string.Format(StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_STRING_11), m_SelectBar.NameLabel.text));

        yesno.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK), StringTable.GetStringTable(StringTable.TableData.CANCEL));

        while (yesno != null)
        {
            yield return null;
        }

        if (isYes == true)
        {
            ServerApiResult result = ServerApiResult.UNEXPECTED_ERROR;
            // Same flow as discharge, but it calls GuildGuardianChange with the selected uid and
            // uses the appoint strings.
            yield return CommonApi.GuildGuardianChange(delegate (ServerApiResult res) { result = res; }, m_SelectBar.GuardianData.Value.uid);

            string resultMsg = string.Empty;
            if (result == ServerApiResult.GUILD_ENTER_ERROR_3)
            {
                resultMsg = string.Format(StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_APPOINT_MESSEGE_OK), m_SelectBar.NameLabel.text);
            }
            else
            {
                resultMsg = StringTable.SystemUI1;
            }

            yield return CommonApi.MessageBoxStart(delegate () { }, StringTable.GetStringTable(StringTable.TableData.GUARDIAN_GUILD_APPOINT), resultMsg, true);
            gameObject.SetActive(true);
            yield return CommonUtil.StartCoroutine(ReloadInfo());
            SetFocus();
        }
        else
        {
            gameObject.SetActive(true);
        }
        m_PetViewer.EnableModel = isPetModel;
    }
    // 育成ボタン処理
    private IEnumerator ClickRaiseButton()
    {
        gameObject.SetActive(false);
        bool isPetModel = m_PetViewer.EnableModel;
        m_PetViewer.EnableModel = false;
        // The raise window gets the selected guardian's uid. After it closes, the list is always
        // reloaded, with no confirm step, unlike appoint and discharge.
        var raiseWindow = GuildGuardianRaiseWindow.Create(m_SelectBar.GuardianData.Value.uid);

        while (raiseWindow != null)
        {
            yield return null;
        }

        gameObject.SetActive(true);

        yield return CommonUtil.StartCoroutine(ReloadInfo());
        SetFocus();
        m_PetViewer.EnableModel = isPetModel;
    }

    // 操作コンポーネントセット
    private void SetFocus()
    {
        if (m_FocusCom == null)
        {
            // Created once; later calls after each reload only swap in the new parts list, because
            // the bar objects are recreated.
            m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.FIXED, this.gameObject);
        }
        else
        {
            m_FocusCom.SetParts(GetFocusObjList());
        }
        // キャンセルキーのアクションを戻るキーに設定
        m_FocusCom.onCancelKeyAction = () => { m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject); };
    }

    // Component取得
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        // Bars come first, in list order, then close, preview, status, raise, appoint and
        // discharge; this is the order the focus component receives.
        for (int i = 0; i < m_BarList.Count; i++)
        {
            objList.Add(m_BarList[i].gameObject);
        }

        objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
        objList.Add(m_PreviewButtonLabel.transform.parent.gameObject);
        objList.Add(m_StatusButtonLabel.transform.parent.gameObject);
        objList.Add(m_RaiseButtonLabel.transform.parent.gameObject);
        objList.Add(m_AppointButtonLabel.transform.parent.gameObject);
        objList.Add(m_DischargeButtonLabel.transform.parent.gameObject);
        return objList;
    }
}
