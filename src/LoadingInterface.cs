/*
 * A MonoBehaviour whose Awake is empty, so it has no behaviour at runtime.
 */
using UnityEngine;

public class LoadingInterface : MonoBehaviour {
    private void Awake() {
        
    }
}
