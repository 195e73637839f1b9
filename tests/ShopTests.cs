// The skin shop, the primary weapon panel and the settings popup.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the menu's skin shop, primary upgrades, sound buttons and controls panel, and reads the
/// results from the screen and the save file.
/// </summary>
public class ShopTests
{
    [Fact]
    public void AnOwnedSkinIsEquippedAndSavedAnUnownedOneShowsItsPriceAndIsBought()
    {
        Play.Boot(Play.Veteran);
        // The test expects 5000 starting money: buying skin1 for 500 leaves 4500. It also marks
        // skin1 owned on disk, equips it at level 1 and hides the buy button.
        Play.Do("click skin1");
        Assert.Equal("500", Play.Text("skinPriceText"));
        Play.Do("click buyButton");
        Assert.Equal("4500", Play.Text("moneyText"));
        Assert.Equal(1, Play.SavedOnDisk.playerProperties[0].skinOwned[1]);
        Assert.Equal(1, Play.SavedOnDisk.playerProperties[0].currentSkin.level);
        Assert.Equal("Skin1", Play.Get<Renderer>("ShopCharacter").material.name);
        Assert.Null(GameObject.Find("buyButton"));

        // Skin0 is already owned, so clicking it equips it without a buy button.
        Play.Do("click skin0");
        Assert.Equal(0, Play.SavedOnDisk.playerProperties[0].currentSkin.level);
        Assert.Null(GameObject.Find("buyButton"));
    }

    [Fact]
    public void AnUnaffordableSkinIsNotBought()
    {
        // 400 is below the price of 500, so neither ownership nor money changes.
        Play.Boot(saves => { Play.Veteran(saves); saves.money = 400; });
        Play.Do("click skin1", "click buyButton");
        Assert.Equal(0, Play.Saves.playerProperties[0].skinOwned[1]);
        Assert.Equal(400, Play.Saves.money);
    }

    [Fact]
    public void BuyingAPrimaryUpgradeTakesThePriceRaisesTheLevelAndSavesTheLastLevelShowsMax()
    {
        Play.Boot(saves => { Play.Veteran(saves); saves.currentGunWeapon.level = 2; });
        // The label shows one above the stored level, so stored level 2 reads LEVEL 3. Buying
        // costs 1200 and moves damage 14 to 16 and range 40 to 45.
        Assert.Equal("LEVEL 3", Play.Text("upgradeLevelText"));
        Assert.Equal(14, Play.Get<Slider>("damageSlider").value);
        Assert.Equal(40, Play.Get<Slider>("rangeSlider").value);
        Play.Do("click upgradeButton");
        Assert.Equal(5000 - 1200, Play.SavedOnDisk.money);
        Assert.Equal("LEVEL 4", Play.Text("upgradeLevelText"));
        Assert.Equal(16, Play.Get<Slider>("damageSlider").value);
        Assert.Equal(45, Play.Get<Slider>("rangeSlider").value);
        Assert.Equal("2400", Play.Text("upgradePriceText"));
        Play.Do("click upgradeButton");
        // The last level shows MAX for level and price, disables the button and logs the
        // achievement.
        Assert.Equal("LEVEL MAX", Play.Text("upgradeLevelText"));
        Assert.Equal("MAX", Play.Text("upgradePriceText"));
        Assert.False(Play.Interactable("upgradeButton"));
        Assert.Contains("Achievement unlocked: achievement_upgrader", Play.Log.ToString());
        Assert.Empty(Host.errors);
        // After a restart the max level is read back from disk, without unlocking the achievement
        // again.
        Play.Restart();
        Assert.Equal("LEVEL MAX", Play.Text("upgradeLevelText"));
        Assert.DoesNotContain("Achievement unlocked", Play.Log.ToString());
    }

    [Fact]
    public void AnUnaffordablePrimaryUpgradeIsRefused()
    {
        // The first upgrade costs more than 299, so the level stays at 1 and the money is
        // unchanged.
        Play.Boot(saves => { Play.Veteran(saves); saves.money = 299; });
        Play.Do("click upgradeButton");
        Assert.Equal("LEVEL 1", Play.Text("upgradeLevelText"));
        Assert.Equal(299, Play.Saves.money);
    }

    [Fact]
    public void SoundSettingsChangeAndKeepTheVolumes()
    {
        Play.Boot(Play.Veteran);
        // The music plays from the GameController's AudioSource. The effects volume is read from
        // the sound controller.
        AudioSource music = Play.Get<AudioSource>("GameController");
        Play.Do("click soundOffButton");
        Assert.Equal(0, GameController.current.GetSoundController().GetFxVolume());
        Assert.Equal(0, music.volume);
        Play.Do("click onlyFXButton");
        Assert.Equal(1, GameController.current.GetSoundController().GetFxVolume());
        Assert.Equal(0, music.volume);
        // The FX-only choice must survive a restart: effects stay at 1 and music at 0.
        Play.Restart();
        Assert.Equal(1, GameController.current.GetSoundController().GetFxVolume());
        Assert.Equal(0, Play.Get<AudioSource>("GameController").volume);
        Play.Do("click soundAllOn");
        Assert.Equal(1, Play.Get<AudioSource>("GameController").volume);
    }

    [Fact]
    public void ControlsPanelOpensAndReplayTutorialClearsItAndReloadsTheGame()
    {
        Play.Boot(Play.Veteran);
        Assert.Null(GameObject.Find("gameControlPanel"));
        Play.Do("click gameControlButton");
        Assert.NotNull(GameObject.Find("gameControlPanel"));
        // A confirm without first asking to replay is expected to reload nothing.
        Play.Do("click yesTutorialConfirmButton");
        Assert.True(LevelController.instance == null);
        // Replaying clears tutorialSeen on disk and reloads a level that shows the tutorial panel.
        Play.Do("click replyTutorialButton", "click yesTutorialConfirmButton", "wait 0.1");
        Assert.False(Play.SavedOnDisk.tutorialSeen);
        Assert.True(LevelController.instance != null);
        Assert.NotNull(GameObject.Find("tutorialPanel"));
    }
}
