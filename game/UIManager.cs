/*
 * Holds the game's UI as a singleton that survives scene loads, with inst set in Awake. Each frame
 * it forwards taps to the player, lets the pad menu button toggle UI focus and plays the tap
 * effect on a new touch. Its static properties pass switches through to the main UI, which
 * CreateMainUI builds and which must exist before they are used. Visibility comes from two flags,
 * MainUIVisible and visibleForScreenshot, which both end in SetMainUIVisible; that method also
 * applies the state to the guide lines, tutorial and event defines. AllUIDelete destroys the
 * children of the 2D UI root except the listed cameras and resets the related managers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIManager : MonoBehaviour
{
	public static UIManager inst;

	/// <summary>
	/// Unity's bool test on anchores is false before Awake creates it and after it is destroyed, so
	/// these return null in those cases instead of throwing.
	/// </summary>
	public static UIAnchor AnchorCenter {get {return anchores ? anchores.anchor_center : null;}}
	public static UIAnchor AnchorBottomLeft {get {return anchores ? anchores.anchor_bottom_left : null;}}
	public static UIAnchor NPCNameAnchor {get {return anchores ? anchores.anchor_npc_name : null;}}
	public static UIAnchor MobNameAnchor {get {return anchores ? anchores.anchor_mob_name : null;}}
	public static UIAnchor AnchorParty {get {return anchores ? anchores.anchor_party : null;}}
	protected static NGUIAnchores anchores {get; set;}

	public UGUI.IMainUI mainUI {get; private set;}
	public OverheadPanel.OverheadPanelRoot overheadRoot {get; private set;}
	public UGUI.TapEffect tapEffect {get; private set;}
	/// <summary>
	/// The value is always stored, but it reaches the UI only while visibleForScreenshot is true;
	/// the screenshot switch then reapplies it.
	/// </summary>
	public static bool MainUIVisible
	{
		get {return _mainUIVisible;}
		set {
			_mainUIVisible = value;
			if (!visibleForScreenshot)
				return;

			SetMainUIVisible (value);
		}
	}
	/// <summary>
	/// Needs inst and GameSystem.inst to be set, as it uses both without null checks.
	/// </summary>
	private	static	void	SetMainUIVisible (bool value)
	{
		if (inst.mainUI != null)
			inst.mainUI.active = value;

		GameSystem.inst.guideLineManager.Visible = value;
		TutorialGuideCreate.visible				 = value;

		// Mainが非表示に以降した時点でフォーカスを破棄する
		if (!value)
			inst.VisibleFocus (false);

		GameSystem.inst.eventDefinesManager.MainUIVisibleFunc (value);

		if (TutorialFlowManager.instance)
		{
			TutorialFlowManager.instance.MainUIVisibleFunc (value);
		}
	}

	private static	bool	_mainUIVisible;
	private static	bool	_visibleForScreenshot = true;
	public static	bool	visibleForScreenshot
	{
		get {return _visibleForScreenshot;}
		set
		{
			_visibleForScreenshot = value;
			// Example: with MainUIVisible true, turning screenshots off hides the main UI and
			// turning them on shows it again; with MainUIVisible false, it stays hidden either
			// way.
			SetMainUIVisible (MainUIVisible && value);
			// With all bits set, the mask selects every layer; with the name option on, the
			// overhead layer is cleared from the mask, so name plates keep their visibility while
			// the rest is switched.
			UGUI.CanvasManager.Layer	uiVisibleLayer = (UGUI.CanvasManager.Layer)int.MaxValue;
			if (CommonApi.LoadScreenshotNPCMonsterNameEnable())
			{
				uiVisibleLayer = uiVisibleLayer & ~UGUI.CanvasManager.Layer.OVERHEAD;
			}
			UGUI.CanvasManager.instance.SetLayerVisible (uiVisibleLayer, value);
		}
	}

	public static	bool	menuActive
	{
		get {return inst.mainUI.menuActive;}
		set {inst.mainUI.menuActive = value;}
	}
	public static	bool	shortcutMenuActive
	{
		get {return inst.mainUI.shortcutMenuActive;}
		set {inst.mainUI.shortcutMenuActive = value;}
	}
	public static bool mainMenuActive
	{
		get => inst.mainUI.mainMenuActive;
		set => inst.mainUI.mainMenuActive = value;
	}
	public static	bool	skillActive
	{
		get {return inst.mainUI.skillActive;}
		set {inst.mainUI.skillActive = value;}
	}
	public static	bool	stickActive
	{
		get {return inst.mainUI.stickActive;}
		set {inst.mainUI.stickActive = value;}
	}
	public static	bool	touchScreenActive
	{
		get {return inst.mainUI.touchScreenActive;}
		set {inst.mainUI.touchScreenActive = value;}
	}
	public	bool	isShortcutRegist {get; set;}
	public static bool chatActive
	{
		get => inst.mainUI.chatActive;
		set => inst.mainUI.chatActive = value;
	}
	public static bool portraitEnable
	{
		get => inst.mainUI.portraitEnable;
		set => inst.mainUI.portraitEnable = value;
	}
	public static bool pvpPanelActive
	{
		get => inst.mainUI.pvpPanelActive;
		set => inst.mainUI.pvpPanelActive = value;
	}

	// ------------------------------------------------------------

	public	static	void	CreateExitButton (UnityAction clickAction = null, string dispText = null)
	{
		if (string.IsNullOrEmpty (dispText))
			dispText = StringTable.GetStringTable (StringTable.TableData.ROOM_EXIT);

		if (clickAction == null)
			clickAction = CommonApi.ExitRoomStart;

		// The dead check runs at click time, so a button made while the player is alive still
		// ignores clicks after death.
		inst.mainUI.CreateExitButton (dispText, () => {
			if (!PlayerController.inst.IsDead)
			{
				clickAction ();
			}
		});
	}

	public	static	void	DestroyExitButton ()	{inst.mainUI.DestroyExitButton ();}
	public static bool existExitButton => inst.mainUI.exitButtonExist;

	private void Awake()
	{
		// The UI root survives scene loads; inst is simply overwritten if another UIManager
		// awakes.
		DontDestroyOnLoad(this);
		inst = this;

		uiDeleteIgnoreList=new HashSet<string>();
		uiDeleteIgnoreList.Add("Camera");
		uiDeleteIgnoreList.Add("OverlayCamera");
		uiDeleteIgnoreList.Add("FullScreenCamera");	// GUI描画処理を行わず、カメラのフレームバッファを生成するのみのUI用

		touchManager = gameObject.AddComponent<TouchManager>();
		anchores = NGUIAnchores.Create (transform);

		tapEffect = UGUI.TapEffect.Create();
	}

	void Update()
	{
		TapManager.OnUpdate ();
		// Taps reach the player only while the main UI is shown and a player exists.
		if (TapManager.isTapped && MainUIVisible && PlayerController.inst != null) {
			PlayerController.inst.TapPanel (TapManager.tapPosition);
		}

		if (!SceneManager.invalidGamePlay && MainUIVisible)
		{
			PadInputCheck ();
		}

		// A new tap effect starts only after the previous one ends; touches during it are dropped.
		if (!tapEffect.effectActive && TouchManager.GetTouchBegan (out tapPos))
		{
			tapEffect.Emit (tapPos);
		}
	}

	public static System.Collections.IEnumerator SetupRenewalResource (System.Action<string> errorDest)
	{
		if (AtlasResources.inst.isReadyRenewalAtlas)
			yield break;

		UIAtlas atlas = null;
		string renewalButtonAtlasPath = null;
		switch (StringTable.languageType)
		{
			case LanguageType.JP: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasJP"; break;
			case LanguageType.KR: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasKR"; break;
			case LanguageType.CH: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasCH"; break;
			case LanguageType.EN: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasEN"; break;
			case LanguageType.TW: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasTW"; break;
			case LanguageType.TH: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasTH"; break;
			case LanguageType.FR: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasFR"; break;
			case LanguageType.DE: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasDE"; break;
			case LanguageType.PT: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasPT"; break;
			case LanguageType.RU: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasRU"; break;
			case LanguageType.ES: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasES"; break;
			default: renewalButtonAtlasPath = "ui/SpriteAtlas/UIButtonAtlasEN"; break;
		}

		// Yielding the load makes the caller's coroutine wait until the callback has run.
		yield return AssetBundleManager.LoadResourceStart ((error, resource) => {
			if (!string.IsNullOrEmpty (error))
				errorDest (error);
			else
				atlas = ((GameObject)resource).GetComponent<UIAtlas> ();
		}, renewalButtonAtlasPath);

		AtlasResources.inst.SetRenewalButtonAtlas (atlas);
	}

	public IEnumerator CreateMainUI()
	{
		mainUI = UGUI.MainUI.Create ();
		MainUIVisible = false;
		yield return null;

		mainUI.RegistEvent ();
		yield return null;

		overheadRoot = OverheadPanel.OverheadPanelRoot.Create ();
		portraitEnable = false;
		MainUIVisible = false;
		yield return null;
	}

	public void PadInputCheck()
	{
		if (PadInput.GetMenuButton())
		{
			// Toggles the focus: with nothing selected, the menu button focuses the main UI's
			// first object; otherwise it clears the selection.
			VisibleFocus (EventSystem.current.currentSelectedGameObject == null);
		}
	}
	public void VisibleFocus(bool isVisible)
	{
		EventSystem.current.SetSelectedGameObject (isVisible ? mainUI.GetFirstFocusObject () : null);
		// While UI focus is shown the control pad is off, and it comes back on when the focus is
		// cleared.
		mainUI.controlPadEnable = !isVisible;
	}

// -------
	Vector2 tapPos;
	const string TOUCH_EFF_SPRITE_NAME = "touch_effect";
	const string TOUCH_EFF_ATLAS_NAME = "TouchEffAtlas";
	static	UIAtlas	_touchAtlas;
	public	static	UIAtlas	touchAtlas
	{
		get
		{
			// Created on first use, and again if the atlas object has been destroyed, since
			// Unity's bool test is then false.
			if (!_touchAtlas)
				_touchAtlas = CreateTouchEffectAtlas ();
			return	_touchAtlas;
		}
	}
	public	static	UIAtlas	CreateTouchEffectAtlas ()
	{
		Shader	shader = Shader.Find ("AVABEL/Particles/Additive_3110");
		Material	material = new Material (shader);
		material.mainTexture = AtlasResources.inst.main_atlas1.texture;

		UIAtlas.Sprite	sprite = new UIAtlas.Sprite ();
		sprite.name = TOUCH_EFF_SPRITE_NAME;
		List<UIAtlas.Sprite>	spriteList = new List<UIAtlas.Sprite> ();
		spriteList.Add (sprite);

		GameObject	atlasObj = new GameObject ();
		UIAtlas	atlas = atlasObj.AddComponent<UIAtlas> ();
		UIAtlas.Sprite	touchEffSprite = AtlasResources.inst.main_atlas1.GetSprite (TOUCH_EFF_SPRITE_NAME);
		if (touchEffSprite != null)
		{
			atlas.coordinates = AtlasResources.inst.main_atlas1.coordinates;
			sprite.outer = touchEffSprite.outer;
			sprite.inner = touchEffSprite.inner;
		}
		else
		{
			// Fallback when the main atlas lacks the sprite: a fixed 128 by 128 pixel rectangle
			// with inner equal to outer, so there is no border.
			sprite.outer.xMin = 322f;
			sprite.outer.xMax = 450f;
			sprite.outer.yMin = 314f;
			sprite.outer.yMax = 442f;
			sprite.inner.xMin = 322f;
			sprite.inner.xMax = 450f;
			sprite.inner.yMin = 314f;
			sprite.inner.yMax = 442f;
			atlas.coordinates = UIAtlas.Coordinates.Pixels;
		}
		atlas.name = TOUCH_EFF_ATLAS_NAME;
		atlas.spriteMaterial = material;
		atlas.spriteList = spriteList;
		DontDestroyOnLoad (atlas);
		atlasObj.gameObject.SetActive (false);

		return	atlas;
	}

	// UIの一要素を残して閉じる処理
	public void AllUIDelete()
	{
		// GameObject.Find sees only active objects, so the root must exist and be active, or
		// .transform throws.
		var root=GameObject.Find("UI Root (2D)").transform;
		for(int i=0;i<root.childCount;i++)
		{
			var child=root.GetChild(i);
			if(!uiDeleteIgnoreList.Contains(child.name))
			{
				child.gameObject.SetActive(false);
				// Destroy takes effect at the end of the frame, so childCount and the indexes stay
				// valid through the loop; SetActive(false) hides the child at once.
				Destroy(child.gameObject);
			}
		}
		UGUI.CanvasManager.instance.Reset ();
		mainUI.DestroyPvpPanel ();
		// The exit button is kept on non-rule maps, in room edit, and when there is no current
		// field.
		if (SceneManager.currentField != null && !SceneManager.currentField.is_non_rule_map && !SceneManager.inst.isRoomEdit) {
			mainUI.DestroyExitButton();
		}

		if (GameSystem.inst.nowWindowManager) {
			Destroy (GameSystem.inst.nowWindowManager);
		}

		OverlayUiPanelControl.Reset ();

		FriendManager.m_inst.AllDelete ();

		if(CollectBookMenuManager.Inst != null)
		{
			CollectBookMenuManager.Inst.Close();
		}
	}
	private HashSet<string> uiDeleteIgnoreList;
	public static TouchManager touchManager;
}
