/*
 * Plays the board's edge cases through the scripted Play host. Each test starts from a saved board
 * built by BoardTests.Board, or from a fresh game, and drives it with click, drag and wait
 * commands that run in the order given. It then reads the results from Play.Money, ValueSystem and
 * the text that Show returns. NextLap turns one lap's payout into a number by watching the money
 * while play time advances.
 */
using Xunit;

/// <summary>The rules and branches under buying, merging, selling, lap money and level ups.</summary>
public class BoardRulesTests
{
    /// <summary>Waits for the next lap and returns what it paid.</summary>
    static long NextLap(Play play)
    {
        long before = Play.Money;
        // Polls in 0.05 s steps for at most 300 steps (15 s of play) and stops at the first change
        // in money. If nothing pays in that time the result is 0, and any other money change in
        // that window is counted as the lap.
        for (int i = 0; i < 300 && Play.Money == before; i++)
        {
            play.Do("wait 0.05");
        }
        return Play.Money - before;
    }

    [Fact]
    public void BuyPriceGrowsBy7PercentAndFullBoardOrTooLittleMoneyBuysNothing()
    {
        using (var play = BoardTests.Board(1, 330, "Doge1_3"))
        {
            // Level 1 gives four slots and slot 0 is already taken, so three buys fill the board.
            play.Do("click UISystem/GameObjectButtonBuy\nclick UISystem/GameObjectButtonBuy\nclick UISystem/GameObjectButtonBuy\nwait 1");
            var show = play.Show();
            Assert.Equal(9, Play.Money);   // 100 + 107 + 114
            Assert.Contains("TextBuyCost: 122", show);   // 100 x 1.07^3
            Assert.Contains("board: 0:Doge1_3 | 1:Doge1_1 | 2:Doge1_1 | 3:Doge1_1\n", show);
            play.Restart(quit: false);   // killed: each bought dog was saved in its own slot
            Assert.Contains("board: 0:Doge1_3 | 1:Doge1_1 | 2:Doge1_1 | 3:Doge1_1\n", play.Show());

            // A buy on a full board opens the no-space popup and charges nothing.
            play.Do("click UISystem/GameObjectButtonBuy");
            Assert.Contains("open: PopupNoSpace", play.Show());
            Assert.Equal(9, Play.Money);

            // Closes the popup, then sells the Doge1_1 in slot 3 for 100: 9 + 100 = 109.
            play.Do("click PopupNoSpace/GameObjectButtonX\ndrag PlaceSystem/Slot3 UISystem/GameObjectRemoveDoge\nwait 1");
            Assert.Equal(109, Play.Money);
            // The price is still 122, above the 109 in hand, so this buy does nothing: no dog, no
            // charge and no no-space popup.
            play.Do("click UISystem/GameObjectButtonBuy\nwait 1");
            show = play.Show();
            Assert.Equal(109, Play.Money);
            Assert.Contains("board: 0:Doge1_3 | 1:Doge1_1 | 2:Doge1_1 | 3:-\n", show);
            Assert.DoesNotContain("PopupNoSpace", show);
        }
    }

    [Fact]
    public void BuyButtonChargesTheShopRowsDiscountAndUsesItUp()
    {
        using (var play = new Play())
        {
            EconomyTests.Late(play, eToturialStep.Finish_All, 5, 1000, 1, "Doge1_5");
            const string row = "PopupShop/ScrollRectShop/Content/0/";
            // The Button10Per control on the shop's first row turns the buy price to 80 until one
            // dog is bought.
            play.Ok("click UISystem/GameObjectButtonShop\nwait 1\nclick " + row + "Button10Per\nwait 1\nclick PopupShop/GameObjectButtonX\nwait 1");
            Assert.Contains("TextBuyCost: 80\n", play.Show());
            play.Ok("click UISystem/GameObjectButtonBuy\nwait 1\nclick UISystem/GameObjectButtonShop\nwait 1");
            var show = play.Show();
            // One buy at 80 takes 1000 down to 920 and uses the discount up. The button and the
            // shop row then both return to the plain second-dog price of 107.
            Assert.Equal(920, Play.Money);
            Assert.Contains("TextBuyCost: 107\n", show);
            // The click path picks the row by its index 0, while Show lists it under the object
            // name ShopElement(Clone), so the path is rewritten before the check.
            Assert.Contains(row.Replace("/0/", "/ShopElement(Clone)/") + "TextCost: 107\n", show);
        }
    }

    [Fact]
    public void MergeOntoOtherKindOrBoxSwapsOntoEmptyMovesAndTopLevelStays()
    {
        using (var play = BoardTests.Board(3, 0, "Doge1_2", "Doge1_3", "box:Doge1_1", "Doge1_16", "Doge1_16"))
        {
            // Closes the new-stage tip, then drops Doge1_2 on Doge1_3: dogs of different kinds
            // swap slots instead of merging.
            play.Do("click TipsNewStage/GameObjectButtonYes\ndrag PlaceSystem/Slot0 PlaceSystem/Slot1\nwait 1");
            Assert.Contains("board: 0:Doge1_3 | 1:Doge1_2 | 2:Doge1_1 boxed |", play.Show());
            Assert.DoesNotContain("tween error", play.Log);   // a dog never boxed has no box to slide
            // A dog dropped on a boxed dog also swaps, and the boxed Doge1_1 keeps its box in slot
            // 1.
            play.Do("drag PlaceSystem/Slot1 PlaceSystem/Slot2\nwait 1");
            Assert.Contains("board: 0:Doge1_3 | 1:Doge1_1 boxed | 2:Doge1_2 |", play.Show());
            // The two Doge1_16 stay apart and award no experience.
            play.Do("drag PlaceSystem/Slot3 PlaceSystem/Slot4\nwait 1");
            Assert.Contains("| 3:Doge1_16 | 4:Doge1_16 |", play.Show());
            Assert.Equal(0, ValueSystem.Instance.Exp);
            // A drop on an empty slot moves the dog and leaves its old slot empty.
            play.Do("drag PlaceSystem/Slot2 PlaceSystem/Slot5\nwait 1");
            Assert.Contains("| 2:- | 3:Doge1_16 | 4:Doge1_16 | 5:Doge1_2\n", play.Show());
            // The restart reads the board back from the save, so each swap and move above was
            // saved.
            play.Restart();
            Assert.Contains("board: 0:Doge1_3 | 1:Doge1_1 boxed | 2:- | 3:Doge1_16 | 4:Doge1_16 | 5:Doge1_2\n", play.Show());
        }
    }

