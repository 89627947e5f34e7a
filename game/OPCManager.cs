/*
 * Keeps the list of controllers for other players on the field, creates them from one hidden
 * template object, and about once a second decides which of them are drawn. AddNewOPC clones the
 * template and hands it any avatar data that AddAvatarInfoTemp cached for the same seat, then
 * appends it to the list. Update removes entries outside the local player's receive radius, drops
 * destroyed or dead ones, and rebuilds visibility. Visibility sorts the list by distance and shows
 * the nearest players, up to a count and distance taken from graphics settings, or from PvP limits
 * on PvP fields. Awake must run before any other call, because it creates both lists and sets the
 * static inst.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class OPCManager : MonoBehaviour, IEnumerable<FieldPlayerController>
{
    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static OPCManager inst;
    /// <summary>
    /// Draw distances in world units, picked in GetDrawDist from the graphics option.
    /// </summary>
    private enum DrawDistance
    {
        SHORT = 20,
        MIDDLE = 30,
        LONG = 40,
    }


    /// <summary>
    /// Visible player counts per option. LOW is zero, which sends CreateDrawOPCList down its
    /// hide-almost-everyone path.
    /// </summary>
    private enum DrawPersonNum
    {
        LOW = 0,
        MIDDLE = 10,
        HIGH = 20,
    }


    private List<FieldPlayerController> opcList;
    private Transform m_playerTrans;
    private GameConstants.TeamType m_playerType;
    /// <summary>
    /// Cap used on PvP fields; Awake may replace it with the constData value "MaxPvpPersonNum".
    /// </summary>
    private int MAX_PVP_PERSON_NUM = 20;
    /// <summary>
    /// Distance used on PvP fields and while NicoEventMenuManager exists; Awake may replace it with
    /// "MaxPvpDistance".
    /// </summary>
    public float MAX_PVP_DRAW_DISTANCE = 40.0f;

    public OptionGraphicSettingWindow.PersonNum opPersonNum;
    public OptionGraphicSettingWindow.DistanceNum opDisNum;

    private bool m_isPvpField;
    public bool IsPvpField { get { return m_isPvpField; } }

    private GameObject originFieldPlayer;

    /// <summary>
    /// Avatar data that arrived for a seat before its controller existed. It is held until
    /// AddNewOPC uses it or Update expires it.
    /// </summary>
    private List<AvatarInfo> avaInfoTemp;
    struct AvatarInfo
    {
        public SeatNo seatId;
        public AvatarDisplay disp;
        /// <summary>
        /// Time.time after which Update drops the entry. The constructor sets it 30 seconds after
        /// creation.
        /// </summary>
        public float available;

        public AvatarInfo(SeatNo seatId, AvatarDisplay disp)
        {
            this.seatId = seatId;
            this.disp = disp;
            this.available = Time.time + 30;
        }
    }

    //----追加検知用UnityEvent----
    public class UpdateEvent : UnityEngine.Events.UnityEvent<FieldPlayerController> { }

    private UpdateEvent _onAdd = new UpdateEvent();
    public virtual UpdateEvent onAdd
    {
        get { return this._onAdd; }
    }


    //----起動時にインスタンスを生成----
    void Awake()
    {
        inst = this;

        opcList = new List<FieldPlayerController>();
        avaInfoTemp = new List<AvatarInfo>();
        // Falls back to the scene object named "MyPlayer" when PlayerController.inst is not yet
        // set.
        m_playerTrans = PlayerController.inst != null ? PlayerController.inst.transform : GameObject.Find("MyPlayer").transform;

        //Graphic Setting
        opDisNum = (OptionGraphicSettingWindow.DistanceNum)PlayerPrefs.GetInt("OptionGraphicDistance");
        // PlayerPrefs.GetInt returns 0 for a missing key, so a stored 0 or no saved value both
        // become SHORT.
        if (opDisNum == 0)
        {
            opDisNum = OptionGraphicSettingWindow.DistanceNum.SHORT;
        }
        // As with distance, a missing or zero person setting becomes MIDDLE.
        opPersonNum = (OptionGraphicSettingWindow.PersonNum)PlayerPrefs.GetInt("OptionGraphicPersonNum");
        if (opPersonNum == 0)
        {
            opPersonNum = OptionGraphicSettingWindow.PersonNum.MIDDLE;
        }

        ConstElement maxElm = GlobalResources.GLOBAL_RESOURCES.constData.Find("MaxPvpPersonNum");
        if (maxElm != null)
        {
            // Only the first entry of the value array is read, and int.Parse throws on text that
            // is not a number.
            MAX_PVP_PERSON_NUM = int.Parse(maxElm.value[0]);
            maxElm = null;
        }

        maxElm = GlobalResources.GLOBAL_RESOURCES.constData.Find("MaxPvpDistance");
        if (maxElm != null)
        {
            // Parsed with the invariant culture so a value such as "40.5" reads the same under any
            // system locale.
            MAX_PVP_DRAW_DISTANCE = float.Parse(maxElm.value[0], CultureInfo.InvariantCulture);
            maxElm = null;
        }

        m_isBlackListUnDisp = CommonApi.LoadBlackListDispSettingEnable();
    }

    /// <summary>
    /// Reports through isBlackListRegist whether BlackListManager holds playerNo. Returns true only
    /// when that holds, hiding of blacklisted players is on, and the current field honours that
    /// setting. The ref parameter is never written.
    /// </summary>
    public bool CheckAddBlackListRegist(ref int playerNo, out bool isBlackListRegist)
    {
        isBlackListRegist = BlackListManager.Contains(playerNo);

        return m_isBlackListUnDisp && isBlackListRegist && BlackListManager.isBlackListRegistDispSettingField;
    }
	/// <summary>
	/// A cached avatar for the seat is passed to InitOPC and then removed, so it is used once; with
	/// no cache InitOPC gets null. The new controller is appended last, so list order is creation
	/// order until CreateDrawOPCList sorts it.
	/// </summary>
	public FieldPlayerController AddNewOPC(ref SeatNo seatId, GameConstants.PlayerType plType, ref Vector3 pos, ref int plNo, ref string plName, int guildNo, ref int alliNo)
    {
        FieldPlayerController opcObject = CreateOPC(seatId, pos);

        AvatarDisplay ava = null;
        int index = GetAvatarInfoTempIndex(seatId);
        if (index >= 0)
        {
            ava = avaInfoTemp[index].disp;
            RemoveAvatarInfoTemp(seatId);
        }

        opcObject.InitOPC(ava, plType, plNo, plName, guildNo, alliNo);
        AddOPC(opcObject);

        return opcObject;
    }

    /// <summary>
    /// OPCを生成する
    /// </summary>
    private FieldPlayerController CreateOPC(SeatNo seatId,Vector3 pos)
    {
        // The template is built once, on first use, and kept inactive with every component
        // disabled, so it never updates or collides. Each clone is switched on after Instantiate.
        if (originFieldPlayer == null)
        {
            originFieldPlayer = new GameObject("OPCorigin");
            originFieldPlayer.SetActive(false);
            FieldPlayerController fOopc = originFieldPlayer.AddComponent<FieldPlayerController>();
            fOopc.enabled = false;
            FieldPlayer player = originFieldPlayer.AddComponent<FieldPlayer>();
            player.enabled = false;
            CharacterController cc = originFieldPlayer.AddComponent<CharacterController>();
            // A 2.2-unit capsule centred at 1.1, so its bottom sits at the object's origin.
            cc.height = 2.2f;
            cc.radius = 0.5f;
            cc.slopeLimit = 89;
            cc.stepOffset = 0.3f;
            cc.center = new Vector3(0, 1.1f, 0);
            cc.enabled = false;
        }

        //コピーして名前とパラメータを変更
        GameObject opcObject = Object.Instantiate(originFieldPlayer);
        opcObject.SetActive(true);
        opcObject.name = "PC" + seatId;

        // pos is a by-value copy here, so the ground adjustment does not change the caller's
        // vector.
        CommonUtilBase.AdjustHeight(ref pos, GameConstants.GROUND_ADJUST_Y);
        opcObject.transform.position = pos;
        FieldPlayerController fopc = opcObject.GetComponent<FieldPlayerController>();
        // The copied components start disabled, like the template's, so they must be enabled here.
        fopc.enabled = true;
        fopc.seatId = seatId;
        CharacterController cc2 = opcObject.GetComponent<CharacterController>();
        cc2.enabled = true;

        return fopc;
    }
 
    /// <summary>
    /// OPCの追加
    /// </summary>
    void AddOPC(FieldPlayerController opcObject)
    {
        //追加
        opcList.Add(opcObject);
    }

    /// <summary>
    /// The index follows the current list order, which CreateDrawOPCList reorders by distance, so
    /// it only holds until the next rebuild. An index out of range throws.
    /// </summary>
    public GameObject GetOPC(int idx)
    {
        return opcList[idx].gameObject;
    }

    public FieldPlayerController GetOPCCtrl(int idx)
    {
        return opcList[idx];
    }

    public int GetOPCCount()
    {
        return opcList.Count;
    }
    /// <summary>
    /// seatIdのプレイヤーを起点をキーにして探しだす
    /// </summary>
    public FieldPlayerController GetOPCBySeatId(SeatNo seatId)
    {
        // Linear scan that returns the first match, or null when no controller has the seat.
        for (int i = 0; i < opcList.Count; i++)
        {

            if (opcList[i].seatId == seatId)
            {
                return opcList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on fieldPlayer.playerNo; the first hit is returned, and null if none matches.
    /// </summary>
    public FieldPlayerController GetOPCByPlayerNo(int playerNo)
    {
        foreach (FieldPlayerController opc in opcList)
        {
            if (opc.fieldPlayer.playerNo == playerNo) { return opc; }
        }
        return null;
    }

    /// <summary>
    /// Exact, case-sensitive string match on fieldPlayer.playerName.
    /// </summary>
    public FieldPlayerController GetOPCByPlayerName(string name)
    {
        foreach (FieldPlayerController opc in opcList)
        {
            if (opc.fieldPlayer.playerName == name) { return opc; }
        }
        return null;
    }

    /// <summary>
    /// Yields straight from opcList, so adding or removing controllers while a caller enumerates
    /// this manager makes List throw.
    /// </summary>
    public IEnumerator<FieldPlayerController> GetEnumerator()
    {
        foreach (FieldPlayerController fpc in opcList)
        {
            yield return fpc;
        }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made by the caller change the manager's state.
    /// </summary>
    public List<FieldPlayerController> GetOPCList()
    {
        return opcList;
    }
    //----更新処理----
    float opcExistUpdateWaitStartTime;
    [SerializeField]
    float opcExistUpdateWaitTime = 1.0f;

    bool visible = true;
    /// <summary>
    /// Setting Visible rebuilds visibility at once instead of waiting for the next timed rebuild.
    /// false hides everyone except party members and event staff.
    /// </summary>
    public bool Visible { get { return this.visible; }
        set {
            this.visible = value;
            CreateDrawOPCList();
        }
    }

    private bool m_isBlackListUnDisp;
    /// <summary>
    /// Setting this also turns effect rendering of blacklist-registered controllers to the opposite
    /// value.
    /// </summary>
    public bool IsBlackListUnDisp{ 
        get{ return m_isBlackListUnDisp; }
        set{ 
            m_isBlackListUnDisp = value;
            this.SetBlackListEffectRender( !value );
        }
    }

    void Update()
    {
        if( null == PlayerController.inst )
            return;

        // The radius check runs only when the local player has a receive radius. The loop runs
        // backwards because Remove deletes from opcList. Squared distance is compared with the
        // squared radius. Example: sqr radius 2500 (radius 50); a player 60 units away gives 3600
        // and is removed.
        float? tmpRecRange = PlayerController.inst.xxxx_recieve_radius;
        if (true == tmpRecRange.HasValue)
        {
            for (int i = opcList.Count - 1; i >= 0; i--)
            {
                FieldPlayerController tmpOpc = opcList[i];
                if (null != tmpOpc)
                {
                    //自らのセンシング半径
                    tmpRecRange = PlayerController.inst.sqr_xxxx_recieve_radius;
                    //自らの位置とのずれの距離の平方
                    float sqrMag = (tmpOpc.transform.position - PlayerController.inst.transform.position).sqrMagnitude;
                    if (sqrMag > tmpRecRange.Value)
                        Remove(tmpOpc);
                }
            }
        }

        // Runs every opcExistUpdateWaitTime seconds (1 by default). UpdateExistOPCIdList resets
        // the start time, so an outside call also postpones the next timed pass.
        if(Time.time > opcExistUpdateWaitStartTime + opcExistUpdateWaitTime)
        {
            if (PlayerController.inst != null)
            {
                // Cached for IsSpectator, which compares other teams against it.
                m_playerType = PlayerController.inst.fieldPlayer.teamType;
            }
            UpdateExistOPCIdList();

            CreateDrawOPCList();
        }

        // Drops avatar cache entries whose 30-second window has passed.
        for (int i = avaInfoTemp.Count - 1; i >= 0; i--)
        {
            if (avaInfoTemp[i].available <= Time.time)
                avaInfoTemp.RemoveAt(i);
        }
    }

    /// <summary>
    /// opcList内のOPClistが存在しなくならないように更新確認
    /// </summary>
    public void UpdateExistOPCIdList()
    {
        opcExistUpdateWaitStartTime = Time.time;
        for (int i = opcList.Count - 1; i >= 0; i--)
        {
            // Unity's overloaded == treats destroyed objects as null, so controllers destroyed
            // elsewhere are only unlisted here.
            FieldPlayerController opc = opcList[i];
            //なくなっていたらリストからのみ削除する
            if (opc == null)
            {
                opcList.RemoveAt(i);
            }
            //存在しているけど、プレイヤーが死亡時にはOPCを削除
            else if( false == opc.IsAlive() ) {
                Remove(opc);
            }
        }
    }

    /// <summary>
    /// OPCの削除
    /// </summary>
    /// <param name="opcObj"></param>
    public void Remove(FieldPlayerController opcObj)
    {
        // Also clears the seat's avatar cache, so a later AddNewOPC for the seat does not reuse
        // old data. Unity's Destroy completes at the end of the frame.
        FieldPlayerController fpc = opcObj;
        RemoveAvatarInfoTemp(fpc.seatId);

        opcList.Remove(opcObj);
        Destroy(opcObj.gameObject);
    }

    /// <summary>
    /// フィールド移動時にOPCを削除
    /// </summary>
    public void Reset()
    {
        // Null entries are removed too. The avatar cache is left alone and expires by time.
        for (int i = opcList.Count - 1; i >= 0; i--)
        {
            FieldPlayerController opcObj = opcList[i];
            if (opcObj != null)
            {
                Destroy(opcObj.gameObject);
            }
            opcList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Duplicates are ignored: the first avatar for a seat is kept, and later calls do not restart
    /// its 30-second timer.
    /// </summary>
    public void AddAvatarInfoTemp(SeatNo seatId, AvatarDisplay ava)
    {
        if (GetAvatarInfoTempIndex(seatId) < 0)
            avaInfoTemp.Add(new AvatarInfo(seatId, ava));
    }

    private void RemoveAvatarInfoTemp(SeatNo seatId)
    {
        // Backwards loop so every entry for the seat is removed without skipping indices.
        for (int i = avaInfoTemp.Count - 1; i >= 0; i--)
        {
            if (avaInfoTemp[i].seatId == seatId)
                avaInfoTemp.RemoveAt(i);
        }
    }

    private int GetAvatarInfoTempIndex(SeatNo seatId)
    {
        for (int i = 0; i < avaInfoTemp.Count; i++)
        {
            if (avaInfoTemp[i].seatId == seatId)
                return i;
        }
        return -1;
    }

    public float GetDrawDist()
    {
        float dispDis = 0;
        // A setting outside the three cases returns 0.
        switch (opDisNum)
        {
            case OptionGraphicSettingWindow.DistanceNum.SHORT:
                dispDis = (float)DrawDistance.SHORT;
                break;

            case OptionGraphicSettingWindow.DistanceNum.MIDDLE:
                dispDis = (float)DrawDistance.MIDDLE;
                break;

            case OptionGraphicSettingWindow.DistanceNum.LONG:
                dispDis = (float)DrawDistance.LONG;
                break;
        }
        return dispDis;
    }

    public int GetDrawPersonNum()
    {
        int dispNum = 0;
        switch (opPersonNum)
        {
            case OptionGraphicSettingWindow.PersonNum.LOW:
                dispNum = (int)DrawPersonNum.LOW;
                break;

            case OptionGraphicSettingWindow.PersonNum.MIDDLE:
                dispNum = (int)DrawPersonNum.MIDDLE;
                break;

            case OptionGraphicSettingWindow.PersonNum.HIGH:
                dispNum = (int)DrawPersonNum.HIGH;
                break;
        }
        // On PvP fields the configured cap replaces the user's choice.
        if (m_isPvpField) { dispNum = MAX_PVP_PERSON_NUM; }
        return dispNum;
    }

    /// <summary>
    /// 表示OPCリストの更新
    /// </summary>

    private void CreateDrawOPCList()
    {
        float dispDis = GetDrawDist();
        int dispNum = GetDrawPersonNum();

        // PvP fields and an active NicoEventMenuManager use both PvP limits instead of the
        // graphics settings.
        if (m_isPvpField || NicoEventMenuManager.m_instance != null)
        {
            dispNum = MAX_PVP_PERSON_NUM;
            dispDis = MAX_PVP_DRAW_DISTANCE;
        }

        // Shows no ordinary players while FirstLoginPleaseTouch exists or Visible is false.
        if (FirstLoginPleaseTouch.inst != null || !Visible)
        {
            dispNum = 0;
        }
        if (dispNum == 0)
        {
            // On the zero-count path, party members and event staff are always shown whatever
            // their distance. Others are hidden only if currently drawn, which avoids repeated
            // RenderChange calls.
            for (int i = 0; i < opcList.Count; i++)
            {
                if (PartyManager.inst != null && PartyManager.inst.IsPartyMemberBySeatId(opcList[i].seatId)
                    || opcList[i].EventstaffType != GameConstants.EventStaffType.None)
                {
                    CommonUtilBase.RenderChange(opcList[i].gameObject, true);
                    opcList[i].isRendering = true;
                    if (opcList[i].PetCtrl != null) {
                        opcList[i].PetCtrl.IsVisible = true;
                    }
                }
                else
                {
                    if (opcList[i].isRendering || opcList[i].IsModelRender)
                    {
                        CommonUtilBase.RenderChange(opcList[i].gameObject, false);
                        opcList[i].isRendering = false;
                        if (opcList[i].PetCtrl != null) {
                            opcList[i].PetCtrl.IsVisible = false;
                        }
                    }
                }
            }

            return;
        }

        // Nearest first, so the count limit keeps the closest players. Example: count 10 and
        // distance 30: the nearest 10 players within 30 units (squared 900) that are not
        // blacklisted are shown.
        opcList.Sort(CompareDistance);
        int cnt = 0;
        for (int i = 0; i < opcList.Count; i++)
        {
            Vector3 pos = m_playerTrans.position - opcList[i].transform.position;
         // && binds tighter than ||, so event staff pass whatever the count, distance or blacklist
         // flag, and still add to cnt.
         if (opcList[i].EventstaffType != GameConstants.EventStaffType.None || cnt < dispNum
                && pos.sqrMagnitude <= dispDis * dispDis 
                && !opcList[i].IsBlackList )
            {
                // Players marked isHiding still use up a slot in the count but are not switched
                // on.
                if (!opcList[i].isRendering && !opcList[i].isHiding)
                {
                    CommonUtilBase.RenderChange(opcList[i].gameObject,true);
                    opcList[i].isRendering = true;
                    if (opcList[i].PetCtrl != null) {
                        opcList[i].PetCtrl.IsVisible = true;
                    }
                    // A player drawn with weapon out during an emote has the weapon display
                    // switched off.
                    if (!opcList[i].IsSheathe() && opcList[i].getIsEmotioning())
                    {
                        opcList[i].WeaponDispChange(false);
                    }
                }
                cnt++;
            }
            else
            {
				if (opcList[i].isRendering || opcList[i].IsModelRender)
				{
					CommonUtilBase.RenderChange(opcList[i].gameObject,false);
					opcList[i].isRendering = false;
                    if (opcList[i].PetCtrl != null) {
                        opcList[i].PetCtrl.IsVisible = false;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Compares the difference of squared distances truncated to int, so differences under one
    /// squared unit count as equal.
    /// </summary>
    private int CompareDistance(FieldPlayerController a, FieldPlayerController b)
    {
        return (int)(((m_playerTrans.position - a.transform.position).sqrMagnitude) - ((m_playerTrans.position - b.transform.position).sqrMagnitude));
    }

    public void CheckPvField(FieldElement ele)
    {
        // PvP when the field rule is not PVE, when it is a siege field, or on a WvW server
        // whatever the field. A null ele still checks the server.
        if ((ele != null && (ele.field_rule != FieldVsRule.PVE || TowerAttackController.CheckSiegeField(ele.field_no))) || GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            NetManager.inst.opcDispMaxCount = MAX_PVP_PERSON_NUM;
            m_isPvpField = true;
        }
        else
        {
            // Non-PvP fields set the network display cap to a fixed 25.
            NetManager.inst.opcDispMaxCount = 25;
            m_isPvpField = false;
        }
    }

    /// <summary>
    /// True only on a PvP field when the local team cached in Update is not Neutral and the given
    /// team is Neutral. A null team gives false.
    /// </summary>
    public bool IsSpectator(GameConstants.TeamType? fpc)
    {
        if (m_isPvpField
         && m_playerType != GameConstants.TeamType.Neutral
         && fpc.HasValue
         && fpc == GameConstants.TeamType.Neutral)
        {
            return true;
        }
        return false;
    }

    public void BlackListRegist(int player_No, bool isBlackList)
    {
        // Stops at the first controller with the player number, so any duplicates keep their old
        // flag.
        for (int i = 0; i < opcList.Count; i++)
        {
            FieldPlayerController opc = opcList[i];
            if (player_No == opc.fieldPlayer.playerNo)
            {
                opc.IsBlackList = isBlackList;
                break;
            }
        }
    }

    public void SetBlackListEffectRender(bool render)
    {
        for (int i = 0; i < opcList.Count; i++)
        {
            FieldPlayerController opc = opcList[i];
            // Only controllers flagged IsBlackListResist are touched.
            if (opc.IsBlackListResist)
            {
                opc.SetEffectRender( render );
            }
        }
    }

    public void UpdateLifeBarPanel(bool updateName, bool updateIcon)
    {
        // Forwards both flags to each controller's life bar.
        for (int i = 0; i < opcList.Count; i++)
        {
            opcList[i].LifeBarUpdate(updateName, updateIcon);
        }
    }

    public void SetRenderQueue(int queue)
    {
        for (int i = opcList.Count - 1; i >= 0; i--)
        {
            FieldPlayerController opc = opcList[i];
            // Skips destroyed entries still in the list between existence checks.
            if( null == opc )
                continue;
            opc.SetRenderQueue(queue);
        }
    }

    public void ResetRenderQueue()
    {
        for (int i = opcList.Count - 1; i >= 0; i--)
        {
            FieldPlayerController opc = opcList[i];
            // Same null skip as SetRenderQueue.
            if( null == opc )
                continue;
            opc.ResetRenderQueue();
        }
    }
}
