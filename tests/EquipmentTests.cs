using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Raising equipment at the smith (the NPC of type EQUIP_UPGRADE) through the game's windows against the
// server stand-in, and the rules of the stand-in's upgrade that the windows rest on.
public class EquipmentTests
{
    const string Root = "UI Root (2D)/";

    /// <summary>Gives the character items and money as the debug menu does (the server's debug commands).</summary>
    internal static void Give(int itemNo, int count, int money = 0)
    {
        int held = GameStart.BagCount(itemNo);
        if (money > 0) NetManager.inst.SendPacket(new CommandRequestPacket("cheatMoney", money.ToString(), true), true);
        NetManager.inst.SendPacket(new CommandRequestPacket("cheatItem", itemNo + " " + count, true), true);
        // the server takes the commands in order, some frames later (the items after the gold)
        GameStart.Until(() => count > 0 ? GameStart.BagCount(itemNo) >= held + count : Money >= money, 300, "items given");
    }

    /// <summary>The server's bag of the character.</summary>
    internal static InventoryListResponsePacket.Bag[] Bag
    {
        get { return ((IList)GameStart.Field(GameStart.Characters[0], "bag")).Cast<InventoryListResponsePacket.Bag>().ToArray(); }
    }

    internal static int Money { get { return (int)GameStart.Field(GameStart.Characters[0], "money"); } }

    /// <summary>Sends a request as the game does and waits for its answer.</summary>
    internal static T Exchange<T>(RequestPacket<T> request) where T : ResponsePacket
    {
        T answer = null;
        GameStart.Run(NetManager.inst, Wait(NetManager.inst.ExchangePacket<T>(r => answer = r, request)));
        return answer;
    }

    static IEnumerator Wait(Coroutine c) { yield return c; }

    /// <summary>Taps path once it is there.</summary>
    internal static void TapWhenShown(string path)
    {
        GameStart.Until(() => EngineLoop.FindActive(path) != null, 600, path);
        GameStart.Tap(path);
    }

    /// <summary>Taps the field's NPC of that name and closes its message.</summary>
    internal static void TalkTo(string npc)
    {
        GameStart.TapNpc(npc);
        GameStart.Tap(Root + "OkWindow/Button");
    }

    /// <summary>Puts on the bag's Iron Sword and opens the smith's upgrade of it, up to its materials.</summary>
    static InventoryListResponsePacket.Bag WornSwordsMaterials()
    {
        var sword = Bag.Single(b => b.itemNo == 20001);
        Assert.Equal((int)ServerApiResult.TCP_SUCCEED, Exchange(new EquipPutOnRequestPacket(sword.itemUniqueNo, 3, false)).inResult);
        TalkTo("Smith");
        GameStart.Tap(Root + "UpgradeUISelectMenu/UpgradeButton");
        TapWhenShown(Root + "EQUpgradeSelectWindow/m_ItemList/m_BarRoot/ItemBarBase");
        return sword;
    }

