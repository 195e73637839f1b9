// Test helpers: each test starts the game as a player would, from a fresh persistent data folder and a
// fixed random seed, and gives the example's commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static StringWriter Log;
    private static string folder;

    /// <summary>A fresh start; setup, when given, writes the saved game the player starts from.</summary>
    public static void Boot(Action<GameSaves> setup = null)
    {
        folder = Path.Combine(Path.GetTempPath(), "wave-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        if (setup != null)
        {
            GameSaves saves = new GameSaves();
            setup(saves);
            File.WriteAllText(Path.Combine(folder, "gamesaves.json"), JsonUtility.ToJson(saves));
        }
        Restart();
    }

    /// <summary>Quits and starts the player again with what was saved.</summary>
    public static void Restart()
    {
        Log = new StringWriter();
        Console.SetOut(Log);
        Commands.Boot(1);
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Commands.Execute(line);
    }

    /// <summary>A player past both tutorials.</summary>
    public static void Veteran(GameSaves saves)
    {
        saves.tutorialMenu = false;
        saves.tutorialSeen = true;
    }

    public static void MenuTutorial()
    {
        Do("click secondaryWeaponButton", "click rightButton", "click secondaryButton", "click secondaryButton", "click secondaryUpgradeButton");
    }

    /// <summary>Boots into the game scene from the menu's PLAY.</summary>
    public static void Game(Action<GameSaves> setup = null)
    {
        Boot(saves => { Veteran(saves); if (setup != null) setup(saves); });
        Do("click playButton", "wait 0.1");
    }

    public static GameSaves Saves { get { return GameController.current.GetGameStatus().gameSaves; } }

    public static GameSaves SavedOnDisk
    {
        get { return JsonUtility.FromJson<GameSaves>(File.ReadAllText(Path.Combine(folder, "gamesaves.json"))); }
    }

    public static T Get<T>(string name)
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, name + " is not shown");
        return go.GetComponent<T>();
    }

    public static string Text(string name) { return Get<Text>(name).text; }

    public static string Label(string button) { return Text(button + "Text"); }

    public static bool Interactable(string button) { return Get<Button>(button).interactable; }

    public static PlayerControllerNew Player { get { return LevelController.instance.GetCurrentPlayer().GetComponent<PlayerControllerNew>(); } }

    public static WavesController Waves { get { return UnityEngine.Object.FindObjectOfType<WavesController>(); } }

    public static int ActiveCount(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }

    /// <summary>Aims at enemies and waits until the wave count reaches the number, or the time runs out.</summary>
    public static void FightUntilWave(int wave, float seconds = 30)
    {
        Do("aim Enemy");
        for (float t = 0; t < seconds && Waves.numberOfWave < wave; t += 0.5f) Do("aim Enemy", "wait 0.5");
    }
}
