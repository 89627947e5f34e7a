using System;
using System.Collections.Generic;
using System.Linq;

public class AccountInfo
{
    public static string default_garnorex_id;
    public static string default_garnorex_token;
    public bool is_charged_course;
    public string token;
    public string unique_id;
    public int user_course_types;
    /// <summary>The account of this device; filled by the sign-in.</summary>
    public static AccountInfo inst = new AccountInfo();

    /// <summary>A new account info (NetManager makes one as it starts) is of the signed-in account: it takes the
    /// default id and token that the sign-in left.</summary>
    public AccountInfo()
    {
        unique_id = default_garnorex_id;
        token = default_garnorex_token;
    }

    /// <summary>Takes a new sign-in token for the account.</summary>
    public static void SetGarnorexToken(string token)
    {
        default_garnorex_token = token;
        inst.token = token;
    }
}
