// The game scene, its prefabs and the popups, built in code as the scene and prefab files hold them.
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// The game scene is built in code. Serialized fields are filled by name through `Host.Set`, or
/// through `Kit.SetFields` for pairs of name and value.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// This id is shared by the three secondary weapons as their consumable type.
    /// </summary>
    public const int AmmoId = 704586128;
    private static readonly ConsumableItemType ammo = new ConsumableItemType("ammo", AmmoId);
    private static readonly ConsumableItemType primaryAmmo = new ConsumableItemType("primaryAmmo", 1);
    private static readonly PrimaryItemType primaryItem = new PrimaryItemType("primaryWeapon", 2);
    /// <summary>
    /// Order matters here: index i pairs with `clipSizes[i]`, so "secondaryWeapon" has a clip of
    /// 12, "minigunWeapon" 50 and "sniperWeapon" 5.
    /// </summary>
    private static readonly PrimaryItemType[] secondaryItems =
    {
        new PrimaryItemType("secondaryWeapon", 1585820190), new PrimaryItemType("minigunWeapon", 279059032),
        new PrimaryItemType("sniperWeapon", 196320648)
    };
    private static readonly int[] clipSizes = { 12, 50, 5 };

    public static void RegisterPopups()
    {
        // Each popup is a `GameObject` with a `CanvasGroup` and a child text. It is registered
        // under its enum text, which is also the name `Commands.Show` looks up for `ExitPopup`.
        foreach (PopupNames popup in new[] { PopupNames.ExitPopup, PopupNames.GameOverPopup })
        {
            GameObject go = Obj(popup.ToString());
            go.AddComponent<CanvasGroup>();
            // The child text is named after the popup, for example "ExitPopupText".
            Text(popup + "Text", go.transform, popup == PopupNames.ExitPopup ? "EXIT THE MISSION?" : "GAME OVER");
            Host.RegisterAsset(popup.ToString(), go);
        }
    }

    public static void Build()
    {
        // The HUD is built first because `BuildWaves` needs its controller.
        InGameController hud = BuildHud();

        GameObject cam = Obj("MainCamera", null, new Vector3(0, 2, -4));
        // The tag makes this the object `Camera.main` returns, which `Commands.Aim` turns.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraController>();
        cam.AddComponent<AmplifyColorEffect>();

        // There are two war zones; the second sits 40 units ahead on z. The same array goes to the
        // level and to `BuildWaves`, which parents spawn holders under each zone.
        Transform[] warZones = { Obj("WarZone0").transform, Obj("WarZone1", null, new Vector3(0, 0, 40)).transform };
        LevelController level = Add<LevelController>("LevelController");
        Host.Set(level, "warZones", warZones);
        // The three prefabs are suits 0 to 2, named "Player1" to "Player3".
        Host.Set(level, "playerPrefabs", new[] { PlayerPrefab(0), PlayerPrefab(1), PlayerPrefab(2) });

        BuildPool();
        BuildWaves(hud, warZones);
        BuildPickups();
    }

    private static InGameController BuildHud()
    {
        Transform canvas = Obj("Canvas").transform;
        // `Commands.Wait` finds the joystick by this exact name.
        Add<ETCJoystick>("New Joystick", canvas);
        Add<ETCTouchPad>("New TouchPad", canvas);
        // `Target` is created with a `RectTransform` from the start, placed under the canvas
        // without keeping world position, and tagged "Target".
        GameObject target = new GameObject("Target", typeof(RectTransform));
        target.transform.SetParent(canvas, false);
        target.tag = "Target";
        target.AddComponent<Image>();
        Add<BinnacleScript>("Radar", canvas);

        InGameController hud = Add<InGameController>("InGame", canvas);
        Transform h = hud.transform;
        hud.gameObject.AddComponent<CanvasGroup>();
        Button special = Add<Button>("specialButton", h);
        special.gameObject.AddComponent<Animator>();
        Image("specialIcon", special.transform);
        // Clicking the special button calls the HUD's `FireSpecialWeapon`.
        special.onClick.AddListener(hud.FireSpecialWeapon);
        hud.specialButton = special;
        hud.infoText = Text("infoText", h);
        hud.primaryWeaponImage = Image("primaryWeaponImage", h);
        hud.secondaryWeaponImage = Image("secondaryWeaponImage", h);
        // Each set has three blank sprites, named "special0" to "special2" and so on.
        hud.specialSprite = Blanks<Sprite>("special", 3);
        hud.primaryWeaponSprite = Blanks<Sprite>("primary", 3);
        hud.secondaryWeaponSprite = Blanks<Sprite>("secondary", 3);
        hud.lutGameOver = Blank<Texture>("LutGameOver");
        // The array alternates field names and values. Each value is created as the array is
        // built, so the children appear under the HUD in this order. The sliders here have a
        // maximum of 1.
        object[] fields =
        {
            "reloadPrimaryWeapon", Image("reloadPrimaryWeapon", h), "reloadSecondaryWeapon", Image("reloadSecondaryWeapon", h),
            "reloadSpecialWeapon", Slider("reloadSpecialWeapon", h, 1), "scoreText", Text("scoreText", h, "0"),
            "lifeBar", Image("lifeBar", h), "waveSlider", Slider("waveSlider", h, 1), "waveText", Text("waveText", h),
            "reloadingSpecialImage", Image("reloadingSpecialImage", h),
            "primaryWeaponBulletNumber", Text("primaryWeaponBulletNumber", h),
            "secondaryWeaponBulletNumber", Text("secondaryWeaponBulletNumber", h),
            "secondaryWeaponMaxBulletNumber", Text("secondaryWeaponMaxBulletNumber", h),
            "pausePanel", Panel("PausePopup", h, new Vector3(0, 600, 0)).gameObject,
            "panelGetBackToFight", Obj("panelGetBackToFight", h),
            "primaryWeaponObject", Obj("primaryWeaponObject", h), "secondaryWeaponObject", Obj("secondaryWeaponObject", h)
        };
        SetFields(hud, fields);
        // These two buttons get no click listeners.
        Button("PauseButton_InGame", h);
        Button("Next Item", h);
        Button("exitButton", h, hud.ShowExitPopup);

        GameObject popup = Obj("popupBetweenWaves", h);
        // The between-waves panel starts inactive.
        popup.SetActive(false);
        // `PopupBetweenWaves` is created with `new` and is not a component. It is stored in
        // `hud.popupBetweenWaves` after its fields are set, with a duration of 5.
        PopupBetweenWaves between = new PopupBetweenWaves();
        Host.Set(between, "panel", popup);
        Host.Set(between, "titleText", Text("titleText", popup.transform));
        Host.Set(between, "scoreNumberText", Text("scoreNumberText", popup.transform));
        Host.Set(between, "healthButton", Button("healthButton", popup.transform));
        Host.Set(between, "ammoButton", Button("ammoButton", popup.transform));
        Host.Set(between, "duration", 5f);
        Host.Set(between, "imageSlider", Image("imageSlider", popup.transform));
        hud.popupBetweenWaves = between;

        GameObject tutorial = Obj("tutorialPanel", h);
        Transform[] steps = new Transform[6];
        // The six steps are named "tutorialStep0" to "tutorialStep5" and read "TUTORIAL 1" to
        // "TUTORIAL 6".
        for (int i = 0; i < steps.Length; i++) steps[i] = Text("tutorialStep" + i, tutorial.transform, "TUTORIAL " + (i + 1)).transform;
        Button("nextStepButton", tutorial.transform, hud.ShowTutorialNextStep);
        Button("closeTutorialButton", tutorial.transform, hud.CloseTutorial);
        TutorialProperties tutorialProperties = new TutorialProperties();
        Host.Set(tutorialProperties, "tutorialPanel", tutorial);
        Host.Set(tutorialProperties, "tutorialSteps", steps);
        hud.tutorialProperties = tutorialProperties;
        return hud;
    }

    private static GameObject PlayerPrefab(int suit)
    {
        GameObject player = Obj("Player" + (suit + 1));
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        Transform p = player.transform;
        // The camera anchor sits at the same offset as the main camera, (0, 2, -4).
        Obj("CameraAnchor", p, new Vector3(0, 2, -4));

        // The primary weapon holds 30 rounds, fires every 0.1 s, and hits the Default and Enemy
        // layers.
        ShootableWeapon primary = Add<ShootableWeapon>("PrimaryWeapon", p, new Vector3(0.3f, 1.2f, 0.5f));
        primary.ItemType = primaryItem;
        primary.m_ConsumableItemType = primaryAmmo;
        primary.m_ClipSize = 30;
        primary.m_FireRate = 0.1f;
        primary.m_HitscanImpactLayers = LayerMask.GetMask("Default", "Enemy");
        Obj("Beam", primary.transform);

        // This holder is the hold transform of every secondary weapon and also the controller's
        // `secondayItemGameObject`.
        GameObject holder = Obj("SecondaryItems", p, new Vector3(0.4f, 1.8f, 0));
        Transform items = Obj("Items", p).transform;
        // Index 0 holds the primary weapon; indices 1 to 3 hold the secondary weapons in
        // `secondaryItems` order.
        Item[] carried = new Item[4];
        carried[0] = primary;
        for (int i = 0; i < 3; i++)
        {
            ShootableWeapon weapon = Add<ShootableWeapon>(secondaryItems[i].name, items);
            weapon.gameObject.SetActive(false);
            weapon.ItemType = secondaryItems[i];
            weapon.m_ConsumableItemType = ammo;
            weapon.m_ClipSize = clipSizes[i];
            weapon.m_FireRate = 0.3f;
            weapon.m_HitscanImpactLayers = LayerMask.GetMask("Default", "Enemy");
            Host.Set(weapon, "m_HoldTransform", holder.transform);
            weapon.gameObject.AddComponent<AimIK>();
            carried[i + 1] = weapon;
        }
        // `carried[2]` is the minigun. `Kit.Path` creates any missing children along the path
        // 0,1,0,0,0,1,1 and renames the end object. For example, the first step adds
        // "minigunWeapon_0" under the empty weapon.
        Path(carried[2].transform, 0, 1, 0, 0, 0, 1, 1).name = "MinigunBarrel";

        player.AddComponent<Animator>();
        Rigidbody body = player.AddComponent<Rigidbody>();
        // Gravity is off for the player's rigidbody.
        body.useGravity = false;
        // The player's box is a trigger, 1 by 2 by 1.
        Box(player, new Vector3(1, 2, 1), true);
        Inventory inventory = player.AddComponent<Inventory>();
        // The loadout holds the primary weapon and 300 primary ammo. The secondary weapons are
        // only in `m_Items`.
        inventory.DefaultLoadout = new[]
        {
            new Inventory.ItemAmount { ItemType = primaryItem, Amount = 1 }, new Inventory.ItemAmount { ItemType = primaryAmmo, Amount = 300 }
        };
        Host.Set(inventory, "m_Items", carried);
        RigidbodyCharacterController character = player.AddComponent<RigidbodyCharacterController>();
        character.Abilities = new Ability[5];
        // Five separate `Ability` components fill the controller's array.
        for (int i = 0; i < 5; i++) character.Abilities[i] = player.AddComponent<Ability>();

        PlayerControllerNew controller = player.AddComponent<PlayerControllerNew>();
        controller.playerRigidbody = body;
        controller.vaultFromCoverTime = 1f;
        controller.secondayItemGameObject = holder;
        controller.jetsHolder = new[] { Obj("Jet0", p), Obj("Jet1", p) };
        controller.specialJetsHolder = new[] { Obj("SpecialJet0", p), Obj("SpecialJet1", p) };
        controller.dustParticle = Obj("Dust", p);
        // The explosion and the special plane are turned into prefabs from scene objects.
        controller.explodeParticle = Host.MakePrefab(Obj("Explosion"));
        controller.specialPlane = Host.MakePrefab(Obj("SpecialPlane"));
        controller.playerFightingProperties = new PlayerFightingProperties
        {
            primarySelected = true,
            layerMask = LayerMask.GetMask("Default", "Enemy"),
            rotationSpeed = 5,
            moveForce = 10,
            primaryWeaponProperties = Weapon("Primary", p, ProjectileType.PlayerBullet, true),
            secondaryWeaponProperties = Weapon("Secondary", p, ProjectileType.PlayerBullet, true),
            specialWeaponProperties = Weapon("Special", p, ProjectileType.SpecialMissile, false)
        };
        // The special weapon's bullet delay of 0.2 is set after the initializer, because `Weapon`
        // does not set it.
        controller.playerFightingProperties.specialWeaponProperties.delayBetweenBullets = 0.2f;
        return Host.MakePrefab(player);
    }

    /// <summary>
    /// Each weapon gets a projectile with speed 20 and follow value 5, a muzzle flash at (0, 2, 1)
    /// and its own audio child, all under the player.
    /// </summary>
    private static PlayerFightingProperties.Weapon Weapon(string name, Transform player, ProjectileType projectile, bool fromStart)
    {
        ProjectileProperties bullet = new ProjectileProperties();
        Host.Set(bullet, "projectileType", projectile);
        Host.Set(bullet, "moveSpeed", 20f);
        Host.Set(bullet, "followTarget", 5f);
        return new PlayerFightingProperties.Weapon
        {
            shootFromStart = fromStart,
            muzzleFlash = Obj(name + "MuzzleFlash", player, new Vector3(0, 2, 1)),
            audioSource = Add<AudioSource>(name + "Audio", player),
            bulletProperties = bullet
        };
    }

    private static GameObject EnemyPrefab(EnemyType type, float life, float score, bool boss)
    {
        GameObject enemy = Obj(type.ToString());
        enemy.tag = "Enemy";
        // The Enemy layer is one of the two layers in the players' hit masks.
        enemy.layer = LayerMask.NameToLayer("Enemy");
        Box(enemy, new Vector3(1, 2, 1), false);
        GenericEnemy generic = enemy.AddComponent<GenericEnemy>();
        GenericEnemy.EnemyProperties properties = new GenericEnemy.EnemyProperties();
        Host.Set(properties, "enemyType", type);
        Host.Set(properties, "life", life);
        Host.Set(properties, "score", score);
        Host.Set(properties, "speed", 3f);
        Host.Set(properties, "boss", boss);
        Host.Set(generic, "enemyProperties", properties);

        WeaponProperties weapon = Add<WeaponProperties>("Weapon", enemy.transform, new Vector3(0, 1, 0.6f));
        Transform w = weapon.transform;
        Transform models = Obj("graphicWeaponHolder", w).transform;
        // Three animated weapon models are placed under `graphicWeaponHolder`.
        for (int i = 0; i < 3; i++) Add<Animator>("WeaponModel" + (i + 1), models);
        GameObject up = Obj("muzzleFlashUp", w, new Vector3(0, 0.2f, 0));
        Add<ParticleSystem>("muzzleParticles", up.transform);
        ProjectileProperties shot = new ProjectileProperties();
        object[] fields =
        {
            "graphicWeaponHolder", models, "muzzleFlashUp", up, "muzzleFlashDown", Obj("muzzleFlashDown", w),
            "delayBetweenProjectilesUpDown", 0.1f, "delayBetweenRounds", 0.4f, "reloadingTime", 2f, "ammo", 3f,
            "fireAudioSource", weapon.gameObject.AddComponent<AudioSource>(), "projectileProperties", shot
        };
        SetFields(weapon, fields);
        // The enemy bullet does 1 damage, moves at 15 and has 0.5 damage multiplier per level and
        // a follow value of 2.
        Host.Set(shot, "projectileType", ProjectileType.EnemyBullet);
        Host.Set(shot, "damage", 1f);
        Host.Set(shot, "moveSpeed", 15f);
        Host.Set(shot, "damageMultiplierPerLevel", 0.5f);
        Host.Set(shot, "followTarget", 2f);
        Host.Set(generic, "weaponProperties", weapon);
        // The enemy is deactivated before it becomes a prefab.
        enemy.SetActive(false);
        return Host.MakePrefab(enemy);
    }

    private static GameObject Shot(string name)
    {
        GameObject shot = Obj(name);
        // Each projectile has a trigger sphere and starts inactive.
        shot.AddComponent<SphereCollider>().isTrigger = true;
        shot.AddComponent<GenericProjectile>();
        shot.SetActive(false);
        return Host.MakePrefab(shot);
    }

    private static void BuildPool()
    {
        PoolingController pool = Add<PoolingController>("PoolingController");
        // The array is indexed by the `EnemyType` value. Only Enemy1, Enemy4 and Enemy7 are
        // filled; the other slots stay null. Enemy4 is the boss, with life 300 and score 500.
        GameObject[] enemies = new GameObject[7];
        enemies[(int)EnemyType.Enemy1] = EnemyPrefab(EnemyType.Enemy1, 100, 100, false);
        enemies[(int)EnemyType.Enemy4] = EnemyPrefab(EnemyType.Enemy4, 300, 500, true);
        enemies[(int)EnemyType.Enemy7] = EnemyPrefab(EnemyType.Enemy7, 120, 200, false);
        Host.Set(pool, "enemyPrefabs", enemies);
        // The names follow the `ProjectileType` values used by the player and enemy projectiles.
        Host.Set(pool, "projectilePrefabs", new[] { Shot("PlayerBullet"), Shot("EnemyBullet"), Shot("SpecialMissile") });
        GameObject effect = Obj("ImpactEffect");
        effect.AddComponent<EffectProperty>().audioSource = effect.AddComponent<AudioSource>();
        effect.SetActive(false);
        Host.Set(pool, "effectPrefabs", new[] { Host.MakePrefab(effect) });
        GameObject shell = Obj("Shell");
        shell.AddComponent<Rigidbody>();
        shell.SetActive(false);
        Host.Set(pool, "shellPrefab", Host.MakePrefab(shell));
        // The pool is set to 12 per prefab.
        Host.Set(pool, "amountPerPrefab", 12);
    }

    private static Wave NewWave(int active, params EnemyOnWave[] enemies)
    {
        // Each wave spawns enemies between 0.5 and 1 s apart, with `active` enemies on the field
        // at once.
        Wave wave = new Wave();
        Host.Set(wave, "numberOfActiveEnemyPerWave", active);
        Host.Set(wave, "secondsBetweenEnemiesMin", 0.5f);
        Host.Set(wave, "secondsBetweenEnemiesMax", 1f);
        Host.Set(wave, "enemyOnWaves", enemies);
        return wave;
    }

    private static EnemyOnWave Enemy(EnemyType type, int level)
    {
        EnemyOnWave enemy = new EnemyOnWave();
        Host.Set(enemy, "enemyType", type);
        Host.Set(enemy, "levelOfEnemy", level);
        return enemy;
    }

    private static void BuildWaves(InGameController hud, Transform[] warZones)
    {
        WavesController waves = Add<WavesController>("WavesController");
        waves.inGameController = hud;
        Transform[] holders = new Transform[2];
        // Each war zone gets a spawn holder with two points.
        for (int zone = 0; zone < 2; zone++)
        {
            holders[zone] = Obj("spawningPointHolder" + zone, warZones[zone]).transform;
            for (int i = 0; i < 2; i++)
            {
                // The points sit at x = i*6 - 3, so -3 and 3, and 20 units ahead on z.
                SpawnPointController point = Add<SpawnPointController>("SpawnPoint" + zone + "_" + i, holders[zone], new Vector3(i * 6 - 3, 0, 20));
                // Points in zone 0 serve waves 1 and 2; points in zone 1 serve wave 3, the third
                // entry of `waves` below.
                point.wavesActive = zone == 0 ? new[] { 1, 2 } : new[] { 3 };
                // Each point's spawn target is 4 units behind it.
                Obj("SpawnTarget" + zone + "_" + i, point.transform, new Vector3(0, 0, -4));
            }
        }
        GameObject cinemachine = Obj("cinemachine");
        cinemachine.SetActive(false);
        // There are three waves: three level-1 Enemy1 with two active at once; a level-2 Enemy1
        // and an Enemy7; and the Enemy4 boss alone.
        object[] fields =
        {
            "spawningPointHolder", holders, "firstSpawnPoint", Obj("firstSpawnPoint", null, new Vector3(-2, 0, 16)).transform,
            "secondSpawnPoint", Obj("secondSpawnPoint", null, new Vector3(2, 0, 16)).transform,
            "numberOfWavesToChangeLevel", new[] { 2, 99 }, "cinemachine", cinemachine,
            "waves", new[]
            {
                NewWave(2, Enemy(EnemyType.Enemy1, 1), Enemy(EnemyType.Enemy1, 1), Enemy(EnemyType.Enemy1, 1)),
                NewWave(2, Enemy(EnemyType.Enemy1, 2), Enemy(EnemyType.Enemy7, 1)),
                NewWave(1, Enemy(EnemyType.Enemy4, 1))
            }
        };
        SetFields(waves, fields);
    }

    /// <summary>
    /// A pickup is a root at the given position with a tagged 1-unit trigger child. The audio
    /// source goes on the root or on the trigger as chosen.
    /// </summary>
    private static void PickUp(string name, string tag, Vector3 position, bool soundOnRoot)
    {
        GameObject root = Obj(name, null, position);
        GameObject trigger = Obj(name + "Trigger", root.transform);
        trigger.tag = tag;
        Box(trigger, Vector3.one, true);
        (soundOnRoot ? root : trigger).AddComponent<AudioSource>();
    }

    private static void BuildPickups()
    {
        // Only the health pickup carries its sound on the root.
        PickUp("HealthPowerUp", "PowerUpHealth", new Vector3(-6, 0, 4), true);
        PickUp("AmmoPowerUp", "PowerUpAmmo", new Vector3(6, 0, 4), false);
        PickUp("SpecialPowerUp", "PowerUpSpecial", new Vector3(0, 0, 8), false);
        GameObject cover = Obj("Cover", null, new Vector3(-10, 0, 10));
        cover.tag = "Cover";
        // The cover layer is set by number, not by name.
        cover.layer = 26;
        Box(cover, new Vector3(3, 1.5f, 1), false);
        // The cover zone and cover arrow reuse `PickUp` for a tagged trigger, placed in front of
        // the cover at z 9 and z 7.
        PickUp("CoverZone", "CoverZone", new Vector3(-10, 0, 9), false);
        PickUp("CoverArrow", "CoverArrow", new Vector3(-10, 0, 7), false);
        // These two triggers are bare objects with no components added.
        Obj("TriggerGetBackToFightTutorial");
        Obj("TriggerGetBackToFightTutorial2");
    }
}
