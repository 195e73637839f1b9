// The start and the upgrade screen: browsing, buying, equipping and upgrading, and the menu tutorial.
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void BootOpensTheMenuWithTheSavedGameOnTheEquippedSuit()
    {
        // Player 1 owns suits 0 and 1 and has 1234 money: the menu shows that amount, and the suit
        // screen opens on MK2 with an upgrade price of 200.
        Play.Boot(saves => { Play.Veteran(saves); saves.currentPlayer = 1; saves.characterOwned = new[] { 1, 1, 0 }; saves.money = 1234; });
        Assert.Equal("1234", Play.Text("moneyText"));
        Play.Do("click upgradeButton_Title", "click suitButton");
        Assert.Equal("IRON AVENGER MK2", Play.Text("armorName"));
        Assert.Equal("UPGRADE 200", Play.Label("armorButton"));

        // Booting with no saves logs a new game and starts with 5000 money.
        Play.Boot();
        Assert.Contains("New game", Play.Log.ToString());
        Assert.Equal("5000", Play.Text("moneyText"));
    }

    [Fact]
    public void MenuTutorialKeepsPlayLockedUntilTheSecondaryUpgradeThenPlaySavesAndOpensTheGame()
    {
        // On a fresh boot, the menu tutorial locks play and the suit screen until the next
        // secondary weapon has been bought, equipped and upgraded.
        Play.Boot();
        Assert.False(Play.Interactable("playButton"));
        Assert.False(Play.Interactable("suitButton"));
        Play.Do("click secondaryWeaponButton", "click rightButton", "click secondaryButton");
        Assert.Equal("EQUIP", Play.Label("secondaryButton"));
        // Upgrade stays disabled until the bought weapon is equipped, and play stays locked after
        // equipping.
        Assert.False(Play.Interactable("secondaryUpgradeButton"));
        Play.Do("click secondaryButton");
        Assert.False(Play.Interactable("playButton"));
        Play.Do("click secondaryUpgradeButton");
        // The upgrade unlocks play and raises the minigun to level 1.
        Assert.True(Play.Interactable("playButton"));
        Assert.Equal(1, Play.Saves.currentMinigunWeapon.level);

        // Play writes the saves to disk with the tutorial flag cleared and weapon 1 equipped and
        // owned, then loads the level.
        Play.Do("click playButton", "wait 0.1");
        Assert.True(LevelController.instance != null);
        GameSaves saved = Play.SavedOnDisk;
        Assert.False(saved.tutorialMenu);
        Assert.Equal(1, saved.currentSecondaryWeapon);
        Assert.Equal(1, saved.secondaryWeaponsOwned[1]);
    }

    [Fact]
    public void BottomMenuSlidesInWithItsBackButtonAndOutAgain()
    {
        // backButton is absent until the upgrade panel opens; within 0.3 seconds the bottom menu
        // slides to x 0 and fades in, and back returns it to x -450, faded out and not
        // interactable.
        Play.Boot(Play.Veteran);
        CanvasGroup bottom = Play.Get<CanvasGroup>("bottomMenuPanel");
        Assert.Null(GameObject.Find("backButton"));
        Play.Do("click upgradeButton_Title", "wait 0.3");
        Assert.Equal(0, bottom.transform.position.x, 3);
        Assert.Equal(1, bottom.alpha);
        Assert.True(Play.Get<TitleScreenController>("TitleScreen").upgradePanelActive);
        Play.Do("click backButton", "wait 0.3");
        Assert.Equal(-450, bottom.transform.position.x, 3);
        Assert.Equal(0, bottom.alpha);
        Assert.False(bottom.interactable);
    }

    [Fact]
    public void SuitsAreBrowsedByArrowsAndSwipesWithinTheirBounds()
    {
        // Suits are bounded: left is disabled on the first and right on the third; swiping left at
        // the third changes nothing, and swiping right goes back one.
        Play.Boot(Play.Veteran);
        Play.Do("click upgradeButton_Title", "click suitButton");
        Assert.False(Play.Interactable("leftButton"));
        Play.Do("click rightButton", "click rightButton");
        Assert.Equal("IRON AVENGER MK3", Play.Text("armorName"));
        Assert.False(Play.Interactable("rightButton"));
        Play.Do("swipe left");
        Assert.Equal("IRON AVENGER MK3", Play.Text("armorName"));
        Play.Do("swipe right");
        Assert.Equal("IRON AVENGER MK2", Play.Text("armorName"));
        Assert.Equal("BUY 3000", Play.Label("armorButton"));
    }

    [Fact]
    public void SecondaryWeaponsAreBrowsedBySwipeAndBoughtEquippedAndUpgraded()
    {
        Play.Boot(Play.Veteran);
        // Two left swipes from the first secondary weapon reach the sniper; the first press builds
        // it for 500, the second equips it as weapon 2, and an upgrade takes it to level 2, with
        // the next costing 1000.
        Play.Do("click upgradeButton_Title", "click secondaryWeaponButton", "swipe left", "swipe left");
        Assert.Equal("Sniper", Play.Text("secondaryName"));
        Assert.Equal("BUILD 500", Play.Label("secondaryButton"));
        Play.Do("click secondaryButton", "click secondaryButton");
        Assert.Equal(2, Play.Saves.currentSecondaryWeapon);
        Play.Do("click secondaryUpgradeButton");
        Assert.Equal("2", Play.Text("secondaryLevel"));
        Assert.Equal("UPGRADE 1000", Play.Label("secondaryUpgradeButton"));
    }

    [Fact]
    public void ArmourIsBoughtEquippedAndUpgradedUntilMax()
    {
        // With 3000 money, MK3 at 6000 stays unbought and is shown with the Holo material; MK2 is
        // then bought, shown with Diffuse and its jetpack, and equipped as player 1.
        Play.Boot(saves => { Play.Veteran(saves); saves.money = 3000; });
        Play.Do("click upgradeButton_Title", "click suitButton", "click rightButton", "click rightButton", "click armorButton");
        Assert.Equal("BUY 6000", Play.Label("armorButton"));
        Assert.Equal("Holo", Play.Get<Renderer>("Suit2").material.name);
        Play.Do("click leftButton", "click armorButton");
        Assert.Equal("EQUIP", Play.Label("armorButton"));
        Assert.Equal("Diffuse", Play.Get<Renderer>("Suit2").material.name);
        Assert.NotNull(GameObject.Find("Suit2Jetpack"));
        Play.Do("click armorButton");
        Assert.Equal(1, Play.Saves.currentPlayer);
        Assert.Equal("UPGRADE 200", Play.Label("armorButton"));
        // Four upgrades from level 1 reach level 5, where the button reads MAX and is disabled.
        for (int i = 0; i < 4; i++) Play.Do("click armorButton");
        Assert.Equal("MAX", Play.Label("armorButton"));
        Assert.False(Play.Interactable("armorButton"));
        Assert.Equal("5", Play.Text("armorLevel"));
    }

    [Fact]
    public void PrimaryWeaponUpgradeIsRefusedWhenShortAndStopsAtMax()
    {
        // With 100 money the first upgrade is refused and the level stays 1, while the camera
        // moves to the front view; at 150 it goes through to level 2, and three more presses end
        // at MAX.
        Play.Boot(saves => { Play.Veteran(saves); saves.money = 100; });
        Play.Do("click upgradeButton_Title", "click primaryWeaponButton", "click primaryButton");
        Assert.Equal("1", Play.Text("primaryLevel"));
        Assert.Equal(Play.Get<Transform>("FrontPlayerView").position.z, Play.Get<Transform>("PlayerCam").position.z);
        Play.Saves.money = 150;
        Play.Do("click primaryButton");
        Assert.Equal("2", Play.Text("primaryLevel"));
        Assert.Equal("UPGRADE 300", Play.Label("primaryButton"));
        Play.Do("click primaryButton", "click primaryButton", "click primaryButton");
        Assert.Equal("MAX", Play.Label("primaryButton"));
        Assert.False(Play.Interactable("primaryButton"));
    }
}
