/*
 * Drives the player in a third-person shooter level. On Start it reads the saved loadout and the
 * config tables to equip the primary weapon and the chosen secondary, and to set damage, clip
 * sizes, life and special-weapon stats. It then reports those starting values through static
 * events that other systems subscribe to. Each Update casts a ray from the screen centre to pick
 * an enemy, fires the selected weapon at it, and enters or leaves cover through the character
 * controller's ability at index 1. Shared state lives in playerFightingProperties and in the
 * static flags canNavigateOnMesh and updateIK, which are read and written across frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.AI;
using UnityEngine.UI;
using Opsive.ThirdPersonController;
using RootMotion.FinalIK;
using Opsive.ThirdPersonController.Abilities;

public partial class PlayerControllerNew : MonoBehaviour
{
    /// <summary>
    /// Static events: any handler added from anywhere receives what the Trigger methods below
    /// raise. Because they are static, handlers stay attached across player instances and scenes
    /// until removed.
    /// </summary>
    public static event LifeChanged onLifeChanged;

    public static event PlayerDeath onPlayerDeath;

    public static event CoinCollect onCoinCollect;

    public static event DistanceChanged onDistanceChanged;

    public static event UseSpecialPower onUseSpecialPower;

    public static event SpecialButtonActive onSpecialButtonActive;

    public static event PlayerWin onPlayerWin;

    public static event ReloadingPrimaryWeapon onReloadingPrimaryWeapon;

    public static event ReloadingSecondaryWeapon onReloadingSecondaryWeapon;

    public static event ReloadingSpecialWeapon onReloadingSpecialWeapon;

    public static event ReloadingPrimaryWeaponUpdateText onReloadingPrimaryWeaponUpdateText;

    public static event ReloadingSecondaryWeaponUpdateText onReloadingSecondaryWeaponUpdateText;

    public static event MaxAmmoSecondaryWeaponUpdateText onMaxAmmoSecondaryWeaponUpdateText;

    public static long score;

    /// <summary>
    /// World-space Y height at or below which PlayerMoving shows the dust particle; above that
    /// height the particle is hidden.
    /// </summary>
    public float distanceToActivateDustParticle = 1;

    public Transform secondaryItems;

    /// <summary>
    /// Receives the movement force from PlayerMoving and comes from the inspector.
    /// rigidBodyCharacterController, by contrast, is overwritten in Start with the component on
    /// this object.
    /// </summary>
    public Rigidbody playerRigidbody;

    public RigidbodyCharacterController rigidBodyCharacterController;

    public Transform groundCheckPosition;

    public LayerMask whatIsGround;

    private LevelController levelController;

    private GameStatus gameStatus;

    public Material[] playerSkins;
    public Renderer playerRenderer;
    public Renderer handWeaponRenderer;
    public GameObject[] jetsHolder;
    public GameObject[] specialJetsHolder;
    public GameObject dustParticle;
    public GameObject explodeParticle;
    public GameObject secondayItemGameObject;
    public GameObject specialPlane;
    private GameObject minigunBarrel;

    private PlayerInputController playerInputController;

    public float[] jumpPowerPerUpgrade;
    public float[] doubleJumpPowerPerUpgrade;
    public float[] specialPowerPerUpgrade;
    public static float totalTimeForSpecialPower;

    public float specialJumpForce;

    public Transform blockCheckPosition;

    /// <summary>
    /// Shared combat state for this player: life, weapon settings, cooldowns, the current target
    /// and the targeting flags. Most methods here read or write it.
    /// </summary>
    public PlayerFightingProperties playerFightingProperties;

    /// <summary>
    /// Set by ExplodePlayer and PlayerKill; while it is true, Update keeps updateIK false.
    /// </summary>
    public bool playerDeath;

    /// <summary>
    /// Start sets this true. Outside navigation, Update recomputes it every frame: true only while
    /// the primary weapon is selected and the player is alive.
    /// </summary>
    public static bool updateIK;

    /// <summary>
    /// Copy of the secondary weapon's maxAmmo, taken in UpgradeSecondaryWeapon.
    /// </summary>
    internal int initialMaxAmmo;
    /// <summary>
    /// Full life for the current armor level, set by UpgradeLife. Health power-ups refill to this
    /// value, and TakeDamage measures its 10% slow-motion threshold against it.
    /// </summary>
    internal float initialLife;

    /// <summary>
    /// Gates FireSpecialWeapon. It is set by the special power-up, or at Start when the tutorial
    /// hasn't been seen, and it is cleared on each use.
    /// </summary>
    private bool specialReady;

    private UnityEngine.UI.Image targetImage;

    private Vector2 targetInitialPosition;

    private GameConfig gameConfig;

    /// <summary>
    /// Index into the per-player save and config arrays, copied from the save in Start.
    /// </summary>
    private int currentPlayer;

    private GameSaves.PlayerProperties playerProperties;

    /// <summary>
    /// Keeps StartCheckTheRemainingDistance from starting more than once per run of navigation
    /// frames. Any Update where canNavigateOnMesh is false clears it.
    /// </summary>
    private bool startCountdown;

    /// <summary>
    /// When this is true, the next Update calls NavigateonNavMesh, which clears it again. Each
    /// request therefore advances the war zone exactly once.
    /// </summary>
    public static bool canNavigateOnMesh;

    private CameraController cameraController;

    private InGameController inGameController;

    /// <summary>
    /// Seconds the stick must be held forward while in cover before the player leaves cover and the
    /// nearby cover colliders are disabled.
    /// </summary>
    public float vaultFromCoverTime;

    /// <summary>
    /// Accumulates forward-hold time while the cover ability has animator control. It resets after
    /// a vault or when the ability loses control, not when the stick is released.
    /// </summary>
    private float vaultFromCoverCurrentTime;

    /// <summary>
    /// Seconds since the centre ray last hit an enemy. Once it passes 0.25 s, TargetingEnemy drops
    /// aim, zoom and the targeting flags.
    /// </summary>
    private float enemyTargetedTime;

    /// <summary>
    /// Read every Update: a zero axisValue on both axes counts as the stick being at rest for
    /// auto-cover, and axisY.axisSpeedValue drives leaving cover.
    /// </summary>
    private ETCJoystick joystick;

    private ETCTouchPad touchPad;

    public ShootableWeapon primaryWeapon;

    public ShootableWeapon secondaryWeapon;

    private Animator anim;

    public Opsive.ThirdPersonController.Inventory inventory;

    /// <summary>
    /// Countdown to the next minigun shot. It starts at 0.3 s and is put back to 0.3 whenever
    /// neither weapon is targeting.
    /// </summary>
    private float minigunWaitTime = 0.3f;

    /// <summary>
    /// Seconds of continuous primary fire allowed for Player3 before its beam switches off. Start
    /// reads it from config at the primary weapon level.
    /// </summary>
    private float mark3Overheat;

    /// <summary>
    /// Player3's primary firing clock. It keeps its value when targeting stops and only returns to
    /// 0 once it passes mark3Overheat plus 3 s.
    /// </summary>
    private float currentShootingTime;

    /// <summary>
    /// AimIK of whichever secondary weapon is equipped. While targeting it is enabled and aimed at
    /// the enemy root; otherwise it is disabled and pointed at the player.
    /// </summary>
    private AimIK sniperAimIK;

    /// <summary>
    /// True on frames where the centre ray hits an Enemy-tagged collider. It blocks auto-cover and
    /// spins the minigun barrel.
    /// </summary>
    private bool isTargeting;

    /// <summary>
    /// Tracks whether the player is inside a CoverZone trigger: set on enter, cleared on exit.
    /// </summary>
    private bool canCover;

    /// <summary>
    /// Set by CanShootPrimary and cleared by ResetShootingPermission once the target has been lost
    /// for more than 0.25 s.
    /// </summary>
    private bool canShootPrimary;

    /// <summary>
    /// While true, projectile hits still spawn their effect and are deactivated, but deal no
    /// damage.
    /// </summary>
    public bool inTransition;

    /// <summary>
    /// Shots fired in the current minigun burst, used to shorten the delay between shots. Reset to
    /// 0 when targeting stops.
    /// </summary>
    private int minigunCurrentShot;

    /// <summary>
    /// For characters other than Player1, true from the start of the special ability until 1.5 s
    /// after its last bullet. Shooting won't fire the primary while it is set.
    /// </summary>
    private bool isInSpecial;

    /// <summary>
    /// Disables every collider on this GameObject itself; colliders on child objects are left as
    /// they are.
    /// </summary>
    public void DisableAllColliders()
    {
        foreach (Collider collider in GetComponents<Collider>())
        {
            collider.enabled = false;
        }
    }

    /// <summary>
    /// Resolves scene objects by exact name and tag. If one is missing, GetComponent is called on
    /// null and Awake throws, leaving these fields unset for Update.
    /// </summary>
    private void Awake()
    {
        joystick = GameObject.Find("New Joystick").GetComponent<ETCJoystick>();
        touchPad = GameObject.Find("New TouchPad").GetComponent<ETCTouchPad>();
        inGameController = GameObject.Find("InGame").GetComponent<InGameController>();
        targetImage = GameObject.FindGameObjectWithTag("Target").GetComponent<UnityEngine.UI.Image>();
    }

    /// <summary>
    /// Order matters here: gameStatus, gameConfig, inventory, currentPlayer and playerProperties
    /// must all be read before SettingUpThePlayer, which indexes the config tables with them.
    /// </summary>
    private void Start()
    {
        AUXSummer.ShadowUtil.SetGlobalShadow(-0.75f, new Vector3(-80, 800, -200), 0.65f);

        gameStatus = GameController.current.GetGameStatus();

        Debug.Log("secondary weapon " + gameStatus.gameSaves.currentSecondaryWeapon.ToString());

        //When starting level the radar will always point to the player
        GameObject.Find("Radar").GetComponent<BinnacleScript>().player = this.transform;
        GameObject.Find("Radar").GetComponent<BinnacleScript>().playerCamera = Camera.main.transform;

        // The camera follows the player's first child transform, so that child must be the
        // intended anchor.
        cameraController = Camera.main.GetComponent<CameraController>();
        cameraController.Anchor = transform.GetChild(0);

        anim = GetComponent<Animator>();
        rigidBodyCharacterController = GetComponent<RigidbodyCharacterController>();

        // Static fields keep their values from earlier scenes, so Start resets them for this
        // player.
        PlayerControllerNew.canNavigateOnMesh = false;
        PlayerControllerNew.updateIK = true;

        playerDeath = false;

        gameConfig = GameController.current.GetGameConfig();

        inventory = GetComponent<Opsive.ThirdPersonController.Inventory>();

        currentPlayer = gameStatus.gameSaves.currentPlayer;

        playerProperties = gameStatus.gameSaves.playerProperties[currentPlayer];

        // The skin index is the saved skin level, so playerSkins needs an entry for every
        // reachable level. The hand weapon gets the same material.
        if (playerRenderer != null)
        {
            playerRenderer.material = playerSkins[playerProperties.currentSkin.level];
            handWeaponRenderer.material = playerSkins[playerProperties.currentSkin.level];
        }

        // A player who hasn't seen the tutorial starts with the special ready and its button
        // enabled, with no special power-up needed.
        if(!gameStatus.gameSaves.tutorialSeen)
        {
            this.specialReady = true;
            this.inGameController.specialButton.interactable = true;
        }

        SettingUpThePlayer();

        // Both jet arrays start hidden; null entries are skipped. Only ActivateThrusters, called
        // for a non-Player1 special, shows them again.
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

        // Only Player3 uses an overheat limit, indexed by its saved primary weapon level.
        if (gameStatus.gameSaves.currentPlayer == (int)Player.Player3)
        {
            this.mark3Overheat = gameConfig.playerProperties[(int)Player.Player3].deffensiveProperties.primaryWeaponProperties.overheatTime[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level];
        }

        // Any enemy death clears the targeting flags if that enemy was the current target.
        // OnDestroy removes the handler so the static event stops calling this instance.
        GenericEnemy.onEnemyDeath += DisableTargeting;
    }

    /// <summary>
    /// Invoked 0.1 s after setup. It tops up the secondary's ammo by maxAmmo minus the clip already
    /// given in SettingUpThePlayer. For example, maxAmmo 60 and clip 12 adds 48, so the two pickups
    /// request 60 in total. If the saved secondary matches no case, nothing is added.
    /// </summary>
    private void GetInitialAmmo()
    {
        switch (gameStatus.gameSaves.currentSecondaryWeapon)
        {
            case (int)ShootingWeaponType.Gun:
                this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(704586128, (this.gameConfig.offensiveProperties.secondaryWeaponProperties.maxAmmo[gameStatus.gameSaves.currentGunWeapon.level] - this.gameConfig.offensiveProperties.secondaryWeaponProperties.ammo[gameStatus.gameSaves.currentGunWeapon.level]), false, false);
                break;
            case (int)ShootingWeaponType.Minigun:
                this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(704586128, (this.gameConfig.offensiveProperties.minigunWeaponProperties.maxAmmo[gameStatus.gameSaves.currentMinigunWeapon.level] - this.gameConfig.offensiveProperties.minigunWeaponProperties.ammo[gameStatus.gameSaves.currentMinigunWeapon.level]), false, false);
                break;
            case (int)ShootingWeaponType.Sniper:
                this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(704586128, (this.gameConfig.offensiveProperties.sniperWeaponProperties.maxAmmo[gameStatus.gameSaves.currentSniperWeapon.level] - this.gameConfig.offensiveProperties.sniperWeaponProperties.ammo[gameStatus.gameSaves.currentSniperWeapon.level]), false, false);
                break;
        }
    }

    /// <summary>
    /// Equips the weapons and applies upgrade values from gameConfig at the saved levels, then
    /// publishes life, reload and ammo values through the events. The secondary switch must run
    /// first, because UpgradeSecondaryWeapon, the minigun barrel lookup and the AimIK lookup all
    /// dereference secondaryWeapon.
    /// </summary>
    private void SettingUpThePlayer()
    {
        // The primary is the item currently held whose type matches the first default-loadout
        // entry. Its hitscan damage comes from the config table at the saved primary level.
        primaryWeapon = inventory.GetCurrentItem(inventory.DefaultLoadout[0].ItemType.GetType()).gameObject.GetComponent<ShootableWeapon>();
        primaryWeapon.m_HitscanDamageAmount = gameConfig.playerProperties[gameStatus.gameSaves.currentPlayer].deffensiveProperties.primaryWeaponProperties.damage[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level];

        switch (gameStatus.gameSaves.currentSecondaryWeapon)
        {
            case (int)ShootingWeaponType.Gun:
                // Each case picks up its weapon item, then item 704586128 with a count from that
                // weapon's ammo table, and sets clip size and damage from the same table at the
                // saved weapon level.
                this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(1585820190, 1, false, true); //m92beretta
                this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(704586128, this.gameConfig.offensiveProperties.secondaryWeaponProperties.ammo[gameStatus.gameSaves.currentGunWeapon.level], false, false);
                // The weapon is read from the first child of secondayItemGameObject after the
                // pickup, so that child must hold the ShootableWeapon for the chosen secondary.
                secondaryWeapon = secondayItemGameObject.transform.GetChild(0).GetComponent<ShootableWeapon>();
                secondaryWeapon.m_ClipSize = gameConfig.offensiveProperties.secondaryWeaponProperties.ammo[gameStatus.gameSaves.currentGunWeapon.level];
                secondaryWeapon.m_HitscanDamageAmount = gameConfig.offensiveProperties.secondaryWeaponProperties.damage[gameStatus.gameSaves.currentGunWeapon.level];
                break;
            case (int)ShootingWeaponType.Minigun:
                this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(279059032, 1, false, true); //Minigun
                this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(704586128, this.gameConfig.offensiveProperties.minigunWeaponProperties.ammo[gameStatus.gameSaves.currentMinigunWeapon.level], false, false);
                Debug.Log("gloante secundara: " + gameConfig.offensiveProperties.minigunWeaponProperties.ammo[gameStatus.gameSaves.currentMinigunWeapon.level]);
                secondaryWeapon = secondayItemGameObject.transform.GetChild(0).GetComponent<ShootableWeapon>();
                secondaryWeapon.m_ClipSize = gameConfig.offensiveProperties.minigunWeaponProperties.ammo[gameStatus.gameSaves.currentMinigunWeapon.level];
                secondaryWeapon.m_HitscanDamageAmount = gameConfig.offensiveProperties.minigunWeaponProperties.damage[gameStatus.gameSaves.currentMinigunWeapon.level];
                break;
            case (int)ShootingWeaponType.Sniper:
                this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(196320648, 1, false, true); //Sniper
                this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(704586128, this.gameConfig.offensiveProperties.sniperWeaponProperties.ammo[gameStatus.gameSaves.currentSniperWeapon.level], false, false);
                Debug.Log("gloante secundara: " + gameConfig.offensiveProperties.minigunWeaponProperties.ammo[gameStatus.gameSaves.currentMinigunWeapon.level]);
                secondaryWeapon = secondayItemGameObject.transform.GetChild(0).GetComponent<ShootableWeapon>();
                secondaryWeapon.m_ClipSize = gameConfig.offensiveProperties.sniperWeaponProperties.ammo[gameStatus.gameSaves.currentSniperWeapon.level];
                secondaryWeapon.m_HitscanDamageAmount = gameConfig.offensiveProperties.sniperWeaponProperties.damage[gameStatus.gameSaves.currentSniperWeapon.level];
                break;
        }

        // GetInitialAmmo runs 0.1 s later, after the clip pickup above, and adds the remainder up
        // to maxAmmo.
        Invoke("GetInitialAmmo", 0.1f);

        UpgradePrimaryWeapon();
        UpgradeSecondaryWeapon();
        UpgradeSpecialWeapon();
        // UpgradeLife sets life and initialLife, which the maxLife assignment and the life event
        // below read.
        UpgradeLife();

        if (gameStatus.gameSaves.currentSecondaryWeapon == (int)ShootingWeaponType.Minigun)
        {
            // Fixed child path into the minigun model. Update rotates this object while targeting,
            // so any change to the model's hierarchy breaks this lookup.
            this.minigunBarrel = secondaryWeapon.transform.GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(1).gameObject;
        }

        // AimIK is fetched for every secondary type, and the next line dereferences it straight
        // away.
        this.sniperAimIK = secondaryWeapon.gameObject.GetComponent<AimIK>();
        this.sniperAimIK.enabled = false;

        if (dustParticle != null)
        {
            dustParticle.SetActive(false);
        }

        // maxLife is static on InGameController, so its scale is set from this player's upgraded
        // life.
        InGameController.maxLife = playerFightingProperties.life;
        TriggerLifeChangedEvent(playerFightingProperties.life);

        //Primary weapon
        if (playerFightingProperties.primaryWeaponProperties.shootFromStart)
        {
            // Weapons allowed to shoot from start report a reload value of 0 at once. The other
            // branches only clear the flags, except for the special.
            playerFightingProperties.readyForShootingPrimaryWeapon = true;
            playerFightingProperties.coolDownPrimaryWeapon = 0;
            TriggerReloadingPrimaryWeaponEvent(0);
        }
        else
        {
            playerFightingProperties.readyForShootingPrimaryWeapon = false;
            playerFightingProperties.coolDownPrimaryWeapon = 0;
        }

        //Secondary weapon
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
        }


        //Special weapon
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
            // Runs a full reload, so the special becomes ready only after reloadingTime seconds.
            // Primary and secondary have no such coroutine here.
            StartCoroutine(ReloadingSpecialWeapon());
        }

        // Clip size, then the secondary's clip and max ammo, all taken after the Upgrade calls
        // above.
        TriggerReloadingPrimaryWeaponUpdateTextEvent(playerFightingProperties.primaryWeaponProperties.ammo);
        TriggerReloadingSecondaryWeaponUpdateTextEvent(playerFightingProperties.secondaryWeaponProperties.ammo);
        TriggerMaxAmmoSecondaryWeaponUpdateTextEvent(playerFightingProperties.secondaryWeaponProperties.maxAmmo);
    }

    /// <summary>
    /// Switches off the secondary and default camera states and switches CoverLeftState on.
    /// FixedUpdate schedules it with a 0.5 s delay.
    /// </summary>
    private void ActivateCoverState()
    {
        cameraController.ChangeState("SecondaryState", false);
        cameraController.ChangeState("Default", false);
        cameraController.ChangeState("CoverLeftState", true); 
    }

    private void ActivateSecondaryState()
    {
        cameraController.ChangeState("SecondaryState", true);
    }

    private void ActivatePrimaryState()
    {
        cameraController.ChangeState("SecondaryState", true);
    }

    /// <summary>
    /// While the ability at index 1 is active, every physics step schedules another
    /// ActivateCoverState 0.5 s out, so several calls can be pending. When the ability isn't
    /// active, CoverLeftState turns off at once, but calls already scheduled still run afterwards.
    /// </summary>
    void FixedUpdate()
    {
        if(rigidBodyCharacterController.Abilities[1].IsActive)
        {
            Invoke("ActivateCoverState", 0.5f);
        }
        else
        {
            cameraController.ChangeState("CoverLeftState", false);
        }
    }

    /// <summary>
    /// Writes the same Horizontal Input value four times, 0.05 s apart. Over about 0.15 s, any
    /// other write to that animator float is overwritten again.
    /// </summary>
    private IEnumerator SetInput(float input)
    {
        anim.SetFloat("Horizontal Input", input);

        yield return new WaitForSeconds(0.05f);

        anim.SetFloat("Horizontal Input", input);

        yield return new WaitForSeconds(0.05f);

        anim.SetFloat("Horizontal Input", input);

        yield return new WaitForSeconds(0.05f);

        anim.SetFloat("Horizontal Input", input);
    }

    /// <summary>
    /// Reads the cross-platform axes, toggles the dust particle by height, and caps input speed
    /// beyond the play-area limits. It then pushes the rigidbody with a force in the player's local
    /// frame.
    /// </summary>
    private void PlayerMoving()
    {
        float hmov = CrossPlatformInputManager.GetAxis("Horizontal");
        float vmov = CrossPlatformInputManager.GetAxis("Vertical");

        Vector3 movement = Vector3.zero;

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

        // Past the left limit, leftward input stronger than the max speed is clamped. For example,
        // with limit 5 and max speed 0.5, x = -6 turns hmov -1 into -0.5, while at x = -3 it stays
        // -1. Weaker input and movement back toward the centre are left alone.
        if (hmov <= 0.0f)
        {
            if (transform.position.x < -playerFightingProperties.horizontalSlowDownLimit && hmov <= (-playerFightingProperties.horizontalSlowDownMaxSpeed))
            {
                hmov = -playerFightingProperties.horizontalSlowDownMaxSpeed;
            }
        }
        else
        {
            if (transform.position.x > playerFightingProperties.horizontalSlowDownLimit && hmov >= playerFightingProperties.horizontalSlowDownMaxSpeed)
            {
                hmov = playerFightingProperties.horizontalSlowDownMaxSpeed;
            }
        }

        if (vmov <= 0.0f)
        {
            // Same rule forward and back, with the vertical limit and max speed.
            if (transform.position.z < -playerFightingProperties.verticalSlowDownLimit && vmov <= -playerFightingProperties.verticalSlowDownMaxSpeed)
            {
                vmov = -playerFightingProperties.verticalSlowDownMaxSpeed;
            }
        }
        else
        {
            if (transform.position.z > playerFightingProperties.verticalSlowDownLimit && vmov >= playerFightingProperties.verticalSlowDownMaxSpeed)
            {
                vmov = playerFightingProperties.verticalSlowDownMaxSpeed;
            }
        }

        // The force isn't scaled by time. For example, hmov 0.5, vmov 0 and moveForce 20 give a
        // force of 10 along transform.right.
        movement = (transform.right * hmov +
                   transform.forward * vmov) * playerFightingProperties.moveForce;

        playerRigidbody.AddForce(movement);
    }

    /// <summary>
    /// Spawns the explosion at the player's position, marks death, and hides the player and its
    /// colliders. It then schedules PlayerKill 2 s later and stops every coroutine on this
    /// component.
    /// </summary>
    private void ExplodePlayer()
    {
        GameObject explodeInstance = Instantiate(explodeParticle) as GameObject;
        explodeInstance.transform.position = transform.position;
        explodeInstance.transform.rotation = Quaternion.identity;

        playerDeath = true;

        gameObject.SetActive(false);

        DisableAllColliders();

        Invoke("PlayerKill", 2.0f);

        StopShooting();
    }

    /// <summary>
    /// Tags are checked in separate ifs; a collider has one tag, so at most one block runs per
    /// contact.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        // Only Projectile-tagged objects hurt the player. The special weapon's bullets are
        // retagged ProjectilePlayer, so they don't match here.
        if (col.tag == "Projectile")
        {
            GenericProjectile genericProjectile = col.gameObject.GetComponent<GenericProjectile>();

            // During a transition the hit still spawns its effect and the projectile is still
            // deactivated, but no damage is dealt.
            if (!inTransition)
                TakeDamage(genericProjectile.damage);

            Debug.Log("damage: " + genericProjectile.damage.ToString() + " object name: " + col.gameObject.name.ToString());

            // The pooled effect takes the projectile's position and rotation, then the projectile
            // object is deactivated.
            GameObject effectInstance = PoolingController.current.GetEffectObject(genericProjectile.effect);
            EffectProperty effectProperty = effectInstance.GetComponent<EffectProperty>();

            effectInstance.transform.position = col.transform.position;
            effectInstance.transform.eulerAngles = col.transform.eulerAngles;
            effectInstance.SetActive(true);

            col.gameObject.SetActive(false);
        }

        // The health pickup's trigger is a child object. Its parent is hidden, life is refilled to
        // initialLife, and the parent's AudioSource plays.
        if (col.tag == "PowerUpHealth")
        {
            col.transform.parent.gameObject.SetActive(false);
            GiveHealthFromPowerUp();

            col.transform.parent.GetComponent<AudioSource>().Play();
        }

        // Adds one clip's worth for the current secondary, using the same item ID and tables as
        // setup. The pickup object itself is not hidden here.
        if (col.tag == "PowerUpAmmo")
        {
            switch (gameStatus.gameSaves.currentSecondaryWeapon)
            {
                case (int)ShootingWeaponType.Gun:
                    this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(704586128, this.gameConfig.offensiveProperties.secondaryWeaponProperties.ammo[gameStatus.gameSaves.currentGunWeapon.level], false, false);
                    break;
                case (int)ShootingWeaponType.Minigun:
                    this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(704586128, this.gameConfig.offensiveProperties.minigunWeaponProperties.ammo[gameStatus.gameSaves.currentMinigunWeapon.level], false, false);
                    break;
                case (int)ShootingWeaponType.Sniper:
                    this.GetComponent<Opsive.ThirdPersonController.Inventory>().PickupItem(704586128, this.gameConfig.offensiveProperties.sniperWeaponProperties.ammo[gameStatus.gameSaves.currentSniperWeapon.level], false, false);
                    break;
            }

            col.gameObject.GetComponent<AudioSource>().Play();
        }

        // Enables the special and its button. While the tutorial is unseen, it also advances the
        // tutorial step.
        if(col.tag == "PowerUpSpecial")
        {
            col.gameObject.GetComponent<AudioSource>().Play();

            if (!gameStatus.gameSaves.tutorialSeen)
            {
                this.inGameController.ShowTutorialNextStep();
            }

            col.transform.parent.gameObject.SetActive(false);
            this.specialReady = true;
            this.inGameController.specialButton.interactable = true;
        }

        if(col.tag == "CoverZone")
        {
            canCover = true;
        }

        // Tutorial marker: it hides itself and the named tutorial trigger, then advances the
        // tutorial. GameObject.Find only returns active objects, so that trigger must still be
        // active at this point.
        if(col.tag == "CoverArrow")
        {
            col.gameObject.SetActive(false);
            GameObject.Find("TriggerGetBackToFightTutorial").SetActive(false);
            inGameController.ShowTutorialNextStep();
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.tag == "CoverZone")
        {
            canCover = false;
        }
    }

    /// <summary>
    /// Shows every non-null entry of both jet arrays; DeActivateThrusters hides the same entries.
    /// </summary>
    private void ActivateThrusters()
    {
        if (jetsHolder.Length > 0)
        {
            for (int i = 0; i < jetsHolder.Length; i++)
            {
                if (jetsHolder[i] != null)
                {
                    jetsHolder[i].SetActive(true);
                }
            }
        }

        if (specialJetsHolder.Length > 0)
        {
            for (int i = 0; i < specialJetsHolder.Length; i++)
            {
                if (specialJetsHolder[i] != null)
                {
                    specialJetsHolder[i].SetActive(true);
                }
            }
        }
    }

    private void DeActivateThrusters()
    {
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
    }

    /// <summary>
    /// Refills life to full rather than adding an amount, and sets timeScale back to 1, undoing the
    /// low-life slow motion from TakeDamage.
    /// </summary>
    private void GiveHealthFromPowerUp()
    {
        playerFightingProperties.life = initialLife;
        TriggerLifeChangedEvent(playerFightingProperties.life);
        Time.timeScale = 1;
    }

    private void GiveAmmoFromPowerUp()
    {

    }

    private void GiveSpecialFromPowerUp()
    {

    }

    /// <summary>
    /// Shakes the camera in proportion to damage, lowers life and reports it, slows time below 10%
    /// of initialLife, and explodes the player at 0 or less. For example, 30 damage gives a shake
    /// magnitude of 2; with initialLife 200, any life below 20 sets timeScale to 0.9.
    /// </summary>
    private void TakeDamage(float value)
    {

        // Hits that arrive after life has gone below zero are ignored.
        if (playerFightingProperties.life < 0)
        {
            return;
        }

        cameraController.shakeTime = 0.05f;
        cameraController.magnitude = value / 15;
            

        playerFightingProperties.life -= value;
        TriggerLifeChangedEvent(playerFightingProperties.life);

        if (playerFightingProperties.life < (initialLife / 10))
        {
            Time.timeScale = 0.9f;
        }

        if (playerFightingProperties.life <= 0)
        {
            ExplodePlayer();
        }
    }

    /// <summary>
    /// Runs through Invoke 2 s after ExplodePlayer. It raises the death event and restores normal
    /// time.
    /// </summary>
    private void PlayerKill()
    {
        playerDeath = true;
        Debug.Log("trigger death");
        TriggerPlayerDeathEvent();
        Time.timeScale = 1;
    }

    /// <summary>
    /// Clears the flag first, so one request advances the static currentWarZone by exactly one and
    /// spawns one wave.
    /// </summary>
    private void NavigateonNavMesh()
    {
        canNavigateOnMesh = false;

        LevelController.currentWarZone += 1;

        WavesController.TriggerSpawningNextWaveEvent();

        ActivateNewPlayerLimits();
    }

    /// <summary>
    /// Counts 1.5 s of frame time and then ends.
    /// </summary>
    private IEnumerator StartCheckTheRemainingDistance()
    {
        float elapsedTime = 0;

        while (elapsedTime < 1.5f)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    private void ActivateNewPlayerLimits()
    {
    }

    void Update()
    {
        // Spins the minigun barrel at 200 degrees per second about its local forward axis while an
        // enemy is under the reticle.
        if (isTargeting && this.gameStatus.gameSaves.currentSecondaryWeapon == (int)ShootingWeaponType.Minigun)
        {
            this.minigunBarrel.transform.Rotate(Vector3.forward, 200 * Time.deltaTime);
        }

        // With the stick at rest and no target, any collider on layer 26 within 1 unit starts the
        // ability at index 1. Any stick input or a target stops that ability and turns
        // CoverLeftState off.
        if (joystick.axisX.axisValue == 0 && joystick.axisY.axisValue == 0 && !isTargeting)
        {
            Collider[] cols = Physics.OverlapSphere(transform.position, 1f);
            foreach (Collider col in cols)
            {
                if (col.gameObject.layer == 26)
                {
                    Debug.Log("Cover");

                    rigidBodyCharacterController.TryStartAbility(rigidBodyCharacterController.Abilities[1]);
                }
            }
        }
        else
        {
            cameraController.ChangeState("CoverLeftState", false);

            rigidBodyCharacterController.Abilities[1].StopAbility();

        }

        // Targeting and shooting run only outside navigation. Shooting runs whenever a target has
        // been set; once the targeting flags are cleared it takes its stop branch.
        if (!PlayerControllerNew.canNavigateOnMesh)
        {
            startCountdown = false;

            TargetingEnemy();

            if (playerFightingProperties.primarySelected && !playerDeath)
            {
                PlayerControllerNew.updateIK = true;
            }
            else
            {
                PlayerControllerNew.updateIK = false;
            }

            if (playerFightingProperties.target != null)
            {
                Shooting();
            }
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

        // While the cover ability has animator control, the player leaves cover in two ways: by
        // holding the stick forward past 0.15 for vaultFromCoverTime, or at once by pulling it
        // back past -0.05. Either way, Cover-tagged box colliders within 3 units are turned off
        // for 1 s each.
        if (rigidBodyCharacterController.Abilities[1].HasAnimatorControl()) 
        {
            if (joystick.axisY.axisSpeedValue > 0.15f)
            {
                vaultFromCoverCurrentTime += Time.deltaTime;
                if (vaultFromCoverCurrentTime >= vaultFromCoverTime)
                {
                    rigidBodyCharacterController.TryStopAbility(rigidBodyCharacterController.Abilities[1]);
                    vaultFromCoverCurrentTime = 0;

                    Collider[] cols = Physics.OverlapSphere(transform.position, 3f);
                    foreach (Collider col in cols)
                    {
                        if (col.gameObject.tag == "Cover")
                        {
                            StartCoroutine(DisableCoverFromObstacle(col.GetComponent<BoxCollider>()));
                        }
                    }
                }
            }

            if (joystick.axisY.axisSpeedValue < -0.05f)
            {
                rigidBodyCharacterController.TryStopAbility(rigidBodyCharacterController.Abilities[1]);

                Collider[] cols = Physics.OverlapSphere(transform.position, 3f);
                foreach (Collider col in cols)
                {
                    if (col.gameObject.tag == "Cover")
                    {
                        StartCoroutine(DisableCoverFromObstacle(col.GetComponent<BoxCollider>()));
                    }
                }
            }
        }
        else
        {
            vaultFromCoverCurrentTime = 0;
        }
    }

    /// <summary>
    /// Every Cover-tagged object must carry a BoxCollider, since the collider is used here without
    /// a null check.
    /// </summary>
    private IEnumerator DisableCoverFromObstacle(BoxCollider collider)
    {
        collider.enabled = false;

        yield return new WaitForSeconds(1);

        collider.enabled = true;
    }

    /// <summary>
    /// Fires the special when the input's special flag is set; FireSpecialWeapon applies its own
    /// readiness checks.
    /// </summary>
    private void FireWithSpecialWeapon(UserInput userInput)
    {
        if (userInput.special)
        {
            FireSpecialWeapon();
        }
    }

    /// <summary>
    /// Example: starting from an untagged Arm under Body(Enemy) under Root(Enemy), Arm is skipped
    /// and Body's parent is still tagged, so Root is returned. An untagged chain with no tagged
    /// ancestor returns null.
    /// </summary>
    public static GameObject FindParentWithTag(GameObject childObject, string tag)
    {
        Transform t = childObject.transform;
        bool hasTag = false;

        // Walks up from the child and returns the first tagged transform whose parent is not
        // tagged, or that is the root, which is the top of the first tagged run. Returns null
        // when nothing qualifies, and the callers below dereference the result directly.
        while (t != null)
        {
            if (t.tag == tag)
                hasTag = true;
            else
                hasTag = false;

            if (hasTag && (t.parent == null || t.parent.tag != tag))
            {
                Debug.Log(t.gameObject.ToString() + "parinte");
                return t.gameObject; // Found the parent with the tag you're looking for
            }
            t = t.parent;
        }

        return null; // Could not find a parent with given tag.
    }

    /// <summary>
    /// Casts from the viewport centre against the fighting layer mask. An Enemy hit locks on at
    /// once; losing it waits 0.25 s before releasing aim, zoom and camera state. If the ray hits
    /// nothing at all, neither branch runs and the previous state is kept.
    /// </summary>
    private void TargetingEnemy()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, playerFightingProperties.layerMask))
        {
            if(hit.collider.gameObject.tag == "Enemy")
            {
                isTargeting = true;

                enemyTargetedTime = 0f;

                rigidBodyCharacterController.Aim = true;

                this.cameraController.ChangeState("Zoom", true);

                // Tutorial step 2 advances once the first kill has happened and the player aims at
                // an enemy that is still alive.
                if (this.inGameController.tutorialStep == 2 && InGameController.enemyKills == 1 &&
                    !PlayerControllerNew.FindParentWithTag(hit.collider.gameObject, "Enemy").GetComponent<GenericEnemy>().death)
                {
                    this.inGameController.ShowTutorialNextStep();
                    GameObject.Find("TriggerGetBackToFightTutorial2").SetActive(false);
                }


                this.sniperAimIK.enabled = true;

                if (this.sniperAimIK != null)
                {
                    this.sniperAimIK.solver.target = PlayerControllerNew.FindParentWithTag(hit.collider.gameObject, "Enemy").transform;
                }
                
                // Targets the GenericEnemy on the top of the Enemy-tagged hierarchy, not the
                // collider that was hit.
                Targeting(PlayerControllerNew.FindParentWithTag(hit.collider.gameObject, "Enemy").GetComponent<GenericEnemy>());

                targetImage.color = new Color32(234, 47, 47, 255);
            }
            else
            {
                enemyTargetedTime += Time.deltaTime;

                isTargeting = false;

                this.sniperAimIK.enabled = false;

                if (this.sniperAimIK != null)
                {
                    this.sniperAimIK.solver.target = this.transform;
                }

                // Aim is released only after more than 0.25 s in a row without an enemy hit; each
                // enemy hit resets the timer to 0.
                if (enemyTargetedTime > 0.25f)
                {
                    ResetShootingPermission();

                    targetImage.color = new Color32(255, 255, 255, 255);


                    rigidBodyCharacterController.Aim = false;

                    this.cameraController.ChangeState("Zoom", false);

                    // Restores the camera state for the selected weapon: SecondaryState when the
                    // secondary is selected, otherwise Default.
                    if (playerFightingProperties.secondarySelected)
                    {
                        cameraController.ChangeState("Default", false);

                        cameraController.ChangeState("SecondaryState", true);
                    }
                    else
                    {
                        cameraController.ChangeState("SecondaryState", false);

                        cameraController.ChangeState("Default", true);
                    }

                    // Passing the current target always matches, so this clears both targeting
                    // flags; the target reference itself stays set.
                    DisableTargeting(playerFightingProperties.target);
                }
            }
        }
    }

    /// <summary>
    /// Turns a fraction of the remaining angle on each call. For example, rotationSpeed 5 at 60 fps
    /// gives a Slerp factor of about 0.083.
    /// </summary>
    private void LookAtTarget()
    {
        Vector3 targetDir = playerFightingProperties.target.gameObject.transform.position - transform.position;

        Quaternion lookAt = Quaternion.LookRotation(targetDir);
        transform.rotation = Quaternion.Slerp(transform.rotation, lookAt, Time.deltaTime * playerFightingProperties.rotationSpeed);
    }

    /// <summary>
    /// Eases the local rotation back toward zero rotation at the same per-frame rate.
    /// </summary>
    private void ResetLookAtTarget()
    {
        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * playerFightingProperties.rotationSpeed);
    }

    private void CanShootPrimary()
    {
        canShootPrimary = true;
    }

    /// <summary>
    /// Handler for GenericEnemy.onEnemyDeath. Only the death of the current target clears the
    /// flags, so other kills leave the lock intact.
    /// </summary>
    private void DisableTargeting(GenericEnemy enemy)
    {
        if (enemy ==  playerFightingProperties.target)
        {
            playerFightingProperties.targetingPrimary = false;
            playerFightingProperties.targetingSecondary = false;
        }
    }

    private void ResetShootingPermission()
    {
        canShootPrimary = false;
    }

    IEnumerator ShootLaserWeapon()
    {
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Runs each frame a target exists. Primary targeting fires the primary, or drives the beam
    /// object for Player3. Secondary targeting fires the secondary, on a cadence for the minigun.
    /// With neither flag set, both weapons stop and the burst state resets.
    /// </summary>
    private void Shooting()
    {
        if (playerFightingProperties.targetingPrimary)
        {
            this.cameraController.ChangeState("CoverLeftState", false);

            // Player3's beam is the primary's first child. It shows while the clock is below
            // mark3Overheat, hides for the next 3 s, then the clock restarts. For example,
            // mark3Overheat 2 gives 2 s on and 3 s off, repeating while targeting.
            if (this.gameStatus.gameSaves.currentPlayer == (int)Player.Player3)
            {
				currentShootingTime += Time.deltaTime;

				if (currentShootingTime < mark3Overheat)
				{
					this.primaryWeapon.transform.GetChild(0).gameObject.SetActive(true);
				}
				else
				{
					this.primaryWeapon.transform.GetChild(0).gameObject.SetActive(false);

					if (currentShootingTime > mark3Overheat + 3)
					{
						currentShootingTime = 0;
					}
				}
			}
            else
            {
                // No primary fire during tutorial step 3 or while a special ability is running.
                if(inGameController.tutorialStep != 3 && !isInSpecial)
                    FirePrimaryWeapon();
            }
        }
        else if (playerFightingProperties.targetingSecondary)
        {
            if(gameStatus.gameSaves.currentSecondaryWeapon != (int)ShootingWeaponType.Minigun)
            {
                FireSecondaryWeapon();
            }
            else
            {
                // The first shot waits 0.3 s. After shot n below 5 the delay is 0.25 - 0.01n,
                // giving 0.24, 0.23, 0.22 and 0.21, then 0.2 s from the fifth shot on. At most one
                // shot fires per frame.
                minigunWaitTime -= Time.deltaTime;

                if(minigunWaitTime < 0)
                {
                    minigunCurrentShot++;

                    FireSecondaryWeapon();

                    if(minigunCurrentShot < 5)
                    {
                        minigunWaitTime = 0.25f - minigunCurrentShot * 0.01f;
                    }
                    else
                    {
                        minigunWaitTime = 0.2f;
                    }
                }
            }
        }
        else
        {
            // Reached once the targeting flags are cleared. It resets the burst, hides Player3's
            // beam and stops both weapons.
            minigunCurrentShot = 0;
            minigunWaitTime = 0.3f;
            primaryWeapon.transform.GetChild(0).gameObject.SetActive(false);
            primaryWeapon.TryStopUse();
            secondaryWeapon.TryStopUse();
        }
    }

    public void DeactivateAimIK()
    {
        if (this.sniperAimIK != null)
        {
            this.sniperAimIK.enabled = false;
        }
    }

    /// <summary>
    /// Keeps the old target when given null and records the target as lastTarget, then sets the
    /// flags from the selected weapon. If both weapons are selected the secondary wins, since it is
    /// checked last; if neither is, the flags stay as they were.
    /// </summary>
    private void Targeting(GenericEnemy enemy)
    {
        if (enemy != null)
        {
            playerFightingProperties.target = enemy;
        }

        playerFightingProperties.lastTarget = playerFightingProperties.target;

        if (playerFightingProperties.primarySelected)
        {
            playerFightingProperties.targetingPrimary = true;
            playerFightingProperties.targetingSecondary = false;
        }

        if (playerFightingProperties.secondarySelected)
        {
            playerFightingProperties.targetingSecondary = true;
            playerFightingProperties.targetingPrimary = false;
        }
    }

    private bool ReadyForShootingPrimaryWeapon()
    {
        return playerFightingProperties.readyForShootingPrimaryWeapon;
    }

    private bool ReadyForShootingSecondaryWeapon()
    {
        return playerFightingProperties.readyForShootingSecondaryWeapon;
    }

    private bool ReadyForShootingSpecialWeapon()
    {
        return playerFightingProperties.readyForShootingSpecialWeapon;
    }

    /// <summary>
    /// Counts a fired bullet only when the weapon accepted use.
    /// </summary>
    public void FirePrimaryWeapon()
    {
        if (primaryWeapon.CanUse())
        {
            primaryWeapon.TryUse();

            playerFightingProperties.primaryWeaponProperties.bulletFiered += 1;
        }
    }

    /// <summary>
    /// Clears readyForShootingSecondaryWeapon on each accepted shot; whether it can fire is decided
    /// by CanUse, not that flag.
    /// </summary>
    public void FireSecondaryWeapon()
    {
        if (secondaryWeapon.CanUse())
        {
            secondaryWeapon.TryUse();

            playerFightingProperties.readyForShootingSecondaryWeapon = false;
        }
    }

    /// <summary>
    /// Does nothing unless specialReady is set, and characters other than Player1 also can't start
    /// it while the cover ability has animator control. Otherwise it consumes the charge and
    /// disables the button before the volley coroutine starts.
    /// </summary>
    public void FireSpecialWeapon()
    {
        if(!this.specialReady || (this.rigidBodyCharacterController.Abilities[1].HasAnimatorControl() && 
            this.gameStatus.gameSaves.currentPlayer != (int) Player.Player1))
            return;

        playerFightingProperties.readyForShootingSpecialWeapon = false;
        StartCoroutine(StartShootingSpecialWeapon());

        this.inGameController.specialButton.interactable = false;
        this.specialReady = false;
    }

    /// <summary>
    /// Sets the button's exit trigger on three consecutive end-of-frames, then launches the
    /// special. Player1 spawns specialPlane 30 units overhead, facing the camera's yaw. Other
    /// characters show the thrusters, start the ability at index 4 and wait 1.5 s. Then ammo
    /// bullets fire, spaced by delayBetweenBullets; after 1.5 s more the special state is undone
    /// and the reload starts.
    /// </summary>
    private IEnumerator StartShootingSpecialWeapon()
    {
        yield return new WaitForEndOfFrame();

        this.inGameController.specialButton.GetComponent<Animator>().SetTrigger("exit");

        yield return new WaitForEndOfFrame();

        this.inGameController.specialButton.GetComponent<Animator>().SetTrigger("exit");

        yield return new WaitForEndOfFrame();

        this.inGameController.specialButton.GetComponent<Animator>().SetTrigger("exit");
        if(gameStatus.gameSaves.currentPlayer == (int)Player.Player1)
        {
            Debug.Log("angle: " + Camera.main.transform.rotation.eulerAngles.y);
            Instantiate(specialPlane, this.transform.position + new Vector3(0, 30, 0),
                Quaternion.Euler(0, Camera.main.transform.rotation.eulerAngles.y, 0));

            this.playerFightingProperties.specialWeaponProperties.audioSource.Play();
        }
        else
        {
            this.ActivateThrusters();

            this.rigidBodyCharacterController.TryStartAbility(rigidBodyCharacterController.Abilities[4]);

            this.isInSpecial = true;

            yield return new WaitForSeconds(1.5f);
        }

        // Bullet i homes on the i-th listed enemy when that many exist. With 6 bullets and 4
        // enemies, bullets 4 and 5 use the configured fallback target.
        for (int i = 0; i < this.playerFightingProperties.specialWeaponProperties.ammo; i++)
        {
            InstantiateBulletSpecialWeapon(i);

            this.playerFightingProperties.specialWeaponProperties.audioSource.Play();

            yield return new WaitForSeconds(this.playerFightingProperties.specialWeaponProperties.delayBetweenBullets);
        }

        yield return new WaitForSeconds(1.5f);

        isInSpecial = false;

        this.DeActivateThrusters();

        if (gameStatus.gameSaves.currentPlayer != (int)Player.Player1)
            rigidBodyCharacterController.TryStopAbility(rigidBodyCharacterController.Abilities[4]);

        // The reload runs as its own coroutine; StopShooting stops it along with everything else.
        StartCoroutine(ReloadingSpecialWeapon());
    }

    /// <summary>
    /// Stops every coroutine this component started, including the special volley, the special
    /// reload and the cover-collider timers.
    /// </summary>
    public void StopShooting()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Adds frame time until the cooldown reaches reloadingTime, reporting the remaining fraction
    /// each frame; reloadingTime 10 after 2.5 s reports 0.75. It then resets bulletFiered and the
    /// cooldown and marks the special ready. Scaled time is used, so the low-life slow motion makes
    /// the reload take longer.
    /// </summary>
    IEnumerator ReloadingSpecialWeapon()
    {
        while (playerFightingProperties.coolDownSpecialWeapon < playerFightingProperties.specialWeaponProperties.reloadingTime)
        {
            playerFightingProperties.coolDownSpecialWeapon += Time.deltaTime;
            TriggerReloadingSpecialWeaponEvent(1 - (playerFightingProperties.coolDownSpecialWeapon / playerFightingProperties.specialWeaponProperties.reloadingTime));
            yield return null;
        }

        //Reset there bullets fierd and time
        playerFightingProperties.specialWeaponProperties.bulletFiered = 0;
        playerFightingProperties.coolDownSpecialWeapon = 0;
        playerFightingProperties.readyForShootingSpecialWeapon = true;
    }

    /// <summary>
    /// Places a pooled shell at the chosen weapon's shell start point with a random rotation and
    /// 0.4 scale, then pushes it along that point's forward axis. Returns without effect when the
    /// pool gives nothing.
    /// </summary>
    private void InstantiateShell(bool primary)
    {
        GameObject shellInstance = PoolingController.current.GetShellObject();

        if(shellInstance == null)
        {
            return; 
        }

        if (primary)
        {
            shellInstance.transform.position = playerFightingProperties.primaryWeaponProperties.shellStartPosition.position;
        }
        else
        {
            shellInstance.transform.position = playerFightingProperties.secondaryWeaponProperties.shellStartPosition.position;
        }


        shellInstance.transform.rotation = UnityEngine.Random.rotation;
        shellInstance.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

        shellInstance.SetActive(true);

        Rigidbody rb = shellInstance.GetComponent<Rigidbody>();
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
    /// Sets up one pooled projectile at the special muzzle: tag, Bullet layer, damage, speed and
    /// homing target. Nothing is counted when the muzzle flash is unset or the pool is empty, so
    /// bulletFiered can fall behind the loop count.
    /// </summary>
    private void InstantiateBulletSpecialWeapon(int target)
    {
        if (playerFightingProperties.specialWeaponProperties.muzzleFlash == null)
        {
            return;
        }

        Debug.Log("instantiate1");

        GameObject bulletInstance = PoolingController.current.GetProjectileObject(playerFightingProperties.specialWeaponProperties.bulletProperties.projectileType);

        if (bulletInstance == null)
        {
            return;
        }

        Debug.Log("instantiate2");

        GenericProjectile genericProjectile = bulletInstance.GetComponent<GenericProjectile>();

        bulletInstance.transform.position = playerFightingProperties.specialWeaponProperties.muzzleFlash.transform.position;
        bulletInstance.transform.eulerAngles = playerFightingProperties.specialWeaponProperties.muzzleFlash.transform.eulerAngles;
        // Retagged so the player's own OnTriggerEnter, which reacts only to Projectile, doesn't
        // treat it as a hit.
        bulletInstance.tag = "ProjectilePlayer";
        bulletInstance.layer = LayerMask.NameToLayer("Bullet");
        genericProjectile.damage = playerFightingProperties.specialWeaponProperties.bulletProperties.damage;
        genericProjectile.speed = playerFightingProperties.specialWeaponProperties.bulletProperties.moveSpeed;

        if (WavesController.listOfEnemy.Count > target)
        {
            genericProjectile.target = WavesController.listOfEnemy[target].transform;
        }
        else
        {
            genericProjectile.target = playerFightingProperties.specialWeaponProperties.bulletProperties.target;
        }
        genericProjectile.followTarget = playerFightingProperties.specialWeaponProperties.bulletProperties.followTarget;

        bulletInstance.SetActive(true);

        playerFightingProperties.specialWeaponProperties.bulletFiered += 1;
        // Reports bulletFiered divided by ammo, then shows the muzzle flash.
        TriggerReloadingSpecialWeaponEvent(playerFightingProperties.specialWeaponProperties.bulletFiered / playerFightingProperties.specialWeaponProperties.ammo);
        playerFightingProperties.specialWeaponProperties.muzzleFlash.SetActive(true);
    }

    /// <summary>
    /// Hides the primary muzzle flash after the given delay; the two below do the same for the
    /// secondary and special.
    /// </summary>
    IEnumerator DisableMuzzleFlashPrimaryWeapon(float time)
    {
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

    /// <summary>
    /// Removes the static enemy-death handler added in Start.
    /// </summary>
    void OnDestroy()
    {
        GenericEnemy.onEnemyDeath -= DisableTargeting;
    }

    /// <summary>
    /// Copies clip size and bullet damage for the saved primary level. The config index uses
    /// currentPlayer, and the save index reads the same value from gameSaves.
    /// </summary>
    private void UpgradePrimaryWeapon()
    {
        playerFightingProperties.primaryWeaponProperties.ammo =
            gameConfig.playerProperties[currentPlayer].deffensiveProperties.primaryWeaponProperties.ammo[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level];

        playerFightingProperties.primaryWeaponProperties.bulletProperties.damage =
            gameConfig.playerProperties[currentPlayer].deffensiveProperties.primaryWeaponProperties.damage[gameStatus.gameSaves.playerProperties[gameStatus.gameSaves.currentPlayer].primaryWeaponLevel.level];
    }

    /// <summary>
    /// Chooses the config table by the equipped item's type name. A name other than the three
    /// checked leaves maxAmmo, reloadingTime, damage and initialMaxAmmo unchanged.
    /// </summary>
    private void UpgradeSecondaryWeapon()
    {
        if (secondaryWeapon.ItemType.name == "sniperWeapon")
        {
            playerFightingProperties.secondaryWeaponProperties.maxAmmo =
                gameConfig.offensiveProperties.sniperWeaponProperties.maxAmmo[gameStatus.gameSaves.currentSniperWeapon.level];

            playerFightingProperties.secondaryWeaponProperties.reloadingTime =
                gameConfig.offensiveProperties.sniperWeaponProperties.reloadingTime[gameStatus.gameSaves.currentSniperWeapon.level];

            playerFightingProperties.secondaryWeaponProperties.bulletProperties.damage =
            gameConfig.offensiveProperties.sniperWeaponProperties.damage[gameStatus.gameSaves.currentSniperWeapon.level];

            initialMaxAmmo = playerFightingProperties.secondaryWeaponProperties.maxAmmo;
        }

        if (secondaryWeapon.ItemType.name == "minigunWeapon")
        {
            playerFightingProperties.secondaryWeaponProperties.maxAmmo =
                gameConfig.offensiveProperties.minigunWeaponProperties.maxAmmo[gameStatus.gameSaves.currentMinigunWeapon.level];

            playerFightingProperties.secondaryWeaponProperties.reloadingTime =
                gameConfig.offensiveProperties.minigunWeaponProperties.reloadingTime[gameStatus.gameSaves.currentMinigunWeapon.level];

            playerFightingProperties.secondaryWeaponProperties.bulletProperties.damage =
            gameConfig.offensiveProperties.minigunWeaponProperties.damage[gameStatus.gameSaves.currentMinigunWeapon.level];

            initialMaxAmmo = playerFightingProperties.secondaryWeaponProperties.maxAmmo;
        }

        if (secondaryWeapon.ItemType.name == "secondaryWeapon")
        {
            playerFightingProperties.secondaryWeaponProperties.maxAmmo =
                gameConfig.offensiveProperties.secondaryWeaponProperties.maxAmmo[gameStatus.gameSaves.currentGunWeapon.level];

            playerFightingProperties.secondaryWeaponProperties.reloadingTime =
                gameConfig.offensiveProperties.secondaryWeaponProperties.reloadingTime[gameStatus.gameSaves.currentGunWeapon.level];

            playerFightingProperties.secondaryWeaponProperties.bulletProperties.damage =
                gameConfig.offensiveProperties.secondaryWeaponProperties.damage[gameStatus.gameSaves.currentGunWeapon.level];

            initialMaxAmmo = playerFightingProperties.secondaryWeaponProperties.maxAmmo;
        }
    }

    /// <summary>
    /// Reads the special's bullet count, reload time and damage at the saved special level. The
    /// bullet count is the loop length in StartShootingSpecialWeapon.
    /// </summary>
    private void UpgradeSpecialWeapon()
    {
        playerFightingProperties.specialWeaponProperties.ammo =
            gameConfig.playerProperties[currentPlayer].deffensiveProperties.specialWeaponProperties.ammo[playerProperties.specialWeaponLevel.level];

        playerFightingProperties.specialWeaponProperties.reloadingTime =
            gameConfig.playerProperties[currentPlayer].deffensiveProperties.specialWeaponProperties.reloadingTime[playerProperties.specialWeaponLevel.level];

        playerFightingProperties.specialWeaponProperties.bulletProperties.damage =
            gameConfig.playerProperties[currentPlayer].deffensiveProperties.specialWeaponProperties.damage[playerProperties.specialWeaponLevel.level];
    }

    /// <summary>
    /// Life comes from the suit table at the saved armor level. initialLife keeps that full value
    /// for power-ups and for the slow-motion threshold.
    /// </summary>
    private void UpgradeLife()
    {
        playerFightingProperties.life =
            gameConfig.playerProperties[currentPlayer].deffensiveProperties.suitProperties.life[gameStatus.gameSaves.playerProperties[currentPlayer].armorLevel.level];

        initialLife = playerFightingProperties.life;
    }

    /// <summary>
    /// Stops only the secondary weapon, so a running special volley or reload carries on.
    /// </summary>
    public void ReloadAfterAmmoReceived()
    {
        secondaryWeapon.TryStopUse();
    }

    #region Trigger Events
    /// <summary>
    /// Each Trigger method raises its event only when a handler is attached, since invoking a null
    /// delegate would throw.
    /// </summary>
    public static void TriggerLifeChangedEvent(float currentLife)
    {
        if (onLifeChanged != null)
        {
            onLifeChanged(currentLife);
        }
    }

    public static void TriggerPlayerDeathEvent()
    {
        if (onPlayerDeath != null)
        {
            onPlayerDeath();
        }
    }

    public static void TriggerCoinCollectEvent()
    {
        if (onCoinCollect != null)
        {
            onCoinCollect();
        }
    }

    public static void TriggerDistanceChangeddEvent(float currentDistance)
    {
        if (onDistanceChanged != null)
        {
            onDistanceChanged(currentDistance);
        }
    }

    public static void TriggerUseSpecialPowerEvent(float value)
    {
        if (onUseSpecialPower != null)
        {
            onUseSpecialPower(value);
        }
    }

    public static void TriggerSpecialButtonActiveEvent(bool value)
    {
        if (onSpecialButtonActive != null)
        {
            onSpecialButtonActive(value);
        }
    }

    public static void TriggerPlayerWinEvent()
    {
        if (onPlayerWin != null)
        {
            onPlayerWin();
        }
    }

    public static void TriggerReloadingPrimaryWeaponEvent(float value)
    {
        if (onReloadingPrimaryWeapon != null)
        {
            onReloadingPrimaryWeapon(value);
        }
    }

    public static void TriggerReloadingSecondaryWeaponEvent(float value)
    {
        if (onReloadingSecondaryWeapon != null)
        {
            onReloadingSecondaryWeapon(value);
        }
    }

    public static void TriggerReloadingSpecialWeaponEvent(float value)
    {
        if (onReloadingSpecialWeapon != null)
        {
            onReloadingSpecialWeapon(value);
        }
    }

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

    public static void TriggerMaxAmmoSecondaryWeaponUpdateTextEvent(int val)
    {
        if (onMaxAmmoSecondaryWeaponUpdateText != null)
        {
            onMaxAmmoSecondaryWeaponUpdateText(val);
        }
    }
    #endregion
}
