using UnityEngine;

/// <summary>
/// A pooled impact effect, back to the pool after its moment.
/// </summary>
public class EffectProperty : MonoBehaviour
{
    public AudioSource audioSource;

    [SerializeField] private float duration = 1f;

    private float elapsedTime;

    private void OnEnable()
    {
        elapsedTime = 0;
    }

    private void Update()
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime >= duration)
        {
            gameObject.SetActive(false);
        }
    }
}
