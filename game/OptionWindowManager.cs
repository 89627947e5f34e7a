/*
 * Runs a settings screen made of one category list and five category windows (graphics, sound,
 * control, chat, minimap), all created from prefabs and driven from this object. Start fetches the
 * shortcut page limit through CommonApi while a connecting dialog is shown. CreateWindow then
 * builds the windows, LoadSetting fills them from defaults and stored values, and AddFocus wires
 * key or pad navigation between them. The windows call back into this object, registered through
 * SetManager, to switch the visible window, reset to defaults or close. Closing either discards
 * edits and reloads the sound configs (CloseNotSave), or saves every window, applies the values to
 * running game systems and may start a re-login after a graphics change (CloseAll).
 */
using UnityEngine;
using System.Collections;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// The manager sits on its own GameObject, and each category window is a separate GameObject under
/// "UI Root (2D)", so both closing paths destroy six window roots plus this object.
/// </summary>
public class OptionWindowManager : MonoBehaviour
{
    /// <summary>
    /// Each *Obj field holds an instantiated window root and the matching *Com field holds its
    /// component. Both are set in CreateWindow and used until a closing method destroys the roots.
    /// </summary>
    private GameObject m_SelectObj;
    public OptionSelectWindow m_SelectCom;
    private GameObject m_GraphicObj;
    public OptionGraphicSettingWindow m_GraphicCom;
    private GameObject m_ControlObj;
    public OptionControlSettingWindow m_ControlCom;
    private GameObject m_SoundObj;
    public OptionSoundSettingWindow m_SoundCom;
    private GameObject m_ChatObj;
    public OptionChatSettingWindow m_ChatCom;
    private GameObject m_MiniMapObj;
    public OptionMiniMapSettingWindow m_MiniMapCom;    
    
    /// <summary>
    /// The category window currently shown. The Change* methods hide it before recording the new
    /// one, and ChangeDefault picks which window's buttons to toggle by its GameObject name. It is
    /// null until CreateWindow sets it to the graphics window.
    /// </summary>
    private GameObject m_NowObj = null;

    /// <summary>
    /// Set while ChangeDefault's confirmation dialog is open or CloseAllTask is running.
    /// ChangeDefault returns at once while it is true, so a second default request cannot open
    /// another dialog. CloseAllTask never clears it because the object is destroyed at its end.
    /// </summary>
    private bool m_isUpdateTask = false;
    public bool IsUpdateTask { get { return m_isUpdateTask; } set { m_isUpdateTask = value; } }

    /// <summary>
    /// Graphics values captured when settings load. CloseAllTask compares the edited values against
    /// them to decide whether to ask about a re-login, and restores them when the user declines.
    /// </summary>
    private OptionGraphicSettingWindow.GraphicsQuality preGQuality;       
    private GraphicsQualityDetailAccess.DetailElements preGQCustom; 
    private OptionGraphicSettingWindow.EffectDraw preEffQuality;
    /// <summary>
    /// Upper limit for shortcut pages, delivered by the CommonApi.GetShortcutPageMax callback in
    /// Start. While it keeps its initial zero, LoadSetting skips clamping the saved page counts.
    /// </summary>
    private int m_ShortcutPageMax = 0;
    /// <summary>
    /// Screen size type captured at load. CloseAllTask calls ScreenResolution.SetResolution only
    /// when the edited type differs from it.
    /// </summary>
    private ScreenResolution.ScreenSizeType preScreenSizeType;
    /// <summary>ショートカットのページ数の最大数を返します</summary>
    public int ShortcutPageMax { get { return this.m_ShortcutPageMax; } }

    /// <summary>エフェクト表示がALLとそれ以外の間で切り替わったか</summary>
    private bool IsEffectQualityChange
    {
        // True when the effect setting moved into or out of ALL, an exclusive-or of the two ALL
        // tests. Example: ALL before and any other value now gives true, while moving between two
        // values that are both not ALL gives false.
        get
        {
            bool nowAll = m_GraphicCom.m_Setting.effect == OptionGraphicSettingWindow.EffectDraw.ALL;
            bool preAll = preEffQuality == OptionGraphicSettingWindow.EffectDraw.ALL;
            return (nowAll && !preAll) || (!nowAll && preAll);
        }
    }
    
    /// <summary>
    /// Only the first member has an explicit value, so the members run 0, 1, 2 and so on in
    /// declaration order. LoadText depends on this to pre-fill one entry per index. A new member
    /// needs a matching assignment there, or its entry keeps the pre-filled text.
    /// </summary>
    public enum TEXT_KEY
    {
        /// <summary>オプション画面メニュータイトル</summary>     
        OPTION_MENU_TITLE = 0,
        /// <summary>グラフィック設定</summary>     
        MENU_GRAPHIC,
        /// <summary>サウンド設定</summary>     
        MENU_SOUND,
        /// <summary>コントロール設定</summary>     
        MENU_CTRL,
        /// <summary>チャット設定</summary>     
        MENU_CHAT,
        /// <summary>ミニマップ設定</summary>     
        MENU_MINIMAP,
        /// <summary>デフォルト</summary>     
        MENU_DEFAULT,
        /// <summary>決定</summary>     
        MENU_DECIDE,

        /// <summary>グラフィック設定</summary>
        GRAPHIC_SET_TITLE,
        /// <summary>サウンド設定</summary>
        SOUND_SET_TITLE,
        /// <summary>コントロール設定</summary>
        CTRL_SET_TITLE,
        /// <summary>チャット設定</summary>
        CHAT_SET_TITLE,
        /// <summary>ミニマップ設定</summary>
        MINIMAP_SET_TITLE,

        /// <summary>表示人数</summary>
        G_DISP_PERSON,
        /// <summary>及び距離</summary>
        G_DISP_DIST,
        /// <summary>及びキャラ名</summary>
        G_DISP_NAME,  
              
        /// <summary>最大</summary>
        LARGE,
        /// <summary>中</summary>
        MIDDLE,
        /// <summary>最小</summary>
        SMALL,
        /// <summary>なし</summary>
        NONE,
        /// <summary>全表示</summary>
        ALL_DISP,
        /// <summary>非表示</summary>
        NON_DISP,
        /// <summary>パーティのみ</summary>
        PARTY_ONLY,        
        /// <summary>エフェクト</summary>
        EFFECT,        
              
        /// <summary>戦闘スタイル</summary>
        C_BATTLE_STYLE,
        /// <summary>キャラ回転速度</summary>
        C_CAM_ROTEATE,
        /// <summary>カメラタイプ</summary>
        C_CAM_TYPE,
        /// <summary>パッドサイズタイプ</summary>
        C_PAD_SIZE_TYPE,
        /// <summary>サポート</summary>
        C_STYLE_SUPPORT,
        /// <summary>フリー</summary>
        C_STYLE_FREE,
        /// <summary>サポートスタイル説明</summary>
        C_SUPPORT_DESC,
        /// <summary>フリースタイル説明</summary>
        C_FREE_DESC,
        /// <summary>タイプ１・３</summary>
        C_TYPE,
        /// <summary>タイプ１・２・３</summary>
        C_SIZE_TYPE,

