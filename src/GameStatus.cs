using System.IO;
using UnityEngine;

/// <summary>
/// Holds the player's saved game: loaded from the persistent data folder, or a new game's defaults
/// when there is none, and written back by SaveGameStatus.
/// </summary>
public class GameStatus
{
    public GameSaves gameSaves;

    private static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "gamesaves.json"); }
    }

    public GameStatus()
    {
        if (File.Exists(SavePath))
        {
            gameSaves = JsonUtility.FromJson<GameSaves>(File.ReadAllText(SavePath));
            Debug.Log("Saved game loaded");
        }
        else
        {
            gameSaves = new GameSaves();
            Debug.Log("New game");
        }
    }

    public void SaveGameStatus()
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(gameSaves));
        Debug.Log("Game saved");
    }
}
