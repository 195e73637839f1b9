using UnityEngine;

/// <summary>
/// Drives the older PlayerController's Animator from the turn toward the target and the primary trigger.
/// </summary>
public class PlayerAnimatorController : MonoBehaviour
{
    public float Yrot;
    public bool primaryWeaponTrigger;

    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        animator.SetFloat("Yrot", Yrot);
        animator.SetBool("primaryWeaponTrigger", primaryWeaponTrigger);
    }
}
