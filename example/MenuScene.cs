// The first scene (the GameController) and the menu scene, built in code as the scene files hold them.
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// The boot scene and the menu scene are built in code. Fields are filled by name through
/// `Host.Set` or `Kit.SetFields`.
/// </summary>
public static class MenuScene
{
    public static void BuildBoot()
    {
        // One object holds sound, assets, achievements and the game controller, added in that
        // order.
        GameObject go = Obj("GameController");
        AudioSource music = go.AddComponent<AudioSource>();
        music.clip = Blank<AudioClip>("MusicLoop");
        // The music source, with a blank "MusicLoop" clip, is handed to `SoundController`.
        Host.Set(go.AddComponent<SoundController>(), "musicSource", music);
        go.AddComponent<AssetsController>();
        go.AddComponent<AchievementManager>();
        go.AddComponent<GameController>();
    }

    public static void BuildMenu()
    {
        Transform canvas = Obj("Canvas").transform;
        Add<FingersScript>("FingersScript");

        // This camera is not tagged MainCamera, so `Camera.main` does not return it and
        // `Commands.Aim` leaves it alone.
        GameObject cam = Obj("PlayerCam", null, new Vector3(0, 2, -6));
        cam.AddComponent<Camera>();
        MenuCamera menuCamera = cam.AddComponent<MenuCamera>();
        Host.Set(menuCamera, "characterScreenView", Obj("CharacterScreenView", null, new Vector3(0, 2, -6)).transform);
        Host.Set(menuCamera, "frontPlayerView", Obj("FrontPlayerView", null, new Vector3(0, 1.5f, -3)).transform);

        TopInfoPanel topInfoPanel = Add<TopInfoPanel>("TopInfoPanel", canvas);
        Host.Set(topInfoPanel, "moneyText", Text("moneyText", topInfoPanel.transform));
        Button backButton = Button("backButton", topInfoPanel.transform);
        // The back button starts hidden, and its click is wired below to `BottomMenuPanelOut`.
        backButton.gameObject.SetActive(false);
        Host.Set(topInfoPanel, "backButton", backButton.gameObject);

        UpgradeScreenController upgrade = Add<UpgradeScreenController>("UpgradeScreen", canvas);
        Transform u = upgrade.transform;
        TitleScreenController title = Add<TitleScreenController>("TitleScreen", canvas);
        // The title's upgrade button opens the bottom menu panel; the back button closes it.
        Button("upgradeButton_Title", title.transform, upgrade.BottomMenuPanelIn);
        backButton.onClick.AddListener(upgrade.BottomMenuPanelOut);

        // The bottom panel sits at x -450 and the skins panel at y -125. The three weapon panels
        // start at x 960.
        Transform bottom = Panel("bottomMenuPanel", u, new Vector3(-450, 0, 0)).transform;
        Transform skins = Panel("skinsPanel", u, new Vector3(0, -125, 0)).transform;
        Transform weapons = Panel("weaponsUpgradePanel", u, new Vector3(960, 0, 0)).transform;
        Transform primary = Panel("primaryWeaponPanel", u, new Vector3(960, 0, 0)).transform;
        Transform secondary = Panel("secondaryWeaponPanel", u, new Vector3(960, 0, 0)).transform;
        secondary.gameObject.AddComponent<SecondaryWeaponPanel>();
        Transform select = Obj("selectButtons", u).transform;

        // The array alternates names and values for the upgrade screen. Each slider's maximum is
        // given here, for example hitpoints 300 and primary range 60.
        object[] fields =
        {
            "bottomMenuPanel", bottom, "skinsPanel", skins, "weaponsUpgradePanel", weapons,
            "primaryWeaponPanel", primary, "secondaryWeaponPanel", secondary, "selectButtons", select.gameObject,
            "playButton", Button("playButton", bottom), "suitButton", Button("suitButton", bottom),
            "primaryWeaponButton", Button("primaryWeaponButton", bottom),
            "secondaryWeaponButton", Button("secondaryWeaponButton", bottom),
            "skinsButton", Button("skinsButton", bottom),
            "leftButton", Button("leftButton", select, upgrade.LeftButton),
            "rightButton", Button("rightButton", select, upgrade.RightButton),
            "hitpointsSlider", Slider("hitpointsSlider", weapons, 300), "armorName", Text("armorName", weapons),
            "agilitySlider", Slider("agilitySlider", weapons, 1), "primaryWeaponImage", Image("primaryWeaponImage", weapons),
            "specialWeaponImage", Image("specialWeaponImage", weapons), "armorLevel", Text("armorLevel", weapons),
            "armorButton", Button("armorButton", weapons, upgrade.ArmorButton),
            "primaryDamageSlider", Slider("primaryDamageSlider", primary, 50),
            "primaryRateOfFireSlider", Slider("primaryRateOfFireSlider", primary, 10),
            "primaryAmmoSlider", Slider("primaryAmmoSlider", primary, 50),
            "primaryRangeSlider", Slider("primaryRangeSlider", primary, 60),
            "primaryName", Text("primaryName", primary), "primaryIcon", Image("primaryIcon", primary),
            "primaryLevel", Text("primaryLevel", primary),
            "primaryButton", Button("primaryButton", primary, upgrade.PrimaryWeaponButton),
            "secondaryDamageSlider", Slider("secondaryDamageSlider", secondary, 150),
            "secondaryRateOfFireSlider", Slider("secondaryRateOfFireSlider", secondary, 1),
            "secondaryAmmoSlider", Slider("secondaryAmmoSlider", secondary, 100),
            "secondaryRangeSlider", Slider("secondaryRangeSlider", secondary, 100),
            "secondaryName", Text("secondaryName", secondary), "secondaryIcon", Image("secondaryIcon", secondary),
            "secondaryLevel", Text("secondaryLevel", secondary),
            "secondaryButton", Button("secondaryButton", secondary, upgrade.SecondaryWeaponButton),
            "secondaryUpgradeButton", Button("secondaryUpgradeButton", secondary, upgrade.SecondaryWeaponUpgradeButton),
            "topInfoPanelController", topInfoPanel, "titleScreenController", title
        };
        SetFields(upgrade, fields);
        Button("selectSecondaryWeaponButton", secondary, upgrade.SelectSecondaryWeapon);
        Button("closeSkinsButton", skins, upgrade.SkinsPanelOut);

        Transform[] playerPos = new Transform[4];
        // The four player positions are spaced 2 apart on x: 0, 2, 4, 6.
        for (int i = 0; i < 4; i++) playerPos[i] = Obj("playerPos" + i, null, new Vector3(i * 2, 0, 0)).transform;
        upgrade.playerPos = playerPos;
        GameObject[] suits = new GameObject[3];
        GameObject[] secondaryWeapons = new GameObject[3];
        // Three suits and three menu secondary weapons are built. The weapons come in the same
        // Gun, Minigun, Sniper order as the game's secondary items.
        for (int i = 0; i < 3; i++)
        {
            suits[i] = Obj("Suit" + (i + 1));
            suits[i].AddComponent<Animator>();
            // `ChangeCharacterMaterial` is passed where a `ChangeMaterial` is expected, so it
            // fills the same renderers and material fields.
            Materials(suits[i].AddComponent<ChangeCharacterMaterial>(), suits[i]);
            // `Kit.Path` creates filler children along 1,0,1,0,1,0,0 and renames the end, for
            // example to "Suit1Jetpack". The first step adds "Suit1_0" and "Suit1_1" and moves
            // into "Suit1_1".
            Path(suits[i].transform, 1, 0, 1, 0, 1, 0, 0).name = "Suit" + (i + 1) + "Jetpack";
            secondaryWeapons[i] = Obj(new[] { "Gun", "Minigun", "Sniper" }[i] + "_Menu");
            Materials(secondaryWeapons[i].AddComponent<ChangeMaterial>(), secondaryWeapons[i]);
        }
        Host.Set(upgrade, "playerCharacter", suits);
        Host.Set(upgrade, "playerSecondaryWeapons", secondaryWeapons);

        BuildSkinShop(skins, topInfoPanel);
        BuildPrimaryWeaponTab(primary, topInfoPanel);
        BuildSettings(canvas);
    }

