/*
 * Checks rating prompts, the tutorial steps, the stage switch, analytics events, localized dog
 * names and the JSON parser. Most tests save a board through Play.Setup, merge two equal dogs with
 * Merge, and read which popup is open afterwards; the new best dog decides what opens. NewDogName
 * plays a fresh game in a given language up to the first merge and reads the new dog's name.
 */
using System.Linq;
using UnityEngine;
using UTNotifications;
using Xunit;

public class MetaTests
{
    /// <summary>Merges slot a onto slot b and says yes to the new-dog and level-up tips; returns what is open then.</summary>
    static string Merge(Play play, int a, int b)
    {
        // Ok fails the test if the drag is refused.
        play.Ok("drag PlaceSystem/Slot" + a + " PlaceSystem/Slot" + b + "\nwait 2");
        var said = play.Do("click TipsNewDoge/GameObjectButtonYes\nwait 1");
        // On failure the message carries the reply and the whole screen.
        Assert.True(said == string.Empty, said + play.Show());
        // The level-up tip does not follow every merge, so it is accepted only when shown.
        if (play.Show().Contains("TipsLevelUp")) play.Ok("wait 1\nclick TipsLevelUp/GameObjectButtonYes\nwait 1");
        // Returns the "open:" line, e.g. "open: PopupRate", or "open: " when nothing is open.
        return play.Show().Split('\n').First(l => l.StartsWith("open:"));
    }

    /// <summary>Past the tutorial, two dogs one level below <paramref name="level"/> merged: what opens.</summary>
    static string MergeTo(Play play, int level, eToturialStep step = eToturialStep.Finish_All)
    {
        // For level 7: three Doge1_6 with Doge1_6 as the best owned; merging slots 0 and 1 makes
        // Doge1_7.
        var id = "Doge1_" + (level - 1);
        play.Setup(step, id, id, id);
        return Merge(play, 0, 1);
    }

    [Fact]
    public void Rate()
    {
        using (var play = new Play())
        {
            // At the rate step, a best dog of 7 opens the rate popup.
            Assert.Equal("open: PopupRate", MergeTo(play, 7, eToturialStep.s13_RatePopup));
            play.Ok("click PopupRate/GameObjectButtonX\nwait 1");
            Assert.Contains("open: \n", play.Show());
            // Closing with X still moves the tutorial past the rate step.
            Assert.Equal(eToturialStep.s14_OpenStage2, Singleton<PlayerDataSystem>.Instance.CurrStep);
            // After a no, the popup is asked again at 9.
            Assert.Equal("open: PopupRate", MergeTo(play, 9, eToturialStep.s14_OpenStage2));
            play.Ok("click PopupRate/GameObjectButtonYes\nwait 1");
            // Yes is recorded in the log as an OpenURL call.
            Assert.Contains("OpenURL: market://details?id=com.company.game", play.Log);
            Assert.Contains("open: \n", play.Show());
        }
    }

    [Fact]
    public void RateIsAskedOnlyAtBestDogs9And12And15AndNeverAfterYes()
    {
        using (var play = new Play())
        {
            // A best dog of 8 asks nothing.
            Assert.Equal("open: ", MergeTo(play, 8));
            Assert.Equal("open: PopupRate", MergeTo(play, 12));
            play.Ok("click PopupRate/GameObjectButtonYes\nwait 1");
            // After a yes, reaching 15 no longer asks.
            Assert.Equal("open: ", MergeTo(play, 15));
        }
    }

