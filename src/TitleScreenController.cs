using UnityEngine;

/// <summary>
/// The menu's title screen; the upgrade screen tells it whether the upgrade panel is in.
/// </summary>
public class TitleScreenController : MonoBehaviour
{
    public bool upgradePanelActive;
}
