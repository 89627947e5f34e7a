/*
 * Draws a Unity UI minimap that turns the world x/z positions of players, mobs, NPCs, portals,
 * field objects and server radar entries into icon positions on a textured map, and can expand
 * into a larger map through the drawer base class. Each tracked object is wrapped in an ITarget
 * adapter and paired with a pooled Icon, whose sprite, colour, size and layer come from
 * iconSettingDict through SetIconSetting. LateUpdate moves the player and camera markers every
 * frame, refreshes icon lists on a timer (every frame while open) and polls the radar request.
 * OnUpdateMap must supply a map with a texture before scaling and tweens mean anything. The open
 * and close callbacks switch scaleRatio between bigMapScale and baseMapScale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uTools;
using UnityEngine.UI;

namespace UGUI
{
	public class MiniMap : DrawerControl
	{
		/// <summary>
		/// Multipliers picked by SetScale; the value is multiplied by 1.35 and negated to get
		/// baseMapScale, so NORMAL gives -2.7 and SCALE_UP gives -5.4.
		/// </summary>
		public enum SCALE_RAITO
		{
			NORMAL = 2,
			SCALE_UP = 4,
		}

		/// <summary>
		/// Draw order of icon layers: GetLayer sorts layers by these values and sets sibling
		/// indices to match, so later values draw over earlier ones and PLAYER ends up above the
		/// rest.
		/// </summary>
		public enum LayerKind
		{
			PORTAL,
			FIELD_OBJECT,
			NPC,
			SUMMON,
			MOB,
			MOB_BOSS,
			OPC,
			PARTY_OPC,
			PLAYER,
		}

		/// <summary>
		/// NONE marks an icon with no applied setting; SetIconSetting compares against the stored
		/// kind, so a pooled icon reset to NONE is fully set up again on reuse. NONE and ME have no
		/// entry in iconSettingDict.
		/// </summary>
		public enum IconKind
		{
			NONE,
			ME,				//自分
			OPC,
			FRIEND,
			GUILD_MEMBER,	//同ギルド
			PARTY,			//パーティ
			PvBLUE,
			PvRED,
			NPC,			//NPC
			PORTAL,			//ポータル
			MOB,
			MOB_SECOND,
			MOB_BOSS,
			MOB_BOSS_SECOND,
			MOB_R,			//強敵
			SUMMON,			//召喚系
			CORE,			//部屋を進行するのに必要なモンスター
			WVW_FLAG_RED,
			WVW_FLAG_GREEN,
			WVW_FLAG_BLUE,
			WVW_BOSS,		//WvWのボスモンスター
			WVW_BOSS_RED,	//WvWのボスモンスター(Red)
			WVW_BOSS_GREEN,	//WvWのボスモンスター(Green)
			WVW_BOSS_BLUE,	//WvWのボスモンスター(Blue)
			FIELD_OBJECT,
		}

		public enum IconSizeKind
		{
			NORMAL,
			BOSS_SECOND,
			BIG,
			CORE,
		}

		/// <summary>
		/// Adapter the map polls on each refresh: enable false makes UpdateList return the icon to
		/// the pool, visible false only hides it, and offset is added to position only while the
		/// map is open.
		/// </summary>
		public interface ITarget
		{
			int id { get; }
			Vector3 position { get; }
			Vector3 offset { get; }
			bool visible { get; }
			bool enable { get; }
			IconKind kind { get; }
		}

		/// <summary>
		/// Seconds between icon position refreshes while the map is closed; while it is open,
		/// LateUpdate refreshes every frame.
		/// </summary>
		const float IconUpdateInterval = 0.2f;
		/// <summary>
		/// Seconds between re-evaluations of OPC and mob icon kinds, which can change with team,
		/// party or field state.
		/// </summary>
		const float IconTypeUpdateInterval = 1f;
		/// <summary>
		/// Delay after each radar response before the next radar request is sent.
		/// </summary>
		const float RaderUpdateInterval = 10f;
		/// <summary>
		/// Cap on OPC icons: radar entries are taken only up to this total minus the live OPC
		/// icons, e.g. 32 live icons mean only the first 8 radar elements are examined.
		/// </summary>
		const int IconCreateLimit_OPC = 40;

		[SerializeField]
		uTools.TweenScale _mapScaleTween;
		uTools.TweenScale mapScaleTween { get { return _mapScaleTween; } }

		[SerializeField]
		uTools.TweenPosition _mapPostionTween;
		uTools.TweenPosition mapPostionTween { get { return _mapPostionTween; } }

		[SerializeField]
		uTools.TweenPosition _mapOffsetTween;
		uTools.TweenPosition mapOffsetTween { get { return _mapOffsetTween; } }

		[SerializeField]
		Vector2 _normalIconSize = new Vector2(16f, 16f);
		Vector2 normalIconSize { get { return _normalIconSize; } }

		[SerializeField]
		Vector2 _bossSecondSize = new Vector2(22f, 22f);
		Vector2 bossSecondSize { get { return _bossSecondSize; } }

		[SerializeField]
		Vector2 _bigIconSize = new Vector2(40f, 40f);
		Vector2 bigIconSize { get { return _bigIconSize; } }

		[SerializeField]
		Vector2 _coreMobIconSize = new Vector2(27f, 27f);
		Vector2 coreMobIconSize { get { return _coreMobIconSize; } }

		[SerializeField]
		RectTransform _mapOffsetRoot;
		RectTransform mapOffsetRoot { get { return _mapOffsetRoot; } }

		[SerializeField]
		RawImage _mapImage;
		RawImage mapImage { get { return _mapImage; } }

		[SerializeField]
		RectTransform _iconLayerRoot;
		RectTransform iconLayerRoot { get { return _iconLayerRoot; } }

		[SerializeField]
		RectTransform _iconPoolRoot;
		RectTransform iconPoolRoot { get { return _iconPoolRoot; } }

		[SerializeField]
		AtlasImage _iconPrefab;
		AtlasImage iconPrefab { get { return _iconPrefab; } }

		[SerializeField]
		AtlasImage _playerIcon;
		AtlasImage playerIcon { get { return _playerIcon; } }

		[SerializeField]
		AtlasImage _cameraIcon;
		AtlasImage cameraIcon { get { return _cameraIcon; } }

		/// <summary>
		/// Icons returned by DestroyIcon; CreateIcon pops from here before instantiating a new
		/// prefab copy, so image objects are reused rather than destroyed.
		/// </summary>
		Stack<Icon> _iconPoolStack = new Stack<Icon>();
		Stack<Icon> iconPoolStack { get { return _iconPoolStack; } }

		/// <summary>
		/// Lazily created layer containers keyed by LayerKind, kept sorted by the enum value and
		/// searched with FindIndex.
		/// </summary>
		List<KeyValuePair<LayerKind, RectTransform>> _layerList = new List<KeyValuePair<LayerKind, RectTransform>>();
		List<KeyValuePair<LayerKind, RectTransform>> layerList { get { return _layerList; } }

		List<Icon> _opcIconList = new List<Icon>();
		List<Icon> opcIconList { get { return _opcIconList; } }

		List<Icon> _mobIconList = new List<Icon>();
		List<Icon> mobIconList { get { return _mobIconList; } }

		List<Icon> _npcIconList = new List<Icon>();
		List<Icon> npcIconList { get { return _npcIconList; } }

		List<Icon> _portalIconList = new List<Icon>();
		List<Icon> portalIconList { get { return _portalIconList; } }

		List<Icon> _fieldObjectIconList = new List<Icon>();
		List<Icon> fieldObjectIconList { get { return _fieldObjectIconList; } }

		/// <summary>
		/// Icons built from the last radar response. Their targets always report enable, so they
		/// leave only when the next response arrives or when OnAddOPC adds a live icon for the same
		/// seat; they are positioned once, in OnUpdateRader.
		/// </summary>
		List<Icon> _raderIconList = new List<Icon>();
		List<Icon> raderIconList { get { return _raderIconList; } }

		[SerializeField]
		RectTransform _closeRoot;
		RectTransform closeRoot { get { return _closeRoot; } }

		[SerializeField]
		RectTransform _openRoot;
		RectTransform openRoot { get { return _openRoot; } }

		[SerializeField]
		GameObject _plusIcon;
		GameObject plusIcon { get { return _plusIcon; } }

		[SerializeField]
		GameObject _minusIcon;
		GameObject minusIcon { get { return _minusIcon; } }

		float mapAlpha { get; set; }
		/// <summary>
		/// World-to-map factor for all icons; it is only assigned in OnOpenFinish (bigMapScale) and
		/// OnCloseFinish (baseMapScale), both negative values.
		/// </summary>
		float scaleRatio { get; set; }
		float bigMapScale { get; set; }
		float baseMapScale { get; set; }
		Vector3 basePoint { get; set; }
		Vector3 cameraRotate { get; set; }
		Vector3 antiCameraRotate { get; set; }
		float nextIconUpdateTime { get; set; }
		float nextIconTypeUpdateTime { get; set; }
		/// <summary>
		/// Null while a radar request is outstanding, so LateUpdate sends only one at a time;
		/// OnUpdateRader sets a new due time when the response arrives.
		/// </summary>
		float? nextRaderUpdateTime { get; set; }

		bool _enableLargeMap = false;
		/// <summary>
		/// Setting this always closes the map at once, then shows the plus icon and enables the
		/// button only when large maps are allowed; OnClickButton and OpenImmediate also refuse to
		/// open while it is false.
		/// </summary>
		public bool enableLargeMap {
			get { return _enableLargeMap; }
			set {
				_enableLargeMap = value;
				CloseImmediate();
				plusIcon.SetActive(value);
				button.enabled = value;
			}
		}

		/// <summary>
		/// Per-kind appearance: sprite name, layer, size class and tint. SetIconSetting reads it
		/// whenever an icon's kind changes; an NPC or field object may replace the sprite and an
		/// NPC the size, but layer and colour always come from here.
		/// </summary>
		readonly CompactDictionary<IconKind, IconSetting> iconSettingDict = new CompactDictionary<IconKind, IconSetting>()
		{
			{ IconKind.OPC,					new IconSetting("mmap_icon3",		LayerKind.OPC,		IconSizeKind.NORMAL,		Color.white			) },
			{ IconKind.FRIEND,				new IconSetting("mmap_icon3",		LayerKind.PARTY_OPC,IconSizeKind.NORMAL,		new Color(1, 0.46f, 0.9f)				) },
			{ IconKind.GUILD_MEMBER,		new IconSetting("mmap_icon3",		LayerKind.PARTY_OPC,IconSizeKind.NORMAL,		new Color(0.3f, 0.6f, 1)) },
			{ IconKind.PARTY,				new IconSetting("mmap_icon4",		LayerKind.PARTY_OPC,IconSizeKind.NORMAL,		Color.white			) },
			{ IconKind.PvBLUE,				new IconSetting("mmap_icon3",		LayerKind.OPC,		IconSizeKind.NORMAL,		Color.blue			) },
			{ IconKind.PvRED,				new IconSetting("mmap_icon3",		LayerKind.OPC,		IconSizeKind.NORMAL,		Color.red			) },
			{ IconKind.NPC,					new IconSetting("mmap_icon5",		LayerKind.NPC,		IconSizeKind.NORMAL,		Color.white			) },
			{ IconKind.PORTAL,				new IconSetting("mmap_portal",		LayerKind.PORTAL,	IconSizeKind.BIG,			Color.white			) },
			{ IconKind.MOB,					new IconSetting("mmap_icon2",		LayerKind.MOB,		IconSizeKind.NORMAL,		Color.white			) },
			{ IconKind.MOB_SECOND,			new IconSetting("mmap_icon3",		LayerKind.MOB,		IconSizeKind.NORMAL,		new Color(1, 0.75f, 0.75f)			) },
			{ IconKind.MOB_BOSS,			new IconSetting("mmap_boss",		LayerKind.MOB_BOSS,	IconSizeKind.BIG,			Color.white			) },
			{ IconKind.MOB_BOSS_SECOND,		new IconSetting("mmap_boss",		LayerKind.MOB_BOSS,	IconSizeKind.BOSS_SECOND,	Color.white			) },
			{ IconKind.MOB_R,				new IconSetting("mmap_rmob",		LayerKind.MOB,		IconSizeKind.CORE,			Color.white) },
			{ IconKind.SUMMON,				new IconSetting("mmap_icon3",		LayerKind.SUMMON,	IconSizeKind.NORMAL,		Color.white			) },
			{ IconKind.CORE,				new IconSetting("mmap_coremob",		LayerKind.MOB,		IconSizeKind.CORE,			Color.white			) },
			{ IconKind.WVW_FLAG_RED,		new IconSetting("wvw_flag_red",		LayerKind.MOB_BOSS,		IconSizeKind.BIG,			Color.white			) },
			{ IconKind.WVW_FLAG_GREEN,		new IconSetting("wvw_flag_green",	LayerKind.MOB_BOSS,		IconSizeKind.BIG,			Color.white			) },
			{ IconKind.WVW_FLAG_BLUE,		new IconSetting("wvw_flag_blue",	LayerKind.MOB_BOSS,		IconSizeKind.BIG,			Color.white			) },
			{ IconKind.WVW_BOSS,			new IconSetting("mmap_boss",		LayerKind.MOB_BOSS,		IconSizeKind.BIG,			Color.white			) },
			{ IconKind.WVW_BOSS_RED,		new IconSetting("wvwmap_boss_red",		LayerKind.MOB_BOSS,		IconSizeKind.BIG,			Color.white			) },
			{ IconKind.WVW_BOSS_GREEN,		new IconSetting("wvwmap_boss_green",	LayerKind.MOB_BOSS,		IconSizeKind.BIG,			Color.white			) },
			{ IconKind.WVW_BOSS_BLUE,		new IconSetting("wvwmap_boss_blue",	LayerKind.MOB_BOSS,		IconSizeKind.BIG,			Color.white			) },
			{ IconKind.FIELD_OBJECT,		new IconSetting("mmap_icon3",		LayerKind.FIELD_OBJECT,	IconSizeKind.BIG,			Color.white			) },
		};

		/// <summary>
		/// Immutable appearance record stored in iconSettingDict; the readonly fields keep shared
		/// entries from being altered through one icon.
		/// </summary>
		class IconSetting
		{
			public readonly string iconName;
			public readonly LayerKind layer;
			public readonly IconSizeKind size;
			public readonly Color iconColor;

			IconSetting() { }

			public IconSetting(string iconName, LayerKind layer, IconSizeKind size, Color iconColor)
			{
				this.iconName = iconName;
				this.layer = layer;
				this.size = size;
				this.iconColor = iconColor;
			}
		}

		/// <summary>
		/// Pairs a pooled image with the target it follows and the kind last applied to it; kind
		/// starts as NONE so the first SetIconSetting call always applies a setting.
		/// </summary>
		class Icon
		{
			private Icon() { }

			public Icon(AtlasImage image)
			{
				kind = IconKind.NONE;
				target = null;
				this.image = image;
			}

			public AtlasImage image { get; private set; }
			public IconKind kind { get; set; }
			public ITarget target { get; set; }
		}

		/// <summary>
		/// Wraps a live player controller; enable ends the icon once the controller is destroyed or
		/// dead, and visible hides players that are hiding or blacklisted. kind is recomputed from
		/// seat, team and controller on every type check.
		/// </summary>
		public class TargetOPC : ITarget
		{
			private FieldPlayerController controller;

			private TargetOPC() { }

			public TargetOPC(FieldPlayerController controller)
			{
				this.controller = controller;
			}

			public bool enable { get { return controller && !controller.IsDead; } }
			public int id { get { return controller.seatId; } }
			public Vector3 position { get { return controller.transform.position; } }
			public Vector3 offset { get { return Vector3.zero; } }
			public bool visible { get { return !controller.isHiding && !controller.IsBlackList; } }
			public IconKind kind { get { return GetIconKindOPC(controller.fieldPlayer.SeatId, controller.fieldPlayer.teamType, controller); } }
		}

		/// <summary>
		/// Mob wrapper over the same controller type as TargetOPC; it is always visible and its
		/// kind comes from GetIconKindMOB.
		/// </summary>
		public class TargetMOB : ITarget
		{
			private FieldPlayerController controller;

			private TargetMOB() { }

			public TargetMOB(FieldPlayerController controller)
			{
				this.controller = controller;
			}

			public bool enable { get { return controller && !controller.IsDead; } }
			public int id { get { return controller.seatId; } }
			public Vector3 position { get { return controller.transform.position; } }
			public Vector3 offset { get { return Vector3.zero; } }
			public bool visible { get { return true; } }
			public IconKind kind { get { return GetIconKindMOB(controller); } }
		}

		/// <summary>
		/// NPC wrapper; the offset negates the element's iconAdjust x and y into world x and z once
		/// at construction, e.g. an adjust of (2, -3) gives (-2, 0, 3), and UpdateIcon adds it only
		/// on the open map. Visible only when IsForceDisp is set.
		/// </summary>
		public class TargetNPC : ITarget
		{
			private NPCController controller;
			private Vector3 offsetCache;

			private TargetNPC() { }

			public TargetNPC(NPCController controller)
			{
				this.controller = controller;
				offsetCache = new Vector3(-controller.NpcElement.iconAdjust.x, 0, -controller.NpcElement.iconAdjust.y);
			}

			public bool enable { get { return controller; } }
			public int id { get { return controller.NpcElement.npcNo; } }
			public Vector3 position { get { return controller.transform.position; } }
			public Vector3 offset { get { return offsetCache; } }
			public bool visible { get { return controller.IsForceDisp; } }
			public IconKind kind { get { return IconKind.NPC; } }
		}

		/// <summary>
		/// Shown only when both the minimap flag and the unlock flag of the portal are set.
		/// </summary>
		public class TargetPortal : ITarget
		{
			private PortalController controller;

			private TargetPortal() { }

			public TargetPortal(PortalController controller)
			{
				this.controller = controller;
			}

			public bool enable { get { return controller; } }
			public int id { get { return controller.portal_id; } }
			public Vector3 position { get { return controller.transform.position; } }
			public Vector3 offset { get { return Vector3.zero; } }
			public bool visible { get { return controller.IsMinimapEnable && controller.UnlockPortal; } }
			public IconKind kind { get { return IconKind.PORTAL; } }
		}

		public class TargetFieldObject : ITarget
		{
			private FieldObjectController controller;

			private TargetFieldObject() { }

			public TargetFieldObject(FieldObjectController controller)
			{
				this.controller = controller;
			}

			public bool enable { get { return controller; } }
			public int id { get { return controller.element.id; } }
			public Vector3 position { get { return controller.transform.position; } }
			public Vector3 offset { get { return Vector3.zero; } }
			public bool visible { get { return true; } }
			public IconKind kind { get { return IconKind.FIELD_OBJECT; } }
		}

		/// <summary>
		/// Wraps one radar packet element; the position is fixed at the packet's value and kind is
		/// worked out with no controller, so GetIconKindOPC falls back to seat-based party checks.
		/// </summary>
		public class TargetRaderOPC : ITarget
		{
			private global::MapRadarResponsePacket.MapRadarElement controller;

			private TargetRaderOPC() { }

			public TargetRaderOPC(global::MapRadarResponsePacket.MapRadarElement controller)
			{
				this.controller = controller;
			}

			public bool enable { get { return true; } }
			public int id { get { return (int)controller.seatNo; } }
			public Vector3 position { get { return controller.pos; } }
			public Vector3 offset { get { return Vector3.zero; } }
			public bool visible { get { return true; } }
			public IconKind kind { get { return GetIconKindOPC(controller.seatNo, controller.teamType, null); } }
		}

		/// <summary>
		/// Applies the default scale and alpha before base.Awake and places the player marker in
		/// the PLAYER layer, which makes PLAYER the first layer created.
		/// </summary>
		protected override void Awake()
		{
			SetScale(MainUISetting.MiniMapScale.Normal);
			SetAlpha(MainUISetting.MiniMapAlpha.High);

			AtlasResources.inst.SetMainSpriteAtlas(cameraIcon, "mmap_icon6");
			playerIcon.rectTransform.SetParent(GetLayer(LayerKind.PLAYER), false);
			AtlasResources.inst.SetMainSpriteAtlas(playerIcon, "mmap_icon1");
			playerIcon.rectTransform.SetParent(GetLayer(LayerKind.PLAYER), false);

			base.Awake();

			nextRaderUpdateTime = 0;
		}

		/// <summary>
		/// Per-frame markers and map scrolling run first; icon lists refresh only when no drawer
		/// animation is running. Only the OPC and mob lists get the kind recheck, since the other
		/// targets return a fixed kind, and raderIconList is not refreshed here.
		/// </summary>
		void LateUpdate()
		{
			UpdatePlayer();
			UpdateCamera();
			UpdateMap();

			if ( !animationing ) {
				if ( isOpen || Time.unscaledTime > nextIconUpdateTime ) {
					// typeCheck becomes true at most once per IconTypeUpdateInterval; OnOpenFinish
					// zeroes the deadline to force it on the first refresh after opening.
					var typeCheck = Time.unscaledTime > nextIconTypeUpdateTime;
					UpdateList(opcIconList, typeCheck);
					UpdateList(mobIconList, typeCheck);
					UpdateList(npcIconList, false);
					UpdateList(portalIconList, false);
					UpdateList(fieldObjectIconList, false);

					nextIconUpdateTime = Time.unscaledTime + IconUpdateInterval;
					if ( typeCheck ) {
						nextIconTypeUpdateTime = Time.unscaledTime + IconTypeUpdateInterval;
					}
				}
			}

			// A request is sent only when a due time is set and has passed; clearing it first
			// prevents a second request before OnUpdateRader answers.
			if ( nextRaderUpdateTime.HasValue ) {
				if ( Time.unscaledTime > nextRaderUpdateTime.Value ) {
					nextRaderUpdateTime = null;
					CommonApi.GetMapRadarStart(OnUpdateRader, 60f);
				}
			}
		}

		/// <summary>
		/// A drawer left open or mid-animation when disabled is snapped closed on re-enable, so the
		/// open layout does not carry over.
		/// </summary>
		void OnEnable()
		{
			if ( isOpen || animationing ) {
				CloseImmediate();
			}
		}

		/// <summary>
		/// A live player replaces any radar icon with the same seat, then gets its own icon with
		/// its kind computed at once.
		/// </summary>
		public void OnAddOPC(FieldPlayerController controller)
		{
			raderIconList.RemoveAll(raderIcon =>
			{
				if ( raderIcon.target.id == controller.seatId ) {
					DestroyIcon(raderIcon);
					return true;
				}
				return false;
			});

			var icon = CreateIcon();
			icon.target = new TargetOPC(controller);
			SetIconSetting(icon, icon.target.kind);

			opcIconList.Add(icon);
		}

		public void OnAddMob(FieldPlayerController controller)
		{
			var icon = CreateIcon();
			icon.target = new TargetMOB(controller);
			SetIconSetting(icon, icon.target.kind);

			mobIconList.Add(icon);
		}

		public void OnAddPortal(PortalController controller)
		{
			var icon = CreateIcon();
			icon.target = new TargetPortal(controller);
			SetIconSetting(icon, icon.target.kind);

			portalIconList.Add(icon);
		}

		/// <summary>
		/// An NPC with its own icon name uses that sprite at BIG size; otherwise the NPC entry in
		/// iconSettingDict applies. The override holds because the NPC kind never changes, so later
		/// SetIconSetting calls never reapply the default.
		/// </summary>
		public void OnAddNPC(NPCController controller)
		{
			var icon = CreateIcon();
			icon.target = new TargetNPC(controller);
			if ( string.IsNullOrEmpty(controller.NpcElement.iconName) ) {
				SetIconSetting(icon, icon.target.kind);
			} else {
				SetIconSetting(icon, icon.target.kind, controller.NpcElement.iconName, IconSizeKind.BIG);
			}

			npcIconList.Add(icon);
		}

		/// <summary>
		/// Objects with no icon_name are ignored and never tracked.
		/// </summary>
		public void OnAddFieldObject(FieldObjectController controller)
		{
			if ( string.IsNullOrEmpty(controller.element.icon_name) ) {
				return;
			}

			var icon = CreateIcon();
			icon.target = new TargetFieldObject(controller);
			SetIconSetting(icon, icon.target.kind, controller.element.icon_name);

			fieldObjectIconList.Add(icon);
		}

		/// <summary>
		/// Handles a radar response: re-arms the next request, returns every old radar icon to the
		/// pool, then builds icons for qualifying elements and places them.
		/// </summary>
		public void OnUpdateRader(global::MapRadarResponsePacket.MapRadarElement[] raderElements)
		{
			// The callback can arrive after this Unity object has been destroyed; the overloaded
			// bool check then stops it before any field is touched.
			if ( !this ) {
				return;
			}

			nextRaderUpdateTime = Time.unscaledTime + RaderUpdateInterval;

			raderIconList.RemoveAll(icon =>
			{
				DestroyIcon(icon);
				return true;
			});

			bool isBlackListRegistDispSettingField = BlackListManager.isBlackListRegistDispSettingField;
			// imax caps the loop at the room left under IconCreateLimit_OPC, and skipped elements
			// still use up an index. If live OPC icons already reach the limit, imax is zero or
			// negative and nothing is added.
			for ( int i = 0, imax = Mathf.Min(raderElements.Length, IconCreateLimit_OPC - opcIconList.Count); i < imax; i++ ) {
				var element = raderElements[i];
				// On WvW servers only team-less entries are dropped; elsewhere monster-team
				// entries, the local player's seat and seats at or above startMobSeatNo are
				// dropped too.
				if ( GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) ) {
					if ( element.teamType == GameConstants.TeamType.NULL ) {
						continue;
					}
				} else if ( element.teamType == GameConstants.TeamType.NULL ||
							element.teamType == GameConstants.TeamType.Monster ||
							element.seatNo == PlayerController.inst.seatId ||
							(NetManager.inst.startMobSeatNo != null && element.seatNo >= NetManager.inst.startMobSeatNo) ) {
					continue;
				}

				//今存在するリストに同じOPCがいるとはじく。
				bool exists = opcIconList.Exists(opcIcon => opcIcon.target.enable && opcIcon.target.id == element.seatNo);
				if ( exists ) {
					continue;
				}

				//ブラックリストとして登録すると非表示に
				if ( isBlackListRegistDispSettingField && BlackListManager.BlackListSeatNos.Contains(element.seatNo) ) {
					continue;
				}

				var icon = CreateIcon();
				icon.target = new TargetRaderOPC(element);
				SetIconSetting(icon, icon.target.kind);

				raderIconList.Add(icon);
			}

			// Radar icons are positioned and shown only here, since LateUpdate does not refresh
			// raderIconList.
			UpdateList(raderIconList, false);
		}

		/// <summary>
		/// Loads a new map: clears the texture, takes the first child whose name ends in _minimap
		/// (its position becomes basePoint) and the first ending in _minimap_texture (its
		/// MiniMapTexture supplies the image). Without a texture the map stays blank and the scale
		/// and tweens keep their old values.
		/// </summary>
		public void OnUpdateMap(GameObject mapObj)
		{
			mapImage.texture = null;

			Transform minimapTransform = null;
			Transform minimapTextureTransform = null;
			foreach ( Transform trans in mapObj.transform ) {
				if ( !minimapTransform && trans.name.EndsWith("_minimap") ) {
					minimapTransform = trans;
				} else if ( !minimapTextureTransform && trans.name.EndsWith("_minimap_texture") ) {
					minimapTextureTransform = trans;
				}
			}

			if ( !minimapTextureTransform ) {
				return;
			}

			var minimapTexture = minimapTextureTransform.GetComponent<MiniMapTexture>();
			if ( !minimapTexture || !minimapTexture.m_Texture ) {
				return;
			}

			mapImage.texture = minimapTexture.m_Texture;
			basePoint = minimapTransform.position;

			UpdateMapScale();
			UpdateMapTween();

			nextRaderUpdateTime = Time.unscaledDeltaTime;
		}

		/// <summary>
		/// World x and z map to UI x and y through scaleRatio; the yaw is negated because a
		/// positive UI z rotation turns the other way on screen, e.g. yaw 90 gives a z angle of
		/// -90.
		/// </summary>
		void UpdatePlayer()
		{
			var position = PlayerController.inst.transform.position;
			playerIcon.rectTransform.localEulerAngles = new Vector3(0, 0, -PlayerController.inst.transform.localEulerAngles.y);
			playerIcon.rectTransform.anchoredPosition = new Vector2(position.x * scaleRatio, position.z * scaleRatio);
		}

		/// <summary>
		/// The camera marker sits on the player and carries the main camera's yaw; with no main
		/// camera it stays where it was.
		/// </summary>
		void UpdateCamera()
		{
			if ( Camera.main == null ) {
				return;
			}

			var position = PlayerController.inst.transform.position;
			cameraIcon.rectTransform.localEulerAngles = new Vector3(0, 0, -Camera.main.transform.localEulerAngles.y);
			cameraIcon.rectTransform.anchoredPosition = new Vector2(position.x * scaleRatio, position.z * scaleRatio);
		}

		/// <summary>
		/// While closed and idle, the map root moves by the negated player position, so with
		/// scaleRatio -2.7 and player x 10 the player icon is at -27 and the root at 27. The open
		/// map is not scrolled.
		/// </summary>
		void UpdateMap()
		{
			if ( animationing ) {
				return;
			}

			if ( !isOpen ) {
				var position = PlayerController.inst.transform.position;
				mapOffsetRoot.anchoredPosition = new Vector2(position.x * -scaleRatio, position.z * -scaleRatio);
			}
		}

		/// <summary>
		/// Disabled targets go back to the pool first, so UpdateIcon never sees them; the remaining
		/// icons get their position and an optional kind refresh.
		/// </summary>
		void UpdateList(List<Icon> iconList, bool typeCheck)
		{
			iconList.RemoveAll(icon =>
			{
				if ( !icon.target.enable ) {
					DestroyIcon(icon);
					return true;
				}
				return false;
			});

			for ( int i = 0, imax = iconList.Count; i < imax; i++ ) {
				UpdateIcon(iconList[i], typeCheck);
			}
		}

		/// <summary>
		/// Hidden targets are only deactivated, and their kind is not rechecked until they become
		/// visible again. Icons take antiCameraRotate rather than the target's heading.
		/// </summary>
		void UpdateIcon(Icon icon, bool typeCheck)
		{
			var visible = icon.target.visible;
			icon.image.gameObject.SetActive(visible);
			if ( !visible ) {
				return;
			}

			var rectTrans = icon.image.rectTransform;
			rectTrans.localEulerAngles = antiCameraRotate;

			var targetPos = icon.target.position;
			if ( isOpen ) {
				targetPos += icon.target.offset;
			}

			rectTrans.anchoredPosition = new Vector2(targetPos.x * scaleRatio, targetPos.z * scaleRatio);
			if ( typeCheck ) {
				SetIconSetting(icon, icon.target.kind);
			}
		}

		/// <summary>
		/// Sizes the map image to the texture, puts the pivot at basePoint relative to the texture,
		/// and derives bigMapScale from the larger side. For a 1350x900 texture with basePoint
		/// (675, 0, -450): pivot (0.5, 0.5) and bigMapScale -675/1350 = -0.5.
		/// </summary>
		void UpdateMapScale()
		{
			var texture = mapImage.texture;
			if ( !texture ) {
				return;
			}

			mapImage.rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
			mapImage.rectTransform.pivot = new Vector2(basePoint.x / texture.width, 1f + (basePoint.z / texture.height));

			int mapScaleMax = Mathf.Max(texture.width, texture.height);
			bigMapScale = -675f / mapScaleMax;
		}

		/// <summary>
		/// Start values are read from the current layout, so this must run after the content is
		/// reparented. Scale goes from -baseMapScale to -bigMapScale, e.g. 2.7 to 0.5; the offset
		/// target for pivot (0.5, 0.75), bigMapScale -0.5 and a 1000x1000 image is (0, 125, 1).
		/// </summary>
		void UpdateMapTween()
		{
			mapScaleTween.from = Vector3.one * -baseMapScale;
			mapScaleTween.to = Vector3.one * -bigMapScale;

			mapPostionTween.from = contentRectTra.anchoredPosition3D;
			mapPostionTween.to = Vector3.zero;

			mapOffsetTween.from = mapOffsetRoot.anchoredPosition3D;
			var offset = (mapImage.rectTransform.pivot - Vector2.one * 0.5f) * -bigMapScale;
			var size = mapImage.rectTransform.sizeDelta;
			mapOffsetTween.to = new Vector3(offset.x * size.x, offset.y * size.y, 1);
		}

		protected override void OnClickButton()
		{
			if ( !enableLargeMap ) return;

			base.OnClickButton();
		}

		/// <summary>
		/// Hides icons during the animation and reparents the content to openRoot keeping its world
		/// position, so the position tween starts from where the small map was. The map root is
		/// then set to half the image size minus basePoint, e.g. 1000x800 with basePoint (400, 0,
		/// -300) gives (100, -100).
		/// </summary>
		protected override void OnOpenStart()
		{
			plusIcon.SetActive(false);
			iconLayerRoot.gameObject.SetActive(false);
			contentRectTra.SetParent(openRoot, true);
			UpdateMapTween();

			var size = mapImage.rectTransform.sizeDelta;
			size.x *= 0.5f;
			size.y *= -0.5f;
			size -= new Vector2(basePoint.x, basePoint.z);
			mapOffsetRoot.anchoredPosition = size;

			base.OnOpenStart();
		}

		/// <summary>
		/// Icons reappear only after the open animation; switching scaleRatio to bigMapScale and
		/// zeroing the type deadline makes the next LateUpdate reposition and re-kind every OPC and
		/// mob icon. The open map is drawn fully opaque.
		/// </summary>
		protected override void OnOpenFinish()
		{
			base.OnOpenFinish();

			iconLayerRoot.gameObject.SetActive(true);
			minusIcon.SetActive(true);
			nextIconTypeUpdateTime = 0;

			scaleRatio = bigMapScale;

			var color = mapImage.color;
			color.a = 1f;
			mapImage.color = color;
		}

		/// <summary>
		/// Icons are hidden for the closing animation and shown again in OnCloseFinish.
		/// </summary>
		protected override void OnCloseStart()
		{
			iconLayerRoot.gameObject.SetActive(false);
			minusIcon.SetActive(false);
			base.OnCloseStart();
		}

		/// <summary>
		/// Reparents without keeping world position and zeroes the position, so the content snaps
		/// to closeRoot's origin, then restores the small-map scale ratio and the alpha chosen by
		/// SetAlpha.
		/// </summary>
		protected override void OnCloseFinish()
		{
			contentCanvasGroup.blocksRaycasts = true;

			isOpen = false;
			plusIcon.SetActive(true);
			iconLayerRoot.gameObject.SetActive(true);
			contentRectTra.SetParent(closeRoot, false);
			contentRectTra.anchoredPosition = Vector2.zero;

			scaleRatio = baseMapScale;

			var color = mapImage.color;
			color.a = mapAlpha;
			mapImage.color = color;
		}

		/// <summary>
		/// Tweens are computed after reparenting so the base class's instant open uses current
		/// values.
		/// </summary>
		public override void OpenImmediate()
		{
			if ( !enableLargeMap ) return;

			plusIcon.SetActive(false);
			contentRectTra.SetParent(openRoot, true);
			UpdateMapTween();
			base.OpenImmediate();
		}

		public override void CloseImmediate()
		{
			base.CloseImmediate();
			minusIcon.SetActive(false);
		}

		protected override Tweener[] GetDrawerTweens()
		{
			return new uTools.Tweener[] { mapPostionTween, mapOffsetTween, mapScaleTween };
		}

		/// <summary>
		/// Large selects 4 and anything else 2, giving baseMapScale -5.4 or -2.7. While closed, the
		/// scale tween start is updated and sampled at 0 to apply it now; scaleRatio takes the new
		/// value at the next OnCloseFinish.
		/// </summary>
		public void SetScale(MainUISetting.MiniMapScale scale)
		{
			var ratio = scale == MainUISetting.MiniMapScale.Large ? (int)SCALE_RAITO.SCALE_UP : (int)SCALE_RAITO.NORMAL;
			baseMapScale = -(ratio) * 1.35f;
			if ( !isOpen ) {
				mapScaleTween.from = Vector3.one * -baseMapScale;
				mapScaleTween.Sample(0, true);
			}
		}

		/// <summary>
		/// Low gives 0.3 and anything else 0.5; OnOpenFinish overrides this with 1 and
		/// OnCloseFinish restores it.
		/// </summary>
		public void SetAlpha(MainUISetting.MiniMapAlpha alpha)
		{
			mapAlpha = alpha == MainUISetting.MiniMapAlpha.Low ? 0.3f : 0.5f;
			var color = mapImage.color;
			color.a = mapAlpha;
			mapImage.color = color;
		}
		
		/// <summary>
		/// Popped icons keep their previous target and stay under iconPoolRoot until SetIconSetting
		/// moves them into a layer.
		/// </summary>
		Icon CreateIcon()
		{
			Icon icon = null;
			if ( iconPoolStack.Count > 0 ) {
				icon = iconPoolStack.Pop();
			} else {
				icon = new Icon(Instantiate(iconPrefab));
			}

			return icon;
		}

		/// <summary>
		/// Does nothing when the kind is unchanged, so overrides survive later type checks that
		/// return the same kind. Otherwise it moves the image to the kind's layer and sets the
		/// sprite and size (each override first) and the tint.
		/// </summary>
		void SetIconSetting(Icon icon, IconKind newKind, string iconOverwrite = null, IconSizeKind? sizeOverwrite = null)
		{
			if ( icon.kind != newKind ) {
				var setting = iconSettingDict[newKind];
				icon.image.rectTransform.SetParent(GetLayer(setting.layer), false);
				AtlasResources.inst.SetMainSpriteAtlas(icon.image, !string.IsNullOrEmpty(iconOverwrite) ? iconOverwrite : setting.iconName);
				icon.image.color = setting.iconColor;
				icon.image.rectTransform.sizeDelta = GetSize(sizeOverwrite.HasValue ? sizeOverwrite.Value : setting.size);
				icon.kind = newKind;
			}
		}

		/// <summary>
		/// Resetting kind to NONE makes the next SetIconSetting on this icon apply in full; the
		/// image is parked under iconPoolRoot rather than destroyed.
		/// </summary>
		void DestroyIcon(Icon icon)
		{
			icon.kind = IconKind.NONE;
			icon.image.rectTransform.SetParent(iconPoolRoot, false);
			iconPoolStack.Push(icon);
		}

		/// <summary>
		/// Creates a missing layer as a full-stretch child of iconLayerRoot, then re-sorts all
		/// layers by LayerKind and rewrites the sibling indices, so later kinds draw on top
		/// whatever order the layers were created in.
		/// </summary>
		RectTransform GetLayer(LayerKind kind)
		{
			var index = layerList.FindIndex(pair => pair.Key == kind);
			if ( index >= 0 ) {
				return layerList[index].Value;
			}

			var rectTrans = new GameObject(kind.ToString(), typeof(RectTransform)).GetComponent<RectTransform>();
			rectTrans.SetParent(iconLayerRoot, false);
			rectTrans.anchorMin = Vector2.zero;
			rectTrans.anchorMax = Vector2.one;
			rectTrans.anchoredPosition = Vector2.zero;
			rectTrans.sizeDelta = Vector2.zero;
			layerList.Add(new KeyValuePair<LayerKind, RectTransform>(kind, rectTrans));
			layerList.Sort((a, b) => (int)a.Key - (int)b.Key);

			for ( int i = 0, imax = layerList.Count; i < imax; i++ ) {
				layerList[i].Value.SetSiblingIndex(i);
			}

			return rectTrans;
		}

		/// <summary>
		/// Any kind not listed, including NORMAL, uses normalIconSize.
		/// </summary>
		Vector2 GetSize(IconSizeKind kind)
		{
			switch ( kind ) {
				case IconSizeKind.BOSS_SECOND: return bossSecondSize;
				case IconSizeKind.BIG: return bigIconSize;
				case IconSizeKind.CORE: return coreMobIconSize;
				default: return normalIconSize;
			}
		}

		/// <summary>
		/// Picks a player's icon from the field rule; with no field it is OPC. WANTED, GVG and
		/// WVW_GUILD mark teammates as PARTY. In dungeons the checks run in order: tower attack
		/// splits by team and Monster, a guild battle event makes the same team OPC and others MOB,
		/// WvW rank 5 or above gives a coloured boss icon, other teams are MOB, then party, guild
		/// (only with a guild number above 0) and friend. Without a controller, as for radar
		/// entries, party is checked by seat.
		/// </summary>
		static IconKind GetIconKindOPC( global::SeatNo seatNo, GameConstants.TeamType team, FieldPlayerController fpc )
		{
			if ( SceneManager.currentField == null )
				return IconKind.OPC;
				
			switch ( SceneManager.currentField.field_rule ) {
				case global::FieldVsRule.WANTED :
				case global::FieldVsRule.GVG :
				case global::FieldVsRule.WVW_GUILD :
					{
						return team == PlayerController.inst.fieldPlayer.teamType ? IconKind.PARTY : IconKind.OPC;
					}
				case global::FieldVsRule.DUNGEON :
					if ( GameSystem.inst.dungeonRoomType == DungeonControllerSuperClass.RoomType.TowerAttack ) {
						if ( PlayerController.inst.fieldPlayer.teamType == team ) {
							return IconKind.PARTY;
						}
						return team == GameConstants.TeamType.Monster ? IconKind.MOB : IconKind.OPC;
					}
					if ( GameSystem.inst.asfGuildBattleEventController != null ) {
						return PlayerController.inst.fieldPlayer.teamType == team ? IconKind.OPC : IconKind.MOB;
					}
					if ( fpc && fpc.WvWPlayerData != null && fpc.WvWPlayerData.RankId >= 5 ) {
						switch ( fpc.WvWPlayerData.WvWTeamType ) {
						case WvWPrepareWindow.eGroupKind.Red:
							return IconKind.WVW_BOSS_RED;
						case WvWPrepareWindow.eGroupKind.Green:
							return IconKind.WVW_BOSS_GREEN;
						case WvWPrepareWindow.eGroupKind.Blue:
							return IconKind.WVW_BOSS_BLUE;
						default:
							return IconKind.WVW_BOSS;
						}
					}
					if ( PlayerController.inst.fieldPlayer.teamType != team ) {
						return IconKind.MOB;
					}
					if ( fpc ) {
						if ( fpc.IsPartyMember ) {
							return IconKind.PARTY;
						}
						if ( fpc.fieldPlayer && PlayerController.inst.fieldPlayer.guildNo > 0 && fpc.fieldPlayer.guildNo == PlayerController.inst.fieldPlayer.guildNo ) {
							return IconKind.GUILD_MEMBER;
						}
						return GameSystem.inst.friendDatas.IsFriend(fpc.fieldPlayer.playerNo) ? IconKind.FRIEND : IconKind.OPC;
					}
					return PartyManager.inst.IsPartyMemberBySeatId(seatNo) ? IconKind.PARTY : IconKind.OPC;

				// Every player on a PvBLOOD field is drawn as a mob.
				case global::FieldVsRule.PvBLOOD :
					return IconKind.MOB;

				// In a PvGv room Team01 is red and Team02 blue; any other team falls through to
				// the default OPC.
				case global::FieldVsRule.PVP :
				case global::FieldVsRule.PvWANT :
				case global::FieldVsRule.MERCENARY :
				case global::FieldVsRule.WVW_PLAZA :
				case global::FieldVsRule.LIMITE_WVW :
					{
						if ( GameSystem.inst.dungeonRoomType == DungeonControllerSuperClass.RoomType.PvGv ) {
							switch ( team ) {
								case GameConstants.TeamType.Team01:
									return IconKind.PvRED;
								case GameConstants.TeamType.Team02:
									return IconKind.PvBLUE;
							}
						}
						goto default;
					}
				default :
					return IconKind.OPC;
			}
		}

		/// <summary>
		/// A missing field or a destroyed controller gives MOB. On the listed rules on a WvW server
		/// with no guild battle event: WvW objects get a flag by team number (1 red, 2 blue, 3
		/// green, other MOB_BOSS), enemy cannons with scale 1 are bosses, enemies with a
		/// non-default WvW rank get coloured boss icons, other enemies are MOB, and same-team units
		/// are OPC.
		/// </summary>
		static IconKind GetIconKindMOB(FieldPlayerController fpc)
		{
			if ( SceneManager.currentField == null || !fpc ) {
				return IconKind.MOB;
			}

			switch ( SceneManager.currentField.field_rule ) {
				case global::FieldVsRule.DUNGEON:
				case global::FieldVsRule.PVP:
				case global::FieldVsRule.PvWANT:
				case global::FieldVsRule.LIMITE_WVW:
				case global::FieldVsRule.WVW_PLAZA: {
						if ( GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) && !GameSystem.inst.asfGuildBattleEventController ) {

							if ( fpc.IsWvWObject ) {
								switch ( (int)fpc.fieldPlayer.teamType ) {
									case 1: return IconKind.WVW_FLAG_RED;
									case 2: return IconKind.WVW_FLAG_BLUE;
									case 3: return IconKind.WVW_FLAG_GREEN;
									default: return IconKind.MOB_BOSS;
								}
							}

							if ( fpc.fieldPlayer.teamType != PlayerController.inst.fieldPlayer.teamType ) {
								if ( fpc.fieldPlayer.playerType == GameConstants.PlayerType.Cannon
									 && fpc.monster.scale == 1 ) {
									return IconKind.MOB_BOSS;
								}
								if ( fpc.WvWPlayerData != null ) {
									if ( GlobalResources.GLOBAL_RESOURCES.wvwRankData.IsDefault(fpc.WvWPlayerData.RankId) == false ) {
										switch ( fpc.WvWPlayerData.WvWTeamType ) {
											case WvWPrepareWindow.eGroupKind.Red:
												return IconKind.WVW_BOSS_RED;
											case WvWPrepareWindow.eGroupKind.Green:
												return IconKind.WVW_BOSS_GREEN;
											case WvWPrepareWindow.eGroupKind.Blue:
												return IconKind.WVW_BOSS_BLUE;
											default:
												return IconKind.WVW_BOSS;
										}
									}
								}
								return IconKind.MOB;
							}
							return IconKind.OPC;
						}
						// When the WvW branch does not apply, monster.scale picks the kind: 4 on
						// the player's team is SUMMON, 1 is MOB_BOSS before the IconType switch,
						// and other values go through Monster.IconType.
						if ( fpc.monster.scale == 4 && fpc.fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType ) {
							return IconKind.SUMMON;
						}
						if ( fpc.monster.scale == 1 ) {
							return IconKind.MOB_BOSS;
						}
						switch ( (Monster.IconType)fpc.monster.scale ) {
							case Monster.IconType.Normal: return IconKind.MOB;
							case Monster.IconType.Boss: return IconKind.MOB_BOSS;
							case Monster.IconType.Enhance: return IconKind.MOB_R;
							case Monster.IconType.Core: return IconKind.CORE;
							default: return IconKind.MOB;
						}
					}
				// PvBLOOD in a PvGv room uses the second-style icons, with scale 1 still marking a
				// boss; other room types use the plain mob and boss icons.
				case global::FieldVsRule.PvBLOOD: {
						switch ( GameSystem.inst.dungeonRoomType ) {
							case DungeonControllerSuperClass.RoomType.PvGv:
								if ( fpc.monster.scale == 1 ) {
									return IconKind.MOB_BOSS_SECOND;
								}
								return IconKind.MOB_SECOND;

							default:
								if ( fpc.monster.scale == 1 ) {
									return IconKind.MOB_BOSS;
								}
								return IconKind.MOB;
						}
					}
				default: {
						return IconKind.MOB;
					}
			}
		}
	}
}