    [Fact]
    public void Tutorial()
    {
        using (var play = new Play())
        {
            play.Ok(Play.Tutorial);
            // Takes each step name between "FinishStep(" (11 characters) and the next ')' in the
            // log, in order.
            var steps = play.Log.Split('\n').Where(l => l.Contains("FinishStep(")).Select(l => l.Substring(l.IndexOf("FinishStep(") + 11).Split(')')[0]).ToArray();
            Assert.Equal(new[] { "s1_Buy_1stDog", "s2_Buy_2ndDog", "s3_Fuse", "s4_DragDogToRace", "s5_WaitToGetMoney", "s6_RecallDog",
                "s7_NewBox", "s8_BoxClick", "s9_Fuse", "s10_DragDogToRace", "Finish_One_Stage" }, steps);
            // After the tutorial the step waits at s12_OpenShop, with the finger gone and the shop
            // button still hidden.
            Assert.Equal(eToturialStep.s12_OpenShop, Singleton<PlayerDataSystem>.Instance.CurrStep);
            Assert.DoesNotContain("finger:", play.Show());
            Assert.False(GameHost.Find("UISystem/GameObjectButtonShop").activeInHierarchy);

            play.Setup(eToturialStep.s12_OpenShop, "Doge1_5", "Doge1_5", "Doge1_5");
            // Reaching a best dog of 6 at s12_OpenShop points the finger at the shop.
            Merge(play, 0, 1);
            play.Ok("wait 1");
            Assert.Contains("finger: near UISystem/GameObjectButtonShop\n", play.Show());
            play.Ok("click UISystem/GameObjectButtonShop\nwait 1\nclick PopupShop/GameObjectButtonX\nwait 1");
            // Opening and closing the shop finishes s12.
            Assert.Equal(eToturialStep.s13_RatePopup, Singleton<PlayerDataSystem>.Instance.CurrStep);
        }
    }

    [Fact]
    public void StageSwitch()
    {
        using (var play = new Play())
        {
            play.Setup(eToturialStep.s14_OpenStage2, "Doge1_12", "Doge1_12", "Doge1_12");
            // The switch button stays hidden until the best dog reaches 13.
            Assert.False(GameHost.Find("UISystem/GameObjectButtonSwitchStage").activeInHierarchy);
            // Merging two Doge1_12 makes 13, which opens the new-stage tip.
            Assert.Equal("open: TipsNewStage", Merge(play, 0, 1));
            play.Ok("click TipsNewStage/GameObjectButtonYes\nwait 1");
            var show = play.Show();
            Assert.Contains("finger: near UISystem/GameObjectButtonSwitchStage\n", show);
            play.Ok("wait 1900");
            // Stage-1 money before switching; it must come back no smaller when stage 1 returns.
            long money = Play.Money;
            play.Ok("click UISystem/GameObjectButtonSwitchStage\nwait 0.5");
            // Half a second in, the switch transition object is shown.
            Assert.True(GameHost.Find("SwitchStageObject").activeInHierarchy);
            play.Ok("wait 2");
            show = play.Show();
            Assert.Contains("stage 2\n", show);
            // Stage 2 starts with its own 2,000 money, nothing open and an empty board.
            Assert.Contains("ValueSystem/TextMoney: 2,000\n", show);
            Assert.Contains("open: \nboard: 0:- | 1:- | 2:- | 3:-\n", show);
            // Buys one dog on stage 2 so its board is not empty when revisited.
            play.Ok("click UISystem/GameObjectButtonBuy\nwait 1\nclick UISystem/GameObjectButtonSwitchStage\nwait 3");
            show = play.Show();
            Assert.Contains("stage 1\n", show);
            // The merged Doge1_13 is still in slot 1.
            Assert.Contains("1:Doge1_13 |", show);
            Assert.True(Play.Money >= money);
            Assert.False(GameHost.Find("UISystem/GameObjectButtonSwitchStage/GameObjectOfflineFullTips").activeSelf);
            // 241 minutes away passes the 240-minute cap, which lights the full-offline mark on
            // the switch button.
            play.Ok("away 241\nwait 1");
            Assert.True(GameHost.Find("UISystem/GameObjectButtonSwitchStage/GameObjectOfflineFullTips").activeSelf);
            play.Ok("click TipsOffline/GameObjectButtonCollect\nwait 1\nclick UISystem/GameObjectButtonSwitchStage\nwait 3");
            show = play.Show();
            Assert.Contains("stage 2\n", show);
            // The dog bought on stage 2 is still there.
            Assert.Contains("Doge2_1", show);
        }
    }

