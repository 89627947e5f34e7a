/*
 * Runs the character-select scene. Awake fills a table of localized texts keyed by TEXT_KEY for
 * the window to read. Start shows a loading window, runs a settings check and loads the backdrop
 * map, pointing the main camera at it. It then removes the loading window and only after that
 * creates the NGUI character-select window and hands it this manager. CloseAll tears everything
 * down in order: the window's character objects first, then the window, then the manager's own
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class CharacterSelectWindowManager : MonoBehaviour {
    /// <summary>
    /// Resources path of the backdrop map prefab, loaded in LoadBackMap.
    /// </summary>
    public const string map_prefab_name = "CharaSelectMap/CharaSelectMap";
    public const string map_camera_name = "CharaSelectMap(Clone)/CS0001_Main_Camera";

    private GameObject m_CharacterSelectWindowObj = null;
    private CharacterSelectWindow m_CharaSelWindowCom;

	//--------------------
	//外部公開用のテキスト
	public CompactDictionary<int,string> m_TextDict;

	//-------------------
	//テキスト種別
	public enum TEXT_KEY
	{
		FIRST_LOGIN_TITLE,	//あなたのキャラクター作成 タイトル
		FIRST_LOGIN_MSG,	//あなたのキャラクター作成 メッセージ

		NEW_CREATE_BAR_NAME,//新規作成バー名称

		CHR_SELECT_TITLE,	//キャラクター選択 タイトル
		
		DELETE_BUTTON,		//消去ボタン
		DELETE_TITLE,		//消去 タイトル
		DELETE_CANCEL_BUTTON,//キャンセルボタン

		DELETE_CONP,		//消去 メッセージ
		DELETE_CONFIRM_A,	//消去 メッセージ
		DELETE_CONFIRM_B,	//消去 メッセージ
		DELETE_CONFIRM_C,	//消去 メッセージ
		DELETE_CONFIRM_D,	//消去 メッセージ
		DELETE_CONFIRM_E,	//消去 メッセージ

		TITLE_BUTTON,		//タイトル画面ボタン
		TITLE_TITLE,		//タイトル画面 タイトル
		TITLE_SHIFT,		//タイトル画面 切り替えメッセージ

		LOGIN_BUTTON,		//ログイン中で文言だけで押せないボタン

		YES,
		NO,
		OK,
	}

	//--------------------
	void TextLoad()
	{
		m_TextDict = new CompactDictionary<int, string> ();
		// One entry per TEXT_KEY member is created first, keyed 0 to count minus 1, so the indexer
		// assignments below overwrite existing keys; any member not assigned below keeps its
		// initial text.
		for( int i = 0;i < Enum.GetNames( typeof( TEXT_KEY ) ).Length;++ i )
		{
			string text = "aa";
			m_TextDict.Add( i, text );
		}
		//コードからの文字を入れる
		m_TextDict[(int)TEXT_KEY.FIRST_LOGIN_TITLE] = StringTable.GetStringTable(StringTable.TableData.RPART1_CREATE_TITLE);
		m_TextDict[(int)TEXT_KEY.FIRST_LOGIN_MSG] = StringTable.GetStringTable(StringTable.TableData.RPART1_CREATE_MSG);
		m_TextDict[(int)TEXT_KEY.NEW_CREATE_BAR_NAME] = StringTable.GetStringTable(StringTable.TableData.CREATE_BAR_CREATE);
		m_TextDict[(int)TEXT_KEY.CHR_SELECT_TITLE] = StringTable.GetStringTable(StringTable.TableData.TITLE_RPART1_CREATE);
		m_TextDict[(int)TEXT_KEY.DELETE_BUTTON] = StringTable.GetStringTable(StringTable.TableData.MENU_RPART1_CHARADELETE);
		m_TextDict[(int)TEXT_KEY.DELETE_TITLE] = StringTable.GetStringTable(StringTable.TableData.DETAIL_RPART1_CHAR_DELTE);
		m_TextDict[(int)TEXT_KEY.DELETE_CANCEL_BUTTON] = StringTable.GetStringTable(StringTable.TableData.BUTTON_DELETE_FAIL);
		m_TextDict[(int)TEXT_KEY.DELETE_CONP] = StringTable.GetStringTable(StringTable.TableData.DETAIL_RPART1_CHAR_DELTE_MSG);
		m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_A] = StringTable.GetStringTable(StringTable.TableData.AVOCATIONALERT_RPART1_CHARADELETE);
		m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_B] = StringTable.GetStringTable(StringTable.TableData.AVOCATIONALERT_RPART1_CHARADELETE_B);
		m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_C] = StringTable.GetStringTable(StringTable.TableData.AVOCATIONALERT_RPART1_CHARADELETE_C);
		m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_D] = StringTable.GetStringTable(StringTable.TableData.AVOCATIONALERT_RPART1_CHARADELETE_D);
		m_TextDict[(int)TEXT_KEY.DELETE_CONFIRM_E] = StringTable.GetStringTable(StringTable.TableData.AVOCATIONALERT_RPART1_CHARADELETE_E);
		m_TextDict[(int)TEXT_KEY.TITLE_BUTTON] = StringTable.GetStringTable(StringTable.TableData.MENU_RPART1_TOTITLE);
		m_TextDict[(int)TEXT_KEY.TITLE_TITLE] = StringTable.GetStringTable(StringTable.TableData.MENUALERT_RPART1_TITLE);
		m_TextDict[(int)TEXT_KEY.TITLE_SHIFT] = StringTable.GetStringTable(StringTable.TableData.MENUALERT_RPART1_TITLE_COMMENT);
		m_TextDict[(int)TEXT_KEY.LOGIN_BUTTON] = StringTable.GetStringTable(StringTable.TableData.STATE_RPG1_CONNECTING);
		m_TextDict[(int)TEXT_KEY.YES] = StringTable.GetStringTable(StringTable.TableData.BUTTON_OK);
		m_TextDict[(int)TEXT_KEY.NO] = StringTable.GetStringTable(StringTable.TableData.BUTTON_NO);
		m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.OK);
	}

    // Use this for initialization
    void Awake () 
    {
		TextLoad ();
	}

    IEnumerator Start() 
    {

        NetManager.inst.CreateLoadingWindow(false);
        // Progress reads 0 of 1 while the check and the map load run, is set to 1 of 1 afterwards,
        // and both values go back to 0 once the loading window is gone.
        NetManager.inst.progress_current = 0;
        NetManager.inst.progress_max = 1;
        yield return CommonUtil.CheckAvabelSettingTask();

        yield return LoadBackMap();
        NetManager.inst.progress_current = NetManager.inst.progress_max;
        NetManager.inst.DestroyLoadingWindow();
        NetManager.inst.progress_max = 0;
        NetManager.inst.progress_current = 0;

        // Created after the map loads, so the window appears over a loaded backdrop.
        CreateWindow();

        yield break;
    }


    void CreateWindow()
    {
        m_CharacterSelectWindowObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/CharacterSelectWindow/CharacterSelectWindow");
        this.m_CharaSelWindowCom = this.m_CharacterSelectWindowObj.GetComponent<CharacterSelectWindow>();
        // Keeps the prefab's x and y but sets z to 0.
        this.m_CharacterSelectWindowObj.transform.localPosition = new Vector3(this.m_CharacterSelectWindowObj.transform.localPosition.x, this.m_CharacterSelectWindowObj.transform.localPosition.y, 0.0f);
        this.m_CharaSelWindowCom.SetMane(this);
    }

    public void CloseAll()
    {
        // Character objects are removed through the window component before the window is
        // destroyed, since the component is gone afterwards.
        this.m_CharaSelWindowCom.DeleteCharacterObj();
        DestroyImmediate(this.m_CharacterSelectWindowObj);
        // DestroyImmediate removes the objects at once rather than at the end of the frame.
        DestroyImmediate(this.gameObject);
    }

    private IEnumerator LoadBackMap()
    {
        // Resources.Load returns null for a missing prefab, and Instantiate then throws.
        Instantiate(Resources.Load(map_prefab_name));
        // Camera.main is whichever camera is tagged MainCamera at this point; clearing the UGUI,
        // UI, WORK, FULLSCREEN_UI and OVERLAY_UI bits stops it drawing those layers and leaves the
        // other layers as they were.
        Camera.main.cullingMask = Camera.main.cullingMask & (
                           ~(int)(1 << AvabelLayerMask.inst.UGUI)
                          & ~(int)(1 << AvabelLayerMask.inst.UI)
                          & ~(int)(1 << AvabelLayerMask.inst.WORK)
                          & ~(int)( 1 << AvabelLayerMask.inst.FULLSCREEN_UI)
                          & ~(int)( 1 << AvabelLayerMask.inst.OVERLAY_UI)
                          );
        // The camera must have an AudioListener component; without one GetComponent returns null
        // and this line throws.
        Camera.main.GetComponent<AudioListener>().enabled = false;
        PlayerController.inst.SetLightDirection();
        // Finishes within one frame; it is a coroutine so that Start can yield on it.
        yield break;
    }
}
