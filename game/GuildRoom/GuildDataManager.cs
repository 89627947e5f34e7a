/*
 * Fetches guild info from the server and gives the caller a GuildInfo that holds only the delivery
 * point, as gp; member data is ignored. The PlusCount before the request pairs with the MinusCount
 * in the callback.
 */
namespace GuildRoom
{

    public class GuildDataManager : IGuildDataManager
    {

        public GuildDataManager()
        {
        }

        public UnityEngine.Coroutine GetGuildInfo(System.Action<GuildInfo> dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            return CommonApi.GetGuildInfoStart((guild_info, member_infos) =>
            {
                ConnectCounter.GetInstance().MinusCount();

                GuildInfo info = new GuildInfo();
                info.gp = guild_info.deliveryPoint;

                dst(info);
            }, 0, false);
        }

    }

}
