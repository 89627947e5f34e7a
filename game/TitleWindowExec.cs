/*
 * Runs the title screen panel. Awake anchors the buttons to the edges of the UI root, drops the
 * sign-in menu and, when the platform asks for it, the shop button, blacks out the screen and
 * builds the main focus group. Start then may apply the saved screen size, loads the title map,
 * fades in and runs auth, the reward check, the version check and the latest information date
 * fetch, while external link buttons are built in parallel. After that it enables the buttons and
 * focus and runs SkipExec. Child clicks go through OnChildClick to OnClickTask, and
 * m_IsEnableBackKey lets only one action run at a time.
 */
using UnityEngine;
using UGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using Avabel;

public class TitleWindowExec : UiPanelControl
{
	public static readonly string TITLE_ANIM_PATH = "TBG3/map_tbg3_prefab";

	/// <summary>
	/// PlayerPrefs key for the last information date the player was shown; SkipExec compares it
	/// with the server value.
	/// </summary>
	private static string latestInfoDatePlayerPrefsKeyName = "LatestInformationDate";

	[SerializeField]
	private UILabel m_touchLabel;

	[SerializeField]
	private GameObject m_GooglePlusMenu;

	[SerializeField]
	private GooglePlusSignInButton m_GooglePlusButton;

	[SerializeField]
	private GameObject[] m_Buttons;

	/// <summary>
	/// Title map instance made in Start; stays null when the bundle load reports an error or
	/// returns no asset, and then the camera size adjustment is skipped.
	/// </summary>
	private GameObject mapObj;

	[SerializeField]
	private BoxCollider m_StartCollider;

	[SerializeField]
	private GameObject m_ShopButton;

	[SerializeField]
	private UILabel MenuLabel;

	[SerializeField]
	private UILabel CopyrightLabel;

	[SerializeField]
	private UILabel AppVersionLabel;

	[SerializeField]
	private TitleMenuListExec MenuListL;
	[SerializeField]
	private TitleMenuListExec MenuListR;

	/// <summary>
	/// Focus group over every button of both menu lists, built in Start; MenuListPlay requests it
	/// when the lists open and removes it when they close.
	/// </summary>
	private UIFocusableComponent titleMenuListFocusableComponent;

	/// <summary>
	/// Focus group for the top-of-screen parts, built in Awake by SetFocus; its object stays
	/// inactive until Start finishes the network steps.
	/// </summary>
	private UIFocusableComponent m_MainMenuFocusCom;

	[SerializeField]
	private GameObject m_OtherLinkButtonParent; //OtherLinkButtonが大量になるためfpを下げないようにparentを求める

	private readonly float COLLISION_OFF_SET = 300.0f;

	private readonly string OTHER_LINK_BUTTON_RESOUCE_PATH = "ui/TitleWindow/OtherLinkButton";

	private readonly string OtherLinkButtonName = "OtherLinkButton_";

	/// <summary>
	/// Parallel to m_OtherLinkUrls: a button and its URL are added together only after the image
	/// loads, so the same index in both lists refers to one link, which OnClickTask's default case
	/// relies on.
	/// </summary>
	private	List<GameObject> m_OtherLinkButtons = new List<GameObject>();

	private List<string> m_OtherLinkUrls = new List<string>();


	Color defColor = Color.white;
	private float m_fadeTime = 1.5f;
	private float alpha;

	private bool m_IsOpenClose = false;
	/// <summary>
	/// Busy flag: false while a click action, the shop or SkipExec runs; OnClickTask and OnBackKey
	/// do nothing while it is false.
	/// </summary>
	private bool m_IsEnableBackKey = true;

	/// <summary>
	/// True while the menu lists are shown, so the back key closes them instead of asking to quit.
	/// </summary>
	private bool m_MenuListPlayFlag = false;
	private UITweener[] m_MenuListTweensL;
	private UITweener[] m_MenuListTweensR;
	private const float m_MenuListTweenDuration = 0.2f;

	public static TitleWindowExec m_instance = null;

	private string latestInformationDate;
	private bool isDoneGetLatestInfoDate;
	/// <summary>
	/// Running x of the left edge of the last placed link button; reset to half the UI width and
	/// moved left for each new button.
	/// </summary>
	private float m_tmp_nx;
	
