/*
 * Purchase tests for the coin, gem, life and starter-pack stores. A test that expects a reward
 * calls Pay first, then clicks a product button and checks the balances saved in PlayerPrefs.
 * Without Pay the purchase is declined and nothing is saved. Other tests cover the store prices
 * shown, platform rules for restoring purchases, the no-network popup, and where the starter pack
 * returns to.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoinShopTests : SceneTest
{
    [Fact]
    public void StorePricesReplaceTheCachedOnesInOrder()
    {
        Do("open coins");
        // The six price labels must show the store's prices in button order, and the currency
        // label also comes from the store.
        Assert.Equal(new[] { "0.99", "1.99", "3.99", "4.99", "9.99", "19.99" }, Enumerable.Range(0, 6).Select(i => Text("coins/price" + i)));
        Assert.Equal("USD", Text("coins/currency5"));
    }

    [Fact]
    public void PaidCoinPackAddsCoinsAndPaidBundleAddsCoinsAndGems()
    {
        Pay();
        Do("open coins", "click coins/500Coins");
        Assert.Equal(2500, Saved("Coin"));
        Assert.Equal(0, Saved("Gem"));
        // The junior pack adds 50000 coins and 500 gems on top of the 2500 coins from the 500Coins
        // pack, and it sets buyAnyThing to 1.
        Do("click coins/juniorpack");
        Assert.Equal(52500, Saved("Coin"));
        Assert.Equal(500, Saved("Gem"));
        Assert.Equal(1, Saved("buyAnyThing"));
    }

    [Fact]
    public void UnpaidPurchaseAddsNothing()
    {
        Do("open coins", "click coins/6000Coins");
        Assert.Contains("PaymentDeclined", Printed);
        // A declined payment must leave the Coin key unset, not merely at zero.
        Assert.False(PlayerPrefs.HasKey("Coin"));
    }

    [Fact]
    public void RestorePurchasesRunsOnlyOnApplePlatforms()
    {
        Do("open coins", "click coins/RestorePurchases");
        Assert.Contains("Not supported on this platform. Current = Android", Printed);
        // On the iPhone platform the restore goes ahead instead of being refused.
        Do("set Application.platform IPhonePlayer", "click coins/RestorePurchases");
        Assert.Contains("RestorePurchases continuing: True", Printed);
    }
}

public class GemShopTests : SceneTest
{
    [Fact]
    public void PaidGemPackAddsGems()
    {
        Pay();
        Do("open gems", "click gems/30Gems");
        // The 30Gems pack saves 45 gems and leaves coins at 0.
        Assert.Equal(45, Saved("Gem"));
        Assert.Equal(0, Saved("Coin"));
    }

    [Fact]
    public void PaidStarterPackAddsCoinsAndGemsAndRecordsIt()
    {
        Pay();
        // Bought from the gem shop, the starter pack pays the same 4000 coins and 25 gems as the
        // starter screen does.
        Do("open gems", "click gems/btnBuyStarterPack");
        Assert.Equal(4000, Saved("Coin"));
        Assert.Equal(25, Saved("Gem"));
        Assert.Equal(1, Saved("is_buy_starter_pack"));
    }
}

public class LifeShopTests : SceneTest
{
    [Fact]
    public void PaidLifeUpgradeGivesFiveHearts()
    {
        Pay();
        Do("open life", "click life/ButtonBuy");
        Assert.Equal(5, Saved("Heart"));
        Assert.Equal("5", Text("life/numberLife"));
        // After the upgrade the buy button hides, and both the life screen and the top bar show 5
        // hearts.
        Assert.False(host.Find("life/ButtonBuy").activeSelf);
        Assert.Equal("5", Text("topbar/heart"));
        Assert.Equal(1, Saved("is_buy_life"));
    }

    [Fact]
    public void WithoutNetworkThePopupShowsAndNothingIsBought()
    {
        Pay();
        // With no network the popup appears and no purchase is started.
        Do("set Application.internetReachability NotReachable", "open life", "click life/ButtonBuy");
        Assert.True(host.Find("NoInternet(Clone)").activeInHierarchy);
        Assert.False(PlayerPrefs.HasKey("Heart"));
        Assert.DoesNotContain("Purchasing product", Printed);
    }

    [Fact]
    public void StarterPackGoesBackToTheWinScreenOrToTheMap()
    {
        Pay();
        // From the win screen the pack hands back to GameWin and closes the life screen without
        // loading a scene; from the lose screen it loads build index 2.
        Do("open game/win", "open life", "click life/btnBuyStarterPack");
        Assert.Equal(4000, Saved("Coin"));
        Assert.Contains("GameWin", Printed);
        Assert.True(Gone("life"));
        Assert.Equal(-1, SceneManager.loadedBuildIndex);

        // A new Host runs the lose-screen case.
        host = new Host();
        Pay();
        Do("open game/lose", "open life", "click life/btnBuyStarterPack");
        Assert.Equal(2, SceneManager.loadedBuildIndex);
    }
}

public class StarterPackTests : SceneTest
{
    [Fact]
    public void PaidPackAddsCoinsAndGemsRecordsItAndRemovesTheOffer()
    {
        Do("open starter");
        // The price label joins the currency code and the price with a space.
        Assert.Equal("USD 2.99", Text("starter/startPackPrice"));
        Pay();
        Do("click starter/buyIAPs");
        Assert.Equal(4000, Saved("Coin"));
        Assert.Equal(25, Saved("Gem"));
        Assert.Equal(1, Saved("is_buy_starter_pack"));
        // After payment the starter screen is removed.
        Assert.True(Gone("starter"));
    }
}
