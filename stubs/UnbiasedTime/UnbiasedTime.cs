// Stand-in for the UnbiasedTime plug-in (the device clock): wall clock at launch + the engine's simulated time + any time moved on.
using System;
using UnityEngine;

public class UnbiasedTime
{
    private static readonly UnbiasedTime instance = new UnbiasedTime();
    private static DateTime launchWall;
    private static int launchGeneration = int.MinValue;

    public static UnbiasedTime Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// The device clock at launch: the wall clock, read at the first use after each Engine.Reset
    /// (settable, e.g. by tests, after the reset).
    /// </summary>
    public static DateTime LaunchWall
    {
        get
        {
            if (launchGeneration != Engine.Generation)
            {
                launchWall = DateTime.Now;
                launchGeneration = Engine.Generation;
            }
            return launchWall;
        }
        set
        {
            launchWall = value;
            launchGeneration = Engine.Generation;
        }
    }

    /// <summary>
    /// Time the device clock was moved on; kept across Engine.Reset (the device keeps its clock).
    /// </summary>
    public static TimeSpan Offset { get; set; }

    /// <summary>
    /// Moves the device clock on (the host's 'away' command).
    /// </summary>
    public static void MoveOn(TimeSpan timeSpan)
    {
        Offset += timeSpan;
        Debug.Log("[UnbiasedTime stand-in] clock moved on " + timeSpan);
    }

    public DateTime Now()
    {
        return LaunchWall + TimeSpan.FromSeconds(Time.realtimeSinceStartup) + Offset;
    }
}
