// The level: the HUD, the waves, the player and the enemies' weapons, as a player meets them.
using Opsive.ThirdPersonController;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    [Fact]
    public void HudFollowsScoreLifeWaveAndAmmo()
    {
        InGameController.maxLife = 0; // as in a new process: the first game after a boot
        Play.Game();
        Assert.Equal(1, Play.Get<Image>("lifeBar").fillAmount);
        // The checks below run after 2.5 seconds of play, by which time the first wave's text and
        // both ammo counters are expected to be filled.
        Play.Do("wait 2.5");
        Assert.Equal("KILL 14 ENEMIES ", Play.Text("waveText"));
        Assert.Equal("30", Play.Text("primaryWeaponBulletNumber"));
        Assert.Equal("12", Play.Text("secondaryWeaponBulletNumber"));
        Assert.Equal("/48", Play.Text("secondaryWeaponMaxBulletNumber"));
        Play.Do("aim Enemy");
        // Polls in quarter-second steps, at most 20 times (5 seconds), until a kill is counted, so
        // the asserts below fail rather than hang if no enemy dies.
        for (int i = 0; i < 20 && InGameController.enemyKills == 0; i++) Play.Do("wait 0.25");
        Assert.Equal("100", Play.Text("scoreText"));
        Assert.Equal(1f / 13, Play.Get<Slider>("waveSlider").value, 3);
        // A kill takes shots, so the primary clip count must have dropped from its full 30.
        Assert.NotEqual("30", Play.Text("primaryWeaponBulletNumber"));
        // With aiming off, 3 seconds leave the enemies time to hit the player; the life bar must
        // then equal life divided by maxLife and sit below 1.
        Play.Do("aim none", "wait 3");
        Assert.Equal(Play.Player.playerFightingProperties.life / InGameController.maxLife, Play.Get<Image>("lifeBar").fillAmount, 3);
        Assert.True(Play.Get<Image>("lifeBar").fillAmount < 1);
    }

    [Fact]
    public void PauseNextItemAndExitPopup()
    {
        Play.Game();
        // Next Item switches the selection from the primary weapon to the secondary.
        Play.Do("click Next Item");
        Assert.True(Play.Player.playerFightingProperties.secondarySelected);
        Assert.False(Play.Player.playerFightingProperties.primarySelected);
        // Pausing stops time at scale 0, hides the in-game HUD and brings the pause popup to y 0.
        Play.Do("click PauseButton_InGame", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, Play.Get<CanvasGroup>("InGame").alpha);
        Assert.Equal(0, Play.Get<Transform>("PausePopup").position.y, 3);
        // Exit opens the exit popup and fades the pause popup out.
        Play.Do("click exitButton");
        Assert.NotNull(GameObject.Find("ExitPopup"));
        Assert.Equal(0, Play.Get<CanvasGroup>("PausePopup").alpha);
    }

    [Fact]
    public void TutorialStepsAdvanceAndClosingItIsSavedSoPauseWorks()
    {
        Play.Boot();
        Play.MenuTutorial();
        Play.Do("click playButton", "wait 0.1");
        Assert.NotNull(GameObject.Find("tutorialStep0"));
        // While a tutorial step is shown, pause is refused and time keeps running at scale 1.
        Play.Do("click PauseButton_InGame");
        Assert.Equal(1, Time.timeScale);
        Play.Do("click nextStepButton");
        Assert.Null(GameObject.Find("tutorialStep0"));
        Assert.NotNull(GameObject.Find("tutorialStep1"));
        Play.Do("click closeTutorialButton");
        Assert.Null(GameObject.Find("tutorialPanel"));
        // Closing the tutorial writes tutorialSeen to the saves on disk, and only then does pause
        // stop time.
        Assert.True(Play.SavedOnDisk.tutorialSeen);
        Play.Do("click PauseButton_InGame");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void BonusPopupBetweenWavesGivesTheChoiceOrPicksWhenTheCountdownEnds()
    {
        Play.Game();
        Play.FightUntilWave(1);
        Assert.Equal("WAVE 1 SURVIVED", Play.Text("titleText"));
        // Life is cut to 10 so the health bonus has something to refill; afterwards life must be
        // within 5 of initialLife, and the chosen button is disabled.
        Play.Player.playerFightingProperties.life = 10;
        Play.Do("aim none", "click healthButton");
        Assert.InRange(Play.Player.playerFightingProperties.life, Play.Player.initialLife - 5, Play.Player.initialLife);
        Assert.False(Play.Interactable("healthButton"));
        // Five seconds after the choice the popup has gone.
        Play.Do("wait 5");
        Assert.Null(GameObject.Find("popupBetweenWaves"));

        Play.FightUntilWave(2);
        // No button is pressed at the second popup, so once its countdown ends (5.1 seconds
        // waited) one bonus is applied on its own: either full life or 10 more secondary max ammo.
        Play.Player.playerFightingProperties.life = 50;
        Play.Do("aim none", "wait 5.1");
        Assert.Null(GameObject.Find("popupBetweenWaves"));
        PlayerFightingProperties fighting = Play.Player.playerFightingProperties;
        Assert.True(fighting.life == Play.Player.initialLife || fighting.secondaryWeaponProperties.maxAmmo == Play.Player.initialMaxAmmo + 10);
    }

    [Fact]
    public void TheAmmoBonusLeavesARunningSpecialVolleyToFinish()
    {
        Play.Game(saves => saves.currentPlayer = 1);
        Play.FightUntilWave(1);
        // The special is fired and, 1.6 seconds later, the ammo bonus is taken while ability 4 is
        // still running; the bonus must not cut it short, and it ends on its own within 3 more
        // seconds.
        Play.Do("aim none", "goto SpecialPowerUp", "click specialButton", "wait 1.6", "click ammoButton");
        Assert.True(Play.Player.rigidBodyCharacterController.Abilities[4].IsActive);
        Play.Do("wait 3");
        Assert.False(Play.Player.rigidBodyCharacterController.Abilities[4].IsActive);
    }

    [Fact]
    public void WavesSpawnAtTheZonePointsUpToTheCapMoveToTheNextZoneAndTheLastOneWins()
    {
        Play.Game();
        // Six seconds in, exactly two enemies are active, all at z 16 to one decimal.
        Play.Do("wait 6");
        Assert.Equal(2, Play.ActiveCount("Enemy"));
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Assert.Equal(16, enemy.transform.position.z, 1);
        }
        bool won = false;
        // The flag records whether the win event fired during the fight.
        PlayerControllerNew.onPlayerWin += () => won = true;
        Play.FightUntilWave(2);
        Play.Do("wait 0.1");
        // Clearing wave 2 moves play to war zone 1.
        Assert.Equal(1, LevelController.currentWarZone);
        // Polls up to 40 times 0.1 seconds for the boss wave; once the boss is hurt, the wave
        // slider shows its life over its initial life.
        for (int i = 0; i < 40 && !LevelController.isBossWave; i++) Play.Do("wait 0.1");
        Play.Do("aim Enemy", "wait 0.5");
        GenericEnemy boss = LevelController.currentBoss;
        Assert.True(boss.enemyLife < boss.initialLife);
        Assert.Equal(boss.enemyLife / boss.initialLife, Play.Get<Slider>("waveSlider").value, 3);
        // Clearing wave 3 ends the boss wave, fires the win event and sets the closing wave text.
        Play.FightUntilWave(3);
        Assert.False(LevelController.isBossWave);
        Assert.True(won);
        Assert.Equal("MISSION ACOMPLISHED", Play.Text("waveText"));
        Assert.True(Play.Get<Transform>("cinemachine") != null);
    }

    [Fact]
    public void PlayerIsSetUpFromTheSavesAndTheConfigForItsSuitAndSecondaryWeapon()
    {
        // Saves pick player 2, secondary weapon 2 with sniper level 1, and armour level 2 for
        // player 2; the expected life of 210, clip of 6 and damage of 95 follow from those levels.
        Play.Game(saves =>
        {
            saves.currentPlayer = 2;
            saves.currentSecondaryWeapon = 2;
            saves.currentSniperWeapon.level = 1;
            saves.playerProperties[2].armorLevel.level = 2;
        });
        Play.Do("wait 0.2");
        PlayerControllerNew player = Play.Player;
        // Player index 2 is made from the prefab named Player3.
        Assert.Equal("Player3(Clone)", player.name);
        Assert.Equal(210, player.playerFightingProperties.life);
        Assert.Equal(210, InGameController.maxLife);
        Assert.Equal("sniperWeapon", player.secondaryWeapon.ItemType.name);
        Assert.Same(player.secondayItemGameObject.transform, player.secondaryWeapon.transform.parent);
        Assert.Equal(6, player.secondaryWeapon.m_ClipSize);
        Assert.Equal(95, player.secondaryWeapon.m_HitscanDamageAmount);
        // The reserve count leaves out the loaded clip: 30 rounds in all minus 6 in the clip gives
        // 24.
        Assert.Equal(30 - 6, player.inventory.GetItemCount(player.secondaryWeapon.ItemType, false));
        Assert.Equal(15, player.primaryWeapon.m_HitscanDamageAmount);
    }

    [Fact]
    public void SpecialPowerUpReadiesTheSpecialVolley()
    {
        Play.Game();
        // Before the power-up is picked up, pressing the special button fires nothing.
        Play.Do("click specialButton");
        Assert.Equal(0, Play.ActiveCount("ProjectilePlayer"));
        // Picking up the power-up removes it and enables the button; pressing it then disables the
        // button, brings in the plane and, after 1 second, has fired 4 special bullets.
        Play.Do("goto SpecialPowerUp");
        Assert.Null(GameObject.Find("SpecialPowerUp"));
        Assert.True(Play.Interactable("specialButton"));
        Play.Do("click specialButton", "wait 1");
        Assert.False(Play.Interactable("specialButton"));
        Assert.NotNull(GameObject.Find("SpecialPlane(Clone)"));
        Assert.Equal(4, Play.Player.playerFightingProperties.specialWeaponProperties.bulletFiered);
    }

    [Fact]
    public void DamageKillsThePlayerTwoSecondsAfterTheExplosionWithTheGameOverLook()
    {
        Play.Game();
        PlayerControllerNew player = Play.Player;
        // Life 5 lets enemy fire kill the player within the 6 seconds the loop allows, 60 polls of
        // 0.1 seconds.
        player.playerFightingProperties.life = 5;
        bool dead = false;
        PlayerControllerNew.onPlayerDeath += () => dead = true;
        for (int i = 0; i < 60 && player.gameObject.activeSelf; i++) Play.Do("wait 0.1");
        Assert.False(player.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.NotNull(GameObject.Find("ImpactEffect(Clone)"));
        // The death event follows the explosion by about 2 seconds: it has not fired at 1.5
        // seconds, by when the impact effect is already gone, but has by 2.5.
        Play.Do("wait 1.5");
        Assert.False(dead);
        Assert.Null(GameObject.Find("ImpactEffect(Clone)"));
        Play.Do("wait 1");
        Assert.True(dead);
        // After death, time runs at scale 1, the HUD is hidden and the camera is fully blended to
        // the game-over colour table.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Play.Get<CanvasGroup>("InGame").alpha);
        Assert.Equal(1, Camera.main.GetComponent<AmplifyColorEffect>().BlendAmount);
        Assert.Equal("LutGameOver", Camera.main.GetComponent<AmplifyColorEffect>().LutTexture.name);
    }

    [Fact]
    public void HealthAndAmmoPowerUpsRefillAndCoverStartsTheCoverAbility()
    {
        Play.Game();
        PlayerControllerNew player = Play.Player;
        // Life is cut to 30 so that the health pickup's refill to initialLife can be seen.
        player.playerFightingProperties.life = 30;
        Play.Do("goto HealthPowerUp");
        Assert.Equal(player.initialLife, player.playerFightingProperties.life);
        Assert.Null(GameObject.Find("HealthPowerUp"));
        // The ammo pickup adds 12 to the secondary weapon's reserve.
        int reserve = player.inventory.GetItemCount(player.secondaryWeapon.ItemType, false);
        Play.Do("goto AmmoPowerUp");
        Assert.Equal(reserve + 12, player.inventory.GetItemCount(player.secondaryWeapon.ItemType, false));
        // Reaching cover and waiting 0.6 seconds starts ability 1 and the left-cover camera state;
        // pulling the stick back (0, -1) leaves cover.
        Play.Do("goto Cover", "wait 0.6");
        Assert.True(player.rigidBodyCharacterController.Abilities[1].IsActive);
        Assert.True(Camera.main.GetComponent<CameraController>().IsStateActive("CoverLeftState"));
        Play.Do("stick 0 -1", "wait 0.1");
        Assert.False(player.rigidBodyCharacterController.Abilities[1].IsActive);
    }

    [Fact]
    public void EnemyWeaponFiresABurstFromBothMusclesThenReloads()
    {
        Play.Game();
        // Wave spawning is stopped so that only the enemy placed here fires projectiles.
        Play.Waves.StopGeneratingWaves();
        GameObject enemy = PoolingController.current.GetEnemy(EnemyType.Enemy1);
        enemy.transform.position = new Vector3(0, 0, 16);
        enemy.SetActive(true);
        WeaponProperties weapon = enemy.GetComponentInChildren<WeaponProperties>();
        // Set up with 2, the projectile damage is 2, and of the two graphic holders only the
        // second is shown.
        weapon.SettingsUpWeapon(2, Play.Player.transform);
        Assert.Equal(2, weapon.projectileProperties.damage);
        Assert.False(weapon.graphicWeaponHolder.GetChild(0).gameObject.activeSelf);
        Assert.True(weapon.graphicWeaponHolder.GetChild(1).gameObject.activeSelf);
        // 1.3 seconds after the first shot, 6 projectiles are active.
        weapon.FireWeapon();
        Play.Do("wait 1.3");
        Assert.Equal(6, Play.ActiveCount("Projectile"));
        weapon.FireWeapon();
        Play.Do("wait 1.7");
        // After two more shots and the reload that follows, no projectile is left; a fresh shot
        // then puts one out within 0.05 seconds.
        weapon.FireWeapon();
        Play.Do("wait 1.2");
        Assert.Equal(0, Play.ActiveCount("Projectile"));
        weapon.FireWeapon();
        Play.Do("wait 0.05");
        Assert.Equal(1, Play.ActiveCount("Projectile"));
    }
}
