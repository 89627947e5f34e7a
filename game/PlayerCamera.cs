/*
 * Drives the main camera as an orbit camera around a target Transform, normally the player,
 * running every frame in LateUpdate. LateUpdate reads drag and zoom input from TouchButtonManager,
 * turns it into yaw, pitch and distance changes, adds automatic turns for skill casts and camera
 * resets, then places the camera behind a smoothed look-at point. While a weapon is boarded,
 * LateUpdate only updates distance and a push-back offset, and SetLookAtAndPos places the camera.
 * Shake, zoom and fade go to a CameraEffectController; the pose before its offsets is saved and
 * restored the next frame so the offsets do not build up.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
        public static PlayerCamera inst; //有効化されたカメラインスタンス
        #region 設定値
        private		Transform _targetTransform;			//プレイヤーのTransform参照用
        /// <summary>
        /// Overrides the followed target while non-null; SetEventTarget(null) makes the camera
        /// follow the base target again.
        /// </summary>
        private Transform eventTargetTransform { get; set; }
        /// <summary>
        /// Reads give the event target first, but writes only change the base target, so SetTarget
        /// never clears an active event target.
        /// </summary>
        private Transform targetTransform
        {
                get { return eventTargetTransform != null ? eventTargetTransform : _targetTransform; }
                set { _targetTransform = value; }
        }
        const		float distanceIni = 11.0f;			//初期回転距離
        const		float distanceMax = 13.0f;			//回転距離の最大値
        const		float distanceMin = 3.0f;			//回転距離の最小値
        public float rotateSpeedH = 200.0f;	//Horizontal回転スピード
        public float rotateSpeedV = 200.0f;		//Vertical回転スピード
        public float rotateInputThresholdH = 0.01f;	//Horizontal入力感度
        public float rotateInputThresholdV = 0.05f;	//Vertical入力感度
        public float rotateInputMaxDist = 0.2f;	// 入力上限距離
        public float rotateXMax = 45.0f;			//カメラの仰角の上限角度（真上からの角度）
        public float rotateXMin = -10.0f;			//カメラの仰角の下限角度（真下からの角度）
        /// <summary>
        /// Orbit radius in world units: the camera is moved this far back along its own forward
        /// axis from the look-at point.
        /// </summary>
        private float distance;
        /// <summary>
        /// Held by SaveCurrentDistance and restored by LoadSavedDistance; Start seeds it with the
        /// initial distance.
        /// </summary>
        private float savedDistance;
        private Quaternion saveRotate;
        // 横軸への補正協力値
        public Vector3 LookAtAdjustHorizontal { get { return UnityEngine.Camera.main.transform.right.normalized * lookAtAdjustHorizontal; } }
        const float lookAtAdjustHeight = 1.8f;	// 高さ方向への補正協力値
        const float lookAtAdjustHorizontal = 0.3f;	// 横軸への補正協力値
        public float Distance { get { return distance; } }
        #endregion

        public const float rotateXIni = 23.0f;
        /// <summary>
        /// Smoothed look-at point that trails the target; MoveImmediate snaps it to the target.
        /// </summary>
        private Vector3 camLookAt;
        /// <summary>
        /// Multiplier on both rotation speeds. Start reads the stored option (default 200 gives
        /// 2.0), and RotateSpeedChange then maps it to 2.0 * 0.8 + 0.2 = 1.8.
        /// </summary>
        private float rotateSpeedOption = 1.0f;

        /// <summary>
        /// Fixed-camera limits, filled only by SetFixedCameraData and used only while
        /// isFixedCameraMode is set and isFixedCameraDisable is not.
        /// </summary>
        float fixedDistance;
        float fixedRotateXMax;
        float fixedRotateXMin;
        float fixedDistanceMin;
        float fixedDistanceMax;

        /// <summary>
        /// While set, LateUpdate turns the camera toward the source-to-target direction given to
        /// setSkillMode; horizontal drag or MoveForward clears it.
        /// </summary>
        bool inSkillMode;
        float skillModeMaxVelocity = 10.0f;
        Vector3 skillModeTargetPos;
        Vector3 skillModeSourcePos;
        #region 各種カメラ演出変数
        CameraEffectController cameraEffectController;
        #endregion

        bool cameraType; //false:昔ながらのカメラ，true:二軸回転カメラ

        /// <summary>
        /// While set, LateUpdate yaws the camera toward targetForward until they are within 1
        /// degree.
        /// </summary>
        private bool movePlayerForward;
        Vector3 targetForward = Vector3.zero;
        /// <summary>
        /// Follow gain for the look-at lerp: at 60 fps, Time.deltaTime * 10 is about 0.17, so each
        /// frame closes roughly a sixth of the gap.
        /// </summary>
        float moveDelay = 10f;

        #region シーン・PStビューア用、不正チェック

        private TargetCameraWork trCameraWork;

        public bool isDebugCamMode;         // （キャラ）高速移動モード中
        public bool isViewerCameraMode;     // PStビューサーカメラ中
        public bool isFixedCameraMode;          // 固定カメラのモードを使用している
        public bool isFixedCameraDistanceMove;          // 固定カメラ中プレイヤーの前後移動可能

        public bool isFixedCameraDisable;           // 演出などで固定カメラを瞬間的に解除したいとき用

        #endregion


        #region 移動余韻効果用

        /// <summary>
        /// Camera pose before CameraEffectController applies its offsets, put back at the start of
        /// the next LateUpdate.
        /// </summary>
        Vector3 savedPosition;
        Quaternion savedRotation;
        private bool isUpdatedPrevEffect;		// 移動余韻効果が実行されているか

        #endregion

        /// <summary>
        /// Previous frame's drag value; the two-axis mode turns the change between frames into
        /// rotation.
        /// </summary>
        Vector2 prevDragValue;              // 最後チェック時値

        public OptionControlSettingWindow.CameraShakeType ShakeScaleType
        {
                private get { return cameraEffectController.ShakeScaleType; }
                set { cameraEffectController.ShakeScaleType = value; }
        }

        public TargetCameraWork TargetCameraWork
        {
                get { return trCameraWork; }
        }

        /// <summary>
        /// Boarding state: while true, LateUpdate runs BoardingUpdate only, and boardingWeapon
        /// supplies the distance limits.
        /// </summary>
        private bool isBoading = false; // 搭乗中
        private WvWWeaponElement boardingWeapon = null;
        private float firstMoveTime = 0f;
        private float moveLength = 0f;
        /// <summary>
        /// Extra push-back added to the distance by SetLookAtAndPos, driven by WeaponShakeUpdate.
        /// </summary>
        private float NowLength = 0f;
        private float reverceTime = 0f;
        private float shakeStartTime = 0f;
        private bool isWeaponShaking = false;


        void Awake()
        {
                // Only the first instance registers itself, so a later camera does not replace
                // inst.
                if(inst == null)
                {
                        inst = this;
                }
                // Each instance adds its own effect controller; the shake, zoom and fade calls
                // below all go to it.
                cameraEffectController = gameObject.AddComponent<CameraEffectController>();
        }

        void Start()
        {
                // Needs a PlayerController on the same GameObject, and the base target becomes
                // that object's transform.
                targetTransform = GetComponent<PlayerController>().gameObject.transform;

                distance = distanceIni;
                savedDistance = distanceIni;

                // Starts the smoothed look-at point at the player, so the first frames do not
                // sweep in from the origin.
                camLookAt = targetTransform.position;
                camLookAt.y += lookAtAdjustHeight;

                inSkillMode = false;
                skillModeTargetPos = Vector3.zero;
                skillModeSourcePos = Vector3.zero;

                // Looks up the scene object named "GameSystem"; MoveForward calls into the
                // TargetCameraWork found here.
                trCameraWork = GameObject.Find( "GameSystem" ).GetComponent<TargetCameraWork>();

                rotateSpeedOption = PlayerPrefs.GetInt( "OptionControlCamRotateSpd", 200 ) * 0.01f;
                // RotateSpeedChange overwrites the value just read and applies it with the default
                // camera type; the next call then sets the type stored in the options.
                RotateSpeedChange( rotateSpeedOption );

                SetCameraType( PlayerPrefs.GetInt( "OptionControlCameraType" ) );

                isUpdatedPrevEffect = false;
        }

        void LateUpdate()
        {
                if(Camera.main == null) return;

                Transform camTrans = Camera.main.transform;

                #region 移動余韻効果が適用されていたら最終調整位置を記録し、動作時開始位置に一旦戻す

                // Removes last frame's shake or zoom offset before this frame's orbit math runs,
                // so the offsets are not built on.
                if(isUpdatedPrevEffect)
                {
                        camTrans.position = savedPosition;
                        camTrans.rotation = savedRotation;
                        isUpdatedPrevEffect = false;
                }

                #endregion

                if(isBoading)
                {
                        // The return also skips the effect update and the analog refresh below,
                        // and does not place the camera.
                        BoardingUpdate();
                        return;
                }

                Vector2 TouchDrag = TouchButtonManager.GetAnalogData( 1 );
                // Vertical axis of the second analog input drives zoom: positive values pull the
                // camera in.
                float val = TouchButtonManager.GetAnalogData( 2 ).y;


                // カメラリセットが押されたらプレイヤーの正面へ向ける
                if(TouchButtonManager.On( TouchButtonManager.ButtonType.CameraReset ))
                {
                        // A reset starts the turn toward the player's facing and cancels skill
                        // mode (see MoveForward).
                        MoveForward();
                }


                // カメラ演出中は入力操作を無視する
                if(cameraEffectController.IsPlayingSkillEffect)
                {
                        // Input is zeroed here, but the automatic skill and reset turns further
                        // down still run.
                        TouchDrag = Vector2.zero;
                        val = 0f;
                }


                // 縦横を判別する
                float dragangle = 0;
                float dragangle2 = 0;

                // 従来の
                if(!cameraType)
                {
                        // Traditional mode keeps only the larger axis, so a drag of (0.1, 0.3)
                        // becomes pure vertical.
                        dragangle = TouchDrag.x;
                        dragangle2 = TouchDrag.y;

                        if(Mathf.Abs( dragangle2 ) < Mathf.Abs( dragangle ))
                        {
                                dragangle2 = 0;
                        }
                        else
                        {
                                dragangle = 0;
                        }
                }
                // 二軸回転
                else if(TouchDrag.sqrMagnitude > 0f)
                {
                        // Two-axis mode uses the change in drag since last frame, scaled by 0.3 /
                        // unscaledDeltaTime. At 60 fps the rate is about 18, so a 0.01 change
                        // becomes 0.18.
                        float rate = lookAtAdjustHorizontal / Time.unscaledDeltaTime;
                        dragangle = (TouchDrag.x - prevDragValue.x) * rate;
                        dragangle2 = (TouchDrag.y - prevDragValue.y) * rate;
                }

                // Stored every frame in both modes, so the next frame's change starts from this
                // value.
                prevDragValue = TouchDrag;





                //---カメラを距離を決める

                //カメラが固定モード（指定位置から動かなく）でないか、プレイヤーは前後に動ける固定カメラならズームの制限をする
                if(!isFixedCameraMode || isFixedCameraDisable)
                {
                        // Example: distance 11 and val 3 give 8, and val -5 gives 16, which is
                        // clamped to 13. Viewer mode skips both limits, and debug mode skips only
                        // the upper one.
                        distance -= val;

                        //	distance に上限を持たせる
                        if(!isViewerCameraMode && !isDebugCamMode &&
                                distance > distanceMax) { distance = distanceMax; }

                        //	距離が空きすぎると、markRenderが表示和されるため、距離にも最小値を持たせる。
                        if(!isViewerCameraMode &&
                                distance < distanceMin) { distance = distanceMin; }
                }
                else if(isFixedCameraDistanceMove)
                {
                        // A fixed camera without distance movement never enters either branch, so
                        // its distance stays where SetFixedCameraData put it.
                        distance -= val;

                        //	distance に上限を持たせる
                        if(!isViewerCameraMode && !isDebugCamMode &&
                                distance > fixedDistanceMax) { distance = fixedDistanceMax; }

                        //	距離が空きすぎると、markRenderが表示和されるため、距離にも最小値を持たせる。
                        if(!isViewerCameraMode &&
                                distance < fixedDistanceMin) { distance = fixedDistanceMin; }
                }




                //---調整値で方向を変える
                float dx = 0.0f;

                // 横回転
                if(Mathf.Abs( dragangle ) > rotateInputThresholdH)
                {

                        // 入力上限から距離に応じて回転値を求める
                        if(dragangle > 0)
                        {
                                // The dead zone is subtracted first, so rotation starts from zero
                                // at the threshold rather than jumping.
                                dragangle -= rotateInputThresholdH;
                        }
                        else {
                                dragangle += rotateInputThresholdH;
                        }

                        if(dragangle > rotateInputMaxDist)
                        {
                                dragangle = rotateInputMaxDist;
                        }
                        if(dragangle < -rotateInputMaxDist)
                        {
                                dragangle = -rotateInputMaxDist;
                        }
                        // Yaw speed in degrees per second. Example: 0.11 minus 0.01 is 0.10, half
                        // of the 0.2 cap, so dx = 200 * 0.5 = 100 before the speed option.
                        dx = rotateSpeedH * (dragangle / rotateInputMaxDist);

                        dx *= rotateSpeedOption;

                        //横回転を行った場合は、スキルモードを抜ける処理を入れる

                        inSkillMode = false;
                        movePlayerForward = false;
                }

                #region スキルキャスト時のカメラワーク処理
                // スキルモードの場合
                if(inSkillMode)
                {
                        // v1 is the cast direction on the XZ plane, and v2 is the camera-to-owner
                        // direction on that plane.
                        Vector2 v1 = (new Vector2(skillModeTargetPos.x, skillModeTargetPos.z) - new Vector2(skillModeSourcePos.x, skillModeSourcePos.z)).normalized;
                        Vector2 v2 = (new Vector2(transform.position.x, transform.position.z) - new Vector2(camTrans.position.x, camTrans.position.z)).normalized;
                        float dot = Vector2.Dot(v1, v2);
                        // A dot product above 0.983 means the directions are within about 10
                        // degrees, which ends the skill turn.
                        if(dot > 0.983) //10°
                        {
                                dx = 0;
                                inSkillMode = false;
                        }
                        else
                        {
                                // Maps the dot product linearly into 0–180 (dot 1 gives 0, dot 0
                                // gives 90, dot -1 gives 180), not the exact angle.
                                float angle = (1 - (dot + 1) / 2) * 180;
                                float dis = Vector2.Distance(new Vector2(skillModeTargetPos.x, skillModeTargetPos.z), new Vector2(skillModeSourcePos.x, skillModeSourcePos.z));
                                // Step in degrees grows with distance. Example: angle 90, distance
                                // 5 and velocity 10 give a step of 45, which is then held between
                                // 1 and the remaining angle.
                                float Move = angle / (skillModeMaxVelocity / dis);
                                if(Move < 1)
                                {
                                        Move = 1;
                                }
                                if(angle < Move)
                                {
                                        Move = angle;
                                }
                                // The sign of the 2D cross product picks the turn direction.
                                if(v1.x * v2.y - v1.y * v2.x < 0)
                                {
                                        Move *= -1;
                                }
                                // Dividing by deltaTime here cancels the multiply in Rotate below,
                                // so the camera turns exactly Move degrees this frame.
                                dx = Move / Time.deltaTime;
                        }

                }
                #endregion

                #region 決定ボタン押下時のプレイヤー方向へカメラを向けるための処理

                if(movePlayerForward)
                {
                        Vector3 camF = camTrans.forward;
                        // Compares only the horizontal parts of the camera's forward and the saved
                        // player forward.
                        float Angle = Vector2.Angle(new Vector2(camF.x, camF.z), new Vector2(targetForward.x, targetForward.z));
                        if(Angle < 1)
                        {
                                dx = 0;
                                movePlayerForward = false;
                        }
                        else
                        {
                                float Move = Angle;
                                if(Move < 1)
                                {
                                        Move = 1;
                                }
                                if(Angle < Move)
                                {
                                        Move = Angle;
                                }
                                if(AngleDir(camF, targetForward, Vector3.up) == 2)
                                {
                                        // This works out to the negative of Angle, turning the
                                        // other way when AngleDir reports the target on side 2.
                                        Angle = (360 - (360 - Angle)) * -1;
                                        Move = Angle;
                                }
                                // After Rotate multiplies by deltaTime, each frame turns 8 *
                                // deltaTime of the remaining angle, so the turn slows as it nears
                                // the target.
                                dx = Move * 8;
                        }
                }

                #endregion

                // 縦回転
                float dy = 0.0f;

                if(Mathf.Abs( dragangle2 ) > rotateInputThresholdV)
                {
                        // 入力上限から距離に応じて回転値を求める			
                        if(dragangle2 > 0)
                        {
                                dragangle2 -= rotateInputThresholdV;
                        }
                        else {
                                dragangle2 += rotateInputThresholdV;
                        }

                        if(dragangle2 > rotateInputMaxDist)
                        {
                                dragangle2 = rotateInputMaxDist;
                        }
                        if(dragangle2 < -rotateInputMaxDist)
                        {
                                dragangle2 = -rotateInputMaxDist;
                        }
                        // Pitch speed in degrees per second, using the same dead-zone and cap
                        // mapping as yaw.
                        dy = rotateSpeedV * dragangle2 / rotateInputMaxDist;

                        dy *= rotateSpeedOption;
                }


                #region 注ぎ込み
                // カメラの仰角の角度を限定する
                float currentAnlgeX = camTrans.localEulerAngles.x;
                // 角度調整
                if(currentAnlgeX > 180.0f)
                {
                        // localEulerAngles reports 0–360, so 350 becomes -10 here and the signed
                        // limits can compare correctly.
                        currentAnlgeX -= 360.0f;
                }

                // 上下の動きを制限する
                float angleV = -dy * Time.deltaTime;

                //カメラが固定モード（指定位置から動かなく）でないなら
                if(!isFixedCameraMode || isFixedCameraDisable)
                {
                        if(!isViewerCameraMode &&
                                currentAnlgeX + angleV > rotateXMax) { angleV = rotateXMax - currentAnlgeX; }
                        if(!isViewerCameraMode &&
                                currentAnlgeX + angleV < rotateXMin) { angleV = rotateXMin - currentAnlgeX; }
                }
                else
                {
                        if(!isViewerCameraMode &&
                                currentAnlgeX + angleV > fixedRotateXMax) { angleV = fixedRotateXMax - currentAnlgeX; }
                        if(!isViewerCameraMode &&
                                currentAnlgeX + angleV < fixedRotateXMin) { angleV = fixedRotateXMin - currentAnlgeX; }
                }

                // 調整値に応じて器具を回転
                float dy_ChangeDistance = 0f;
                if(inSkillMode || movePlayerForward || (!inSkillMode && !movePlayerForward))
                {
                        // Yaw turns about world up so the horizon stays level, and pitch turns
                        // about the camera's own X axis.
                        camTrans.Rotate( 0, (dx + dy_ChangeDistance) * Time.deltaTime, 0, Space.World );
                        camTrans.Rotate( angleV, 0, 0 );
                }

                // カメラの位置を移動

                // 補正協力値を合わせた、カメラの正面位置を算出
                Vector3 pPos = targetTransform.position;
                pPos.y += lookAtAdjustHeight;
                // Offsets the look-at point 1.8 up and 0.3 to the camera's right, so the target
                // sits slightly off centre.
                pPos += LookAtAdjustHorizontal;
                // 滑る挙動を追加
                camLookAt = Vector3.Lerp(camLookAt, pPos, Time.deltaTime * moveDelay);
                // The camera is first placed on the look-at point with its new rotation, then
                // pushed back by the distance along its own forward axis.
                camTrans.position = camLookAt;

                // 回転中心からの長さ調整
                camTrans.Translate( Vector3.back * distance );

                #endregion

                #region 移動余韻効果が設定されているなら記録する
                // The pose is saved before OnUpdate applies effects, and it is restored at the top
                // of the next LateUpdate only if an effect was running.
                isUpdatedPrevEffect = (cameraEffectController.IsZooming || cameraEffectController.IsShaking);
                savedPosition = camTrans.position;
                savedRotation = camTrans.rotation;
                #endregion

                cameraEffectController.OnUpdate();

                // Input is cleared after it is used, so each frame's analog data is read once.
                TouchButtonManager.AnalogRefresh( 1 );
                TouchButtonManager.AnalogRefresh( 2 );
        }

        public void ResetRotation()
        {
                // Applies the default pitch of 23 degrees, keeps this object's yaw, then snaps
                // into place.
                Reposition( Quaternion.Euler( rotateXIni, this.transform.localEulerAngles.y, 0.0f ) );
        }

        /// <summary>
        /// 指定した角度にカメラを移動する
        /// </summary>
        public void Reposition(Quaternion rotation)
        {
                // Sets the rotation first, because MoveImmediate uses the camera's right vector
                // and back axis.
                Transform camTrans = Camera.main.transform;

                camTrans.rotation = rotation;
                MoveImmediate();
        }

        /// <summary>
        /// カメラの位置を瞬時に描画
        /// </summary>
        public void MoveImmediate()
        {
                Transform camTrans = Camera.main.transform;
                //補正協力値を合わせた、カメラの正面位置を算出
                Vector3 pPos = targetTransform.position;
                pPos.y += lookAtAdjustHeight;
                pPos += camTrans.right.normalized * lookAtAdjustHorizontal;
                // Snapping camLookAt skips the smoothing, so the next LateUpdate starts here with
                // no lag.
                camLookAt = pPos;
                camTrans.position = camLookAt;
                // 回転中心からの長さ調整
                camTrans.Translate( Vector3.back * distance );
        }

        public void MoveForward()
        {
                movePlayerForward = true;
                inSkillMode = false;
                trCameraWork.TargetInit();
                // Captures the player's facing once; a later change in the player's facing does
                // not move the goal.
                targetForward = targetTransform.forward;
        }

        /// <summary>
        /// カメラを揺らすスキルを発生させる
        /// </summary>
        /// <param name="startTime">演出開始時間</param>
        /// <param name="existTime">演出持続時間</param>
        /// <param name="vamp">垂直方向演出幅</param>
        /// <param name="vinterval">垂直方向演出間隔</param>
        /// <param name="hamp">水平方向演出幅</param>
        /// <param name="hinterval">水平方向演出間隔</param>

        public void CallShake(float startTime, float existTime, float vamp, float vinterval, float hamp, float hinterval, bool allowOverwrite = true, bool usePlaybackRate = false)
        {
                cameraEffectController.CallShake(
                        startTime,
                        existTime,
                        vamp, vinterval,
                        hamp, hinterval,
                        0, // ディレイ
                        allowOverwrite,
                        usePlaybackRate);
        }

        public void CallShake(CameraShakeElement element, bool allowOverwrite = true, bool usePlaybackRate = false)
        {
                cameraEffectController.CallShake(element, allowOverwrite, usePlaybackRate);
        }

        public void CallZoom(float startTime, float existTime, float moveVal, int linkedCameraID, bool usePlaybackRate = false)
        {
                // The zoom runs from the current distance to distance minus moveVal. Example: 11
                // and 3 give a zoom to 8.
                cameraEffectController.CallZoom(startTime, existTime, distance, distance - moveVal, linkedCameraID, usePlaybackRate);
        }

        public void CallZoom(CameraZoomElement element, bool usePlaybackRate = false)
        {
                cameraEffectController.CallZoom(element, distance, usePlaybackRate);
        }

        public void CallFade(float existTime, bool usePlaybackRate = false)
        {
                cameraEffectController.CallFade(existTime, usePlaybackRate);
        }

        public void SetCameraEffectPlaybackRate(float rate)
        {
                cameraEffectController.SetPlaybackRate(rate);
        }

        /// <summary>
        /// スキルを打った時のカメラのモードを変更
        /// </summary>
        /// <param name="posTarget">ターゲットのポス</param>
        /// <param name="posSource">自分のポス</param>
        public void setSkillMode(Vector3 posTarget, Vector3 posSource)
        {
                setSkillMode(posTarget, posSource, 10.0f);
        }

        /// <summary>
        /// スキルを打った時のカメラのモードを変更
        /// </summary>
        /// <param name="posTarget">ターゲットのポス</param>
        /// <param name="posSource">自分のポス</param>
        /// <param name="vel">カメラの移動速度を指定</param>
        public void setSkillMode(Vector3 posTarget, Vector3 posSource, float vel)
        {
                Vector2 v1 = (new Vector2(posTarget.x, posTarget.z) - new Vector2(posSource.x, posSource.z)).normalized;
                // If target and source share an XZ position, the normalized vector is zero and the
                // call is ignored, which keeps the later division by distance valid.
                if(v1.sqrMagnitude < 0.9) { return; }
                skillModeTargetPos = posTarget;
                skillModeSourcePos = posSource;
                inSkillMode = true;
                skillModeMaxVelocity = vel;
        }

        /// <summary>
        /// カメラの回転速度変更：PlayerCameraは固定ではないので、ダイナミックに変更する
        /// </summary>
        /// <param name="in_speed"></param>
        public void RotateSpeedChange(float in_speed)
        {
                // Maps the option so that 0 still gives 0.2 and 1 gives 1.0; the camera type is
                // then re-applied so the two-axis yaw speed uses the new value.
                rotateSpeedOption = in_speed * 0.8f + 0.2f;
                SetCameraType( cameraType ? 1 : 0 );
        }

        public void SetCameraType( int camType )
        {
                // IntからBoolへの変換
                cameraType = (camType == 0) ? false : true;

                if(cameraType)
                {
                        // Example: an option of 1.8 gives a horizontal speed of 200 + 180 = 380
                        // degrees per second.
                        float rot = 100 * rotateSpeedOption;
                        rotateSpeedH = 200 + rot;

                        rotateSpeedV = 100;

                        rotateInputThresholdH = 0.01f;
                        rotateInputThresholdV = 0.01f;
                }
                else
                {
                        rotateSpeedH = 200;
                        rotateSpeedV = 200;

                        rotateInputThresholdH = 0.01f;
                        rotateInputThresholdV = 0.05f;
                }
        }

        /// <summary>
        /// 指定した方向のどちらに回転しているか
        /// </summary>
        /// <param name="fwd"></param>
        /// <param name="targetDir"></param>
        /// <param name="up"></param>
        /// <returns>1で右、2で左</returns>
        private byte AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
        {
                // The sign of the cross product's up component tells whether targetDir is to the
                // left or right of fwd about the up axis; zero means the two are parallel.
                Vector3 perp = Vector3.Cross(fwd, targetDir);
                float dir = Vector3.Dot(perp, up);

                if(dir > 0.0)
                {
                        return 1;
                }
                else if(dir < 0.0)
                {
                        return 2;
                }
                else
                {
                        return 0;
                }
        }

        public void CheckFixedCameraMode(int fieldNumber)
        {

                FixedCameraSettingsData fixedCameraSettingsData = GlobalResources.GLOBAL_RESOURCES.fixedCameraSettingsData;

                //---設定なしの時
                isFixedCameraMode = false;
        }

        public void SetFixedCameraData(float fixedDistance,float fixedRotateXMin, float fixedRotateXMax, float fixedDistanceMin, float fixedDistanceMax)
        {

                // distance jumps to the fixed distance at once; the camera moves there on the next
                // LateUpdate.
                this.fixedDistance = fixedDistance;

                this.fixedRotateXMin = fixedRotateXMin;
                this.fixedRotateXMax = fixedRotateXMax;
                this.fixedDistanceMin = fixedDistanceMin;
                this.fixedDistanceMax = fixedDistanceMax;


                //カメラの初期距離を固定カメラ距離にする
                distance = this.fixedDistance;

                //最小最大値に差があれば、前後移動可能に設定する
                if(fixedDistanceMin != fixedDistanceMax)
                {
                        // This flag is only set here and is never cleared by this method, so it
                        // stays set after a later call with equal limits.
                        isFixedCameraDistanceMove = true;
                }
        }

        public void SetFixedCameraData()
        {
                //カメラの初期距離を固定カメラ距離にする
                distance = fixedDistance;

                //カメラの角度を固定カメラのデフォルト状態にする
                Vector3 rotb = UnityEngine.Camera.main.transform.localEulerAngles;
                // Zeroes the pitch while keeping yaw and roll; unlike Reposition, this does not
                // reposition the camera right away.
                rotb.Set(0, UnityEngine.Camera.main.transform.localEulerAngles.y, UnityEngine.Camera.main.transform.localEulerAngles.z);
                UnityEngine.Camera.main.transform.localEulerAngles = rotb;
        }

        //カメラが追いかける対象を設定する（プレイヤーなど）
        public void SetTarget(Transform t)
        {
                targetTransform = t;
        }


        //カメラがイベント中いている対象を設定する
        public void SetEventTarget(Transform t)
        {
                eventTargetTransform = t;
        }
        /// <summary>
        /// セットされている距離を取得する
        /// </summary>
        public void LoadSavedDistance()
        {
                // Puts back the value saved by SaveCurrentDistance, or the initial 11 if nothing
                // was saved.
                distance = savedDistance;
        }

        /// <summary>
        /// 現在の距離をセットする
        /// </summary>
        public void SaveCurrentDistance()
        {
                savedDistance = distance;
        }

        public void SaveCurrentRotate()
        {
                saveRotate = UnityEngine.Camera.main.transform.rotation;
        }

        public void LoadRotate()
        {
                // Restores the rotation from SaveCurrentRotate; the position follows on the next
                // LateUpdate.
                UnityEngine.Camera.main.transform.rotation = saveRotate;
        }


        private void BoardingUpdate()
        {
                float zoomval = TouchButtonManager.GetAnalogData( 2 ).y;
                // Zoom uses the same input sign as on foot, but the limits come from the boarded
                // weapon and ignore viewer mode.
                distance -= zoomval;
                //	distance に上限を持たせる
                if(distance > boardingWeapon.maxCameraDistance) { distance = boardingWeapon.maxCameraDistance; }
                //	距離が空きすぎると、markRenderが表示和されるため、距離にも最小値を持たせる。
                if(distance < boardingWeapon.minCameraDistance) { distance = boardingWeapon.minCameraDistance; }

                WeaponShakeUpdate();
        }

        public void Boarding( WvWWeaponElement ele )
        {
                boardingWeapon = ele;
                // Applies the weapon's default distance and starts the turn toward the player's
                // facing before the effect controller switches to boarding.
                distance = ele.defaultCameraDistance;
                isBoading = true;
                MoveForward();

                cameraEffectController.Boarding();
        }

        public void Deplaning()
        {
                // The guard makes a second call do nothing, so the effect controller is not left
                // boarding twice.
                if(!isBoading) return;
                boardingWeapon = null;
                MoveForward();
                isBoading = false;
                cameraEffectController.Deplaning();
        }
        public void SetLookAtAndPos(Vector3 pivotPos,Vector3 lookAtPos,Transform rotTrans,float offsetY, float height)
        {
                Transform camTrans = Camera.main.transform;
                // Builds the offset in rotTrans's local space: the height grows with how far the
                // distance sits between the weapon's limits, and the back offset includes the push
                // from the weapon shake.
                Vector3 distVec = new Vector3(0, offsetY + height * OffsetRatio(distance), -(distance + NowLength));
                distVec = rotTrans.TransformVector(distVec);
                camTrans.position = (pivotPos + distVec);
                camTrans.LookAt(lookAtPos);
                
        }

        /// <summary>
        /// 武器の視野範囲に対する現在の視野の割合を取得する
        /// </summary>
        /// <returns></returns>
        private float OffsetRatio(float distance)
        {
                // Gives 0 at the weapon's minimum distance and 1 at its maximum. Example: limits 4
                // and 10 with distance 7 give 0.5.
                return (distance - boardingWeapon.minCameraDistance) / (boardingWeapon.maxCameraDistance - boardingWeapon.minCameraDistance);
        }


        /// <summary>
        /// 急発進・ブレーキ時にカメラを動かしながらその場に戻す演出
        /// </summary>
        /// <param name="time">動く間の時間</param>
        /// <param name="length">最大値</param>
        /// <param name="reverceTime">戻る間の時間</param>
        public void SetWeaponShake(float time,float length,float reverceTime)
        {
                // When the player's shake option is NONE, no push is started, and NowLength stays
                // at its current value.
                if(ShakeScaleType == OptionControlSettingWindow.CameraShakeType.NONE)
                {
                        return;
                }

                this.firstMoveTime = time;
                this.moveLength = length;
                this.reverceTime = reverceTime;

                isWeaponShaking = true;
                // Uses scaled Time.time, so pausing or slowing time also slows the push.
                shakeStartTime = Time.time;
        }

        private void WeaponShakeUpdate()
        {
                if(!isWeaponShaking) return;

                // Example: time 0.2, length 1, return 0.5. At 0.1 s the push is 0.5; at 0.45 s it
                // is back to 0.5 on the way down; after 0.7 s everything resets.
                float nowTime = Time.time - shakeStartTime;

                if(nowTime < firstMoveTime)
                {
                        float startToForwordRat = nowTime / firstMoveTime;
                        NowLength = moveLength * startToForwordRat;
                        return;
                }
                else if(nowTime - firstMoveTime < reverceTime)
                {
                        float forwordToReverceRat = (nowTime - firstMoveTime) / reverceTime;
                        NowLength = moveLength * (1-forwordToReverceRat);
                        return;
                }

                // The push has ended: the fields are cleared so that SetLookAtAndPos adds nothing
                // extra.
                firstMoveTime = 0;
                moveLength = 0;
                NowLength = 0;
                reverceTime = 0;

                isWeaponShaking = false;
                shakeStartTime = 0;


        }
}
