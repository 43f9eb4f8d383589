using Xunit;

public class LaunchTests
{
    [Fact]
    public void NewGameStartsOnStageOneWithTheFingerOnTheBuyButton()
    {
        using (var play = new Play())
        {
            var show = play.Show();
            Assert.Contains("stage 1", show);
            Assert.Contains("ValueSystem/TextMoney: 2,000", show);
            Assert.Contains("ValueSystem/TextLevel: 1", show);
            Assert.Contains("board: 0:- | 1:- | 2:- | 3:-\n", show);
            Assert.Contains("finger: near UISystem/GameObjectButtonBuy", show);
        }
    }
}
