using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine and cloud with no saved preferences, then loads "MainMenu" as the
/// example host does and drives it with the host's own input commands.
/// </summary>
public abstract class Game
{
    protected Game()
    {
        Host.Reset();
        PhotonTestClient.ResetCloud();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        Start();
    }

    /// <summary>Loads "MainMenu" as the host's start does; after a Reset this is a restart.</summary>
    protected static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Host.RunFrames(10);
    }

    protected static void Restart()
    {
        PlayerPrefs.Save();
        Host.Reset();
        PhotonTestClient.ResetCloud();
        Start();
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Commands.Run(command);
    }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static string ActivePanel
    {
        get { return MainMenuManager.Instance.activePanel.name; }
    }

    protected static bool Logged(string text)
    {
        return Host.Log.Any(l => l.Contains(text));
    }
}
