/*
 * Covers the main economy features one scenario each: speed-up, offline earnings, the shop, in-app
 * purchases, save and restore, and notifications. Late writes a later game state through
 * PlayerDataSystem and restarts, so tests begin past the tutorial without playing it. Line and
 * PerSec read single values out of the printed screen, and EconomyRulesTests reuses all three
 * helpers. Each test runs in its own Play, whose data folder Dispose removes.
 */
using System;
using System.Linq;
using UTNotifications;
using Xunit;

/// <summary>Speed-up, offline earnings, shop, in-app purchases, save, notifications.</summary>
public class EconomyTests
{
    /// <summary>
    /// A later state set up through the game's save API, then a restart: tutorial step, money, level,
    /// every stage-1 dog up to the best one owned, and dogs on the board (the last save keeps them).
    /// </summary>
    internal static void Late(Play play, eToturialStep step, int best, long money, int level, params string[] dogs)
    {
        // Written into the running game's data; the restart at the end loads it as a new start
        // would.
        var data = Singleton<PlayerDataSystem>.Instance;
        data.CurrStep = step;
        ValueSystem.Instance.Money = money;
        data.SetLevel(level);
        // Owns every dog from Doge1_1 up to the best, e.g. best 6 adds Doge1_1 to Doge1_6, so shop
        // rows unlocked by those dogs open.
        for (int l = 1; l <= best; l++) data.AddDogeHave("Doge1_" + l);
        data.SetMaxdDogeID("Doge1_" + best);
        // Slot i gets dogs[i], counting from slot 0.
        for (int i = 0; i < dogs.Length; i++) data.SetDogePlaceStateAndSave(i, new DogePlaceState { ID = dogs[i] });
        play.Restart();
    }

