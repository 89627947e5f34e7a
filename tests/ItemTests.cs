using System.Linq;
using UnityEngine;
using Xunit;

// Job 20: items, from the main menu's item use and item destroy bag and the item finder of the equipment upgrade, through
// the game's windows against the server stand-in.
public class ItemTests
{
    const string Root = "UI Root (2D)/";
    const int Stone = 20003;

    [Fact]
    public void ThreeOfFiveStonesAreThrownAwayFromTheBag()
    {
        GameStart.ToField("Dumpy");
        EquipmentTests.Give(Stone, 5);
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnItemDestroy");
        GameStart.Until(() => GameStart.Screen().Contains("Gives equipment upgrade experience."), 300, "the stone's details");
        // the count starts at the whole stack and goes down to three
        GameStart.Tap(Root + "IndividualItemDestroyDetailWindow/m_CountInput/m_DownArrow");
        GameStart.Tap(Root + "IndividualItemDestroyDetailWindow/m_CountInput/m_DownArrow");
        GameStart.Tap(Root + "IndividualItemDestroyDetailWindow/DestroyButton");
        GameStart.Until(() => GameStart.Screen().Contains("Throw away Upgrade Stone x 3?"), 300, "the confirmation");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.BagCount(Stone) == 2, 300, "two stones left");
        // thrown away below the bag's limits, the window closes back to the field (its result is the choice window's)
        GameStart.Until(() => EngineLoop.FindActive(Root + "IndividualItemDestroyBagWindow") == null && UIManager.MainUIVisible, 300, "back in the field");
    }

    [Fact]
    public void ARareStoneIsFoundValuableAndAskedForBeforeTheUpgradeUsesIt()
    {
        GameStart.ToField("Starry");
        EquipmentTests.Give(20001, 1, 5000);
        EquipmentTests.Give(20004, 1);
        var sword = EquipmentTests.Bag.Single(b => b.itemNo == 20001);
        Assert.Equal((int)ServerApiResult.TCP_SUCCEED, EquipmentTests.Exchange(new EquipPutOnRequestPacket(sword.itemUniqueNo, 3, false)).inResult);
        EquipmentTests.TalkTo("Smith");
        GameStart.Tap(Root + "UpgradeUISelectMenu/UpgradeButton");
        EquipmentTests.TapWhenShown(Root + "EQUpgradeSelectWindow/m_ItemList/m_BarRoot/ItemBarBase");
        EquipmentTests.TapWhenShown(Root + "EQUpgradeItemSelectWindow/m_BagBarScrollPanel/m_BarRoot/EQUpgradeItemBar");
        GameStart.Tap(Root + "EQUpgradeCountWindow/OKButton");
        GameStart.Tap(Root + "EQUpgradeItemSelectWindow/OKButton");
        GameStart.Tap(Root + "EQUpgradeCheckWindow/YesButton");
        // the item finder's rarity rule (3 and up) finds the star stone; cancelled, nothing is spent
        GameStart.Until(() => GameStart.Screen().Contains("Star Stone x1"), 300, "the valuable item confirmation");
        GameStart.Tap("ValuableItemConfirmationWindow/CancelButton");
        GameStart.Until(() => EngineLoop.FindActive(Root + "EQUpgradeItemSelectWindow") != null, 300, "back to the materials");
        Assert.Equal(1, GameStart.BagCount(20004));
        GameStart.Tap(Root + "EQUpgradeItemSelectWindow/OKButton");
        GameStart.Tap(Root + "EQUpgradeCheckWindow/YesButton");
        GameStart.Tap("ValuableItemConfirmationWindow/OKButton");
        EquipmentTests.TapWhenShown(Root + "EQUpgradeResultWindow/m_OkButton");
        // 300 experience carries the sword from +1 to +3
        GameStart.Until(() => GameStart.BagCount(20004) == 0, 300, "the stone used");
        Assert.Equal(3, EquipmentTests.Bag.Single(b => b.itemUniqueNo == sword.itemUniqueNo).upgrade_count);
    }

    [Fact]
    public void ThreeOfFivePotionsAreUsedAtOnceFromTheMainMenu()
    {
        GameStart.ToField("Quaffer");
        EquipmentTests.Give(10001, 5);
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnItemUse");
        GameStart.Until(() => GameStart.Screen().Contains("How many will you use?") && GameStart.Screen().Contains("Potion"), 300, "the use window");
        GameStart.Tap(Root + "ItemMultiUseWindow/m_CountInput/m_DownArrow");
        GameStart.Tap(Root + "ItemMultiUseWindow/m_CountInput/m_DownArrow");
        GameStart.Tap(Root + "ItemMultiUseWindow/UseButton");
        GameStart.Until(() => GameStart.Screen().Contains("Use 「Potion × 3」?"), 300, "the confirmation");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.BagCount(10001) == 2, 300, "two potions left");
        GameStart.Until(() => EngineLoop.FindActive(Root + "ItemMultiUseWindow") == null && UIManager.MainUIVisible, 300, "back in the field");
        // a stack not in the bag is not found
        Assert.Equal(InventoryUseResponsePacket.Result.TargetNotFound, EquipmentTests.Exchange(new InventoryUseRequestPacket(12345)).inResult);
    }
}
