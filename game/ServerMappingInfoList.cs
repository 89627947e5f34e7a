/*
 * The servers of a server group; the title (login) hosts are taken from it.
 */
using System.Collections.Generic;

public class ServerMappingInfoList : List<ServerMappingInfo>
{
    public ServerMappingInfoList()
    {
    }

    public ServerMappingInfoList(IEnumerable<ServerMappingInfo> infoS) : base(infoS)
    {
    }

    /// <summary>
    /// ログインに使うホスト一覧。excludeProxyならプロキシ経由以外を返す（無ければ全部）
    /// </summary>
    public HostAndPort[] GetTitleServerHostArray(bool excludeProxy)
    {
        var infoS = excludeProxy ? FindAll(info => !info.isProxy) : this;
        if (infoS.Count == 0) infoS = this;
        return infoS.ConvertAll(info => new HostAndPort(info.host, info.port)).ToArray();
    }
}
