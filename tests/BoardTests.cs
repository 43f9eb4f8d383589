/*
 * Covers one path through each main feature of the board. Board writes a starting game into the
 * save and restarts into it, so a test begins from a known board past the first-stage tutorial.
 * Tests drive the game through Play's command script. They read state back from the Show text,
 * whose "board:" line BoardLine picks out, and from ValueSystem, PlayerDataSystem and
 * PlayerPrefsSystem. Board also seeds UnityEngine.Random, so the timed clone rolls that the box
 * and rabbit tests wait for repeat from run to run.
 */
using System.Linq;
using Xunit;

/// <summary>Buying, merging, racing, selling, levels, boxes, the rabbit, the cheat button and the drag hint, each played once through the built scenes.</summary>
public class BoardTests
{
    /// <summary>
    /// A game past the first-stage tutorial at the given level and money, with these dogs in slots
    /// 0, 1, ... ("box:" boxes one, null leaves the slot empty), set up through the save and
    /// restarted.
    /// </summary>
    internal static Play Board(int level, long money, params string[] slots)
    {
        var play = new Play();
        var data = Singleton<PlayerDataSystem>.Instance;
        // Setting the tutorial step to s12_OpenShop is what puts the game past the first-stage
        // tutorial.
        data.CurrStep = eToturialStep.s12_OpenShop;
        data.SetLevel(level);
        data.SetMoney(money);
        for (int i = 0; i < slots.Length; i++)
        {
            // A null entry writes nothing for that slot, so the slot starts empty.
            if (slots[i] == null) continue;
            var id = slots[i].Replace("box:", "");
            data.SetMaxdDogeID(id);
            // IsBoxing is true exactly when the "box:" prefix was stripped, since only then does
            // the id differ from the entry.
            data.SetDogePlaceStateAndSave(i, new DogePlaceState { ID = id, IsBoxing = slots[i] != id });
        }
        // The clone timer's rolls repeat from run to run.
        UnityEngine.Random.InitState(1);
        // The restart loads the scene from the save written above, so the board, level and money
        // take effect.
        play.Restart();
        return play;
    }

    /// <summary>
    /// First throws if Show has no line starting with "board: ".
    /// </summary>
    internal static string BoardLine(string show) => show.Split('\n').First(l => l.StartsWith("board: "));

    [Fact]
    public void BuyADog()
    {
        using (var play = new Play())
        {
            // After one buy at 100, money reads 1,900 and the next price is 100 × 1.07 = 107.
            play.Do("click UISystem/GameObjectButtonBuy\nwait 1");
            var show = play.Show();
            Assert.Contains("ValueSystem/TextMoney: 1,900", show);
            Assert.Contains("board: 0:Doge1_1 | 1:- | 2:- | 3:-\n", show);
            Assert.Contains("UISystem/GameObjectButtonBuy/TextBuyCost: 107", show);
        }
    }

    [Fact]
    public void Merge()
    {
        using (var play = Board(1, 2000, "Doge1_2", "Doge1_2"))
        {
            // Two Doge1_2 merge into one Doge1_3 in the target slot and empty the dragged slot.
            // The merge gives 10 experience and, since Doge1_3 is a new best dog, opens
            // TipsNewDoge.
            play.Do("drag PlaceSystem/Slot0 PlaceSystem/Slot1\nwait 1");
            var show = play.Show();
            Assert.Contains("board: 0:- | 1:Doge1_3 | 2:- | 3:-\n", show);
            Assert.Equal(10, ValueSystem.Instance.Exp);
            Assert.Contains("open: TipsNewDoge", show);
            Assert.Equal("Doge1_3", Singleton<PlayerDataSystem>.Instance.GetMaxDogeID());
        }
    }

