using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the start program makes it, played by the same typed commands, with
/// its log (standard error) kept for the test to read.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly string DataDir;
    readonly string language;
    readonly bool editor;
    readonly int width, height;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter error = Console.Error;
    public GameHost Host { get; private set; }

    public Play(string language = null, bool editor = false, int width = 1080, int height = 1920, string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
        this.language = language;
        this.editor = editor;
        this.width = width;
        this.height = height;
        Console.SetError(log);
        ResetStatics();
        Host = new GameHost(DataDir, language, editor, width, height);
    }

    /// <summary>
    /// A new process starts with the game's static state empty; a second start in the same process
    /// empties it the same way.
    /// </summary>
    internal static void ResetStatics()
    {
        Singleton<PlayerDataSystem>.Instance = null;
        PlayerPrefsSystem.IsLoaded = false;
        Doge.IsDragging = false;
        ShopOpenTimes.Times = 0;
        const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(Doge).GetField("downCount", flags).SetValue(null, 0);
        typeof(ResourceStation).GetField("_Instance", flags).SetValue(null, null);
        ((System.Collections.IDictionary)typeof(TableStation).GetField("collection", flags).GetValue(null)).Clear();
        // What the outside services remember lives in this process only.
        UnityEngine.Purchasing.StoreStandIn.ClearReceipts();
        UTNotifications.Manager.Instance.CancelAllNotifications();
        NativeShare.LastSharedPath = null;
    }

    /// <summary>Typed commands, one a line; returns what they print.</summary>
    public string Do(string commands)
    {
        var output = new System.Text.StringBuilder();
        foreach (var line in commands.Split('\n'))
        {
            output.Append(Host.Exec(line));
        }
        return output.ToString();
    }

    /// <summary>Typed commands that must all be taken: nothing refused, nothing unknown.</summary>
    public void Ok(string commands) => Assert.Equal(string.Empty, Do(commands));

    public string Show() => Host.Exec("show");

    public string Log => log.ToString();

    /// <summary>Quit (or, without quit, the app is killed) and start the game again on the same data folder.</summary>
    public void Restart(bool quit = true)
    {
        if (quit) Host.Quit();
        ResetStatics();
        Host = new GameHost(DataDir, language, editor, width, height);
    }

    /// <summary>
    /// A later game saved through the game's own save API, then a restart: the tutorial step, the
    /// best dog owned and the dogs in slots 0, 1, ...
    /// </summary>
    public void Setup(eToturialStep step, string best, params string[] board)
    {
        Host.Quit();
        var data = Singleton<PlayerDataSystem>.Instance;
        data.CurrStep = step;
        data.SetMaxdDogeID(best);
        for (int i = 0; i < board.Length; i++)
        {
            data.SetDogePlaceStateAndSave(i, new DogePlaceState { ID = board[i] });
        }
        Restart();
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static long Money => ValueSystem.Instance.Money;

    /// <summary>The first-stage tutorial played to its end (best dog 2, one racer in slot 1).</summary>
    public const string Tutorial = @"
click UISystem/GameObjectButtonBuy
wait 1
click UISystem/GameObjectButtonBuy
wait 1
drag PlaceSystem/Slot0 PlaceSystem/Slot1
wait 2
click TipsNewDoge/GameObjectButtonYes
drag PlaceSystem/Slot1 FootPrintGroup
wait 15
click PlaceSystem/Slot1
wait 2
click PlaceSystem/Slot0
wait 1
drag PlaceSystem/Slot0 PlaceSystem/Slot1
wait 2
click TipsNewDoge/GameObjectButtonYes
drag PlaceSystem/Slot1 FootPrintGroup
wait 1";

    public void Dispose()
    {
        Host.Quit();
        Console.SetError(error);
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
