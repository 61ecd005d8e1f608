using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The example host: loads "MainMenu", runs a few frames, then plays the input commands read from
/// standard input, one a line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Host.RunFrames(10);

        string line;
        while (!Host.QuitRequested && (line = System.Console.ReadLine()) != null)
            Commands.Run(line);

        PlayerPrefs.Save();
    }
}
