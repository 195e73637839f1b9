using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of the enemies, projectiles, impact effects and shells under itself, and
/// hands out one that is not in use, or null when all are.
/// </summary>
public class PoolingController : MonoBehaviour
{
    public static PoolingController current;

    /// <summary>
    /// One prefab per EnemyType, in the enum's order.
    /// </summary>
    [SerializeField] private GameObject[] enemyPrefabs;
    /// <summary>
    /// One prefab per ProjectileType, in the enum's order.
    /// </summary>
    [SerializeField] private GameObject[] projectilePrefabs;
    /// <summary>
    /// Indexed by GenericProjectile.effect.
    /// </summary>
    [SerializeField] private GameObject[] effectPrefabs;
    [SerializeField] private GameObject shellPrefab;
    [SerializeField] private int amountPerPrefab = 10;

    private List<GameObject>[] enemies;
    private List<GameObject>[] projectiles;
    private List<GameObject>[] effects;
    private List<GameObject> shells;

    private void Awake()
    {
        current = this;
        enemies = CreatePools(enemyPrefabs);
        projectiles = CreatePools(projectilePrefabs);
        effects = CreatePools(effectPrefabs);
        shells = CreatePool(shellPrefab);
    }

    private List<GameObject>[] CreatePools(GameObject[] prefabs)
    {
        List<GameObject>[] pools = new List<GameObject>[prefabs.Length];
        for (int i = 0; i < prefabs.Length; i++)
        {
            pools[i] = CreatePool(prefabs[i]);
        }
        return pools;
    }

    private List<GameObject> CreatePool(GameObject prefab)
    {
        List<GameObject> pool = new List<GameObject>();
        for (int i = 0; prefab != null && i < amountPerPrefab; i++)
        {
            GameObject copy = Instantiate(prefab) as GameObject;
            copy.SetActive(false);
            copy.transform.SetParent(transform);
            pool.Add(copy);
        }
        return pool;
    }

    private static GameObject GetFree(List<GameObject>[] pools, int index)
    {
        return index < pools.Length ? GetFree(pools[index]) : null;
    }

    private static GameObject GetFree(List<GameObject> pool)
    {
        foreach (GameObject pooled in pool)
        {
            if (!pooled.activeSelf)
            {
                return pooled;
            }
        }
        return null;
    }

    public GameObject GetEnemy(EnemyType enemyType)
    {
        return GetFree(enemies, (int) enemyType);
    }

    public GameObject GetProjectileObject(ProjectileType projectileType)
    {
        return GetFree(projectiles, (int) projectileType);
    }

    public GameObject GetEffectObject(int effect)
    {
        return GetFree(effects, effect);
    }

    public GameObject GetShellObject()
    {
        return GetFree(shells);
    }
}
