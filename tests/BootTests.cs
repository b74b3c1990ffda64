/*
 * Covers start-up: the splash screen's loading text and switch to the menu when an expansion file
 * is found, its error and force-load path when none is, the three persistent controllers keeping
 * their first instances across a scene load while the copies spawned in the new scene are
 * destroyed, and the percent text of a loading bar. Each test advances the engine clock with Run
 * or Step and then reads what the scripts left on objects, PlayerPrefs or the active scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : EngineTest
{
    /// <summary>
    /// Each call points GooglePlayDownloader at a new temporary folder that holds an empty file
    /// named like a main expansion file only when obb is true, then boots and spawns the splash.
    /// Setup makes the main canvas the only object disabled on loading and hides the permission,
    /// error, force-load and loading-text objects.
    /// </summary>
    static SplashScreen Splash(bool obb)
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        if (obb) File.WriteAllText(Path.Combine(folder, "main.1.game.obb"), "");
        GooglePlayDownloader.ExpansionFilePath = folder;
        Boot();
        return Engine.Spawn<SplashScreen>(setup: s =>
        {
            s.disableOnLoading = new[] { s.canvasMain };
            foreach (GameObject hidden in new[] { s.txtpermission, s.errorText, s.btnForceLoading, s.loadingText.gameObject })
                hidden.SetActive(false);
        });
    }

    [Fact]
    public void J1_splash_with_obb_animates_then_activates_menu()
    {
        SplashScreen splash = Splash(obb: true);
        // Distinct keeps the first-seen order, so this checks that the dot cycle appears in that
        // sequence over 8 s, however often each value repeats.
        var texts = Watch(() => splash.loadingText.text, 8f);
        Assert.Equal(new[] { "Loading", "Loading.", "Loading..", "Loading..." }, texts.Distinct());
        Assert.True(splash.canvasMain.activeSelf);
        Assert.False(splash.canvasJumpscare.activeSelf);
        // 8 s plus 7 s is 15 s without the menu, and the menu must follow within one more second,
        // which places the switch between 15 and 16 s.
        Engine.Run(7f);
        Assert.NotEqual("Menu", ActiveScene);
        Assert.True(RunUntil(() => ActiveScene == "Menu", 1f));
        Assert.Equal(1, PlayerPrefs.GetInt("ShowEarlyAccessWarnung"));
        Assert.True(GlobalGameController.Instance);
    }

    [Fact]
    public void J2_splash_without_obb_shows_error_then_force_loading()
    {
        SplashScreen splash = Splash(obb: false);
        // Without the file, 15.5 s in the error shows and the loading text is hidden, yet the
        // force-load button appears only in the next 2 s; 5 more seconds still do not load the
        // menu by themselves.
        Engine.Run(15.5f);
        Assert.True(splash.errorText.activeSelf);
        Assert.False(splash.loadingText.gameObject.activeSelf);
        Assert.False(splash.btnForceLoading.activeSelf);
        Engine.Run(2f);
        Assert.True(splash.btnForceLoading.activeSelf);
        Engine.Run(5f);
        Assert.NotEqual("Menu", ActiveScene);
        splash.OnButtonForceLoading();
        Engine.Step();
        Assert.Equal("Menu", ActiveScene);
    }

    [Fact]
    public void J3_persistent_controllers_survive_and_copies_are_destroyed()
    {
        Boot();
        var first = (GlobalGameController.Instance, AdvertisementController.Instance, GooglePlayGamesController.Instance);
        Component[] copies = null;
        // The handler spawns a second copy of each controller as the new scene's objects, so the
        // test can check that these copies are the ones removed.
        SceneManager.sceneLoaded += (s, m) => copies = new Component[]
            { Engine.Spawn<GlobalGameController>(), Engine.Spawn<AdvertisementController>(), Engine.Spawn<GooglePlayGamesController>() };
        SceneManager.LoadScene("Menu");
        // The load queued by LoadScene runs at the end of a frame; the second Step leaves one
        // frame after it before the checks.
        Engine.Step();
        Engine.Step();
        Assert.True(first.Item1 && first.Item2 && first.Item3);
        Assert.Equal(first, (GlobalGameController.Instance, AdvertisementController.Instance, GooglePlayGamesController.Instance));
        // c == null uses the engine's overloaded equality, so a destroyed component compares equal
        // to null.
        Assert.All(copies, c => Assert.True(c == null));
    }

    [Fact]
    public void J4_load_scene_with_progress_shows_rising_percent()
    {
        var text = new GameObject("Loading").AddComponent<Text>();
        new GameObject("Loader").AddComponent<LoadSceneWithProgress>().Do("LevelForest", text);
        var texts = Watch(() => text.text, 0.2f);
        // The expected list matches async progress rising 0.3 per frame up to 0.9, each shown as a
        // whole percent, after which the scene is already active.
        Assert.Equal(new[] { "LOADING: 0%", "LOADING: 30%", "LOADING: 60%", "LOADING: 90%" }, texts);
        Assert.Equal("LevelForest", ActiveScene);
    }
}
