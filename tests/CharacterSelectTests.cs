/*
 * Drives the character selection and creation scenes by taps and typed text, checking deletion
 * after a count, renaming, a name the server refuses and the main menu's reset. Create waits for
 * the creation preview to finish dressing, types a name and taps create. When the character is
 * expected, it also polls until selection shows its login button and lists the name. Names reads
 * the active character bars and joins their labels in bar order, so tests compare one
 * comma-separated string. TwoCharacters chains these steps: it boots to creation, creates, goes
 * back through the new-character bar and creates again.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// At character selection a character is deleted after its count (or kept when stopped) and
// renamed; a name the server refuses keeps character creation open; the main menu's character reset.
public class CharacterSelectTests
{
    /// <summary>
    /// Select is a path prefix that button names are appended to; Yes is the yes label of the
    /// shared yes/no window used by the delete confirmation.
    /// </summary>
    const string Select = "UI Root (2D)/CharacterSelectWindow/";
    const string Yes = "UI Root (2D)/YesNoWindow/m_YesButtonLabel";

    /// <summary>Types a name at character creation and creates; made, it waits for selection to list it.</summary>
    static void Create(string name, bool made = true)
    {
        var creation = Object.FindObjectOfType<CharacterCreateWindowManager>();
        // The creation manager is looked up once before the wait, so the condition only tracks its
        // IsAvatarUpdating flag; taps sent while the preview is still dressing would be lost.
        GameStart.Until(() => creation != null && !creation.IsAvatarUpdating, 300, "preview dressed");
        GameStart.Tap("UI Root (2D)/CharacterCreateMainWindow/m_NameInput");
        Assert.True(EngineLoop.TypeText(name));
        GameStart.Tap("UI Root (2D)/CharacterCreateMainWindow/m_CreateButton");
        // With made false the caller expects a refusal and checks the screen itself, so nothing
        // waits for selection here.
        if (made) GameStart.Until(() => EngineLoop.FindActive(Select + "m_LoginButton") != null && Names().Contains(name), 1200, "listed " + name);
    }

    /// <summary>The names selection lists, in order.</summary>
    static string Names()
    {
        // Outside the selection scene the result is empty, so a wait such as Names() == "Lee"
        // keeps polling through a scene change instead of failing on missing bars.
        if (EngineLoop.ActiveScene != "SceneCharaSelect") return "";
        // Only active bars of CHARACTER type count, and ordering by BarNo gives screen order; two
        // creations of Kim then Lee read "Kim,Lee".
        return string.Join(",", Object.FindObjectsOfType<CharacterSelectBar>().Where(b => b.gameObject.activeInHierarchy && b.BarType == CharacterSelectWindow.ChrSelectBarType.CHARACTER)
            .OrderBy(b => b.BarNo).Select(b => b.transform.Find("m_nameLabel/m_nameLabel").GetComponent<UILabel>().text));
    }

    /// <summary>Boots to creation and makes two characters, the second from selection's new-character bar.</summary>
    static void TwoCharacters(string first, string second)
    {
        GameStart.ToCreation();
        Create(first);
        Assert.Contains("Select a character", GameStart.Screen());
        // Selection's first bar is tapped as the new-character bar, which is expected to return to
        // the creation scene.
        GameStart.Tap("CharacterSelectWindow/m_ScrollBarPanel/m_BarRoot/CharacterSelectBar1");
        GameStart.Until(() => EngineLoop.ActiveScene == "SceneCharaMaking", 300, "creation again");
        Create(second);
        // The second character is listed after the first, keeping creation order.
        Assert.Equal(first + "," + second, Names());
    }

    [Fact]
    public void CharacterIsDeletedAfterItsCountAndKeptWhenTheCountIsStopped()
    {
        TwoCharacters("Kim", "Lee");
        // the first is selected; stopping the count keeps it
        GameStart.Tap(Select + "m_DeleteButton");
        Assert.Contains("Delete Kim?", GameStart.Screen());
        GameStart.Tap(Yes);
        // Stop is tapped right after the confirmation, so the count never finishes; the 200 frames
        // that follow show that time passing alone does not delete the character.
        GameStart.Tap("CharacterDeleteCountWindow/StopButton");
        EngineLoop.Frames(200);
        Assert.Equal(2, GameStart.Characters.Count);

        GameStart.Tap(Select + "m_DeleteButton");
        GameStart.Tap(Yes);
        // This time nothing stops the count, so it runs out and the deletion message appears.
        GameStart.Until(() => GameStart.Screen().Contains("The character was deleted."), 300, "deleted after the count");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        GameStart.Until(() => Names() == "Lee", 300, "Lee alone");
        // The one remaining character's name field confirms that the selected first character,
        // Kim, was the one removed.
        Assert.Equal("Lee", GameStart.Field(GameStart.Characters.Cast<object>().Single(), "name"));
    }

    /// <summary>Taps rename until the name window opens (the window takes no tap while it reads the list again).</summary>
    static void Rename()
    {
        // Each poll taps the rename button again until the window is active; the wait also ends as
        // soon as a tap is not accepted, because Tap returning false makes the predicate true.
        GameStart.Until(() => EngineLoop.FindActive("NameInputWindow") != null || !EngineLoop.Tap(Select + "m_RenameButton"), 300, "the name window");
        // A few frames let the opened window settle before its input is tapped.
        EngineLoop.Frames(5);
    }

    [Fact]
    public void CharacterIsRenamedAndANameInUseOrAnEmptyOneChangesNothing()
    {
        TwoCharacters("Moe", "Ned");
        Rename();
        GameStart.Tap("NameInputWindow/m_nameInput");
        Assert.True(EngineLoop.TypeText("Ned"));
        GameStart.Tap("NameInputWindow/OKButton");
        // Ned is already held by the second character, so the rename is refused.
        GameStart.Until(() => GameStart.Screen().Contains("That name cannot be used."), 300, "the name in use refused");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        // an empty name is not sent
        Rename();
        // OK is tapped without typing anything, so the name stays empty.
        GameStart.Tap("NameInputWindow/OKButton");
        EngineLoop.Frames(60);
        // After 60 frames both names are unchanged, showing the empty name had no effect.
        Assert.Equal("Moe,Ned", Names());

        Rename();
        GameStart.Tap("NameInputWindow/m_nameInput");
        Assert.True(EngineLoop.TypeText("Max"));
        GameStart.Tap("NameInputWindow/OKButton");
        GameStart.Until(() => Names() == "Max,Ned", 300, "renamed");
        // The growth record is found in the state's growths dictionary by the first character's
        // no. Its oldNames holds only Moe, so the refused and empty attempts added nothing.
        var growth = ((IDictionary)GameStart.Field(GameStart.State, "growths"))[GameStart.Field(GameStart.Characters[0], "no")];
        Assert.Equal(new[] { "Moe" }, ((IEnumerable)GameStart.Field(growth, "oldNames")).Cast<string>());
    }

    [Fact]
    public void NameTheServerRefusesKeepsCreationOpen()
    {
        // Another player holding the name Oda makes the server refuse it; the using block keeps
        // that player alive until Oda2 has been made.
        using (new OtherPlayer("Oda"))
        {
            GameStart.ToCreation();
            Create("Oda", false);
            GameStart.Until(() => GameStart.Screen().Contains("That name cannot be used."), 300, "refused");
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
            Assert.Equal("SceneCharaMaking", EngineLoop.ActiveScene);
            Assert.Empty(GameStart.Characters);
            // A different name then succeeds from the same creation screen, and the default made
            // waits until selection lists it.
            Create("Oda2");
        }
    }

    [Fact]
    public void ResetMakesTheCharacterALevelOneNoviceAgain()
    {
        GameStart.ToField("Pam");
        var pam = GameStart.Characters.Cast<object>().Single();
        // jobNo and level are set by reflection so the reset has something to undo; level must be
        // boxed as a short to match its field.
        pam.GetType().GetField("jobNo").SetValue(pam, 2);
        pam.GetType().GetField("level").SetValue(pam, (short)12);
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnCharacterReset");
        GameStart.Until(() => GameStart.Screen().Contains("Reset this character"), 100, "asked");
        // The reset's confirmation is answered through a window named CopperCoinGashaYesNoWindow.
        GameStart.Tap("CopperCoinGashaYesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => (int)GameStart.Field(pam, "jobNo") == 1, 300, "reset");
        // The expected level is cast to short because Field returns the boxed field value, and a
        // boxed int would not equal it.
        Assert.Equal((short)1, GameStart.Field(pam, "level"));
    }
}
