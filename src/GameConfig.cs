/*
 * Plain data that GameController.Awake deserializes once with JsonUtility from the GameConfig text
 * asset and hands out through GetGameConfig. The field names must match the JSON keys, since
 * JsonUtility maps by name; renaming a field, its spelling included, leaves that value at its
 * default.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's balance: the three suits and the three secondary weapons, five levels each. Loaded from
/// Resources/GameConfig.json; the sprites are art the data file does not hold.
/// </summary>
[Serializable]
public class GameConfig
{
    /// <summary>
    /// Each array holds one value per level, so one level's stats are read from the same index in
    /// every array.
    /// </summary>
    [Serializable]
    public class WeaponStats
    {
        public int[] ammo;
        public int[] maxAmmo;
        public float[] damage;
        public float[] range;
        public float[] rateOfFire;
        public float[] reloadingTime;
        public float[] overheatTime;
    }

    [Serializable]
    public class SuitProperties
    {
        public float[] life;
    }

    [Serializable]
    public class DeffensiveProperties
    {
        public int[] armorPrice;
        public int[] upgradePrice;
        public Sprite primarySprite;
        public Sprite specialSprite;
        public SuitProperties suitProperties;
        public WeaponStats primaryWeaponProperties;
        public WeaponStats specialWeaponProperties;
    }

    /// <summary>
    /// The speed is a single value for the suit, not an array per level like the other stats.
    /// </summary>
    [Serializable]
    public class PlayerProperties
    {
        public DeffensiveProperties deffensiveProperties;
        public int[] skinPrice;
        public float speed;
    }

    [Serializable]
    public class OffensiveProperties
    {
        public int[] gunWeaponPrices;
        public int[] minigunWeaponPrices;
        public int[] sniperWeaponPrices;
        public Sprite gunWeaponSprite;
        public Sprite minigunWeaponSprite;
        public Sprite sniperWeaponSprite;
        public WeaponStats secondaryWeaponProperties;
        public WeaponStats minigunWeaponProperties;
        public WeaponStats sniperWeaponProperties;
    }

    /// <summary>
    /// Top level of the JSON: an array with one entry per suit and a single object for the
    /// secondary weapons.
    /// </summary>
    public PlayerProperties[] playerProperties;
    public OffensiveProperties offensiveProperties;
}
