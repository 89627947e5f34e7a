using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Job 21: pets, from the main menu's pet button through the game's pet windows against the server stand-in,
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
        GameStart.Tap(Root + "PetManageWindow/BoxButton");
        GameStart.Until(() => GameStart.Screen().Contains("Pets 1/50"), 300, "box count");
        GameStart.Tap(Root + "PetBoxWindow/StrollButton");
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

        // five of the six foods: 300 experience carries the pup through the level table (100, 150) to its top level 3
        GameStart.Tap(Root + "PetManageWindow/FoodButton");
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
        GameStart.Tap(Root + "PetManageWindow/CreEvoButton");
        GameStart.Tap(Root + "PetSynEvoMenuWindow/EvolutionButton");
        TapWhenShown(Root + "PetSynEvoMenuWindow/m_ScrollBarPanel/m_BarRoot/PetBar");
        GameStart.Until(() => GameStart.Screen().Contains("The pet can evolve."), 300, "evolution window");
        GameStart.Tap(Root + "PetEvolutionWindow/EvolutionButton");
        GameStart.Until(() => GameStart.Screen().Contains("Your pet evolved!"), 300, "evolved");
        GameStart.Tap(Root + "PetStatusWindow/OkButton");
        GameStart.Until(() => GameStart.Screen().Contains("Hound Lv1"), 300, "the hound in the manage window");
        Assert.Equal(Hound, Pets.Single().pet_no);
        Assert.Equal(100, EquipmentTests.Money);
        GameStart.Tap(Root + "PetManageWindow/CloseButton");
        GameStart.Until(() => UIManager.MainUIVisible, 100, "the main UI back");
    }
}
