/*
 * Tests character creation through its window: the stored look fields, an empty name that is not
 * sent, look buttons that wrap within their lists, and back returning to the title. Other tests
 * build a character list through the network API directly, parse a job table by its column
 * headers, and use the Gender Potion from the main menu. Press waits on the creation manager's
 * IsAvatarUpdating before each tap, so no tap is lost while the preview redresses.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Character creation and the gender change through the game's own window against the server stand-in, the rules it rests on,
// the character list that selection reads, and the jobs' basic looks.
public class CharacterTests
{
    /// <summary>
    /// Window is the path prefix for the creation window's buttons and input.
    /// </summary>
    const string Window = "UI Root (2D)/CharacterCreateMainWindow/";

    /// <summary>Taps a button of the creation window once the preview has been dressed (it ignores taps meanwhile).</summary>
    static void Press(string button)
    {
        var manager = UnityEngine.Object.FindObjectOfType<CharacterCreateWindowManager>();
        GameStart.Until(() => !manager.IsAvatarUpdating, 300, "preview dressed");
        GameStart.Tap(Window + button);
    }

    [Fact]
    public void TypedNameAndChosenLooksMakeTheCharacterAndGoOnToSelection()
    {
        GameStart.ToCreation();
        // One press each moves gender and skin off their starting entries, giving the woman and
        // the second skin checked below.
        Press("m_GenderButton");
        Press("m_SkinButton");
        GameStart.Tap(Window + "m_NameInput");
        Assert.True(EngineLoop.TypeText("Alice"));
        Press("m_CreateButton");
        GameStart.Until(() => EngineLoop.ActiveScene == "SceneCharaSelect", 600, "character select");
        var alice = GameStart.Characters.Cast<object>().Single();
        Assert.Equal("Alice", GameStart.Field(alice, "name"));
        // The woman's face and hair style of the data, its second skin and its first hair colour, the novice.
        Assert.Equal(new[] { 1, 2, 2, 1, 2, 1 },
            new[] { "sexNo", "faceNo", "hairType", "hairColorNo", "bodyColorNo", "jobNo" }.Select(f => (int)GameStart.Field(alice, f)));
    }

    [Fact]
    public void EmptyNameIsNotSentLookButtonsWrapWithinTheirListsAndBackLeavesForTheTitle()
    {
        GameStart.ToCreation();
        var manager = UnityEngine.Object.FindObjectOfType<CharacterCreateWindowManager>();
        // Create is pressed with the name input untouched. Staying in SceneCharaMaking with no
        // characters shows nothing was sent.
        Press("m_CreateButton");
        EngineLoop.Frames(60);
        Assert.Equal("SceneCharaMaking", EngineLoop.ActiveScene);
        Assert.Empty(GameStart.Characters);

        // The data holds two genders, skins and hair colours, one face and two hair styles of each gender.
        var lists = new (string button, Func<CharacterCreateWindowManager.CharacterSetting, int> index, int count)[]
        {
            ("m_GenderButton", c => c.curGender, 2), ("m_SkinButton", c => c.curSkin, 2), ("m_HairColorButton", c => c.curHairColor, 2),
            ("m_FaceButton", c => c.curFace, 1), ("m_HairStyleButton", c => c.curHairStyle, 2),
        };
        // Each list is pressed exactly count times from its start, so after press i the index is i
        // % count. A two-entry list reads 1 then 0, and the one-entry face list stays at 0, which
        // shows the wrap.
        foreach (var list in lists)
        {
            for (int i = 1; i <= list.count; i++)
            {
                Press(list.button);
                Assert.Equal(i % list.count, list.index(manager.m_CharaSetting));
            }
        }

        // Back leaves creation for the title without making a character.
        Press("m_BackButton");
        GameStart.Until(() => EngineLoop.ActiveScene == "SceneTitle", 600, "title");
        Assert.Empty(GameStart.Characters);
    }

    [Fact]
    public void CharacterListPairsEachCharacterWithItsOwnAvatar()
    {
        // ToTerms stops before creation, so the characters are made by direct API calls instead of
        // the window.
        GameStart.ToTerms();
        PlayerInfo[] list = null;
        // Run drives the coroutine on NetManager's instance, and the callback stores the list it
        // reports.
        GameStart.Run(NetManager.inst, TwoCharacters(r => list = r));
        Assert.Equal(new[] { "Erin", "Frank" }, list.Select(p => p.CharaName));
        // The first entry's sexNo, face, hair style, hair colour and body colour equal the values
        // Erin was created with, and Frank's below equal his, so the list keeps each character's
        // own look.
        Assert.Equal(new[] { 1, 2, 2, 1, 2 }, new[] { list[0].SexNo, list[0].Face, list[0].HairStyle, list[0].HairColor, list[0].BodyColor });
        Assert.Equal(new[] { 0, 1, 1, 2, 1 }, new[] { list[1].SexNo, list[1].Face, list[1].HairStyle, list[1].HairColor, list[1].BodyColor });
    }

    /// <summary>
    /// Both characters are created before the auth session starts, and the list is read inside it;
    /// EndAuth closes the session after the list has been reported.
    /// </summary>
    static IEnumerator TwoCharacters(Action<PlayerInfo[]> list)
    {
        yield return CommonApi.MakePlayerStart(r => Assert.NotNull(r), "Erin", 1, 2, 2, 1, 2, 1);
        yield return CommonApi.MakePlayerStart(r => Assert.NotNull(r), "Frank", 0, 1, 1, 2, 1, 1);
        yield return NetManager.inst.StartAuth();
        yield return CommonApi.GetMyCharaDetailList(list);
        NetManager.inst.EndAuth();
    }

    [Fact]
    public void JobLooksAreReadByColumnNameAndAMissingOneIsBare()
    {
        var jobs = new JobData();
        // The header puts name between the two look columns, so only reading by column name gives
        // the right values. The swordsman row has an empty woman's column and no man's column at
        // all.
        jobs.Load("id\tjobRank\tbasicAvatarDisplayWoman\tname\tbasicAvatarDisplayMan\n"
                + "1\t0\t5,2002,3003,0,4004\tNovice\t0,2001,0,1001\n"
                + "2\t1\t\tSwordsman");
        var novice = jobs.GetNovice();
        // The man's entry holds four numbers, and the missing fifth slot reads 0.
        Assert.Equal(new long[] { 0, 2001, 0, 1001, 0 }, Worn(novice.basicAvatarDisplayMan));
        Assert.Equal(new long[] { 5, 2002, 3003, 0, 4004 }, Worn(novice.basicAvatarDisplayWoman));
        // The woman's display of the job carries sex_no 1.
        Assert.Equal(1, novice.basicAvatarDisplayWoman.sex_no);
        var swordsman = jobs.FindByJobID(2);
        // A missing or empty column gives a look with all five slots zero.
        Assert.Equal(new long[5], Worn(swordsman.basicAvatarDisplayMan));
        Assert.Equal(new long[5], Worn(swordsman.basicAvatarDisplayWoman));
    }

    /// <summary>
    /// Worn gives the five ids in the same order as the comma-separated values of the table's look
    /// columns.
    /// </summary>
    static long[] Worn(AvatarDisplay look)
    {
        return new long[] { look.head_id_org, look.tops_id_org, look.bottoms_id_org, look.rightweapon_id_org, look.leftweapon_id_org };
    }

    /// <summary>The gender change, as the Gender Potion's use from the main menu runs it.</summary>
    [Fact]
    public void TheGenderPotionChangesTheGenderOnceAndIsUsedUp()
    {
        GameStart.ToField("Swapper");
        // EquipmentTests.Give puts one of item 20030, the Gender Potion, into the bag.
        EquipmentTests.Give(20030, 1);
        int sex = (int)GameStart.Field(GameStart.Characters[0], "sexNo");
        GameStart.Tap("UGUI(Clone)/_canvas/MainUI/MainUI/_mainMenu/OnItemUse");
        GameStart.Tap("UI Root (2D)/ItemMultiUseWindow/UseButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("Use Gender Potion to change your gender?"), 300, "the gender change's question");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("Your gender was changed."), 300, "the change");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        // sexNo is 0 or 1, so 1 - sex is the other gender. The wait also requires the main UI to
        // be back before the stored value is checked.
        GameStart.Until(() => PlayerController.inst.GetAvatar.sex_no == 1 - sex && UIManager.MainUIVisible, 300, "the avatar changed");
        Assert.Equal(1 - sex, (int)GameStart.Field(GameStart.Characters[0], "sexNo"));
        // The single potion is used up by the change.
        Assert.Equal(0, GameStart.BagCount(20030));
        // without the potion the server refuses the change
        var refused = EquipmentTests.Exchange(new ChrGenderChangeRequestPacket(1));
        Assert.Equal(ServerApiResult.FAILED, refused.result);
    }
}
