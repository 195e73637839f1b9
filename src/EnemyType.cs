/// <summary>
/// Also the index of each enemy prefab in the PoolingController.
/// </summary>
public enum EnemyType
{
    Enemy1,
    Enemy2,
    Enemy3,
    Enemy4,
    Enemy5,
    Enemy6,
    Enemy7
}
