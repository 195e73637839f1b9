/*
 * Serializable, so Unity can store it as a field of a component and show it in the inspector. It
 * has no methods, so the code that holds it reads and writes these fields directly.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's life, movement limits, targeting state and the three weapons' properties.
/// </summary>
[Serializable]
public class PlayerFightingProperties
{
    /// <summary>
    /// One weapon's properties: the primary, the secondary or the special.
    /// </summary>
    [Serializable]
    public class Weapon
    {
        public int ammo;
        public int maxAmmo;
        public float bulletFiered;
        public float reloadingTime;
        public float delayBetweenBullets;
        public float muzzleFlashDisableTime;
        public float range;
        public GameObject muzzleFlash;
        public Transform shellStartPosition;
        public float shellForce;
        public AudioSource audioSource;
        public bool shootFromStart;
        public ProjectileProperties bulletProperties;
    }

    public float life;

    public float coolDownPrimaryWeapon;
    public float coolDownSecondaryWeapon;
    public float coolDownSpecialWeapon;

    public bool readyForShootingPrimaryWeapon;
    public bool readyForShootingSecondaryWeapon;
    public bool readyForShootingSpecialWeapon;

    public bool primarySelected;
    public bool secondarySelected;
    public bool targetingPrimary;
    public bool targetingSecondary;

    /// <summary>
    /// Enemies are pooled and deactivated on death rather than destroyed, so these references can
    /// stay non-null after a kill; GenericEnemy.death tells a dead target from a live one.
    /// </summary>
    public GenericEnemy target;
    public GenericEnemy lastTarget;
    /// <summary>
    /// A bit set of physics layers, with one bit per layer index.
    /// </summary>
    public LayerMask layerMask;

    public float horizontalSlowDownLimit;
    public float verticalSlowDownLimit;
    public float horizontalSlowDownMaxSpeed;
    public float verticalSlowDownMaxSpeed;
    public float moveForce;
    public float rotationSpeed;

    public Weapon primaryWeaponProperties;
    public Weapon secondaryWeaponProperties;
    public Weapon specialWeaponProperties;
}
