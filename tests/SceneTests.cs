/*
 * Checks the scenes outside the levels (credits, win and game-over screens, VR warm-up, intro part
 * 1 and the hint helpers) by spawning each scene script and advancing simulated time. WinScreen
 * recreates the PlayerPrefs a finished level leaves behind: scene name, index, Hard difficulty and
 * the VR flag. It then boots the persistent controllers and signs in before spawning
 * SceneWinScreen, so achievement and button checks see a signed-in user. Tests that build a scene
 * twice call Engine.Reset between the runs, because PlayerPrefs, Play Games progress and the
 * active scene are otherwise carried over.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneTests : MenuTest
{
    static SceneWinScreen WinScreen(string level, int index, bool vr = false)
    {
        PlayerPrefs.SetInt("VR", vr ? 1 : 0);
        PlayerPrefs.SetString("LevelCurrentScene", level);
        PlayerPrefs.SetInt("LevelCurrentIndex", index);
        PlayerPrefs.SetString("CurrentDifficulty", "Hard");
        Boot();
        SignIn();
        SceneWinScreen win = Engine.Spawn<SceneWinScreen>(setup: w =>
        {
            // Both the VR and non-VR survival texts get the same target, so the typing check works
            // in either mode.
            w.textLevelSurvived.text = w.textLevelSurvived_VR.text = "You survived!";
            w.dynamicUiElements = new[] { new GameObject("Buttons") };
        });
        // One step runs Start, which begins typing and schedules the buttons.
        Engine.Step();
        return win;
    }

    [Fact]
    public void J14_credits_type_text_mute_and_load_menu_once()
    {
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        AudioListener listener = camera.AddComponent<AudioListener>();
        // With SettingsMute at 1, the credits are expected to disable the camera's AudioListener.
        PlayerPrefs.SetInt("SettingsMute", 1);
        SceneCredits credits = Engine.Spawn<SceneCredits>(setup: c => c.AutoTypeTextElement.text = "Made by us");
        // Watch records only changes, so a first value of "M" shows the text is typed one
        // character at a time. Its last value is the full text.
        var typed = Watch(() => credits.AutoTypeTextElement.text, 0.5f);
        Assert.Equal("M", typed[0]);
        Assert.Equal("Made by us", typed.Last());
        Assert.False(listener.enabled);
        Assert.False(credits.menuText.gameObject.activeSelf);
        // This brings the total to 1.1 s, by which the menu text must have appeared.
        Engine.Run(0.6f);
        Assert.True(credits.menuText.gameObject.activeSelf);
        int loads = 0;
        SceneManager.sceneLoaded += (s, m) => loads++;
        credits.LoadMenu();
        // LoadMenu is called twice, but the load counter must reach only 1, so the second call may
        // not start another load.
        credits.LoadMenu();
        Assert.True(credits.loadingText.gameObject.activeSelf);
        Engine.Step();
        Assert.Equal(("Menu", 1), (ActiveScene, loads));
    }

    [Fact]
    public void J15_win_screen_types_text_shows_buttons_and_unlocks_achievements()
    {
        SceneWinScreen win = WinScreen("LevelForest", 2);
        Assert.True(win.interfaceNonVR.activeSelf && !win.interfaceVR.activeSelf);
        // At 0.5 s the text is fully typed, but the buttons are hidden and no achievement has been
        // reported yet.
        Engine.Run(0.5f);
        Assert.Equal("You survived!", win.textLevelSurvived.text);
        Assert.False(win.dynamicUiElements[0].activeSelf);
        Assert.Empty(PlayGames.progress);
        Engine.Run(0.9f);
        Assert.True(win.dynamicUiElements[0].activeSelf && win.buttonRateApp.activeSelf);
        Assert.True(win.buttonNextLevel.interactable && !win.buttonNextLevel_VR.interactable);
        // The keys are sorted so the comparison does not depend on the order the achievements were
        // reported.
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_03", "YOUR_ACHIEVEMENT_ID_06", "YOUR_ACHIEVEMENT_ID_08", "YOUR_ACHIEVEMENT_ID_09" }, PlayGames.progress.Keys.OrderBy(k => k));
        Assert.Equal((100.0, 0.0), (PlayGames.progress["YOUR_ACHIEVEMENT_ID_06"], PlayGames.progress["YOUR_ACHIEVEMENT_ID_09"]));
        Assert.Equal(1, PlayGames.steps["ACHIEVEMENT_ID_PLACEHOLDER"]);
    }

    [Fact]
    public void Win_screen_next_level_rule_and_rate_buttons()
    {
        // The win screen for index 4 is expected to leave the non-VR next-level button disabled.
        Assert.False(WinScreen("LevelSmallTown", 4).buttonNextLevel.interactable);
        Engine.Reset();
        // Index 1's next level is index 2, so marking it unsupported must disable the VR button.
        // The static table is restored in finally because later tests share it.
        GlobalVariables.levels_VrSupported[2] = false;
        try { Assert.False(WinScreen("LevelIntro_Part1", 1, vr: true).buttonNextLevel_VR.interactable); }
        finally { GlobalVariables.levels_VrSupported[2] = true; }
        Engine.Reset();
        SceneWinScreen win = WinScreen("LevelTutorial", 0, vr: true);
        Assert.True(win.buttonNextLevel_VR.interactable && !win.buttonNextLevel.interactable);
        Engine.Run(1.5f);
        Assert.True(win.dynamicUiElements[0].activeSelf);
        // For the tutorial, neither rate button is expected to show, even after the other buttons
        // appear.
        Assert.False(win.buttonRateApp.activeSelf || win.buttonRateApp_VR.activeSelf);
    }

    [Fact]
    public void J16_win_screen_rate_then_next_level_without_ad_and_menu()
    {
        SceneWinScreen win = WinScreen("LevelForest", 2);
        Engine.Run(3.5f);
        win.OnButtonRateApp();
        Assert.StartsWith("https://play.google.com/store/apps/details", Application.openedURLs.Single());
        win.OnButtonNextLevel();
        // Next level moves index 2 to index 3 and stores the scene that belongs to it.
        Assert.Equal((3, "LevelDungeon"), (PlayerPrefs.GetInt("LevelCurrentIndex"), PlayerPrefs.GetString("LevelCurrentScene")));
        Assert.True(win.textLoading.gameObject.activeSelf && win.textHint.activeSelf);
        Engine.Run(0.2f);
        Assert.Equal("LevelDungeon", ActiveScene);
        // Both ad networks' shown lists must be empty, because this path loads without showing an
        // ad.
        Assert.Empty(UnityEngine.Advertisements.Advertisement.shown.Concat(ChartboostSDK.Chartboost.shown));
        Engine.Reset();
        WinScreen("LevelForest", 2).OnButtonMenu();
        Engine.Run(2.5f);
        Assert.Equal("Menu", ActiveScene);
    }

    [Fact]
    public void J17_game_over_hint_buttons_achievement_retry_and_menu()
    {
        PlayerPrefs.SetString("LevelCurrentScene", "LevelIntro_Part1");
        Boot();
        SignIn();
        SceneGameOverScreen over = Engine.Spawn<SceneGameOverScreen>(setup: g => g.dynamicUiElements = new[] { new GameObject("Buttons") });
        Assert.True(over.interfaceNonVR.activeSelf && !over.interfaceVR.activeSelf);
        Assert.StartsWith("Random hint: ", over.textHint.text);
        Engine.Run(1.1f);
        // The achievement is reported by 1.1 s, but the buttons stay hidden until about 2.6 s.
        Assert.Equal(100.0, PlayGames.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        Assert.False(over.dynamicUiElements[0].activeSelf);
        Engine.Run(1.5f);
        Assert.True(over.dynamicUiElements[0].activeSelf);
        over.OnButtonRetry();
        Assert.Equal(1, PlayerPrefs.GetInt("GlobalGameController_RefreshFogList"));
        Engine.Run(2.5f);
        Assert.Equal("LevelIntro_Part1", ActiveScene);
        // With VR switched on, a second game-over screen must show the VR interface. The recenter
        // count of 1 shows the first, non-VR screen did not recenter.
        PlayerPrefs.SetInt("VR", 1);
        over = Engine.Spawn<SceneGameOverScreen>();
        Assert.True(over.interfaceVR.activeSelf && Cardboard.SDK.recenterCount == 1);
        Engine.Step();
        over.OnButtonMenu();
        Engine.Run(2.5f);
        Assert.Equal("Menu", ActiveScene);
    }

    [Fact]
    public void J18_vr_warmup_preloads_then_start_activates_level()
    {
        PlayerPrefs.SetString("LevelCurrentScene", "LevelForest");
        Boot();
        SceneVrWarmup warmup = Engine.Spawn<SceneVrWarmup>();
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Engine.Step();
        // The start button stays disabled while the level is still loading.
        Assert.False(warmup.buttonStart.interactable);
        Assert.Equal(1, Cardboard.SDK.recenterCount);
        var texts = Watch(() => warmup.textLoading.text, 3f);
        Assert.Equal("LOADING LEVEL: 100%", texts.Last());
        Assert.Contains("LOADING LEVEL: 30%", texts);
        Assert.True(warmup.buttonStart.interactable);
        // Loading reaches 100% without switching scenes; the level becomes active only after
        // OnButtonStart.
        Assert.NotEqual("LevelForest", ActiveScene);
        warmup.OnButtonStart();
        Engine.Step();
        Assert.Equal("LevelForest", ActiveScene);
    }

    [Fact]
    public void J19_intro_part1_shows_three_lines_with_ambient_audio()
    {
        SceneLevelIntroPart1 intro = Engine.Spawn<SceneLevelIntroPart1>(setup: i =>
        {
            i.audioSourceAmbient.clip = AudioClip.Create("ambient", 44100 * 60, 1, 44100, false);
            Object.DontDestroyOnLoad(i.audioSourceAmbient); // kept, to read it after the load
        });
        Assert.True(intro.mainCamera.activeSelf && !intro.mainCamera_VR.activeSelf);
        Engine.Run(1f);
        Assert.True(intro.audioSourceAmbient.isPlaying);
        // The intro text is faded to full opacity over 2.5 s.
        Assert.Equal((1f, 2.5f), (intro.textIntro.crossFadeAlpha, intro.textIntro.crossFadeDuration));
        var lines = Watch(() => intro.textIntro.text, 13f);
        // Watch keeps only changes, so exactly these three lines, in this order, must appear over
        // the 13 s.
        Assert.Equal(new[] { "You are playing Jason ...", "... a distraught person who doesn't know where he is ...", "... and who is talking to him." }, lines);
        Assert.True(intro.audioSourceAmbient.isPlaying);
        Assert.NotEqual("LevelIntro_Part2", ActiveScene);
        // At 15 s in all, part 2 loads and the kept ambient source has stopped.
        Engine.Run(1f);
        Assert.Equal("LevelIntro_Part2", ActiveScene);
        Assert.False(intro.audioSourceAmbient.isPlaying);
    }

    [Fact]
    public void J20_hints_vr_hints_menu_environment_and_hint_component()
    {
        var hints = new Hints();
        // Across 300 draws, all nine distinct hints are expected to appear at least once.
        Assert.Equal(9, Enumerable.Range(0, 300).Select(_ => hints.GetRandomHint()).Distinct().Count());
        Assert.Equal(7, Enumerable.Range(0, 300).Select(_ => hints.GetRandomHintVR()).Distinct().Count(h => !h.Contains("[NonVR]")));
        VrMenuEnvironment vr = Engine.Spawn<VrMenuEnvironment>();
        Engine.Step();
        Assert.NotEqual(vr.textHint1.text, vr.textHint2.text);
        Assert.All(new[] { vr.textHint1.text, vr.textHint2.text }, t => Assert.True(t.StartsWith("Hint: ") && !t.Contains("[NonVR]")));
        var go = new GameObject("Hint");
        Text text = go.AddComponent<Text>();
        // The object is inactive while the component is added, so its fields are set before
        // OnEnable. Activating it then lets it write the hint.
        go.SetActive(false);
        AutomaticHintToTextComponent auto = go.AddComponent<AutomaticHintToTextComponent>();
        (auto.prefix, auto.ignoreNonVrHints) = ("Tip: ", true);
        go.SetActive(true);
        Engine.Step();
        Assert.True(text.text.StartsWith("Tip: ") && !text.text.Contains("[NonVR]"));
        // After writing its hint, the component is expected to have removed itself.
        Assert.Null(go.GetComponent<AutomaticHintToTextComponent>());
    }
}
