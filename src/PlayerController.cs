/*
 * Runs the player character: it moves it, aims at enemies, fires three weapons and tracks life,
 * and reports each change to listeners through the static events declared here. Start loads the
 * saved player and the game config, then SettingUpThePlayer sets life and weapon stats and arms
 * each weapon either at once or through a reload coroutine. On frames when canNavigateOnMesh is
 * false, Update raycasts from the screen centre to pick a target, turns toward it and fires the
 * primary or secondary weapon when in range, and FixedUpdate turns input into rigidbody force.
 * When canNavigateOnMesh is true, the NavMeshAgent walks to the current war zone instead, and
 * arrival starts the next wave. Each weapon cycles through a fire coroutine, then a reload
 * coroutine, then its ready flag, all held in playerFightingProperties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

/// <summary>
/// Signatures for the static events below. Each Trigger method invokes its event only when the
/// event has at least one subscriber.
/// </summary>
public delegate void LifeChanged(float currentLife);
public delegate void PlayerDeath();
public delegate void CoinCollect();
public delegate void DistanceChanged(float currentDistance);
public delegate void UseSpecialPower(float value);
public delegate void SpecialButtonActive(bool value);
public delegate void PlayerWin();
public delegate void ReloadingPrimaryWeapon(float value);
public delegate void ReloadingSecondaryWeapon(float value);
public delegate void ReloadingSpecialWeapon(float value);
public delegate void ReloadingPrimaryWeaponUpdateText(int val);
public delegate void ReloadingSecondaryWeaponUpdateText(int val);
public delegate void MaxAmmoSecondaryWeaponUpdateText(int val);

public partial class PlayerController : MonoBehaviour
{
    public static long score;
    /// <summary>
    /// Height threshold for the dust effect. PlayerMoving shows dustParticle while
    /// transform.position.y is at or below this value: with the default 1, y = 0.8 shows it and y =
    /// 1.2 hides it.
    /// </summary>
    public float distanceToActivateDustParticle = 1f;

    public Animator anim;
    public Rigidbody playerRigidbody;
    public Transform groundCheckPosition;
    public LayerMask whatIsGround;
    private GameStatus gameStatus;
    /// <summary>
    /// Indexed by playerProperties.currentSkin.level in Start, so there must be an entry for every
    /// skin level the save can hold. The body and the hand weapon get the same material.
    /// </summary>
    public Material[] playerSkins;
    public Renderer playerRenderer;
    public Renderer handWeaponRenderer;
    /// <summary>
    /// Start switches off every non-null entry here and in specialJetsHolder.
    /// </summary>
    public GameObject[] jetsHolder;
    public GameObject[] specialJetsHolder;
    public GameObject dustParticle;
    public GameObject explodeParticle;

    private PlayerInputController playerInputController;

    public float[] jumpPowerPerUpgrade;
    public float[] doubleJumpPowerPerUpgrade;
    public float[] specialPowerPerUpgrade;
    public static float totalTimeForSpecialPower;


    public float specialJumpForce = 0f;
    //Variables
    public Transform blockCheckPosition;
    /// <summary>
    /// Start replaces any Inspector value with the PlayerAnimatorController on this GameObject.
    /// This class writes Yrot and primaryWeaponTrigger on it.
    /// </summary>
    public PlayerAnimatorController playerAnimatorController;
    /// <summary>
    /// Holds the combat state shared by Update, the fire coroutines and the reload coroutines:
    /// life, current target, selected weapon, ready flags, cooldowns and each weapon's properties.
    /// </summary>
    public PlayerFightingProperties playerFightingProperties;

    /// <summary>
    /// Set once by PlayerKill so the death event is raised only once. Update also reads it to keep
    /// updateIK false after death.
    /// </summary>
    private bool playerDeath;

    /// <summary>
    /// True on frames when the primary weapon is selected and the player is alive.
    /// ReloadingPrimaryWeapon clears it when a primary reload begins.
    /// </summary>
    public static bool updateIK = false;

    /// <summary>
    /// Secondary reserve as configured before play, recorded by UpgradeSecondaryWeapon. The ammo
    /// pickup resets the reserve from this value.
    /// </summary>
    internal int initialMaxAmmo;
    /// <summary>
    /// Life after UpgradeLife. The health pickup restores life to exactly this value.
    /// </summary>
    internal float initialLife;

    /// <summary>
    /// Updated by Update on each frame that has a target. The primary and secondary burst
    /// coroutines compare it with weapon range to pause a burst while the target is too far away.
    /// </summary>
    private float distanceToEnemy;
    

    //Event for DeathCheck
    public static event LifeChanged onLifeChanged;
    //Event PlayerDeath
    public static event PlayerDeath onPlayerDeath;
    //Event CoinCollect
    public static event CoinCollect onCoinCollect;
    //Event DistanceChanged
    public static event DistanceChanged onDistanceChanged;
    //Event UseSpecialPower
    public static event UseSpecialPower onUseSpecialPower;
    //Event SpecialButtonActive
    public static event SpecialButtonActive onSpecialButtonActive;
    //Event PlayerWin
    public static event PlayerWin onPlayerWin;
    //Event ReloadingPrimaryWeapon
    public static event ReloadingPrimaryWeapon onReloadingPrimaryWeapon;
    //Event ReloadingSecondaryWeapon
    public static event ReloadingSecondaryWeapon onReloadingSecondaryWeapon;
    //Event ReloadingSpecialWeapon
    public static event ReloadingSpecialWeapon onReloadingSpecialWeapon;
    //Event ReloadingPrimaryWeaponUpdateText
    public static event ReloadingPrimaryWeaponUpdateText onReloadingPrimaryWeaponUpdateText;
    //Event ReloadingSecondaryWeaponUpdateText
    public static event ReloadingSecondaryWeaponUpdateText onReloadingSecondaryWeaponUpdateText;
    //Event MaxAmmoSecondaryWeaponUpdateText
    public static event MaxAmmoSecondaryWeaponUpdateText onMaxAmmoSecondaryWeaponUpdateText;

    /// <summary>
    /// Every Trigger method checks for null first, because invoking an event that has no
    /// subscribers throws a NullReferenceException.
    /// </summary>
    public static void TriggerReloadingPrimaryWeaponUpdateTextEvent(int val)
    {
        if (onReloadingPrimaryWeaponUpdateText != null)
        {
            onReloadingPrimaryWeaponUpdateText(val);
        }
    }
    public static void TriggerReloadingSecondaryWeaponUpdateTextEvent(int val)
    {
        if (onReloadingSecondaryWeaponUpdateText != null)
        {
            onReloadingSecondaryWeaponUpdateText(val);
        }
    }
    //Trigger MaxAmmoSecondaryWeaponUpdateText
    public static void TriggerMaxAmmoSecondaryWeaponUpdateTextEvent(int val)
    {
        if (onMaxAmmoSecondaryWeaponUpdateText != null)
        {
            //Send Off the Event
            onMaxAmmoSecondaryWeaponUpdateText(val);
        }
    }

    //DEATH
    public void DisableAllColliders()
    {
        // GetComponents only searches this GameObject, so colliders on child objects stay enabled.
        Collider[] col = GetComponents<Collider>();

        for (int i = 0; i < col.Length; i++)
        {
            col[i].enabled = false;
        }
    }
    //Trigger LifeChanged
    public static void TriggerLifeChangedEvent(float currentLife)
    {
        if (onLifeChanged != null)
        {
            //Send Off the Event
            onLifeChanged(currentLife);
        }
    }
    //Trigger PlayerDeath
    public static void TriggerPlayerDeathEvent()
    {
        if (onPlayerDeath != null)
        {
            //Send Off the Event
            onPlayerDeath();
        }
    }
    //Trigger CoinCollect
    public static void TriggerCoinCollectEvent()
    {
        if (onCoinCollect != null)
        {
            //Send Off the Event
            onCoinCollect();
        }
    }
    //Trigger DistanceChanged
    public static void TriggerDistanceChangeddEvent(float currentDistance)
    {
        if (onDistanceChanged != null)
        {
            //Send Off the Event
            onDistanceChanged(currentDistance);
        }
    }
    //Trigger UseSpecialPower
    public static void TriggerUseSpecialPowerEvent(float value)
    {
        if (onUseSpecialPower != null)
        {
            //Send Off the Event
            onUseSpecialPower(value);
        }
    }
    //Trigger SpecialButtonActive
    public static void TriggerSpecialButtonActiveEvent(bool value)
    {
        if (onSpecialButtonActive != null)
        {
            //Send Off the Event
            onSpecialButtonActive(value);
        }
    }
    //Trigger PlayerWin
    public static void TriggerPlayerWinEvent()
    {
        if (onPlayerWin != null)
        {
            //Send Off the Event
            onPlayerWin();
        }
    }
    //Trigger ReloadingPrimaryWeapon
    public static void TriggerReloadingPrimaryWeaponEvent(float value)
    {
        if (onReloadingPrimaryWeapon != null)
        {
            //Send Off the Event
            onReloadingPrimaryWeapon(value);
        }
    }
    //Trigger ReloadingSecondaryWeapon
    public static void TriggerReloadingSecondaryWeaponEvent(float value)
    {
        if (onReloadingSecondaryWeapon != null)
        {
            //Send Off the Event
            onReloadingSecondaryWeapon(value);
        }
    }
    //Trigger ReloadingSpecialWeapon
    public static void TriggerReloadingSpecialWeaponEvent(float value)
    {
        if (onReloadingSpecialWeapon != null)
        {
            //Send Off the Event
            onReloadingSpecialWeapon(value);
        }
    }

    /// <summary>
    /// Crosshair image, found by the name "Target" in Start. Its anchors are moved to sit over the
    /// current target and are recentred when targeting ends.
    /// </summary>
    private Image targetImage;
    private Vector2 targetInitialPosition;
    private GameConfig gameConfig;
    private int currentPlayer;
    /// <summary>
    /// Saved entry for the current player. It supplies the skin level and the special weapon level.
    /// </summary>
    private GameSaves.PlayerProperties playerProperties;
    /// <summary>
    /// stoppingDistance is set to 0 in Start, so arrival is judged only by the 0.5
    /// remainingDistance check in NavigateonNavMesh.
    /// </summary>
    private NavMeshAgent navMeshAgent;
    /// <summary>
    /// Stays false until StartCheckTheRemainingDistance has waited 1.5 seconds into a walk, so
    /// arrival is not judged in the first moments after the destination is set.
    /// </summary>
    private bool canCheckRemainingDistance;
    /// <summary>
    /// Makes sure only one countdown coroutine starts per walk. Update clears it on every frame
    /// that is not navigating.
    /// </summary>
    private bool startCountdown;
    /// <summary>
    /// The secondary burst or reload coroutine started most recently. ReloadAfterAmmoReceived uses
    /// it to stop that coroutine before starting a new reload.
    /// </summary>
    private Coroutine secondaryWeaponRoutine;

    /// <summary>
    /// Static switch between manual combat (Update targeting, FixedUpdate forces) and the NavMesh
    /// walk. NavigateonNavMesh clears it on arrival.
    /// </summary>
    public static bool canNavigateOnMesh;

    /// <summary>
    /// The order matters: gameConfig, currentPlayer and playerProperties must be set before
    /// SettingUpThePlayer, because the upgrade methods it calls index into them.
    /// </summary>
    void Start()
    {
        // GetComponent is called on the result of Find, so the scene must contain an active object
        // named "Target" with an Image, or this line throws.
        targetImage = GameObject.Find("Target").GetComponent<Image>();
        targetInitialPosition = targetImage.rectTransform.anchoredPosition;

        navMeshAgent = transform.GetComponent<NavMeshAgent>();
        navMeshAgent.stoppingDistance = 0;
        canNavigateOnMesh = false;

        playerAnimatorController = gameObject.GetComponent<PlayerAnimatorController>();
        // Adds a new PlayerInputController when Start runs. Update reads its GetInput result to
        // fire the special weapon.
        playerInputController = gameObject.AddComponent<PlayerInputController>();
        gameStatus = GameController.current.GetGameStatus();
        playerDeath = false;
        gameConfig = GameController.current.GetGameConfig();
        currentPlayer = gameStatus.gameSaves.currentPlayer;
        playerProperties = gameStatus.gameSaves.playerProperties[currentPlayer];
        // Only playerRenderer is checked, so handWeaponRenderer must be assigned whenever
        // playerRenderer is.
        if (playerRenderer != null)
        {
            playerRenderer.material = playerSkins[playerProperties.currentSkin.level];
            handWeaponRenderer.material = playerSkins[playerProperties.currentSkin.level];
        }

        SettingUpThePlayer();

        //Count the amount of jets
        if (jetsHolder.Length > 0)
        {
            for (int i = 0; i < jetsHolder.Length; i++)
            {
                if (jetsHolder[i] != null)
                {
                    jetsHolder[i].SetActive(false);
                }

            }
        }
        //Count the amount of special jets
        if (specialJetsHolder.Length > 0)
        {
            for (int i = 0; i < specialJetsHolder.Length; i++)
            {
                if (specialJetsHolder[i] != null)
                {
                    specialJetsHolder[i].SetActive(false);
                }

            }
        }

        if (PlayerPrefs.GetInt("adsRemoved") != 1)
        {
        }
        //Adding TargetSystem Events
        GenericEnemy.onEnemyDeath += DisableTargeting;//OnEnemyDeath	
    }

    private void SettingUpThePlayer()
    {
        // With gravity off and drag at 2, the forces added in FixedUpdate move the player and the
        // drag slows it once input stops.
        playerRigidbody.useGravity = false;
        playerRigidbody.drag = 2;

        //Reseting Player Rotations to 0 
        anim.transform.localEulerAngles = Vector3.zero;

        // Weapon volumes are read from the sound controller only here, at setup.
        playerFightingProperties.primaryWeaponProperties.audioSource.volume = GameController.current.GetSoundController().GetFxVolume();
        playerFightingProperties.secondaryWeaponProperties.audioSource.volume = GameController.current.GetSoundController().GetFxVolume();
        playerFightingProperties.specialWeaponProperties.audioSource.volume = GameController.current.GetSoundController().GetFxVolume();

        // These calls must come before maxLife is set and before the reload coroutines start,
        // because UpgradeLife sets life and UpgradeSpecialWeapon sets the reloadingTime that
        // ReloadingSpecialWeapon loops on.
        UpgradePrimaryWeapon();
        UpgradeSecondaryWeapon();
        UpgradeSpecialWeapon();
        UpgradeLife();

        if (dustParticle != null)
        {
            dustParticle.SetActive(false);
        }


        // The HUD maximum equals the life UpgradeLife just set, which is also initialLife.
        InGameController.maxLife = playerFightingProperties.life;


        #region "Set Weapon properties"
        //Stting Primary Weapon
        if (playerFightingProperties.primaryWeaponProperties.shootFromStart)
        {
            // A weapon that can shoot from the start is ready at once and sends 0, which is where
            // a finished reload's progress ends.
            playerFightingProperties.readyForShootingPrimaryWeapon = true;
            playerFightingProperties.coolDownPrimaryWeapon = 0;
            TriggerReloadingPrimaryWeaponEvent(0);
        }
        else
        {
            playerFightingProperties.readyForShootingPrimaryWeapon = false;
            playerFightingProperties.coolDownPrimaryWeapon = 0;
            // Otherwise the weapon starts unready and runs a full reload from cooldown 0 before
            // its first shot.
            StartCoroutine(ReloadingPrimaryWeapon());
        }
        //Stting Secondary Weapon
        if (playerFightingProperties.secondaryWeaponProperties.shootFromStart)
        {
            playerFightingProperties.readyForShootingSecondaryWeapon = true;
            playerFightingProperties.coolDownSecondaryWeapon = 0;
            TriggerReloadingSecondaryWeaponEvent(0);
        }
        else
        {
            playerFightingProperties.readyForShootingSecondaryWeapon = false;
            playerFightingProperties.coolDownSecondaryWeapon = 0;
            // Kept so a later ammo pickup can stop this reload before starting another.
            secondaryWeaponRoutine = StartCoroutine(ReloadingSecondaryWeapon());
        }
        //Stting Special Weapon
        if (playerFightingProperties.specialWeaponProperties.shootFromStart)
        {
            playerFightingProperties.readyForShootingSpecialWeapon = true;
            playerFightingProperties.coolDownSpecialWeapon = 0;
            TriggerReloadingSpecialWeaponEvent(0);
        }
        else
        {
            playerFightingProperties.readyForShootingSpecialWeapon = false;
            playerFightingProperties.coolDownSpecialWeapon = 0;
            StartCoroutine(ReloadingSpecialWeapon());
        }
        #endregion

        // Muzzle flashes start hidden. Each shot shows one briefly and a coroutine hides it again.
        if (playerFightingProperties.primaryWeaponProperties.muzzleFlash != null)
        {
            playerFightingProperties.primaryWeaponProperties.muzzleFlash.SetActive(false);
        }
        if (playerFightingProperties.secondaryWeaponProperties.muzzleFlash != null)
        {
            playerFightingProperties.secondaryWeaponProperties.muzzleFlash.SetActive(false);
        }
        if (playerFightingProperties.specialWeaponProperties.muzzleFlash != null)
        {
            playerFightingProperties.specialWeaponProperties.muzzleFlash.SetActive(false);
        }

        //Adiciona as Munições
        TriggerReloadingPrimaryWeaponUpdateTextEvent(playerFightingProperties.primaryWeaponProperties.ammo);
        // The HUD starts with the primary and secondary magazine sizes and the secondary reserve.
        TriggerReloadingSecondaryWeaponUpdateTextEvent(playerFightingProperties.secondaryWeaponProperties.ammo);
        TriggerMaxAmmoSecondaryWeaponUpdateTextEvent(playerFightingProperties.secondaryWeaponProperties.maxAmmo);
    }

    void FixedUpdate()
    {
        //Player Move Update
        if (!canNavigateOnMesh)
        {
            // Movement is driven by physics, so it runs in FixedUpdate and only outside NavMesh
            // navigation.
            PlayerMoving();
        }
    }


    private void PlayerMoving()
    {
        float horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
        float vertical = CrossPlatformInputManager.GetAxis("Vertical");

        Vector3 movement = Vector3.zero;

        // Dust shows only near the ground. See distanceToActivateDustParticle.
        if (transform.position.y <= distanceToActivateDustParticle)
        {
            if (dustParticle != null)
            {
                dustParticle.SetActive(true);
            }

        }
        else
        {
            if (dustParticle != null)
            {
                dustParticle.SetActive(false);
            }
        }

        // Beyond horizontalSlowDownLimit on either side of x = 0, input that pushes further
        // outward is capped at horizontalSlowDownMaxSpeed, while input back toward the centre is
        // left alone. With limit 5 and max 0.3, at x = -6 an input of -1 becomes -0.3, but +1
        // stays +1.
        if (horizontal <= 0)
        {
            if (transform.position.x < -playerFightingProperties.horizontalSlowDownLimit && horizontal <= -playerFightingProperties.horizontalSlowDownMaxSpeed)
            {
                horizontal = -playerFightingProperties.horizontalSlowDownMaxSpeed;
            }

        }
        else
        {
            if (transform.position.x > playerFightingProperties.horizontalSlowDownLimit && horizontal >= playerFightingProperties.horizontalSlowDownMaxSpeed)
            {
                horizontal = playerFightingProperties.horizontalSlowDownMaxSpeed;
            }
        }

        // Same capping on the z axis, using the vertical limit and maximum speed.
        if (vertical <= 0)
        {
            if (transform.position.z < -playerFightingProperties.verticalSlowDownLimit && vertical <= -playerFightingProperties.verticalSlowDownMaxSpeed)
            {
                vertical = -playerFightingProperties.verticalSlowDownMaxSpeed;
            }
        }
        else
        {
            if (transform.position.z > playerFightingProperties.verticalSlowDownLimit && vertical >= playerFightingProperties.verticalSlowDownMaxSpeed)
            {
                vertical = playerFightingProperties.verticalSlowDownMaxSpeed;
            }
        }

        // The direction is relative to the player's own facing, which LookAtTarget keeps turning,
        // even though the caps above use world x and z. AddForce is applied on every physics step
        // while input is held.
        movement = (transform.right * horizontal + transform.forward * vertical) * playerFightingProperties.moveForce;

        playerRigidbody.AddForce(movement);
    }

    /// <summary>
    /// Spawns the explosion at the player, hides the player, turns off its colliders, stops this
    /// component's coroutines and schedules PlayerKill two seconds later.
    /// </summary>
    void ExplodePlayer()
    {
        GameObject explode = Instantiate(explodeParticle) as GameObject;
        explode.transform.position = transform.position;
        explode.transform.rotation = Quaternion.identity;
        gameObject.SetActive(false);

        // Alterada para a função que desabilita todos os colliders do compoenent PlayerController
        DisableAllColliders();
        Invoke("PlayerKill", 2f);

        //Remover player Atirando no aire
        StopShooting();


    }


    void OnTriggerEnter(Collider col)
    {

        // Only objects tagged "Projectile" cause damage. The player's own shots are tagged
        // "ProjectilePlayer", so they never reach this branch.
        if (col.tag == "Projectile")
        {
            GenericProjectile projectile = col.gameObject.GetComponent<GenericProjectile>();

            TakeDamage(projectile.damage);

            // Uses the pooled effect that the projectile names, places it where the projectile hit
            // and plays its sound at the current effects volume.
            GameObject effect = PoolingController.current.GetEffectObject(projectile.effect);
            EffectProperty effectProperty = effect.GetComponent<EffectProperty>();

            //Settings the Effect
            effect.transform.position = col.transform.position;
            effect.transform.eulerAngles = col.transform.eulerAngles;

            //Turn the Effect On & Set the Sound
            effect.SetActive(true);
            effectProperty.audioSource.volume = GameController.current.GetSoundController().GetFxVolume();
            effectProperty.audioSource.Play();

            //Destroy the Projectile
            col.gameObject.SetActive(false);
        }
        if (col.tag == "PowerUpHealth")
        {
            // The collider is on a child of the pickup, so the parent is hidden to remove the
            // whole pickup.
            col.transform.parent.gameObject.SetActive(false);
            GiveHealthFromPowerUp();
        }
        if (col.tag == "PowerUpAmmo")
        {
            col.transform.parent.gameObject.SetActive(false);
            GiveAmmoFromPowerUp();
        }
    }

    private void GiveHealthFromPowerUp()
    {
        // Refills to the starting life rather than adding to the current life.
        playerFightingProperties.life = initialLife;
        TriggerLifeChangedEvent(playerFightingProperties.life);
    }

    /// <summary>
    /// Ammo pickup. An empty reserve is refilled to the starting reserve plus 10, and any other
    /// reserve is reset to the starting reserve rather than added to. Each ReloadAfterAmmoReceived
    /// call first stops the secondary burst or reload, so the second call cancels the reload started
    /// by the first and starts a fresh one.
    /// </summary>
    private void GiveAmmoFromPowerUp()
    {
        if(playerFightingProperties.secondaryWeaponProperties.maxAmmo == 0)
        {
            playerFightingProperties.secondaryWeaponProperties.maxAmmo = initialMaxAmmo + 10;
            ReloadAfterAmmoReceived();
        }
        else
        {
            playerFightingProperties.secondaryWeaponProperties.maxAmmo = initialMaxAmmo;
        }
        ReloadAfterAmmoReceived();
        // Setting the special cooldown to its full reloadingTime means a running special reload
        // passes its loop test on its next frame and becomes ready, and the event below sends 1 -
        // t/t = 0. For example, with reloadingTime 8 it sends 0. This does not change a special
        // burst that is already firing.
        playerFightingProperties.coolDownSpecialWeapon = playerFightingProperties.specialWeaponProperties.reloadingTime;
        TriggerMaxAmmoSecondaryWeaponUpdateTextEvent(playerFightingProperties.secondaryWeaponProperties.maxAmmo);
        TriggerReloadingSpecialWeaponEvent(1 - (playerFightingProperties.coolDownSpecialWeapon / playerFightingProperties.specialWeaponProperties.reloadingTime));
    }


    void TakeDamage(float value)
    {
        // Once life has gone below zero, further hits are ignored. For example, life 10 hit for 12
        // drops to -2, the player explodes once, and later hits return here.
        if (playerFightingProperties.life < 0)//"If the player is already dead then do nothing"
        {
            return;
        }
        playerFightingProperties.life -= value;
        
        TriggerLifeChangedEvent(playerFightingProperties.life);
        
        // Reaching 0 or less starts the explosion and the delayed death event.
        if (playerFightingProperties.life <= 0)
        {
            ExplodePlayer();
        }

    }
    /// <summary>
    /// Called by the Invoke in ExplodePlayer. The playerDeath flag keeps the death event to a
    /// single call.
    /// </summary>
    void PlayerKill()
    {
        if (!playerDeath)
        {
            playerDeath = true;
            TriggerPlayerDeathEvent();
        }

    }

    void NavigateonNavMesh()
    {
        // The destination is set again every frame, so it follows any change to the current war
        // zone.
        navMeshAgent.SetDestination(LevelController.instance.GetCurrentWarZone().position);

        //Num. Mágios 
        if (canCheckRemainingDistance && navMeshAgent.remainingDistance < 0.5f)
        {
            navMeshAgent.velocity = Vector3.zero;
            canNavigateOnMesh = false;
            // The next walk waits for its own countdown before arrival is checked again.
            canCheckRemainingDistance = false;
            LevelController.currentWarZone++;
            WavesController.TriggerSpawningNextWaveEvent();
            ActivateNewPlayerLimits();
            return;
        }
        // Runs on every frame the agent has not yet arrived.
        navMeshAgent.Resume();
    }

    IEnumerator StartCheckTheRemainingDistance()
    {
        float elapsedTime = 0;
        // Counts scaled frame time, so the wait stretches if Time.timeScale is lowered.
        while (elapsedTime < 1.5f)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        canCheckRemainingDistance = true;
    }

    void ActivateNewPlayerLimits()
    {
        
     }

    void Update()
    {

        if (!canNavigateOnMesh)
        {
            // Clearing this on every manual frame lets the next walk start its own countdown.
            startCountdown = false;
            TargetingEnemy();
            // updateIK is true only while the primary weapon is selected and the player is alive.
            if (playerFightingProperties.primarySelected && !playerDeath)
            {
                updateIK = true;
            }
            else
            {
                updateIK = false;
            }
            // Distance is measured from the player to the target's GameObject, and Shooting
            // compares it with weapon range.
            if (playerFightingProperties.target != null)
            {
                distanceToEnemy = Vector3.Distance(playerFightingProperties.target.gameObject.transform.position, transform.position);
                Shooting(distanceToEnemy);
            }
            else
            {
                ResetLookAtTarget();
            }
            // The special weapon fires on input whether or not there is a target, because its
            // shots pick their own enemies.
            FireWithSpecialWeapon(playerInputController.GetInput());
        }
        else
        {
            NavigateonNavMesh();
            if (!startCountdown)
            {
                startCountdown = true;
                StartCoroutine(StartCheckTheRemainingDistance());
            }
            
        }
    }

    void FireWithSpecialWeapon(UserInput userInput)
    {
        if (userInput.special)
        {
            FireSpecialWeapon();
        }
    }

    /// <summary>
    /// Casts a ray through the centre of the camera view against the fighting layer mask. A hit
    /// targets the enemy and tints the crosshair red; a miss whitens it and clears the current
    /// target.
    /// </summary>
    void TargetingEnemy()
    {
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)); //Ray on camera view direction

        if (Physics.Raycast(ray, out RaycastHit hit, float.PositiveInfinity, playerFightingProperties.layerMask))
        {
            // Every collider on that layer mask needs a GenericEnemy on the same GameObject,
            // because Targeting reads the target's transform straight away.
            Targeting(hit.collider.gameObject.GetComponent<GenericEnemy>());
            targetImage.color = new Color32(234, 47, 47, 255);
        }
        else
        {
            targetImage.color = new Color32(255, 255, 255, 255);
            DisableTargeting(playerFightingProperties.target);
        }
    }

    void LookAtTarget()
    {
        // Turns the player toward the target over several frames instead of snapping.
        Vector3 dir = playerFightingProperties.target.gameObject.transform.position - transform.position;
        Quaternion rot = Quaternion.LookRotation(dir);
        // Passes the raw y component of the look quaternion, not an angle in degrees.
        playerAnimatorController.Yrot = rot.y;
        // Each frame covers the fraction Time.deltaTime × rotationSpeed of the remaining turn.
        // With rotationSpeed 5 at 60 fps, that is about 8% per frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * playerFightingProperties.rotationSpeed);
    }

    void ResetLookAtTarget()
    {
        // Eases the player back to zero local rotation at the same rate LookAtTarget turns.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * playerFightingProperties.rotationSpeed);
    }

    void Shooting(float distanceToTarget)
    {
        LookAtTarget();
        // The primary weapon is checked first. A weapon fires only if its targeting flag is set
        // and the target is within its range; otherwise the player turns back to neutral.
        if (playerFightingProperties.targetingPrimary && playerFightingProperties.primaryWeaponProperties.range >= distanceToTarget)
        {
            FirePrimaryWeapon();
        }
        else if (playerFightingProperties.targetingSecondary && playerFightingProperties.secondaryWeaponProperties.range >= distanceToTarget)
        {
            FireSecondaryWeapon();
        }
        else
        {
            ResetLookAtTarget();
        }

    }

    #region "Target System"

    /// <summary>
    /// Records the enemy as the target, places the crosshair over it and chooses which weapon is
    /// aiming from the selection flags.
    /// </summary>
    void Targeting(GenericEnemy enemy)
    {
        playerFightingProperties.target = enemy;

        // The crosshair points 1.5 units above the enemy's origin.
        Vector3 targetPosition = new Vector3(
                                        playerFightingProperties.target.transform.position.x,
                                        playerFightingProperties.target.transform.position.y + 1.5f,
                                        playerFightingProperties.target.transform.position.z);

        // Viewport coordinates run from 0 to 1 across the screen, so they can be used directly as
        // the crosshair's anchors. The conversion to Vector2 drops the depth.
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(targetPosition);// transform the position in viewport or canvas

        targetImage.rectTransform.anchorMin = viewportPoint;
        targetImage.rectTransform.anchorMax = viewportPoint;

        playerFightingProperties.lastTarget = playerFightingProperties.target;

        if (playerFightingProperties.primarySelected)
        {
            playerFightingProperties.targetingPrimary = true;
            playerFightingProperties.targetingSecondary = false;
        }
        // If both weapons are selected, this block runs last, so the secondary weapon wins.
        if (playerFightingProperties.secondarySelected)
        {
            playerFightingProperties.targetingSecondary = true;
            playerFightingProperties.targetingPrimary = false;
        }
    }

    void DisableTargeting(GenericEnemy enemy)
    {
        // Only clears the target when the given enemy is the current one. Enemy deaths raised for
        // other enemies are ignored.
        if (enemy == playerFightingProperties.target)
        {
            // Recentres the crosshair and turns off targeting for both weapons.
            targetImage.rectTransform.anchorMax = new Vector2(.5f, .5f);
            targetImage.rectTransform.anchorMin = new Vector2(.5f, .5f);
            playerFightingProperties.lastTarget = null;
            playerFightingProperties.target = null;

            playerFightingProperties.targetingPrimary = false;
            playerFightingProperties.targetingSecondary = false;
        }

    }

    #endregion

    #region "Bullet Instatiate"

    bool ReadyForShootingPrimaryWeapon()
    {
        return playerFightingProperties.readyForShootingPrimaryWeapon;
    }

    bool ReadyForShootingSecondaryWeapon()
    {
        return playerFightingProperties.readyForShootingSecondaryWeapon;
    }

    bool ReadyForShootingSpecialWeapon()
    {
        return playerFightingProperties.readyForShootingSpecialWeapon;
    }

    public void FirePrimaryWeapon()
    {
        if (!ReadyForShootingPrimaryWeapon())
        {
            return;
        }

        // The ready flag is cleared before the coroutine starts, so the repeated calls Update
        // makes every frame cannot start a second burst. The same holds for the other two weapons.
        playerFightingProperties.readyForShootingPrimaryWeapon = false;
        StartCoroutine(StartShootingPrimaryWeapon());
    }

    public void FireSecondaryWeapon()
    {
        if (!ReadyForShootingSecondaryWeapon())
        {
            return;
        }

        playerFightingProperties.readyForShootingSecondaryWeapon = false;
        // Kept so an ammo pickup can stop this burst.
        secondaryWeaponRoutine = StartCoroutine(StartShootingSecondaryWeapon());
    }

    public void FireSpecialWeapon()
    {
        if (!ReadyForShootingSpecialWeapon())
        {
            return;
        }

        playerFightingProperties.readyForShootingSpecialWeapon = false;
        StartCoroutine(StartShootingSpecialWeapon());
    }

    //Here we shoot with the weapon
    IEnumerator StartShootingPrimaryWeapon()
    {
        // The primary burst waits 0.3 seconds before its first shot.
        yield return new WaitForSeconds(.3f);
        // i only advances after a shot, so a burst always fires exactly ammo shots. The wait below
        // pauses the burst while there is no target, the primary weapon is not aiming, or the
        // target is out of range.
        for (int i = 0; i < playerFightingProperties.primaryWeaponProperties.ammo;)
        {
            while (playerFightingProperties.target == null || !playerFightingProperties.targetingPrimary || playerFightingProperties.primaryWeaponProperties.range < distanceToEnemy)
            {
                yield return null;
            }
            ////Add Reload Ui 
            TriggerReloadingPrimaryWeaponUpdateTextEvent(playerFightingProperties.primaryWeaponProperties.ammo - (i + 1));
            InstantiateBulletPrimaryWeapon();

            playerFightingProperties.primaryWeaponProperties.audioSource.Play();

            //Delay to the next bullet
            yield return new WaitForSeconds(playerFightingProperties.primaryWeaponProperties.delayBetweenBullets);
            i++;
        }

        // A finished burst always leads into a reload, which sets the ready flag again.
        StartCoroutine(ReloadingPrimaryWeapon());
    }

    IEnumerator StartShootingSecondaryWeapon()
    {
        // Same pausing rule as the primary burst, but with no opening delay and using the
        // secondary targeting flag and range.
        for (int i = 0; i < playerFightingProperties.secondaryWeaponProperties.ammo;)
        {
            while (playerFightingProperties.target == null || !playerFightingProperties.targetingSecondary || playerFightingProperties.secondaryWeaponProperties.range < distanceToEnemy)
            {
                yield return null;
            }

            TriggerReloadingSecondaryWeaponUpdateTextEvent(playerFightingProperties.secondaryWeaponProperties.ammo - (i + 1));

            InstantiateBulletSecondaryWeapon();

            playerFightingProperties.secondaryWeaponProperties.audioSource.Play();

            yield return new WaitForSeconds(playerFightingProperties.secondaryWeaponProperties.delayBetweenBullets);
            i++;
        }

        // Stored so ReloadAfterAmmoReceived can stop the reload that follows the burst.
        secondaryWeaponRoutine = StartCoroutine(ReloadingSecondaryWeapon());
    }

    IEnumerator StartShootingSpecialWeapon()
    {
        // Fires every shot without waiting for a target. Passing i lets each shot aim at a
        // different enemy.
        for (int i = 0; i < playerFightingProperties.specialWeaponProperties.ammo;)
        {
            InstantiateBulletSpecialWeapon(i);

            playerFightingProperties.specialWeaponProperties.audioSource.Play();

            yield return new WaitForSeconds(playerFightingProperties.specialWeaponProperties.delayBetweenBullets);
            i++;
        }
        StartCoroutine(ReloadingSpecialWeapon());
    }
    //Here we stop the shooting
    public void StopShooting()
    {
        // Stops every coroutine on this component, including reloads and the coroutines that hide
        // muzzle flashes.
        StopAllCoroutines();
    }

    IEnumerator ReloadingPrimaryWeapon()
    {
        playerAnimatorController.primaryWeaponTrigger = false;
        updateIK = false;
        // Progress runs from near 1 down to 0 or just below. With reloadingTime 2 at 60 fps, the
        // first frame sends about 0.99 and the last sends about 0.
        while (playerFightingProperties.coolDownPrimaryWeapon < playerFightingProperties.primaryWeaponProperties.reloadingTime)
        {
            playerFightingProperties.coolDownPrimaryWeapon += Time.deltaTime;
            TriggerReloadingPrimaryWeaponEvent(1 - (playerFightingProperties.coolDownPrimaryWeapon / playerFightingProperties.primaryWeaponProperties.reloadingTime));
            yield return null;
        }
        ////Reset Reload Ui
        playerFightingProperties.primaryWeaponProperties.bulletFiered = 0;
        playerFightingProperties.coolDownPrimaryWeapon = 0;
        playerFightingProperties.readyForShootingPrimaryWeapon = true;

        TriggerReloadingPrimaryWeaponUpdateTextEvent(playerFightingProperties.primaryWeaponProperties.ammo);
    }

    IEnumerator ReloadingSecondaryWeapon()
    {

        // With an empty reserve, the coroutine ends at once and the ready flag stays false, so the
        // secondary weapon stays unusable until a pickup restarts the reload.
        if (playerFightingProperties.secondaryWeaponProperties.maxAmmo > 0)
        {
            while (playerFightingProperties.coolDownSecondaryWeapon < playerFightingProperties.secondaryWeaponProperties.reloadingTime)
            {
                playerFightingProperties.coolDownSecondaryWeapon += Time.deltaTime;
                TriggerReloadingSecondaryWeaponEvent(1 - (playerFightingProperties.coolDownSecondaryWeapon / playerFightingProperties.secondaryWeaponProperties.reloadingTime));
                yield return null;
            }
            ////Reset Reload Ui
            if(playerFightingProperties.secondaryWeaponProperties.maxAmmo < playerFightingProperties.secondaryWeaponProperties.ammo)
            {
                playerFightingProperties.secondaryWeaponProperties.ammo = playerFightingProperties.secondaryWeaponProperties.maxAmmo;
            }

            // Moves one magazine from the reserve. With ammo 10 and maxAmmo 25, successive reloads
            // leave 15, then 5; the next reload sets ammo to 5 and the reserve to 0.
            playerFightingProperties.secondaryWeaponProperties.maxAmmo = playerFightingProperties.secondaryWeaponProperties.maxAmmo - playerFightingProperties.secondaryWeaponProperties.ammo;
            playerFightingProperties.secondaryWeaponProperties.bulletFiered = 0;
            playerFightingProperties.coolDownSecondaryWeapon = 0;
            playerFightingProperties.readyForShootingSecondaryWeapon = true;

            if (playerFightingProperties.secondaryWeaponProperties.maxAmmo >= 0)
            {
                TriggerMaxAmmoSecondaryWeaponUpdateTextEvent(playerFightingProperties.secondaryWeaponProperties.maxAmmo);
            }
            else
            {
                TriggerMaxAmmoSecondaryWeaponUpdateTextEvent(0);
            }

            TriggerReloadingSecondaryWeaponUpdateTextEvent(playerFightingProperties.secondaryWeaponProperties.ammo);

        }

    }

    /// <summary>
    /// The special weapon has no reserve, so its reload only counts down its cooldown and then sets
    /// it ready.
    /// </summary>
    IEnumerator ReloadingSpecialWeapon()
    {

        while (playerFightingProperties.coolDownSpecialWeapon < playerFightingProperties.specialWeaponProperties.reloadingTime)
        {
            playerFightingProperties.coolDownSpecialWeapon += Time.deltaTime;
            TriggerReloadingSpecialWeaponEvent(1 - (playerFightingProperties.coolDownSpecialWeapon / playerFightingProperties.specialWeaponProperties.reloadingTime));
            yield return null;
        }

        playerFightingProperties.specialWeaponProperties.bulletFiered = 0;
        playerFightingProperties.coolDownSpecialWeapon = 0;
        playerFightingProperties.readyForShootingSpecialWeapon = true;
    }

    /// <summary>
    /// Each shot spawns from the muzzle flash transform, so a missing muzzle flash or an empty pool
    /// skips the shot. In that case bulletFiered is not counted, although the burst has already
    /// updated the HUD count.
    /// </summary>
    void InstantiateBulletPrimaryWeapon()
    {
        //Check if Muzzle Flash is present
        if (playerFightingProperties.primaryWeaponProperties.muzzleFlash == null)
        {
            return;
        }
        // Takes a projectile of the configured type from the pool rather than instantiating a new
        // one.
        GameObject projectile = PoolingController.current.GetProjectileObject(playerFightingProperties.primaryWeaponProperties.bulletProperties.projectileType);

        if (projectile == null)
        {
            return;
        }

        GenericProjectile genericProjectile = projectile.GetComponent<GenericProjectile>();

        //GameObject Settings
        projectile.transform.position = playerFightingProperties.primaryWeaponProperties.muzzleFlash.transform.position;
        projectile.transform.eulerAngles = playerFightingProperties.primaryWeaponProperties.muzzleFlash.transform.eulerAngles;

        //Set Tag for ProjectilePlayer
        projectile.tag = "ProjectilePlayer";

        //Set Layer
        projectile.layer = LayerMask.NameToLayer("Bullet");

        //Bullet Properties
        genericProjectile.damage = playerFightingProperties.primaryWeaponProperties.bulletProperties.damage;
        genericProjectile.speed = playerFightingProperties.primaryWeaponProperties.bulletProperties.moveSpeed;
        genericProjectile.target = playerFightingProperties.primaryWeaponProperties.bulletProperties.target;
        genericProjectile.followTarget = playerFightingProperties.primaryWeaponProperties.bulletProperties.followTarget;

        //Turn On
        projectile.SetActive(true);

        //Counting the Amount of Bullets Fired
        playerFightingProperties.primaryWeaponProperties.bulletFiered++;

        // Sends bulletFiered divided by ammo on the same channel that the primary reload uses for
        // its progress.
        TriggerReloadingPrimaryWeaponEvent(playerFightingProperties.primaryWeaponProperties.bulletFiered / playerFightingProperties.primaryWeaponProperties.ammo);
        //Active the MuzzleFlash
        playerFightingProperties.primaryWeaponProperties.muzzleFlash.SetActive(true);

        //Desable MuzzleFlash after a specific time
        StartCoroutine(DisableMuzzleFlashPrimaryWeapon(playerFightingProperties.primaryWeaponProperties.muzzleFlashDisableTime));
        // Ejects a shell only when a shell start position is set.
        if (playerFightingProperties.primaryWeaponProperties.shellStartPosition != null)
        {
            InstantiateShell(true);
        }
    }

    /// <summary>
    /// Same steps as the primary shot, using the secondary weapon's properties and event.
    /// </summary>
    void InstantiateBulletSecondaryWeapon()
    {
        //Check if Muzzle Flash is present
        if (playerFightingProperties.secondaryWeaponProperties.muzzleFlash == null)
        {
            return;
        }
        GameObject projectile = PoolingController.current.GetProjectileObject(playerFightingProperties.secondaryWeaponProperties.bulletProperties.projectileType);

        if (projectile == null)
        {
            return;
        }

        GenericProjectile genericProjectile = projectile.GetComponent<GenericProjectile>();

        //GameObject Settings
        projectile.transform.position = playerFightingProperties.secondaryWeaponProperties.muzzleFlash.transform.position;
        projectile.transform.eulerAngles = playerFightingProperties.secondaryWeaponProperties.muzzleFlash.transform.eulerAngles;

        //Set Tag for ProjectilePlayer
        projectile.tag = "ProjectilePlayer";

        projectile.layer = LayerMask.NameToLayer("Bullet");

        //Bullet Properties
        genericProjectile.damage = playerFightingProperties.secondaryWeaponProperties.bulletProperties.damage;
        genericProjectile.speed = playerFightingProperties.secondaryWeaponProperties.bulletProperties.moveSpeed;
        genericProjectile.target = playerFightingProperties.secondaryWeaponProperties.bulletProperties.target;
        genericProjectile.followTarget = playerFightingProperties.secondaryWeaponProperties.bulletProperties.followTarget;

        //Turn On
        projectile.SetActive(true);

        //Counting the Amount of Bullets Fired
        playerFightingProperties.secondaryWeaponProperties.bulletFiered++;

        TriggerReloadingSecondaryWeaponEvent(playerFightingProperties.secondaryWeaponProperties.bulletFiered / playerFightingProperties.secondaryWeaponProperties.ammo);
        //Active the MuzzleFlash
        playerFightingProperties.secondaryWeaponProperties.muzzleFlash.SetActive(true);

        //Desable MuzzleFlash after a specific time
        StartCoroutine(DisableMuzzleFlashSecondaryWeapon(playerFightingProperties.secondaryWeaponProperties.muzzleFlashDisableTime));

        if (playerFightingProperties.secondaryWeaponProperties.shellStartPosition != null)
        {
            InstantiateShell(false);
        }
    }

    /// <summary>
    /// Takes a pooled shell, places it at the chosen weapon's ejection point with a random rotation
    /// and a fixed 0.4 scale, and pushes it along that point's forward axis if it has a Rigidbody.
    /// An empty pool skips the shell.
    /// </summary>
    void InstantiateShell(bool primary)
    {
        GameObject shell = PoolingController.current.GetShellObject();

        if (shell == null)
        {
            return;
        }

        if (primary)
        {
            shell.transform.position = playerFightingProperties.primaryWeaponProperties.shellStartPosition.position;
        }
        else
        {
            shell.transform.position = playerFightingProperties.secondaryWeaponProperties.shellStartPosition.position;
        }

        shell.transform.rotation = UnityEngine.Random.rotation;
        shell.transform.localScale = new Vector3(.4f, .4f, .4f);

        shell.SetActive(true);

        Rigidbody rb = shell.GetComponent<Rigidbody>();

        if (rb)
        {
            if (primary)
            {
                rb.AddForce(playerFightingProperties.primaryWeaponProperties.shellStartPosition.forward * playerFightingProperties.primaryWeaponProperties.shellForce);
            }
            else
            {
                rb.AddForce(playerFightingProperties.secondaryWeaponProperties.shellStartPosition.forward * playerFightingProperties.secondaryWeaponProperties.shellForce);
            }
        }
    }

    /// <summary>
    /// target is the shot index from the special burst.
    /// </summary>
    void InstantiateBulletSpecialWeapon(int target)
    {
        //Check if Muzzle Flash is present
        if (playerFightingProperties.specialWeaponProperties.muzzleFlash == null)
        {
            return;
        }
        GameObject projectile = PoolingController.current.GetProjectileObject(playerFightingProperties.specialWeaponProperties.bulletProperties.projectileType);
        if (projectile == null)
        {
            return;
        }

        GenericProjectile genericProjectile = projectile.GetComponent<GenericProjectile>();

        //GameObject Settings
        projectile.transform.position = playerFightingProperties.specialWeaponProperties.muzzleFlash.transform.position;
        projectile.transform.eulerAngles = playerFightingProperties.specialWeaponProperties.muzzleFlash.transform.eulerAngles;

        //Set Tag for ProjectilePlayer
        projectile.tag = "ProjectilePlayer";

        projectile.layer = LayerMask.NameToLayer("Bullet");


        //Bullet Properties
        genericProjectile.damage = playerFightingProperties.specialWeaponProperties.bulletProperties.damage;
        genericProjectile.speed = playerFightingProperties.specialWeaponProperties.bulletProperties.moveSpeed;
        // Shot i homes on enemy i while the enemy list has more than i entries, and otherwise on
        // the configured default target. With 3 enemies and 5 shots, shots 0 to 2 take one enemy
        // each and shots 3 and 4 use the default. The list is read at the moment of each shot.
        if (WavesController.listOfEnemy.Count > target)
        {
            genericProjectile.target = WavesController.listOfEnemy[target].transform;
        }
        else
        {
            genericProjectile.target = playerFightingProperties.specialWeaponProperties.bulletProperties.target;
        }
        genericProjectile.followTarget = playerFightingProperties.specialWeaponProperties.bulletProperties.followTarget;

        //Turn On
        projectile.SetActive(true);

        //Counting the Amount of Bullets Fired
        playerFightingProperties.specialWeaponProperties.bulletFiered++;

        // Sends bulletFiered divided by ammo on the special reload channel.
        TriggerReloadingSpecialWeaponEvent(playerFightingProperties.specialWeaponProperties.bulletFiered / playerFightingProperties.specialWeaponProperties.ammo);

        //Active the MuzzleFlash
        playerFightingProperties.specialWeaponProperties.muzzleFlash.SetActive(true);

        //Desable MuzzleFlash after a specific time
        StartCoroutine(DisableMuzzleFlashSpecialWeapon(playerFightingProperties.specialWeaponProperties.muzzleFlashDisableTime));
    }

    //DISABLING THE MUZZLE FLASH OF THE WEAPONS
    IEnumerator DisableMuzzleFlashPrimaryWeapon(float time)
    {
        // Waits the configured time, then hides the flash that the shot showed.
        yield return new WaitForSeconds(time);
        playerFightingProperties.primaryWeaponProperties.muzzleFlash.SetActive(false);
    }

    IEnumerator DisableMuzzleFlashSecondaryWeapon(float time)
    {
        yield return new WaitForSeconds(time);
        playerFightingProperties.secondaryWeaponProperties.muzzleFlash.SetActive(false);
    }

    IEnumerator DisableMuzzleFlashSpecialWeapon(float time)
    {
        yield return new WaitForSeconds(time);
        playerFightingProperties.specialWeaponProperties.muzzleFlash.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Removes the handler that Start added to the static enemy death event.
    /// </summary>
    private void OnDestroy()
    {
        //Removing From TargetSystem Events
        GenericEnemy.onEnemyDeath -= DisableTargeting;//onEnemyDeath  
    }

    #region "Upgrades"

    //Upgrade current Weapon to the levelInGame that come from GameStatus
    void UpgradePrimaryWeapon()
    {
    }

    void UpgradeSecondaryWeapon()
    {
        // Must run before any secondary reload, because that reload lowers maxAmmo and this
        // records the starting reserve.
        initialMaxAmmo = playerFightingProperties.secondaryWeaponProperties.maxAmmo;
    }

    void UpgradeSpecialWeapon()
    {
        // Each config array is indexed by the saved special weapon level, so every array needs an
        // entry for that level.
        playerFightingProperties.specialWeaponProperties.ammo = gameConfig.playerProperties[currentPlayer].deffensiveProperties.specialWeaponProperties.ammo[playerProperties.specialWeaponLevel.level];
        playerFightingProperties.specialWeaponProperties.reloadingTime = gameConfig.playerProperties[currentPlayer].deffensiveProperties.specialWeaponProperties.reloadingTime[playerProperties.specialWeaponLevel.level];

        playerFightingProperties.specialWeaponProperties.bulletProperties.damage = gameConfig.playerProperties[currentPlayer].deffensiveProperties.specialWeaponProperties.damage[playerProperties.specialWeaponLevel.level];
    }

    void UpgradeLife()
    {
        // The life comes from the config entry for the saved armour level, and initialLife keeps
        // it for health pickups.
        playerFightingProperties.life = gameConfig.playerProperties[currentPlayer].deffensiveProperties.suitProperties.life[gameStatus.gameSaves.playerProperties[currentPlayer].armorLevel.level];

        initialLife = playerFightingProperties.life;
    }

    #endregion

    /// <summary>
    /// Stopping the secondary burst or reload first means no secondary burst spends ammo during the
    /// reload and only one secondary reload runs; the primary and special weapons carry on.
    /// </summary>
    public void ReloadAfterAmmoReceived()
    {
        if (secondaryWeaponRoutine != null)
        {
            StopCoroutine(secondaryWeaponRoutine);
        }
        // Starts a fresh secondary reload from the current cooldown. If the reserve is still 0, it
        // ends at once and the weapon stays unready.
        secondaryWeaponRoutine = StartCoroutine(ReloadingSecondaryWeapon());
    }
}
