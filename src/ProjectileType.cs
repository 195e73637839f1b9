/// <summary>
/// Also the index of each projectile prefab in the PoolingController.
/// </summary>
public enum ProjectileType
{
    PlayerBullet,
    EnemyBullet,
    SpecialMissile
}
