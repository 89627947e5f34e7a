using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Pets, from the main menu's pet button through the game's pet windows against the server stand-in,
// and the stand-in's rules that the windows rest on.
public class PetTests
{
    const string Root = "UI Root (2D)/";
    const int Pup = 20001, Hound = 20002, Kitten = 20003, PetFood = 20020;

    /// <summary>The pets the server keeps for the character.</summary>
    static PetData[] Pets
    {
        get
        {
            var states = (IDictionary)GameStart.Field(GameStart.State, "petStates");
            var no = GameStart.Field(GameStart.Characters[0], "no");
            return states.Contains(no) ? ((IEnumerable)GameStart.Field(states[no], "pets")).Cast<PetData>().ToArray() : new PetData[0];
        }
    }

    /// <summary>Gives the character a pet on the server (no screen gives a second one: the first gift comes once).</summary>
    static void GivePet(int petNo)
    {
        GameStart.State.GetType().GetMethod("NewPet", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GameStart.State, new[] { GameStart.Characters[0], petNo });
    }

    /// <summary>Opens the pets from the main menu, takes the first gift (the pup) and waits for the pet manage window.</summary>
    static void OpenPetsWithGift()
    {
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnPet");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Until(() => GameStart.Screen().Contains("A loyal pup"), 300, "the gift list");
        GameStart.Tap(Root + "PetGiftWindow/m_StatusWindow/EnterButton");
        GameStart.Tap(Root + "PetStatusWindow/OkButton");
        GameStart.Until(() => GameStart.Screen().Contains("The pet is in your pet box."), 300, "gift received");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Until(() => GameStart.Screen().Contains("Pet box ("), 300, "pet manage window");
    }

    /// <summary>Taps a button of the pet manage window once it has loaded (it drops taps while it loads).</summary>
    static void TapInManageWindow(string button)
    {
        GameStart.Until(() => Object.FindObjectOfType<PetManageWindow>() is PetManageWindow w && (bool)GameStart.Field(w, "isInitialize")
            && StatusWindowManager.Inst != null && StatusWindowManager.Inst.isInitialize, 600, "the pet manage window loaded");
        GameStart.Tap(Root + "PetManageWindow/" + button);
    }

    /// <summary>Taps a button of the pet box once the chosen pet's details are in (its buttons wait for them).</summary>
    static void TapInBox(string button)
    {
        GameStart.Until(() => Object.FindObjectOfType<PetBoxWindow>() is PetBoxWindow w && !(bool)GameStart.Field(w, "m_IsClick")
            && GameStart.Field(w, "m_SelectPetData") != null, 600, "the pet box loaded");
        GameStart.Tap(Root + "PetBoxWindow/" + button);
    }

    static void TapWhenShown(string path)
    {
        GameStart.Until(() => EngineLoop.FindActive(path) != null, 300, path);
        GameStart.Tap(path);
    }

