using System;

/// <summary>
/// Everything the player has earned and chosen; the field values are a new game's defaults.
/// </summary>
[Serializable]
public class GameSaves
{
    /// <summary>
    /// A zero-based level: of a skin, an upgrade or a weapon.
    /// </summary>
    [Serializable]
    public class Level
    {
        public int level;
    }

    /// <summary>
    /// What each suit has: its skins and its upgrade levels.
    /// </summary>
    [Serializable]
    public class PlayerProperties
    {
        public Level currentSkin = new Level();
        public int[] skinOwned = { 1, 0, 0 };
        public Level specialWeaponLevel = new Level();
        public Level armorLevel = new Level();
        public Level primaryWeaponLevel = new Level();
    }

    public bool tutorialSeen;
    public bool tutorialMenu = true;

    public int currentPlayer;
    public int currentMenuPlayer;
    public int currentSecondaryWeapon;
    public int currentMenuSecondaryWeapon;

    public int money = 5000;

    public PlayerProperties[] playerProperties = { new PlayerProperties(), new PlayerProperties(), new PlayerProperties() };
    public int[] characterOwned = { 1, 0, 0 };
    public int[] charactersPrices = { 0, 3000, 6000 };
    public int[] secondaryWeaponsOwned = { 1, 0, 0 };
    public int[] secondaryWeaponsPrices = { 0, 1500, 3000 };

    public Level currentGunWeapon = new Level();
    public Level currentMinigunWeapon = new Level();
    public Level currentSniperWeapon = new Level();
}
