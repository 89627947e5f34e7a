/*
 * A notice that slides in over the screen (a friend application, mail, help, WvW news): its text
 * and kind.
 */
public class ApplyMessage
{
    public enum TYPE
    {
        APPLY,
        MAIL,
        GM_MAIL,
        HELP,
        WvW,
    }

    public class Info
    {
        public string message;
        public TYPE type;

        public Info(string message, TYPE type)
        {
            this.message = message;
            this.type = type;
        }
    }
}
