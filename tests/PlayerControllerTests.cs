// The older PlayerController, which no scene of the game uses: a player built with it in the game scene.
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// Builds a player with the older PlayerController inside a running game scene and checks its
/// targeting, turning, burst firing, reloading and ammo pickup.
/// </summary>
public class PlayerControllerTests
{
    /// <summary>
    /// Each weapon holds three shots 0.1 s apart with a 1 s reload and a range of 30. Its bullet
    /// (damage 10, speed 20) is set through Host.Set by field name.
    /// </summary>
    private static PlayerFightingProperties.Weapon Weapon(Transform player, string name)
    {
        ProjectileProperties bullet = new ProjectileProperties();
        Host.Set(bullet, "projectileType", ProjectileType.PlayerBullet);
        Host.Set(bullet, "damage", 10f);
        Host.Set(bullet, "moveSpeed", 20f);
        return new PlayerFightingProperties.Weapon
        {
            ammo = 3, range = 30, delayBetweenBullets = 0.1f, reloadingTime = 1, shootFromStart = true,
            muzzleFlash = Kit.Obj(name + "Muzzle", player, new Vector3(0, 0, 1)),
            audioSource = Kit.Add<AudioSource>(name + "Audio", player), bulletProperties = bullet
        };
    }

    /// <summary>
    /// Builds the player inside Host.Build with every reference the controller reads: agent,
    /// animator helper, trigger box, rigidbody, empty jet arrays and three weapons. Only the
    /// primary weapon starts selected, and it aims only at the Enemy layer.
    /// </summary>
    private static PlayerController OldPlayer()
    {
        PlayerController controller = null;
        Host.Build(() =>
        {
            GameObject go = Kit.Obj("OldPlayer");
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<PlayerAnimatorController>();
            Kit.Box(go, new Vector3(1, 2, 1), true);
            controller = go.AddComponent<PlayerController>();
            controller.anim = go.AddComponent<Animator>();
            controller.playerRigidbody = go.AddComponent<Rigidbody>();
            controller.jetsHolder = new GameObject[0];
            controller.specialJetsHolder = new GameObject[0];
            controller.explodeParticle = Kit.Obj("OldExplosion");
            controller.playerFightingProperties = new PlayerFightingProperties
            {
                primarySelected = true, layerMask = LayerMask.GetMask("Enemy"), rotationSpeed = 5,
                primaryWeaponProperties = Weapon(go.transform, "Primary"),
                secondaryWeaponProperties = Weapon(go.transform, "Secondary"),
                specialWeaponProperties = Weapon(go.transform, "Special")
            };
        });
        // A short wait lets the new controller run in the scene before its fields are read.
        Play.Do("wait 0.02");
        return controller;
    }

    private static GenericEnemy EnemyAt(Vector3 position)
    {
        // A pooled Enemy1 is placed and activated. SetTheEnemy(1) gives it its level, and its
        // spawn target is its own transform.
        GameObject enemy = PoolingController.current.GetEnemy(EnemyType.Enemy1);
        enemy.transform.position = position;
        enemy.SetActive(true);
        GenericEnemy generic = enemy.GetComponent<GenericEnemy>();
        generic.SetTheEnemy(1);
        generic.spawnTarget = enemy.transform;
        return generic;
    }

    [Fact]
    public void OlderPlayerIsSetUpTargetsInRangeFiresBurstsReloadsAndTakesAmmo()
    {
        // Stopping the waves and hiding the scene's own player leaves the old controller and the
        // test's enemy as the only fighters.
        Play.Game();
        Play.Waves.StopGeneratingWaves();
        Play.Player.gameObject.SetActive(false);
        PlayerController player = OldPlayer();
        PlayerFightingProperties fighting = player.playerFightingProperties;
        // The controller's setup is expected to overwrite the helper's values: special ammo 3
        // becomes 4, and reload 1 becomes 20.
        Assert.Equal(100, fighting.life);
        Assert.Equal(100, InGameController.maxLife);
        Assert.Equal(4, fighting.specialWeaponProperties.ammo);
        Assert.Equal(20, fighting.specialWeaponProperties.reloadingTime);

        // At 40 units the enemy is past the range of 30. It is targeted, but no player projectile
        // appears.
        GenericEnemy enemy = EnemyAt(new Vector3(0, 0, 40));
        Play.Do("aim Enemy", "wait 0.5");
        Assert.True(fighting.targetingPrimary);
        Assert.Equal(0, Play.ActiveCount("ProjectilePlayer"));

        // At (3, 0, 10) the enemy is in range and off the forward axis, so the player must turn,
        // and the animator must get the same Yrot.
        enemy.transform.position = new Vector3(3, 0, 10);
        Play.Do("wait 0.7");
        Assert.NotEqual(0, player.playerAnimatorController.Yrot);
        Assert.Equal(player.playerAnimatorController.Yrot, player.anim.GetFloat("Yrot"));
        // In 0.7 s the three-shot burst is spent, and the primary is reloading.
        Assert.Equal(3, fighting.primaryWeaponProperties.bulletFiered);
        Assert.False(fighting.readyForShootingPrimaryWeapon);
        player.FireSpecialWeapon();
        Play.Do("wait 0.5");
        Assert.True(enemy.enemyLife < enemy.initialLife);
        Assert.False(fighting.readyForShootingPrimaryWeapon);
        Assert.False(fighting.readyForShootingSpecialWeapon);

        // An ammo pickup during the primary and special reloads leaves both to finish.
        Host.Build(() =>
        {
            // The pickup sits at the origin, where the old player was built, so its tagged trigger
            // touches the player at once.
            GameObject pickup = Kit.Obj("OldAmmoPowerUp", null, new Vector3(0, 0, 0));
            Kit.Box(Kit.Obj("OldAmmoTrigger", pickup.transform), Vector3.one, true).tag = "PowerUpAmmo";
        });
        Play.Do("wait 0.1");
        Assert.Null(GameObject.Find("OldAmmoPowerUp"));
        Assert.Equal(10, fighting.secondaryWeaponProperties.maxAmmo);
        Assert.True(fighting.readyForShootingSpecialWeapon);
        Play.Do("wait 0.5");
        // Fewer than three fired shows the primary's reload ended and its count restarted.
        Assert.True(fighting.primaryWeaponProperties.bulletFiered < 3);
    }
}
