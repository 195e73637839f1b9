using UnityEngine;

/// <summary>
/// A pooled enemy: it walks to its spawn target, then faces the player and fires its weapon. It loses
/// life to the player's projectiles and hitscan weapons, and at no life it goes back to the pool.
/// </summary>
public class GenericEnemy : MonoBehaviour
{
    public delegate void EnemyDeath(GenericEnemy enemy);

    public static event EnemyDeath onEnemyDeath;

    public static void TriggerEnemyDeathEvent(GenericEnemy enemy)
    {
        if (onEnemyDeath != null)
        {
            onEnemyDeath(enemy);
        }
    }

    [System.Serializable]
    public class EnemyProperties
    {
        [SerializeField] internal EnemyType enemyType;
        /// <summary>
        /// Life per enemy level.
        /// </summary>
        [SerializeField] internal float life;
        [SerializeField] internal float score;
        [SerializeField] internal float speed;
        [SerializeField] internal bool boss;
    }

    [SerializeField] internal EnemyProperties enemyProperties;
    [SerializeField] private WeaponProperties weaponProperties;

    public Transform spawnTarget;
    public bool death;
    public float enemyLife;
    public float initialLife;

    private Transform player;

    public void SetTheEnemy(int enemyLevel)
    {
        death = false;
        initialLife = enemyProperties.life * enemyLevel;
        enemyLife = initialLife;
        player = LevelController.instance.GetCurrentPlayer().transform;
        weaponProperties.SettingsUpWeapon(enemyLevel, player);

        if (enemyProperties.boss)
        {
            LevelController.isBossWave = true;
            LevelController.currentBoss = this;
        }
    }

    private void Update()
    {
        if (death)
        {
            return;
        }

        if (spawnTarget != null && Vector3.Distance(transform.position, spawnTarget.position) > 0.1f)
        {
            transform.position = Vector3.MoveTowards(transform.position, spawnTarget.position,
                enemyProperties.speed * Time.deltaTime);
            return;
        }

        transform.rotation = Quaternion.LookRotation(player.position - transform.position);
        weaponProperties.FireWeapon();
    }

    /// <summary>
    /// The player's shots are tagged "ProjectilePlayer"; they hurt, show their impact effect and go back
    /// to the pool, as the enemies' shots do on the player.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "ProjectilePlayer")
        {
            GenericProjectile genericProjectile = col.gameObject.GetComponent<GenericProjectile>();
            Damage(genericProjectile.damage);

            GameObject effectInstance = PoolingController.current.GetEffectObject(genericProjectile.effect);
            if (effectInstance != null)
            {
                effectInstance.transform.position = col.transform.position;
                effectInstance.SetActive(true);
            }

            col.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Takes the damage of a projectile or of a hitscan weapon's round.
    /// </summary>
    public void Damage(float amount)
    {
        if (death)
        {
            return;
        }

        enemyLife -= amount;

        if (enemyProperties.boss)
        {
            InGameController.TriggerWaveChangedEvent();
        }

        if (enemyLife > 0)
        {
            return;
        }

        death = true;
        weaponProperties.StopShooting();
        if (enemyProperties.boss)
        {
            LevelController.isBossWave = false;
            LevelController.currentBoss = null;
        }
        Debug.Log(enemyProperties.enemyType + " destroyed");
        TriggerEnemyDeathEvent(this);
        gameObject.SetActive(false);
    }
}
