/*
 * Runs the character creation screen. Awake sets up default look settings, the shared selection
 * data and the preview model. The Start coroutine then loads the backdrop map, builds the main
 * window, dresses the model, fades in and shows a one-time help window. After that the main window
 * drives the manager through UpdateAvatar, StartZoomIn/StartZoomOut, the rotation toggle and the
 * scene-change coroutines. Update applies the per-frame model rotation and the camera slide. A KPI
 * log runs alongside startup and is awaited only at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UGUI;

/// <summary>
///     キャラクリ画面
/// </summary>
public class CharacterCreateWindowManager : MonoBehaviour
{
    /// <summary>
    ///     キャラクター設定用構造体
    /// </summary>
    [Serializable]
    public struct CharacterSetting
    {
        /// <summary>
        /// Entered name; Awake starts it empty.
        /// </summary>
        public string name;
        public int job;
        /// <summary>
        /// curGender is passed with curFace and curHairStyle to the selection data's by-sex
        /// lookups. curSkin and curHairColor index selDat.skinColorList and selDat.hairColorList
        /// directly, so they must stay within those lists' ranges.
        /// </summary>
        public int curGender;
        public int curFace;
        public int curSkin;
        public int curHairStyle;
        public int curHairColor;
        public int curVoice;
    }
    [SerializeField]
    public CharacterSetting m_CharaSetting;

    /// <summary>
    /// Instance of the main window prefab; Close destroys it.
    /// </summary>
    private GameObject m_CCMainObj;
    private CharacterCreateMainWindow m_CCMainCom;
    /// <summary>
    /// Preview prefab instantiated in Awake; its "CharacterModel" child is the model that gets
    /// dressed and rotated.
    /// </summary>
    private GameObject m_ModelSet;
    public bool IsCameraMoving
    {
        get
        {
            return m_isCameraMoving;
        }
    }

    /// <summary>
    /// Set to true for the whole of UpdateAvatar, including the wait on the avatar task.
    /// </summary>
    public bool IsAvatarUpdating
    {
        get;
        private set;
    }

    private GameObject m_CharacterModel;
    private GameObject m_Camera;

    /// <summary>
    /// START_CAMERA_POS is the resting camera spot and ZOOM_CAMERA_POS the zoomed-in one;
    /// StartZoomIn and StartZoomOut slide between these two fixed points only.
    /// </summary>
    private readonly Vector3 START_CAMERA_POS = new Vector3(3.25f, 0.5f, 15.0f);
    private readonly Vector3 ZOOM_CAMERA_POS = new Vector3(3.36f, 0.7f, 13.1f);
    public Vector3 m_StartLerpCameraPos;
    private Vector3 m_EndLerpCameraPos;
    /// <summary>
    /// Length in seconds of the camera slide, also used as the fade-in and fade-out time.
    /// </summary>
    private const float CAMERA_MOVE_TIME = 0.3f;
    private float m_StartTime;
    private bool m_isCameraMoving;
    /// <summary>
    /// Flips only when a slide completes in Update, so it tells which end the camera is resting at.
    /// </summary>
    private bool m_isZoomIn;
    /// <summary>
    /// Write-only from outside; Update turns the model only while this is true.
    /// </summary>
    private bool m_isRotatable;
    public bool IsRotatable
    {
        set
        {
            m_isRotatable = value;
        }
    }

    /// <summary>
    /// Shared selection lists taken from GlobalResources; UpdateAvatar maps the setting indices
    /// through them.
    /// </summary>
    public CharacterCreateSelectionData selDat;

    private TouchManager m_touchMane;

    //-------------------------------------------------
    //  一度だけの初期化
    //-------------------------------------------------
    private void Awake()
    {
        //  キャラ情報初期化
        m_CharaSetting.name = string.Empty;
        // The job starts at 1 and every look index at 0, so the first preview uses the first entry
        // of each selection list.
        m_CharaSetting.job = 1;
        m_CharaSetting.curFace = 0;
        m_CharaSetting.curGender = 0;
        m_CharaSetting.curHairColor = 0;
        m_CharaSetting.curHairStyle = 0;
        m_CharaSetting.curSkin = 0;
        m_CharaSetting.curVoice = 0;

        // Rotation stays off until another component enables it.
        IsRotatable = false;

        //  選択データの生成
        selDat = GlobalResources.GLOBAL_RESOURCES.charCreateSelDat;

        //  キャラ表示用オブジェクトの生成
        m_ModelSet = (GameObject)Instantiate(Resources.Load("ui/CharacterCreateWindow/CharacterCreateModelShow"));

        // Source of the mouse/touch delta that Update turns into rotation.
        m_touchMane = CommonUtilBase.FindUnityComponent<TouchManager>();
    }

    //-------------------------------------------------
    //  再初期化
    //-------------------------------------------------
    private IEnumerator Start()
    {
        //起動ログ送信
        Coroutine kpi_co = CommonUtilBase.StartCoroutine(CommonApi.KpiCallTask(KpiEventRequest.KpiType.GAMESTART));


        //  背景生成
        yield return StartCoroutine(LoadBackMap());

        //  ウィンドウの作成
        yield return StartCoroutine(CreateWindow());

        //  カメラ位置を戻す
        m_Camera = GameObject.Find("CharaSelectMap(Clone)/CS0001_Main_Camera");
        // Resets the map camera to the non-zoomed spot, matching m_isZoomIn's initial false.
        m_Camera.transform.localPosition = START_CAMERA_POS;

        // Waits for the fade task, then polls isFadeOut until the fade has fully finished before
        // any window opens.
        yield return FadeView.instance.FadeInTask(CAMERA_MOVE_TIME);
        while (FadeView.instance.isFadeOut) yield return null;

        // The back key stays disabled while the first-run help window is up, so the screen can't
        // be left mid-tutorial.
        m_CCMainCom.IsBackKey = false;
        yield return StartCoroutine(ShowFirstCharacterCreate());
        m_CCMainCom.IsBackKey = true;

        //開始ログが送信終えるまで待つ。
        yield return kpi_co;
        //ログ送信
        yield return StartCoroutine(NetManager.inst.FirstLoginLog(Avabel.Context.Config.LaunchState.TitleDisp));
    }

    /// <summary>
    /// Builds the main window, links it back to this manager, dresses the preview model, then sets
    /// up controller focus. The avatar is finished before TargetPlayer is assigned, so the window
    /// never receives a half-dressed model.
    /// </summary>
    private IEnumerator CreateWindow()
    {
        // ウィンドウ生成
        m_CCMainObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/CharacterCreateWindow/CharacterCreateMainWindow");

        //ウィンドウ設定
        m_CCMainCom = m_CCMainObj.GetComponent<CharacterCreateMainWindow>();
        // Forces the window's local z to 0 and keeps its x and y.
        m_CCMainObj.transform.localPosition = new Vector3(m_CCMainObj.transform.localPosition.x, m_CCMainObj.transform.localPosition.y, 0.0f);

        m_CCMainCom.SetMane(this);

        CharacterSelectPlayer fpc = m_ModelSet.transform.Find("CharacterModel").GetComponent<CharacterSelectPlayer>(); ;

        m_CharacterModel = m_ModelSet.transform.Find("CharacterModel").gameObject;

        //  キャラクターのテクスチャを更新
        yield return StartCoroutine(UpdateAvatar(fpc, m_CharaSetting));

        m_CCMainCom.TargetPlayer = fpc;

        // Recomputes tangents on the body mesh found under the model. The path depends on the
        // "cm_0001_base(Clone)" and "Hips" children existing when the avatar task ends; a missing
        // child throws here.
        SkinnedMeshRenderer sMesh = m_CharacterModel.transform.transform.Find("cm_0001_base(Clone)").transform.Find("Hips").GetComponent<SkinnedMeshRenderer>();
        TangentSolver.calculateMeshTangents(sMesh.sharedMesh);

        SetFocus();
    }

    /// <summary>
    /// Same dressing and tangent steps as CreateWindow, but takes the first SkinnedMeshRenderer in
    /// the model's children instead of a fixed path.
    /// </summary>
    private IEnumerator SettingDefaultChara()
    {
        m_CharacterModel = m_ModelSet.transform.Find("CharacterModel").gameObject;

        CharacterSelectPlayer fpc = m_CharacterModel.GetComponent<CharacterSelectPlayer>();
        //  キャラクターのテクスチャを更新
        yield return UpdateAvatar(fpc, m_CharaSetting);

        m_CCMainCom.TargetPlayer = fpc;

        SkinnedMeshRenderer sMesh = m_CharacterModel.GetComponentInChildren<SkinnedMeshRenderer>();
        TangentSolver.calculateMeshTangents(sMesh.sharedMesh);
    }

    /// <summary>
    /// Builds a LIST-mode focus group from the main window's left-side objects, rooted on the
    /// window, and requests focus for it.
    /// </summary>
    private void SetFocus()
    {
        var objList = new List<GameObject>();
        objList.AddRange(m_CCMainCom.GetLeftFocusObjList());

        var focusCom = UIFocusableComponent.CreateAndSetFocus(
                objList.ToArray(),
                UIFocusableComponent.OperationMode.LIST,
                m_CCMainCom.gameObject
        );
        UIFocusManager.RequestFocus(focusCom);
    }

    //-------------------------------------------------
    //	1回目のスタート時に操作説明ウィンドウを表示する
    //-------------------------------------------------
    private IEnumerator ShowFirstCharacterCreate()
    {
        //  表示してもらったことがあればなし
        var is_show = PlayerPrefs.GetInt("CHARA_CREATE", 0) == 0;
        // PlayerPrefs key CHARA_CREATE is 0 until the help window has been shown once.
        if (!is_show) { yield break; }

        //  見せたので次回以降はフラグを立てる
        PlayerPrefs.SetInt("CHARA_CREATE", 1);

        //  OKウィンドウの生成
        var okWindowObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
        // Sets the flag before the window opens, so the help is shown at most once per device even
        // if it is closed early.
        var okw = okWindowObj.AddComponent<OKWindow>();
        okw.SetModal();

        //  タイトルを表示
        okw.SetText(StringTable.GetStringTable(StringTable.TableData.D105), StringTable.GetStringTable(StringTable.TableData.MSGID_105_002));
        okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE));

        // Waits for the OK window to deactivate itself, then destroys it.
        while (okWindowObj.activeSelf)
        {
            yield return null;
        }

        DestroyImmediate(okWindowObj);
    }

    /// <summary>
    ///     キャラクター情報を更新する
    /// </summary>
    public IEnumerator UpdateAvatar(FieldPlayerController tgtPl, CharacterSetting setting)
    {
        // Resolves the setting into appearance ids and colours, fills an AvatarDisplay with
        // starter gear and awaits AvatarUtil.SetAvatarTask. A connect dialog covers the wait.
        IsAvatarUpdating = true;
        var face_id   = selDat.GetFaceIdBySex(setting.curGender, setting.curFace);
        var hair_id   = selDat.GetHairIdBySex(setting.curGender, setting.curHairStyle);

        // Indexes the selection lists directly, so an out-of-range curSkin or curHairColor throws
        // here before any dialog appears.
        var bodyColor_id = selDat.skinColorList[setting.curSkin];
        var hairColor_id = selDat.hairColorList[setting.curHairColor];

        CommonUtilBase.CreateConnectDialog();

        AvatarDisplay disp = new AvatarDisplay();

        GlobalResources gr = GlobalResources.GLOBAL_RESOURCES;

        // A colour id missing from the global colour list falls back to entry 0 instead of
        // failing.
        int skinIdx = gr.charaSkinColorList.FindIndex((CharactorColorInfo colorInfo) => { return colorInfo.id == bodyColor_id; });
        Color bodyColor = gr.charaSkinColorList[(skinIdx >= 0 ? skinIdx : 0)].color;

        int hairColIdx = gr.charaHairColorList.FindIndex((CharactorColorInfo colorInfo) => { return colorInfo.id == hairColor_id; });
        Color hairColor = gr.charaHairColorList[(hairColIdx >= 0 ? hairColIdx : 0)].color;

        disp.face_id_org = face_id;
        disp.hair_id_org = hair_id;
        disp.body_color = bodyColor;
        disp.hair_color = hairColor;
        disp.body_color_id_org = bodyColor_id;
        disp.hair_color_id_org = hairColor_id;
        disp.sex_no = setting.curGender;

        //  装備品を外した状態にしておく
        disp.rightweapon_id_org = 0;
        disp.leftweapon_id_org = 0;
        disp.bottoms_id_org = 0;
        disp.tops_id_org = 0;
        disp.head_id_org = 0;
        disp.acce1_id_org = 0;
        disp.acce2_id_org = 0;

        // Starter gear is sorted into slots by itemKind and itemsubKind. Zero ids and ids unknown
        // to itemData are skipped. A later item in the same slot overwrites an earlier one. For
        // example, three kind-2 weapons A, B, C give right = A and left = C.
        foreach (var item_id in gr.charaCreateEquips)
        {
            if(item_id == 0) { continue; }

            var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_id);
            if(item == null) { continue; }

            // The first weapon of kind 2 or 6 goes to the right hand and every later one to the
            // left.
            if (item.itemKind == (int)CommonItemKind.WEAPON || item.itemKind == (int)CommonItemKind.AVATAR)
            {
                if (disp.rightweapon_id_org == 0)
                {
                    disp.rightweapon_id_org = item.itemNo;
                }
                else
                {
                    disp.leftweapon_id_org = item.itemNo;
                }
                continue;
            }

            // Kind 3 fills head, tops, bottoms or, for subkind 52, the left hand. Other subkinds
            // are ignored.
            if (item.itemKind == (int)CommonItemKind.CLOTH)
            {
                switch (item.itemsubKind)
                {
                    case 1:
                        disp.head_id_org = item.itemNo;
                        break;
                    case 2:
                        disp.tops_id_org = item.itemNo;
                        break;
                    case 3:
                        disp.bottoms_id_org = item.itemNo;
                        break;
                    case 52:
                        disp.leftweapon_id_org = item.itemNo;
                        break;
                    default:
                        break;
                }
                continue;
            }

            // Kind 7 uses the same slot mapping, plus accessories and composite armour.
            if (item.itemKind == (int)CommonItemKind.COORDINATE)
            {
                switch (item.itemsubKind)
                {
                    case 1:
                        disp.head_id_org = item.itemNo;
                        break;
                    case 2:
                        disp.tops_id_org = item.itemNo;
                        break;
                    case 3:
                        disp.bottoms_id_org = item.itemNo;
                        break;
                    case 52:
                        disp.leftweapon_id_org = item.itemNo;
                        break;
                    // The first accessory takes acce1; any later accessory overwrites acce2.
                    case 4:
                        if (disp.acce1_id_org == 0)
                        {
                            disp.acce1_id_org = item.itemNo;
                        }
                        else
                        {
                            disp.acce2_id_org = item.itemNo;
                        }
                        break;
                    default:
                        // Composite armour of any other subkind is shown in the tops slot.
                        if (item.isCompositeArmor)
                        {
                            disp.tops_id_org = item.itemNo;
                        }
                        break;
                }
                continue;
            }
        }
        // All ids must be set before SetFromIds runs.
        disp.SetFromIds();

        yield return CommonUtilBase.StartCoroutine(AvatarUtil.SetAvatarTask(tgtPl, disp, tgtPl.UsingGraphicsQuality));

        CommonUtilBase.DeleteConnectDialog();

        IsAvatarUpdating = false;
    }

    /// <summary>
    /// Handles two things each frame: while rotation is on, drag and key/stick rotation of the
    /// model; while a slide is active, the camera lerp.
    /// </summary>
    private void Update()
    {
        if (m_isRotatable)
        {
            if (m_CharacterModel != null)
            {
                // One full screen width of drag is 360 degrees. On a 1280-pixel screen a 64-pixel
                // drag gives 18 degrees, applied as -18 around the up axis.
                float relX = 360* m_touchMane.deltaMousePos.x / Screen.width;

                m_CharacterModel.transform.Rotate(Vector3.up, -relX);

                int keyInt = 0;

                if (Input.GetKey(KeyCode.L))
                {
                    keyInt = 1;
                }
                else if (Input.GetKey(KeyCode.K))
                {
                    keyInt = -1;
                }

                // The stick is checked after the keys, so a held stick overrides a held L or K.
                if (PadController.inst.isDown(ControllerAnalogSticks.LEFT_STICK_LEFT))
                {
                    keyInt = 1;
                }
                else if (PadController.inst.isDown(ControllerAnalogSticks.LEFT_STICK_RIGHT))
                {
                    keyInt = -1;
                }

                if (keyInt == 1)
                {
                    // Key or stick rotation runs at a fixed 180 degrees per second, independent of
                    // frame rate.
                    m_CharacterModel.transform.Rotate(Vector3.up, -180.0f * Time.deltaTime);
                }
                else if (keyInt == -1)
                {
                    m_CharacterModel.transform.Rotate(Vector3.up, 180.0f * Time.deltaTime);
                }
            }
        }



        if (m_isCameraMoving)
        {
            // Normalised progress: 0.15 s into the 0.3 s slide gives 0.5, halfway between the two
            // points.
            float time = (Time.time - m_StartTime) / CAMERA_MOVE_TIME;
            m_Camera.transform.localPosition = Vector3.Lerp(m_StartLerpCameraPos, m_EndLerpCameraPos, time);
            // Once progress passes 1 the camera snaps exactly to the end point and the zoom state
            // flips. A new slide can start only after this.
            if (time > 1.0f)
            {
                m_Camera.transform.localPosition = m_EndLerpCameraPos;
                m_isCameraMoving = false;
                m_isZoomIn = !m_isZoomIn;
            }
        }
    }

    /// <summary>
    /// ズームインする
    /// </summary>
    /// <returns></returns>
    public bool StartZoomIn()
    {
        //  カメラが寄ってたり動いていたらだめ
        if (m_isZoomIn || m_isCameraMoving)
        {
            // Returns false without moving when already zoomed in or mid-slide, so callers can
            // tell whether a zoom started.
            return false;
        }

        StartMoveCamera(START_CAMERA_POS, ZOOM_CAMERA_POS);

        return true;
    }

    /// <summary>
    /// ズームアウトする
    /// </summary>
    /// <returns></returns>
    public bool StartZoomOut()
    {
        //  カメラが寄ってなかったり動いていたらだめ
        if (!m_isZoomIn || m_isCameraMoving)
        {
            // Refuses when not zoomed in or already moving, which keeps zoom-in and zoom-out
            // strictly alternating.
            return false;
        }

        StartMoveCamera(ZOOM_CAMERA_POS, START_CAMERA_POS);

        return true;
    }

    /// <summary>
    /// Records the start time and the two end points, then arms the per-frame lerp in Update.
    /// </summary>
    private void StartMoveCamera(Vector3 startPos, Vector3 endPos)
    {
        m_StartTime = Time.time;
        m_StartLerpCameraPos = startPos;
        m_EndLerpCameraPos = endPos;
        m_isCameraMoving = true;
    }

    /// <summary>
    /// Fades out, then loads the character select scene; the scene load discards this screen.
    /// </summary>
    public IEnumerator ChangeCharaSelect()
    {
        // ウィンドウをフェードアウトしてシーン廃棄
        yield return FadeView.instance.FadeOutTask(CAMERA_MOVE_TIME);

        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneCharaSelect");
    }

    /// <summary>
    /// Fades out, then loads the title scene.
    /// </summary>
    public IEnumerator ChangeTitle()
    {
        // ウィンドウをフェードアウトしてシーン廃棄
        yield return FadeView.instance.FadeOutTask(CAMERA_MOVE_TIME);

        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneTitle");
    }

    /// <summary>
    /// Destroys the main window and this manager's own GameObject.
    /// </summary>
    public void Close()
    {
        Destroy(m_CCMainObj);
        Destroy(this.gameObject);
    }

    private IEnumerator LoadBackMap()
    {
        // Instantiates the backdrop map; Start later looks up that clone's camera by path to move
        // it.
        UnityEngine.Object map = Resources.Load("CharaSelectMap/CharaSelectMap");
        Instantiate(map);

        // Clears the UGUI, UI, WORK, FULLSCREEN_UI and OVERLAY_UI layer bits from the main
        // camera's mask by ANDing with the complement of their combined bits.
        Camera.main.cullingMask &= ~((1<<AvabelLayerMask.inst.UGUI)
                                    |(1<<AvabelLayerMask.inst.UI)
                                    |(1<<AvabelLayerMask.inst.WORK)
                                    |(1<<AvabelLayerMask.inst.FULLSCREEN_UI)
                                    |(1<<AvabelLayerMask.inst.OVERLAY_UI));
        // The main camera's AudioListener is switched off.
        Camera.main.GetComponent<AudioListener>().enabled = false;

        //  バックマップ用の光源方向に切り替える
        PlayerController.inst.SetLightDirection();

        yield break;
    }
}
