/*
 * The tech battle room, played as a challenge dungeon's (CDgnController): the monsters killed (by all and by the
 * player) and left, and the rewards the server announces. instance is the room being played.
 */
using System.Collections.Generic;

public class TechBattleRoomController : CDgnController
{
    public static TechBattleRoomController instance;

    public override RoomType roomType
    {
        get { return RoomType.TechBattle; }
    }

    public int MobKillCount;
    public int MobMyKillCount;
    public int MobRemainCount;
    /// <summary>Rewards announced: item, amount and where it goes.</summary>
    public readonly List<KeyValuePair<InventoryType, MinimumItemInfo>> rewardItems = new List<KeyValuePair<InventoryType, MinimumItemInfo>>();

    public void AddRewardItem(int itemNo, int amount, InventoryType inventory)
    {
        MinimumItemInfo item = new MinimumItemInfo();
        item.item_no = itemNo;
        item.item_amount = amount;
        rewardItems.Add(new KeyValuePair<InventoryType, MinimumItemInfo>(inventory, item));
    }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }
}