    [Fact]
    public void Race()
    {
        using (var play = Board(1, 2000, "Doge1_2", "Doge1_3"))
        {
            // Dropping a dog on the track starts it racing; it keeps its slot and is marked
            // racing.
            play.Do("drag PlaceSystem/Slot0 FootPrintGroup\nwait 0.5");
            var show = play.Show();
            Assert.Contains("board: 0:Doge1_2 racing | 1:Doge1_3", show);
            Assert.Contains("Canvas/GameObjectTextNowPlace/TextNowPlace: 1/1", show);
            Assert.Contains("ValueSystem/TextMoneyPerSec: 5/s", show);   // 38 / 7.5
            play.Do("wait 20");
            long gain = Play.Money - 2000;
            // 20 s covers at least one lap, and the gain has to be a whole number of 38-money
            // laps.
            Assert.True(gain >= 38 && gain % 38 == 0, "laps pay 38 each: " + gain);
            // Tapping the runner gives 38 / 7.5 × 1.3 ≈ 6.59, shown as 6/s, so the rate text drops
            // the fraction.
            play.Do("click DogeRun(Clone)");
            Assert.Contains("ValueSystem/TextMoneyPerSec: 6/s", play.Show());   // x1.3 for a second
            // After 1.2 s the boost has worn off and the rate is back to 38 / 7.5 ≈ 5.07, shown as
            // 5/s.
            play.Do("wait 1.2");
            Assert.Contains("ValueSystem/TextMoneyPerSec: 5/s", play.Show());
            // Clicking the racing dog's slot calls it back: the track is empty and income drops to
            // 0/s.
            play.Do("click PlaceSystem/Slot0\nwait 1");
            show = play.Show();
            Assert.Contains("board: 0:Doge1_2 | 1:Doge1_3", show);
            Assert.Contains("TextNowPlace: 0/1", show);
            Assert.Contains("ValueSystem/TextMoneyPerSec: 0/s", show);
        }
    }

    [Fact]
    public void Sell()
    {
        using (var play = Board(1, 2000, "Doge1_3", "Doge1_2"))
        {
            // Doge1_3 in slot 0 is the best dog, so slot 1 is sold. Doge1_2 pays 300: 2000 becomes
            // 2300.
            play.Do("drag PlaceSystem/Slot1 UISystem/GameObjectRemoveDoge\nwait 1");
            Assert.Contains("board: 0:Doge1_3 | 1:- |", play.Show());
            Assert.Equal(2300, Play.Money);
        }
    }

    [Fact]
    public void LevelUp()
    {
        using (var play = Board(1, 2000, "Doge1_1", "Doge1_1", "Doge1_3"))
        {
            // Experience 15 plus the Doge1_1 merge is exactly enough for level 2, so none is left
            // over.
            Singleton<PlayerDataSystem>.Instance.SetExp(15);
            play.Restart();
            play.Do("drag PlaceSystem/Slot0 PlaceSystem/Slot1\nwait 1");
            var show = play.Show();
            Assert.Contains("open: TipsLevelUp", show);
            Assert.Contains("ValueSystem/TextLevel: 2", show);
            // Level 2 adds a fifth slot and a second footprint but pays no money, so the total
            // stays at 2000.
            Assert.Contains("board: 0:- | 1:Doge1_2 | 2:Doge1_3 | 3:- | 4:-\n", show);
            Assert.Contains("TextNowPlace: 0/2", show);
            Assert.Equal(0, ValueSystem.Instance.Exp);
            Assert.Equal(2000, Play.Money);
        }
    }

    [Fact]
    public void RewardBoxes()
    {
        using (var play = Board(1, 2000, "Doge1_3"))
        {
            // 14.5 s is less than the shortest 15 s cycle, so no box or rabbit can have come yet.
            play.Do("wait 14.5");
            Assert.Contains("board: 0:Doge1_3 | 1:- | 2:- | 3:-\n", play.Show());
            Assert.False(GameHost.Find("Rabbit").activeSelf);
            // Each 15-25 s cycle brings a box, or the rabbit (30 %); a box comes within a few.
            for (int i = 0; i < 250 && !play.Show().Contains("boxed"); i++)
            {
                play.Do("wait 1");
            }
            var board = BoardLine(play.Show());
            Assert.Contains("Doge1_1 boxed", board);   // best dog 3: CloneTable level 1 to 1
            // FindIndex over the pieces split on "|" gives the slot number, because each piece
            // holds one slot in order from 0.
            int slot = board.Split('|').ToList().FindIndex(s => s.Contains("boxed"));
            play.Restart(quit: false);   // killed: the box was saved in the slot it landed in
            Assert.Equal(board, BoardLine(play.Show()));
            play.Do("click PlaceSystem/Slot" + slot + "\nwait 0.5");
            // " |" is appended so that the last slot, which has no trailing bar, can also match.
            Assert.Contains(slot + ":Doge1_1 |", BoardLine(play.Show()) + " |");
        }
    }

