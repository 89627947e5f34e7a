/*
 * A notice that an achievement was reached: its text and the achievement's number.
 */
public class AchieveMessage
{
    public class Info
    {
        public string message;
        public int achieveNo;

        public Info(string message, int achieveNo)
        {
            this.message = message;
            this.achieveNo = achieveNo;
        }
    }
}
