/*
 * One server of a server group: its address, and whether it is reached through a proxy.
 */
public class ServerMappingInfo
{
    public int serverGroupNo;
    public string host;
    public int port;
    public bool isProxy;

    public ServerMappingInfo(int serverGroupNo, string host, int port, bool isProxy)
    {
        this.serverGroupNo = serverGroupNo;
        this.host = host;
        this.port = port;
        this.isProxy = isProxy;
    }
}
