// Stand-in for the game's server: the beginners' tutorial. A character's tutorial is complete once it chooses its home
// (ChangeHome, as the tutorial's exit does; Records.tutorialCleared), which the login's answer tells. The tutorial's map
// is each character's own, and its monster is the one the tutorial pops (TUTORIAL_SPECIAL PopMob: the monster, its
// level and where it stands), in place of the one before, which leaves the field.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

partial class GameState
{
    /// <summary>ChangeHome FIELD ENTRANCE: the field becomes the character's home, which completes its tutorial.</summary>
    string[] CommandChangeHome(Session session, string[] args)
    {
        bool known = session.character != null && args.Length > 0 && Table<FieldData>().find(int.Parse(args[0], CultureInfo.InvariantCulture)) != null;
        if (known) RecordsOf(session.character).tutorialCleared = true;
        return new[] { ((int)(known ? ServerApiResult.RESULT_SUCCESS : ServerApiResult.FAILED)).ToString(CultureInfo.InvariantCulture) };
    }

    void On(Session session, TutorialSpecialRequest request, List<ResponsePacket> answers)
    {
        var args = (request.args ?? string.Empty).Split(' ');
        var monster = request.command == "PopMob" && session.character != null ? Table<MonsterData>().find(int.Parse(args[0], CultureInfo.InvariantCulture)) : null;
        if (monster != null)
        {
            var mobs = MobsOf(session.character);
            int seat = mobs.Count == 0 ? 1 : mobs.Max(m => (int)m.seat) + 1;
            var at = new UnityEngine.Vector3(float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture), float.Parse(args[4], CultureInfo.InvariantCulture));
            // the one before leaves the field
            foreach (var gone in mobs) answers.Add(new MobfieldOutResponse { seatId = gone.seat });
            mobs.Clear();
            mobs.Add(new Mob { seat = seat, monster = monster, hp = monster.status_mhp, position = at });
            TellMobs(session, answers);
        }
        answers.Add(new TutorialSpecialResponsePacket { result = monster != null ? ServerApiResult.RESULT_SUCCESS : ServerApiResult.FAILED });
    }
}
