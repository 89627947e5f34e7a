/*
 * Keeps bag and garage uids and amounts apart, matching the fields of GuildRoom.IShortenManager.
 * shortage_amount is the only read-only member.
 */
using UnityEngine;
namespace GuildRoomField
{
    /// <summary>
    /// 選択した時短アイテムのステータスを保持
    /// </summary>
    public interface ISelectShorteningItemManager
    {
        int item_id { get; set; }
        long uid_bag { get; set; }
        long uid_garage { get; set; }
        int amount_bag { get; set; }
        int amount_garage { get; set; }
        int shortage_amount { get; }
        int use_amount { get; set; }
    }
}
