/*
 * Runs the pre-game upgrade menu. The player browses characters and secondary weapons with arrow
 * buttons or horizontal swipes, buys, equips and upgrades them by comparing prices with the saved
 * money, and panels slide in and out with iTween. All state lives in the GameStatus save object
 * fetched in AllWasLoaded, so that method must run before any other handler. currentMenuPlayer and
 * currentMenuSecondaryWeapon hold what is being browsed, while currentPlayer and
 * currentSecondaryWeapon hold what is equipped. Each action changes these indices and then calls
 * an Update*Panel method to rewrite labels, sliders and button states. The saved tutorialMenu flag
 * limits which buttons work and fires Animator highlights until it is cleared.
 */
using System.Collections;
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeScreenController : GenericInterfaceController
{
    /// <summary>
    /// Only its x position is tweened: to 0 when shown and to -450 when hidden, in world
    /// coordinates because no "islocal" key is passed.
    /// </summary>
    [SerializeField] private Transform bottomMenuPanel; //Play SuitButton PrimaryWeaponButton and SecondaryWeaponsButton are the children of this panel
    /// <summary>
    /// Tweened on y between 0 (shown) and -125 (hidden).
    /// </summary>
    [SerializeField] private Transform skinsPanel;
    /// <summary>
    /// Shows the armor stats. It is tweened in local space between x 0 (shown) and x 960 (hidden),
    /// the same two positions used for the primary and secondary weapon panels.
    /// </summary>
    [SerializeField] private Transform weaponsUpgradePanel;
    [SerializeField] private Transform primaryWeaponPanel;
    [SerializeField] private Transform secondaryWeaponPanel;
    [SerializeField] private Button playButton;
    [SerializeField] private Button suitButton; //armor panel
    [SerializeField] private Button primaryWeaponButton; //primary weapon
    [SerializeField] private Button secondaryWeaponButton; //secondary weapon panel
    [SerializeField] private Button skinsButton;
    /// <summary>
    /// Both arrows step the browsed index chosen by selectingSecondaryWeapon. CheckArrowButtons
    /// keeps them non-interactable at either end of the range.
    /// </summary>
    [SerializeField] private Button leftButton;
    [SerializeField] private Button rightButton;
    //Upgrade panel for Armor
    [SerializeField] private Slider hitpointsSlider;
    [SerializeField] private Text armorName;
    [SerializeField] private Slider agilitySlider;
    [SerializeField] private Image primaryWeaponImage;
    [SerializeField] private Image specialWeaponImage;
    //Primary weapon panel
    [SerializeField] private Slider primaryDamageSlider;
    [SerializeField] private Slider primaryRateOfFireSlider;
    [SerializeField] private Slider primaryAmmoSlider;
    [SerializeField] private Slider primaryRangeSlider;
    [SerializeField] private Text primaryName;
    [SerializeField] private Image primaryIcon;
    [SerializeField] private Text primaryLevel;
    //Secondary weapon panel
    [SerializeField] private Slider secondaryDamageSlider;
    [SerializeField] private Slider secondaryRateOfFireSlider;
    [SerializeField] private Slider secondaryAmmoSlider;
    [SerializeField] private Slider secondaryRangeSlider;
    [SerializeField] private Text secondaryName;
    [SerializeField] private Image secondaryIcon;
    [SerializeField] private Text secondaryLevel;
    [SerializeField] private Button armorButton;
    [SerializeField] private Button primaryButton;
    [SerializeField] private Button secondaryButton;
    [SerializeField] private Button secondaryUpgradeButton;
    /// <summary>
    /// Holds the arrow buttons. SecondPanelIn hides it because the primary weapon panel has nothing
    /// to browse; the armor and secondary panels show it again.
    /// </summary>
    [SerializeField] private GameObject selectButtons;
    /// <summary>
    /// Indexed by currentPlayer and currentMenuPlayer, and matched entry by entry with
    /// characterOwned. Its length sets the upper limit used by CheckArrowButtons.
    /// </summary>
    [SerializeField] private GameObject[] playerCharacter;
    /// <summary>
    /// Its length bounds currentMenuSecondaryWeapon in CheckArrowButtons, and its indices are
    /// compared against ShootingWeaponType values elsewhere.
    /// </summary>
    [SerializeField] private GameObject[] playerSecondaryWeapons;
    [SerializeField] private Text armorLevel;
    [SerializeField]
    private TopInfoPanel topInfoPanelController;

    /// <summary>
    /// Slot 0 is the front spot for the equipped character. Character i otherwise stands at slot i
    /// + 1, so this array needs one more entry than playerCharacter.
    /// </summary>
    public Transform[] playerPos;

    /// <summary>
    /// Created in CreateSwipeGesture; its StartFocusX is read when a swipe ends to find the
    /// horizontal direction.
    /// </summary>
    private SwipeGestureRecognizer swipeGesture;

    private GameConfig gameConfig;
    private GameStatus gameStatus;
    /// <summary>
    /// Decides whether arrows and swipes step through secondary weapons (true) or characters
    /// (false). ThirdPanelIn sets it; SecondPanelIn and ThirdPanelOut clear it.
    /// </summary>
    public bool selectingSecondaryWeapon;
    /// <summary>
    /// Duration in seconds shared by every panel tween in this class, each with linear easing.
    /// </summary>
    private float timeForTween=0.2f;

    /// <summary>
    /// Set only in SecondaryWeaponUpgradeButton. UpdateSecondaryWeaponPanel reads it to decide
    /// whether the upgrade-button highlight should still show during the tutorial.
    /// </summary>
    private bool tutorialUpgradeMade=false;

    [SerializeField]     
    private TitleScreenController titleScreenController;


    private void Awake()
    {
        
    }

    /// <summary>
    /// Entry point once loading has finished. The order of steps matters: the config and save are
    /// fetched first because every later call reads them. The browsed character is then reset to
    /// the equipped one, so the menu opens on the current selection. Buttons are wired, and models
    /// are placed and tinted by ownership before the swipe gesture is registered.
    /// </summary>
    public override void AllWasLoaded(InterfacesName currentScreen)
    {
        base.AllWasLoaded(currentScreen);
        gameConfig = GameController.current.GetGameConfig();
        gameStatus = GameController.current.GetGameStatus();
        // Without this reset, browsing would resume at whatever index was last viewed instead of
        // the equipped character.
        gameStatus.gameSaves.currentMenuPlayer = gameStatus.gameSaves.currentPlayer;
        SettingUpInterfaces();
        SettingUpButtons();
        UpdateCharacterMaterials();
        UpdateCharacterPos();
        UpdateWeaponMaterials();
        CreateSwipeGesture();
        Debug.Log(gameStatus.gameSaves.tutorialMenu + "tutorial menu");
        // In tutorial mode the play button is locked and the bottom menu slides in with the
        // secondary-weapon button highlighted. WeaponsUpgradePanelIn then takes its tutorial
        // branch and opens the primary weapon panel instead of the armor panel.
        if (gameStatus.gameSaves.tutorialMenu)
        {
            playButton.interactable = false;
            BottomMenuPanelIn();
            secondaryWeaponButton.GetComponent<Animator>().SetTrigger("tutorial");
            WeaponsUpgradePanelIn();
        }
    }

    /// <summary>
    /// Only the horizontal change since the gesture's start decides the action; endY is not read.
    /// For example, a start of 100 and an end of 300 give +200, which moves to the previous item
    /// through LeftButton, while an end of 40 gives -60, which calls RightButton. A change of
    /// exactly 0 does nothing. An arrow's action runs only if that arrow is interactable and its
    /// parent object is active, so swipes follow the same limits as taps.
    /// </summary>
    private void HandleSwipe(float endX, float endY)
    {
        Camera playerCamera = GameObject.Find("PlayerCam").GetComponent<Camera>();
        if (endX - swipeGesture.StartFocusX > 0.0f && leftButton.interactable && leftButton.transform.parent.gameObject.activeSelf)
        {
            LeftButton();
            playerCamera.GetComponent<MenuCamera>().CharacterScreen();
        }
        if (endX - swipeGesture.StartFocusX < 0.0f && rightButton.interactable && rightButton.transform.parent.gameObject.activeSelf)
        {
            RightButton();
            playerCamera.GetComponent<MenuCamera>().CharacterScreen();
        }
    }

    /// <summary>
    /// Acts only when the gesture reaches the Ended state, so one swipe produces at most one step.
    /// </summary>
    private void SwipeGestureCallback(GestureRecognizer gesture)
    {
        if (gesture.State == GestureRecognizerState.Ended)
        {
            HandleSwipe(gesture.FocusX, gesture.FocusY);
        }
    }

    /// <summary>
    /// Accepts swipes in any direction with a direction threshold of 1 and registers the recognizer
    /// with the shared FingersScript instance. The callback then filters by horizontal sign.
    /// </summary>
    private void CreateSwipeGesture()
    {
        swipeGesture = new SwipeGestureRecognizer();
        swipeGesture.Direction = SwipeGestureRecognizerDirection.Any;
        swipeGesture.StateUpdated += SwipeGestureCallback;
        swipeGesture.DirectionThreshold = 1f;
        FingersScript.Instance.AddGesture(swipeGesture);
    }

    private void SettingUpInterfaces()
    {
    }

    /// <summary>
    /// Wires only the four bottom-menu buttons in code; the other public handlers in this class are
    /// not hooked up here.
    /// </summary>
    private void SettingUpButtons()
    {

        playButton.onClick.AddListener(PlayButtonPressed);
        suitButton.onClick.AddListener(SuitButtonPressed);
        primaryWeaponButton.onClick.AddListener(PrimaryWeaponButtonPressed);
        secondaryWeaponButton.onClick.AddListener(SecondaryWeaponButtonPressed);

    }

    /// <summary>
    /// Also sets upgradePanelActive on the title screen and calls BackButtonInScene on the top
    /// panel. The iTween "onstart" entry sends ActivatePanel to this object with the panel's
    /// CanvasGroup before the slide to x 0 begins.
    /// </summary>
    public void BottomMenuPanelIn()
    {
        titleScreenController.upgradePanelActive = true;
        topInfoPanelController.BackButtonInScene();
        iTween.MoveTo(bottomMenuPanel.gameObject, iTween.Hash("x", 0f,
                                                                "time",timeForTween,
        														"easetype", iTween.EaseType.linear,
        														"onstart", "ActivatePanel",
        														"onstarttarget", this.gameObject,
        														"onstartparams", bottomMenuPanel.GetComponent<CanvasGroup>(),
        														"oncomplete", string.Empty,
        														"oncompletetarget", this.gameObject,
        														"oncompleteparams", bottomMenuPanel.gameObject));
    }

    /// <summary>
    /// Clears upgradePanelActive and slides the menu to x -450. The "oncomplete" entry sends
    /// DeactivatePanel with the CanvasGroup, so the panel is switched off only after it has left
    /// the screen.
    /// </summary>
    public void BottomMenuPanelOut()
    {
        titleScreenController.upgradePanelActive = false;
        iTween.MoveTo(bottomMenuPanel.gameObject, iTween.Hash("x",-450f,
                                                                "time",timeForTween,
        														"easetype", iTween.EaseType.linear,
        														"onstart", string.Empty,
        														"onstarttarget", this.gameObject,
        														"onstartparams", bottomMenuPanel.GetComponent<CanvasGroup>(),
        														"oncomplete", "DeactivatePanel",
        														"oncompletetarget", this.gameObject,
        														"oncompleteparams", bottomMenuPanel.GetComponent<CanvasGroup>()));
    }

    /// <summary>
    /// Same pattern as BottomMenuPanelIn, but on the y axis: ActivatePanel runs at the start of the
    /// tween to y 0.
    /// </summary>
    private void SkinsPanelIn()
    {
        iTween.MoveTo(skinsPanel.gameObject, iTween.Hash("y", 0f,
                                                                "time",timeForTween,
        														"easetype", iTween.EaseType.linear,
        														"onstart", "ActivatePanel",
        														"onstarttarget", this.gameObject,
        														"onstartparams", skinsPanel.GetComponent<CanvasGroup>(),
        														"oncomplete", string.Empty,
        														"oncompletetarget", this.gameObject,
        														"oncompleteparams", skinsPanel.gameObject));
    }

    /// <summary>
    /// Slides to y -125 and sends DeactivatePanel with the CanvasGroup when the tween completes.
    /// </summary>
    public void SkinsPanelOut()
    {
        iTween.MoveTo(skinsPanel.gameObject, iTween.Hash("y",-125f,
                                                                "time",timeForTween,
        														"easetype", iTween.EaseType.linear,
        														"onstart", string.Empty,
        														"onstarttarget", this.gameObject,
        														"onstartparams", skinsPanel.gameObject,
        														"oncomplete", "DeactivatePanel",
        														"oncompletetarget", this.gameObject,
        														"oncompleteparams", skinsPanel.GetComponent<CanvasGroup>()));
    }

    /// <summary>
    /// Shows the arrows, then chooses a route. In tutorial mode it opens the primary weapon panel
    /// and locks the suit and primary buttons. Otherwise it refreshes the armor panel and slides it
    /// to local x 0. This hash has no "onstart" key, so no start message is sent. Finally the arrow
    /// states are recomputed for the current mode and the camera moves to the character view.
    /// </summary>
    public void WeaponsUpgradePanelIn()
    {
        selectButtons.SetActive(true);
        Debug.Log(gameStatus.gameSaves.tutorialMenu.ToString());
        if (gameStatus.gameSaves.tutorialMenu)
        {
            SecondPanelIn();
            suitButton.interactable=false;
            primaryWeaponButton.interactable=false;
        }
        else
        {
            UpdateArmorPanel();
            iTween.MoveTo(weaponsUpgradePanel.gameObject, iTween.Hash("x", 0f,
                                                                    "time",timeForTween,
            														"easetype", iTween.EaseType.linear,
            														"islocal" , true,
            														"onstarttarget", this.gameObject,
            														"onstartparams", weaponsUpgradePanel.GetComponent<CanvasGroup>(),
            														"oncomplete", string.Empty,
            														"oncompletetarget", this.gameObject,
            														"oncompleteparams", weaponsUpgradePanel.gameObject));
        }
        CheckArrowButtons();
        GameObject.Find("PlayerCam").GetComponent<MenuCamera>().CharacterScreen();
    }

    /// <summary>
    /// Slides the armor panel to local x 960. No "oncomplete" name is given, so only the position
    /// changes.
    /// </summary>
    public void WeaponsUpgradePanelOut()
    {
        iTween.MoveTo(weaponsUpgradePanel.gameObject, iTween.Hash("x", 960f,
                                                                "time",timeForTween,
        														"easetype", iTween.EaseType.linear,
        														"islocal" , true,
        														"onstart", string.Empty,
        														"onstarttarget", this.gameObject,
        														"onstartparams", weaponsUpgradePanel.gameObject,
        														"oncompletetarget", this.gameObject,
        														"oncompleteparams", weaponsUpgradePanel.GetComponent<CanvasGroup>()));
    }

    /// <summary>
    /// Steps the browsed index down by one in the current mode and refreshes the matching panel.
    /// The index is not clamped here; it stays at 0 or above only because CheckArrowButtons
    /// disables this button at index 0. In character mode the primary weapon panel is refreshed as
    /// well.
    /// </summary>
    public void LeftButton()
    {
        if (selectingSecondaryWeapon)
        {
            gameStatus.gameSaves.currentMenuSecondaryWeapon--;
            UpdateSecondaryWeaponPanel();

        }
        else
        {
            gameStatus.gameSaves.currentMenuPlayer--;
            UpdateArmorPanel();
            UpdatePrimaryWeaponPanel();
        }
        CheckArrowButtons();
    }

    /// <summary>
    /// Mirror of LeftButton. The index stays below the array length because CheckArrowButtons
    /// disables this button at the last index.
    /// </summary>
    public void RightButton()
    {
        if (selectingSecondaryWeapon)
        {
            gameStatus.gameSaves.currentMenuSecondaryWeapon++;
            UpdateSecondaryWeaponPanel();
        }
        else
        {
            gameStatus.gameSaves.currentMenuPlayer++;
            UpdateArmorPanel();
            UpdatePrimaryWeaponPanel();

        }
        CheckArrowButtons();

    }

    /// <summary>
    /// Enables each arrow based on whether a step that way stays inside the array for the current
    /// mode. For example, with 3 characters: index 0 disables left and enables right, index 1
    /// enables both, and index 2 enables left and disables right. In weapon mode during the
    /// tutorial, it also fires the right arrow's "tutorial" trigger at index 0 and its "exit"
    /// trigger at any higher index.
    /// </summary>
    private void CheckArrowButtons()
    {
        if (selectingSecondaryWeapon)
        {
            if (gameStatus.gameSaves.currentMenuSecondaryWeapon < 1)
            {
                leftButton.interactable = false;
                if(gameStatus.gameSaves.tutorialMenu)
                {
                	rightButton.GetComponent<Animator>().SetTrigger("tutorial");
                    Debug.Log("right button tutorial");
                }
            }
            else
            {
                leftButton.interactable = true;
            }

            if(gameStatus.gameSaves.currentMenuSecondaryWeapon > 0)
            {
                if(gameStatus.gameSaves.tutorialMenu)
                {
                    rightButton.GetComponent<Animator>().SetTrigger("exit");   
                    Debug.Log("right button exit");
                }
            }

            if (gameStatus.gameSaves.currentMenuSecondaryWeapon < playerSecondaryWeapons.Length - 1)
            {
                rightButton.interactable = true;
            }
            else
            {
                rightButton.interactable = false;
            }
        }
        else
        {

            if (gameStatus.gameSaves.currentMenuPlayer < 1)
            {
                leftButton.interactable = false;
            }
            else
            {
                leftButton.interactable = true;
            }

            if (gameStatus.gameSaves.currentMenuPlayer < playerCharacter.Length - 1)
            {
                rightButton.interactable = true;
            }
            else
            {
                rightButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Makes the browsed character the equipped one. The models are then repositioned so it stands
    /// at the front slot, and the primary weapon panel is refreshed because that panel is keyed on
    /// currentPlayer.
    /// </summary>
    private void SelectArmor()
    {
        gameStatus.gameSaves.currentPlayer = gameStatus.gameSaves.currentMenuPlayer;
        UpdateCharacterPos();
        GameObject.Find("PlayerCam").GetComponent<MenuCamera>().CharacterScreen();
        UpdatePrimaryWeaponPanel();
    }

    /// <summary>
    /// Copies the browsed weapon index into the equipped one without refreshing any panel.
    /// </summary>
    public void SelectSecondaryWeapon()
    {
        gameStatus.gameSaves.currentSecondaryWeapon = gameStatus.gameSaves.currentMenuSecondaryWeapon;
        Debug.Log("current secondary weapon" + gameStatus.gameSaves.currentSecondaryWeapon.ToString());
    }

    /// <summary>
    /// One button with three roles, chosen in this order: buy if the browsed character is not
    /// owned, equip if it is owned but not equipped, otherwise upgrade the equipped one. Each
    /// branch plays its sound whatever the purchase or upgrade check decides, and the panel is
    /// refreshed afterwards so the label matches the new state.
    /// </summary>
    public void ArmorButton()
    {
        if (gameStatus.gameSaves.characterOwned[gameStatus.gameSaves.currentMenuPlayer] == 0)
        {
            GameController.current.GetSoundController().AddFxSound(GameController.soundHolder, "BuildSound", false);
            BuyArmor();
        }
        else if (gameStatus.gameSaves.currentPlayer != gameStatus.gameSaves.currentMenuPlayer)
        {
            SelectArmor();
            GameController.current.GetSoundController().AddFxSound(GameController.soundHolder, "EquipSound", false);
            Debug.Log("Equip");
        }
        else
        {
            UpgradeArmor();
            GameController.current.GetSoundController().AddFxSound(GameController.soundHolder, "UpgradeSound", false);
            Debug.Log("Upgrade");
        }
        UpdateArmorPanel();

    }

    /// <summary>
    /// Upgrades the equipped character's primary weapon and stops its button's tutorial highlight.
    /// The panel is refreshed even when the price check in UpgradeWeapon returns early.
    /// </summary>
    public void PrimaryWeaponButton()
    {
        UpgradeWeapon();
        if(gameStatus.gameSaves.tutorialMenu)
        {
            primaryButton.GetComponent<Animator>().SetTrigger("exit");
        }
        GameController.current.GetSoundController().AddFxSound(GameController.soundHolder, "UpgradeSound", false);
        UpdatePrimaryWeaponPanel();
    }

    /// <summary>
    /// Buys the browsed weapon if it is not owned, otherwise equips it if it is not already
    /// equipped. If it is owned and equipped, only the panel refresh runs.
    /// </summary>
    public void SecondaryWeaponButton()
    {

        if (gameStatus.gameSaves.secondaryWeaponsOwned[gameStatus.gameSaves.currentMenuSecondaryWeapon] == 0)
        {
            BuyWeapon();
            Debug.Log("build");
            GameController.current.GetSoundController().AddFxSound(GameController.soundHolder, "BuildSound", false);
        }
        else if (gameStatus.gameSaves.currentSecondaryWeapon != gameStatus.gameSaves.currentMenuSecondaryWeapon)
        {
            gameStatus.gameSaves.currentSecondaryWeapon = gameStatus.gameSaves.currentMenuSecondaryWeapon;
            GameController.current.GetSoundController ().AddFxSound (GameController.soundHolder, "EquipSound", false);
            Debug.Log ("equip");
        }
        UpdateSecondaryWeaponPanel();
    }

    /// <summary>
    /// In tutorial mode this ends the tutorial. It unlocks the suit, primary and play buttons,
    /// clears the highlights, records tutorialUpgradeMade, and turns tutorialMenu off before
    /// attempting the upgrade.
    /// </summary>
    public void SecondaryWeaponUpgradeButton()
    {
        if(gameStatus.gameSaves.tutorialMenu)
        {
            primaryWeaponButton.interactable=true;
            suitButton.interactable=true;
            secondaryUpgradeButton.GetComponent<Animator>().SetBool("tutorial", false);
            rightButton.GetComponent<Animator>().SetTrigger("exit");
            playButton.interactable = true;
            tutorialUpgradeMade = true;
            gameStatus.gameSaves.tutorialMenu = false;
        }
        UpgradeSecondaryWeapon();
    }

    /// <summary>
    /// The purchase goes through when the price is less than or equal to the money: a price of 500
    /// with 500 money succeeds, while 501 returns with no change. Success marks the character as
    /// owned, and the materials are recomputed so its model stops looking unowned.
    /// </summary>
    private void BuyArmor()
    {

        if (gameStatus.gameSaves.charactersPrices[gameStatus.gameSaves.currentMenuPlayer] > gameStatus.gameSaves.money)
        {
            return;
        }
        gameStatus.gameSaves.characterOwned[gameStatus.gameSaves.currentMenuPlayer] = 1;
        UpdateCharacterMaterials();
    }

    /// <summary>
    /// Same rule as BuyArmor, applied to the browsed secondary weapon and its model materials.
    /// </summary>
    private void BuyWeapon()
    {

        if (gameStatus.gameSaves.secondaryWeaponsPrices[gameStatus.gameSaves.currentMenuSecondaryWeapon] > gameStatus.gameSaves.money)
        {
            return;
        }
        gameStatus.gameSaves.secondaryWeaponsOwned[gameStatus.gameSaves.currentMenuSecondaryWeapon] = 1;
        UpdateWeaponMaterials();
    }

    /// <summary>
    /// The price is looked up by the equipped character's current armor level; when it exceeds the
    /// money, nothing changes. There is no max-level check here. The level stays inside armorPrice
    /// only because UpdateArmorPanel disables the button at the last index.
    /// </summary>
    private void UpgradeArmor()
    {
        if (gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.armorPrice[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].armorLevel.level] > gameStatus.gameSaves.money)
        {
            return;
        }
        gameStatus.gameSaves.money += gameConfig.playerProperties[gameStatus.gameSaves.currentMenuPlayer].deffensiveProperties.armorPrice[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].armorLevel.level];
        gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].armorLevel.level++;
        UpdateArmorPanel();
    }

    /// <summary>
    /// Works like UpgradeArmor, but for primary weapon levels priced by upgradePrice.
    /// UpdatePrimaryWeaponPanel keeps the level in range by disabling the button at the last index.
    /// </summary>
    private void UpgradeWeapon()
    {
        if (gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.upgradePrice[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level] > gameStatus.gameSaves.money)
        {
            return;
        }
        gameStatus.gameSaves.money += gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.upgradePrice[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level];
        gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level++;
        UpdatePrimaryWeaponPanel();
    }

    /// <summary>
    /// Each secondary weapon type keeps its own level counter and price array; the browsed index
    /// picks which one is checked and raised. An early return when the price exceeds the money also
    /// skips the panel refresh. An index matching no case changes nothing but still refreshes.
    /// </summary>
    private void UpgradeSecondaryWeapon()
    {
        switch (gameStatus.gameSaves.currentMenuSecondaryWeapon)
        {
            case (int)ShootingWeaponType.Gun:
                if (gameConfig.offensiveProperties.gunWeaponPrices[gameStatus.gameSaves.currentGunWeapon.level] > gameStatus.gameSaves.money)
                {
                    return;
                }
                Debug.Log(gameStatus.gameSaves.currentGunWeapon.level.ToString());
                gameStatus.gameSaves.money += gameConfig.offensiveProperties.gunWeaponPrices[gameStatus.gameSaves.currentGunWeapon.level];
                gameStatus.gameSaves.currentGunWeapon.level++;

                break;
            case (int)ShootingWeaponType.Minigun:
                if (gameConfig.offensiveProperties.minigunWeaponPrices[gameStatus.gameSaves.currentMinigunWeapon.level] > gameStatus.gameSaves.money)
                {
                    return;
                }
                gameStatus.gameSaves.money += gameConfig.offensiveProperties.minigunWeaponPrices[gameStatus.gameSaves.currentMinigunWeapon.level];
                gameStatus.gameSaves.currentMinigunWeapon.level++;

                break;
            case (int)ShootingWeaponType.Sniper:
                if (gameConfig.offensiveProperties.sniperWeaponPrices[gameStatus.gameSaves.currentSniperWeapon.level] > gameStatus.gameSaves.money)
                {
                    return;
                }
                gameStatus.gameSaves.money += gameConfig.offensiveProperties.sniperWeaponPrices[gameStatus.gameSaves.currentSniperWeapon.level];
                gameStatus.gameSaves.currentSniperWeapon.level++;
                break;



        }

        UpdateSecondaryWeaponPanel();
    }

    /// <summary>
    /// The button label depends on state: "BUY price" when the browsed character is not owned,
    /// "UPGRADE price" when it is the equipped one, and "EQUIP" otherwise. The stats below always
    /// describe the browsed character. The level is shown one-based: stored level 2 displays "3".
    /// </summary>
    private void UpdateArmorPanel()
    {
        armorButton.interactable = true;
        if (gameStatus.gameSaves.characterOwned[gameStatus.gameSaves.currentMenuPlayer] == 0)
        {
            armorButton.transform.GetChild(0).GetComponent<Text>().text = "BUY " + gameStatus.gameSaves.charactersPrices[gameStatus.gameSaves.currentMenuPlayer];
        }
        else if (gameStatus.gameSaves.currentPlayer == gameStatus.gameSaves.currentMenuPlayer)
        {
            // Inside this branch currentPlayer equals currentMenuPlayer, so mixing the two indices
            // here reads the same entries.
            armorButton.transform.GetChild(0).GetComponent<Text>().text = "UPGRADE " + gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.armorPrice[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentMenuPlayer].armorLevel.level];
            // The last index of armorPrice counts as the top level. With 5 prices, level 4 shows
            // "MAX" and disables the button, so the price at that index is never offered.
            if (gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].armorLevel.level == gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.armorPrice.Length - 1)
            {
                armorButton.transform.GetChild(0).GetComponent<Text>().text = "MAX";
                armorButton.interactable = false;
            }
        }
        else
        {
            armorButton.transform.GetChild(0).GetComponent<Text>().text = "EQUIP";
        }
        armorName.text = "IRON AVENGER MK" + (gameStatus.gameSaves.currentMenuPlayer + 1);
        hitpointsSlider.value = gameConfig.playerProperties[gameStatus.gameSaves.currentMenuPlayer].deffensiveProperties.suitProperties.life[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentMenuPlayer].armorLevel.level];
        // The nested slider two children down shows the value at the last entry of the life array,
        // which sits behind the current-level value as the maximum.
        hitpointsSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.playerProperties[gameStatus.gameSaves.currentMenuPlayer].deffensiveProperties.suitProperties.life[gameConfig.playerProperties[gameStatus.gameSaves.currentMenuPlayer].deffensiveProperties.suitProperties.life.Length - 1];
        agilitySlider.value = gameConfig.playerProperties[gameStatus.gameSaves.currentMenuPlayer].speed;
        primaryWeaponImage.sprite = gameConfig.playerProperties[gameStatus.gameSaves.currentMenuPlayer].deffensiveProperties.primarySprite;
        specialWeaponImage.sprite = gameConfig.playerProperties[gameStatus.gameSaves.currentMenuPlayer].deffensiveProperties.specialSprite;
        armorLevel.text = (gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentMenuPlayer].armorLevel.level + 1).ToString();
        Debug.Log((gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].armorLevel.level + 1).ToString());
    }

    /// <summary>
    /// Keyed on the equipped character (currentPlayer), not the browsed one, so browsing characters
    /// does not change this panel until one is equipped. The background sliders use index 4 of
    /// damage, ammo and range, so those arrays need at least 5 entries. A currentPlayer value
    /// outside the three switch cases leaves the name text unchanged.
    /// </summary>
    private void UpdatePrimaryWeaponPanel()
    {

        switch (gameStatus.gameSaves.currentPlayer)
        {
            case (int)Player.Player1:
                primaryName.text = "Machine Pistol MK1";
                break;
            case (int)Player.Player2:
                primaryName.text = "Machine Pistol MK2";
                break;
            case (int)Player.Player3:
                primaryName.text = "Laser Pistol MK1";
                break;


        }
        Debug.Log("current player "+gameStatus.gameSaves.currentPlayer);
        Debug.Log("current menu player "+gameStatus.gameSaves.currentMenuPlayer);
        primaryIcon.sprite = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primarySprite;
        // Player3's numbers go through a different scale before reaching the sliders. For example,
        // a rate of fire of 0.5 becomes 5, and a damage of 50 becomes 5.
        if (gameStatus.gameSaves.currentPlayer != (int)Player.Player3)
        {
            primaryRateOfFireSlider.value = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.rateOfFire[0];
            primaryDamageSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.damage[4];
            primaryDamageSlider.value = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.damage[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level];
        }
        else
        {
            primaryRateOfFireSlider.value = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.rateOfFire[0] * 10;
            primaryDamageSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.damage[4] / 10f;
            primaryDamageSlider.value = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.damage[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level] / 10f;
        }
        primaryAmmoSlider.value = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.ammo[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level];
        primaryAmmoSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.ammo[4];
        primaryRangeSlider.value = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.range[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level];
        primaryRangeSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.range[4];

        primaryButton.transform.GetChild(0).GetComponent<Text>().text = "UPGRADE " + gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.upgradePrice[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level];
        primaryLevel.text = (gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level + 1).ToString();
        // The same last-index rule as armor: with 5 upgrade prices, level 4 reads "MAX" and locks
        // the button. Below that the button is re-enabled, which undoes any earlier disable.
        if (gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level == gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.upgradePrice.Length - 1)
        {
            primaryButton.transform.GetChild(0).GetComponent<Text>().text = "MAX";
            primaryButton.interactable = false;
        }
        else
        {
            primaryButton.interactable = true;
        }
    }

    /// <summary>
    /// Rebuilds the secondary panel in stages for the browsed weapon, and each later stage can
    /// override an earlier one. First it fills the stats. Next it sets the BUILD or EQUIP label,
    /// and disables EQUIP when the weapon is already equipped. It then decides the upgrade button
    /// again. Last, tutorial rules apply.
    /// </summary>
    private void UpdateSecondaryWeaponPanel()
    {
        // Each weapon type reads its own sprite, stat arrays and level counter. The level is shown
        // one-based, and the background sliders again read index 4.
        switch (gameStatus.gameSaves.currentMenuSecondaryWeapon)
        {
            case (int)ShootingWeaponType.Gun:
                secondaryName.text = ".50 CAL  SHOULDER CANNON";
                secondaryIcon.sprite = gameConfig.offensiveProperties.gunWeaponSprite;
                secondaryDamageSlider.value = gameConfig.offensiveProperties.secondaryWeaponProperties.damage[gameStatus.gameSaves.currentGunWeapon.level];
                secondaryDamageSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.offensiveProperties.secondaryWeaponProperties.damage[4];
                secondaryRateOfFireSlider.value = gameConfig.offensiveProperties.secondaryWeaponProperties.rateOfFire[0];
                secondaryAmmoSlider.value = gameConfig.offensiveProperties.secondaryWeaponProperties.ammo[gameStatus.gameSaves.currentGunWeapon.level];
                secondaryAmmoSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.offensiveProperties.secondaryWeaponProperties.ammo[4];
                secondaryRangeSlider.value = gameConfig.offensiveProperties.secondaryWeaponProperties.range[gameStatus.gameSaves.currentGunWeapon.level];
                secondaryRangeSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.offensiveProperties.secondaryWeaponProperties.range[0];
                secondaryLevel.text = (gameStatus.gameSaves.currentGunWeapon.level + 1).ToString();

                break;
            case (int)ShootingWeaponType.Minigun:
                secondaryName.text = "Minigun";
                secondaryIcon.sprite = gameConfig.offensiveProperties.minigunWeaponSprite;
                secondaryDamageSlider.value = gameConfig.offensiveProperties.minigunWeaponProperties.damage[gameStatus.gameSaves.currentMinigunWeapon.level];
                secondaryDamageSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.offensiveProperties.minigunWeaponProperties.damage[4];
                secondaryRateOfFireSlider.value = gameConfig.offensiveProperties.minigunWeaponProperties.rateOfFire[0];
                secondaryAmmoSlider.value = gameConfig.offensiveProperties.minigunWeaponProperties.ammo[gameStatus.gameSaves.currentMinigunWeapon.level];
                secondaryAmmoSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.offensiveProperties.minigunWeaponProperties.ammo[4];
                secondaryRangeSlider.value = gameConfig.offensiveProperties.minigunWeaponProperties.range[0];
                secondaryLevel.text = (gameStatus.gameSaves.currentMinigunWeapon.level + 1).ToString();


                break;
            case (int)ShootingWeaponType.Sniper:
                secondaryName.text = "Sniper";
                secondaryIcon.sprite = gameConfig.offensiveProperties.sniperWeaponSprite;
                secondaryDamageSlider.value = gameConfig.offensiveProperties.sniperWeaponProperties.damage[gameStatus.gameSaves.currentSniperWeapon.level];
                secondaryDamageSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.offensiveProperties.sniperWeaponProperties.damage[4];
                secondaryRateOfFireSlider.value = gameConfig.offensiveProperties.sniperWeaponProperties.rateOfFire[0];
                secondaryAmmoSlider.value = gameConfig.offensiveProperties.sniperWeaponProperties.ammo[gameStatus.gameSaves.currentSniperWeapon.level];
                secondaryAmmoSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.offensiveProperties.sniperWeaponProperties.ammo[4];
                secondaryRangeSlider.value = gameConfig.offensiveProperties.sniperWeaponProperties.range[gameStatus.gameSaves.currentSniperWeapon.level];
                secondaryRangeSlider.transform.GetChild(1).GetChild(0).GetComponent<Slider>().value = gameConfig.offensiveProperties.sniperWeaponProperties.range[0];
                secondaryLevel.text = (gameStatus.gameSaves.currentSniperWeapon.level + 1).ToString();


                break;
        }

        // Upgrade button label: "MAX" with the button disabled at the last price index, otherwise
        // "UPGRADE" with the price for the current level.
        switch (gameStatus.gameSaves.currentMenuSecondaryWeapon)
        {
            case (int)ShootingWeaponType.Gun:
                if (gameStatus.gameSaves.currentGunWeapon.level == gameConfig.offensiveProperties.gunWeaponPrices.Length - 1)
                {
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "MAX";
                    secondaryUpgradeButton.interactable = false;
                }
                else
                {
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "UPGRADE " + gameConfig.offensiveProperties.gunWeaponPrices[gameStatus.gameSaves.currentGunWeapon.level];
                    secondaryUpgradeButton.interactable = true;
                }
                break;
            case (int)ShootingWeaponType.Minigun:
                if (gameStatus.gameSaves.currentMinigunWeapon.level == gameConfig.offensiveProperties.minigunWeaponPrices.Length - 1)
                {
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "MAX";
                    secondaryUpgradeButton.interactable = false;
                }
                else
                {
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "UPGRADE " + gameConfig.offensiveProperties.minigunWeaponPrices[gameStatus.gameSaves.currentMinigunWeapon.level];
                    secondaryUpgradeButton.interactable = true;
                }
                break;
            case (int)ShootingWeaponType.Sniper:
                if (gameStatus.gameSaves.currentSniperWeapon.level == gameConfig.offensiveProperties.sniperWeaponPrices.Length - 1)
                {
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "MAX";
                    secondaryUpgradeButton.interactable = false;
                }
                else
                {
                    secondaryUpgradeButton.interactable = true;
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "UPGRADE " + gameConfig.offensiveProperties.sniperWeaponPrices[gameStatus.gameSaves.currentSniperWeapon.level];
                }
                break;
        }

        // An unowned weapon's main button offers "BUILD" with the price taken from the same price
        // array at the weapon's current level, which BuyWeapon also checks.
        if (gameStatus.gameSaves.secondaryWeaponsOwned[gameStatus.gameSaves.currentMenuSecondaryWeapon] == 0)
        {
            secondaryUpgradeButton.interactable = false;
            secondaryButton.interactable = true;
            switch (gameStatus.gameSaves.currentMenuSecondaryWeapon)
            {
                case (int)ShootingWeaponType.Gun:
                    secondaryButton.transform.GetChild(0).GetComponent<Text>().text = "BUILD " + gameConfig.offensiveProperties.gunWeaponPrices[gameStatus.gameSaves.currentGunWeapon.level];
                    break;
                case (int)ShootingWeaponType.Minigun:
                    secondaryButton.transform.GetChild(0).GetComponent<Text>().text = "BUILD " + gameConfig.offensiveProperties.minigunWeaponPrices[gameStatus.gameSaves.currentMinigunWeapon.level];
                    break;
                case (int)ShootingWeaponType.Sniper:
                    secondaryButton.transform.GetChild(0).GetComponent<Text>().text = "BUILD " + gameConfig.offensiveProperties.sniperWeaponPrices[gameStatus.gameSaves.currentSniperWeapon.level];
                    break;
            }
        }
        else
        {
            secondaryButton.transform.GetChild(0).GetComponent<Text>().text = "EQUIP";
            secondaryUpgradeButton.interactable = true;
        }

        // Disables EQUIP for the weapon that is already equipped, whichever label the previous
        // step wrote.
        if (gameStatus.gameSaves.currentMenuSecondaryWeapon == gameStatus.gameSaves.currentSecondaryWeapon)
        {
            secondaryButton.interactable = false;
        }
        else
        {
            secondaryButton.interactable = true;
        }

        // Repeats the upgrade-button decision after the ownership step, which may have set the
        // button interactable. After this switch the button's state depends only on whether the
        // level is at its max.
        switch (gameStatus.gameSaves.currentMenuSecondaryWeapon)
        {
            case (int)ShootingWeaponType.Gun:
                if (gameStatus.gameSaves.currentGunWeapon.level == gameConfig.offensiveProperties.gunWeaponPrices.Length - 1)
                {
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "MAX";
                    secondaryUpgradeButton.interactable = false;
                }
                else
                {
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "UPGRADE " + gameConfig.offensiveProperties.gunWeaponPrices[gameStatus.gameSaves.currentGunWeapon.level];
                    secondaryUpgradeButton.interactable = true;
                }
                break;
            case (int)ShootingWeaponType.Minigun:
                if (gameStatus.gameSaves.currentMinigunWeapon.level == gameConfig.offensiveProperties.minigunWeaponPrices.Length - 1)
                {
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "MAX";
                    secondaryUpgradeButton.interactable = false;
                }
                else
                {
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "UPGRADE " + gameConfig.offensiveProperties.minigunWeaponPrices[gameStatus.gameSaves.currentMinigunWeapon.level];
                    secondaryUpgradeButton.interactable = true;
                }
                break;
            case (int)ShootingWeaponType.Sniper:
                if (gameStatus.gameSaves.currentSniperWeapon.level == gameConfig.offensiveProperties.sniperWeaponPrices.Length - 1)
                {
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "MAX";
                    secondaryUpgradeButton.interactable = false;
                }
                else
                {
                    secondaryUpgradeButton.interactable = true;
                    secondaryUpgradeButton.transform.GetChild(0).GetComponent<Text>().text = "UPGRADE " + gameConfig.offensiveProperties.sniperWeaponPrices[gameStatus.gameSaves.currentSniperWeapon.level];
                }
                break;
        }

        // Tutorial rules, applied last so they win. An unowned weapon highlights the build button.
        // For an owned weapon other than Gun: if it is equipped, the upgrade button is highlighted
        // until tutorialUpgradeMade is set; if not, the equip button is highlighted. For Gun, both
        // buttons are locked.
        if (gameStatus.gameSaves.secondaryWeaponsOwned[gameStatus.gameSaves.currentMenuSecondaryWeapon] == 0)
        {
            if(gameStatus.gameSaves.tutorialMenu)
            {
                secondaryUpgradeButton.interactable=false;
                secondaryButton.interactable=true;
                Debug.Log("YELLOW MORTIIMASII");
					secondaryButton.GetComponent<Animator>().SetBool("tutorial",true);
            }
        }
        else
        {
                if(gameStatus.gameSaves.tutorialMenu)
                {
                    if(gameStatus.gameSaves.currentMenuSecondaryWeapon!=(int)ShootingWeaponType.Gun)
                    {
                        if (gameStatus.gameSaves.currentSecondaryWeapon == gameStatus.gameSaves.currentMenuSecondaryWeapon)
                        {
                            secondaryButton.GetComponent<Animator>().SetBool("tutorial",false);
                            secondaryButton.interactable=false;
                            if(tutorialUpgradeMade)
                            {
                                secondaryUpgradeButton.GetComponent<Animator>().SetTrigger("exit");
                                secondaryUpgradeButton.interactable=false;
                            }
                            else
                            {
                                secondaryUpgradeButton.GetComponent<Animator>().SetTrigger("tutorial");
                                secondaryUpgradeButton.interactable=true;
                            }
                            
							
                            
                        }
                        else
                        {
                        	Debug.Log("tutorial trigger fmmm");
							secondaryButton.GetComponent<Animator>().SetBool("tutorial",true);
                            secondaryUpgradeButton.interactable=false;
                        }
                    }
                    else
                    {
                        secondaryUpgradeButton.interactable=false;
						secondaryButton.GetComponent<Animator>().SetBool("tutorial",false);
                        secondaryButton.interactable=false;
                    }
                }
        }

    }

    /// <summary>
    /// Refreshes the primary weapon panel before the tutorial locks, because
    /// UpdatePrimaryWeaponPanel sets primaryButton.interactable and would undo a lock applied
    /// earlier. It hides the arrows, leaves weapon mode, and sets the equipped model's Handgun
    /// animation flag. It also moves the camera to the front view and slides the panel to local x
    /// 0.
    /// </summary>
    private void SecondPanelIn()
    {
        UpdatePrimaryWeaponPanel();
        if (gameStatus.gameSaves.tutorialMenu)
        {
            suitButton.interactable = false;
            primaryWeaponButton.interactable = false;
            primaryButton.interactable = false;

        }

        playerCharacter[gameStatus.gameSaves.currentPlayer].GetComponent<Animator>().SetBool("Handgun", true);

        selectButtons.SetActive(false);
        selectingSecondaryWeapon = false;
        GameObject.Find("PlayerCam").GetComponent<MenuCamera>().ShowFrontPlayer();
        iTween.MoveTo(primaryWeaponPanel.gameObject, iTween.Hash("x", 0f,
                                                                "time",timeForTween,
        														"easetype", iTween.EaseType.linear,
        														"islocal" , true,
        														"onstart", "ActivatePanel",
        														"onstarttarget", this.gameObject,
        														"onstartparams", weaponsUpgradePanel.GetComponent<CanvasGroup>(),
        														"oncomplete", string.Empty,
        														"oncompletetarget", this.gameObject,
        														"oncompleteparams", weaponsUpgradePanel.gameObject));
    }

    /// <summary>
    /// Reverses SecondPanelIn: clears the Handgun flag on the equipped model and slides the panel
    /// to local x 960. During the tutorial it also fires the exit trigger on the secondary-weapon
    /// button.
    /// </summary>
    public void SecondPanelOut()
    {
        if (gameStatus.gameSaves.tutorialMenu)
        {
            secondaryWeaponButton.GetComponent<Animator>().SetTrigger("exit");
        }
        playerCharacter[gameStatus.gameSaves.currentPlayer].GetComponent<Animator>().SetBool("Handgun", false);
        iTween.MoveTo(primaryWeaponPanel.gameObject, iTween.Hash("x", 960f,
                                                                "time",timeForTween,
        														"easetype", iTween.EaseType.linear,
        														"islocal" , true,
        														"onstart", string.Empty,
        														"onstarttarget", this.gameObject,
        														"onstartparams", weaponsUpgradePanel.gameObject,
        														"oncomplete", "DeactivatePanel",
        														"oncompletetarget", this.gameObject,
        														"oncompleteparams", weaponsUpgradePanel.GetComponent<CanvasGroup>()));
    }

    /// <summary>
    /// selectingSecondaryWeapon is set before the refresh and before CheckArrowButtons, so both act
    /// on weapon indices rather than character indices.
    /// </summary>
    private void ThirdPanelIn()
    {
        selectingSecondaryWeapon = true;
        UpdateSecondaryWeaponPanel();
        GameObject.Find("PlayerCam").GetComponent<MenuCamera>().CharacterScreen();
        selectButtons.SetActive(true);
        CheckArrowButtons();
        iTween.MoveTo(secondaryWeaponPanel.gameObject, iTween.Hash("x", 0f,
                                                                "time",timeForTween,
        														"easetype", iTween.EaseType.linear,
        														"islocal" , true,
        														"onstart", "ActivatePanel",
        														"onstarttarget", this.gameObject,
        														"onstartparams", weaponsUpgradePanel.GetComponent<CanvasGroup>(),
        														"oncomplete", string.Empty,
        														"oncompletetarget", this.gameObject,
        														"oncompleteparams", weaponsUpgradePanel.gameObject));
    }

    /// <summary>
    /// Clears weapon mode and slides the panel to local x 960. SuitButtonPressed relies on this
    /// happening before WeaponsUpgradePanelIn checks the arrows.
    /// </summary>
    public void ThirdPanelOut()
    {
        selectingSecondaryWeapon = false;
        iTween.MoveTo(secondaryWeaponPanel.gameObject, iTween.Hash("x", 960f,
                                                                "time",timeForTween,																"easetype", iTween.EaseType.linear,
        														"islocal" , true,
        														"onstart", string.Empty,
        														"onstarttarget", this.gameObject,
        														"onstartparams", weaponsUpgradePanel.gameObject,
        														"oncomplete", "DeactivatePanel",
        														"oncompletetarget", this.gameObject,
        														"oncompleteparams", weaponsUpgradePanel.GetComponent<CanvasGroup>()));
    }

    #region Eventos botones

    /// <summary>
    /// The tutorial flag is cleared before saving, so the saved state leaves tutorial mode. The
    /// music is stopped and the save is written before the game scene is loaded.
    /// </summary>
    private void PlayButtonPressed()
    {
        if (gameStatus.gameSaves.tutorialMenu)
        {
            gameStatus.gameSaves.tutorialMenu = false;
        }
        GameController.current.GetSoundController().StopMusic();
        GameController.current.GetGameStatus().SaveGameStatus();
        GameController.current.GetSoundController().AddFxSound(GameController.soundHolder, "ButtonSound", false);

        GameController.current.GetAssetsController().LoadNewScene(SceneNames.Game, true);
    }

    /// <summary>
    /// The order matters: ThirdPanelOut clears weapon mode before WeaponsUpgradePanelIn calls
    /// CheckArrowButtons, so the arrows are checked against the character list.
    /// </summary>
    private void SuitButtonPressed()
    {
        GameController.current.GetSoundController().AddFxSound(GameController.soundHolder, "ButtonSound", false);
        SecondPanelOut();
        ThirdPanelOut();
        WeaponsUpgradePanelIn();
    }

    /// <summary>
    /// Gives owned weapons the diffuse material and the rest the holo one. The loop starts at 1, so
    /// the model at index 0 is never changed here.
    /// </summary>
    private void UpdateWeaponMaterials()
    {
        for (int i = 1; i < playerSecondaryWeapons.Length; i++)
        {
            if (gameStatus.gameSaves.secondaryWeaponsOwned[i] == 1)
            {
                playerSecondaryWeapons[i].GetComponent<ChangeMaterial>().SetMaterialDiffuse();
            }
            else
            {
                playerSecondaryWeapons[i].GetComponent<ChangeMaterial>().SetMaterialHolo();
            }
        }

    }

    /// <summary>
    /// Places the equipped character at slot 0 with Idle off, and every other character i at slot i
    /// + 1 with Idle on. For example, with 3 characters and character 1 equipped: character 0 goes
    /// to slot 1, character 1 to slot 0, and character 2 to slot 3.
    /// </summary>
    private void UpdateCharacterPos()
    {

        for (int i = 0; i < playerCharacter.Length; i++)
        {
            if (i == gameStatus.gameSaves.currentPlayer)
            {
                playerCharacter[i].transform.position = playerPos[0].position;
                playerCharacter[i].transform.rotation = playerPos[0].rotation;
                playerCharacter[i].GetComponent<Animator>().SetBool("Idle", false);
            }
            else
            {
                playerCharacter[i].transform.position = playerPos[i + 1].position;
                playerCharacter[i].transform.rotation = playerPos[i + 1].rotation;
                playerCharacter[i].GetComponent<Animator>().SetBool("Idle", true);
            }
        }
    }

    /// <summary>
    /// Like UpdateWeaponMaterials, but for characters. Starting at index 1 leaves character 0
    /// untouched. An owned character also gets a child object at a fixed depth in its hierarchy
    /// turned on, and an unowned one gets it turned off.
    /// </summary>
    private void UpdateCharacterMaterials()
    {
        for (int i = 1; i < playerCharacter.Length; i++)
        {
            if (gameStatus.gameSaves.characterOwned[i] == 1)
            {
                playerCharacter[i].GetComponent<ChangeCharacterMaterial>().SetMaterialDiffuse();
                playerCharacter[i].transform.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                playerCharacter[i].GetComponent<ChangeCharacterMaterial>().SetMaterialHolo();
                playerCharacter[i].transform.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetChild(0).gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Opens the primary weapon panel and slides the other two out. SecondPanelIn already leaves
    /// weapon mode, and ThirdPanelOut clears the same flag again.
    /// </summary>
    private void PrimaryWeaponButtonPressed()
    {
        GameController.current.GetSoundController().AddFxSound(GameController.soundHolder, "ButtonSound", false);
        SecondPanelIn();
        ThirdPanelOut();
        WeaponsUpgradePanelOut();

    }

    /// <summary>
    /// Slides the primary and armor panels out and opens the secondary panel, which switches the
    /// arrows to browsing weapons.
    /// </summary>
    private void SecondaryWeaponButtonPressed()
    {
        GameController.current.GetSoundController().AddFxSound(GameController.soundHolder, "ButtonSound", false);
        SecondPanelOut();
        ThirdPanelIn();
        WeaponsUpgradePanelOut();
    }

    /// <summary>
    /// Locks the given button for half a second using a coroutine on this component.
    /// </summary>
    public void DeactivateButtonTemp(Button button)
    {
        StartCoroutine(ButtonReactivate(button));
    }

    /// <summary>
    /// Unity stops this coroutine if the object is deactivated or destroyed during the wait, and
    /// the button then stays non-interactable.
    /// </summary>
    IEnumerator ButtonReactivate(Button button)
    {
        button.interactable = false;
        yield return new WaitForSeconds(0.5f);
        button.interactable = true;
    }

    #endregion
}
