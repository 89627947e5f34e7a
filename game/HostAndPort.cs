/*
 * One address of the game server.
 */
public struct HostAndPort
{
    public string host;
    public int port;

    public HostAndPort(string host, int port)
    {
        this.host = host;
        this.port = port;
    }

    public override string ToString()
    {
        return host + ":" + port;
    }
}
