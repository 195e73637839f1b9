using UnityEngine;

/// <summary>
/// Shows a menu model as owned (diffuse) or not yet owned (holo).
/// </summary>
public class ChangeMaterial : MonoBehaviour
{
    [SerializeField] private Renderer[] renderers;
    [SerializeField] private Material diffuseMaterial;
    [SerializeField] private Material holoMaterial;

    public void SetMaterialDiffuse()
    {
        SetMaterial(diffuseMaterial);
    }

    public void SetMaterialHolo()
    {
        SetMaterial(holoMaterial);
    }

    private void SetMaterial(Material material)
    {
        foreach (Renderer modelRenderer in renderers)
        {
            modelRenderer.material = material;
        }
    }
}
