/*
 * UI tests that drive the game through a Play harness. Each test seeds player data and tutorial
 * state, runs a newline-separated script of click, drag, key and wait commands through play.Ok,
 * then checks scene objects found with GameHost.Find and the text summaries returned by play.Show
 * and play.Log. The using block disposes each Play when its test ends. In the tests that seed
 * owned doges, AddDogeHave is called before Setup.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    /// <summary>
    /// The entry path is "page/slot" under the album content. The assertions below expect a null
    /// material for slots of owned doges and a material for the rest.
    /// </summary>
    static Material Look(string entry) => GameHost.Find("PopupAlbum/ScrollRectAlbum/Content/" + entry).GetComponent<AlbumElement>()
        .GetComponentInChildren<Image>().material;

    /// <summary>
    /// Page indicator colours: the tests expect the reddish colour on the current page's dot and
    /// grey on the others.
    /// </summary>
    static Color Dot(int i) => GameHost.Find("PopupAlbum/ImagesPageDot" + i).GetComponent<Image>().color;

    [Fact]
    public void Album()
    {
        using (var play = new Play())
        {
            Singleton<PlayerDataSystem>.Instance.AddDogeHave("Doge1_1");
            Singleton<PlayerDataSystem>.Instance.AddDogeHave("Doge1_3");
            // Only Doge1_1 and Doge1_3 are owned, so slots 0/0 and 0/2 show without a material,
            // and slots 0/1 and 1/7 show with one.
            play.Setup(eToturialStep.s12_OpenShop, "Doge1_3", "Doge1_3");
            play.Ok("click UISystem/GameObjectButtonAlbum\nwait 1");
            Assert.Contains("open: PopupAlbum\n", play.Show());
            var content = GameHost.Find("PopupAlbum/ScrollRectAlbum/Content").transform;
            // The album lays out two pages of eight slots.
            Assert.Equal(2, content.childCount);
            Assert.Equal(8, content.GetChild(0).childCount);
            Assert.Equal(8, content.GetChild(1).childCount);
            Assert.Null(Look("0/0"));
            Assert.NotNull(Look("0/1"));
            Assert.Null(Look("0/2"));
            Assert.NotNull(Look("1/7"));
            Assert.Equal(new Color(1f, 0.3019608f, 0.3019608f), Dot(0));
            // A leftward drag of -3 on the scroll rect moves to page 1, which shifts the highlight
            // from dot 0 to dot 1.
            play.Ok("drag PopupAlbum/ScrollRectAlbum -3,0\nwait 1");
            Assert.Equal(new Color(1f, 0.3019608f, 0.3019608f), Dot(1));
            Assert.Equal(new Color(0.5882353f, 0.5882353f, 0.5882353f), Dot(0));
            // After dragging back to page 0, clicking unowned slot 0/1 opens nothing, so only
            // PopupAlbum stays open.
            play.Ok("drag PopupAlbum/ScrollRectAlbum 3,0\nwait 1\nclick PopupAlbum/ScrollRectAlbum/Content/0/1\nwait 1");
            Assert.Equal(new Color(1f, 0.3019608f, 0.3019608f), Dot(0));
            Assert.Contains("open: PopupAlbum\n", play.Show());
            // Clicking owned slot 0/2 opens PopupShare on top of the album, showing that doge's
            // name.
            play.Ok("click PopupAlbum/ScrollRectAlbum/Content/0/2\nwait 1");
            var show = play.Show();
            Assert.Contains("open: PopupAlbum, PopupShare\n", show);
            Assert.Contains("PopupShare/TextName: Happy Corgi\n", show);
        }
    }

    [Fact]
    public void Share()
    {
        using (var play = new Play())
        {
            Singleton<PlayerDataSystem>.Instance.AddDogeHave("Doge1_1");
            play.Setup(eToturialStep.s12_OpenShop, "Doge1_1", "Doge1_1");
            play.Ok("click UISystem/GameObjectButtonAlbum\nwait 1\nclick PopupAlbum/ScrollRectAlbum/Content/0/0\nwait 1");
            Assert.Contains("PopupShare/TextName: Puppy Corgi\n", play.Show());
            play.Ok("click PopupShare/GameObjectButtonShare\nwait 1");
            // Sharing is expected to write ScreenShot.png into the data directory and hand that
            // full path to NativeShare.
            var path = Path.Combine(Path.GetFullPath(play.DataDir), "ScreenShot.png");
            Assert.Equal(path, NativeShare.LastSharedPath);
            Assert.True(File.Exists(path));
            Assert.True(GameHost.Find("PopupShare/GameObjectButtonX").activeSelf);
            Assert.Contains("open: PopupAlbum, PopupShare\n", play.Show());
        }
    }

    [Fact]
    public void Options()
    {
        using (var play = new Play())
        {
            play.Setup(eToturialStep.s12_OpenShop, "Doge1_2", "Doge1_2");
            play.Ok("click UISystem/GameObjectButtonOption\nwait 1\nclick PopupOption/GameObjectImageMusic\nclick PopupOption/GameObjectImageSound\nclick PopupOption/GameObjectButtonRate");
            Assert.Contains("music: Stage1 (muted) | sounds muted", play.Show());
            Assert.Contains("OpenURL: market://details?id=com.company.game", play.Log);
            // The state is checked after Restart to show that the mute settings persist.
            play.Restart();
            Assert.Contains("music: Stage1 (muted) | sounds muted", play.Show());
            // Toggling the music image a second time unmutes music but leaves sounds muted.
            play.Ok("click UISystem/GameObjectButtonOption\nwait 1\nclick PopupOption/GameObjectImageMusic\nwait 1");
            Assert.Contains("music: Stage1 | sounds muted", play.Show());
        }
    }

    [Fact]
    public void BackKey()
    {
        using (var play = new Play())
        {
            Singleton<PlayerDataSystem>.Instance.AddDogeHave("Doge1_1");
            play.Setup(eToturialStep.s12_OpenShop, "Doge1_1", "Doge1_1");
            // Escape closes only the topmost popup, so PopupAlbum remains after PopupShare closes.
            play.Ok("click UISystem/GameObjectButtonAlbum\nwait 1\nclick PopupAlbum/ScrollRectAlbum/Content/0/0\nwait 1\nkey escape");
            Assert.Contains("open: PopupAlbum\n", play.Show());
            play.Ok("key escape\nwait 1");
            Assert.Contains("open: \n", play.Show());
            // With no popup open, escape opens PopupQuit instead of closing something.
            play.Ok("key escape\nwait 1");
            Assert.Contains("open: PopupQuit\n", play.Show());
            // Two more escapes are expected to leave PopupQuit open again.
            play.Ok("key escape\nwait 1\nkey escape\nwait 1");
            Assert.Contains("open: PopupQuit\n", play.Show());
            play.Ok("click PopupQuit/GameObjectButtonYes");
            Assert.True(play.Host.Ended);
            Assert.Contains("Application.Quit", play.Log);
        }
    }

    [Fact]
    public void MusicAndSounds()
    {
        using (var play = new Play())
        {
            // This runs before Setup, so it checks the default state with both music and sounds
            // on.
            play.Ok("click UISystem/GameObjectButtonBuy\nwait 1");
            Assert.Contains("music: Stage1 | sounds on", play.Show());
            Assert.Contains("sound ShopMoneyBuy\n", play.Log);
            play.Setup(eToturialStep.s12_OpenShop, "Doge1_4", "Doge1_4");
            // Muting sounds in the options popup makes the next purchase log its sound as muted.
            play.Ok("click UISystem/GameObjectButtonOption\nwait 1\nclick PopupOption/GameObjectImageSound\nclick PopupOption/GameObjectButtonX\nwait 1\nclick UISystem/GameObjectButtonBuy\nwait 1");
            Assert.Contains("sound ShopMoneyBuy (muted)\n", play.Log);
        }
    }

    [Fact]
    public void ScreenFit()
    {
        // A tall 1080 by 2340 screen is expected to produce an orthographic size of 11.5 and to
        // place the money text at y 740.
        using (var play = new Play(width: 1080, height: 2340))
        {
            Assert.Equal(11.5f, Camera.main.orthographicSize);
            Assert.Equal(new Vector2(0f, 740f), ((RectTransform)GameHost.Find("ValueSystem/TextMoney").transform).anchoredPosition);
        }
    }
}
