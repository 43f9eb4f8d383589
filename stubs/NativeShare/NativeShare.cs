// Stand-in for the NativeShare plug-in (the device share sheet): logs the share and keeps the last shared file for tests.
using UnityEngine;

public static class NativeShare
{
    /// <summary>
    /// The file of the last share in this process (null before any); tests may clear it.
    /// </summary>
    public static string LastSharedPath { get; set; }

    public static void Share(string filePath, string subject, string message, bool isImage, string authority)
    {
        Debug.Log("[NativeShare stand-in] share " + (isImage ? "image " : "file ") + filePath + " (" + authority + ")");
        LastSharedPath = filePath;
    }
}
