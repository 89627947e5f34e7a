// Stand-in for the game's server: the monsters and portals of the fields. Each field (and channel; a room's map: its field's) has the monsters that
// the client's FieldMonsterData places there (at the row's pos_x, pos_z), with the HP of their MonsterData row.
// A character that steps into a field is told where the living ones stand (then asks who sits in each seat:
// MobInfo); its skill's hits (HitAttack) take HP off a monster, and everyone in the field hears the new HP
// (HitSkill). A monster whose HP is gone stays down until a character next steps into its field. A skill a
// character uses (InvokeSkill) is shown to the others in its field.
// A character that walks into a portal (FieldPortalData: its spot and the FieldEntranceData it leads to) is moved there.
using System;
using System.Collections.Generic;

partial class GameState
{
    public class Mob
    {
        public SeatNo seat;
        public Monster monster;
        public int hp;
        public UnityEngine.Vector3 position;
    }

    /// <summary>A row of the shipped FieldMonsterData as the server reads it (where the monster stands).</summary>
    public class FieldMonsterRow
    {
        public int field_no;
        public int monster_no;
        public float pos_x;
        public float pos_z;
    }

    public class FieldMonsterRows : DatTable<FieldMonsterRow>
    {
        public FieldMonsterRows() : base("FieldMonsterData") { }
    }

    /// <summary>A row of the shipped FieldPortalData as the server reads it: where the portal stands in its
    /// field and the entrance (FieldEntranceData) it leads to.</summary>
    public class FieldPortalRow
    {
        public int field_no;
        public float pos_x;
        public float pos_z;
        public int to_field_no;
        public byte to_entrance_no;
    }

    public class FieldPortalRows : DatTable<FieldPortalRow>
    {
        public FieldPortalRows() : base("FieldPortalData") { }
    }

    /// <summary>How far from a portal's spot its touch counts.</summary>
    const float PortalReach = 2f;

    /// <summary>Damage of a character's hit: its base, and more for each level.</summary>
    public const int HitDamageBase = 10;
    public const int HitDamagePerLevel = 2;

    readonly Dictionary<string, List<Mob>> mobs = new Dictionary<string, List<Mob>>();

    /// <summary>The monsters of the field and channel the character stands in (made from the data the first time).</summary>
    List<Mob> MobsOf(Character c)
    {
        // the tutorial's map is each character's own
        string key = c.fieldNo + "/" + (c.fieldNo == NetManager.tutorialMapNo ? "c" + c.no : c.channelNo.ToString());
        List<Mob> list;
        if (mobs.TryGetValue(key, out list)) return list;
        list = new List<Mob>();
        foreach (var row in Table<FieldMonsterRows>().elements)
        {
            var monster = Table<MonsterData>().find(row.monster_no);
            if (row.field_no != GeometryOf(c.fieldNo) || monster == null || !HoldsMonsters(c)) continue;
            list.Add(new Mob { seat = list.Count + 1, monster = monster, hp = monster.status_mhp, position = new UnityEngine.Vector3(row.pos_x, 0f, row.pos_z) });
        }
        mobs.Add(key, list);
        return list;
    }

    /// <summary>The character steps into its field: the monsters that were down stand up again, and it sees where each stands.</summary>
    void ShowMobs(Session session, List<ResponsePacket> answers)
    {
        foreach (var mob in MobsOf(session.character))
            if (mob.hp <= 0) mob.hp = mob.monster.status_mhp;
        TellMobs(session, answers);
    }

    /// <summary>Where the living monsters of the character's field stand: told on entry and at each ping, as the
    /// client keeps a monster only while it hears of it (FieldPlayerController.aliveTime).</summary>
    void TellMobs(Session session, List<ResponsePacket> answers)
    {
        if (MonstersWait(session.character)) return;
        foreach (var mob in MobsOf(session.character))
        {
            if (mob.hp <= 0) continue;
            var move = new MoveDetailResponsePacket();
            move.inSeatNumber = mob.seat;
            move.inPos = mob.position;
            move.inRot = UnityEngine.Vector3.zero;
            answers.Add(move);
        }
    }

