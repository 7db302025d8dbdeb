using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Starts the game as the example does, on a new engine, and types the example's commands.</summary>
static class Play
{
    public static readonly List<string> Out = new List<string>();

    public static void Start(string scene = "Garage", string wwwHost = "http://127.0.0.1:9")
    {
        EngineHost.Reset();
        EngineHost.Print = Out.Add;
        Out.Clear();
        Environment.SetEnvironmentVariable("WWW_HOST", wwwHost);
        MainMenuManager.GameCount = 0;
        Scenes.Register();
        SceneManager.LoadScene(scene);
        EngineHost.Frame(Program.FrameLength);
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Program.Run(line);
    }

    /// <summary>Clicks a button of the menu, then lets its dialog open or close.</summary>
    public static void Menu(params string[] buttons)
    {
        foreach (string button in buttons)
            Run("MainMenuManager ButtonEvents " + button, "wait 0.5");
    }

    /// <summary>A new start of the app: every object goes, the prefs stay, the scene loads anew.</summary>
    public static void Restart(string scene = "Garage")
    {
        foreach (GameObject g in EngineHost.Objects)
            UnityEngine.Object.Destroy(g);
        EngineHost.Frame(Program.FrameLength);
        MainMenuManager.GameCount = 0;
        SceneManager.LoadScene(scene);
        EngineHost.Frame(Program.FrameLength);
    }

    public static bool Active(string name) => Find(name).activeInHierarchy;

    public static T Get<T>(string name) => Find(name).GetComponent<T>();

    public static GameObject Find(string name) => Program.Find(name);

    public static string Text(string name) => Get<Text>(name).text;
}
