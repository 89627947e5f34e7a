// Stand-in for the game's server: the login bonus. The first login of a day (the server's date) counts a login day
// and gives that day's bonuses into the bag: the everyday bonus (the constant EverydayLoginBonus, one item a day of
// a week, counted over days logged in one after another) and the total bonus (the login bonus table's row of the
// count of login days, the calendar starting again after its last day). Another login the same day gives nothing.
// A character back after a week or more away is welcomed back once, before the day's bonus counts its login.
// The bonus runs while the server holds its campaign (started with the argument "loginbonus"); without it a login
// gets nothing and counts no day.
using System;
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    /// <summary>A character's login days: the last day it got its bonus, the days in a row and all the days.</summary>
    public class LoginDays
    {
        public DateTime lastDay;
        public int chainDays;
        public int totalDays;
        public DateTime welcomedDay;
    }

    /// <summary>Days away after which a login is welcomed back.</summary>
    public const int ComeBackDays = 7;

    readonly Dictionary<int, LoginDays> logins = new Dictionary<int, LoginDays>();

    /// <summary>Whether the login bonus campaign runs; a test may switch it.</summary>
    public bool loginBonusCampaign;

    /// <summary>The server's date; a test may move it.</summary>
    public DateTime today = DateTime.Today;

    LoginDays LoginOf(Character c)
    {
        return StateOf(logins, c);
    }

    /// <summary>The next welcome-back message of this login (one at most); a failure ends the client's asking.</summary>
    void On(Session session, ComeBackCheckRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new ComeBackCheckResponsePacket { result = ServerApiResult.FAILED };
        var c = session.character;
        var d = c == null ? null : LoginOf(c);
        if (d != null && d.lastDay != default(DateTime) && (today - d.lastDay).TotalDays >= ComeBackDays && d.welcomedDay != today)
        {
            d.welcomedDay = today;
            response.result = ServerApiResult.SERVER_CODE_SUCCESS;
            response.message = "Welcome back, " + c.name + "! It has been " + (int)(today - d.lastDay).TotalDays + " days.";
        }
        answers.Add(response);
    }

    void On(Session session, LoginBonusGetRequestPacket request, List<ResponsePacket> answers)
    {
        var response = new LoginBonusGetResponsePacket
        {
            dailyLoginBonusInfo = new LoginBonusGetResponsePacket.DailyLoginBonusInfo(),
            totalLoginBonusInfo = new LoginBonusGetResponsePacket.TotalLoginBonusInfo(),
        };
        var c = loginBonusCampaign ? session.character : null;
        if (c != null)
        {
            var d = LoginOf(c);
            if (d.lastDay != today)
            {
                d.chainDays = d.lastDay == today.AddDays(-1) ? d.chainDays + 1 : 1;
                d.totalDays++;
                d.lastDay = today;
                int everyday = Table<ConstData>().GetEverydayLoginBonus((d.chainDays - 1) % GameConstants.LOGIN_DATE_SEVEN + 1);
                if (everyday != 0)
                {
                    AddItem(c, everyday, 1);
                    response.dailyLoginBonusInfo.isGetBonus = true;
                }
                var calendar = Table<LoginBonussData>();
                var last = calendar.getFinalDay();
                var total = last == null ? null : calendar.find((d.totalDays - 1) % last.day + 1);
                if (total != null && total.item_no != 0)
                {
                    AddItem(c, total.item_no, total.item_num);
                    response.totalLoginBonusInfo.isGetBonus = true;
                }
            }
            response.dailyLoginBonusInfo.chainGainCount = d.chainDays;
            response.totalLoginBonusInfo.chainGainCount = d.totalDays;
        }
        answers.Add(response);
        if (c != null) CheckAchievements(session);
    }
}