    [Fact]
    public void WornSwordIsUpgradedWithStonesAtTheSmith()
    {
        GameStart.ToField("Smith");
        Give(20001, 1, 5000);
        Give(20003, 5);
        var sword = WornSwordsMaterials();
        var choice = Object.FindObjectOfType<EQUpgradeItemSelectWindow>();
        var ok = (BoxCollider)GameStart.Field(choice, "m_OKButtonColider");
        // nothing chosen yet: the decide button, the one tapped, is switched off and takes no touch
        Assert.False(ok.enabled);
        GameStart.Tap(Root + "EQUpgradeItemSelectWindow/OKButton");
        Assert.Same(ok.gameObject, EngineLoop.Selected);
        EngineLoop.Frames(30);
        Assert.Null(EngineLoop.FindActive(Root + "EQUpgradeCheckWindow"));
        TapWhenShown(Root + "EQUpgradeItemSelectWindow/m_BagBarScrollPanel/m_BarRoot/EQUpgradeItemBar");
        GameStart.Tap(Root + "EQUpgradeCountWindow/OKButton");
        Assert.True(ok.enabled);
        GameStart.Tap(Root + "EQUpgradeItemSelectWindow/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("Upgrade Stone x5"), 300, "confirmation lists the stones");
        Assert.Contains("500 G", GameStart.Screen());
        GameStart.Tap(Root + "EQUpgradeCheckWindow/YesButton");
        TapWhenShown(Root + "EQUpgradeResultWindow/m_OkButton");

        // 500 experience carries the sword from +1 through the level table (100, 150, 200) to +4
        GameStart.Until(() => GameStart.Screen().Contains("Iron Sword+4"), 300, "the list shows the upgraded sword");
        var upgraded = Bag.Single(b => b.itemUniqueNo == sword.itemUniqueNo);
        Assert.Equal(4, upgraded.upgrade_count);
        Assert.Equal(50, upgraded.exp);
        Assert.DoesNotContain(Bag, b => b.itemNo == 20003);
        Assert.Equal(4500, Money);
        // its close button closes the list, as the other windows' do
        GameStart.Tap(Root + "EQUpgradeSelectWindow/CloseButton");
        GameStart.Until(() => EngineLoop.FindActive(Root + "EQUpgradeSelectWindow") == null, 100, "the list closed");
    }

    [Fact]
    public void UpgradeMaterialsShowAWeaponsAndAClothsUniqueValuesAndTheStonesCount()
    {
        GameStart.ToField("Xandra");
        Give(20001, 1);
        Give(20060, 1);
        Give(20002, 1);
        Give(20003, 5);
        WornSwordsMaterials();
        var shown = new System.Func<EQUpgradeItemBar[]>(() => Object.FindObjectsOfType<EQUpgradeItemBar>().Where(b => b.Item.itemNo != 0).ToArray());
        GameStart.Until(() => shown().Length == 3, 300, "the three materials");
        // name, stats and count of each bar: the weapon and the cloth read from the window's unique values
        var bars = shown().ToDictionary(
            b => ((UILabel)GameStart.Field(b, "m_NameLabel")).text,
            b => ((UILabel)GameStart.Field(b, "m_ParamLabel")).text + "|" + ((UILabel)GameStart.Field(b, "m_CountLabel")).text);
        Assert.Equal("+1 ATK 0-0 MATK 0-0|", bars["Knight Sword+1"]);
        Assert.Equal("+1 DEF 5 MDEF 0|", bars["Iron Helm+1"]);
        Assert.Equal("|5", bars["Upgrade Stone"]);
    }

    [Fact]
    public void SwordIsTypeEnhancedAgainstBeastsAndAShortTypeIsRefused()
    {
        GameStart.ToField("Typha");
        Give(20001, 1, 1000);
        Give(20003, 2);
        var sword = Bag.Single(b => b.itemNo == 20001);
        Assert.Equal((int)ServerApiResult.TCP_SUCCEED, Exchange(new EquipPutOnRequestPacket(sword.itemUniqueNo, 3, false)).inResult);
        TalkTo("Smith");
        GameStart.Tap(Root + "UpgradeUISelectMenu/TypeEnhanceButton");
        GameStart.Until(() => Object.FindObjectsOfType<UILabel>().Any(l => l.name.StartsWith("Slot") && l.text == "Iron Sword"), 300, "the worn sword's slot");
        GameStart.Tap(Object.FindObjectsOfType<UILabel>().Single(l => l.name.StartsWith("Slot") && l.text == "Iron Sword").name);

        // the undead type takes a star stone, which the bag lacks: refused before anything is sent
        TapWhenShown("2:NameBar");
        GameStart.Tap(Root + "EquipTypeEnhanceTypeSelectMenu/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("The materials or the gold are short."), 300, "the refusal");
        GameStart.Tap(Root + "OkWindow/Button");

        // the beast type: two stones and half the sword's cost (1000) in gold
        GameStart.Tap("1:NameBar");
        Assert.Contains("Enhance against: Beast", GameStart.Screen());
        GameStart.Tap(Root + "EquipTypeEnhanceTypeSelectMenu/OKButton");
        GameStart.Tap(Root + "EquipTypeEnhanceConfirmMenu/m_OkButton");
        GameStart.Until(() => Bag.Single(b => b.itemUniqueNo == sword.itemUniqueNo).monster_type == 1, 300, "the sword's type");
        Assert.DoesNotContain(Bag, b => b.itemNo == 20003);
        Assert.Equal(500, Money);
        GameStart.Tap(Root + "EquipTypeEnhanceItemSelectMenu/CloseButton");
        GameStart.Until(() => EngineLoop.FindActive(Root + "EquipTypeEnhanceItemSelectMenu") == null, 100, "the slots closed");
    }

    /// <summary>From the smith's evolution button to the evolution menu of the sword (the first bar of the list).</summary>
    static void ToSwordEvolution()
    {
        TalkTo("Smith");
        GameStart.Tap(Root + "UpgradeUISelectMenu/EvolutionButton");
        GameStart.Tap(Root + "EquipEvolutionEquipSelectWindow/m_bar_manager/Bar0");
        GameStart.Tap(Root + "EquipEvolutionItemDetailWindow/m_DecideButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("500G"), 300, "the recipe's cost");
    }

    [Fact]
    public void SwordEvolvesByItsRecipeOnceTheStarStonesAreThere()
    {
        GameStart.ToField("Evolva");
        Give(20001, 1, 1000);
        Give(20004, 1);
        var sword = Bag.Single(b => b.itemNo == 20001);
        // one star stone of the recipe's two: the evolution button takes no touch
        ToSwordEvolution();
        GameStart.Tap(Root + "EquipEvolutionMenu/EvolutionButton");
        Assert.Null(EngineLoop.FindActive(Root + "EquipEvolutionConfirmMenu"));
        GameStart.Tap(Root + "EquipEvolutionMenu/CloseButton");
        GameStart.Tap(Root + "EquipEvolutionEquipSelectWindow/m_close_button_label");
        Give(20004, 1);

        ToSwordEvolution();
        GameStart.Tap(Root + "EquipEvolutionMenu/EvolutionButton");
        GameStart.Tap(Root + "EquipEvolutionConfirmMenu/EvolutionButton");
        GameStart.Until(() => GameStart.Screen().Contains("Lv1 ATK 0-0 MATK 0-0 [Standard]"), 600, "the result shows the steel sword");
        Assert.Contains("Steel Sword", GameStart.Screen());
        GameStart.Tap(Root + "EquipEvolutionResultSuccessMenu/OKButton");
        GameStart.Until(() => EquipEvolutionMenuManager.Inst == null, 600, "the evolution screen closes");
        Assert.Equal(500, Money);
        Assert.Equal(sword.itemUniqueNo, Bag.Single(b => b.itemNo == 20005).itemUniqueNo);
        Assert.DoesNotContain(Bag, b => b.itemNo == 20001 || b.itemNo == 20004);
    }

    /// <summary>From the smith's element button to the stone list of the worn sword's element, the fire stone shown.</summary>
    static void ToStoneList()
    {
        TalkTo("Smith");
        GameStart.Tap(Root + "UpgradeUISelectMenu/ElementGranrButton");
        GameStart.Until(() => GameStart.Screen().Contains("500G"), 300, "the sword's cost");
        GameStart.Tap(Root + "ElementGranrWindow/UsedItemSelectButton");
        GameStart.Until(() => GameStart.Screen().Contains("Gives equipment the fire element."), 300, "the stone's description");
    }

    /// <summary>From the smith's element button to the element of the worn sword with the fire stone chosen.</summary>
    static void ToFireStoneChosen()
    {
        ToStoneList();
        GameStart.Tap(Root + "ElementGranrItemSelectWindow/EnterButton");
        GameStart.Tap(Root + "ElementGranrWindow/GranrButton");
    }

    [Fact]
    public void WornSwordTakesTheFireElementFromAStone()
    {
        GameStart.ToField("Granra");
        Give(20001, 1);
        Give(20007, 1);
        var sword = Bag.Single(b => b.itemNo == 20001);
        Assert.Equal((int)ServerApiResult.TCP_SUCCEED, Exchange(new EquipPutOnRequestPacket(sword.itemUniqueNo, 3, false)).inResult);
        // half the sword's cost (1000) is due and the character has no gold: refused before anything is sent
        ToFireStoneChosen();
        GameStart.Until(() => GameStart.Screen().Contains("Not enough money."), 300, "the refusal");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Tap(Root + "ElementGranrWindow/CloseButton");
        Give(20007, 0, 600);

        ToFireStoneChosen();
        GameStart.Tap(Root + "ElementGranrDialogWindow/GranrButton");
        GameStart.Until(() => GameStart.Screen().Contains("The equipment took the stone's element."), 300, "the element given");
        GameStart.Tap(Root + "OkWindow/Button");
        // the dialog's result closes the element window (and the smith's menu) rather than showing it stale
        GameStart.Until(() => EngineLoop.FindActive(Root + "ElementGranrWindow") == null, 100, "the element window closed");
        Assert.Equal(1, Bag.Single(b => b.itemUniqueNo == sword.itemUniqueNo).element);
        Assert.DoesNotContain(Bag, b => b.itemNo == 20007);
        Assert.Equal(100, Money);

        // the last stone given, the list shows it at 0: its enter and the change button are switched off and take no tap
        ToStoneList();
        GameStart.Tap(Root + "ElementGranrItemSelectWindow/EnterButton");
        Assert.NotNull(EngineLoop.FindActive(Root + "ElementGranrItemSelectWindow"));
        GameStart.Tap(Root + "ElementGranrItemSelectWindow/CloseButton");
        GameStart.Tap(Root + "ElementGranrWindow/GranrButton");
        GameStart.Frames(30);
        Assert.Null(EngineLoop.FindActive(Root + "ElementGranrDialogWindow"));
        Assert.Null(EngineLoop.FindActive(Root + "OkWindow"));
    }

    [Fact]
    public void TheMenderAsksToRepairWithTheDPPotionOrOffersToSellOne()
    {
        GameStart.ToField("Mendel");
        // without the repair item (the settings' ACShopItemIdDungeonPoint) the mender offers its purchase
        TalkTo("Mender");
        GameStart.Until(() => EngineLoop.FindActive(Root + "DungeonRepairItemBuyDialog") != null, 300, "the repair item's purchase");
        Assert.Null(EngineLoop.FindActive(Root + "YesNoWindow"));
        GameStart.Tap(Root + "DungeonRepairItemBuyDialog/CloseButton");
        GameStart.Until(() => UIManager.MainUIVisible, 300, "back in the field");
        Give(50010, 1);
        TalkTo("Mender");
        GameStart.Until(() => GameStart.Screen().Contains("Repair the dungeon with this item?\n\nDP Potion"), 300, "the repair's question");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => EngineLoop.FindActive(Root + "DungeonRepairMenu") == null && UIManager.MainUIVisible, 300, "the menu closed");
    }

    [Fact]
    public void TheEnhancerStrengthensTheWornSwordWithAnElementCrystal()
    {
        GameStart.ToField("Enzo");
        Give(20001, 1);
        Give(20008, 1);
        GameStart.Until(() => GameStart.BagCount(20001) > 0 && GameStart.BagCount(20008) > 0, 300, "the sword and the crystal given");
        var sword = Bag.Single(b => b.itemNo == 20001);
        Assert.Equal((int)ServerApiResult.TCP_SUCCEED, Exchange(new EquipPutOnRequestPacket(sword.itemUniqueNo, 3, false)).inResult);
        TalkTo("Enhancer");
        GameStart.Until(() => GameStart.Screen().Contains("Choose the equipment to strengthen.") && GameStart.Screen().Contains("Iron Sword"), 300, "the worn sword listed");
        GameStart.Tap(Root + "ElementUpgradeWindow/UpgradeButton");
        GameStart.Until(() => GameStart.Screen().Contains("Strengthen Iron Sword with Element Crystal?"), 300, "the question");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("The equipment was strengthened."), 300, "the upgrade");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Until(() => UIManager.MainUIVisible, 300, "back in the field");
        var upgraded = Bag.Single(b => b.itemUniqueNo == sword.itemUniqueNo);
        Assert.Equal(sword.max_atk + 5, upgraded.max_atk);
        Assert.Equal(sword.max_magatk + 5, upgraded.max_magatk);
        Assert.DoesNotContain(Bag, b => b.itemNo == 20008);
        // the crystal used up, the server finds no material, and the enhancer offers nothing
        Assert.Equal(ServerApiResult.SERVER_API_RESULT_VALUE_INVENTORY_OR_EQUIP_NOT_FOUND, Exchange(new WeaponElementStrRequest(sword.itemUniqueNo, 20008)).result);
        TalkTo("Enhancer");
        GameStart.Until(() => UIManager.MainUIVisible, 300, "nothing offered");
        Assert.Null(EngineLoop.FindActive(Root + "ElementUpgradeWindow"));
    }

    const string EquipScreen = Root + "EquipSetPartsController/";

    /// <summary>From the main menu's equipment screen: taps the n-th bar of the bag's weapons and clothing and its
    /// change (put on, or take off when worn), and answers yes.</summary>
    static void ChangeFromTheMenu(int n)
    {
        TapWhenShown(EquipScreen + "m_SelectWindow/m_BarRoot/ItemBarBase#" + n);
        GameStart.Tap(EquipScreen + "m_ChangeWindow/OKButton");
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
    }

    /// <summary>Closes the change's result, waits for the list again with the n-th bar marked worn or not.</summary>
    static void ListedAs(int n, bool worn)
    {
        TapWhenShown(Root + "OKWindow/OKButton");
        GameStart.Until(() => EngineLoop.FindActive(EquipScreen + "m_SelectWindow/m_BarRoot/ItemBarBase#" + n) is GameObject bar
            && bar.GetComponent<ItemBarBase>().Emark.enabled == worn, 300, "bar " + n + " listed again");
    }

    static long Worn(ItemElement.ClothingPosition slot) { return ((long[])GameStart.Field(GameStart.Characters[0], "equipUids"))[(int)slot]; }

    [Fact]
    public void SwordPutOnFromTheMenuIsTheSmithsToUpgrade()
    {
        GameStart.ToField("Egon");
        Give(20001, 1);
        Give(20002, 1);
        Give(20060, 1);
        Give(10007, 1);
        var sword = Bag.Single(b => b.itemNo == 20001);
        var helm = Bag.Single(b => b.itemNo == 20002);
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnEquip");
        ChangeFromTheMenu(1);
        GameStart.Until(() => GameStart.Screen().Contains("The equipment was put on."), 300, "the sword put on");
        ListedAs(1, true);
        Assert.Equal(sword.itemUniqueNo, Worn(ItemElement.ClothingPosition.WEAPON));
        // the helm put on, then taken off
        ChangeFromTheMenu(2);
        ListedAs(2, true);
        Assert.Equal(helm.itemUniqueNo, Worn(ItemElement.ClothingPosition.HEAD));
        ChangeFromTheMenu(2);
        GameStart.Until(() => GameStart.Screen().Contains("The equipment was taken off."), 300, "the helm taken off");
        ListedAs(2, false);
        Assert.Equal(0, Worn(ItemElement.ClothingPosition.HEAD));
        // the ring, an accessory, put on and taken off the same way
        ChangeFromTheMenu(4);
        ListedAs(4, true);
        ChangeFromTheMenu(4);
        ListedAs(4, false);
        // the knight sword is for level 30: refused with the reason
        ChangeFromTheMenu(3);
        GameStart.Until(() => GameStart.Screen().Contains("Your level is too low for it."), 300, "the level reason");
        GameStart.Tap(Root + "EquipFailureWindow/OKButton");
        Assert.Equal(sword.itemUniqueNo, Worn(ItemElement.ClothingPosition.WEAPON));
        GameStart.Tap(EquipScreen + "m_SelectWindow/CloseButton");
        GameStart.Until(() => UIManager.MainUIVisible, 300, "back in the field");

        TalkTo("Smith");
        GameStart.Tap(Root + "UpgradeUISelectMenu/UpgradeButton");
        GameStart.Until(() => GameStart.Screen().Contains("Iron Sword"), 300, "the smith lists the worn sword");
    }

    /// <summary>The smith's arousal of the worn weapon (the menu's first bar).</summary>
    static void ArouseWornWeapon()
    {
        TalkTo("Smith");
        GameStart.Tap(Root + "UpgradeUISelectMenu/ArousalButton");
        GameStart.Tap(Root + "EquipArousalSelectMenu/m_ScrollBarPanel/m_BarRoot/ItemBarBase_0");
        GameStart.Tap(Root + "EquipArousalSelectMenu/ArousalButton");
    }

    [Fact]
    public void RuneSwordAtItsUpgradeMaximumIsArousedWithSixStones()
    {
        GameStart.ToField("Elke");
        Give(20001, 1);
        Give(20061, 1);
        Give(20062, 7);
        var rune = Bag.Single(b => b.itemNo == 20061);
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnEquip");
        ChangeFromTheMenu(1);
        ListedAs(1, true);
        GameStart.Tap(EquipScreen + "m_SelectWindow/CloseButton");
        // the iron sword is below its upgrade maximum (10): refused, nothing sent
        ArouseWornWeapon();
        GameStart.Until(() => GameStart.Screen().Contains("cannot be aroused before it is upgraded"), 300, "the refusal");
        GameStart.Tap(Root + "OkWindow/Button");
        Assert.Null(EngineLoop.FindActive(Root + "YesNoWindow"));
        GameStart.Tap(Root + "EquipArousalSelectMenu/CloseButton");
        GameStart.Tap(Root + "UpgradeUISelectMenu/CloseButton");

        // the rune sword is at its maximum (1) from the start: six of the seven stones arouse it
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnEquip");
        ChangeFromTheMenu(2);
        ListedAs(2, true);
        GameStart.Tap(EquipScreen + "m_SelectWindow/CloseButton");
        ArouseWornWeapon();
        GameStart.Tap(Root + "YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("+1"), 300, "the sword aroused");
        GameStart.Tap(Root + "OkWindow/Button");
        Assert.Equal((byte?)1, Bag.Single(b => b.itemUniqueNo == rune.itemUniqueNo).arousal_count);
        Assert.Equal(1, GameStart.BagCount(20062));
    }

    [Fact]
    public void TheEnhancerOffersNothingWhenNothingIsWorn()
    {
        GameStart.ToField("Edda");
        Give(20008, 1);
        TalkTo("Enhancer");
        GameStart.Until(() => UIManager.MainUIVisible, 300, "nothing offered");
        Assert.Null(EngineLoop.FindActive(Root + "ElementUpgradeWindow"));
        Assert.Equal(1, GameStart.BagCount(20008));
    }

    [Fact]
    public void TheCrafterMakesTwoIronSwordsFromOneRecipeAndRefusesAThirdWithAStoneShort()
    {
        GameStart.ToField("Cato");
        Give(20003, 5, 1000);
        TalkTo("Crafter");
        GameStart.Until(() => CreateWindowManager.m_inst != null && CreateWindowManager.m_inst.LoadEndFlag && GameStart.Screen().Contains("Weapons"), 300, "the categories");
        GameStart.Tap(Root + "CreateCategoryWindow/EnterButton");
        GameStart.Until(() => GameStart.Screen().Contains("Upgrade Stone 5/2"), 300, "the recipe's materials");
        GameStart.Tap(Root + "CreateItemSelectWindow/m_EnterButton");
        GameStart.Until(() => GameStart.Screen().Contains("Iron Sword was made."), 300, "the first sword");
        // one more: the same recipe again
        GameStart.Tap(Root + "CreateSuccessWindow/m_OneMoreButton");
        GameStart.Until(() => GameStart.BagCount(20001) == 2 && EngineLoop.FindActive(Root + "CreateSuccessWindow") != null, 300, "the second sword");
        Assert.Equal(800, Money);
        // closed, the categories are read again; one stone is short of the recipe: said, nothing sent
        GameStart.Tap(Root + "CreateSuccessWindow/m_OkButton");
        GameStart.Until(() => CreateWindowManager.m_inst.LoadEndFlag && EngineLoop.FindActive(Root + "CreateCategoryWindow") != null, 300, "the categories again");
        GameStart.Tap(Root + "CreateCategoryWindow/EnterButton");
        GameStart.Until(() => GameStart.Screen().Contains("Upgrade Stone 1/2"), 300, "one stone left");
        GameStart.Tap(Root + "CreateItemSelectWindow/m_EnterButton");
        GameStart.Until(() => GameStart.Screen().Contains("The materials or the gold are short."), 300, "the refusal");
        // the server refuses it too and takes nothing
        var stone = Bag.Single(b => b.itemNo == 20003);
        Assert.Equal(ServerApiResult.FAILED, Exchange(new CreatinRequest(CreatinRequest.CreationMode.NPC, 20201, new[] { stone.itemUniqueNo }, new MinimumItemInfo[0], false, new int[0])).result);
        Assert.Equal(1, GameStart.BagCount(20003));
        Assert.Equal(2, GameStart.BagCount(20001));
        Assert.Equal(800, Money);
    }
}