    /// <summary>
    /// Returns the first line whose text, ignoring leading blanks, begins with start, or an empty
    /// string when none does, so callers can use Contains on the result without a null check.
    /// </summary>
    internal static string Line(string show, string start) =>
        show.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(start)) ?? string.Empty;

    /// <summary>
    /// Example: "ValueSystem/TextMoneyPerSec: 1,234/s" gives "1,234/s", which is trimmed to "1,234"
    /// and parsed as 1234.
    /// </summary>
    internal static long PerSec(Play play) =>
        long.Parse(Line(play.Show(), "ValueSystem/TextMoneyPerSec:").Split(':')[1].Trim().TrimEnd('s', '/').Replace(",", ""));

    [Fact]
    public void SpeedUp()
    {
        using (var play = new Play())
        {
            Late(play, eToturialStep.s12_OpenShop, 4, 2000, 1, "Doge1_4");
            // Racing Doge1_4 gives a non-zero rate to compare against.
            play.Do("drag PlaceSystem/Slot0 FootPrintGroup\nwait 1");
            long normal = PerSec(play);
            Assert.True(normal > 0);
            // An empty reply means the click was taken.
            Assert.Equal("", play.Do("click UISystem/GameObjectButtonSpeedUp\nwait 1"));
            var show = play.Show();
            Assert.Contains("UISystem/GameObjectButtonSpeedUp/TextSpeedUpTime: 02:2", show);
            Assert.Contains("music: SpeedUp1", show);
            Assert.Contains("PopupSpeedUp", Line(show, "open:"));
            Assert.DoesNotContain("uparpu showRewardedVideo", play.Log);   // no video is ready here
            // Speed-up doubles earnings per second.
            Assert.Equal(normal * 2, PerSec(play));
        }
    }

    [Fact]
    public void OfflineEarnings()
    {
        using (var play = new Play())
        {
            play.Do(Play.Tutorial);
            // 62 minutes away is past the three-minute minimum and under the 240-minute cap.
            play.Do("away 62");
            var show = play.Show();
            // Doge1_3 earns 94 / 7.5 s = 12.53 a minute away: 776 for 62 minutes.
            Assert.Contains("TipsOffline/TextMoney: 776\n", show);
            Assert.Contains("TipsOffline/TextTime: 62:00", show);
            long before = Play.Money;
            play.Do("click TipsOffline/GameObjectButtonCollect");
            // Collect pays exactly the shown sum; no wait runs in between, so no racing income
            // mixes in.
            Assert.Equal(776, Play.Money - before);
            Assert.DoesNotContain("TipsOffline", Line(play.Show(), "open:"));
        }
    }

    [Fact]
    public void Shop()
    {
        using (var play = new Play())
        {
            Late(play, eToturialStep.s12_OpenShop, 6, 100000, 12, "Doge1_6");
            play.Do("click UISystem/GameObjectButtonShop\nwait 1");
            // The dimmer has faded in behind the shop.
            Assert.Equal(UISystem.ImageBlockAlpha, GameHost.Find("PopupShop/ImageBlock").GetComponent<UnityEngine.UI.Image>().color.a, 3);
            var rows = play.Show().Split('\n').Where(l => l.Contains("/TextCost:")).Select(l => l.Split(':')[1].Trim()).ToArray();
            // Row prices start at 100 and triple from row to row.
            Assert.Equal(new[] { "100", "300", "900", "2,700" }, rows.Take(4));
            // All 13 rows are listed, locked ones included.
            Assert.Equal(13, rows.Length);
            // Doge1_4 needs Doge1_7 owned: locked.
            Assert.StartsWith("not on screen", play.Do("click PopupShop/ScrollRectShop/Content/3/ButtonBuy"));
            // Doge1_2 never offers the upgrade (its unlock dog is not the best one): a plain buy.
            Assert.Equal("", play.Do("click PopupShop/ScrollRectShop/Content/1/ButtonBuy\nwait 1"));
            // A plain buy at the row's 300.
            Assert.Equal(100000 - 300, Play.Money);
            var board = Line(play.Show(), "board:");
            // Exactly one board entry holds Doge1_2, with or without a trailing space.
            Assert.Single(board.Split('|'), s => s.EndsWith(":Doge1_2 ") || s.EndsWith(":Doge1_2"));
            play.Restart(quit: false);   // killed: the bought dog was saved in the slot it landed in
            Assert.Equal(board, Line(play.Show(), "board:"));
        }
    }

    [Fact]
    public void InAppPurchases()
    {
        using (var play = new Play())
        {
            Late(play, eToturialStep.s14_OpenStage2, 7, 2000, 1, "Doge1_7");
            // Ok fails the test if the drag is refused.
            play.Ok("drag PlaceSystem/Slot0 FootPrintGroup\nwait 1");
            long normal = PerSec(play);
            Assert.Equal("", play.Do("click UISystem/GameObjectButtonIAP\nwait 1"));
            var show = play.Show();
            Assert.Contains("PopupIAP/Text2XPrice: $1.99", show);
            Assert.Contains("PopupIAP/Text4XPrice: $3.99", show);
            Assert.Contains("PopupIAP/Text8XPrice: $7.99", show);
            // No currency line shows while no multiplier is owned.
            Assert.DoesNotContain("TextCurrency", show);
            play.Do("click PopupIAP/ButtonBuy2X\nwait 1");
            // Without a paid purchase nothing is granted: the flag, the rate and the prices stay
            // as they were.
            Assert.False(PlayerPrefsSystem.Is2TimesProfit);
            Assert.Equal(normal, PerSec(play));
            show = play.Show();
            Assert.Contains("PopupIAP/Text2XPrice: $1.99", show);
            Assert.DoesNotContain("TextCurrency", show);
        }
    }

    [Fact]
    public void SaveAndRestore()
    {
        using (var play = new Play())
        {
            // Leaves both a racer and an offline box on the board, so the restore is checked with
            // both kinds.
            play.Do(Play.Tutorial + "\naway 62\nclick TipsOffline/GameObjectButtonCollect\nwait 1");
            var data = Singleton<PlayerDataSystem>.Instance;
            long money = Play.Money, exp = data.GetExp();
            var step = data.CurrStep;
            var board = Line(play.Show(), "board:");
            Assert.Contains("racing", board);
            Assert.Contains("boxed", board);
            play.Restart();
            // ResetStatics cleared the singleton, so the restart made a new PlayerDataSystem and
            // the old reference must be replaced.
            data = Singleton<PlayerDataSystem>.Instance;
            Assert.Equal(money, Play.Money);
            Assert.Equal(exp, data.GetExp());
            Assert.Equal(1, data.GetLevel());
            Assert.Equal(step, data.CurrStep);
            Assert.Equal(board, Line(play.Show(), "board:"));
        }
    }

    [Fact]
    public void Notifications()
    {
        using (var play = new Play("Japanese"))
        {
            var start = DateTime.Now;
            // Pausing schedules reminders relative to now.
            play.Do("pause");
            var all = Manager.Instance.ScheduledNotifications.OrderBy(n => n.TriggerDateTime).ToList();
            Assert.Equal(2, all.Count);
            // The first reminder is 24 hours out, with six minutes of slack.
            Assert.InRange(all[0].TriggerDateTime - start, TimeSpan.FromHours(24), TimeSpan.FromHours(24.1));
            Assert.Contains(all[0].Text, new[] { "ワンちゃんが待っています！遊びに来てね。", "オフライン収益がいっぱいです。今すぐ受け取ろう！" });
            Assert.InRange(all[1].TriggerDateTime - start, TimeSpan.FromHours(48), TimeSpan.FromHours(48.1));
            Assert.Equal("ワンちゃんたちが待っています！", all[1].Text);
            play.Do("resume");
            // Resuming cancels them all.
            Assert.Empty(Manager.Instance.ScheduledNotifications);
            play.Do("quit");
            // Quitting schedules the two again.
            Assert.Equal(2, Manager.Instance.ScheduledNotifications.Count);
        }
    }
}
