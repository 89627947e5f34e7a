/*
 * Shows a preview avatar model for a UI panel and handles the camera, equipment try-on and emotes
 * for it. Each PreviewStart overload resets the camera and creates the model object if needed. It
 * then builds an AvatarDisplay, either the base avatar or a copy with substituted equipment after
 * gender, composite-armor and accessory checks, and hands it to PreviewPlayer.DisplayStart. Drags
 * and LateUpdate rotate the model, move the camera vertically and zoom within clamped limits.
 * StartEmotion arms a timed state machine that Update advances through EmotionUpdate once the
 * model has loaded. Each stage waits for a wall-clock deadline.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Globalization;

namespace UGUI
{
    /// <summary>
    /// アバター閲覧
    /// </summary>
    public class AvatarViewer : BaseViewer
    {
        /// <summary>
        /// Parent of the preview model that CheckPreviewObj creates; its transform is read without
        /// a null check, so it must be assigned before any PreviewStart call.
        /// </summary>
        [SerializeField]
        private GameObject modelRoot = null;
        /// <summary>
        /// Its local X scale is rewritten every LateUpdate from the current zoom, so any scale set
        /// on it elsewhere is overwritten.
        /// </summary>
        [SerializeField]
        private GameObject cameraPivot = null;
        /// <summary>
        /// Toggled through LightsActive; Awake switches it off, so it stays dark until a caller
        /// enables it.
        /// </summary>
        [SerializeField]
        private GameObject previewLights = null;

        /// <summary>
        /// ViewportSize value restored by ResetPreviewCameraSize; it is also the base of the pivot
        /// scale computed in LateUpdate.
        /// </summary>
        [SerializeField]
        private float defaultZoomSize = 1.1f;
        /// <summary>
        /// Lower bound for ViewportSize, used by the LateUpdate clamp and passed to PinchZoom.
        /// </summary>
        [SerializeField]
        private float zoomUpLimit = 0.5f;
        /// <summary>
        /// Upper bound for ViewportSize in the same two places as zoomUpLimit.
        /// </summary>
        [SerializeField]
        private float zoomOutLimit = 2;
        /// <summary>
        /// Multiplies defaultZoomSize before the viewport size is subtracted for the pivot scale.
        /// With defaults 1.1 and 1 the pivot X scale is 1.1 - 1.1 = 0 at default zoom and 0.6 at
        /// ViewportSize 0.5.
        /// </summary>
        [SerializeField]
        [Range(0,1)]
        private float cameraPivotZoomRatio = 1;

        /// <summary>
        /// When false, vertical drags are ignored; horizontal drags still rotate and pinch zoom
        /// still runs.
        /// </summary>
        [SerializeField] private bool isPermitMoveCamera = true;
        /// <summary>
        /// Passed to CalcYPosition as the speed factor for vertical camera drags.
        /// </summary>
        [SerializeField] private float cameraMoveSpeed = 1;

        /// <summary>
        /// Offset added to the initial camera Y to get the absolute upper limit, so moving
        /// InitCameraLocalPos moves the allowed band with it.
        /// </summary>
        [SerializeField] private float cameraPosRelativeUpLimit = 1;
        /// <summary>
        /// Offset added to the initial camera Y for the absolute lower limit; it is negative so the
        /// band extends below the start height.
        /// </summary>
        [SerializeField] private float cameraPosRelativeDownLimit = -1;
        /// <summary>
        /// Overwritten in Awake with the camera's authored position, so this literal only applies
        /// before Awake.
        /// </summary>
        private Vector3 initCameraLocalPos = new Vector3(0,0,-2);

        //--------------------------------
        //モデル
        //--------------------------------
        protected Vector3 modelPos = Vector3.zero;
        /// <summary>
        /// Cached rotation; CheckPreviewObj reapplies it on every PreviewStart, even when the model
        /// object is reused.
        /// </summary>
        protected Vector3 modelRot = Vector3.zero;
        /// <summary>
        /// Cached scale; applied to the model object only when CheckPreviewObj creates it, or at
        /// once through ModelScale.
        /// </summary>
        protected Vector3 modelScale = Vector3.one;

        /// <summary>
        /// Template avatar that equipment previews start from; Awake fills it from the main player
        /// only when a net manager exists, otherwise it stays null unless assigned.
        /// </summary>
        private AvatarDisplay baseAvatar = null;
        private NetManager netManager = null;
        /// <summary>
        /// Item table cached lazily by isEnableGender, SetupCompositeArmor and
        /// RemoveCheckCompositeArmor; CheckOverlapAccessoryModelGroupId reads the global table into
        /// a local instead.
        /// </summary>
        private ItemData itemData = null;

        /// <summary>
        /// Current emote stage; only EmotionUpdate advances it and StartEmotion rewinds it to
        /// StartState.
        /// </summary>
        private EmotionState m_EmotionMode = EmotionState.NoneState;
        private EmotionElement emotionEle = null;
        /// <summary>
        /// Wall-clock deadline (DateTime.Now, not Unity time); each stage acts only once the
        /// current time has passed it.
        /// </summary>
        private DateTime emotionEndTime;
        /// <summary>
        /// Multiplier on the second motion's length only. Example: a 1.5 s clip with latency 2
        /// holds for 3 s before the end stage; Awake may replace the value from constant data.
        /// </summary>
        private float emotionLatency = 2;//エモートの最後のモーションをちょっと遅らせる。
        /// <summary>
        /// Key passed to emotionData.findShop; every stage looks the entry up again from this id.
        /// </summary>
        private int emotionId = 0;
        /// <summary>
        /// Gates the Update call to EmotionUpdate; cleared only in NoneState after the last
        /// deadline or by ResetEmotion.
        /// </summary>
        private bool isEmotioning = false;
        /// <summary>
        /// Key of the constant-data row whose first value overrides emotionLatency.
        /// </summary>
        private readonly string CONST_EMO_ENDTIME = "EmotionEndTime";
        /// <summary>
        /// Stages advance Start, Play, End, None in that order; a failed lookup in any stage drops
        /// straight to None.
        /// </summary>
        public enum EmotionState
        {
            NoneState,
            StartState,
            PlayState,
            EndState,
        }

        /// <summary>
        /// Setting this shifts both vertical limits and the position ResetPreviewCameraPos returns
        /// to, because all three are computed from it.
        /// </summary>
        public Vector3 InitCameraLocalPos
        {
            get => initCameraLocalPos;
            set => initCameraLocalPos = value;
        }
        /// <summary>
        /// Example: initial Y 0.3 with relative limits +1 and -1 gives an allowed band from -0.7 to
        /// 1.3.
        /// </summary>
        private float CameraPosAbsUpLimit { get { return InitCameraLocalPos.y + cameraPosRelativeUpLimit; } }
        private float CameraPosAbsDownLimit { get { return InitCameraLocalPos.y + cameraPosRelativeDownLimit; } }

        /// <summary>
        /// Created by CheckPreviewObj and set to null by DestroyModel; Unity's bool conversion also
        /// treats a destroyed component as absent.
        /// </summary>
        public virtual AvatarPreviewPlayer PreviewPlayer { get; protected set; }

        /// <summary>
        /// モデルの初期値
        /// </summary>
        protected virtual Vector3 DefaultModelPos { get { return new Vector3(0, -0.9f, 0.5f); } }

        /// <summary>
        /// モデルの初期値
        /// </summary>
        protected virtual Vector3 DefaultModelRot { get { return new Vector3(0, 180, 0); } }

        /// <summary>
        /// モデルの初期値
        /// </summary>
        protected virtual Vector3 DefaultModelScale { get { return new Vector3(1, 1, 1); } }

        /// <summary>
        /// Write-only; lets a caller move the deadline the current emote stage waits for.
        /// </summary>
        public System.DateTime EmotionEndTime
        {
            set => emotionEndTime = value;
        }

        /// <summary>
        /// The setter keeps the field and the live transform in sync; with no model only the field
        /// changes, and CheckPreviewObj applies it at creation.
        /// </summary>
        public Vector3 ModelPos
        {
            get
            {
                return modelPos;
            }
            set
            {
                modelPos = value;
                if( PreviewPlayer ) PreviewPlayer.transform.localPosition = modelPos;
            }
        }

        /// <summary>
        /// Same pattern as ModelPos for the Euler rotation.
        /// </summary>
        public Vector3 ModelAngle
        {
            get
            {
                return modelRot;
            }
            set
            {
                modelRot = value;
                if( PreviewPlayer ) PreviewPlayer.transform.localEulerAngles = modelRot;
            }
        }

        /// <summary>
        /// Same pattern as ModelPos for the local scale.
        /// </summary>
        public Vector3 ModelScale
        {
            get
            {
                return modelScale;
            }
            set
            {
                modelScale = value;
                if( PreviewPlayer ) PreviewPlayer.transform.localScale = modelScale;
            }
        }

        /// <summary>
        /// Reports true when there is no PreviewPlayer, so callers that need a model must also
        /// check PreviewPlayer, as Update does.
        /// </summary>
        public bool ModelLoadEnd
        {
            get
            {
                return (PreviewPlayer) ? PreviewPlayer.isLoading == false : true;
            }
        }

        public AvatarDisplay BaseAvatar
        {
            get
            {
                return baseAvatar;
            }

            set
            {
                baseAvatar = value;
            }
        }

        /// <summary>
        /// カメラのアクティブ状態を取得または設定
        /// </summary>
        public bool IsCameraActive
        {
            get
            {
                // Returns false when no preview camera exists rather than failing.
                if( PreviewCamera ) return PreviewCamera.gameObject.activeSelf;
                return false;
            }
            set
            {
                if( PreviewCamera ) PreviewCamera.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Turning the preview on only activates the camera when a PreviewPlayer exists and its
        /// object is active; turning it off always deactivates the camera.
        /// </summary>
        public bool IsEnabledPreview
        {
            get => IsCameraActive;
            set
            {
                if( value )
                {
                    IsCameraActive = PreviewPlayer
                        && PreviewPlayer.gameObject.activeSelf;
                }
                else IsCameraActive = false;
            }
        }

        private bool isRotateModel
        {
            get { return PreviewPlayer && ModelLoadEnd; }
        }

        public bool LightsActive
        {
            set
            {
                // Does nothing if previewLights is not assigned.
                if( previewLights ) previewLights.gameObject.SetActive(value);
            }
        }

        protected override void Awake()
        {
            // Runs before SetCameraInitElement, which reads PreviewCamera.
            base.Awake();
            // Captures the camera's starting position before anything can move it, because the
            // reset position and the vertical limits are both derived from it.
            SetCameraInitElement();
            if ( SceneManager.netManager != null )
            {
                netManager = SceneManager.netManager;
                // The preview starts from whatever the main field player is currently wearing.
                baseAvatar = netManager.mainPlayer.FieldPlayerCtrl.GetAvatar;
            }
            // Normally no PreviewPlayer exists yet, so this only stores the default values in the
            // fields for later creation.
            ResetModelTransform();
            LightsActive = false;
            ConstElement constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find( CONST_EMO_ENDTIME );
            // Parsed with the invariant culture so a value such as "1.5" reads the same under
            // comma-decimal locales; a non-numeric value makes float.Parse throw here.
            if( constEle != null ) emotionLatency = float.Parse(constEle.value[0], CultureInfo.InvariantCulture);

        }

        private void SetCameraInitElement()
        {
            // Only the local position is captured; camera rotation and size are not part of this
            // reset.
            InitCameraLocalPos = PreviewCamera.transform.localPosition;
        }

        public override void Independent()
        {
            // Adds nothing to the base behaviour.
            base.Independent();
        }

        // オブジェクトを初期化
        void Start()
        {
            // The &= can only turn the camera off. Example: if no model exists at Start, an active
            // camera is switched off; an inactive camera stays inactive.
            IsCameraActive &= PreviewPlayer && PreviewPlayer.gameObject.activeSelf;
        }

        void Update()
        {
            //--------------------------------
            // エモーションを再生中
            //--------------------------------
            if( isEmotioning && PreviewPlayer && ModelLoadEnd )
            {
                // Runs only while an emote is active and the model has finished loading, so stage
                // deadlines do not advance against an unloaded model.
                EmotionUpdate();
            }
           
        }

        /// <summary>
        /// 後更新関数
        /// </summary>
        protected void LateUpdate()
        {
            // Input rotation is applied before zoom each frame.
            RotateModelKeyMouse();

            // Adds the frame's key or mouse zoom and clamps. Example with defaults: 0.6 plus -0.3
            // gives 0.3, which clamps to 0.5.
            ViewportSize = Mathf.Clamp( ViewportSize + GetZoomValueKeyMouse(), zoomUpLimit, zoomOutLimit );

            float pivotScale = defaultZoomSize * cameraPivotZoomRatio;
            // Only X is rewritten; with defaults a viewport size of 2 gives -0.9.
            cameraPivot.transform.SetLocalScaleX( pivotScale - ViewportSize );
        }

        /// <summary>
        /// ドラッグ入力でモデル回転・カメラ移動・ズーム。
        /// </summary>
        public override void DragFunc(PointerEventData data)
        {
            // Without a model object a drag does nothing, pinch zoom included.
            if( !PreviewModelObj ) return;

            // The dominant axis picks the action. Example: delta (5, -2) rotates by 5, while delta
            // (1, 4) moves the camera by 4 if permitted.
            if (Mathf.Abs(data.delta.x) > Mathf.Abs(data.delta.y))
            {
                RotateModel(data.delta.x);
            }
            else if( isPermitMoveCamera )
            {
                MoveCameraPosY(data.delta.y);
            }
            // Runs after either branch, so pinch zoom applies on every drag, using the same limits
            // as the LateUpdate clamp.
            PinchZoom(ZoomSpeed, zoomUpLimit, zoomOutLimit);
        }

        private void MoveCameraPosY(float delta)
        {
            // Only Y changes; the camera's X and Z keep their current values.
            float y = PreviewCamera.transform.localPosition.y;
            // The new height comes from CalcYPosition with the absolute limits derived from the
            // initial camera height.
            PreviewCamera.transform.SetLocalPosY(CalcYPosition(delta, y, -1, cameraMoveSpeed, CameraPosAbsUpLimit, CameraPosAbsDownLimit));
        }

        void OnDestroy()
        {
            // Releases the model when the viewer is destroyed so the player object is not left
            // behind.
            DestroyModel();
        }

        public void EmotionUpdate()
        {
            // Scratch values rebuilt on every call; each stage fills them for its own motion
            // lookup.
            SysmotionElement sysMotionEle = null;
            byte weaponCategory = 0;
            byte dual_type = 0;
            string animationName = null;
            float animeLength = 0;
            switch( m_EmotionMode )
            {
                case EmotionState.StartState:
                    // StartState waits for the delay given to StartEmotion to pass; with the
                    // default 0 it runs on the next update.
                    if( emotionEndTime < DateTime.Now )
                    {
                        // The entry is looked up again from emotionId in every stage instead of
                        // reusing emotionEle.
                        emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.findShop( emotionId, true );
                        // An unknown id ends the emote here; the NoneState branch then finishes it
                        // once the deadline has passed.
                        if( emotionEle == null )
                        {
                            m_EmotionMode = EmotionState.NoneState;
                            break;
                        }
                        // The stage is set to PlayState before playback, so even if the later
                        // motion lookup fails and resets it, the effects have already started.
                        m_EmotionMode = EmotionState.PlayState;
                        
                        // Effect random values are set up before StartEmotion plays the emote.
                        PreviewPlayer.SetupEmotionEffectRandomValue();
                        PreviewPlayer.StartEmotion(emotionEle);
                        if( emotionEle != null ) 
                        {
                            // A weapon_category of 0 uses the model's equipped weapon category and
                            // dual type for the motion lookup; any other value uses byte.MaxValue
                            // and dual type 0.
                            weaponCategory = 
                                emotionEle.weapon_category == 0
                                    ? PreviewPlayer.equip_weapon_category
                                    : byte.MaxValue;
                            dual_type = 
                                emotionEle.weapon_category == 0
                                    ? PreviewPlayer.dual_weapon_type
                                    : (byte)0;
                        }
                        // Picks the first motion from the model's sex, the weapon keys above and
                        // motion_type1.
                        sysMotionEle = GlobalResources.GLOBAL_RESOURCES.sysMotionData.findElem((byte)PreviewPlayer.GetAvatar.sex_no, weaponCategory ,dual_type, emotionEle.motion_type1);
                        // No motion found: the emote stops and its effects are cleared.
                        if( sysMotionEle == null )
                        {
                            m_EmotionMode = EmotionState.NoneState;
                            PreviewPlayer.EmotionEffectInit();
                            break;
                        }
                        animationName = sysMotionEle.motion_name ?? null;

                        // Length is chosen in order: configured play time, then the length of a
                        // loaded animation state with the same name, then the clip length if the
                        // result is still 0.
                        animeLength = emotionEle.motion1_playTime;
                        foreach (AnimationState ani in PreviewPlayer.charAnim )
                        {
                            if (ani.name == animationName) animeLength = ani.length;
                        }

                        // The deadline is set only when the clip callback runs. Example: a 2.4 s
                        // length gives a deadline 2.4 s from that moment.
                        sysMotionEle.GetAnimationClip((animation_clip) =>
                        {
                            if( animeLength == 0 ) animeLength = animation_clip.length;
                            emotionEndTime = DateTime.Now.AddSeconds( animeLength );
                        });
                    }
                    break;
                case EmotionState.PlayState:
                    // PlayState moves to the second motion once the first motion's time has
                    // passed.
                    if (emotionEndTime < DateTime.Now)
                    {
                        emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.findShop( emotionId, true );
                        // Set to EndState first; the branches below may change it to NoneState.
                        m_EmotionMode = EmotionState.EndState;
                        if (emotionEle != null)
                        {
                            weaponCategory =
                            emotionEle.weapon_category == 0
                                ? PreviewPlayer.equip_weapon_category
                                : byte.MaxValue;
                            dual_type =
                                emotionEle.weapon_category == 0
                                    ? PreviewPlayer.dual_weapon_type
                                    : (byte)0;
                            // An entry with an empty second motion finishes directly to NoneState
                            // with effects cleared, skipping both remaining motions.
                            if( emotionEle.motion_type2 == string.Empty )
                            {
                                m_EmotionMode = EmotionState.NoneState;
                                PreviewPlayer.EmotionEffectInit();

                                break;
                            }
                        }
                        // The second motion uses the same sex and weapon keys with motion_type2.
                        sysMotionEle = GlobalResources.GLOBAL_RESOURCES.sysMotionData.findElem((byte)PreviewPlayer.GetAvatar.sex_no, weaponCategory ,dual_type, emotionEle.motion_type2);
                        if( sysMotionEle == null )
                        {
                            m_EmotionMode = EmotionState.NoneState;
                            PreviewPlayer.EmotionEffectInit();
                            break;
                        }
                        animationName = sysMotionEle.motion_name ?? null;

                        // Starts at 0 here, so only a matching animation state or the clip length
                        // sets the time; there is no configured fallback for this motion.
                        animeLength = 0;

                        foreach (AnimationState ani in PreviewPlayer.charAnim )
                        {
                            if( ani.name == animationName )
                                animeLength = ani.length;
                        }

                        sysMotionEle.GetAnimationClip((animation_clip) =>
                        {
                            if (animeLength == 0) animeLength = animation_clip.length;
                            // The hold is stretched by emotionLatency. Example: 1.5 s times 2 is a
                            // 3 s deadline.
                            emotionEndTime = DateTime.Now.AddSeconds(animeLength * emotionLatency);
                            // Weapon transforms are reset before cross-fading into the second
                            // motion, which is looked up again with the same keys.
                            PreviewPlayer.InitWeaponTrans();
                            PreviewPlayer.AnimCrossFadeWrapper(GlobalResources.GLOBAL_RESOURCES.sysMotionData.findElem((byte)PreviewPlayer.GetAvatar.sex_no, weaponCategory ,dual_type, emotionEle.motion_type2));//エモーション終了モーションを再生する
                        });
                    }
                    break;
                case EmotionState.EndState:
                    // EndState plays the third motion once the second motion's stretched time has
                    // passed.
                    if (emotionEndTime < DateTime.Now)
                    {
                        emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.findShop( emotionId, true );
                        // NoneState is set before playback, so the final NoneState branch waits
                        // out the third motion's deadline.
                        m_EmotionMode = EmotionState.NoneState;

                        // Effects are cleared before the third motion starts.
                        PreviewPlayer.EmotionEffectInit();

                        if (emotionEle != null)
                        {
                            weaponCategory = 
                                emotionEle.weapon_category == 0
                                    ? PreviewPlayer.equip_weapon_category
                                    : byte.MaxValue;
                            dual_type = 
                                emotionEle.weapon_category == 0
                                    ? PreviewPlayer.dual_weapon_type
                                    : (byte)0;
                        }
                        // The third motion uses motion_type3 with the same keys.
                        sysMotionEle = GlobalResources.GLOBAL_RESOURCES.sysMotionData.findElem((byte)PreviewPlayer.GetAvatar.sex_no, weaponCategory ,dual_type, emotionEle.motion_type3);
                        if( sysMotionEle == null )
                        {
                            m_EmotionMode = EmotionState.NoneState;
                            PreviewPlayer.EmotionEffectInit();
                            break;
                        }
                        animationName = sysMotionEle.motion_name ?? null;

                        // Same fallback order as the first motion, starting from motion3_playTime.
                        animeLength = emotionEle.motion3_playTime;
                        foreach (AnimationState ani in PreviewPlayer.charAnim )
                        {
                            if( ani.name == animationName ) animeLength = ani.length;
                        }

                        sysMotionEle.GetAnimationClip((animation_clip) =>
                        {
                            if (animeLength == 0) animeLength = animation_clip.length;

                            // 終了エモーションを再生
                            PreviewPlayer.AnimPlayWrapper(sysMotionEle);
                            // The deadline is the third motion's length from when the clip
                            // arrives.
                            emotionEndTime = DateTime.Now.AddSeconds(animeLength);
                            // Standby is queued to follow the third motion, so the model returns
                            // to idle without another call.
                            PreviewPlayer.charAnim.CrossFadeQueued(PreviewPlayer.GetAnimationName(FieldPlayerController.ActionAnimationType.Standby));
                        });
                    }
                    break;
                case EmotionState.NoneState:
                    // Final cleanup waits for the last deadline, then clears emote state on the
                    // model and stops Update from calling this method.
                    if (isEmotioning && emotionEndTime < DateTime.Now)
                    {
                        PreviewPlayer.EmotionInit();
                        isEmotioning = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void PreviewStartSetup()
        {
            // Zoom and camera position are reset on every preview start, so any earlier user zoom
            // or pan is lost.
            ResetPreviewCameraSize();
            ResetPreviewCameraPos();
            // Ensures PreviewPlayer exists; every PreviewStart overload depends on this before
            // calling DisplayStart.
            CheckPreviewObj();
        }

        // モデルを生成する
        public void PreviewStart()
        {
            PreviewStartSetup();
            // Shows baseAvatar as it is, which is null when Awake found no net manager and nothing
            // assigned one.
            PreviewPlayer.DisplayStart(baseAvatar, PreviewCamera);
        }
        public void PreviewStart(AvatarDisplay _avatar)
        {
            PreviewStartSetup();
            // Shows the given avatar; baseAvatar is left untouched.
            PreviewPlayer.DisplayStart(_avatar, PreviewCamera);
        }

        // モデルを生成する 追加
        public void PreviewStart(int _equipItemId, EquipSite _eqSite)
        {
            // Builds the base avatar with one item substituted into one slot.
            PreviewStartSetup();
            AvatarDisplay eqAvatar = CreateEquipChangeAvatar(_equipItemId, _eqSite);
            PreviewPlayer.DisplayStart(eqAvatar, PreviewCamera);
        }

        /// <summary>
        /// Each argument of 0 leaves that slot as it was on the base avatar.
        /// </summary>
        public void PreviewStart(int _equipItemIdRightHand, int _equipItemIdLeftHand, int _equipItemIdHead, int _equipItemIdTops, int _equipItemIdBottoms, int _equipItemIdAcce1, int _equipItemIdAcce2, int _equipItemIdAcce3, int _equipItemIdAcce4)
        {
            PreviewStartSetup();
            AvatarDisplay eqAvatar = UpdatePreviewAvatarDisplay(_equipItemIdRightHand, _equipItemIdLeftHand, _equipItemIdHead, _equipItemIdTops, _equipItemIdBottoms, _equipItemIdAcce1, _equipItemIdAcce2, _equipItemIdAcce3, _equipItemIdAcce4);
            PreviewPlayer.DisplayStart(eqAvatar, PreviewCamera);
        }

        /// <summary>
        /// プレビュー表示開始（アイテム情報指定版）
        /// </summary>
        public void PreviewStart(ItemElement _item_info)
        {
            // 装備可能なアイテムの種類かどうかチェックする
            if(isEnableItemKind(_item_info))
            {
                // Accessories always map to ACCESORY_1, so the accessory test below only ever sees
                // that slot from this path.
                EquipSite eqSite = GetEquipSite(_item_info);
                if((eqSite == EquipSite.ACCESORY_1)
                || (eqSite == EquipSite.ACCESORY_2)
                || (eqSite == EquipSite.ACCESORY_3) || (eqSite == EquipSite.ACCESORY_4))
                {
                    if (_item_info.isArmor) return; // 防具は装備しない
                }
                // Items that are not equipment fall through without any preview.
                PreviewStart(_item_info.itemNo, eqSite);
            }
        }

        // モデルを破壊する
        public void PreviewEnd()
        {
            // The camera is turned off before the model is destroyed.
            IsCameraActive = false;
            DestroyModel();
        }

        /// <summary>
        /// modelのtransform情報を初期化
        /// </summary>
        public void ResetModelTransform()
        {
            // Goes through the properties so a live model moves at once.
            ModelPos = DefaultModelPos;
            ModelAngle = DefaultModelRot;
            ModelScale = DefaultModelScale;
        }

        /// <summary>
        /// カメラの位置を初期化
        /// </summary>
        public void ResetPreviewCameraPos()
        {
            // Returns the camera to the position captured in Awake or set through
            // InitCameraLocalPos.
            PreviewCamera.transform.localPosition = InitCameraLocalPos;
        }

        /// <summary>
        /// カメラのサイズを初期化
        /// </summary>
        public void ResetPreviewCameraSize()
        {
            // Only the viewport size is reset; the pivot scale follows in the next LateUpdate.
            ViewportSize = defaultZoomSize;
        }

        /// <summary>
        /// Creates the model object only when none exists; position and scale are applied only at
        /// creation, while rotation is reapplied on each call.
        /// </summary>
        protected virtual void CheckPreviewObj()
        {
            GameObject model = null;
            if (!PreviewPlayer)
            {
                model = new GameObject("PreviewModel");
                PreviewPlayer = model.AddComponent<AvatarPreviewPlayer>();
                // worldPositionStays false keeps the local values below relative to modelRoot.
                model.transform.SetParent(modelRoot.transform, false);
                model.transform.localPosition = modelPos;
                model.transform.localScale = modelScale;
                // DragFunc checks PreviewModelObj, so drags start working only after this
                // assignment.
                PreviewModelObj = model;
            }

            PreviewPlayer.transform.localEulerAngles = modelRot;
        }

        /// <summary>
        /// アクセサリの重複チェック
        /// </summary>
        /// <param name="avatarDisplay"></param>
        private void CheckOverlapAccessoryModelGroupId(ref AvatarDisplay avatarDisplay)
        {
            // A local table from global resources; this method does not use the cached field.
            ItemData itemData = GlobalResources.GLOBAL_RESOURCES.itemData;

            // アクセサリ装備部位のリスト
            EquipSite[] accesorySite = new EquipSite[] {
                EquipSite.ACCESORY_1,
                EquipSite.ACCESORY_2,
                EquipSite.ACCESORY_3,
                EquipSite.ACCESORY_4,
            };

            // アクセサリ装備部位に装備されているアイテムリストを取得
            ItemElement[] wearItems = new ItemElement[accesorySite.Length];
            // Slots are read from the *_id_org fields, in the same order as accesorySite.
            wearItems[0] = itemData.find(avatarDisplay.acce1_id_org);
            wearItems[1] = itemData.find(avatarDisplay.acce2_id_org);
            wearItems[2] = itemData.find(avatarDisplay.acce3_id_org);
            wearItems[3] = itemData.find(avatarDisplay.acce4_id_org);

            // Pairwise pass where the earlier slot wins. Example: slots 1 and 3 share modelGroupID
            // 7, so slot 3 is set to null and later emptied.
            for( int i = 0; i < wearItems.Length; ++i ){
                if( wearItems[i] == null ) continue;

                for( int j = i + 1; j < wearItems.Length; ++j ){
                    if( wearItems[j] == null ) continue;

                    if( wearItems[i].modelGroupID == wearItems[j].modelGroupID ){
                        wearItems[j] = null;
                    }
                }
            }

            // Every null entry empties its slot, including slots whose id found no item.
            for( int i = 0; i < accesorySite.Length; ++i ){
                if( i >= wearItems.Length ) break;

                if( wearItems[i] == null ){
                    // An id of 0 is how an empty slot is written everywhere in this class.
                    avatarDisplay.SetEquipItemId(0, accesorySite[i]);
                }
            }
        }

        /// <summary>
        /// 装備変更したアバター情報の作成
        /// </summary>
        /// <param name="_equipItemId">装備アイテムID</param>
        /// <param name="_eqSite">装備部位</param>
        private AvatarDisplay CreateEquipChangeAvatar(int _equipItemId, EquipSite _eqSite)
        {
            // 空のアバター情報を作る
            AvatarDisplay eqAvatar = AvatarDisplay.CreateNull();

            // Without a base avatar the preview starts from the empty avatar from CreateNull.
            if (baseAvatar != null)
            {
                eqAvatar.set(baseAvatar);
            }

            // A gender mismatch replaces the whole avatar with a default one of the other sex, so
            // the base equipment is discarded; sex_no values other than 0 and 1 are left as they
            // are.
            if( !isEnableGender( _equipItemId, eqAvatar.sex_no ) ){
                if( eqAvatar.sex_no == 0 ){
                    eqAvatar = CreateDefaultAvatar( 1 );
                }
                else if( eqAvatar.sex_no == 1 ){
                    eqAvatar = CreateDefaultAvatar( 0 );
                }
            }

            // Clears the slots a composite item covers, then RemoveCheckCompositeArmor checks it
            // against the torso item currently worn, before the new item is placed.
            SetupCompositeArmor( _equipItemId, ref eqAvatar );
            RemoveCheckCompositeArmor( _equipItemId, ref eqAvatar );

            // 両手持ち武器だったらデフォルトの右武器を装備に追加する
            if( _eqSite == EquipSite.ARMOSR_SHIELD ){
                ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find( eqAvatar.rightweapon_id_org );
                if( item != null ){
                    if( ItemData.IsTwoHanded( item ) ){
                        eqAvatar.SetEquipItemId( GameConstants.DEFAULT_RIGHT_WEAPON_NO, EquipSite.WEAPON_RIGHT );
                    }
                }
            }

            // The new item is written after all slot clearing, so those clears cannot remove it.
            eqAvatar.SetEquipItemId(_equipItemId, _eqSite);

            // アクセサリ装備をチェックする。
            CheckOverlapAccessoryModelGroupId( ref eqAvatar );

            // The accessory overlap pass above runs last, after every slot has been set.
            return eqAvatar;
        }

        /// <summary>
        /// プレビューで確認する為のアバター情報の作成
        /// </summary>
        /// <param name="_equipItemIdRightHand">装備アイテムID</param>
        private AvatarDisplay UpdatePreviewAvatarDisplay(int _equipItemIdRightHand, int _equipItemIdLeftHand, int _equipItemIdHead, int _equipItemIdTops, int _equipItemIdBottoms, int _equipItemIdAcce1, int _equipItemIdAcce2, int _equipItemIdAcce3, int _equipItemIdAcce4)
        {
            // 空のアバター情報を作る
            AvatarDisplay eqAvatar = AvatarDisplay.CreateNull();

            // The base avatar is read into a fresh instance, as in CreateEquipChangeAvatar.
            if (baseAvatar != null)
            {
                eqAvatar.set(baseAvatar);
            }

            // One mismatching item is enough to switch the whole avatar to the other sex's
            // default.
            bool disenable_gender = false;
            disenable_gender |= (!isEnableGender( _equipItemIdRightHand, eqAvatar.sex_no ) );
            disenable_gender |= (!isEnableGender( _equipItemIdLeftHand, eqAvatar.sex_no ) );
            disenable_gender |= (!isEnableGender( _equipItemIdHead, eqAvatar.sex_no ) );
            disenable_gender |= (!isEnableGender( _equipItemIdTops, eqAvatar.sex_no ) );
            disenable_gender |= (!isEnableGender( _equipItemIdBottoms, eqAvatar.sex_no ) );
            disenable_gender |= (!isEnableGender( _equipItemIdAcce1, eqAvatar.sex_no ) );
            disenable_gender |= (!isEnableGender( _equipItemIdAcce2, eqAvatar.sex_no ) );
            disenable_gender |= (!isEnableGender( _equipItemIdAcce3, eqAvatar.sex_no ) );
            disenable_gender |= (!isEnableGender( _equipItemIdAcce4, eqAvatar.sex_no ) );
            if( disenable_gender ){
                if( eqAvatar.sex_no == 0 ){
                    eqAvatar = CreateDefaultAvatar( 1 );
                }
                else if( eqAvatar.sex_no == 1 ){
                    eqAvatar = CreateDefaultAvatar( 0 );
                }
            }

            // 右手
            if( _equipItemIdRightHand != 0 )
            {
                // Setting the right hand first matters: the left-hand check below reads the right
                // weapon after this write.
                eqAvatar.SetEquipItemId( _equipItemIdRightHand, EquipSite.WEAPON_RIGHT );
            }
            // 左手
            if( _equipItemIdLeftHand != 0 )
            {
                // Example: a two-handed right weapon given together with a shield gives the
                // default right weapon plus the shield.
                ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find( eqAvatar.rightweapon_id_org );
                if( item != null ){
                    if( ItemData.IsTwoHanded( item ) ){
                        eqAvatar.SetEquipItemId( GameConstants.DEFAULT_RIGHT_WEAPON_NO, EquipSite.WEAPON_RIGHT );
                    }
                }
                eqAvatar.SetEquipItemId( _equipItemIdLeftHand, EquipSite.ARMOSR_SHIELD );
            }
            // 頭
            if( _equipItemIdHead != 0 )
            {
                eqAvatar.SetEquipItemId( _equipItemIdHead, EquipSite.HEAD );
            }
            // 胴
            if( _equipItemIdTops != 0 )
            {
                eqAvatar.SetEquipItemId( _equipItemIdTops, EquipSite.UPPER );
            }
            // 足
            if( _equipItemIdBottoms != 0 )
            {
                eqAvatar.SetEquipItemId( _equipItemIdBottoms, EquipSite.LOWER );
            }
            // アクセ1
            if( _equipItemIdAcce1 != 0 )
            {
                eqAvatar.SetEquipItemId( _equipItemIdAcce1, EquipSite.ACCESORY_1 );
            }
            // アクセ2
            if( _equipItemIdAcce2 != 0 )
            {
                eqAvatar.SetEquipItemId( _equipItemIdAcce2, EquipSite.ACCESORY_2 );
            }
            // アクセ3
            if( _equipItemIdAcce3 != 0 )
            {
                eqAvatar.SetEquipItemId( _equipItemIdAcce3, EquipSite.ACCESORY_3 );
            }
            // アクセ4
            if( _equipItemIdAcce4 != 0 )
            {
                eqAvatar.SetEquipItemId( _equipItemIdAcce4, EquipSite.ACCESORY_4 );
            }

            // 複合装備
            if( _equipItemIdHead != 0 && SetupCompositeArmor( _equipItemIdHead, ref eqAvatar ) ){
                // 頭部が複合
            }
            else if( _equipItemIdTops != 0 && SetupCompositeArmor( _equipItemIdTops, ref eqAvatar ) ){
                // 胴体が複合
            }

            // 複合装備チェック
            if( _equipItemIdHead != 0 ){
                // Each non-zero armor argument is checked against the composite torso then worn; a
                // matching one clears the covered slots and puts only itself back.
                RemoveCheckCompositeArmor( _equipItemIdHead, ref eqAvatar );
            }
            if( _equipItemIdTops != 0 ){
                // Runs after the head check, so a torso item can override what the head check
                // left.
                RemoveCheckCompositeArmor( _equipItemIdTops, ref eqAvatar );
            }
            if( _equipItemIdBottoms != 0 ){
                // Bottoms are checked last against the same worn torso item.
                RemoveCheckCompositeArmor( _equipItemIdBottoms, ref eqAvatar );
            }

            // アクセサリ装備をチェックする。
            CheckOverlapAccessoryModelGroupId( ref eqAvatar );

            // Accessory duplicates are removed last, after all composite adjustments.
            return eqAvatar;
        }

        /// <summary>
        /// アバター情報の作成
        /// </summary>
        /// <param name="_sex_no">性別</param>
        private AvatarDisplay CreateDefaultAvatar(int _sex_no)
        {
            // Thin wrapper so both avatar builders share one source of default avatars.
            return AvatarUtil.CreateDefaultAvatar( _sex_no );
        }

        private void DestroyModel()
        {
            // Nothing to release when no model exists.
            if(!PreviewPlayer)
            {
                return;
            }

            PreviewPlayer.DestroyRequest();
            // Dropping the reference makes the next PreviewStart create a new model object.
            PreviewPlayer = null;
        }

        // 装備可能なアイテムの種類かどうか判定する
        private bool isEnableItemKind(ItemElement _item_info)
        {
            // Only the item's own equip flag decides; slot and gender checks happen later.
            return _item_info.isEquipItem;
        }

        // 装備部位を取得
        private EquipSite GetEquipSite(ItemElement _item_info)
        {
            // WEAPON_RIGHT is also returned for items that are neither weapons nor armor, and for
            // armor matching none of the flags below.
            EquipSite eqSite = EquipSite.WEAPON_RIGHT;

            // 武器かどうか
            if(_item_info.isWeaponCategory)
            {
                eqSite = EquipSite.WEAPON_RIGHT;
            }
            // 防具かどうか
            else if(_item_info.isArmorCategory)
            {
                // Plain slot flags are tested before the composite flags, so an item reporting
                // both goes to the plain slot.
                if(_item_info.isHead)
                {
                    eqSite = EquipSite.HEAD;
                }
                else if(_item_info.isTop)
                {
                    eqSite = EquipSite.UPPER;
                }
                else if(_item_info.isBottom)
                {
                    eqSite = EquipSite.LOWER;
                }
                else if(_item_info.isAccessory)
                {
                    eqSite = EquipSite.ACCESORY_1;
                }
                else if(_item_info.isShield)
                {
                    eqSite = EquipSite.ARMOSR_SHIELD;
                }
                else if( _item_info.isCompositeHTU ){ eqSite = EquipSite.UPPER; }
                else if( _item_info.isCompositeHT ){ eqSite = EquipSite.UPPER; }
                else if( _item_info.isCompositeTU ){ eqSite = EquipSite.UPPER; }
                else if( _item_info.isCompositeALL ){ eqSite = EquipSite.UPPER; }
            }

            // All composite variants end in UPPER, the torso slot RemoveCheckCompositeArmor
            // inspects.
            return eqSite;
        }

        // 性別でそのアイテムが装備可能かどうか判定する
        private bool isEnableGender(int _equipItemId, int _sex_no)
        {
            // 装備ID判定用に、アイテムリストを生成
            if(itemData == null)
            {
                // Cached on first use and shared with the composite-armor helpers.
                itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
            }

            if(itemData != null)
            {
                // An unknown id counts as wearable, so the method returns true.
                ItemElement item = itemData.find(_equipItemId);
                if(item != null)
                {
                    // Gender 0 means any sex. Otherwise gender minus 1 must equal sex_no: gender 2
                    // matches sex_no 1 and rejects sex_no 0.
                    if(item.gender != 0)
                    {
                        if( (item.gender - 1) != (byte)_sex_no )
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true for every composite item; it only empties the slots the item covers and
        /// leaves placing the item itself to the caller.
        /// </summary>
        private bool SetupCompositeArmor( int _equipItemId, ref AvatarDisplay _disp ){

            bool setup = false;

            if( itemData == null ){
                itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
            }

            if( itemData != null ){
                ItemElement item = itemData.find(_equipItemId);
                if( item != null ){
                    if( item.isCompositeArmor ){
                        setup = true;
                        if( item.isCompositeHTU ){
                            // A head-torso-bottom composite empties the head and bottom slots,
                            // leaving the torso slot for the item.
                            _disp.SetEquipItemId( 0, EquipSite.HEAD );
                            _disp.SetEquipItemId( 0, EquipSite.LOWER );
                        }
                        else if( item.isCompositeHT ){
                            _disp.SetEquipItemId( 0, EquipSite.HEAD );
                        }
                        else if( item.isCompositeTU ){
                            _disp.SetEquipItemId( 0, EquipSite.LOWER );
                        }
                        else if( item.isCompositeALL ){
                            // The all-covering type also empties all four accessory slots.
                            _disp.SetEquipItemId( 0, EquipSite.HEAD );
                            _disp.SetEquipItemId( 0, EquipSite.LOWER );
                            _disp.SetEquipItemId( 0, EquipSite.ACCESORY_1 );
                            _disp.SetEquipItemId( 0, EquipSite.ACCESORY_2 );
                            _disp.SetEquipItemId( 0, EquipSite.ACCESORY_3 );
                            _disp.SetEquipItemId( 0, EquipSite.ACCESORY_4 );
                        }
                    }
                }
            }

            // Callers use the result to stop after the first composite item.
            return setup;
        }

        private void RemoveCheckCompositeArmor( int _equipItemId, ref AvatarDisplay _disp ){

            if( itemData == null ){
                itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
            }

            if( itemData != null ){
                // The worn torso item decides the composite type; the item being changed is
                // compared against its coverage.
                ItemElement tops_item = itemData.find(_disp.tops_id_org); // 装備されている胴体の防具の複合装備タイプを取得する。
                if( tops_item != null ){
                    if( tops_item.isCompositeArmor ){
                        ItemElement item = itemData.find( _equipItemId ); // 脱着しようとしているアイテム。

                        // If the new item falls inside the coverage, every covered slot is emptied
                        // and only the new item is put back, so a composite torso is replaced by a
                        // single piece.
                        if( tops_item.isCompositeHTU ){ // 装備されている防具の複合装備タイプが「HTU」
                            if( item.isHead || item.isTop || item.isBottom ){
                                _disp.SetEquipItemId( 0, EquipSite.HEAD );
                                _disp.SetEquipItemId( 0, EquipSite.UPPER );
                                _disp.SetEquipItemId( 0, EquipSite.LOWER );
                                if( item.isHead ) _disp.SetEquipItemId( _equipItemId, EquipSite.HEAD );
                                else if( item.isTop ) _disp.SetEquipItemId( _equipItemId, EquipSite.UPPER );
                                else if( item.isBottom ) _disp.SetEquipItemId( _equipItemId, EquipSite.LOWER );
                                //脱着しようとしているアイテムが「頭防具」「胴防具」「足防具」だったら。
                                return;
                            }
                        }
                        // Each type is checked separately; a non-matching item falls through to
                        // the next check.
                        if( tops_item.isCompositeHT ){ // 装備されている防具の複合装備タイプが「HT」
                            if( item.isHead || item.isTop ){
                                _disp.SetEquipItemId( 0, EquipSite.HEAD );
                                _disp.SetEquipItemId( 0, EquipSite.UPPER );
                                if( item.isHead ) _disp.SetEquipItemId( _equipItemId, EquipSite.HEAD );
                                else if( item.isTop ) _disp.SetEquipItemId( _equipItemId, EquipSite.UPPER );
                                //脱着しようとしているアイテムが「頭防具」「胴防具」だったら。
                                return;
                            }
                        }
                        // Torso-bottom coverage: a head item is not affected here.
                        if( tops_item.isCompositeTU ){ // 装備されている防具の複合装備タイプが「TU」
                            if( item.isTop || item.isBottom ){
                                _disp.SetEquipItemId( 0, EquipSite.UPPER );
                                _disp.SetEquipItemId( 0, EquipSite.LOWER );
                                if( item.isTop ) _disp.SetEquipItemId( _equipItemId, EquipSite.UPPER );
                                else if( item.isBottom ) _disp.SetEquipItemId( _equipItemId, EquipSite.LOWER );
                                //脱着しようとしているアイテムが「胴防具」「足防具」だったら。
                                return;
                            }
                        }
                        // Example: a worn all-covering torso and a new accessory empty head,
                        // torso, bottom and all accessory slots, then place the accessory in
                        // ACCESORY_1.
                        if( tops_item.isCompositeALL ){ // 装備されている防具の複合装備タイプが「ALL」
                            if( item.isHead || item.isTop || item.isBottom || item.isAccessory ){
                                _disp.SetEquipItemId( 0, EquipSite.HEAD );
                                _disp.SetEquipItemId( 0, EquipSite.UPPER );
                                _disp.SetEquipItemId( 0, EquipSite.LOWER );
                                _disp.SetEquipItemId( 0, EquipSite.ACCESORY_1 );
                                _disp.SetEquipItemId( 0, EquipSite.ACCESORY_2 );
                                _disp.SetEquipItemId( 0, EquipSite.ACCESORY_3 );
                                _disp.SetEquipItemId( 0, EquipSite.ACCESORY_4 );
                                if( item.isHead ) _disp.SetEquipItemId( _equipItemId, EquipSite.HEAD );
                                else if( item.isTop ) _disp.SetEquipItemId( _equipItemId, EquipSite.UPPER );
                                else if( item.isBottom ) _disp.SetEquipItemId( _equipItemId, EquipSite.LOWER );
                                else if( item.isAccessory ) _disp.SetEquipItemId( _equipItemId, EquipSite.ACCESORY_1 );
                                return;
                            }
                        }
                    }
                }
            }
        }

        public void StartEmotion(int emotionNo, float startTime = 0f)
        {
            // Any running emote is ended first, so its standby motion is queued before the new one
            // starts.
            ResetEmotion();
            emotionId = emotionNo;
            m_EmotionMode = EmotionState.StartState;
            // startTime delays the first stage. Example: 0.5 makes StartState wait half a second.
            emotionEndTime = DateTime.Now.AddSeconds(startTime);
            // Set last, so Update starts calling EmotionUpdate only with the new id and stage in
            // place.
            isEmotioning = true;
        }

        public void ResetEmotion()
        {
            // Does nothing when no emote is running; the stage field keeps its value until the
            // next StartEmotion.
            if (isEmotioning && PreviewPlayer.charAnim)
            {
                // 待機モーション
                PreviewPlayer.charAnim.CrossFadeQueued(PreviewPlayer.GetAnimationName(FieldPlayerController.ActionAnimationType.Standby));
                PreviewPlayer.EmotionInit();
                isEmotioning = false;
            }
        }

        public override void DoubleTapFunc()
        {
            // A double tap acts the same as the reset button.
            ResetButtonFunc();
        }

        public override void ResetButtonFunc()
        {
            // Restores only rotation, zoom and camera position; model position and scale keep
            // their current values.
            ModelAngle = DefaultModelRot;
            ResetPreviewCameraSize();
            ResetPreviewCameraPos();
        }
    }
}