    private static void Materials(ChangeMaterial change, GameObject model)
    {
        // The single renderer is added to the model itself, and blank diffuse and holo materials
        // are set.
        Host.Set(change, "renderers", new[] { model.AddComponent<Renderer>() });
        Host.Set(change, "diffuseMaterial", Blank<Material>("Diffuse"));
        Host.Set(change, "holoMaterial", Blank<Material>("Holo"));
    }

    private static void BuildSkinShop(Transform skins, TopInfoPanel topInfoPanel)
    {
        SkinController shop = Add<SkinController>("SkinController", skins);
        // Skin button i gets `materials[i]` and index i, in the same order as the `playerMaterial`
        // array.
        Material[] materials = Blanks<Material>("Skin", 3);
        Host.Set(shop, "characterMaterial", Add<Renderer>("ShopCharacter", skins));
        Host.Set(shop, "buyButton", Button("buyButton", skins));
        Host.Set(shop, "skinPriceText", Text("skinPriceText", skins));
        Host.Set(shop, "topInfoPanel", topInfoPanel);
        Host.Set(shop, "playerMaterial", materials);
        for (int i = 0; i < 3; i++)
        {
            SkinProperties skin = Button("skin" + i, skins).gameObject.AddComponent<SkinProperties>();
            Host.Set(skin, "skinIndex", i);
            Host.Set(skin, "skinMaterial", materials[i]);
        }
    }

    private static void BuildPrimaryWeaponTab(Transform primary, TopInfoPanel topInfoPanel)
    {
        PrimaryWeaponPanel tab = Add<PrimaryWeaponPanel>("PrimaryWeaponTab", primary);
        Transform t = tab.transform;
        Host.Set(tab, "tabButton", Button("tabButton", t));
        Host.Set(tab, "upgradeLevelText", Text("upgradeLevelText", t));
        Host.Set(tab, "upgradeButton", Button("upgradeButton", t));
        Host.Set(tab, "upgradePriceText", Text("upgradePriceText", t));
        Host.Set(tab, "damageSlider", Slider("damageSlider", t, 50));
        Host.Set(tab, "rangeSlider", Slider("rangeSlider", t, 60));
        Host.Set(tab, "topInfoPanel", topInfoPanel);
        // The weapon selector object also gets its own `Button`.
        Add<PrimaryWeaponSelector>("PrimaryWeaponSelector", t).gameObject.AddComponent<Button>();
    }

    private static void BuildSettings(Transform canvas)
    {
        SettingsPopup settings = Add<SettingsPopup>("SettingsPopup", canvas);
        Transform s = settings.transform;
        // Each of the five buttons is stored in the settings field of the same name.
        foreach (string button in new[] { "soundOffButton", "onlyFXButton", "soundAllOn", "gameControlButton", "replyTutorialButton" })
        {
            Host.Set(settings, button, Button(button, s));
        }
        // The tutorial confirmation panel holds its yes button. The game-control panel is a
        // separate bare object.
        GameObject confirm = Obj("tutorialConfirmPanel", s);
        Host.Set(settings, "tutorialConfirmPanel", confirm);
        Host.Set(settings, "yesTutorialConfirmButton", Button("yesTutorialConfirmButton", confirm.transform));
        Host.Set(settings, "gameControlPanel", Obj("gameControlPanel", s));
    }
}