    [Fact]
    public void BestDogAndLastDogCannotBeSold()
    {
        using (var play = BoardTests.Board(1, 0, "Doge1_3", "Doge1_1"))
        {
            // Slot 0 holds the best dog, so the sale is refused and no money is paid.
            play.Do("drag PlaceSystem/Slot0 UISystem/GameObjectRemoveDoge\nwait 1");
            Assert.Contains("board: 0:Doge1_3 | 1:Doge1_1 |", play.Show());
            Assert.Equal(0, Play.Money);
            play.Do("drag PlaceSystem/Slot1 UISystem/GameObjectRemoveDoge\nwait 1");
            Assert.Contains("board: 0:Doge1_3 | 1:- |", play.Show());
            Assert.Equal(100, Play.Money);
        }
        // The only dog on this board is Doge1_1 in slot 1.
        using (var play = BoardTests.Board(1, 0, null, "Doge1_1"))
        {
            Singleton<PlayerDataSystem>.Instance.SetMaxdDogeID("Doge1_3");   // the best dog gone
            // The best dog is recorded as Doge1_3 but is not on the board, so this sale is refused
            // because Doge1_1 is the last dog.
            play.Do("drag PlaceSystem/Slot1 UISystem/GameObjectRemoveDoge\nwait 1");
            Assert.Contains("board: 0:- | 1:Doge1_1 |", play.Show());
            Assert.Equal(0, Play.Money);
        }
    }

    [Fact]
    public void LapPaysBoughtMultiplierAndTenPercentWhenEveryFootprintIsFilled()
    {
        using (var play = BoardTests.Board(2, 0, "Doge1_1", "Doge1_2", "Doge1_3"))
        {
            // As profit flags are added, only the highest one set applies, not their product: 15 ×
            // 2 = 30, then × 4 = 60, then × 8 = 120. Multiplying them together would give 15 × 2 ×
            // 4 × 8 = 960.
            PlayerPrefsSystem.Is2TimesProfit = true;
            play.Do("drag PlaceSystem/Slot0 FootPrintGroup");
            Assert.Equal(30, NextLap(play));   // Doge1_1 profit 15
            PlayerPrefsSystem.Is4TimesProfit = true;
            Assert.Equal(60, NextLap(play));
            PlayerPrefsSystem.Is8TimesProfit = true;
            Assert.Equal(120, NextLap(play));

            // A second racing dog fills both footprints of level 2, which adds the 10 % bonus on
            // top of × 8.
            play.Do("drag PlaceSystem/Slot1 FootPrintGroup");
            Assert.Contains("TextMoneyPerSec: 61/s", play.Show());   // (15 + 38) / 7.5 x 8 x 1.1
            long lap = NextLap(play);
            // NextLap stops at the first payout, which can be one dog's lap or both dogs at once.
            // That gives 15 × 8 × 1.1 = 132, or 38 × 8 × 1.1 = 334.4, paid as 334, or 132 + 334 =
            // 466.
            Assert.True(lap == 132 || lap == 334 || lap == 466, "lap paid " + lap);   // x8 x1.1
        }
    }

    [Fact]
    public void LevelUpCarriesLeftoverExperienceAndFromThirteenPaysMoneyInsteadOfSlots()
    {
        using (var play = BoardTests.Board(12, 0, "Doge1_1", "Doge1_1", "Doge1_10"))
        {
            // The restart loads the saved experience, and the merge that follows adds enough to
            // pass level 12.
            Singleton<PlayerDataSystem>.Instance.SetExp(1555);
            play.Restart();
            play.Do("drag PlaceSystem/Slot0 PlaceSystem/Slot1\nwait 1");
            var show = play.Show();
            Assert.Contains("open: TipsLevelUp", show);
            Assert.Contains("ValueSystem/TextLevel: 13", show);
            // BaseCost of the best dog's level - 4 (Doge1_6, 24,300) x 2 + (13 + 2) x 100,000
            Assert.Equal(1548600, Play.Money);
            // The board still ends at slot 14, since from level 13 a level up pays money instead
            // of adding slots.
            Assert.Contains("| 14:-\n", show);
            Assert.Contains("TextNowPlace: 0/10", show);
        }
        // Several levels' worth at once: each level takes off its own threshold (level 5 needs 300,
        // level 6 needs 420), so 640 leaves level 6 with 340.
        using (var play = BoardTests.Board(5, 0, "Doge1_8", "Doge1_8"))
        {
            play.Do("drag PlaceSystem/Slot0 PlaceSystem/Slot1\nwait 1");
            Assert.Equal(6, ValueSystem.Instance.Level);
            Assert.Equal(340, ValueSystem.Instance.Exp);
        }
    }
}
