/*
 * Shop panel for upgrading the current player's primary gun. Start reads the saved state and the
 * config, wires the tab and upgrade buttons, and fills in the price, the level label and the
 * damage and range sliders. A purchase checks and subtracts money, raises the saved gun level by
 * one, redraws every element from the new level and saves. Every lookup indexes config arrays by
 * the saved level, so those arrays must cover it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrimaryWeaponPanel : MonoBehaviour
{
    [SerializeField]
    private Button tabButton;
    [SerializeField]
    private Text upgradeLevelText;
    [SerializeField]
    private Button upgradeButton;
    [SerializeField]
    private Text upgradePriceText;
    [SerializeField]
    private Slider damageSlider;
    [SerializeField]
    private Slider rangeSlider;
    [SerializeField]
    private TopInfoPanel topInfoPanel;

    private GameStatus gameStatus;
    private int currentPlayer;
    private GameSaves.PlayerProperties playerProperties;
    private GameConfig gameConfig;

    private void Start()
    {
        gameStatus = GameController.current.GetGameStatus();
        gameConfig = GameController.current.GetGameConfig();

        currentPlayer = gameStatus.gameSaves.currentPlayer;
        playerProperties = gameStatus.gameSaves.playerProperties[currentPlayer];

        tabButton.onClick.AddListener(SetSibling);
        upgradeButton.onClick.AddListener(BuyUpgrade);

        SetUpgradePrice();
        SetUpgradeLevelText();
        UpdateDamageSlider();
        UpdateRangeSlider();
    }

    /// <summary>
    /// A level with a next price shows that price, otherwise MAX disables the button.
    /// </summary>
    private void SetUpgradePrice()
    {
        // With 4 prices and level 2, the target 3 is below 4, so price[3] is shown. At level 3 the
        // target 4 is past the end, so MAX is shown.
        if (gameStatus.gameSaves.currentGunWeapon.level + 1 <
            gameConfig.playerProperties[currentPlayer].deffensiveProperties.upgradePrice.Length)
        {
            // The price list is indexed by the target level.
            upgradePriceText.text = gameConfig.playerProperties[currentPlayer].deffensiveProperties
                .upgradePrice[gameStatus.gameSaves.currentGunWeapon.level + 1].ToString();
        }
        else
        {
            upgradePriceText.text = "MAX";
            upgradeButton.interactable = false;
        }
    }

    private void SetUpgradeLevelText()
    {
        // Uses the same bound as SetUpgradePrice. At the last level it also submits the upgrader
        // achievement, again on each Start or purchase.
        if (gameStatus.gameSaves.currentGunWeapon.level + 1 <
            gameConfig.playerProperties[currentPlayer].deffensiveProperties.upgradePrice.Length)
        {
            upgradeLevelText.text = "LEVEL " + (gameStatus.gameSaves.currentGunWeapon.level + 1);
        }
        else
        {
            GameController.current.GetAchievementManager().SumbitAchievement(AchievementName.achievement_upgrader);
            upgradeLevelText.text = "LEVEL MAX";
        }
    }

    /// <summary>
    /// Moves the panel to the end of its parent's children, so it draws above its siblings.
    /// </summary>
    private void SetSibling()
    {
        transform.SetAsLastSibling();
    }

    private void BuyUpgrade()
    {
        // Leaves everything unchanged when the next price exceeds the money; money equal to the
        // price is enough.
        if (gameConfig.playerProperties[currentPlayer].deffensiveProperties
                .upgradePrice[gameStatus.gameSaves.currentGunWeapon.level + 1] > gameStatus.gameSaves.money)
        {
            return;
        }

        gameStatus.gameSaves.money -=
            gameConfig.playerProperties[currentPlayer].deffensiveProperties
                .upgradePrice[gameStatus.gameSaves.currentGunWeapon.level + 1];
        // The level rises before the redraw calls so they read the new level; saving last keeps
        // money and level together.
        gameStatus.gameSaves.currentGunWeapon.level++;
        topInfoPanel.UpdateMoney();
        SetUpgradePrice();
        SetUpgradeLevelText();
        UpdateDamageSlider();
        UpdateRangeSlider();
        gameStatus.SaveGameStatus();
    }

    /// <summary>
    /// Damage and range come straight from the per-level config; the sliders' own ranges decide how
    /// those values look.
    /// </summary>
    private void UpdateDamageSlider()
    {
        damageSlider.value = gameConfig.playerProperties[currentPlayer].deffensiveProperties.primaryWeaponProperties
            .damage[gameStatus.gameSaves.currentGunWeapon.level];
    }

    private void UpdateRangeSlider()
    {
        rangeSlider.value = gameConfig.playerProperties[currentPlayer].deffensiveProperties.primaryWeaponProperties
            .range[gameStatus.gameSaves.currentGunWeapon.level];
    }
}
