/*
 * Settings popup. Start hides the confirmation and controls panels and wires six buttons. The
 * three sound presets set FX and music levels through the sound controller: off gives 0 and 0, FX
 * only gives 1 and 0, and all on gives 1 and 1. Confirming a tutorial replay clears tutorialSeen,
 * saves, fades out the music loop and loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class SettingsPopup : MonoBehaviour
{
    [SerializeField] private Button soundOffButton;
    [SerializeField] private Button onlyFXButton;
    [SerializeField] private Button soundAllOn;
    [SerializeField] private Button gameControlButton;
    [SerializeField] private Button replyTutorialButton;
    [SerializeField] private Button yesTutorialConfirmButton;
    [SerializeField] private GameObject tutorialConfirmPanel;
    [SerializeField] private GameObject gameControlPanel;

    private GameStatus gameStatus;

    private void Start()
    {
        gameStatus = GameController.current.GetGameStatus();

        tutorialConfirmPanel.SetActive(false);
        gameControlPanel.SetActive(false);

        soundOffButton.onClick.AddListener(SoundOff);
        onlyFXButton.onClick.AddListener(OnlyFXSound);
        soundAllOn.onClick.AddListener(SoundOn);
        gameControlButton.onClick.AddListener(ShowGameControlsPanel);
        replyTutorialButton.onClick.AddListener(ShowTutorialConfirmPanel);
        yesTutorialConfirmButton.onClick.AddListener(YesTutorialConfirmPressed);
    }

    private void SoundOff()
    {
        GameController.current.GetSoundController().ChangeFxState(0f);
        GameController.current.GetSoundController().ChangeMusicState(0f);
    }

    private void SoundOn()
    {
        GameController.current.GetSoundController().ChangeFxState(1f);
        GameController.current.GetSoundController().ChangeMusicState(1f);
    }

    private void OnlyFXSound()
    {
        GameController.current.GetSoundController().ChangeFxState(1f);
        GameController.current.GetSoundController().ChangeMusicState(0f);
    }

    private void ShowGameControlsPanel()
    {
        gameControlPanel.SetActive(true);
    }

    private void ShowTutorialConfirmPanel()
    {
        tutorialConfirmPanel.SetActive(true);
    }

    /// <summary>
    /// Saves before loading, so when the game scene loads, InGameController.Awake reads
    /// tutorialSeen as false and shows the tutorial from step 0.
    /// </summary>
    private void YesTutorialConfirmPressed()
    {
        gameStatus.gameSaves.tutorialSeen = false;
        gameStatus.SaveGameStatus();

        GameController.current.GetSoundController().FadeOutLoop();
        GameController.current.GetAssetsController().LoadNewScene(SceneNames.Game, true);
    }
}
