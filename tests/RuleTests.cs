// The rules the jobs rest on: tutorial pacing, spawn counting, the player's movement caps and aiming.
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>
/// Checks tutorial steps, wave counting, movement caps and aiming, each from a fresh boot.
/// </summary>
public class RuleTests
{
    [Fact]
    public void AtTutorialStepTwoTheNextEnemyWaitsForAKillThenTheStepMovesOn()
    {
        // A boot without saves starts in the tutorial. After the menu clicks and two next steps,
        // exactly one enemy is out after 5 s.
        Play.Boot();
        Play.MenuTutorial();
        Play.Do("click playButton", "wait 0.1", "click nextStepButton", "click nextStepButton", "wait 5");
        Assert.Equal(1, Play.ActiveCount("Enemy"));
        InGameController hud = Play.Get<InGameController>("InGame");
        // Aims for at most 20 × 0.25 s = 5 s, stopping at the first kill.
        for (int i = 0; i < 20 && InGameController.enemyKills == 0; i++) Play.Do("aim Enemy", "wait 0.25");
        Play.Do("wait 0.1", "aim Enemy", "wait 0.1");
        Assert.Equal(3, hud.tutorialStep);
        Assert.Null(GameObject.Find("TriggerGetBackToFightTutorial2"));
        Play.Do("wait 2");
        // Two more seconds still show one kill, so no further enemy came without a new kill.
        Assert.Equal(1, InGameController.enemyKills);
    }

    [Fact]
    public void SpecialAdvancesTheTutorialOnlyWhileItIsUnseen()
    {
        Play.Boot();
        Play.MenuTutorial();
        // While the tutorial is unseen, the special button is expected to reach step 1. A
        // veteran's game stays at step 0.
        Play.Do("click playButton", "wait 0.1", "click specialButton");
        Assert.Equal(1, Play.Get<InGameController>("InGame").tutorialStep);

        Play.Game();
        Play.Do("goto SpecialPowerUp", "click specialButton", "wait 1");
        Assert.Equal(0, Play.Get<InGameController>("InGame").tutorialStep);
    }

    [Fact]
    public void AnEnemyThePoolCannotGiveIsNotCountedSoTheWaveGoesOn()
    {
        Play.Boot(Play.Veteran);
        Host.RegisterScene("Game", () =>
        {
            GameScene.Build();
            // The first wave entry is one the pool cannot give. The test expects it skipped, with
            // the Enemy1 entry spawned and counted as the single enemy.
            EnemyOnWave missing = new EnemyOnWave { enemyType = EnemyType.Enemy2, levelOfEnemy = 1 };
            EnemyOnWave present = new EnemyOnWave { enemyType = EnemyType.Enemy1, levelOfEnemy = 1 };
            Wave wave = new Wave { numberOfActiveEnemyPerWave = 1, enemyOnWaves = new[] { missing, present } };
            Host.Set(Object.FindObjectOfType<WavesController>(), "waves", new[] { wave, wave });
        });
        Play.Do("click playButton", "wait 5");
        Assert.Equal(1, Play.ActiveCount("Enemy"));
        Assert.Equal(1, Play.Waves.numberOfEnemyInScene);
    }

    [Fact]
    public void ForwardInputPastTheVerticalLimitIsCappedToTheMaxSpeed()
    {
        Play.Game();
        PlayerControllerNew player = Play.Player;
        PlayerFightingProperties fighting = player.playerFightingProperties;
        // At z 6 the player is past the limit of 5. So the 0.8 input is capped to 0.5, giving 0.5
        // × 10 × fixedDeltaTime, which is 0.1 at a step of 0.02.
        fighting.verticalSlowDownLimit = 5;
        fighting.verticalSlowDownMaxSpeed = 0.5f;
        fighting.moveForce = 10;
        player.transform.position = new Vector3(0, 0, 6);
        CrossPlatformInputManager.SetAxis("Vertical", 0.8f);
        player.playerRigidbody.velocity = Vector3.zero;
        // The private PlayerMoving is called once through reflection, outside the physics loop.
        typeof(PlayerControllerNew).GetMethod("PlayerMoving", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(player, null);
        Assert.Equal(0.5f * 10 * Time.fixedDeltaTime, player.playerRigidbody.velocity.z, 4);
    }

    [Fact]
    public void AnEnemyAtTheSceneRootIsTargetedLikeAPooledOne()
    {
        Play.Game();
        Play.Waves.StopGeneratingWaves();
        GameObject enemy = PoolingController.current.GetEnemy(EnemyType.Enemy1);
        // Unparenting takes the enemy out of the pool's hierarchy. The test expects it to still be
        // targeted, with no errors logged.
        enemy.transform.SetParent(null);
        enemy.transform.position = new Vector3(0, 0, 16);
        enemy.SetActive(true);
        Play.Do("aim Enemy", "wait 0.2");
        Assert.Same(enemy.GetComponent<GenericEnemy>(), Play.Player.playerFightingProperties.target);
        Assert.Empty(Host.errors);
    }
}