	public bool IsEnableDebugMenu
	{
		get
		{
			return GameSystemBase.DevelopFlag && m_IsEnableBackKey && m_IsOpenClose;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_instance = this;
		// Sizes the start collider to the whole UI root so a tap anywhere on screen hits it.
		m_StartCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0.0f);

		SettingGooglePlayPlusButton();
		SettingShopButton();
		// Must run before ButtonEnabledChange and SetFocus, because it may destroy the shop entry
		// and null it in m_Buttons, and it also stores the menu tweens.
		ButtonPositionChange();
		ButtonEnabledChange(false);

		// Starts fully black so the FadeIn in Start reveals the title.
		UGUI.FadeView.instance.SetColor(Color.black, true);
		MenuLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_TITLE_MENU);

		AppVersionLabel.text = PluginUtil.GetAppVersionName();

		//ROM起動時からフォーカス設定を行う.
		SetFocus();

		// Hidden here and shown again at the end of Start, so focus navigation is off while
		// loading.
		GameObject CollisionObj = m_MainMenuFocusCom.gameObject;
		CollisionObj.SetActive(false);
	}

	/// <summary>
	/// Always destroys the sign-in menu and nulls both references, so the null checks in OpenClose,
	/// ButtonActiveChange and GetMainFocusObjList skip it.
	/// </summary>
	private void SettingGooglePlayPlusButton()
	{
		Destroy(m_GooglePlusMenu);
		m_GooglePlusButton = null;
		m_GooglePlusMenu = null;
	}

	private void SettingShopButton()
	{
		if (m_ShopButton == null)
		{
			return;
		}
		// Platforms flagged IgnoreACShop lose the shop button; ButtonPositionChange and
		// OnClickTask check the same flag.
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			Destroy(m_ShopButton);
			m_ShopButton = null;
		}
	}

	private IEnumerator Start()
	{
		if (ScreenResolution.IsEnableScreenSizeSetting())
		{
			//unityバージョンアップによりSetResolution発行時に貧困画質でfullscreencanvasが描画されるバグが発生
			//対策としてSetResolution発行前後の1フレだけカメラを停止する
			Camera mainCamera = Camera.main;
			if (mainCamera)
			{
				mainCamera.enabled = false;
				yield return null;
			}

			// Saved screen size type, falling back to the platform default when no value is
			// stored, cast back to the enum.
			int screenSizeType = PlayerPrefs.GetInt(OptionGraphicSettingWindow.GRA_SCREEN_SIZE_PREFS_KEY, (int)ScreenResolution.GetDefaultScreenSizeType());
			ScreenResolution.SetResolution((ScreenResolution.ScreenSizeType)screenSizeType);
			yield return null;

			if (mainCamera)
			{
				mainCamera.enabled = true;
				yield return null;
			}
		}

		//map_tbg3_prefab.unity3d を同期で読み込み。
		var titleAnimPath = TITLE_ANIM_PATH + AtlasResourcesLoader.GetAtlasLangFooter(StringTable.languageType);

		yield return AssetBundleManager.LoadResourceStart(
			//load end
			(string error, UnityEngine.Object asset) =>
			{
				// On a load error or a null asset mapObj stays null, and Start still continues.
				if(!string.IsNullOrEmpty(error))
				{
					return;
				}
				if( asset != null )
				{
					mapObj		= (UnityEngine.GameObject)UnityEngine.Object.Instantiate(asset);
					mapObj.name = "map_tbg3_prefab";
				}
			},
			//ロードするファイルパス
			titleAnimPath,
			//エラーチェック、Unloadタイミングを設定
			AssetBundleManager.UnloadTiming.SceneLoad,
			AssetBundleManager.LOAD_PRIORITY.HIGH);

		Camera mapCamera = mapObj != null ? mapObj.GetComponentInChildren<Camera>() : null;
		if (mapCamera)
		{
			// UPなどの解像度対策
			float retio = ((float)Screen.height / (float)Screen.width) * 10f;
			if (retio > mapCamera.orthographicSize)
			{
				mapCamera.orthographicSize = retio;
			}
		}
		
		UGUI.FadeView.instance.FadeIn(m_fadeTime);

		m_touchLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_TOUCH_PLEASE);
		m_touchLabel.enabled = false;

		// Hides every button except GameStartButton while loading.
		ButtonActiveChange(false);

		// Connecting dialog runs as its own coroutine and is removed once the fade-in has ended.
		StartCoroutine(CommonUtilBase.CreateConnectDialog(3f));

		//認証
		yield return NetManager.inst.StartAuth();
		NetManager.inst.last_connect_port = 0;

		//ブラウザ帰還時に報酬を受け取ったかどうかの確認
		yield return NetManager.inst.ExchangePacket<FacebookGainCheckResponse>((gainCheck) =>
		{
			NetManager.inst.isFacebookGain = gainCheck.facebook;
			// Picks the review reward flag by platform: ios_review on iPhone, google_review on
			// Android, false elsewhere.
			ReviewReminder.isReceivedReward = Application.platform == RuntimePlatform.IPhonePlayer ? gainCheck.ios_review
				: Application.platform == RuntimePlatform.Android ? gainCheck.google_review : false;
		}, new FacebookGainCheckRequest());

		//バージョンチェック
		yield return InitGameSystem.ServerVersionCheck();

		//事前認証終了
		NetManager.inst.EndAuth();

		//最新お知らせ日時の取得
		yield return CommonUtil.GetLatestInformationDateTask((dateStr) =>
		{
			// SkipExec spins until this flag is set by the callback.
			isDoneGetLatestInfoDate = true;
			latestInformationDate = dateStr;
		},this);

		//外部URLボタンの作成
		if (!GameSystemBase.IsAndroidTVPlatform())
		{
			// Not awaited: link buttons load in parallel, and PrepareOtherLinkButton refreshes the
			// main focus parts when it finishes.
			StartCoroutine(PrepareOtherLinkButton(AvabelSetting.Instance.OtherLinkIconList));
		}

		//FadeInが終了するまで待つ
		yield return new WaitWhile(() =>
		{
			return UGUI.FadeView.instance.isFadeIn;
		});

		CommonUtilBase.DeleteConnectDialog();
		m_touchLabel.enabled = true;

		ButtonEnabledChange(true);

		// Left list buttons first, then right, as one focus group.
		List<GameObject> objList = new List<GameObject>();

		foreach (GameObject button in MenuListL.GetButtons())
		{
			objList.Add(button);
		}

		foreach (GameObject button in MenuListR.GetButtons())
		{
			objList.Add(button);
		}

		// 左メニュー、右メニューにフォーカスの設定を行う.
		this.titleMenuListFocusableComponent = UIFocusableComponent.CreateAndSetFocus(
										objList.ToArray(),
										UIFocusableComponent.OperationMode.UpDownLeftRight,
										this.gameObject);
		// Cancel finds the entry named MenuButton in m_Buttons and sends OnClick to this object
		// with it; targetButton stays null if there is no such entry.
		this.titleMenuListFocusableComponent.onCancelKeyAction = () =>
		{
			GameObject targetButton = null;
			foreach (GameObject button in m_Buttons)
			{
				if (button.name == "MenuButton")
				{
					targetButton = button;
					break;
				}
			}

			this.gameObject.SendMessage("OnClick", targetButton, SendMessageOptions.DontRequireReceiver);
		};

		// Re-enabled and refilled now, so parts that became active during Start are included.
		this.m_MainMenuFocusCom.gameObject.SetActive(true);
		this.m_MainMenuFocusCom.SetParts(this.GetMainFocusObjList(), true);
		UIFocusManager.RequestFocus(this.m_MainMenuFocusCom);

		//Skip時動作反映
		yield return SkipExec();
	}


	/// <summary>
	/// Builds the buttons one at a time so each placement uses the x left by the previous one. A
	/// null array returns without clearing the lists or touching focus.
	/// </summary>
	private IEnumerator PrepareOtherLinkButton(LinkIconData[] linkIconDatas)
	{
		if (linkIconDatas == null)
		{
			yield break;
		}
		m_OtherLinkButtons.Clear();
		m_OtherLinkUrls.Clear();
		m_tmp_nx = GameSystemBase.UIRootWidth * 0.5f;
		foreach (LinkIconData data in linkIconDatas)
		{
			yield return CreateOtherLinkButton(data);
		}
		this.m_MainMenuFocusCom.SetParts(this.GetMainFocusObjList(), false);
	}


	/// <summary>
	/// Entries missing a link or an image URL are skipped before any object is created. A failed
	/// download destroys the button after m_tmp_nx has already moved, so its slot stays as an empty
	/// gap.
	/// </summary>
	private IEnumerator CreateOtherLinkButton(LinkIconData data)
	{
		if (data == null)
		{
			yield break;
		}

		if (string.IsNullOrEmpty(data.LinkUrl))
		{
			yield break;
		}
		if (string.IsNullOrEmpty(data.LinkImg))
		{
			yield break;
		}

		string url = data.LinkUrl;
		string imgURL = data.LinkImg;

		// Count of buttons kept so far; it keys the name, sprite and atlas, so a failed download
		// frees its index for the next entry.
		int buttonCount = m_OtherLinkButtons.Count;

		GameObject button = CommonApiBase.CreateUi(m_OtherLinkButtonParent, "UI Root (2D)", OTHER_LINK_BUTTON_RESOUCE_PATH, true);
		button.SetActive(false);
		button.name = OtherLinkButtonName + buttonCount.ToString();

		//表示サイズ変更
		Vector3 scale = button.transform.localScale;
		if (data.LinkImgWidth > 0)
		{
			scale.x = data.LinkImgWidth;
			button.transform.localScale = scale;
		}

		float xspace = 10;
		float yspace = 10;
		
		//位置決め
		float nx = m_tmp_nx - scale.x * 0.5f - xspace;
		// Top edge: half the UI height minus half the button height minus a 10 gap.
		float ny = GameSystemBase.UIRootHeight * 0.5f - scale.y * 0.5f - yspace;

		button.transform.localPosition = new Vector3(nx, ny, button.transform.localPosition.z);

		//横並べ
		m_tmp_nx = nx - scale.x * 0.5f;

		Texture2D img = null;
		string wwwError = null;
		yield return WWWUtil.LoadWWW((error, texture) =>
		{
			img = texture;
			wwwError = error;
		}, imgURL, new byte[1], new Dictionary<string, string>() { { "Cache-Control", "no-cache" } }, 30f, 6);

		// A missing texture or any error discards the button, and nothing is added to either list.
		if (img == null || wwwError != null)
		{
			Destroy(button);
			yield break;
		}

		string spriteName = "banner" + buttonCount;
		UISprite sprite = button.GetComponent<UISprite>();
		// One atlas per button, named by its index, so sprites from different banners don't share
		// a name.
		sprite.atlas = UIUtil.CreateAtlas(img, "OtherLinkSpriteAtlas" + buttonCount, spriteName);
		sprite.spriteName = spriteName;

		// Points clicks on the button back to this panel, so they reach OnClickTask's default
		// case.
		if (button.GetComponent<UiComponentControl>() == null)
		{
			button.AddComponent<UiComponentControl>().panelControll = this;
		}

		// Kept inactive until the sprite is set, then shown and recorded in both lists.
		button.SetActive(true);
		m_OtherLinkButtons.Add(button);
		m_OtherLinkUrls.Add(url);
	}

	void Update()
	{
		if (m_touchLabel.enabled)
		{
			// With m_fadeTime 1.5 the alpha rises from 0 to 1.5 and back over 3 seconds, making
			// the touch prompt blink.
			alpha = Mathf.PingPong(Time.time, m_fadeTime);
			m_touchLabel.color = new Color(defColor.r, defColor.g, defColor.b, alpha);
		}
	}

	/// <summary>
	/// Closing first snaps the menu lists shut without animation, then every direct child is
	/// activated or deactivated recursively.
	/// </summary>
	public void OpenClose(bool in_active)
	{
		m_IsOpenClose = in_active;
		if(in_active == false)
			MenuListPlay(false, true);

		for (int i = 0; i < this.transform.childCount; ++i)
		{
			GameObject child = this.transform.GetChild(i).gameObject;

			CommonUtilBase.SetActiveRecursively(child, in_active);
			
		}

		if(m_GooglePlusButton!=null)
		{
			m_GooglePlusButton.RefreshGooglePlusButton();
		}
	}
	
	/// <summary>
	/// Game start. A ban level of 2 or more shows only a modal dialog that can open the contact
	/// page, then returns without starting. Otherwise it fades out, fetches the character list and
	/// server info under auth, and loads character select when characters exist or character making
	/// when none do.
	/// </summary>
	public IEnumerator Delete()
	{
		// メンテナンスチェック
		yield return CommonUtil.CheckMaintenance(this);

		// BAN状態の場合WEBからのみメールを送れる状態にする.
		if (NetManager.inst.banLv >= 2)
		{
			PaidShop.PaidShopWebViewWindow webViewWin = null;

			YesNoWindow window = YesNoWindow.Create((result) =>
			{
				if (result)
				{
					webViewWin = PaidShop.PaidShopWebViewWindow.LoginWebShop("/shop_contact/", UGUI.CanvasManager.Layer.WebView);
				}
			});

			window.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			window.MessageLabel.pivot = UIWidget.Pivot.TopLeft;
			window.MessageLabel.transform.SetLocalPosY(100);
			window.SetModal();
			window.SetButtonText(StringTable.GetStringTable(StringTable.TableData.WORD_NEXT),
								StringTable.GetStringTable(StringTable.TableData.WINDOW_BACK));

			window.SetText(StringTable.GetStringTable(StringTable.TableData.DeletePlayerTitle),
							StringTable.GetStringTable(StringTable.TableData.DeletePlayerMsg));

			if (NetManager.inst.isInspection)
			{
				window.SetText(StringTable.GetStringTable(StringTable.TableData.DeletePlayerTitle),
							   StringTable.GetStringTable(StringTable.TableData.DeletePlayerMsg_Inspection));
			}

			// Waits for the dialog to close and also for any web view opened from it.
			while(window.gameObject.activeSelf || (webViewWin != null && webViewWin.IsOpenWebView))
			{
				yield return null;
				continue;
			}

			DestroyImmediate(window.gameObject);
			yield break;
		}

		ButtonEnabledChange(false);
		UGUI.FadeView.instance.SetColor(Color.black, false);
		yield return UGUI.FadeView.instance.FadeOutTask(m_fadeTime);

		// Filled by the character list callback; it stays 0 if that callback never runs, which
		// leads to character making.
		byte chaCount = 0;

		yield return NetManager.inst.StartAuth();

		//キャラリスト取得
		yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>
		(
			(chrList) =>
			{
				CharacterSelectWindow.m_ChrListResPacket = chrList;
				chaCount = chrList.inChrNum;
			},
			new ChrListRequestPacket()
		);

		//鯖情報取得
		yield return NetManager.inst.ExchangePacket<WvWGetServerInfoResponsePacket>
		(
			(serverInfo) =>
			{
				GameConstants.SetCustomWvWServerNo(serverInfo.group_no);
			},
			new WvWGetServerInfoRequestPacket()
		);

		//認証終了
		NetManager.inst.EndAuth();

		if (chaCount > 0)
		{
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneCharaSelect");
		}
		else
		{
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneCharaMaking");
		}

		// Removed only after the new scene has finished loading.
		DestroyImmediate(this.gameObject);
	}
	
	/// <summary>
	/// Toggles only the colliders, so buttons stay visible; null entries, such as the removed shop
	/// button, are skipped.
	/// </summary>
	public void ButtonEnabledChange(bool in_enabled)
	{
		for (int i = 0; i < m_Buttons.Length; ++i)
		{
			if(m_Buttons[i]!=null && m_Buttons[i].GetComponent<Collider>()!=null)
			{
				m_Buttons[i].GetComponent<Collider>().enabled = in_enabled;
			}
		}
	}

	/// <summary>
	/// GameStartButton is always left out, so it stays visible while the other buttons are hidden.
	/// </summary>
	public void ButtonActiveChange(bool in_active)
	{
		for (int i = 0; i < m_Buttons.Length; ++i)
		{
			if (m_Buttons[i] != null)
			{
				if (m_Buttons[i].name == "GameStartButton")
					continue;

				CommonUtilBase.SetActiveRecursively(m_Buttons[i], in_active);
			}
		}

		if (m_GooglePlusButton != null)
		{
			m_GooglePlusButton.RefreshGooglePlusButton();
		}
	}

	private void ButtonPositionChange()
	{
		for (int i = 0; i < m_Buttons.Length; ++i)
		{
			if (m_Buttons[i] != null)
			{
				Vector3 pos = m_Buttons[i].transform.localPosition;

				if (m_Buttons[i].name == "ShopButton")
				{
					pos = new Vector3(-GameSystemBase.UIRootWidth * 0.5f, pos.y, pos.z);

					for (int j = 0; j < m_Buttons[i].transform.childCount; j++)
					{
						Transform tran = m_Buttons[i].transform.GetChild(j);
						if (tran.name == "Label")
						{
							UILabel label = tran.GetComponent<UILabel>();
							if (label != null)
							{
								label.text = StringTable.GetStringTable(StringTable.TableData.SHOP_TAB_PREMIUM);
								break;
							}
						}
					}
					if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
					{
						// The entry is nulled so the position write below and later loops skip the
						// destroyed object.
						Destroy(m_Buttons[i]);
						m_Buttons[i] = null;
					}
				}
				else if (m_Buttons[i].name == "MenuButton")
				{
					pos = new Vector3(-GameSystemBase.UIRootWidth * 0.5f, pos.y, pos.z);
				}
				else if (m_Buttons[i].name == "MenuListL")
				{
					Vector3 from = pos = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + -280, pos.y, pos.z);

					//TweenPositionのFromとToの座標を追加
					TweenPosition[] tweenPositions = m_Buttons[i].GetComponents<TweenPosition>();

					if (tweenPositions != null)
					{
						foreach (TweenPosition tweenPosition in tweenPositions)
						{
							tweenPosition.from = from;
							tweenPosition.to = new Vector3( (-GameSystemBase.UIRootWidth * 0.5f + 140), pos.y, pos.z );
						}
					}

					for (int j = 0; j < m_Buttons[i].transform.childCount; j++)
					{
						Transform tran = m_Buttons[i].transform.GetChild(j);
						// Every child gets a control pointing here, so menu list clicks reach
						// OnChildClick.
						UiComponentControl uiComponentControl = tran.gameObject.AddComponent<UiComponentControl>();
						if (uiComponentControl != null)
						{
							// panelControllにTitleWindowExecを渡して、後々シェアする処理が通常のパネルと同じ様に移さそる。
							uiComponentControl.panelControll = this;
						}
					}

					m_MenuListTweensL = m_Buttons[i].GetComponents<UITweener>();
					// Snaps the list to its hidden state right after storing its tweens.
					MenuListPlay(false, true);
				}
				else if (m_Buttons[i].name == "MenuListR")
				{
					Vector3 from = pos = new Vector3((GameSystemBase.UIRootWidth * 0.5f + 500), pos.y, pos.z);

					//TweenPositionのFromとToの座標を追加
					TweenPosition[] tweenPositions = m_Buttons[i].GetComponents<TweenPosition>();

					if (tweenPositions != null)
					{
						foreach (TweenPosition tweenPosition in tweenPositions)
						{
							tweenPosition.from = from;
							tweenPosition.to = new Vector3( (GameSystemBase.UIRootWidth * 0.5f + -250), pos.y, pos.z );
						}
					}

					for (int j = 0; j < m_Buttons[i].transform.childCount; j++)
					{
						Transform tran = m_Buttons[i].transform.GetChild(j);
						UiComponentControl uiComponentControl = tran.gameObject.AddComponent<UiComponentControl>();
						if (uiComponentControl != null)
						{
							// panelControllにTitleWindowExecを渡して、後々シェアする処理が通常のパネルと同じ様に移さそる。
							uiComponentControl.panelControll = this;
						}
					}

					m_MenuListTweensR = m_Buttons[i].GetComponents<UITweener>();
					MenuListPlay(false, true);
				}

				if (m_Buttons[i] != null)
				{
					m_Buttons[i].transform.localPosition = pos;
				}
			}
		}

		Vector3 cp = CopyrightLabel.transform.localPosition;
		CopyrightLabel.transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 140, cp.y, cp.z);

	}

	void OnDestroy()
	{
		// Clears the static reference so nothing keeps using a destroyed panel.
		m_instance = null;
		m_touchLabel = null;
		m_GooglePlusMenu = null;
		m_GooglePlusButton = null;
		m_Buttons = null;

		// 開放
		mapObj = null;

		m_StartCollider = null;
		m_MenuListTweensL = null;
		m_MenuListTweensR = null;
	}

	public override void OnChildClick(GameObject component)
	{
		// Starts one coroutine per click; while another action runs, OnClickTask ignores the click
		// because of the busy flag.
		StartCoroutine(OnClickTask(component));
	}
	private IEnumerator OnClickTask(GameObject component)
	{
		if (m_IsEnableBackKey)
		{
			m_IsEnableBackKey = false;

			// Any click except the menu toggle and the start collider closes the menu lists with
			// animation first.
			if ((component.name != "MenuButton") && (component.name != "Collision"))
			{
				MenuListPlay(false, false);
			}

			PaidShop.PaidShopWebViewWindow webViewWin = null;

			switch (component.name)
			{
				case "WebButton":
					webViewWin = PaidShop.PaidShopWebViewWindow.LoginWebShop("/shop/", UGUI.CanvasManager.Layer.WebView);
					// Back key and clicks stay blocked until the web view closes.
					while (webViewWin.IsOpenWebView)
					{
						yield return null;
						continue;
					}
					break;
				case "InquiryButton":
					webViewWin = PaidShop.PaidShopWebViewWindow.LoginWebShop("/shop_contact/", UGUI.CanvasManager.Layer.WebView);
					while (webViewWin.IsOpenWebView)
					{
						yield return null;
						continue;
					}
					break;
				case "InformationButton":
					webViewWin = PaidShop.PaidShopWebViewWindow.LoginWebShop("/shop_information/", UGUI.CanvasManager.Layer.WebView);
					while (webViewWin.IsOpenWebView)
					{
						yield return null;
						continue;
					}
					break;
				case "DeleteCacheButton":
					yield return CommonApiBase.YesNoDialogTask(
						(_yes) =>
						{
							if (_yes)
							{
								// Runs only on yes; the cache delete coroutine runs on its own,
								// outside this busy period.
								StartCoroutine(CommonUtil.AppQuitAfterCacheDelete());
							}
						},
						string.Empty,
						StringTable.GetStringTable(StringTable.TableData.SE2001),
						StringTable.GetStringTable(StringTable.TableData.WINDOW_BACK),
						StringTable.GetStringTable(StringTable.TableData.WINDOW_YES_NO_YES));
					break;
				case "OptionButton":
					// Hides the panel and waits until the option window object is destroyed.
					OpenClose(false);
					GameObject option = null;
					option = Instantiate(Resources.Load("ui/OptionWindow/OptionWindowManager")) as GameObject;
					while (null != option)
					{
						yield return null;
						continue;
					}
					break;
				case "ShopButton":
					// Same ban level and platform checks that hide the shop elsewhere.
					if (NetManager.inst.banLv < 2 && !AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
					{
						yield return ClickShopButton();
					}
					break;
				case "IconButton":
					CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.PromotionUrlOnPlatform);
					break;
				case "IrunaButton":
					CommonUtilBase.SpawnBrowser("https://play.google.com/store/apps/details?id=com.example.iruna_en");
					break;
				case "AccountButton":
					bool isChange = false;
					yield return InheritingManager.ExecuteSms((change) =>
					{
						isChange = change;
					});

					// After an account change it re-auths, sends the update, clears the serial
					// code cache and shows the close dialog.
					if (isChange)
					{
						yield return NetManager.inst.StartAuth();
						yield return CommonApi.AuthSmsUpdate((res) =>
						{ }, isChange);
						NetManager.inst.EndAuth();

						// シリアルコード情報を削除する.
						PaidShop.PaidShopUtil.DeleteCache();

						yield return Avabel.DialogUtil.ApplicationCloseDialog();
					}
					break;
				case "FacebookButton":
					yield return CommonUtil.FacebookTask();
					break;
				case "MenuButton":
					MenuListToggle();
					break;
				case "SerialCodeButton":
					yield return CommonUtil.SerialCodeInputTask();
					break;
				case "FriendCodeButton":
					CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.GetDataOnPlatform().FriendInvitationUrl);

					break;
				case "AffiliateButton":
					yield return CommonUtil.UserAffiliateTask();
					break;
				case "ResourceDownloadButton":
					ResourceDownload resinfoDownloader = null;
					resinfoDownloader = ResourceDownload.Create();
					// Unity's object check turns false once the downloader is destroyed, which
					// ends the wait.
					while (resinfoDownloader)
					{
						yield return null;
						continue;
					}
					break;
				case "GameStartButton":
					yield return Delete();
					break;
				default:
					//その他リンクアイコンボタン
					int linkIndex = m_OtherLinkButtons.FindIndex((button) => component == button);
					if (linkIndex >= 0 && linkIndex < m_OtherLinkUrls.Count)
					{
						string url = m_OtherLinkUrls[linkIndex];
						CommonUtilBase.SpawnBrowser(url);
					}
					break;
			}

			// Restored after every branch, including the ones that wait.
			m_IsEnableBackKey = true;
		}
	}
	
	public override void OnBackKey()
	{
		//iOSではゲームを終了できません
		if(m_IsEnableBackKey && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			if (m_MenuListPlayFlag)
			{
				MenuListPlay(false,false);
			}
			else
			{
				StartCoroutine(OnBackKeyTask_GameEnd());
			}
		}
	}

	private IEnumerator OnBackKeyTask_GameEnd()
	{
		// Buttons are blocked during the dialog and re-enabled on both answers.
		ButtonEnabledChange(false);
		bool yes_noFlag = false;

		yield return GuildManager.CreateYesNoWindowTask(
			(isYes)
				=>
			{
				yes_noFlag = isYes;
			},
			StringTable.GetStringTable(StringTable.TableData.START_GAMESTART),
			StringTable.GetStringTable(StringTable.TableData.START_GAMEEND)
		);

		if (yes_noFlag)
		{
			Application.Quit();
			ButtonEnabledChange(true);
		}
		else
		{
			ButtonEnabledChange(true);
		}
	}

	private void MenuListToggle()
	{
		MenuListPlay(!m_MenuListPlayFlag,false);
	}

	private void MenuListPlay(bool _enable, bool _ignoreAnm)
	{
		m_MenuListPlayFlag = _enable;
		float animTime = m_MenuListTweenDuration;
		// Near-zero duration makes the tweens jump straight to their end state.
		if (_ignoreAnm) animTime = 0.0001f;

		ChangeEnableMenuList(m_MenuListTweensL, animTime, _enable);
		ChangeEnableMenuList(m_MenuListTweensR, animTime, _enable);

		if (_enable)
		{
			// Tweens play forward to open and in reverse to close; list focus follows the same
			// state.
			UIFocusManager.RequestFocus(titleMenuListFocusableComponent);
		}
		else
		{
			UIFocusManager.RemoveFocus(titleMenuListFocusableComponent);
		}
	}

	private void ChangeEnableMenuList(UITweener[] menuTweenList, float animTime, bool enable)
	{
		// The arrays are null until ButtonPositionChange stores them, and destroyed tweens are
		// skipped.
		if (menuTweenList == null) return;

		foreach (UITweener menuTween in menuTweenList)
		{
			if (!menuTween) continue;

			menuTween.duration = animTime;
			menuTween.Play(enable);
		}
	}

	IEnumerator ClickShopButton()
	{
		OpenClose(false);

		GameObject shop = PaidShop.PaidShopManager.Create(
			(res) =>
			{},
			PaidShop.PaidShopCategory.Pickup).gameObject;
		// Blocks clicks and the back key until the shop object is destroyed, then restores the
		// panel.
		m_IsEnableBackKey = false;
		while (shop)
		{
			yield return null;
			continue;
		}
		m_IsEnableBackKey = true;
		OpenClose(true);
	}

	IEnumerator SkipExec()
	{
		// Clicks stay ignored until the information check is done and the panel is opened.
		m_IsEnableBackKey = false;
		PaidShop.PaidShopWebViewWindow webViewWin = null;

		while (isDoneGetLatestInfoDate == false) { yield return null; }    //お知らせ日時が取得できるまで待つ

		//最新の日付が記録されているかを確認
		if (latestInformationDate != null)
		{
			bool forceShow = false;
			if (PlayerPrefs.HasKey(latestInfoDatePlayerPrefsKeyName))
			{
				var oldDate = PlayerPrefs.GetString(latestInfoDatePlayerPrefsKeyName);
				// Shows the information page when the stored date differs from the server date or
				// when no date is stored; a null server date shows nothing.
				forceShow = (oldDate != latestInformationDate) ? true : false;
			}
			else
			{
				forceShow = true;
			}

			if (forceShow)
			{
				webViewWin = PaidShop.PaidShopWebViewWindow.LoginWebShop("/shop_information/", UGUI.CanvasManager.Layer.WebView);
				while (webViewWin.IsOpenWebView)
				{
					yield return null;
					continue;
				}

				//日時更新
				PlayerPrefs.SetString(latestInfoDatePlayerPrefsKeyName, latestInformationDate);
			}
		}
			
		OpenClose(true);
		m_IsEnableBackKey = true;
	}

	private void SetFocus()
	{
		// Built during Awake, when no link buttons exist yet; Start and PrepareOtherLinkButton
		// refill its parts later.
		this.m_MainMenuFocusCom = UIFocusableComponent.CreateAndSetFocus(
										this.GetMainFocusObjList().ToArray(),
										UIFocusableComponent.OperationMode.UpDownLeftRight,
										this.gameObject);
	}

	// TitleScene画面上部にあるパーツ群のフォーカス対象の一覧を取得する.
	private List<GameObject> GetMainFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		// Googleログイン系統のボタンは存在しない場合がある為、チェックする.
		if (m_GooglePlusMenu != null)
		{
			List<GameObject> localObjList = new List<GameObject>();
			for (int i = 0; i < m_GooglePlusMenu.transform.childCount; i++)
			{
				var child = m_GooglePlusMenu.transform.GetChild(i);
				localObjList.Add(child.gameObject);
			}

			localObjList.Sort((a, b) =>
			{
				return (int)(a.transform.localPosition.x - b.transform.localPosition.x);
			});

			objList.AddRange(localObjList);
		}

		if (MenuLabel != null)
		{
			objList.Add(MenuLabel.transform.parent.gameObject);
		}

		Transform shopButton = null;
		shopButton = this.transform.Find("ShopButton");
		if (shopButton != null)
		{
			objList.Add(shopButton.gameObject);
		}

		if (m_StartCollider != null)
		{
			objList.Add(m_StartCollider.gameObject);
		}

		if (m_OtherLinkButtons != null)
		{
			List<GameObject> localObjList = new List<GameObject>();
			localObjList.AddRange(m_OtherLinkButtons);
			localObjList.Sort((a, b) =>
			{
				return (int)(a.transform.localPosition.x - b.transform.localPosition.x);
			});

			objList.AddRange(localObjList);
		}

		return objList;
	}
}