    [Fact]
    public void GiftPupIsTakenAlongFedAndEvolved()
    {
        GameStart.ToField("Petra");
        EquipmentTests.Give(PetFood, 6, 600);
        OpenPetsWithGift();
        Assert.Equal(Pup, Pets.Single().pet_no);

        // taken along from the box: the pup follows the player in the field
        TapInManageWindow("BoxButton");
        GameStart.Until(() => GameStart.Screen().Contains("Pets 1/50"), 300, "box count");
        TapInBox("StrollButton");
        GameStart.Until(() => GameStart.Screen().Contains("Pup is with you now."), 300, "taken along");
        GameStart.Tap(Root + "OkWindow/Button");
        Assert.Equal(1, Pets.Single().taking_mode);
        var pet = PlayerController.inst.PetCtrl;
        Assert.NotNull(pet);
        var player = PlayerController.inst.transform;
        player.position += new Vector3(4, 0, 0);
        float before = Vector3.Distance(pet.transform.position, player.position);
        EngineLoop.Frames(60);
        Assert.True(Vector3.Distance(pet.transform.position, player.position) < before, "the pet follows");
        GameStart.Tap(Root + "PetBoxWindow/BackButton");
        // opened again, the menu offers no gift: the pet had cleared its achievement; the pup is the one with you
        TapInManageWindow("CloseButton");
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnPet");
        GameStart.Until(() => Object.FindObjectOfType<PetManageWindow>() is PetManageWindow w && (bool)GameStart.Field(w, "isInitialize"), 300, "the manage window again");
        Assert.Null(Object.FindObjectOfType<PetGiftWindow>());
        Assert.Equal(Pup, ((PetData?)GameStart.Field(Object.FindObjectOfType<PetManageWindow>(), "m_TakePetData")).Value.pet_no);

        // five of the six foods: 300 experience carries the pup through the level table (100, 150) to its top level 3
        TapInManageWindow("FoodButton");
        // no food chosen yet: the decide button, the one tapped, is switched off and opens no confirmation
        GameStart.Until(() => EngineLoop.FindActive(Root + "PetFoodChooseMenu/m_LeftBarPabel/m_BarRoot/PetFoodBar") != null, 300, "the bag's food");
        GameStart.Tap(Root + "PetFoodChooseMenu/OKButton");
        Assert.False(EngineLoop.Selected.GetComponent<BoxCollider>().enabled);
        EngineLoop.Frames(30);
        Assert.Null(Object.FindObjectOfType<PetFoodUseConfirmMenu>());
        TapWhenShown(Root + "PetFoodChooseMenu/m_LeftBarPabel/m_BarRoot/PetFoodBar");
        for (int i = 0; i < 4; i++) GameStart.Tap(Root + "ItemDetailPreviewWindow/m_CountInput/m_UpArrow");
        GameStart.Tap(Root + "ItemDetailPreviewWindow/m_OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("300Exp"), 100, "the food's experience");
        GameStart.Tap(Root + "PetFoodChooseMenu/OKButton");
        GameStart.Tap(Root + "PetFoodUseConfirmMenu/OKButton");
        GameStart.Tap(Root + "PetSynthesisResultWindow/OkButton");
        GameStart.Until(() => GameStart.Screen().Contains("Pup Lv3"), 300, "the manage window shows the fed pup");
        Assert.Equal(3, Pets.Single().st_lv);
        Assert.Equal(1, GameStart.BagCount(PetFood));

        // at its top level the pup evolves into the next rank's pet for 500 gold
        TapInManageWindow("CreEvoButton");
        GameStart.Tap(Root + "PetSynEvoMenuWindow/EvolutionButton");
        TapWhenShown(Root + "PetSynEvoMenuWindow/m_ScrollBarPanel/m_BarRoot/PetBar");
        GameStart.Until(() => GameStart.Screen().Contains("The pet can evolve."), 300, "evolution window");
        GameStart.Tap(Root + "PetEvolutionWindow/EvolutionButton");
        GameStart.Until(() => GameStart.Screen().Contains("Your pet evolved!"), 300, "evolved");
        GameStart.Tap(Root + "PetStatusWindow/OkButton");
        GameStart.Until(() => GameStart.Screen().Contains("Hound Lv1"), 300, "the hound in the manage window");
        Assert.Equal(Hound, Pets.Single().pet_no);
        Assert.Equal(100, EquipmentTests.Money);
        TapInManageWindow("CloseButton");
        GameStart.Until(() => UIManager.MainUIVisible, 100, "the main UI back");
    }

    [Fact]
    public void ChosenPetsAreMixedIntoOneAnotherIsSoldAndTheCollectionKeepsThemAll()
    {
        GameStart.ToField("Mixie");
        EquipmentTests.Give(PetFood, 1, 1000);
        OpenPetsWithGift();
        for (int i = 0; i < 3; i++) GivePet(Kitten);
        TapInManageWindow("CloseButton");
        GameStart.Until(() => UIManager.MainUIVisible, 100, "the main UI back");
        // the first gift is taken once: a second claim is refused
        Assert.Equal(ServerApiResult.FAILED, EquipmentTests.Exchange(new PetDrawSpecialEventRequest(Pup)).result);
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnPet");
        GameStart.Until(() => GameStart.Screen().Contains("Pet box (4)"), 300, "pet manage window");

        // two kittens (120 experience each, one gold a point) into the pup: 240 carries it to level 2 with 140
        TapInManageWindow("CreEvoButton");
        TapWhenShown(Root + "PetSynEvoMenuWindow/m_ScrollBarPanel/m_BarRoot/PetBar");
        GameStart.Tap(Root + "PetStatusWindow/OkButton");
        GameStart.Tap(Root + "PetSynthesisMenu/m_DecideButton");
        Assert.Null(EngineLoop.FindActive(Root + "PetSynthesisConfirmWindow"));
        GameStart.Tap(Root + "PetSynthesisMenu/m_PetGrid/MaterialPetBar#1");
        GameStart.Tap(Root + "PetSynthesisMenu/m_PetGrid/MaterialPetBar#2");
        GameStart.Tap(Root + "PetSynthesisMenu/m_DecideButton");
        GameStart.Until(() => GameStart.Screen().Contains("240G"), 300, "the mix's cost");
        Assert.Contains("Lv2 (93%)", GameStart.Screen());
        GameStart.Tap(Root + "PetSynthesisConfirmWindow/SynthesisButton");
        GameStart.Tap(Root + "PetSynthesisResultWindow/OkButton");
        GameStart.Until(() => GameStart.Screen().Contains("Pet box (2)"), 300, "two pets left");
        var pup = Pets.Single(p => p.pet_no == Pup);
        Assert.Equal(2, pup.st_lv);
        Assert.Equal(140, pup.st_exp);
        Assert.Equal(760, EquipmentTests.Money);

        // the last kitten is sold; the pup stays
        var kitten = Pets.Single(p => p.pet_no == Kitten);
        TapInManageWindow("SellButton");
        GameStart.Tap(Root + "PetChooseMenu/m_PetGrid/Pet" + kitten.pet_uid);
        GameStart.Tap(Root + "PetChooseMenu/m_DecideButton");
        GameStart.Tap(Root + "PetSellConfirmMenu/OKButton");
        GameStart.Until(() => GameStart.Screen().Contains("The pets were sold."), 300, "sold");
        GameStart.Tap(Root + "OkWindow/Button");
        GameStart.Until(() => GameStart.Screen().Contains("Pet box (1)"), 300, "one pet left");
        Assert.Equal(Pup, Pets.Single().pet_no);
        TapInManageWindow("CloseButton");

        // the collection names the pets ever had, and hides the hound not had yet
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnPetCollection");
        GameStart.Until(() => Object.FindObjectsOfType<PetCollectionBar>().Length == 3, 300, "collection bars");
        var names = Object.FindObjectsOfType<PetCollectionBar>().Select(b => b.Element != null ? b.Element.pet_name : "???");
        Assert.Equal(new[] { "???", "Kitten", "Pup" }, names.OrderBy(n => n));
    }

    [Fact]
    public void ServerRefusesFoodThatIsNoFoodEvolutionBelowTheTopOrWithoutGoldAndLockedOrLastPets()
    {
        GameStart.ToField("Rulo");
        EquipmentTests.Give(PetFood, 5);
        EquipmentTests.Give(20003, 1);
        Assert.Equal(ServerApiResult.SUCCESS, EquipmentTests.Exchange(new PetDrawSpecialEventRequest(Pup)).result);
        GivePet(Kitten);
        long pup = Pets.Single(p => p.pet_no == Pup).pet_uid, kitten = Pets.Single(p => p.pet_no == Kitten).pet_uid;
        var stone = EquipmentTests.Bag.Single(b => b.itemNo == 20003);

        // an item the pet food table does not list for the pet is refused and stays in the bag
        var notFood = new MinimumItemInfo { item_uid = stone.itemUniqueNo, item_no = 20003, item_amount = 1 };
        Assert.Equal(ServerApiResult.FAILED, EquipmentTests.Exchange(new PetFeedRequest(pup, new[] { notFood })).result);
        Assert.Equal(1, GameStart.BagCount(20003));

        // evolution: refused below the top level, short of gold at it
        Assert.Equal(ServerApiResult.FAILED, EquipmentTests.Exchange(new PetEvolveRequest(pup)).result);
        var food = new MinimumItemInfo { item_uid = EquipmentTests.Bag.Single(b => b.itemNo == PetFood).itemUniqueNo, item_no = PetFood, item_amount = 5 };
        Assert.Equal(ServerApiResult.SUCCESS, EquipmentTests.Exchange(new PetFeedRequest(pup, new[] { food })).result);
        Assert.Equal(ServerApiResult.SHORTAGE, EquipmentTests.Exchange(new PetEvolveRequest(pup)).result);
        Assert.Equal(Pup, Pets.Single(p => p.pet_uid == pup).pet_no);

        // a locked pet is neither mixed nor sold, and the last pets are not all sold
        Assert.Equal(ServerApiResult.CHG_LOCK_PET, EquipmentTests.Exchange(new PetChangeStateRequest(kitten, true)).result);
        Assert.Equal(ServerApiResult.FAILED, EquipmentTests.Exchange(new PetMixRequest(pup, new[] { kitten }, false)).result);
        Assert.Equal(ServerApiResult.FAILED, EquipmentTests.Exchange(new PetSellRequest(new[] { kitten })).result);
        Assert.Equal(ServerApiResult.CHG_LOCK_PET, EquipmentTests.Exchange(new PetChangeStateRequest(kitten, false)).result);
        Assert.Equal(ServerApiResult.FAILED, EquipmentTests.Exchange(new PetSellRequest(new[] { pup, kitten })).result);
        Assert.Equal(2, Pets.Length);
    }
}
