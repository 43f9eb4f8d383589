/*
 * Checks the game's money rules end to end by typing commands into a running game and reading the
 * printed screen: offline earnings and their cap, shop prices and ad offers, interstitial ads,
 * paid multipliers, speed-up stacking and save recovery. Each test builds a later game state with
 * Late from EconomyTests, drives it through Play.Do, and reads results back through Show, Line,
 * Count, the static money and the preference flags. Expected numbers follow from earlier steps
 * within a test, so the order of commands inside each test matters.
 */
using System.IO;
using System.Linq;
using Xunit;
using static EconomyTests;

/// <summary>The rules and error paths behind offline earnings, the shop, ads, purchases, speed-up and the save.</summary>
public class EconomyRulesTests
{
    /// <summary>
    /// Splits the board line on '|' and counts entries whose trimmed text ends with the given word.
    /// For "board: 0:Doge1_6 racing | 1:- | 2:Doge1_1 boxed", "boxed" gives 1 and "-" gives 1.
    /// Because it matches the end, "Doge1_3" counts only plain dogs, not "Doge1_3 boxed" or racing
    /// ones.
    /// </summary>
    static int Count(Play play, string what) => Line(play.Show(), "board:").Split('|').Count(s => s.Trim().EndsWith(what));

    /// <summary>
    /// Path prefix of the shop rows; a row index and a button name are appended, as in Row +
    /// "0/ButtonBuy".
    /// </summary>
    const string Row = "PopupShop/ScrollRectShop/Content/";

    [Fact]
    public void OfflineNeedsThreeMinutesIsCappedAndBringsOneBoxPer31MinutesUpToTheFreeSlots()
    {
        using (var play = new Play())
        {
            // Level 3: six slots, two taken.
            Late(play, eToturialStep.s12_OpenShop, 6, 1000, 3, "Doge1_6", "Doge1_1");
            // Sends Doge1_6 from slot 0 to race, so something earns while away.
            play.Do("drag PlaceSystem/Slot0 FootPrintGroup\nwait 1");
            // 2.9 minutes is under the three-minute minimum, so neither the tip nor a box may
            // appear.
            play.Do("away 2.9");
            Assert.DoesNotContain("TipsOffline", play.Show());
            Assert.Equal(0, Count(play, "boxed"));

            // Doge1_6 earns 1465 / 7.5 s = 195.33 a minute away.
            play.Do("away 40");
            var show = play.Show();
            // Worked: 40 × 195.33 = 7,813; 40 minutes holds one full 31-minute period, so exactly
            // one box lands.
            Assert.Contains("TipsOffline/TextTime: 40:00", show);
            Assert.Contains("TipsOffline/TextMoney: 7,813", show);
            Assert.Equal(1, Count(play, "boxed"));
            // Collecting closes the tip, so the next absence opens a fresh one.
            play.Do("click TipsOffline/GameObjectButtonCollect");

            // 500 minutes is clamped to the 240-minute cap: 240 × 195.33 = 46,879, shown as
            // 46.88K.
            play.Do("away 500");
            show = play.Show();
            Assert.Contains("TipsOffline/TextTime: 240:00", show);
            Assert.Contains("TipsOffline/TextMoney: 46.88K", show);
            // 240 / 31 allows seven boxes, but only three slots were still empty, so boxes stop at
            // four in all and no slot stays empty.
            Assert.Equal(4, Count(play, "boxed"));
            Assert.Equal(0, Count(play, "-"));
            long before = Play.Money;
            play.Do("click TipsOffline/GameObjectButtonDouble\nwait 0.2");
            // Doubling pays twice the offline sum; the range leaves up to 2000 of slack above the
            // exact double.
            Assert.InRange(Play.Money - before, 2 * 46879, 2 * 46879 + 2000);

            // The 4X flag raises the cap, so the same 500 minutes now stop at 480.
            PlayerPrefsSystem.Is4TimesProfit = true;
            play.Do("away 500");
            Assert.Contains("TipsOffline/TextTime: 480:00", play.Show());
        }
    }

