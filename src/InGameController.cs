/*
 * Drives the in-game HUD. Awake subscribes to static events from the waves, level and player
 * controllers and to this class's own three static events, and the handlers redraw the score, life
 * bar, wave slider and info text as those events fire; OnDestroy removes the same seven handlers.
 * Between waves it shows a popup whose countdown runs in Update. Choosing health or ammo, or
 * letting the timer run out and taking a random pick, gives the player one bonus. It also steps
 * through the tutorial panels, hides the HUD through its CanvasGroup alpha on pause, popup or
 * death, and handles the pause and weapon-swap clicks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Signatures of the three static events that InGameController declares and raises through its
/// Trigger methods.
/// </summary>
public delegate void WaveChanged();
public delegate void ShowPopupBetweenWaves(int wave);
public delegate void ShowPanelGetBackToFight(bool value);

[Serializable]
public partial class PopupBetweenWaves
{
    /// <summary>
    /// Scene references for the between-waves popup; duration is the countdown length in seconds
    /// that Update compares with the elapsed time.
    /// </summary>
    [SerializeField] internal GameObject panel;
    [SerializeField] internal Text titleText;
    [SerializeField] internal Text scoreNumberText;
    [SerializeField] internal Button healthButton;
    [SerializeField] internal Button ammoButton;
    [SerializeField] internal float duration;
    [SerializeField] internal Image imageSlider;
}

[Serializable]
public partial class TutorialProperties
{
    /// <summary>
    /// One entry per step; ActivateTutorialsPanel shows only the entry whose index equals
    /// tutorialStep.
    /// </summary>
    [SerializeField] internal GameObject tutorialPanel;
    [SerializeField] internal Transform[] tutorialSteps;
}

/// <summary>
/// Start, AllWasLoaded, PerformClickActions and OnDestroy each call the GenericInterfaceController
/// version first, then add HUD behaviour.
/// </summary>
public class InGameController : GenericInterfaceController
{
    [SerializeField] private Image reloadPrimaryWeapon;
    [SerializeField] private Image reloadSecondaryWeapon;
    [SerializeField] private Slider reloadSpecialWeapon;

    [SerializeField] private Text scoreText;
    [SerializeField] private Image lifeBar;
    [SerializeField] private Slider waveSlider;
    [SerializeField] private Text waveText;
    public Button specialButton;
    public Text infoText;

    [SerializeField] private PlayerControllerNew playerControllerNew;
    [SerializeField] private Image reloadingSpecialImage;
    [SerializeField] private Text primaryWeaponBulletNumber;
    [SerializeField] private Text secondaryWeaponBulletNumber;
    [SerializeField] private Text secondaryWeaponMaxBulletNumber;

    [SerializeField] private GameObject pausePanel;
    [SerializeField] private GameObject panelGetBackToFight;
    [SerializeField] private GameObject primaryWeaponObject;
    [SerializeField] private GameObject secondaryWeaponObject;
    private GameObject currentWeaponSelected;
    private GameObject nextWeaponSelected;

    public PopupBetweenWaves popupBetweenWaves;
    public TutorialProperties tutorialProperties;

    /// <summary>
    /// Popup countdown state: startCountdown makes Update run the timer, elapsedTime adds up
    /// seconds, and bonusWasChoose tells Update whether a random bonus is still needed.
    /// </summary>
    private bool bonusWasChoose;
    private bool startCountdown;
    private float elapsedTime;

    private GameStatus gameStatus;

    /// <summary>
    /// Static, so other classes share them and the values outlive a scene; Awake resets the two
    /// counters to 0, and maxLife is the divisor for the life bar.
    /// </summary>
    public static float maxLife;
    public static int enemyKills;
    public static int totalEnemyOnWave;

    /// <summary>
    /// Index into tutorialProperties.tutorialSteps; ShowTutorialNextStep and FireSpecialWeapon
    /// raise it.
    /// </summary>
    public int tutorialStep;

    /// <summary>
    /// Start indexes specialSprite and primaryWeaponSprite by the saved currentPlayer, and
    /// secondaryWeaponSprite by currentSecondaryWeapon, so each array must cover those saved
    /// values.
    /// </summary>
    public Sprite[] specialSprite;

    public Image primaryWeaponImage;
    public Image secondaryWeaponImage;
    public Sprite[] primaryWeaponSprite;
    public Sprite[] secondaryWeaponSprite;

    public int areYouSure;
    /// <summary>
    /// Lookup texture that HandleonPlayerDeath sets on the main camera's AmplifyColorEffect.
    /// </summary>
    public Texture lutGameOver;

    public static event WaveChanged onWaveChanged;

    /// <summary>
    /// Raises the event only when a handler is subscribed, so a call with no subscribers does
    /// nothing; the other two Trigger methods follow the same pattern.
    /// </summary>
    public static void TriggerWaveChangedEvent()
    {
        if (onWaveChanged != null)
        {
            onWaveChanged();
        }
    }

    public static event ShowPopupBetweenWaves onShowPopupBetweenWaves;

    public static void TriggerShowPopupBetweenWavesEvent(int wave)
    {
        if (onShowPopupBetweenWaves != null)
        {
            onShowPopupBetweenWaves(wave);
        }
    }

    public static event ShowPanelGetBackToFight onShowPanelGetBackToFight;

    public static void TriggerShowPanelGetBackToFightEvent(bool value)
    {
        if (onShowPanelGetBackToFight != null)
        {
            onShowPanelGetBackToFight(value);
        }
    }

    /// <summary>
    /// Runs after Awake, so gameStatus is already set here; the current player is fetched through
    /// LevelController before the icons are chosen.
    /// </summary>
    public override void Start()
    {
        base.Start();
        playerControllerNew = LevelController.instance.GetCurrentPlayer().GetComponent<PlayerControllerNew>();
        specialButton.transform.GetChild(0).GetComponent<Image>().sprite =
            specialSprite[gameStatus.gameSaves.currentPlayer];
        primaryWeaponImage.sprite = primaryWeaponSprite[gameStatus.gameSaves.currentPlayer];
        secondaryWeaponImage.sprite = secondaryWeaponSprite[gameStatus.gameSaves.currentSecondaryWeapon];
    }

    private void Awake()
    {
        // Fetched first because the tutorial check below and every handler read gameStatus.
        gameStatus = GameController.current.GetGameStatus();
        enemyKills = 0;
        tutorialStep = 0;
        // Static values survive a scene reload, so each load of this HUD starts the wave counters
        // fresh.
        enemiesOnCurrentWave = 13;
        totalEnemyOnWave = 0;
        infoText.gameObject.SetActive(false);

        currentWeaponSelected = primaryWeaponObject;
        nextWeaponSelected = secondaryWeaponObject;

        // On the tutorial path tutorialStep is still 0 here, so only the first step is visible.
        if (gameStatus.gameSaves.tutorialSeen)
        {
            tutorialProperties.tutorialPanel.SetActive(false);
        }
        else
        {
            ActivateTutorialsPanel();
            tutorialProperties.tutorialPanel.SetActive(true);
        }

        // Static events keep their handlers after this object is destroyed, which is why OnDestroy
        // removes each of these seven.
        WavesController.onInfoTextWave += HandleonInfoText;
        LevelController.onScoreChanged += HandleonScoreChanged;
        PlayerControllerNew.onLifeChanged += HandleonLifeChanged;
        onWaveChanged += HandleonWaveChanged;
        PlayerControllerNew.onPlayerDeath += HandleonPlayerDeath;
        onShowPopupBetweenWaves += HandleonShowPopupBetweenWaves;
        onShowPanelGetBackToFight += HandleonShowPanelGetBackToFight;

        // Uses the static maxLife as current life; the player's Start sets maxLife later and draws
        // the bar again from its life, so the first game's bar starts full too.
        HandleonLifeChanged(maxLife);
    }

    /// <summary>
    /// FindObjectOfType returns the first active WavesController in the scene; if there is none,
    /// the call below throws a NullReferenceException.
    /// </summary>
    public override void AllWasLoaded(InterfacesName currentScreen)
    {
        base.AllWasLoaded(currentScreen);
        if (!gameStatus.gameSaves.tutorialSeen)
        {
            // WavesController only starts by itself once the tutorial has been seen.
            FindObjectOfType<WavesController>().StartSpawningEnemies();
        }
    }

    public void FireSpecialWeapon()
    {
        playerControllerNew.FireSpecialWeapon();
        // Only the tutorial advances its step on a special.
        if (!gameStatus.gameSaves.tutorialSeen)
        {
            ShowTutorialNextStep();
        }
        Debug.Log("specialWeapon");
    }

    /// <summary>
    /// Resets the countdown so Update starts a new timer from 0, re-enables both bonus buttons and
    /// hides the HUD. Wave 3, for example, gives the title "WAVE 3 SURVIVED".
    /// </summary>
    private void HandleonShowPopupBetweenWaves(int waveNumber)
    {
        DeactivateInterface();
        bonusWasChoose = false;
        startCountdown = true;
        elapsedTime = 0;
        popupBetweenWaves.panel.SetActive(true);
        popupBetweenWaves.healthButton.interactable = true;
        popupBetweenWaves.ammoButton.interactable = true;
        popupBetweenWaves.titleText.text = "WAVE " + waveNumber + " SURVIVED";
        popupBetweenWaves.scoreNumberText.text = LevelController.scorePerLevel.ToString();

        // The previous popup's listeners are removed first, so one click runs ReceiveHealth or
        // ReceiveAmmo once.
        popupBetweenWaves.healthButton.onClick.RemoveListener(ReceiveHealth);
        popupBetweenWaves.ammoButton.onClick.RemoveListener(ReceiveAmmo);
        popupBetweenWaves.healthButton.onClick.AddListener(ReceiveHealth);
        popupBetweenWaves.ammoButton.onClick.AddListener(ReceiveAmmo);

        // Starts both button animations; ReceiveAmmo and ReceiveHealth set "anim" back to false.
        popupBetweenWaves.healthButton.GetComponent<Animator>().SetBool("anim", true);
        popupBetweenWaves.ammoButton.GetComponent<Animator>().SetBool("anim", true);
    }

    /// <summary>
    /// Sets bonusWasChoose so that when the timer ends Update only closes the popup. It also
    /// disables both buttons, so the popup grants one bonus.
    /// </summary>
    private void ReceiveAmmo()
    {
        bonusWasChoose = true;
        popupBetweenWaves.healthButton.GetComponent<Animator>().SetBool("anim", false);
        popupBetweenWaves.ammoButton.GetComponent<Animator>().SetBool("anim", false);
        popupBetweenWaves.healthButton.interactable = false;
        popupBetweenWaves.ammoButton.interactable = false;

        // maxAmmo is set from initialMaxAmmo, not added to it, so repeated ammo bonuses do not
        // stack. With initialMaxAmmo 30 it becomes 40 every time.
        playerControllerNew.playerFightingProperties.secondaryWeaponProperties.maxAmmo =
            playerControllerNew.initialMaxAmmo + 10;
        playerControllerNew.ReloadAfterAmmoReceived();
        // Sets the special weapon's cooldown field equal to its reloading time, then writes the
        // new maxAmmo into the "/max" text.
        playerControllerNew.playerFightingProperties.coolDownSpecialWeapon =
            playerControllerNew.playerFightingProperties.specialWeaponProperties.reloadingTime;
        HandleonMaxAmmoSecondaryWeaponUpdateText(
            playerControllerNew.playerFightingProperties.secondaryWeaponProperties.maxAmmo);
    }

    /// <summary>
    /// Handles the buttons and bonusWasChoose the same way ReceiveAmmo does, so Update skips its
    /// random pick.
    /// </summary>
    private void ReceiveHealth()
    {
        bonusWasChoose = true;
        popupBetweenWaves.healthButton.GetComponent<Animator>().SetBool("anim", false);
        popupBetweenWaves.ammoButton.GetComponent<Animator>().SetBool("anim", false);
        popupBetweenWaves.healthButton.interactable = false;
        popupBetweenWaves.ammoButton.interactable = false;
        // Restores the full starting life, as the health power-up does, then redraws the bar.
        playerControllerNew.playerFightingProperties.life = playerControllerNew.initialLife;
        HandleonLifeChanged(playerControllerNew.playerFightingProperties.life);
    }

    /// <summary>
    /// Runs the popup countdown when it is active, then refreshes the ammo counters from the
    /// player's inventory every frame.
    /// </summary>
    private void Update()
    {
        if (startCountdown)
        {
            elapsedTime += Time.deltaTime;

            // Fill rises from 0 to 1 as elapsedTime approaches duration. With duration 5 and
            // elapsedTime 2.5 the image is half filled.
            popupBetweenWaves.imageSlider.fillAmount = elapsedTime / popupBetweenWaves.duration;

            if (elapsedTime >= popupBetweenWaves.duration)
            {
                startCountdown = false;
                if (!bonusWasChoose)
                {
                    // The int overload of Random.Range excludes its maximum, so index is 1 or 2: 1
                    // grants ammo and 2 grants health.
                    int index = UnityEngine.Random.Range(1, 3);

                    if (index == 1)
                    {
                        ReceiveAmmo();
                    }
                    else
                    {
                        ReceiveHealth();
                    }
                    popupBetweenWaves.panel.SetActive(false);
                }
                else
                {
                    popupBetweenWaves.panel.SetActive(false);
                }
            }
        }

        // Player3 gets no primary count here; for every other player the count fetched with true
        // goes in the primary text.
        if (gameStatus.gameSaves.currentPlayer != (int)Player.Player3)
        {
            primaryWeaponBulletNumber.text = playerControllerNew.inventory
                .GetItemCount(playerControllerNew.primaryWeapon.ItemType, true).ToString();
        }

        // When secondaryWeapon is null the secondary texts keep their last values. Otherwise the
        // count fetched with true goes left of the slash and the count fetched with false goes
        // after it.
        if (playerControllerNew.secondaryWeapon != null)
        {
            secondaryWeaponBulletNumber.text = playerControllerNew.inventory
                .GetItemCount(playerControllerNew.secondaryWeapon.ItemType, true).ToString();
            // Rewritten every frame, so a value set by HandleonMaxAmmoSecondaryWeaponUpdateText
            // only lasts until the next Update while a secondary weapon exists.
            secondaryWeaponMaxBulletNumber.text = "/" +
                                                  playerControllerNew.inventory.GetItemCount(
                                                          playerControllerNew.secondaryWeapon.ItemType, false)
                                                      .ToString();
        }
    }

    /// <summary>
    /// Shows the step at tutorialStep and hides all the others; once tutorialStep passes the last
    /// index, every step is hidden.
    /// </summary>
    private void ActivateTutorialsPanel()
    {
        for (int i = 0; i < tutorialProperties.tutorialSteps.Length; i++)
        {
            if (i == tutorialStep)
            {
                tutorialProperties.tutorialSteps[i].gameObject.SetActive(true);
            }
            else
            {
                tutorialProperties.tutorialSteps[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// GameObject.Find matches active objects by the enum names, and each is searched twice. Found
    /// popups are made invisible with alpha 0 rather than deactivated.
    /// </summary>
    public void ShowExitPopup()
    {
        LoadPopup(PopupNames.ExitPopup);
        if (GameObject.Find(PopupNames.PausePopup.ToString()) != null)
        {
            GameObject.Find(PopupNames.PausePopup.ToString()).GetComponent<CanvasGroup>().alpha = 0;
        }
        if (GameObject.Find(PopupNames.GameOverPopup.ToString()) != null)
        {
            GameObject.Find(PopupNames.GameOverPopup.ToString()).GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    public void ShowTutorialNextStep()
    {
        // Step grows without bound; FireSpecialWeapon advances it too while the tutorial is unseen.
        tutorialStep++;
        ActivateTutorialsPanel();
    }

    public void CloseTutorial()
    {
        tutorialProperties.tutorialPanel.SetActive(false);
        // Marks the tutorial as seen and saves, so later games start without it.
        gameStatus.gameSaves.tutorialSeen = true;
        gameStatus.SaveGameStatus();
    }

    /// <summary>
    /// Makes the HUD visible again by setting its CanvasGroup alpha back to 1.
    /// </summary>
    private void ResumeGameEvent(GameObject parent)
    {
        ActivateInterface();
    }

    /// <summary>
    /// Hides the HUD and applies the game-over lookup texture at full blend; Camera.main must carry
    /// an AmplifyColorEffect.
    /// </summary>
    private void HandleonPlayerDeath()
    {
        DeactivateInterface();
        Camera.main.GetComponent<AmplifyColorEffect>().LutTexture = lutGameOver;
        Camera.main.GetComponent<AmplifyColorEffect>().BlendAmount = 1f;
    }

    private void ActivateInterface()
    {
        gameObject.GetComponent<CanvasGroup>().alpha = 1;
    }

    /// <summary>
    /// Hides by alpha only, so the HUD stays active in the hierarchy. The null check uses Unity's
    /// overloaded comparison, so a call after destruction does nothing.
    /// </summary>
    public void DeactivateInterface()
    {
        if (gameObject != null)
        {
            GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    /// <summary>
    /// Adds a leading slash, so a value of 40 shows as "/40".
    /// </summary>
    private void HandleonMaxAmmoSecondaryWeaponUpdateText(int value)
    {
        secondaryWeaponMaxBulletNumber.text = "/" + value;
    }

    private void HandleonReloadingSecondaryWeaponUpdateText(int value)
    {
        secondaryWeaponBulletNumber.text = value.ToString();
    }

    private void HandleonReloadingPrimaryWeaponUpdateText(int value)
    {
        primaryWeaponBulletNumber.text = value.ToString();
    }

    /// <summary>
    /// Calls SetActive only when the requested state differs from activeInHierarchy, which reads
    /// false while any parent is inactive.
    /// </summary>
    private void HandleonShowPanelGetBackToFight(bool value)
    {
        if (panelGetBackToFight.activeInHierarchy == true && value == false)
        {
            panelGetBackToFight.SetActive(value);
        }
        else if (panelGetBackToFight.activeInHierarchy == false && value == true)
        {
            panelGetBackToFight.SetActive(value);
        }
    }

    /// <summary>
    /// Normal waves show kills as a fraction of enemiesOnCurrentWave; the float cast avoids integer
    /// division, so 5 of 13 gives about 0.38. Boss waves show the boss's life against its initial
    /// life.
    /// </summary>
    private void HandleonWaveChanged()
    {
        if (LevelController.isBossWave == false)
        {
            waveSlider.value = (float) enemyKills / enemiesOnCurrentWave;
        }
        else
        {
            waveSlider.value = LevelController.currentBoss.enemyLife / LevelController.currentBoss.initialLife;
        }
    }

    /// <summary>
    /// Fill is current life over the shared maxLife; 75 of 100 fills 0.75.
    /// </summary>
    private void HandleonLifeChanged(float currentLife)
    {
        lifeBar.fillAmount = currentLife / maxLife;
    }

    private void HandleonReloadingSpecialWeapon(float value)
    {
    }

    /// <summary>
    /// Inverts the value, so 0.25 gives a fill of 0.75; the primary reload image uses the same
    /// mapping.
    /// </summary>
    private void HandleonReloadingSecondaryWeapon(float value)
    {
        reloadSecondaryWeapon.fillAmount = 1f - value;
    }

    private void HandleonReloadingPrimaryWeapon(float value)
    {
        reloadPrimaryWeapon.fillAmount = 1f - value;
    }

    private void HandleonScoreChanged(float score)
    {
        scoreText.text = score.ToString();
    }

    /// <summary>
    /// Invoke calls DisableInfoText by name after one second of scaled time, so that method must
    /// keep its name. The wave label copies the text, except "PREPARE", which shows "WAVE".
    /// </summary>
    private void HandleonInfoText(string text, bool destroy)
    {
        infoText.gameObject.SetActive(true);
        infoText.text = text;

        if (destroy)
        {
            Invoke("DisableInfoText", 1);
        }

        if (text != "PREPARE")
        {
            waveText.text = text;
        }
        else
        {
            waveText.text = "WAVE";
        }
    }

    private void DisableInfoText()
    {
        infoText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Divisor for the wave slider; it starts at 13 and Awake sets it back to 13 on every load.
    /// </summary>
    public static int enemiesOnCurrentWave = 13;

    /// <summary>
    /// Buttons are matched by GameObject name, so renaming them in the scene stops these branches.
    /// Pause is ignored until the tutorial has been seen.
    /// </summary>
    public override void PerformClickActions(GameObject button)
    {
        base.PerformClickActions(button);
        if (button.name == "PauseButton_InGame" && gameStatus.gameSaves.tutorialSeen == true)
        {
            LevelController.instance.PauseGame();
            // ignoretimescale keeps the half-second move running after PauseGame. When the move
            // finishes, iTween sends "DeactivatePanel" to the pause panel.
            iTween.MoveTo(pausePanel, iTween.Hash("y", 0f, "time", 0.5f, "easetype", iTween.EaseType.linear,
                "onstart", String.Empty, "oncomplete", "DeactivatePanel", "ignoretimescale", true));
            DeactivateInterface();
        }

        if (button.name == "Next Item")
        {
            button.GetComponent<Animator>().SetTrigger("exit");
            // Toggling both flags swaps the selected weapon only when exactly one flag was true;
            // if both matched, they still match afterwards.
            playerControllerNew.playerFightingProperties.secondarySelected =
                !playerControllerNew.playerFightingProperties.secondarySelected;
            playerControllerNew.playerFightingProperties.primarySelected =
                !playerControllerNew.playerFightingProperties.primarySelected;
            playerControllerNew.DeactivateAimIK();
        }
    }

    private System.Collections.IEnumerator ReActivateButton(GameObject button)
    {
        yield return new WaitForSeconds(0.5f);
        button.GetComponent<Button>().interactable = true;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        WavesController.onInfoTextWave -= HandleonInfoText;
        LevelController.onScoreChanged -= HandleonScoreChanged;
        PlayerControllerNew.onLifeChanged -= HandleonLifeChanged;
        onWaveChanged -= HandleonWaveChanged;
        onShowPanelGetBackToFight -= HandleonShowPanelGetBackToFight;
        PlayerControllerNew.onPlayerDeath -= HandleonPlayerDeath;
        onShowPopupBetweenWaves -= HandleonShowPopupBetweenWaves;
    }

    /// <summary>
    /// Blocks repeat clicks for 0.5 seconds. WaitForSeconds uses scaled time, so with timeScale 0
    /// the button stays disabled until time runs again.
    /// </summary>
    public void DeactivateButtonTemp(Button button)
    {
        StartCoroutine(ButtonReactivate(button));
    }

    private System.Collections.IEnumerator ButtonReactivate(Button button)
    {
        button.interactable = false;
        yield return new WaitForSeconds(0.5f);
        button.interactable = true;
    }
}
