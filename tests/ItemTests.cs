using UnityEngine;
using Xunit;

// Job 20: items, from the main menu's item destroy bag through the game's windows against the server stand-in.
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
}
