/*
 * facility_id and kind are settable, while level is read-only.
 */
using UnityEngine;
namespace GuildRoomField
{
    /// <summary>
    /// ステータス画面用
    /// 施設・生産枠情報持っておく
    /// </summary>
    public interface IStatusManager
    {
        int facility_id { get; set; }
        int kind { get; set; }
        int level { get; }
    }
}