    [Fact]
    public void Rabbit()
    {
        // A full board: each 15-25 s clone cycle brings the rabbit (30 %) or nothing.
        using (var play = Board(5, 0, "Doge1_3", "Doge1_1", "Doge1_1", "Doge1_1", "Doge1_1", "Doge1_1", "Doge1_1", "Doge1_1"))
        {
            var rabbit = GameHost.Find("Rabbit");
            void Arrive()
            {
                // Polls every 0.5 s for up to 500 steps (250 s of play) until the rabbit is
                // active.
                for (int i = 0; i < 500 && !rabbit.activeSelf; i++) play.Do("wait 0.5");
                Assert.True(rabbit.activeSelf);
            }
            Arrive();
            play.Do("click Rabbit");
            Assert.InRange(Play.Money, 32, 128);   // 2^5 x 1..4
            long tap = Play.Money;
            play.Do("click Rabbit\nclick Rabbit\nclick Rabbit\nclick Rabbit");
            // Each tap pays the same amount, so five taps give five times the first tap's money.
            Assert.Equal(5 * tap, Play.Money);
            // After five taps the rabbit is no longer on screen.
            Assert.StartsWith("not on screen", play.Do("click Rabbit"));
            Arrive();
            // An untouched rabbit is still there 9 s after it was found but gone by 10.5 s.
            play.Do("wait 9");
            Assert.True(rabbit.activeSelf);
            play.Do("wait 1.5");
            Assert.False(rabbit.activeSelf);
        }
    }


    [Fact]
    public void CheatButton()
    {
        using (var play = new Play())
        {
            play.Do("click Cheater/GameObjectImageCheaterMoney");
            Assert.Equal(UsefullMethod.MAX_MONEY, Play.Money);
            // A second tap keeps money at the cap, and the saved money matches it.
            play.Do("click Cheater/GameObjectImageCheaterMoney\nwait 1");
            Assert.Equal(UsefullMethod.MAX_MONEY, Play.Money);
            Assert.Equal(UsefullMethod.MAX_MONEY, Singleton<PlayerDataSystem>.Instance.GetMoney());
        }
    }

    [Fact]
    public void DragHint()
    {
        using (var play = Board(3, 2000, "Doge1_1", "Doge1_3", "Doge1_2"))
        {
            // No drag hint shows in the first 7 s of play.
            play.Do("wait 7");
            Assert.DoesNotContain("finger:", play.Show());
            // The finger shows on the best dog, then slides onto the track's drop zone.
            string first = null, line = "";
            // Samples every 0.02 s for at most 150 steps (3 s of play). first keeps the first
            // non-empty finger line, and line keeps the latest.
            for (int i = 0; i < 150 && line != "finger: near FootPrintGroup"; i++)
            {
                play.Do("wait 0.02");
                line = EconomyTests.Line(play.Show(), "finger:");
                first = first ?? (line == "" ? null : line);
            }
            Assert.Equal("finger: near PlaceSystem/Slot1 (Doge1_3)", first);
            Assert.Equal("finger: near FootPrintGroup", line);
            // Sending both other dogs racing ends the hint: after 10 s no finger shows and
            // HadDragTutorial is set.
            play.Do("drag PlaceSystem/Slot0 FootPrintGroup\ndrag PlaceSystem/Slot2 FootPrintGroup\nwait 10");
            Assert.DoesNotContain("finger:", play.Show());
            Assert.True(PlayerPrefsSystem.HadDragTutorial);
        }
    }
}
