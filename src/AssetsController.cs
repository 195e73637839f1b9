using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scenes and the popups. Once a scene is loaded, its interface controller is told which
/// screen it is.
/// </summary>
public class AssetsController : MonoBehaviour
{
    private void Awake()
    {
        SceneManager.sceneLoaded += HandleSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= HandleSceneLoaded;
    }

    public void LoadNewScene(SceneNames scene, bool fade)
    {
        Debug.Log("Loading scene " + scene);
        SceneManager.LoadScene(scene.ToString());
    }

    private void HandleSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        GenericInterfaceController interfaceController = FindObjectOfType<GenericInterfaceController>();
        if (interfaceController != null)
        {
            interfaceController.AllWasLoaded(scene.name == SceneNames.Game.ToString()
                ? InterfacesName.InGame
                : InterfacesName.UpgradeScreen);
        }
    }

    /// <summary>
    /// Shows the popup from its prefab, under the popup's own name.
    /// </summary>
    public GameObject LoadPopup(PopupNames popup)
    {
        GameObject popupObject = Instantiate(Resources.Load<GameObject>(popup.ToString())) as GameObject;
        popupObject.name = popup.ToString();
        return popupObject;
    }
}
