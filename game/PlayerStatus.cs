/*
 * Holds a player's character stats as received in ChrStatResponsePacket and notifies listeners
 * when they change. Packets are copied in by UpdateStatus or SetStatus, which share the private
 * Set and differ only in the bool passed to onStatusUpdate. The hp and sp setters fire the same
 * event with false for single-value changes, while maxHp and maxSp change without an event.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerStatus
{
    public int charaNo;
    public byte featureNo;
    public int itemCapacity;
    public int money;
    public long experience;
    public long needExperience;
    public short level;
    public int jobExperience;
    public int needJobExperience;
    public short jobLevel;
    public short statusPoint;
    private int hp_;
    private int sp_;
    private int maxHp_;
    private int maxSp_;
    public short statusStr;
    public short statusInt;
    public short statusVit;
    public short statusMen;
    public short statusDex;
    public short statusMinAtk;
    public short statusMaxAtk;
    public short statusMinMAtk;
    public short statusMaxMAtk;
    public short statusAddDef;
    public short statusMulDef;
    public short statusAddMDef;
    public short statusMulMDef;
    public short statusHit;
    public byte atkElementNo;
    public byte defElementNo;
    public short correctStr;
    public short correctInt;
    public short correctVit;
    public short correctMen;
    public short correctDex;
    public int weight;
    public int maxWeight;
    public int reincarnationCount;

    private int wvw_rank_id;
    private int inspection = 0;

    /// <summary>
    /// Listeners receive this instance and a flag that is true only when the change came through
    /// SetStatus.
    /// </summary>
    private UpdateEvent _onStatusUpdate = new UpdateEvent();
    public UpdateEvent onStatusUpdate { get { return _onStatusUpdate; } }

    public int hp
    {
        get { return hp_; }
        set
        {
            // Clamps to the range 0..maxHp using the current max. With maxHp 500, setting 620
            // stores 500 and setting -30 stores 0, so set maxHp first when both change.
            hp_ = Mathf.Clamp(value, 0, maxHp);
            onStatusUpdate.Invoke(this, false);
        }
    }

    public int sp
    {
        get { return sp_; }
        set
        {
            // Unlike hp, sp is stored without clamping against maxSp.
            sp_ = value;
            onStatusUpdate.Invoke(this, false);
        }
    }

    public int maxHp
    {
        get { return maxHp_; }
        set
        {
            // Raises no event and does not re-clamp hp, so lowering the max can leave hp above it
            // until hp is set again.
            maxHp_ = value;
        }
    }

    public int maxSp
    {
        get { return maxSp_; }
        set
        {
            maxSp_ = value;
        }
    }

    /** ワールド対戦ランク 表示用*/
    public int WvWRankId
    {
        get
        {
            return wvw_rank_id;
        }
    }

    public int Inspection
    {
        get { return inspection; }
        set { inspection = value; }
    }

    /** WvWランクIDの登録に成功したらtrue*/
    public bool SetWvWRankId(int wvw_rank_id)
    {
        // Only ids that exist in the global rank data are stored. Otherwise the previous id stays
        // and the method returns false.
        if (GlobalResources.GLOBAL_RESOURCES.wvwRankData.IsExist(wvw_rank_id))
        {
            this.wvw_rank_id = wvw_rank_id;
            return true;
        }
        return false;
    }

    public void UpdateStatus(ChrStatResponsePacket packet)
    {
        Set(packet);
        onStatusUpdate.Invoke(this, false);
    }

    public void SetStatus(ChrStatResponsePacket packet)
    {
        Set(packet);
        onStatusUpdate.Invoke(this, true);
    }

    private void Set(ChrStatResponsePacket packet)
    {
        featureNo = packet.inJobNo;
        money = packet.inHaveMoney;
        experience = packet.inNowExp;
        needExperience = packet.inNeedExp;
        level = packet.inBaseLv;
        jobExperience = packet.inJobNowExp;
        needJobExperience = packet.inJobNeedExp;
        jobLevel = packet.inJobLv;
        statusPoint = packet.inStatPt;
        // Writes the backing fields directly, so no per-field event fires and hp is taken as sent,
        // without the clamp. The caller raises a single event after Set returns.
        hp_ = packet.inHP;
        sp_ = packet.inSP;
        maxHp = packet.inMaxHP;
        maxSp = packet.inMaxSP;
        statusStr = packet.inBaseSTR;
        statusInt = packet.inBaseINT;
        statusVit = packet.inBaseVIT;
        statusMen = packet.inBaseMEN;
        statusDex = packet.inBaseDEX;
        statusMinAtk = packet.inMinATK;
        statusMaxAtk = packet.inMaxATK;
        statusMinMAtk = packet.inMinMATK;
        statusMaxMAtk = packet.inMaxMATK;
        statusAddDef = packet.inAddPhysicDEF;
        statusMulDef = packet.inMultiplePhysicDEF;
        statusAddMDef = packet.inAddMagicDEF;
        statusMulMDef = packet.inMultipleMagicDEF;
        statusHit = packet.inHIT;
        atkElementNo = packet.inATKAttributeNo;
        defElementNo = packet.inDEFAttributeNo;
        correctStr = packet.inRevisionSTR;
        correctInt = packet.inRevisionINT;
        correctVit = packet.inRevisionVIT;
        correctMen = packet.inRevisionMEN;
        correctDex = packet.inRevisionDEX;
        weight = packet.inNowWeight;
        maxWeight = packet.inMaxWeight;
        reincarnationCount = packet.inReincarnationCount;
        // An unknown rank id is ignored and the old one is kept, because the result is not
        // checked.
        SetWvWRankId(packet.RankId);
        inspection = packet.Inspection;
    }

	public class UpdateEvent : UnityEvent<PlayerStatus, bool>
	{
		
	}
}
