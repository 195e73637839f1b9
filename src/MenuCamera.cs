using UnityEngine;

/// <summary>
/// The menu camera, which moves between the view of the suits and the view of the equipped suit's front.
/// </summary>
public class MenuCamera : MonoBehaviour
{
    [SerializeField] private Transform characterScreenView;
    [SerializeField] private Transform frontPlayerView;

    public void CharacterScreen()
    {
        MoveTo(characterScreenView);
    }

    public void ShowFrontPlayer()
    {
        MoveTo(frontPlayerView);
    }

    private void MoveTo(Transform view)
    {
        transform.position = view.position;
        transform.rotation = view.rotation;
    }
}
