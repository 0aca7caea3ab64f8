using System;
using UnityEngine;

// The host: builds the scene, then runs the typed commands until quit, the end of input or the
// game's own Quit.
public static class Program
{
    public static void Main()
    {
        PlayerPrefs.FilePath = "player.prefs";
        bool quitting = false;
        Application.quitting += () => quitting = true;
        Scene.Build();
        Console.WriteLine("Commands: click NAME, hover NAME, leave NAME, set NAME VALUE, type NAME TEXT, wait SECONDS, show, quit");
        string line;
        while (!quitting && (line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line))
            {
                break;
            }
        }
        PlayerPrefs.Save();
    }
}
