using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Reads the player's buttons for the older PlayerController.
/// </summary>
public class PlayerInputController : MonoBehaviour
{
    public UserInput GetInput()
    {
        UserInput userInput = new UserInput();
        userInput.special = CrossPlatformInputManager.GetButton("Special");
        return userInput;
    }
}
