/// <summary>
/// Popups are loaded by name, and the popup objects keep these names in the scene.
/// </summary>
public enum PopupNames
{
    ExitPopup,
    PausePopup,
    GameOverPopup
}
