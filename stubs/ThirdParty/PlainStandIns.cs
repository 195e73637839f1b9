// Plain stand-ins, no work: Amplify Color's camera effect and AUXSummer's shadow setting (renderer
// settings), Final IK's AimIK (an animation solver) and the Binnacle radar display. They keep what is set.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public Texture LutTexture;
    public float BlendAmount;
}

public class BinnacleScript : MonoBehaviour
{
    public Transform player;
    public Transform playerCamera;
}

namespace AUXSummer
{
    public static class ShadowUtil
    {
        public static void SetGlobalShadow(float strength, Vector3 direction, float distance) { }
    }
}

namespace RootMotion.FinalIK
{
    [System.Serializable]
    public class IKSolverAim
    {
        public Transform target;
    }

    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }
}
