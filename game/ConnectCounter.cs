/*
 * Counts the requests in flight that show the connecting dialog: the dialog appears with the
 * first and goes away with the last.
 */
public class ConnectCounter
{
    static ConnectCounter s_Instance;

    public int Count { get; private set; }

    public static ConnectCounter GetInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = new ConnectCounter();
        }
        return s_Instance;
    }

    public void PlusCount()
    {
        if (Count++ == 0)
        {
            CommonUtilBase.CreateConnectDialog();
        }
    }

    public void MinusCount()
    {
        if (Count == 0)
        {
            return;
        }
        if (--Count == 0)
        {
            CommonUtilBase.DeleteConnectDialog();
        }
    }
}
