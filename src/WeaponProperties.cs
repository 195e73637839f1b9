/*
 * Arms and fires an enemy weapon. SettingsUpWeapon scales projectile damage and homing from base
 * values captured in Awake, shows the graphic for the enemy level, and arms the weapon. FireWeapon
 * runs one burst of ammo rounds at a time. Each round fires a pooled projectile from the upper
 * muzzle and, when a lower muzzle exists, a second one after a delay. Reloading then re-arms the
 * weapon after reloadingTime. StopShooting halts all of this and leaves the weapon unarmed until
 * SettingsUpWeapon is called again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class WeaponProperties : MonoBehaviour
{
    #region Variables
    [SerializeField]
    internal Transform graphicWeaponHolder;

    [SerializeField]
    internal Transform projectileUpStartPosition;
    [SerializeField] internal Transform projectileDownStartPosition;

    [SerializeField] internal GameObject muzzleFlashUp;
    [SerializeField] internal GameObject muzzleFlashDown;
    [SerializeField] internal Transform shellStartPosition;
    /// <summary>
    /// How long, in seconds, the lower muzzle flash object stays enabled after each lower shot.
    /// </summary>
    [SerializeField] internal float muzzleFlashDisableTime = .05f;
    [SerializeField] internal float shellOutForce;

    /// <summary>
    /// The wait between the upper and lower projectile within one round.
    /// </summary>
    [SerializeField] internal float delayBetweenProjectilesUpDown;

    [SerializeField] internal float delayBetweenRounds;
    [SerializeField] internal float reloadingTime;
    /// <summary>
    /// Rounds per burst, compared against an int counter. For example, 2.5 gives rounds 0, 1 and 2.
    /// </summary>
    [SerializeField] internal float ammo;

    [SerializeField] internal ProjectileProperties projectileProperties;

    /// <summary>
    /// The upper projectile gets these as random angle offsets in degrees. The lower one gets them
    /// as a random position offset.
    /// </summary>
    [SerializeField] private float XRangeMinim;
    [SerializeField] private float XRangeMaxim;
    [SerializeField] private float YRangeMinim;
    [SerializeField] private float YRangeMaxim;

    [SerializeField] AudioSource fireAudioSource;

    /// <summary>
    /// Starts false, so FireWeapon does nothing before SettingsUpWeapon runs.
    /// </summary>
    bool readyForShooting = false;
    /// <summary>
    /// Seconds accumulated during reload. SettingsUpWeapon also resets it, because a stopped reload
    /// can leave a partial value.
    /// </summary>
    float coolDown = 0;
    Animator weaponController;

    /// <summary>
    /// Base values captured before any level scaling, so repeated SettingsUpWeapon calls do not
    /// compound.
    /// </summary>
    float originalDamage;
    float originalFollowTarget;
    #endregion




    #region Monobehaviour_Functions



    /// <summary>
    /// Captures the base values before SettingsUpWeapon changes them. The effects volume is read
    /// once here.
    /// </summary>
    private void Awake()
    {
        originalDamage = projectileProperties.damage;
        originalFollowTarget = projectileProperties.followTarget;
        fireAudioSource.volume = GameController.current.GetSoundController().GetFxVolume();
    }



    #endregion

    #region Weapon_Variables

    /// <summary>
    /// Damage is the base plus multiplier times level, so base 10, multiplier 2 and level 3 give
    /// 16. Child index level-1 is shown and the rest are hidden, so level 1 shows child 0. A level
    /// outside the children hides them all. weaponController keeps its earlier value when the shown
    /// child has no Animator.
    /// </summary>
    public void SettingsUpWeapon(int enemyLevel, Transform target)
    {
        readyForShooting = true;
        coolDown = 0;
        projectileProperties.damage = originalDamage + projectileProperties.damageMultiplierPerLevel * enemyLevel;
        projectileProperties.followTarget = originalFollowTarget + projectileProperties.followMultiplierTarget * enemyLevel;
        projectileProperties.target = target;
        for (int i = 0; i < graphicWeaponHolder.childCount; i++)
        {
            if (i == enemyLevel - 1)
            {
                if(graphicWeaponHolder.GetChild(i).GetComponent<Animator>() != null)
                {
                    weaponController = graphicWeaponHolder.GetChild(i).GetComponent<Animator>();

                }
                graphicWeaponHolder.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                graphicWeaponHolder.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    bool ReadyForShooting()
    {
        return readyForShooting;
    }

    /// <summary>
    /// Clearing the flag before the burst makes further calls no-ops until Reloading sets it again.
    /// </summary>
    public void FireWeapon()
    {
        if (!ReadyForShooting())
            return;

        readyForShooting = false;
        StartCoroutine(StartShooting());

    }

    /// <summary>
    /// Each round fires the upper projectile with a sound. When muzzleFlashDown is assigned it
    /// waits, fires the lower one, and then waits delayBetweenRounds. Reloading starts after the
    /// last round.
    /// </summary>
    IEnumerator StartShooting()
    {
        for (int i = 0; i < ammo; i++)
        {
            if (weaponController != null)
            {
                weaponController.SetBool("shoot", true);
            }
            InstantiateProjectileUp();
            fireAudioSource.Play();
            if (muzzleFlashDown != null)
            {
                yield return new WaitForSeconds(delayBetweenProjectilesUpDown);
                InstantiateProjectileDown();
                fireAudioSource.Play();
            }
            yield return new WaitForSeconds(delayBetweenRounds);
        }

        StartCoroutine(Reloading());
    }

    /// <summary>
    /// Stopping mid-burst or mid-reload leaves readyForShooting false, so the weapon stays silent
    /// until SettingsUpWeapon runs again. The lower muzzle flash is turned off here, since its
    /// pending disable is stopped too.
    /// </summary>
    public void StopShooting()
    {
        StopAllCoroutines();
        if (muzzleFlashDown != null)
        {
            muzzleFlashDown.SetActive(false);
        }
        if(weaponController != null)
        {
            weaponController.SetBool("shoot", false);

        }
    }

    /// <summary>
    /// The wait is counted from Time.deltaTime, so it follows game time frame by frame. It re-arms
    /// the weapon only if it is not stopped before finishing.
    /// </summary>
    IEnumerator Reloading()
    {
        if (weaponController != null)
        {
            weaponController.SetBool("shoot", false);
        }
        while (coolDown < reloadingTime)
        {
            coolDown += Time.deltaTime;
            yield return null;
        }
        coolDown = 0;
        readyForShooting = true;

    }

    #endregion


    #region Projectiles Related Functions

    /// <summary>
    /// Fires nothing if muzzleFlashUp is unassigned or the pool returns null. It plays the flash's
    /// first child particle system rather than toggling the flash object.
    /// </summary>
    void InstantiateProjectileUp()
    {
        if (muzzleFlashUp == null)
            return;

        GameObject projectile = PoolingController.current.GetProjectileObject(projectileProperties.projectileType);
        if (projectile == null)
            return;

        GenericProjectile projectileController;
        projectileController = projectile.GetComponent<GenericProjectile>();
        projectile.transform.position = muzzleFlashUp.transform.position;
        projectile.transform.eulerAngles = muzzleFlashUp.transform.eulerAngles + new Vector3(UnityEngine.Random.Range(XRangeMinim, XRangeMaxim), UnityEngine.Random.Range(YRangeMinim, YRangeMaxim), 0);


        projectile.tag = "Projectile";
        projectile.layer = LayerMask.NameToLayer("BulletEnemy");
        // The level-scaled values are copied at fire time, so a later SettingsUpWeapon call
        // changes only later shots.
        projectileController.damage = projectileProperties.damage;
        projectileController.speed = projectileProperties.moveSpeed;
        projectileController.target = projectileProperties.target;
        projectileController.followTarget = projectileProperties.followTarget;
        projectile.SetActive(true);

        muzzleFlashUp.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
    }

    void InstantiateProjectileDown()
    {
        if (muzzleFlashDown == null)
        {
            return;
        }

        GameObject projectile = PoolingController.current.GetProjectileObject(projectileProperties.projectileType);
        if (projectile == null)
        {
            return;
        }

        GenericProjectile projectileController;
        projectileController = projectile.GetComponent<GenericProjectile>();
        projectile.transform.position = muzzleFlashDown.transform.position+ new Vector3(UnityEngine.Random.Range(XRangeMinim, XRangeMaxim), UnityEngine.Random.Range(YRangeMinim, YRangeMaxim), 0);
        projectile.transform.eulerAngles = muzzleFlashDown.transform.eulerAngles;
        projectile.tag = "Projectile";
        projectile.layer = LayerMask.NameToLayer("BulletEnemy");


        projectileController.damage = projectileProperties.damage;
        projectileController.speed = projectileProperties.moveSpeed;
        projectileController.target = projectileProperties.target;
        projectileController.followTarget = projectileProperties.followTarget;
        projectile.SetActive(true);

        // Each lower shot starts its own disable coroutine. StopShooting turns the flash off
        // itself when it stops them.
        muzzleFlashDown.SetActive(true);
        StartCoroutine(DisableMuzzleFlashDown(muzzleFlashDisableTime));


        // A shell is ejected only with the lower projectile.
        if (shellStartPosition != null)
        {
            InstantiateShell();
        }
    }

    IEnumerator DisableMuzzleFlashUp(float time)
    {
        yield return new WaitForSeconds(time);

    }

    IEnumerator DisableMuzzleFlashDown(float time)
    {
        yield return new WaitForSeconds(time);
        muzzleFlashDown.SetActive(false);
    }

    /// <summary>
    /// Returns with no shell if the pool is empty. A shell without a Rigidbody is placed but gets
    /// no push.
    /// </summary>
    void InstantiateShell()
    {
        GameObject shell = PoolingController.current.GetShellObject();
        if (shell == null)
        {
            return;
        }
        shell.transform.position = shellStartPosition.position;
        shell.transform.rotation = UnityEngine.Random.rotation;
        shell.transform.localScale = new Vector3(2, 2, 2);
        shell.SetActive(true);
        Rigidbody shellRigidbody = shell.GetComponent<Rigidbody>();
        if (shellRigidbody)
        {

            shellRigidbody.AddForce(shellStartPosition.forward * shellOutForce);

        }

    }
    #endregion
}

/// <summary>
/// damage and followTarget are overwritten by SettingsUpWeapon. The serialized values serve as the
/// level-0 base captured in Awake.
/// </summary>
[System.Serializable]
public class ProjectileProperties
{
    [SerializeField] internal ProjectileType projectileType;
    [SerializeField] internal float damage;
    [SerializeField] internal float moveSpeed;
    [SerializeField] internal float damageMultiplierPerLevel;
    [SerializeField] internal Transform target;
    [SerializeField] internal float followMultiplierTarget;
    [SerializeField] internal float followTarget;
}
