using UnityEngine;

public delegate void ScoreChanged(float score);

/// <summary>
/// Runs the level: makes the player of the equipped suit at the first war zone, counts the kills and
/// the score, and pauses the game.
/// </summary>
public class LevelController : MonoBehaviour
{
    public static LevelController instance;

    public static int currentWarZone;
    public static bool gameStarted;
    public static bool isBossWave;
    public static GenericEnemy currentBoss;
    public static float scorePerLevel;

    public static event ScoreChanged onScoreChanged;

    public static void TriggerScoreChangedEvent(float score)
    {
        if (onScoreChanged != null)
        {
            onScoreChanged(score);
        }
    }

    [SerializeField] private GameObject[] playerPrefabs;
    [SerializeField] private Transform[] warZones;

    private GameObject currentPlayer;

    private void Awake()
    {
        instance = this;
        // These statics outlive the scene, so they are reset for each new level here.
        currentWarZone = 0;
        gameStarted = false;
        isBossWave = false;
        currentBoss = null;
        scorePerLevel = 0;

        int player = GameController.current.GetGameStatus().gameSaves.currentPlayer;
        currentPlayer = Instantiate(playerPrefabs[player], warZones[0].position, warZones[0].rotation) as GameObject;

        GenericEnemy.onEnemyDeath += HandleEnemyDeath;
    }

    public GameObject GetCurrentPlayer()
    {
        return currentPlayer;
    }

    public Transform GetCurrentWarZone()
    {
        return warZones[currentWarZone];
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
        Debug.Log("Game paused");
    }

    private void HandleEnemyDeath(GenericEnemy enemy)
    {
        InGameController.enemyKills++;
        scorePerLevel += enemy.enemyProperties.score;
        TriggerScoreChangedEvent(scorePerLevel);
        InGameController.TriggerWaveChangedEvent();
    }

    private void OnDestroy()
    {
        GenericEnemy.onEnemyDeath -= HandleEnemyDeath;
    }
}
