using UnityEngine;

/// <summary>
/// Lives on the first scene's object and outlives every scene load. It loads the saved game and the
/// configuration, hands out the services that the screens use, and opens the menu.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController current;
    /// <summary>
    /// The object that fx sounds play on.
    /// </summary>
    public static GameObject soundHolder;

    private GameStatus gameStatus;
    private GameConfig gameConfig;
    private SoundController soundController;
    private AssetsController assetsController;
    private AchievementManager achievementManager;

    private void Awake()
    {
        current = this;
        soundHolder = gameObject;
        DontDestroyOnLoad(gameObject);

        gameStatus = new GameStatus();
        gameConfig = JsonUtility.FromJson<GameConfig>(Resources.Load<TextAsset>("GameConfig").text);

        soundController = GetComponent<SoundController>();
        assetsController = GetComponent<AssetsController>();
        achievementManager = GetComponent<AchievementManager>();
    }

    private void Start()
    {
        assetsController.LoadNewScene(SceneNames.Menu, false);
    }

    public GameStatus GetGameStatus()
    {
        return gameStatus;
    }

    public GameConfig GetGameConfig()
    {
        return gameConfig;
    }

    public SoundController GetSoundController()
    {
        return soundController;
    }

    public AssetsController GetAssetsController()
    {
        return assetsController;
    }

    public AchievementManager GetAchievementManager()
    {
        return achievementManager;
    }
}
