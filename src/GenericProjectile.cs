using UnityEngine;

/// <summary>
/// A pooled shot: it flies forward at its speed, turns toward its target as much as followTarget allows,
/// and goes back to the pool after its lifetime (a hit sends it back sooner).
/// </summary>
public class GenericProjectile : MonoBehaviour
{
    public float damage;
    public float speed;
    public Transform target;
    public float followTarget;
    /// <summary>
    /// The impact effect shown where it hits.
    /// </summary>
    public int effect;

    [SerializeField] private float lifeTime = 3f;

    private float elapsedTime;

    private void OnEnable()
    {
        elapsedTime = 0;
    }

    private void Update()
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime >= lifeTime)
        {
            gameObject.SetActive(false);
            return;
        }

        if (target != null && target.gameObject.activeInHierarchy)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation,
                Quaternion.LookRotation(target.position - transform.position), followTarget * Time.deltaTime);
        }
        transform.position += transform.forward * speed * Time.deltaTime;
    }
}