    [Fact]
    public void ShopPricesGrowAboveLevelOneTheAdDiscountIsTwentyPercentAndTheFreeDogComesBoxed()
    {
        using (var play = new Play())
        {
            Late(play, eToturialStep.s12_OpenShop, 6, 100000, 12, "Doge1_6");
            play.Do("click UISystem/GameObjectButtonShop\nwait 1");
            // Doge1_1 (level 1): x1.07; Doge1_2: 20 % off through the ad, then x1.175 on the full price.
            play.Do("click " + Row + "0/ButtonBuy\nwait 1");
            // An empty reply means the ad button was taken; it lowers row 1's shown price without
            // charging.
            Assert.Equal("", play.Do("click " + Row + "1/Button10Per\nwait 1"));
            // Collects every row's price text in screen order, taking what follows the first ':'.
            var costs = play.Show().Split('\n').Where(l => l.Contains("/TextCost:")).Select(l => l.Split(':')[1].Trim()).ToArray();
            // 100 × 1.07 = 107 after one buy; row 1's 300 less 20 % is 240.
            Assert.Equal(new[] { "107", "240" }, costs.Take(2));
            // Only the row-0 buy has been charged so far.
            Assert.Equal(100000 - 100, Play.Money);
            play.Do("click " + Row + "1/ButtonBuy\nwait 1");
            Assert.Equal(100000 - 100 - 240, Play.Money);
            // The next row-1 price grows from the full 300, not from 240: 300 × 1.175 = 352.5,
            // shown as 352.
            Assert.Contains("Content/ShopElement(Clone)/TextCost: 352\n", play.Show());

            // Best dog level 6: the level-1 row is free through an ad; the shop closes, a boxed dog lands.
            Assert.Equal("", play.Do("click " + Row + "0/ButtonFree\nwait 1"));
            // The "open:" line lists open popups; the free ad closes the shop.
            Assert.DoesNotContain("PopupShop", Line(play.Show(), "open:"));
            Assert.Equal(1, Count(play, "Doge1_1 boxed"));
            // The free dog costs nothing: money stays at 100,000 − 100 − 240.
            Assert.Equal(100000 - 340, Play.Money);
        }
    }

    /// <summary>
    /// Buys row 2 (Doge1_3) up to twelve times, stopping as soon as the upgrade offer is open, and
    /// fails the test if it never opens.
    /// </summary>
    static void BuyUntilOffer(Play play)
    {
        for (int i = 0; i < 12 && !Line(play.Show(), "open:").Contains("TipsAdsUpgrade"); i++)
        {
            play.Do("click " + Row + "2/ButtonBuy\nwait 0.5");
        }
        Assert.Contains("TipsAdsUpgrade", Line(play.Show(), "open:"));
    }

    [Fact]
    public void TheUpgradeOfferGivesTheNextDogInAGoldBoxOrThePlainDogWhenDeclined()
    {
        using (var play = new Play())
        {
            // Doge1_3's shop unlock is Doge1_6, the best dog: each buy has a 20 % chance of the offer.
            Late(play, eToturialStep.s12_OpenShop, 6, 1000000, 12, "Doge1_6");
            // Seeding Unity's random generator makes the 20 % draws repeat, so the number of buys
            // before the offer is the same every run.
            UnityEngine.Random.InitState(1);
            play.Do("click UISystem/GameObjectButtonShop\nwait 1");
            BuyUntilOffer(play);
            long money = Play.Money;
            // Plain Doge1_3 count before answering, so the test can tell whether a plain dog was
            // added.
            int plain = Count(play, "Doge1_3");
            // Accepting through the ad gives a boxed Doge1_4 instead of a plain Doge1_3.
            play.Do("click TipsAdsUpgrade/GameObjectButtonAds\nwait 3");
            Assert.Equal(1, Count(play, "Doge1_4 boxed"));
            Assert.Equal(plain, Count(play, "Doge1_3"));
            // The buys that led to the offer were still charged.
            Assert.True(Play.Money < money);
            // After accepting, no popup stays open, not even the shop.
            Assert.Equal("", Line(play.Show(), "open:").Replace("open:", "").Trim());

            // Reopens the shop, since accepting closed it.
            play.Do("click UISystem/GameObjectButtonShop\nwait 1");
            BuyUntilOffer(play);
            money = Play.Money;
            plain = Count(play, "Doge1_3");
            // Declining with X gives the plain Doge1_3; the gold box count stays at the one from
            // the first offer.
            play.Do("click TipsAdsUpgrade/GameObjectButtonX\nwait 1");
            Assert.Equal(plain + 1, Count(play, "Doge1_3"));
            Assert.Equal(1, Count(play, "Doge1_4 boxed"));
            Assert.True(Play.Money < money);
            Assert.DoesNotContain("TipsAdsUpgrade", Line(play.Show(), "open:"));
        }
    }

    [Fact]
    public void ThreeShopOpeningsWithout2XShowAnInterstitial()
    {
        // One open and close of the shop, a second each.
        const string openClose = "click UISystem/GameObjectButtonShop\nwait 1\nclick PopupShop/GameObjectButtonX\nwait 1";
        using (var play = new Play())
        {
            Late(play, eToturialStep.s14_OpenStage2, 6, 1000, 1, "Doge1_6");
            // Counts interstitial calls in the game's log, so each check sees the running total.
            int Ads() => play.Log.Split('\n').Count(l => l.Contains("ShowAdMobInterstitialAd"));
            play.Do(openClose + "\n" + openClose);
            // Two openings are not yet enough.
            Assert.Equal(0, Ads());
            play.Do(openClose);
            // The third opening shows exactly one.
            Assert.Equal(1, Ads());
            PlayerPrefsSystem.Is2TimesProfit = true;
            // With 2X owned, three more openings add none.
            play.Do(openClose + "\n" + openClose + "\n" + openClose);
            Assert.Equal(1, Ads());
        }
    }