    /// <summary>Who sits in a monster's seat of the asker's field (null when none does).</summary>
    MobInfoResponsePacket MobInfo(Session session, SeatNo seat)
    {
        if (session.character == null) return null;
        var mob = MobsOf(session.character).Find(m => m.seat == seat);
        if (mob == null) return null;
        var info = new MobInfoResponsePacket();
        info.inSeatNumber = seat;
        info.inMonsterNumber = mob.monster.monster_no;
        info.hp_rate_100 = HpRate(mob);
        info.level = 1;
        info.teamType = GameConstants.TeamType.Monster;
        info.moveSpeed = info.attackSpeed = info.castSpeed = 1f;
        return info;
    }

    static int HpRate(Mob mob)
    {
        return Math.Max(0, mob.hp) * 100 / Math.Max(1, mob.monster.status_mhp);
    }

    /// <summary>The character's hit on a monster of its field: the HP falls, and the field hears it.</summary>
    void On(Session session, HitAttackRequestPacket request, List<ResponsePacket> answers)
    {
        if (session.character == null || HitRival(session, request, answers)) return;
        var mob = MobsOf(session.character).Find(m => m.seat == request.seatId);
        if (mob == null || mob.hp <= 0) return;
        int damage = HitDamageBase + HitDamagePerLevel * session.character.level;
        mob.hp = Math.Max(0, mob.hp - damage);
        if (mob.hp == 0) Defeated(session.character, mob.monster.monster_no);
        if (mob.hp == 0) DropInEvolutionDungeon(session, mob, answers);
        var hit = new HitSkillResponsePacket();
        hit.inDamage = damage;
        hit.inHitHpPercent = HpRate(mob);
        hit.inHitSeatNumber = mob.seat;
        hit.res_owner_seat_no = session.seatNo;
        hit.viewDamage = true;
        answers.Add(hit);
        foreach (var other in Neighbours(session)) other.Push(hit);
        StrikeBack(session, mob, answers);
        if (mob.hp == 0) ClearRoomIfDone(session, answers);
    }

    /// <summary>The character used a skill: the others in its field see it use it.</summary>
    void On(Session session, InvokeSkillRequestPacket request, List<ResponsePacket> answers)
    {
        var invoke = new InvokeSkillResponsePacket();
        invoke.inSeatNumber = session.seatNo;
        invoke.inSkillID = request.skillNo;
        invoke.inPos = new UnityEngine.Vector3(request.x, request.y, request.z);
        invoke.inTarget = new InvokeSkillResponsePacket.Target { x = request.targetX, y = request.targetY, z = request.targetZ };
        foreach (var other in Neighbours(session)) other.Push(invoke);
    }

    /// <summary>The character walked into a portal of its field: it is moved to the portal's entrance (as by
    /// mapchange), and told the touch is done (the client then lets the player move again).</summary>
    void On(Session session, PortalTouchRequestPacket request, List<ResponsePacket> answers)
    {
        if (session.character == null) return;
        var portal = Array.Find(Table<FieldPortalRows>().elements, p => p.field_no == session.character.fieldNo
            && Math.Abs(p.pos_x - request.x) <= PortalReach && Math.Abs(p.pos_z - request.z) <= PortalReach);
        var entrance = portal == null ? null : Table<FieldEntranceData>().find(portal.to_field_no, portal.to_entrance_no);
        if (entrance != null)
        {
            string to = string.Join(" ", entrance.field_no, entrance.position_x, entrance.position_y, entrance.position_z, entrance.angle);
            Command(session, new CommandRequestPacket("mapchange", to, false), answers);
        }
        answers.Add(new PortalTouchResposePacket());
    }
}
