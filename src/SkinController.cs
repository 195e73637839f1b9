/*
 * Shop skin picker. Each SkinProperties button raises the static onSkinSelect event. This
 * controller then equips a skin the player owns, or shows the price and a buy button for one they
 * don't. Buying subtracts money, marks the skin owned, equips it and refreshes the money display.
 * Equipping stores the index as the current skin level and saves, and Start applies the saved skin
 * from playerMaterial.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void SkinSelect(SkinProperties script);

public class SkinController : MonoBehaviour
{
    [SerializeField] private Renderer characterMaterial;
    [SerializeField] private Button buyButton;
    [SerializeField] private Text skinPriceText;
    [SerializeField] private TopInfoPanel topInfoPanel;

    [SerializeField] private Material[] playerMaterial;

    private GameStatus gameStatus;
    private int currentPlayer;
    private GameSaves.PlayerProperties playerProperties;
    private GameConfig gameConfig;

    private int skinIndex;

    private Material mat;

    public static event SkinSelect onSkinSelect;

    public static void TriggerSkinSelectEvent(SkinProperties script)
    {
        if (onSkinSelect != null)
        {
            onSkinSelect(script);
        }
    }

    private void Start()
    {
        gameStatus = GameController.current.GetGameStatus();
        gameConfig = GameController.current.GetGameConfig();

        currentPlayer = gameStatus.gameSaves.currentPlayer;
        playerProperties = gameStatus.gameSaves.playerProperties[currentPlayer];

        // Removed in OnDestroy, since the static event would otherwise keep calling this destroyed
        // object.
        onSkinSelect += HandleSkinSelect;
        buyButton.onClick.AddListener(BuySkin);

        buyButton.gameObject.SetActive(false);

        SetPlayerSkin();
    }

    private void SetPlayerSkin()
    {
        if (characterMaterial != null) //Si esta en el shop
        {
            // playerMaterial is indexed by the saved skin level, so it needs one material per skin
            // index.
            characterMaterial.material = playerMaterial[playerProperties.currentSkin.level];
        }
    }

    private void SetSkinPrice()
    {
        skinPriceText.text = gameConfig.playerProperties[currentPlayer].skinPrice[skinIndex].ToString();
    }

    private void BuySkin()
    {
        // Money equal to the price is enough. The money and ownership changes are saved only
        // through EquipSkin, and only when characterMaterial is set.
        if (gameConfig.playerProperties[currentPlayer].skinPrice[skinIndex] > gameStatus.gameSaves.money)
        {
            return;
        }

        gameStatus.gameSaves.money -= gameConfig.playerProperties[currentPlayer].skinPrice[skinIndex];
        // Ownership is stored as 1, which is the value HandleSkinSelect checks for.
        playerProperties.skinOwned[skinIndex] = 1;

        buyButton.gameObject.SetActive(false);
        GameController.current.GetAchievementManager().SumbitAchievement(AchievementName.achievement_beautifull);
        EquipSkin();
        topInfoPanel.UpdateMoney();
    }

    private void HandleSkinSelect(SkinProperties script)
    {
        // skinIndex and mat keep the last selection, so BuySkin and EquipSkin act on that skin.
        skinIndex = script.skinIndex;
        mat = script.skinMaterial;

        if (playerProperties.skinOwned[skinIndex] == 1)
        {
            EquipSkin();
            buyButton.gameObject.SetActive(false);
        }
        else
        {
            SetSkinPrice();
            buyButton.gameObject.SetActive(true);
        }
    }

    private void EquipSkin()
    {
        // Without a renderer, this neither applies the material nor stores and saves the skin.
        if (characterMaterial != null)
        {
            characterMaterial.material = mat;
            playerProperties.currentSkin.level = skinIndex;
            gameStatus.SaveGameStatus();
        }
    }

    private void OnDestroy()
    {
        onSkinSelect -= HandleSkinSelect;
    }
}
