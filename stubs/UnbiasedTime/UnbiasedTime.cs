// Stand-in for the UnbiasedTime plug-in (the device clock): it follows the engine's simulated time from where it stood at launch, and is kept in the data folder.
using System;
using System.IO;
using UnityEngine;

public class UnbiasedTime
{
    private static readonly UnbiasedTime instance = new UnbiasedTime();
    private static DateTime launch;
    private static int launchGeneration = int.MinValue;

    public static UnbiasedTime Instance
    {
        get { return instance; }
    }

    static string FilePath => Path.Combine(Application.persistentDataPath, "UnbiasedTime.txt");

    /// <summary>
    /// The clock at launch (read at the first use after each Engine.Reset): the later of the wall
    /// clock and where the last run's clock stood when it ended; moved on by each 'away'.
    /// </summary>
    static DateTime Launch
    {
        get
        {
            if (launchGeneration != Engine.Generation)
            {
                launch = DateTime.Now;
                if (File.Exists(FilePath))
                {
                    var kept = new DateTime(long.Parse(File.ReadAllText(FilePath)));
                    if (kept > launch) launch = kept;
                }
                launchGeneration = Engine.Generation;
            }
            return launch;
        }
    }

    /// <summary>
    /// Moves the device clock on (the host's 'away' command).
    /// </summary>
    public static void MoveOn(TimeSpan timeSpan)
    {
        launch = Launch + timeSpan;
        Debug.Log("[UnbiasedTime stand-in] clock moved on " + timeSpan);
    }

    /// <summary>
    /// Keeps where the clock stands in the data folder, for the next start (the app ends).
    /// </summary>
    public static void Keep()
    {
        File.WriteAllText(FilePath, instance.Now().Ticks.ToString());
    }

    public DateTime Now()
    {
        return Launch + TimeSpan.FromSeconds(Time.realtimeSinceStartup);
    }
}
