using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the scenes' interface controllers. Every click on a button under it is handed to
/// PerformClickActions, and the iTween callbacks show or hide panels through ActivatePanel and
/// DeactivatePanel.
/// </summary>
public class GenericInterfaceController : MonoBehaviour
{
    public virtual void Start()
    {
        foreach (Button button in GetComponentsInChildren<Button>(true))
        {
            GameObject buttonObject = button.gameObject;
            button.onClick.AddListener(() => PerformClickActions(buttonObject));
        }
    }

    /// <summary>
    /// Called once the scene is loaded, with the screen it shows.
    /// </summary>
    public virtual void AllWasLoaded(InterfacesName currentScreen)
    {
        Debug.Log("Interface loaded: " + currentScreen);
    }

    public virtual void PerformClickActions(GameObject button)
    {
    }

    public virtual void OnDestroy()
    {
    }

    protected void LoadPopup(PopupNames popup)
    {
        GameController.current.GetAssetsController().LoadPopup(popup);
    }

    public void ActivatePanel(CanvasGroup panel)
    {
        SetPanel(panel, true);
    }

    public void DeactivatePanel(CanvasGroup panel)
    {
        SetPanel(panel, false);
    }

    private static void SetPanel(CanvasGroup panel, bool active)
    {
        panel.alpha = active ? 1 : 0;
        panel.interactable = active;
        panel.blocksRaycasts = active;
    }
}
