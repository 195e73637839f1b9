using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's top bar: the player's money and the back button.
/// </summary>
public class TopInfoPanel : MonoBehaviour
{
    [SerializeField] private Text moneyText;
    [SerializeField] private GameObject backButton;

    private void Start()
    {
        UpdateMoney();
    }

    public void UpdateMoney()
    {
        moneyText.text = GameController.current.GetGameStatus().gameSaves.money.ToString();
    }

    public void BackButtonInScene()
    {
        backButton.SetActive(true);
    }
}
