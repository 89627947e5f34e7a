using System;
using System.Collections.Generic;
using System.Linq;

public class AccountInfo
{
    public static void SetGarnorexToken(string a0) {  }
    public static string default_garnorex_id;
    public static string default_garnorex_token;
    public static AccountInfo inst;
    public bool is_charged_course;
    public string token;
    public string unique_id;
    public int user_course_types;
}
