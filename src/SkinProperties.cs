/*
 * When its Button is clicked, passes itself through SkinController's static event, carrying its
 * material and index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinProperties : MonoBehaviour
{
    [SerializeField] internal Material skinMaterial;
    /// <summary>
    /// Index into the skinOwned and skinPrice arrays, so it must be within both.
    /// </summary>
    [SerializeField] internal int skinIndex;

    private void Awake()
    {
        transform.GetComponent<Button>().onClick.AddListener(Click);
    }

    private void Click()
    {
        SkinController.TriggerSkinSelectEvent(this);
    }
}
