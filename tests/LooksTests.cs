using System.Linq;
using UnityEngine;
using Xunit;

// The hair salon of the hairdresser NPC: a style tried on the preview model, paid and kept by the server,
// paid with a makeup stone instead, the refusal without the money and the reset of the preview.
public class LooksTests
{
    static object Character { get { return GameStart.Characters.Cast<object>().Single(); } }

    /// <summary>Taps the hairdresser and waits for the salon's lists.</summary>
    static void Visit(bool firstTime)
    {
        GameStart.TapNpc("Hairdresser");
        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        if (firstTime)
        {
            GameStart.Until(() => GameStart.Screen().Contains("Choose a style and colours"), 100, "the salon's guide");
            GameStart.Tap("UI Root (2D)/OkWindow/Button");
        }
        GameStart.Until(() => EngineLoop.FindActive("HairSalonMenu/m_ScrollBarPanel/m_BarRoot/HairSalonBar#2") != null, 300, "the styles");
        EngineLoop.Frames(10);
    }

    static string Label(string path)
    {
        return EngineLoop.FindActive(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void StyleIsTriedOnThePreviewPaidAndKeptAsTheCharactersLook()
    {
        GameStart.ToField("Ada");
        // the field's avatar wears the character's own looks: the first man's hair style
        Assert.Equal(1, PlayerController.inst.GetAvatar.hair_id_org);
        CommonApi.CheatChangeMoney(1000);
        Visit(true);
        GameStart.Tap("HairSalonMenu/m_ScrollBarPanel/m_BarRoot/HairSalonBar#2");
        var model = HairSalonManager.Instance.Model;
        Assert.Equal(3, model.GetAvatar.hair_id_org);
        // the preview is a character as the field makes one, whose Start and Update run
        Assert.Same(model.GetComponent<FieldPlayer>(), model.fieldPlayer);
        Assert.NotNull(model.charCtrl);
        Assert.Equal(1, PlayerController.inst.GetAvatar.hair_id_org);
        Assert.Equal("300G", Label("HairSalonMenu/m_SumMoneyValLabel/m_SumMoneyValLabel"));
        // the hair colour category: a second colour is added to the price
        GameStart.Tap("HairSalonMenu/SalonCategoryButton");
        GameStart.Tap("HairSalonMenu/m_SalonCategoryGrid/CategoryBar#2");
        GameStart.Until(() => Label("HairSalonMenu/m_SalonCategoryButtonLabel/m_SalonCategoryButtonLabel") == "Hair colour", 100, "the colours");
        GameStart.Tap("HairSalonMenu/m_ScrollBarPanel/m_BarRoot/HairSalonBar#2");
        Assert.Equal("350G", Label("HairSalonMenu/m_SumMoneyValLabel/m_SumMoneyValLabel"));

        GameStart.Tap("HairSalonMenu/OKButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("Your looks were changed."), 300, "changed");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_NoButtonLabel");
        GameStart.Until(() => HairSalonManager.Instance == null && UIManager.MainUIVisible, 300, "the salon closed");
        Assert.Equal(3, GameStart.Field(Character, "hairType"));
        Assert.Equal(2, GameStart.Field(Character, "hairColorNo"));
        Assert.Equal(650, GameStart.Field(Character, "money"));
        Assert.Equal(3, PlayerController.inst.GetAvatar.hair_id_org);

        // the guide is shown once; the salon now starts from the new style, which costs nothing to keep
        Visit(false);
        Assert.Equal("0G", Label("HairSalonMenu/m_SumMoneyValLabel/m_SumMoneyValLabel"));
    }

    [Fact]
    public void ChangeWithoutTheMoneyIsRefusedAndTheLookStays()
    {
        GameStart.ToField("Beryl");
        Visit(true);
        GameStart.Tap("HairSalonMenu/m_ScrollBarPanel/m_BarRoot/HairSalonBar#2");
        GameStart.Tap("HairSalonMenu/OKButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("The change could not be made."), 300, "refused");
        GameStart.Tap("OKWindow/OKButton");
        Assert.Equal(1, GameStart.Field(Character, "hairType"));
        Assert.Equal(1, PlayerController.inst.GetAvatar.hair_id_org);
        Assert.NotNull(HairSalonManager.Instance);
        // the reset takes the preview back to the character's own looks
        GameStart.Tap("HairSalonMenu/ResetButton");
        GameStart.Until(() => GameStart.Screen().Contains("Go back to your current looks?"), 100, "asked");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => Label("HairSalonMenu/m_SumMoneyValLabel/m_SumMoneyValLabel") == "0G", 300, "nothing to pay");
        Assert.Equal(1, HairSalonManager.Instance.Model.GetAvatar.hair_id_org);
        GameStart.Tap("HairSalonMenu/m_ScrollBarPanel/m_BarRoot/HairSalonBar#2");
        // without a makeup stone its button offers one from the paid shop; closed, the salon stays as it was
        GameStart.Tap("HairSalonMenu/StoneBuyButton");
        GameStart.Until(() => GameStart.Screen().Contains("Makeup Stone"), 100, "the stone offered");
        GameStart.Tap("HairSalonMakeUpStoneBuyDialog/CloseButton");
        Assert.Equal(1, GameStart.Field(Character, "hairType"));
        GameStart.Tap("HairSalonMenu/CancelButton");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => HairSalonManager.Instance == null, 300, "the salon left");
    }

    [Fact]
    public void MakeupStonePaysForTheChangeInsteadOfTheMoney()
    {
        GameStart.ToField("Coral");
        CommonApi.CheatGetItem(40007, 1);
        GameStart.Until(() => GameStart.BagCount(40007) == 1, 100, "the stone");
        Visit(true);
        GameStart.Tap("HairSalonMenu/m_ScrollBarPanel/m_BarRoot/HairSalonBar#2");
        GameStart.Tap("HairSalonMenu/StoneBuyButton");
        GameStart.Until(() => GameStart.Screen().Contains("Makeup Stone"), 300, "asked with the stone's name");
        GameStart.Tap("UI Root (2D)/YesNoWindow/m_YesButtonLabel");
        GameStart.Until(() => GameStart.Screen().Contains("Your looks were changed."), 300, "changed");
        Assert.Equal(3, GameStart.Field(Character, "hairType"));
        Assert.Equal(0, GameStart.BagCount(40007));
        Assert.Equal(3, PlayerController.inst.GetAvatar.hair_id_org);
    }
}
