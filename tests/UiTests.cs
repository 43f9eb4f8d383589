using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    /// <summary>A saved game past the first-stage tutorial: best dog <paramref name="best"/>, the given dogs on the board.</summary>
    static void Setup(Play play, eToturialStep step, string best, params string[] board)
    {
        play.Host.Quit();
        var data = Singleton<PlayerDataSystem>.Instance;
        data.CurrStep = step;
        data.SetMaxdDogeID(best);
        for (int i = 0; i < board.Length; i++)
        {
            data.SetDogePlaceStateAndSave(i, new DogePlaceState { ID = board[i] });
        }
        play.Restart();
    }

    static void Do(Play play, string commands) => Assert.Equal(string.Empty, play.Do(commands));

    static Material Look(string entry) => GameHost.Find("PopupAlbum/ScrollRectAlbum/Content/" + entry).GetComponent<AlbumElement>()
        .GetComponentInChildren<Image>().material;

    static Color Dot(int i) => GameHost.Find("PopupAlbum/ImagesPageDot" + i).GetComponent<Image>().color;

    [Fact]
    public void Album()
    {
        using (var play = new Play())
        {
            Singleton<PlayerDataSystem>.Instance.AddDogeHave("Doge1_1");
            Singleton<PlayerDataSystem>.Instance.AddDogeHave("Doge1_3");
            Setup(play, eToturialStep.s12_OpenShop, "Doge1_3", "Doge1_3");
            Do(play, "click UISystem/GameObjectButtonAlbum\nwait 1");
            Assert.Contains("open: PopupAlbum\n", play.Show());
            var content = GameHost.Find("PopupAlbum/ScrollRectAlbum/Content").transform;
            Assert.Equal(2, content.childCount);
            Assert.Equal(8, content.GetChild(0).childCount);
            Assert.Equal(8, content.GetChild(1).childCount);
            Assert.Null(Look("0/0"));
            Assert.NotNull(Look("0/1"));
            Assert.Null(Look("0/2"));
            Assert.NotNull(Look("1/7"));
            Assert.Equal(new Color(1f, 0.3019608f, 0.3019608f), Dot(0));
            Do(play, "drag PopupAlbum/ScrollRectAlbum -3,0\nwait 1");
            Assert.Equal(new Color(1f, 0.3019608f, 0.3019608f), Dot(1));
            Assert.Equal(new Color(0.5882353f, 0.5882353f, 0.5882353f), Dot(0));
            Do(play, "drag PopupAlbum/ScrollRectAlbum 3,0\nwait 1\nclick PopupAlbum/ScrollRectAlbum/Content/0/1\nwait 1");
            Assert.Equal(new Color(1f, 0.3019608f, 0.3019608f), Dot(0));
            Assert.Contains("open: PopupAlbum\n", play.Show());
            Do(play, "click PopupAlbum/ScrollRectAlbum/Content/0/2\nwait 1");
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
            Setup(play, eToturialStep.s12_OpenShop, "Doge1_1", "Doge1_1");
            Do(play, "click UISystem/GameObjectButtonAlbum\nwait 1\nclick PopupAlbum/ScrollRectAlbum/Content/0/0\nwait 1");
            Assert.Contains("PopupShare/TextName: Puppy Corgi\n", play.Show());
            Do(play, "click PopupShare/GameObjectButtonShare\nwait 1");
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
            Setup(play, eToturialStep.s12_OpenShop, "Doge1_2", "Doge1_2");
            Do(play, "click UISystem/GameObjectButtonOption\nwait 1\nclick PopupOption/GameObjectImageMusic\nclick PopupOption/GameObjectImageSound\nclick PopupOption/GameObjectButtonRate");
            Assert.Contains("music: Stage1 (muted) | sounds muted", play.Show());
            Assert.Contains("OpenURL: market://details?id=com.company.game", play.Log);
            play.Restart();
            Assert.Contains("music: Stage1 (muted) | sounds muted", play.Show());
            Do(play, "click UISystem/GameObjectButtonOption\nwait 1\nclick PopupOption/GameObjectImageMusic\nwait 1");
            Assert.Contains("music: Stage1 | sounds muted", play.Show());
        }
    }

    [Fact]
    public void BackKey()
    {
        using (var play = new Play())
        {
            Singleton<PlayerDataSystem>.Instance.AddDogeHave("Doge1_1");
            Setup(play, eToturialStep.s12_OpenShop, "Doge1_1", "Doge1_1");
            Do(play, "click UISystem/GameObjectButtonAlbum\nwait 1\nclick PopupAlbum/ScrollRectAlbum/Content/0/0\nwait 1\nkey escape");
            Assert.Contains("open: PopupAlbum\n", play.Show());
            Do(play, "key escape\nwait 1");
            Assert.Contains("open: \n", play.Show());
            Do(play, "key escape\nwait 1");
            Assert.Contains("open: PopupQuit\n", play.Show());
            Do(play, "key escape\nwait 1\nkey escape\nwait 1");
            Assert.Contains("open: PopupQuit\n", play.Show());
            Do(play, "click PopupQuit/GameObjectButtonYes");
            Assert.True(play.Host.Ended);
            Assert.Contains("Application.Quit", play.Log);
        }
    }

    [Fact]
    public void MusicAndSounds()
    {
        using (var play = new Play())
        {
            Assert.Contains("music: Stage1 | sounds on", play.Show());
            Setup(play, eToturialStep.s12_OpenShop, "Doge1_4", "Doge1_4");
            Do(play, "click UISystem/GameObjectButtonSpeedUp\nwait 1");
            Assert.Contains("music: SpeedUp1 | sounds on", play.Show());
            Do(play, "click UISystem/GameObjectButtonOption\nwait 1\nclick PopupOption/GameObjectImageMusic\nwait 151");
            Assert.Contains("music: Stage1 (muted) | sounds on", play.Show());
        }
    }

    [Fact]
    public void ScreenFit()
    {
        using (var play = new Play(width: 1080, height: 2340))
        {
            Assert.Equal(11.5f, Camera.main.orthographicSize);
            Assert.Equal(new Vector2(0f, 740f), ((RectTransform)GameHost.Find("ValueSystem/TextMoney").transform).anchoredPosition);
        }
    }
}
