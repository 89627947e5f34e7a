using System.Linq;
using UnityEngine;
using Xunit;

// Job 16: the paid shop of the Android build, opened from the title; the store (the billing stand-in) sells nothing.
public class ShopTests
{
    const string Shop = "UI Root (2D)/PaidShopWindow";

    [Fact]
    public void ShopListsTheStorePacksAndAPackTheStoreDoesNotSellEndsInAPurchaseError()
    {
        GameStart.ToTitle("Gina");
        // The shop's notices open with the title; the title's buttons wait for them.
        GameStart.Tap("PaidShopWebViewWindow/_closeButton");
        GameStart.Tap("SceneTitle/ShopButton");
        GameStart.Until(() => EngineLoop.FindActive(Shop + "/stone10000") != null, 300, "store packs");
        Assert.Equal(new[] { "stone100", "stone500", "stone1000", "stone2000", "stone5000", "stone10000" },
            EngineLoop.ListOpen().Where(p => p.StartsWith(Shop + "/")).Select(p => p.Substring(Shop.Length + 1)));
        Assert.DoesNotContain("Purchase error", GameStart.Screen());

        GameStart.Tap(Shop + "/stone500");
        GameStart.Until(() => EngineLoop.FindActive("UI Root (2D)/OkWindow/Button") != null, 300, "purchase error");
        Assert.Contains("Purchase error", GameStart.Screen());
        Assert.Contains("not completed", GameStart.Screen());
        // Nothing was bought: no purchase reported, no receipt kept to register with the server.
        Assert.DoesNotContain("Purchase", Avabel.Services.alvotoPushService.Sent);
        Assert.False(BillingUtil.ExistUnpaidReceipt());

        GameStart.Tap("UI Root (2D)/OkWindow/Button");
        EngineLoop.PressKey(KeyCode.Escape);
        GameStart.Until(() => Object.FindObjectOfType<PaidShop.PaidShopManager>() == null, 100, "shop closed");
        Assert.Null(EngineLoop.FindActive(Shop));
        Assert.Equal("SceneTitle", EngineLoop.ActiveScene);
    }
}
