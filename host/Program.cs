using System;
using System.IO;

/// <summary>
/// The start: boots the game as a device would and plays it by commands typed on standard input.
/// Options: --data DIR (save folder), --lang NAME (the device's SystemLanguage), --editor (run as
/// in the Unity editor), --screen WxH (the device's screen in pixels).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(AppContext.BaseDirectory, "data");
        string language = null;
        bool editor = false;
        int width = 1080, height = 1920;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": data = args[++i]; break;
                case "--lang": language = args[++i]; break;
                case "--editor": editor = true; break;
                case "--screen":
                    var size = args[++i].Split('x');
                    width = int.Parse(size[0]);
                    height = int.Parse(size[1]);
                    break;
                default:
                    Console.Error.WriteLine("usage: Host [--data DIR] [--lang NAME] [--editor] [--screen WxH]");
                    return 2;
            }
        }
        var host = new GameHost(data, language, editor, width, height);
        string line;
        while (!host.Ended && (line = Console.ReadLine()) != null)
        {
            Console.Write(host.Exec(line));
        }
        host.Quit();
        return 0;
    }
}