    [Fact]
    public void APaidPurchaseSetsTheMultiplierAndRaisesTheOfflineCap()
    {
        using (var play = new Play())
        {
            Late(play, eToturialStep.s14_OpenStage2, 7, 2000, 1, "Doge1_7");
            play.Do("drag PlaceSystem/Slot0 FootPrintGroup\nwait 1");
            // Earnings per second with one racer and no multiplier, the base for the 2× check.
            long normal = PerSec(play);
            // Makes the next store purchase succeed; only that one, as the test checks below.
            UnityEngine.Purchasing.StoreStandIn.PayNextPurchase();
            play.Do("click UISystem/GameObjectButtonIAP\nwait 1\nclick PopupIAP/ButtonBuy2X\nwait 1");
            Assert.True(PlayerPrefsSystem.Is2TimesProfit);
            var show = play.Show();
            Assert.Contains("PopupIAP/TextCurrency: Current: 2X Profit", show);
            // The bought 2X price line disappears while 4X stays on sale.
            Assert.DoesNotContain("Text2XPrice", show);
            Assert.Contains("PopupIAP/Text4XPrice: $3.99", show);
            Assert.Equal(2 * normal, PerSec(play));
            // The next purchase is unpaid again.
            play.Do("click PopupIAP/ButtonBuy4X\nwait 1");
            Assert.False(PlayerPrefsSystem.Is4TimesProfit);
            // Closing the popup and going away 500 minutes shows the cap for 2X alone: 360
            // minutes, between the plain 240 and the 4X 480.
            play.Do("click PopupIAP/ButtonX\nwait 1\naway 500");
            Assert.Contains("TipsOffline/TextTime: 360:00", play.Show());
        }
    }

    [Fact]
    public void SpeedUpGrantsAddUpToAtMostAnHourAndEverythingReturnsWhenItEnds()
    {
        using (var play = new Play())
        {
            Late(play, eToturialStep.s12_OpenShop, 4, 2000, 1, "Doge1_4");
            play.Do("drag PlaceSystem/Slot0 FootPrintGroup\nwait 1");
            long normal = PerSec(play);
            // One grant reads 02:2x a second later (see SpeedUp), so two stacked grants read
            // 04:5x.
            play.Do("click UISystem/GameObjectButtonSpeedUp\nwait 1\nclick UISystem/GameObjectButtonSpeedUp\nwait 1");
            Assert.Contains("TextSpeedUpTime: 04:5", play.Show());
            // Thirty more presses would far pass an hour; the clock stops just under 60:00.
            for (int i = 0; i < 30; i++) play.Do("click UISystem/GameObjectButtonSpeedUp");
            Assert.Contains("TextSpeedUpTime: 59:5", play.Show());
            // 3601 seconds outlasts the hour, so the boost must be over.
            play.Do("wait 3601");
            var show = play.Show();
            Assert.DoesNotContain("TextSpeedUpTime", show);
            // The stage music and the base rate come back once the speed-up ends.
            Assert.Contains("music: Stage1", show);
            Assert.Equal(normal, PerSec(play));
        }
    }

    [Fact]
    public void ABrokenSaveFallsBackToItsBackupAndBothBrokenShowTheErrorPopup()
    {
        // A save cut off after its first object, so it cannot parse.
        const string broken = "{\"StageDatas\":[{";
        using (var play = new Play())
        {
            play.Do(Play.Tutorial);
            play.Host.Quit();
            PlayerPrefsSystem.ReadSaveType = 0;
            // The broken text goes into the preference save; the restart must still bring back the
            // tutorial's end state.
            PlayerPrefsSystem.SaveDataString = broken;
            play.Restart();
            var show = play.Show();
            // 1,869 and Doge1_3 racing are the tutorial's end state, so the game fell back to a
            // good copy.
            Assert.Contains("ValueSystem/TextMoney: 1,869", show);
            Assert.Contains("1:Doge1_3 racing", show);
        }
        // Editor mode keeps the save in GameSave.dat and GameSaveBackup.dat under DataDir, so the
        // files can be broken by hand.
        using (var play = new Play(editor: true))
        {
            play.Do(Play.Tutorial);
            play.Host.Quit();
            PlayerPrefsSystem.ReadSaveType = 0;
            // Only the main file is broken: the backup still restores.
            File.WriteAllText(Path.Combine(play.DataDir, "GameSave.dat"), broken);
            play.Restart();
            Assert.Contains("1:Doge1_3 racing", play.Show());
            play.Host.Quit();
            File.WriteAllText(Path.Combine(play.DataDir, "GameSave.dat"), broken);
            // With both copies broken there is nothing to fall back to.
            File.WriteAllText(Path.Combine(play.DataDir, "GameSaveBackup.dat"), broken);
            play.Restart();
            var show = play.Show();
            Assert.Contains("PopupError", Line(show, "open:"));
            // The error popup opens, and the screen reports stage 0 instead of the saved stage 1.
            Assert.Contains("stage 0", show);
        }
    }
}
