/*
 * Opens the main menu through MenuTest's Menu helper after seeding PlayerPrefs with finished
 * levels, unlock keys or settings. It then presses menu buttons and checks panels, texts, stored
 * preferences, the quality level and the loaded scene. Finished levels are keys built from scene
 * and difficulty, and these keys drive the medal count, the star sprites and which levels can be
 * played.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : MenuTest
{
    [Fact]
    public void J5_menu_start_fills_panels_and_signs_in()
    {
        // The warning flag must show the warning panel, hide the start elements and be reset to 0,
        // so the warning shows only once.
        PlayerPrefs.SetInt("ShowEarlyAccessWarnung", 1);
        SceneMenu menu = Menu();
        Assert.Equal("0 / 11", menu.txtMedals.text);
        Assert.Equal(("Level 0:", "Tutorial"), (menu.txtLevelNumber.text, menu.txtLevelName.text));
        Assert.False(menu.imgHard.enabled || menu.imgInsane.enabled || menu.txtHard.enabled);
        Assert.Equal((2f, false, true, 1), (menu.guiSensitivity.value, menu.guiInvertYAxis.isOn, menu.guiGooglePlayGamesAutologin.isOn, menu.guiGraphicsQualitity.value));
        // A fresh start stores Normal as the difficulty and applies quality 1.
        Assert.Equal("Normal", PlayerPrefs.GetString("CurrentDifficulty"));
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(menu.panelWarningEarlyAcces.activeSelf);
        Assert.False(menu.startElements.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("ShowEarlyAccessWarnung"));
        // Sign-in must happen within 0.5 s, not at once.
        Assert.False(Social.localUser.authenticated);
        Engine.Run(0.5f);
        Assert.True(Social.localUser.authenticated);
    }

    [Fact]
    public void J6_level_select_walks_levels_with_stars_and_locks()
    {
        PlayerPrefs.SetInt("LevelForestDifficultyHard", 1);
        PlayerPrefs.SetInt("LevelIntro_Part1DifficultyNormal", 1);
        SceneMenu menu = Menu();
        // Two finished level-difficulty keys give two medals out of 11.
        Assert.Equal("2 / 11", menu.txtMedals.text);
        Assert.False(menu.btnPreviousLevel.gameObject.activeSelf);
        // The query is lazy and runs once through ToArray, pressing Next four times.
        var names = Enumerable.Range(0, 4).Select(_ => { menu.OnButtonNext(); return menu.txtLevelNumber.text + menu.txtLevelName.text; });
        Assert.Equal(new[] { "Level 1:Intro", "Level 2:Forest", "Level 3:Detours", "Level 4:Burglar" }, names.ToArray());
        // Level 4 is the last, so Next hides; it is locked because level 3 is not finished, so
        // Unlock and play-previous show instead of Play.
        Assert.False(menu.btnNextLevel.gameObject.activeSelf);
        Assert.True(menu.btnUnlockLevel.activeSelf && menu.panelPlayPreviousLevel.activeSelf && !menu.btnPlay.activeSelf);
        menu.OnButtonPrevious();
        Assert.True(menu.btnPlay.activeSelf); // level 3: its previous level is finished
        menu.OnButtonPrevious();
        // Level 2 shows a gold star only for Hard, the difficulty that was finished.
        Assert.Equal((menu.imgStarEmpty, menu.imgStarGold, menu.imgStarEmpty), (menu.imgNormal.sprite, menu.imgHard.sprite, menu.imgInsane.sprite));
    }

    [Fact]
    public void Level_lock_rule_opens_by_unlock_finish_or_previous()
    {
        SceneMenu menu = Menu();
        menu.OnButtonNext();
        Assert.True(menu.btnPlay.activeSelf); // level 1 is always open
        menu.OnButtonNext();
        // With no keys set, level 2 starts locked.
        Assert.False(menu.btnPlay.activeSelf);
        foreach (string key in new[] { "LevelUnlockedLevelForest", "LevelForestDifficultyInsane", "LevelIntro_Part1DifficultyHard" })
        {
            // Clearing all keys each round leaves one opener at a time: level 2's unlock key, its
            // own finish on any difficulty, or level 1 finished on any difficulty; Previous then
            // Next re-reads level 2.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt(key, 1);
            menu.OnButtonPrevious();
            menu.OnButtonNext();
            Assert.True(menu.btnPlay.activeSelf, key);
        }
    }

    [Fact]
    public void J7_settings_save_and_restore_defaults()
    {
        SceneMenu menu = Menu();
        menu.OnButtonSettings();
        (menu.guiSensitivity.value, menu.guiInvertYAxis.isOn, menu.guiGooglePlayGamesAutologin.isOn, menu.guiGraphicsQualitity.value) = (3.5f, true, false, 4);
        // Saving must write the four keys, with the toggle stored as 0 or 1, and return to the
        // start panel.
        menu.OnButtonSettingsSave();
        Assert.Equal((3.5f, 1, 0, 4), (PlayerPrefs.GetFloat("SettingsSensitivity"), PlayerPrefs.GetInt("SettingsInvertYAxis"), PlayerPrefs.GetInt("GPGS_autoSignIn"), PlayerPrefs.GetInt("GraphicsSettings")));
        Assert.True(menu.startElements.activeSelf);
        Assert.False(menu.panelSettings.activeSelf);
        // Defaults must be restored in both PlayerPrefs and the controls.
        menu.OnButtonSettingsDefaultSettings();
        Assert.Equal((2f, 0, 1, 1), (PlayerPrefs.GetFloat("SettingsSensitivity"), PlayerPrefs.GetInt("SettingsInvertYAxis"), PlayerPrefs.GetInt("GPGS_autoSignIn"), PlayerPrefs.GetInt("GraphicsSettings")));
        Assert.Equal((2f, false, true, 1), (menu.guiSensitivity.value, menu.guiInvertYAxis.isOn, menu.guiGooglePlayGamesAutologin.isOn, menu.guiGraphicsQualitity.value));
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void J8_standard_start_stores_level_and_loads_it(int seed, bool interstitial)
    {
        PlayerPrefs.SetInt("LevelIntro_Part1DifficultyNormal", 1);
        PlayerPrefs.SetInt("GraphicsSettings", 3);
        SceneMenu menu = Menu();
        Engine.Run(3.5f);
        menu.OnButtonNext();
        menu.OnButtonNext();
        menu.OnButtonPlay();
        Assert.True(menu.panelSelectDifficulty.activeSelf);
        menu.OnButtonDifficultyHard();
        // The seed set just before the standard start decides whether an interstitial ad shows:
        // seed 1 shows one and seed 0 none.
        Random.InitState(seed);
        menu.OnButtonDisplayModeStandard();
        Assert.True(menu.loadingText.gameObject.activeSelf && menu.hintText.gameObject.activeSelf);
        Assert.NotEqual("", menu.hintText.text);
        // GetInt falls back to 9, so 0 proves VR was written and not just absent; index 2 is
        // Forest after two Next presses.
        Assert.Equal((0, "LevelForest", 2, "Hard"), (PlayerPrefs.GetInt("VR", 9), PlayerPrefs.GetString("LevelCurrentScene"), PlayerPrefs.GetInt("LevelCurrentIndex"), PlayerPrefs.GetString("CurrentDifficulty")));
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Engine.Run(1.5f);
        // After 1.5 s the level has loaded unless an ad is showing, in which case exactly one ad
        // network has recorded a show; 1 s later the level is loaded either way.
        Assert.Equal(interstitial, ActiveScene != "LevelForest");
        Assert.Equal(interstitial, UnityEngine.Advertisements.Advertisement.shown.Count + ChartboostSDK.Chartboost.shown.Count == 1);
        Engine.Run(1f);
        Assert.Equal("LevelForest", ActiveScene);
    }

    [Fact]
    public void J9_vr_start_counts_down_once_then_loads_warmup()
    {
        SceneMenu menu = Menu();
        menu.OnButtonPlay();
        menu.OnButtonDisplayModeVR();
        Assert.True(menu.panelVrInformation.activeSelf);
        // Entering VR mode starts a 15 s countdown with both buttons disabled; after 16.1 s they
        // must be enabled and the countdown text hidden.
        Assert.Equal("15 seconds left", menu.textVrInfoWaittime.text);
        Assert.False(menu.btnVrInfoStart.interactable || menu.btnVrInfoBack.interactable);
        Engine.Run(16.1f);
        Assert.True(menu.btnVrInfoStart.interactable && menu.btnVrInfoBack.interactable);
        Assert.False(menu.textVrInfoWaittime.gameObject.activeSelf);
        menu.btnVrInfoStart.interactable = false;
        menu.textVrInfoWaittime.gameObject.SetActive(true);
        // With the start button and text reset by hand, choosing VR mode again must hide the
        // countdown text straight away, so the countdown runs only once per menu.
        menu.OnButtonDisplayModeVR();
        Assert.False(menu.textVrInfoWaittime.gameObject.activeSelf);
        menu.OnButtonVrInformationStart();
        // Starting stores VR 1 and the tutorial as the current level, then loads the warm-up scene
        // within 3 s.
        Assert.Equal((1, "LevelTutorial"), (PlayerPrefs.GetInt("VR"), PlayerPrefs.GetString("LevelCurrentScene")));
        Engine.Run(3f);
        Assert.Equal("VrWarmup", ActiveScene);
    }

    [Fact]
    public void J13_credits_facebook_minigame_and_back_buttons()
    {
        SceneMenu menu = Menu();
        menu.OnButtonFacebook();
        // The button stays disabled for about 2 s while two addresses are opened in turn.
        Assert.False(menu.btnFacebook.interactable);
        Engine.Run(2.1f);
        Assert.Equal(new[] { "fb://page/100000000000000", "https://facebook.com/100000000000000" }, Application.openedURLs);
        Assert.True(menu.btnFacebook.interactable);
        menu.OnButtonFacebook();
        // Pausing the application after a press must leave only one new address, so the second one
        // is skipped.
        menu.SendMessage("OnApplicationPause", true);
        Engine.Run(2.1f);
        Assert.Equal(3, Application.openedURLs.Count);
        menu.OnButtonDownloadVrMinigame();
        Assert.StartsWith("https://play.google.com/store/apps/details", Application.openedURLs.Last());
        menu.OnButtonSelectLevel();
        menu.OnButtonPlay();
        // Back from difficulty returns to level select, and Back again returns to the start
        // elements.
        menu.OnButtonBackToSelectLevel();
        Assert.True(menu.panelSelectLevel.activeSelf && !menu.panelSelectDifficulty.activeSelf);
        menu.OnButtonBack();
        Assert.True(menu.startElements.activeSelf && !menu.panelSelectLevel.activeSelf && !menu.panelMedals.activeSelf);
        menu.OnButtonCredits();
        // Credits shows loading text and loads within the next frame.
        Assert.True(menu.loadingText.gameObject.activeSelf);
        Engine.Step();
        Assert.Equal("Credits", ActiveScene);
    }
}