    [Fact]
    public void Analytics()
    {
        using (var play = new Play())
        {
            // Only events sent after this count are checked, since the list may hold earlier ones.
            int before = UnityEngine.Analytics.Analytics.SentEvents.Count;
            // Starts experience at zero; the merge's level-up then sends LevelUp_Stage1.
            Singleton<PlayerDataSystem>.Instance.SetExp(0);
            play.Setup(eToturialStep.s13_RatePopup, "Doge1_6", "Doge1_6", "Doge1_6");
            Merge(play, 0, 1);
            // Declining the rate popup and using speed-up add the rate, step and speed-up events.
            play.Ok("click PopupRate/GameObjectButtonX\nwait 1\nclick UISystem/GameObjectButtonSpeedUp\nwait 1");
            var sent = UnityEngine.Analytics.Analytics.SentEvents.Skip(before).ToList();
            Assert.Contains("MaxDoge_Stage1", sent);
            Assert.Contains("LevelUp_Stage1", sent);
            Assert.Contains("Rate1", sent);
            Assert.Contains("FinishStep_s13_RatePopup", sent);
            Assert.Contains("UseSpeedUp", sent);
            Assert.Contains("FinishUseSpeedUp", sent);
        }
    }

    static string NewDogName(string language)
    {
        using (var play = new Play(language: language))
        {
            // Buys two Doge1_1 and merges them, so the new-dog tip shows the name of Doge1_2.
            play.Ok("click UISystem/GameObjectButtonBuy\nwait 1\nclick UISystem/GameObjectButtonBuy\nwait 1\ndrag PlaceSystem/Slot0 PlaceSystem/Slot1\nwait 2");
            return play.Show().Split('\n').First(l => l.Contains("TipsNewDoge/TextName")).Trim();
        }
    }

    [Fact]
    public void Languages()
    {
        Assert.Equal("TipsNewDoge/TextName: ねむねむコーギー", NewDogName("Japanese"));
        Assert.Equal("TipsNewDoge/TextName: 爱睡柯基", NewDogName("ChineseSimplified"));
        Assert.Equal("TipsNewDoge/TextName: 愛睏柯基", NewDogName("ChineseTraditional"));
    }

    [Fact]
    public void OtherLanguagesFallBackToEnglish()
    {
        Assert.Equal("TipsNewDoge/TextName: Sleepy Corgi", NewDogName("French"));
        // Plain "Chinese" gets the ChineseTraditional name, not English.
        Assert.Equal("TipsNewDoge/TextName: 愛睏柯基", NewDogName("Chinese"));
    }

    [Fact]
    public void Json()
    {
        // Holds a number, an escaped quote, a mixed array and a nested object.
        var node = JSON.Parse("{\"id\": 7, \"title\": \"Merge \\\"Dogs\\\"\", \"tags\": [\"a\", 2], \"inner\": {\"on\": true}}");
        var json = Assert.IsType<JSONClass>(node);
        Assert.Equal(4, json.Count);
        // Numbers and booleans read back through Value as text.
        Assert.Equal("7", json["id"].Value);
        Assert.Equal("Merge \"Dogs\"", json["title"].Value);
        Assert.Equal("2", json["tags"][1].Value);
        Assert.Equal("true", json["inner"]["on"].Value);
        // A missing key reads as an empty string and, as the next count shows, adds no key.
        Assert.Equal(string.Empty, json["missing"].Value);
        Assert.Equal(4, json.Count);
        // Written back with ", " between entries and no space after ':', with the escaped quotes
        // still escaped.
        Assert.Equal("{\"id\":7, \"title\":\"Merge \\\"Dogs\\\"\", \"tags\":[\"a\", 2], \"inner\":{\"on\":true}}", json.ToString());
        // Parsing the written text and writing it again gives the same text.
        Assert.Equal(json.ToString(), JSON.Parse(json.ToString()).ToString());
    }
}
