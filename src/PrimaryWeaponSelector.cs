/*
 * Wires its own Button's click to an empty handler and exposes a weapon image field.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrimaryWeaponSelector : MonoBehaviour
{
    [SerializeField] internal Image weaponImage;

    private void Awake()
    {
        transform.GetComponent<Button>().onClick.AddListener(Click);
    }

    private void Click()
    {
    }
}
