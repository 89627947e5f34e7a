/*
 * One entry of the server list in the client's settings file (AvabelSetting.ServerInfoList):
 * where the game server and its resources are. currentServerInfo is the one in use. The server
 * mapping is not in the file: CommonApi.UpdateServerMappingTask builds it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class ServerInfo
{
    public static ServerInfo currentServerInfo { get; set; }

    public int serverGroupNo;
    public int worldNo;
    public string host;
    public int port;
    public string proxyWebSiteCode;
    public string datFileName;
    public string ResourceServerUrl;
    public string ResourceServerXmlUrl;
    [XmlIgnore]
    public ServerMappingInfoList serverMappingInfoList = new ServerMappingInfoList();

    [XmlIgnore]
    public HostAndPort ProxyGameServerHostPort
    {
        get
        {
            var hostS = serverMappingInfoList.FindAll(info => info.isProxy);
            return hostS.Count > 0 ? new HostAndPort(hostS[0].host, hostS[0].port) : new HostAndPort(host, port);
        }
    }

    /// <summary>ワールド選択で選んだサーバーグループを現在のサーバーにする</summary>
    public static void OverwriteCurrentServerInfoFromWorldSelectMenu(int serverGroupNo, List<ServerInfo> serverInfoList)
    {
        var found = serverInfoList.Find(info => info.serverGroupNo == serverGroupNo);
        if (found != null)
        {
            currentServerInfo = found;
        }
    }
}