        /// <summary>表示人数内容</summary>
        CH_DISP_NUM,
        /// <summary>透明度内容</summary>
        CH_ALPHA,
        /// <summary>チャット内容</summary>
        CH_CHAT_TYPE,
        /// <summary>入力欄</summary>
        INPUT,
        /// <summary>定型文</summary>
        FIXED,
        /// <summary>非表示</summary>
        NON_INDICATION,

        /// <summary>表示内容</summary>
        M_DISP,
        /// <summary>つ</summary>
        M_SCALE,
        /// <summary>%</summary>
        M_ALPHA,

        //ウィンドウ
        /// <summary>設定初期化</summary>
        DEF_CONF_TITLE,
        /// <summary>設定を初期化しますか？</summary>
        DE_CONF_MSG,
        /// <summary>はい</summary>
        YES,
        /// <summary>いいえ</summary>
        NO,

        /// <summary>ON</summary>
        ON,
        /// <summary>OFF</summary>
        OFF,

        /// <summary>画質設定</summary>
        G_Q_LABEL,
        /// <summary>最高品質</summary>
        G_Q_HIGHEST,
        /// <summary>高品質</summary>
        G_Q_HIGH,
        /// <summary>中品質</summary>
        G_Q_MID,
        /// <summary>低品質</summary>
        G_Q_LOW,
        /// <summary>カスタム</summary>
        G_Q_CUSTOM,
        /// <summary>画質変更確認</summary>
        G_Q_DIA_TITLE,
        /// <summary>ゲーム再接続メッセージ</summary>
        G_Q_DIA_MSG,
        /// <summary>キャッシュクリア報告</summary>
        G_Q_CACHE_TITLE,
        /// <summary>リソースキャッシュクリアメッセージ</summary>
        G_Q_CACHE_COMFIRM,
        /// <summary>確認</summary>
        G_Q_CACHE_BTN,
    }

