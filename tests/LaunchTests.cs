/*
 * Runs the real start program twice on one temporary data folder, feeding typed commands through
 * standard input and reading standard output, to check a fresh start and that the second start
 * finds the first start's save.
 */
using System;
using System.IO;
using Xunit;

public class LaunchTests
{
    /// <summary>The start program itself, fed typed commands on standard input.</summary>
    static string Start(string dataDir, string commands)
    {
        var output = new StringWriter();
        // Keeps the console streams so the finally block can restore them even when Main or its
        // assert fails.
        TextWriter oldOut = Console.Out, oldError = Console.Error;
        TextReader oldIn = Console.In;
        Console.SetIn(new StringReader(commands));
        Console.SetOut(output);
        Console.SetError(new StringWriter());
        // Clears the game's static state, as a new process would begin.
        Play.ResetStatics();
        try
        {
            Assert.Equal(0, Program.Main(new[] { "--data", dataDir }));
        }
        finally
        {
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
            Console.SetError(oldError);
        }
        return output.ToString();
    }

    [Fact]
    public void NewGameStartsOnStageOneWithTheFingerOnTheBuyButtonAndASecondStartFindsTheSave()
    {
        var dir = Path.Combine(Path.GetTempPath(), "launch-" + Guid.NewGuid().ToString("N"));
        try
        {
            // The show runs before the buy, so it reports the untouched new game.
            var show = Start(dir, "show\nclick UISystem/GameObjectButtonBuy\nwait 1\n");
            Assert.Contains("stage 1", show);
            Assert.Contains("ValueSystem/TextMoney: 2,000", show);
            Assert.Contains("ValueSystem/TextLevel: 1", show);
            Assert.Contains("board: 0:- | 1:- | 2:- | 3:-\n", show);
            Assert.Contains("finger: near UISystem/GameObjectButtonBuy", show);
            // Money of 1,900 and Doge1_1 in slot 0 show that the first start's 100 buy was saved
            // when its input ended.
            show = Start(dir, "# the end of input quits\nshow");
            Assert.Contains("ValueSystem/TextMoney: 1,900", show);
            Assert.Contains("board: 0:Doge1_1 | 1:- | 2:- | 3:-\n", show);
        }
        finally
        {
            // Removes the folder and everything in it even when an assert failed.
            Directory.Delete(dir, true);
        }
    }
}
