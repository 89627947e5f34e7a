// Stand-in for the XignCode anti-cheat SDK: no checks run; it keeps the user info it is given.
public class XignCode
{
    public static XignCode Instance { get; } = new XignCode();

    public string UserInfo { get; private set; }

    public void SetUserInfoToXigncode(string userInfo) { UserInfo = userInfo; }
}