    /// <summary>
    //  テキストの読み込み
    /// </summary>
    public CompactDictionary<int, string> m_TextDict;
    /// <summary>
    /// Builds m_TextDict from StringTable once per manager. It runs from Awake, so the text exists
    /// before Start creates any window or dialog that reads it.
    /// </summary>
    private void LoadText()
    {
        // ディクショナリとしてテキストを取得
        m_TextDict = new CompactDictionary<int, string>();
        // Adds one entry for every TEXT_KEY index from 0 to the member count minus one, so every
        // key exists before the assignments below write to it.
        for (int i = 0; i < Enum.GetNames(typeof(TEXT_KEY)).Length; i++)
        {
            string _tstr = "aa";
            m_TextDict.Add(i, _tstr);
        }
        // Each TEXT_KEY is mapped to one StringTable entry. YES and NO take common table entries,
        // and the rest take option-specific ones. The order of the assignments does not matter
        // because each writes only its own key.
        m_TextDict[(int)TEXT_KEY.OPTION_MENU_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_MENU_TITLE);
        m_TextDict[(int)TEXT_KEY.MENU_GRAPHIC] = StringTable.GetStringTable(StringTable.TableData.OPTION_MENU_GRAPHIC);           
        m_TextDict[(int)TEXT_KEY.MENU_SOUND] = StringTable.GetStringTable(StringTable.TableData.OPTION_MENU_SOUND);        
        m_TextDict[(int)TEXT_KEY.MENU_CTRL] = StringTable.GetStringTable(StringTable.TableData.OPTION_MENU_CTRL);        
        m_TextDict[(int)TEXT_KEY.MENU_CHAT] = StringTable.GetStringTable(StringTable.TableData.OPTION_MENU_CHAT);        
        m_TextDict[(int)TEXT_KEY.MENU_MINIMAP] = StringTable.GetStringTable(StringTable.TableData.OPTION_MENU_MINIMAP);        
        m_TextDict[(int)TEXT_KEY.MENU_DEFAULT] = StringTable.GetStringTable(StringTable.TableData.OPTION_MENU_DEFAULT);        
        m_TextDict[(int)TEXT_KEY.MENU_DECIDE] = StringTable.GetStringTable(StringTable.TableData.OPTION_MENU_DECIDE);
        m_TextDict[(int)TEXT_KEY.GRAPHIC_SET_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_GRAPHIC_SET_TITLE);
        m_TextDict[(int)TEXT_KEY.SOUND_SET_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_SOUND_SET_TITLE);
        m_TextDict[(int)TEXT_KEY.CTRL_SET_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_CTRL_SET_TITLE);
        m_TextDict[(int)TEXT_KEY.CHAT_SET_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_CHAT_SET_TITLE);
        m_TextDict[(int)TEXT_KEY.MINIMAP_SET_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_MINIMAP_SET_TITLE);
        m_TextDict[(int)TEXT_KEY.G_DISP_PERSON] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_DISP_PERSON);
        m_TextDict[(int)TEXT_KEY.G_DISP_DIST] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_DISP_DIST);     
        m_TextDict[(int)TEXT_KEY.G_DISP_NAME] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_DISP_NAME);
        m_TextDict[(int)TEXT_KEY.LARGE] = StringTable.GetStringTable(StringTable.TableData.OPTION_LARGE);
        m_TextDict[(int)TEXT_KEY.MIDDLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_MIDDLE);
        m_TextDict[(int)TEXT_KEY.SMALL] = StringTable.GetStringTable(StringTable.TableData.OPTION_SMALL);
        m_TextDict[(int)TEXT_KEY.NONE] = StringTable.GetStringTable(StringTable.TableData.OPTION_NONE);
        m_TextDict[(int)TEXT_KEY.ALL_DISP] = StringTable.GetStringTable(StringTable.TableData.OPTION_ALL_DISP);
        m_TextDict[(int)TEXT_KEY.NON_DISP] = StringTable.GetStringTable(StringTable.TableData.OPTION_NON_DISP);
        m_TextDict[(int)TEXT_KEY.PARTY_ONLY] = StringTable.GetStringTable(StringTable.TableData.OPTION_PARTY_ONLY);                 
        m_TextDict[(int)TEXT_KEY.EFFECT] = StringTable.GetStringTable(StringTable.TableData.OPTION_EFFECT);
        m_TextDict[(int)TEXT_KEY.C_BATTLE_STYLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_C_BATTLE_STYLE);
        m_TextDict[(int)TEXT_KEY.C_CAM_ROTEATE] = StringTable.GetStringTable(StringTable.TableData.OPTION_C_CAM_ROTEATE);        
        m_TextDict[(int)TEXT_KEY.C_CAM_TYPE] = StringTable.GetStringTable(StringTable.TableData.OPTION_C_CAM_TYPE);        
        m_TextDict[(int)TEXT_KEY.C_PAD_SIZE_TYPE] = StringTable.GetStringTable(StringTable.TableData.OPTION_C_PAD_SIZE_TYPE);        
        m_TextDict[(int)TEXT_KEY.C_STYLE_SUPPORT] = StringTable.GetStringTable(StringTable.TableData.OPTION_C_STYLE_SUPPORT);
        m_TextDict[(int)TEXT_KEY.C_TYPE] = StringTable.GetStringTable(StringTable.TableData.OPTION_C_TYPE);     
        m_TextDict[(int)TEXT_KEY.C_SIZE_TYPE] = StringTable.GetStringTable(StringTable.TableData.OPTION_C_SIZE_TYPE);
        m_TextDict[(int)TEXT_KEY.C_STYLE_FREE] = StringTable.GetStringTable(StringTable.TableData.OPTION_C_STYLE_FREE);        
        m_TextDict[(int)TEXT_KEY.C_SUPPORT_DESC] = StringTable.GetStringTable(StringTable.TableData.OPTION_C_SUPPORT_DESC);       
        m_TextDict[(int)TEXT_KEY.C_FREE_DESC] = StringTable.GetStringTable(StringTable.TableData.OPTION_C_FREE_DESC);
        m_TextDict[(int)TEXT_KEY.CH_DISP_NUM] = StringTable.GetStringTable(StringTable.TableData.OPTION_CH_DISP_NUM);       
        m_TextDict[(int)TEXT_KEY.CH_ALPHA] = StringTable.GetStringTable(StringTable.TableData.OPTION_CH_ALPHA);       
        m_TextDict[(int)TEXT_KEY.CH_CHAT_TYPE] = StringTable.GetStringTable(StringTable.TableData.OPTION_CH_CHAT_TYPE);       
        m_TextDict[(int)TEXT_KEY.INPUT] = StringTable.GetStringTable(StringTable.TableData.OPTION_INPUT);   
        m_TextDict[(int)TEXT_KEY.FIXED] = StringTable.GetStringTable(StringTable.TableData.OPTION_FIXED);   
        m_TextDict[(int)TEXT_KEY.NON_INDICATION] = StringTable.GetStringTable(StringTable.TableData.OPTION_NON_INDICATION);   
        m_TextDict[(int)TEXT_KEY.M_DISP] = StringTable.GetStringTable(StringTable.TableData.OPTION_M_DISP);   
        m_TextDict[(int)TEXT_KEY.M_SCALE] = StringTable.GetStringTable(StringTable.TableData.OPTION_M_SCALE);   
        m_TextDict[(int)TEXT_KEY.M_ALPHA] = StringTable.GetStringTable(StringTable.TableData.OPTION_M_ALPHA);   
        m_TextDict[(int)TEXT_KEY.DEF_CONF_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_DEF_CONF_TITLE);
        m_TextDict[(int)TEXT_KEY.DE_CONF_MSG] = StringTable.GetStringTable(StringTable.TableData.OPTION_DE_CONF_MSG);
        m_TextDict[(int)TEXT_KEY.YES] = StringTable.GetStringTable(StringTable.TableData.COMMON_YES);   
        m_TextDict[(int)TEXT_KEY.NO] = StringTable.GetStringTable(StringTable.TableData.COMMON_NO);   
        m_TextDict[(int)TEXT_KEY.ON] = StringTable.GetStringTable(StringTable.TableData.OPTION_ON);   
        m_TextDict[(int)TEXT_KEY.OFF] = StringTable.GetStringTable(StringTable.TableData.OPTION_OFF);

        m_TextDict[(int)TEXT_KEY.G_Q_LABEL] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_LABEL);
        m_TextDict[(int)TEXT_KEY.G_Q_HIGHEST] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_HIGHEST);
        m_TextDict[(int)TEXT_KEY.G_Q_HIGH] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_HIGH);
        m_TextDict[(int)TEXT_KEY.G_Q_MID] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_MID);
        m_TextDict[(int)TEXT_KEY.G_Q_LOW] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_LOW);
        m_TextDict[(int)TEXT_KEY.G_Q_CUSTOM] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_CUSTOM);
        m_TextDict[(int)TEXT_KEY.G_Q_DIA_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_DIA_TITLE);
        m_TextDict[(int)TEXT_KEY.G_Q_DIA_MSG] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_DIA_MSG);
        m_TextDict[(int)TEXT_KEY.G_Q_CACHE_TITLE] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_CACHE_TITLE);
        m_TextDict[(int)TEXT_KEY.G_Q_CACHE_COMFIRM] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_CACHE_COMFIRM);
        m_TextDict[(int)TEXT_KEY.G_Q_CACHE_BTN] = StringTable.GetStringTable(StringTable.TableData.OPTION_G_Q_CACHE_BTN);
    }

    /// <summary>
    //  初期化
    /// </summary>
    void Awake()
    {
        // Text must be loaded before Start, because the dialogs in ChangeDefault and CloseAllTask
        // read m_TextDict.
        LoadText();
    }

    /// <summary>
    /// Unity runs Start as a coroutine because it returns IEnumerator. Each yield return of a
    /// nested IEnumerator waits for that routine to finish before the next step.
    /// </summary>
    IEnumerator Start()
    {
        // UIManager 使用しているのであれば非表示にする
        if (TitleWindowExec.m_instance == null)
        {
            // When no TitleWindowExec instance exists, the main UI is hidden while this screen is
            // open. CloseNotSave and CloseAllTask show it again on the same condition.
            UIManager.MainUIVisible = false;
        }

        m_NowObj = null;
        CommonUtilBase.CreateConnectDialog();
        // The page limit must be known before CreateWindow reaches LoadSetting, which clamps the
        // saved shortcut page counts to it. The connecting dialog stays up only for this call.
        yield return CommonApi.GetShortcutPageMax(dst => { this.m_ShortcutPageMax = dst; }, this);
        CommonUtilBase.DeleteConnectDialog();
        yield return CreateWindow();        
    }

    /// <summary>
    /// Instantiates the six window prefabs and registers this manager with each. It leaves only the
    /// category list and the graphics window active, so graphics is the first category shown.
    /// </summary>
    private IEnumerator CreateWindow()
    {
        m_SelectObj = CommonApi.CreateUi("UI Root (2D)", "ui/OptionWindow/OptionSelectWindow");
        m_SelectCom = m_SelectObj.GetComponent<OptionSelectWindow>();
        m_GraphicObj = CommonApi.CreateUi("UI Root (2D)", "ui/OptionWindow/OptionGraphicSettingWindow");
        m_GraphicCom = m_GraphicObj.GetComponent<OptionGraphicSettingWindow>();
        m_SoundObj = CommonApi.CreateUi("UI Root (2D)", "ui/OptionWindow/OptionSoundSettingWindow");
        m_SoundCom = m_SoundObj.GetComponent<OptionSoundSettingWindow>();
        m_ControlObj = CommonApi.CreateUi("UI Root (2D)", "ui/OptionWindow/OptionControlSettingWindow");
        m_ControlCom = m_ControlObj.GetComponent<OptionControlSettingWindow>();
        m_ChatObj = CommonApi.CreateUi("UI Root (2D)", "ui/OptionWindow/OptionChatSettingWindow");
        m_ChatCom = m_ChatObj.GetComponent<OptionChatSettingWindow>();
        m_MiniMapObj = CommonApi.CreateUi("UI Root (2D)", "ui/OptionWindow/OptionMiniMapSettingWindow");
        m_MiniMapCom = m_MiniMapObj.GetComponent<OptionMiniMapSettingWindow>();        

        // マネージャーの登録
        m_SelectCom.SetManager(this);
        // SetManager lets each window call back into the Change*, ChangeDefault and close methods
        // of this object.
        m_GraphicCom.SetManager(this);
        m_SoundCom.SetManager(this);
        m_ControlCom.SetManager(this);
        m_ChatCom.SetManager(this);
        m_MiniMapCom.SetManager(this);        

        // Control, chat, sound and minimap start hidden, while select and graphics stay active,
        // matching the m_NowObj value set just below.
        CommonUtilBase.SetActiveRecursively(m_ControlObj, false);
        CommonUtilBase.SetActiveRecursively(m_ChatObj, false);
        CommonUtilBase.SetActiveRecursively(m_SoundObj, false);
        CommonUtilBase.SetActiveRecursively(m_MiniMapObj, false);

        m_NowObj = m_GraphicObj;

        // Settings load only after every component exists, because LoadSetting writes into all
        // five windows.
        yield return LoadSetting();

        // Focus groups are built last, after LoadSetting, from each window's focus object list.
        AddFocus();
    }

    /// <summary>
    /// Creates one vertical focus group per window and links them. The category list is the hub:
    /// submitting a category button moves focus into that window's group, and cancel in any window
    /// returns focus to the list.
    /// </summary>
    private void AddFocus()
    {
        UIFocusableComponent selCom = null;
        UIFocusableComponent graCom = null;
        UIFocusableComponent sndCom = null;
        UIFocusableComponent chaCom = null;
        UIFocusableComponent minCom = null;
        UIFocusableComponent ctlCom = null;
        // The lambdas below capture these locals by reference, so each handler reaches whichever
        // group the variable holds when the handler runs.
        selCom = UIFocusableComponent.CreateAndSetFocus(m_SelectCom.GetFocusObjList().ToArray(),
                                                                UIFocusableComponent.OperationMode.VERTICAL,
                                                                m_SelectCom.gameObject);
        // Moving the cursor onto a category button sends it OnClick, so the visible window follows
        // the cursor without a submit. The OK and Default buttons are excluded, so moving onto
        // them triggers nothing.
        selCom.OnCursorMoveAction = (obj) =>
        {
            if (obj != null)
            {
                if (obj.name != "OKButton" && obj.name != "DefaultButton")
                    obj.SendMessage("OnClick");
            }
        };
        graCom = UIFocusableComponent.CreateAndSetFocus(m_GraphicCom.GetFocusObjList().ToArray(),
                                                                UIFocusableComponent.OperationMode.VERTICAL,
                                                                m_GraphicCom.gameObject);
        // Cancel inside a category window returns focus to the category list and does not change
        // which window is shown.
        graCom.onCancelKeyAction = () =>
            {
                UIFocusManager.RequestFocus(selCom);
            };
        // Extends the group's own extra input check with ScrollFocusEx, so the scroll panel
        // follows the selected item. The minimap group gets only a cancel handler and no such
        // extension.
        graCom.CheckExInputAction = () =>
            {
                graCom.CheckEXInput();
                ScrollFocusEx(graCom);
            };
        sndCom = UIFocusableComponent.CreateAndSetFocus(m_SoundCom.GetFocusObjList().ToArray(),
                                                                UIFocusableComponent.OperationMode.VERTICAL,
                                                                m_SoundCom.gameObject);
        sndCom.onCancelKeyAction = () =>
            {
                UIFocusManager.RequestFocus(selCom);
            };
        sndCom.CheckExInputAction = () =>
            {
                sndCom.CheckEXInput();
                ScrollFocusEx(sndCom);
            };
        chaCom = UIFocusableComponent.CreateAndSetFocus(m_ChatCom.GetFocusObjList().ToArray(),
                                                                UIFocusableComponent.OperationMode.VERTICAL,
                                                                m_ChatCom.gameObject);
        chaCom.onCancelKeyAction = () =>
            {
                UIFocusManager.RequestFocus(selCom);
            };
        chaCom.CheckExInputAction = () =>
            {
                chaCom.CheckEXInput();
                ScrollFocusEx(chaCom);
            };
        minCom = UIFocusableComponent.CreateAndSetFocus(m_MiniMapCom.GetFocusObjList().ToArray(),
                                                                UIFocusableComponent.OperationMode.VERTICAL,
                                                                m_MiniMapCom.gameObject);
        minCom.onCancelKeyAction = () =>
            {
                UIFocusManager.RequestFocus(selCom);
            };
        ctlCom = UIFocusableComponent.CreateAndSetFocus(m_ControlCom.GetFocusObjList().ToArray(),
                                                                UIFocusableComponent.OperationMode.VERTICAL,
                                                                m_ControlCom.gameObject);
        ctlCom.onCancelKeyAction = () =>
            {
                UIFocusManager.RequestFocus(selCom);
            };
        ctlCom.CheckExInputAction = () =>
            {
                ctlCom.CheckEXInput();
                ScrollFocusEx(ctlCom);
            };

        // Button names must match the prefab children exactly. A name with no case here, such as
        // OKButton or DefaultButton, leaves focus where it is.
        selCom.onSubmitKeyAction = (obj) =>
        {
            if (obj == null)
                return;
            switch (obj.name)
            {
                case "GraphicButton":
                    UIFocusManager.RequestFocus(graCom);
                    break;
                case "SoundButton":
                    UIFocusManager.RequestFocus(sndCom);
                    break;
                case "ControlButton":
                    UIFocusManager.RequestFocus(ctlCom);
                    break;
                case "ChatButton":
                    UIFocusManager.RequestFocus(chaCom);
                    break;
                case "MiniMapButton":
                    UIFocusManager.RequestFocus(minCom);
                    break;
            }
        };
        // Focus starts on the category list.
        UIFocusManager.RequestFocus(selCom);
    }

    /// <summary>
    /// Scrolls the panel that holds the selected item so the item keeps a 100-unit margin from the
    /// top and bottom edges of the visible clip area. clipRange holds the center in x,y and the
    /// size in z,w, so the visible band runs from y - w/2 to y + w/2. panelHeight is the content
    /// height minus the visible height, which is the range the full scroll bar covers.
    /// </summary>
    private void ScrollFocusEx(UIFocusableComponent com)
    {
        // The selected object's direct parent must carry both the UIPanel and the UIDraggablePanel
        // components.
        GameObject parentObject = com.selectedObject.transform.parent.gameObject;

        Vector4 clipRange = parentObject.GetComponent<UIPanel>().clipRange;
        float panelHeight = parentObject.GetComponent<UIDraggablePanel>().bounds.size.y - clipRange.w;                
        float toY = com.selectedObject.transform.localPosition.y;
        float upBorderY = clipRange.y + clipRange.w * 0.5f;
        float downBorderY = clipRange.y - clipRange.w * 0.5f;
        // Example: a clip center y of 0 and a height of 400 put the borders at 200 and -200. An
        // item at y 150 is 50 from the top border, inside the 100 margin, so toHeight is |150 -
        // 100| = 50. With a content height of 1400, panelHeight is 1000 and scrollValue drops by
        // 0.05.
        if (toY > upBorderY || (upBorderY - toY) < 100f)
        {
            float toHeight = Mathf.Abs(toY - (upBorderY - 100f));
            var scrollbar = parentObject.GetComponent<UIDraggablePanel>().verticalScrollBar;
            // When the distance exceeds one visible height, the bar jumps straight to 0 (the end
            // reached by scrolling up) instead of stepping.
            scrollbar.scrollValue = toHeight > clipRange.w ? 0f : scrollbar.scrollValue - toHeight / panelHeight;
        }
        else if (toY < downBorderY || (toY - downBorderY) < 100f)
        {
            // Mirror case: in the same panel, an item at y -180 is 20 above the bottom border, so
            // toHeight is |-180 - (-100)| = 80 and scrollValue rises by 0.08. It jumps to 1
            // instead when the distance exceeds the visible height.
            float toHeight = Mathf.Abs(toY - (downBorderY + 100f));
            var scrollbar = parentObject.GetComponent<UIDraggablePanel>().verticalScrollBar;
            scrollbar.scrollValue = toHeight > clipRange.w ? 1f : scrollbar.scrollValue + toHeight / panelHeight;
        }
    }

    /// <summary>
    /// Each Change* method does nothing when its window is already active. Otherwise it shows that
    /// window, hides the previous m_NowObj and records the new one. This method hides first and
    /// then shows, while the other Change* methods show first.
    /// </summary>
    public void ChangeGraphic()
    {
        if (m_GraphicObj.activeSelf)
        {
            return;
        }
        CommonUtilBase.SetActiveRecursively(m_NowObj, false);
        CommonUtilBase.SetActiveRecursively(m_GraphicObj, true);
        m_NowObj = m_GraphicObj;
    }

    public void ChangeSound()
    {
        if (m_SoundObj.activeSelf)
        {
            return;
        }
        CommonUtilBase.SetActiveRecursively(m_SoundObj, true);
        CommonUtilBase.SetActiveRecursively(m_NowObj, false);
        m_NowObj = m_SoundObj;
    }

    public void ChangeControl()
    {
        if (m_ControlObj.activeSelf)
        {
            return;
        }
        CommonUtilBase.SetActiveRecursively(m_ControlObj, true);
        m_ControlCom.HideConfigObject();    //次に開いた時用に子を畳んでおく
        CommonUtilBase.SetActiveRecursively(m_NowObj, false);
        m_ControlCom.CheckPadSizeType();    //ボタンサイズ切り替えの反映を行う
        m_NowObj = m_ControlObj;       

    }

    public void ChangeChat()
    {
        if (m_ChatObj.activeSelf)
        {
            return;
        }
        CommonUtilBase.SetActiveRecursively(m_ChatObj, true);
        CommonUtilBase.SetActiveRecursively(m_NowObj, false);
        m_NowObj = m_ChatObj;
    }

    public void ChangeMiniMap()
    {
        if (m_MiniMapObj.activeSelf)
        {
            return;
        }
        CommonUtilBase.SetActiveRecursively(m_MiniMapObj, true);
        CommonUtilBase.SetActiveRecursively(m_NowObj, false);
        m_NowObj = m_MiniMapObj;
    }

    /// <summary>
    /// 変更をデフォルトに戻す
    /// </summary>
    public IEnumerator ChangeDefault()
    {
        // Guards against re-entry: while a default or close task runs, another request ends
        // immediately.
        if (IsUpdateTask)
        {
            yield break;
        }
        this.m_isUpdateTask = true;

        // Disables the buttons of the category list and of the shown window while the confirmation
        // dialog is up. The second switch below turns the same buttons back on.
        m_SelectCom.ButtonOff();
        // The cases match window GameObject names. If m_NowObj's name matches none of them, only
        // the category list buttons are toggled.
        switch (m_NowObj.name)
        {
            case "OptionGraphicSettingWindow":
                m_GraphicCom.ButtonOff();
                break;
            case "OptionSoundSettingWindow":
                m_SoundCom.ButtonOff();
                break;
            case "OptionControlSettingWindow":
                m_ControlCom.ButtonOff();
                break;
            case "OptionChatSettingWindow":
                m_ChatCom.ButtonOff();
                break;
            case "OptionMiniMapSettingWindow":
                m_MiniMapCom.ButtonOff();
                break;
        }
        // The dialog is a YesNoWindow prefab from another screen, with a YesNoWindow component
        // added at run time and filled with the default-confirmation texts.
        GameObject YNWindow = CommonApi.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/YesNoWindow");
        YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
        ynw.SetText(m_TextDict[(int)TEXT_KEY.DEF_CONF_TITLE], m_TextDict[(int)TEXT_KEY.DE_CONF_MSG]);
        ynw.SetButtonText(m_TextDict[(int)TEXT_KEY.YES], m_TextDict[(int)TEXT_KEY.NO]);
        ynw.SetModal();

        // Polls once per frame. The loop ends once the dialog's GameObject is inactive, and
        // m_result is then read as the answer.
        while(YNWindow.activeSelf)
        {
            yield return null;
        }
        // A yes resets every window, not only the shown one.
        if (ynw.m_result)
        {
            m_ControlCom.DefaultSetting();
            m_GraphicCom.DefaultSetting();
            m_SoundCom.DefaultSetting();
            m_ChatCom.DefaultSetting();
            // Chat also resets its fixed message strings.
            m_ChatCom.DefaultFixedStringSetting();
            m_MiniMapCom.DefaultSetting(); 
        }
        // Destroyed immediately, so the dialog is gone before the buttons are turned back on.
        DestroyImmediate(YNWindow);

        switch (m_NowObj.name)
        {
            case "OptionGraphicSettingWindow":
                    m_GraphicCom.ButtonOn();
                    break;
            case "OptionSoundSettingWindow":
                    m_SoundCom.ButtonOn();
                    break;
            case "OptionControlSettingWindow":
                    m_ControlCom.ButtonOn();
                    break;
            case "OptionChatSettingWindow":
                    m_ChatCom.ButtonOn();
                    break;
            case "OptionMiniMapSettingWindow":
                    m_MiniMapCom.ButtonOn();
                    break;
        }
        m_SelectCom.ButtonOn();

        // Clearing the flag lets later default or close requests run. The manager's GameObject is
        // then set active.
        this.m_isUpdateTask = false;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 保存せずに閉じる
    /// </summary>
    public void CloseNotSave()
    {
        // Hands control back on the same condition Start used: it reopens the title window if one
        // exists, and otherwise shows the main UI again. It then destroys the six windows and this
        // object without saving.
        if (TitleWindowExec.m_instance != null)
        {
            TitleWindowExec.m_instance.OpenClose(true);
        }
        else
        {
            UIManager.MainUIVisible = true;
        }
        DestroyImmediate(m_ChatObj);
        DestroyImmediate(m_SoundObj);
        DestroyImmediate(m_ControlObj);
        DestroyImmediate(m_GraphicObj);
        DestroyImmediate(m_SelectObj);
        DestroyImmediate(m_MiniMapObj);
        DestroyImmediate(gameObject);

        // These calls still run after this object is destroyed, because the method continues to
        // its end. They call Load on the sound, UI sound and voice configs.
        GameSystem.inst.soundConfig.Load();
        GameSystem.inst.uiSoundConfig.Load();
        GameSystem.inst.voiceConfig.Load();
    }

    /// <summary>
    /// Hides the shown window and this manager without destroying them. ChangeOn reverses this
    /// using the same m_NowObj.
    /// </summary>
    public void ChangeOff()
    {
        m_NowObj.gameObject.SetActive(false);
        gameObject.gameObject.SetActive(false);
    }
    public void ChangeOn()
    {
        m_NowObj.gameObject.SetActive(true);
        gameObject.gameObject.SetActive(true);
    }
    /// <summary>
    /// Runs the save-and-close sequence as a coroutine on this object.
    /// </summary>
    public void CloseAll()
    {
        StartCoroutine(CloseAllTask());
    }

    /// <summary>
    /// Decides on a re-login from the graphics changes and saves all windows. It then applies the
    /// saved values to the camera, player, managers and scene, hands back the outer UI and destroys
    /// every window. It ends by starting a re-login when the user accepted a graphics change.
    /// </summary>
    private IEnumerator CloseAllTask()
    {
        // Set first so ChangeDefault cannot start while saving. It is never cleared because this
        // object is destroyed at the end.
        m_isUpdateTask = true;
        bool needRelogin = false;

        // Counts as a quality change when the preset differs from the loaded one, or when the
        // preset is CUSTOM and its detail elements differ. Example: CUSTOM before and after with
        // one detail toggled takes this branch, while HIGH before and after never does.
        if (m_GraphicCom.m_Setting.gQuality != preGQuality 
            || (m_GraphicCom.m_Setting.gQuality == OptionGraphicSettingWindow.GraphicsQuality.CUSTOM && !m_GraphicCom.m_Setting.gqCustomElements.Equals(preGQCustom)))
        {
            //画質設定
            if(TitleWindowExec.m_instance == null)
            {
                // The user is asked only when no TitleWindowExec instance exists. With a title
                // window present, the new values are kept and needRelogin stays false.
                yield return CommonApi.YesNoDialogTask((isYes) =>
                {
                    if (isYes)
                    {
                        needRelogin = true;
                    }
                    else
                    {
                        // Declining restores all three graphics values captured at load, including
                        // the effect setting.
                        m_GraphicCom.m_Setting.gQuality = preGQuality;
                        m_GraphicCom.m_Setting.gqCustomElements = preGQCustom;
                        m_GraphicCom.m_Setting.effect = preEffQuality;
                    }
                },
                m_TextDict[(int)TEXT_KEY.G_Q_DIA_TITLE], 
                m_TextDict[(int)TEXT_KEY.G_Q_DIA_MSG], 
                m_TextDict[(int)TEXT_KEY.YES],
                m_TextDict[(int)TEXT_KEY.NO],
                true);
            }           
            // Evaluated after a possible revert, so declining the dialog leaves this flag false.
            // In the title-window case it reflects the edited effect value.
            EffectManager.needChangeEffectQuality = IsEffectQualityChange;            
        }
        else if(IsEffectQualityChange)
        {
            if (TitleWindowExec.m_instance == null)
            {
                // Reached when only the effect setting crossed the ALL boundary and quality is
                // unchanged. The dialog uses separate effect texts, and a yes both flags the
                // effect change and forces a re-login.
                yield return CommonApi.YesNoDialogTask((isYes) =>
                {
                    if (isYes)
                    {
                        EffectManager.needChangeEffectQuality = true;
                        needRelogin = true;
                    }
                    else
                    {
                        // Declining restores only the effect setting.
                        m_GraphicCom.m_Setting.effect = preEffQuality;
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.OPTION_EFFECT_CHANGE_TITLE),
                StringTable.GetStringTable(StringTable.TableData.OPTION_EFFECT_CHANGE_MSG),
                m_TextDict[(int)TEXT_KEY.YES],
                m_TextDict[(int)TEXT_KEY.NO],
                true);
            }
            else
            {
                // With a title window present, the effect change is flagged without a dialog and
                // without a re-login.
                EffectManager.needChangeEffectQuality = true; 
            }


        }

        // 通信開始
        CommonUtilBase.CreateConnectDialog();
        // Saving runs under the connecting dialog created just above, which stays until the push
        // notification request finishes.
        yield return SaveSetting();
        // Notifies the mainUISetting listeners after SaveSetting has written the minimap values
        // into it.
        GameSystem.inst.mainUISetting.onUpdate.Invoke(GameSystem.inst.mainUISetting);
        // Fixed chat messages are reloaded after the chat window's SaveSetting has run.
        GameSystem.inst.fixedChatMessageList.LoadAllSettings();

        // カメラ速度調整
        PlayerCamera.inst.RotateSpeedChange(m_ControlCom.m_Setting.camRotateSpd * 0.01f);

        // カメラタイプ変更
        PlayerCamera.inst.SetCameraType((int)m_ControlCom.m_Setting.camType);

        // フィールド人数表示調整
        if (FieldPlayerManager.inst != null)
            FieldPlayerManager.inst.nameDispChange((int)m_GraphicCom.m_Setting.distance, (int)m_GraphicCom.m_Setting.name);
        
        // プレイヤーをコントロールスタイル変更
        GameObject player = GameObject.Find("MyPlayer");
        // The player is looked up by the GameObject name "MyPlayer", and the style step is skipped
        // when none is found. SUPPORT maps to true, and FREE or any other style leaves it false.
        if (player)
        {
            bool isSupport = false;
            switch (m_ControlCom.m_Setting.style)
            {
                case OptionControlSettingWindow.BattleStyleNum.SUPPORT: isSupport = true; break;
                case OptionControlSettingWindow.BattleStyleNum.FREE:    isSupport = false; break;
            }
            player.GetComponent<PlayerController>().SetControlSetting(isSupport);
        }

        // コマンドウィンドウ
        ShortCutManager.m_inst.NormalShortCutPageMax = m_ControlCom.m_Setting.shortcutPage;
        // Both page counts go straight to ShortCutManager from the control window's current
        // settings.
        ShortCutManager.m_inst.EmoShortCutPageMax = m_ControlCom.m_Setting.emoShortcutPage;

        // 感情ショートカットアイコン有効フラグ
        if (m_ControlCom.IsCheckEmoIcon)
        {
            // Runs only when IsCheckEmoIcon is true. The icon kind EmotionShortCutOff is removed
            // when showEmoIcon is false and added when it is true.
            if (!m_ControlCom.m_Setting.showEmoIcon)
            {
                // 表示されていたら表示させない
                MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.EmotionShortCutOff);
            }
            else
            {
                // 表示されていないときは表示する
                MenuIconExec.AddIcon(MenuIconDatas.IconKind.EmotionShortCutOff);
            }
        }

        // アイテム帰還アイコン表示フラグ
        if (m_ControlCom.IsCheckHomeReturnIcon)
            MenuIconExec.CheckCreateHomeReturnIcon();

        // アイテム帰還・クエストアイコン有効フラグ
        if (m_ControlCom.IsCheckHomeReturnIcon || m_ControlCom.IsCheckQuestIcon)
             MenuIconExec.CheckCreateQuestAcceptIcon();

        // HP表示
        if (PlayerController.inst != null)
        {
            // Own name and life bar, icon display and the party bar are applied only while a
            // PlayerController instance exists.
            FieldPlayerManager.inst.ownNameDisp = m_GraphicCom.m_Setting.myLifeBarAndNameEnable;
            FieldPlayerManager.inst.ownIconDisp = m_GraphicCom.m_Setting.showLifeBarIconEnable;
            // HPバー
            PartyManager.inst.SetPartyBarEnable(m_ControlCom.m_Setting.partyBarEnable);
        }


        // サウンド再読み込み
        yield return SceneManager.uiSoundManager.LoadSystem2DSound();

        // 描画距離設定
        SceneManager.mobManager.opDisNum = m_GraphicCom.m_Setting.distance;
        // One distance value drives the mob, NPC and opc managers, and the person count applies to
        // opcManager only.
        SceneManager.npcManager.opDisNum = m_GraphicCom.m_Setting.distance;
        SceneManager.opcManager.opDisNum = m_GraphicCom.m_Setting.distance;
        SceneManager.opcManager.opPersonNum = m_GraphicCom.m_Setting.personNum;

        // The camera shake scale type comes from the control settings.
        PlayerCamera.inst.ShakeScaleType = m_ControlCom.m_Setting.camsSakeType;

        // 画質反映
        SceneManager.inst.GraphicsQuality = m_GraphicCom.m_Setting.gQuality;
        // These scene settings are applied whatever needRelogin holds. When it is true, they are
        // in place before ReloginStart runs.
        SceneManager.inst.EffectDrawSetting = m_GraphicCom.m_Setting.effect;        
        SceneManager.inst.IsDmgEffDraw = m_GraphicCom.m_Setting.dmgEffFlag;        
        // ダメージ表示
        SceneManager.inst.DamageDrawSetting = m_GraphicCom.m_Setting.damage;
        SceneManager.inst.PvDamageDispSetting = m_GraphicCom.m_Setting.PvAtkDamageDisp;
        // ペット表示
        SceneManager.inst.PetDispSetting = m_GraphicCom.m_Setting.petDisp;

        // 適用距離を反映
        if (FieldPlayerManager.inst != null && NetManager.inst != null)
        {
            // The receive radius uses the fixed MAX_PVP_DRAW_DISTANCE whenever any of the three
            // controller instances exists, and otherwise the field draw distance. Nothing is set
            // when FieldPlayerManager or NetManager is missing.
            if (PvController.m_inst != null || OfficialPvController.m_inst != null || TowerAttackController.m_inst != null)
            {
                CommonApi.SetObjRecieveRadius(OPCManager.inst.MAX_PVP_DRAW_DISTANCE);
            }
            else
            {
                CommonApi.SetObjRecieveRadius(FieldPlayerManager.inst.GetDrawDist());
            }
        }

        //プッシュ通知リクエスト設定を設定
        GameSystemBase.RaidNotifyEnable = m_ControlCom.m_Setting.raidNotifyEnable;
        // The notification flags applied here are the same values SaveSetting_ControlNotify wrote
        // to PlayerPrefs.
        GameSystemBase.GuerrillaNotifyEnable = m_ControlCom.m_Setting.guerrillaNotifyEnable;
        GameSystemBase.SiegeNotifyEnable = m_ControlCom.m_Setting.siegeNotifyEnable;

        // 検品表示
        GameSystemBase.InspectionDispEnable = m_ControlCom.m_Setting.inspectionDispEnable;

		// ブラックリスト表示非表示
		OPCManager.inst.IsBlackListUnDisp = m_ControlCom.m_Setting.blacklist_disp_enable;

        // The guide line display flag is passed to guideLineManager.
        GameSystem.inst.guideLineManager.SettingOptionFlag(m_ControlCom.m_Setting.guideLineDispEnable);
        
        //プッシュ通知リクエストを投げる
		yield return CommonApi.SetReceptionModePushNotifications(response=> {
			/* ここではどうすることもできない */
		}, (short)m_ControlCom.m_Setting.userPushNotifyReceiveType);

        // 通信完了
        CommonUtilBase.DeleteConnectDialog();
        

        // The resolution changes only where ScreenResolution allows it and only if the type
        // differs from the one captured at load, so an unchanged setting causes no resolution
        // call.
        if (ScreenResolution.IsEnableScreenSizeSetting())
        {
            if (m_GraphicCom.m_Setting.screenSizeType != preScreenSizeType)
                ScreenResolution.SetResolution(m_GraphicCom.m_Setting.screenSizeType);
        }

        // Same hand-back as in CloseNotSave.
        if (TitleWindowExec.m_instance != null)
        {
            TitleWindowExec.m_instance.OpenClose(true);
        }
        else
        {
            UIManager.MainUIVisible = true;
        }

        // The windows are destroyed only after the code above has finished reading m_GraphicCom
        // and m_ControlCom.
        DestroyImmediate(m_ChatObj);
        DestroyImmediate(m_SoundObj);
        DestroyImmediate(m_ControlObj);
        DestroyImmediate(m_GraphicObj);
        DestroyImmediate(m_SelectObj);
        DestroyImmediate(m_MiniMapObj);

        // On re-login the manager is destroyed first. The rest of this coroutine step still runs,
        // so ReloginStart is called after the destruction.
        if (needRelogin)
        {
            GameObject.DestroyImmediate(this.gameObject);
            NetManager.inst.ReloginStart();
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }

    /// <summary>
    /// Resets all five windows to defaults and records the graphics baseline. It then overwrites
    /// the defaults from stored values only when the OptionChatAlpha key holds a nonzero value.
    /// PlayerPrefs.GetInt returns 0 for a missing key, and zero is taken as "nothing saved": the
    /// method returns with the defaults, the default baseline and no display refresh.
    /// </summary>
    private IEnumerator LoadSetting()
    {
        // 保存済みのキーがあるか見る
        int _Race = (byte)PlayerPrefs.GetInt("OptionChatAlpha");

        // イニシャル値入れてあげる
        m_ControlCom.DefaultSetting();
        // Defaults go in first, so any value the per-window LoadSetting does not cover keeps its
        // initial value.
        m_GraphicCom.DefaultSetting();
        m_SoundCom.DefaultSetting();
        m_ChatCom.DefaultSetting();
        m_MiniMapCom.DefaultSetting();

        // Baseline taken from the defaults, used as-is when the early return below is taken.
        preGQuality = m_GraphicCom.m_Setting.gQuality;
        preGQCustom = m_GraphicCom.m_Setting.gqCustomElements;
        preEffQuality = m_GraphicCom.m_Setting.effect;
        preScreenSizeType = m_GraphicCom.m_Setting.screenSizeType;
        m_ControlCom.SetCheckFlag();

        // 該当キーなし
        if (_Race == 0)
        {
            yield break;
        }
        // Graphics loads before the baseline is captured again, so CloseAllTask compares edits
        // against the stored values rather than the defaults.
        m_GraphicCom.LoadSetting();
        preScreenSizeType = m_GraphicCom.m_Setting.screenSizeType;
        preGQuality = m_GraphicCom.m_Setting.gQuality;        
        preGQCustom = m_GraphicCom.m_Setting.gqCustomElements;
        preEffQuality = m_GraphicCom.m_Setting.effect;        
        m_SoundCom.LoadSetting();

        // Control settings load as a nested coroutine, and the clamping below waits for it to
        // finish.
        yield return m_ControlCom.LoadSetting();

        // Example: a limit of 3 and a saved shortcutPage of 5 set the page count to 3, push 3 to
        // ShortCutManager and write 3 back to PlayerPrefs. A saved 2 is left alone. The emotion
        // page count is clamped the same way.
        if (m_ShortcutPageMax > 0)
        {
            if (m_ShortcutPageMax < m_ControlCom.m_Setting.shortcutPage)
            {
                m_ControlCom.m_Setting.shortcutPage = m_ShortcutPageMax;
                ShortCutManager.m_inst.NormalShortCutPageMax = m_ShortcutPageMax;
                PlayerPrefs.SetInt("OptionControlShortcutPage", m_ShortcutPageMax);
            }

            if (m_ShortcutPageMax < m_ControlCom.m_Setting.emoShortcutPage)
            {
                m_ControlCom.m_Setting.emoShortcutPage = m_ShortcutPageMax;
                ShortCutManager.m_inst.EmoShortCutPageMax = m_ShortcutPageMax;
                PlayerPrefs.SetInt("OptionControlEmotionShortcutPage", m_ShortcutPageMax);
            }
        }

        m_ChatCom.LoadSetting();
        // Minimap settings come from mainUISetting rather than PlayerPrefs.
        m_MiniMapCom.m_Setting = LoadOptionMiniMapSetting();        

        // Each window refreshes its shown controls from the loaded values. This happens only on
        // the full-load path.
        m_GraphicCom.ChangeDispObj();
        m_SoundCom.ChangeDispObj();
        m_ControlCom.ChangeDispObj();
        m_ChatCom.ChangeDispObj();
        m_MiniMapCom.ChangeDispObj();
    }

    /// <summary>
    /// オプションのミニマップ設定をUGUI.MainUISettingから読み込む
    /// </summary>
    public static OptionMiniMapSettingWindow.MiniMapSetting LoadOptionMiniMapSetting()
    {
        // Starts from the window's default, so any field not copied keeps its default value. A
        // true minimapDisable maps to IsDisp.FALSE. Scale and alpha are cast numerically, so the
        // MainUISetting enums and the window fields must share numbering.
        var result = OptionMiniMapSettingWindow.GetDefaultMiniMapSetting();

        var s = GameSystem.inst.mainUISetting;
        result.m_isDisp = s.minimapDisable ? OptionMiniMapSettingWindow.IsDisp.FALSE : OptionMiniMapSettingWindow.IsDisp.TRUE;
        result.m_Scale = (int)s.minimapScale;
        result.m_DispAlpha = (byte)s.minimapAlpha;
        return result;
    }

    /// <summary>
    /// Writes each window through its own SaveSetting, the three PlayerPrefs groups and the minimap
    /// values in mainUISetting. It yields nothing before its final break, so it finishes within the
    /// step that starts it.
    /// </summary>
    private IEnumerator SaveSetting()
    {
        m_GraphicCom.SaveSetting();
        m_SoundCom.SaveSetting();
        m_ControlCom.SaveSetting();
        // The notify, icon-window and screenshot groups write control-window values straight to
        // PlayerPrefs, storing each flag as 1 or 0.
        SaveSetting_ControlNotify();
        SaveSetting_IconWindow();
        SaveSetting_ScreenShot();
        m_ChatCom.SaveSetting();

        //ミニマップの設定をMainUISettingにセット
        var s = GameSystem.inst.mainUISetting;
        // Reverses LoadOptionMiniMapSetting: IsDisp.FALSE becomes a true minimapDisable, and the
        // numeric alpha and scale are cast back to the MainUISetting enums before Save.
        s.minimapDisable = m_MiniMapCom.m_Setting.m_isDisp == OptionMiniMapSettingWindow.IsDisp.FALSE;
        s.minimapAlpha = (UGUI.MainUISetting.MiniMapAlpha)m_MiniMapCom.m_Setting.m_DispAlpha;
        s.minimapScale = (UGUI.MainUISetting.MiniMapScale)m_MiniMapCom.m_Setting.m_Scale;
        GameSystem.inst.mainUISetting.Save();                

        yield break;
    }

    /// <summary>
    /// オプション画面の通知設定の設定値を保存する
    /// </summary>       
    public void SaveSetting_ControlNotify()
    {
        // ドロップ通知
        PlayerPrefs.SetInt("OptionControlShowDropEnable", m_ControlCom.m_Setting.showDropEnable ? 1 : 0);

        // レイド
        PlayerPrefs.SetInt("OptionControlUserRaidNotifyEnable", m_ControlCom.m_Setting.raidNotifyEnable ? 1 : 0);

        // ゲリラ
        PlayerPrefs.SetInt("OptionControlGuerrillaQuestNotifyEnable", m_ControlCom.m_Setting.guerrillaNotifyEnable ? 1 : 0);

        // 攻城戦
        PlayerPrefs.SetInt("OptionControlSiegeNotifyEnable", m_ControlCom.m_Setting.siegeNotifyEnable ? 1 : 0);

        //プッシュ通知
        PlayerPrefs.SetInt("OptionControlPushNotifyReceiveType", m_ControlCom.m_Setting.userPushNotifyReceiveType);

        // 検品表示
        PlayerPrefs.SetInt("OptionControlInspectionDispEnable", m_ControlCom.m_Setting.inspectionDispEnable ? 1 : 0);
    }

    /// <summary>
    /// オプション画面のアイコン・ウィンドウ設定の設定値を保存する
    /// </summary>        
    public void SaveSetting_IconWindow()
    {
        // クエストウィンドウ
        PlayerPrefs.SetInt("OptionControlQuestInfoDispEnbale", m_ControlCom.m_Setting.questInfoDispEnable ? 1 : 0);

        // 感情ショートカットアイコン有効フラグ
        PlayerPrefs.SetInt("OptionControlEmotionShortcutIconEnable", m_ControlCom.m_Setting.showEmoIcon ? 1 : 0);

        // クエスト受注アイコン有効フラグ
        PlayerPrefs.SetInt("OptionControlQuestAcceptIconEnable", m_ControlCom.m_Setting.showQuestIcon ? 1 : 0);

        // アイテム帰還アイコン表示フラグ
        PlayerPrefs.SetInt("OptionControlHomeReturnIconEnable", m_ControlCom.m_Setting.showHomeReturnIcon ? 1 : 0);

        // リスキューボードボタン
        PlayerPrefs.SetInt("OptionControlRescueBoardButtonEnable", m_ControlCom.m_Setting.showRescueBoardButton ? 1 : 0);

    }

    /// <summary>
    /// オプション画面のスクショ設定の設定値を保存する
    /// </summary>       
    public void SaveSetting_ScreenShot()
    {
        // NPC・モンスター名のスクリーンショット有効フラグ
        PlayerPrefs.SetInt("OptionControlScreenshotNPCMonsterNameEnable", m_ControlCom.m_Setting.npc_monster_name_enable ? 1 : 0);

        // 撮影可能エリアログのスクリーンショット有効フラグ
        PlayerPrefs.SetInt("OptionControlScreenshotLogEnable", m_ControlCom.m_Setting.photographing_notification_log_enable ? 1 : 0);

        // シャッター音のスクリーンショット有効フラグ
        PlayerPrefs.SetInt("OptionControlScreenshotShutterSoundEnable", m_ControlCom.m_Setting.shutter_sound_enable ? 1 : 0);

    }


}
