using UnityEngine;

/// <summary>
/// A spawn point of a war zone; its children are the places its enemies walk to.
/// </summary>
public class SpawnPointController : MonoBehaviour
{
    /// <summary>
    /// The one-based numbers of the waves that may spawn here.
    /// </summary>
    public int[] wavesActive;
}
