/*
 * Tests the main-menu and in-game ad flows and the achievement reporting. Menu() and Level() build
 * a scene, Boot() and SignIn() prepare the controllers, and Engine.Run advances simulated time so
 * delays and ad readiness take effect. Engine.Reset is called partway through some tests so a
 * second case starts from a new scene. Counters on PlayGames, Chartboost and Advertisement record
 * every report and shown ad, and the assertions read them.
 */
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : LevelTest
{
    /// <summary>
    /// Opens level selection and pages forward twice. The unlock tests then expect
    /// LevelUnlockedLevelForest to be written, so this lands on the locked forest entry.
    /// </summary>
    static SceneMenu LockedLevel()
    {
        SceneMenu menu = Menu();
        menu.OnButtonSelectLevel();
        menu.OnButtonNext();
        menu.OnButtonNext();
        return menu;
    }

    [Fact]
    public void J10_unlock_level_by_rewarded_ad_fails_then_succeeds()
    {
        SceneMenu menu = LockedLevel();
        Button unlock = menu.btnUnlockLevel.GetComponent<Button>();
        // The first unlock attempt comes before any simulated time passes. The test expects it to
        // fail: the warning replaces the level panel and the button stays clickable for a retry.
        menu.OnButtonUnlockLevel();
        Assert.True(menu.panelWarningAdFail.activeSelf && !menu.panelSelectLevel.activeSelf && unlock.interactable);
        // The retry succeeds only after 3.5 simulated seconds. The assertions below depend on this
        // wait.
        Engine.Run(3.5f);
        menu.OnButtonUnlockLevel();
        Assert.Equal(1, PlayerPrefs.GetInt("LevelUnlockedLevelForest"));
        Assert.True(menu.panelSelectLevel.activeSelf && !menu.panelWarningAdFail.activeSelf && menu.btnPlay.activeSelf);
    }

    [Fact]
    public void J11_achievements_button_shows_ui_or_failure_text()
    {
        // Autologin starts switched off. Pressing achievements is still expected to show the UI
        // once and leave the autologin toggle on.
        PlayerPrefs.SetInt("GPGS_autoSignIn", 0);
        SceneMenu menu = Menu();
        menu.OnButtonAchievements();
        Assert.Equal(1, PlayGames.achievementsUIShown);
        Assert.True(menu.guiGooglePlayGamesAutologin.isOn);
        Assert.False(menu.txtGoogleServicesFail.gameObject.activeSelf);
        Engine.Reset();
        // After the reset the sign-in is refused, so the same button shows the failure text
        // instead. The counter reads 0 again because the reset cleared the earlier show.
        GooglePlayGames.PlayGamesPlatform.signInAccepted = false;
        menu = Menu();
        menu.OnButtonAchievements();
        Assert.True(menu.txtGoogleServicesFail.gameObject.activeSelf);
        // The failure text is expected to fade to alpha 0 over 5 seconds.
        Assert.Equal((0f, 5f), (menu.txtGoogleServicesFail.crossFadeAlpha, menu.txtGoogleServicesFail.crossFadeDuration));
        Assert.Equal(0, PlayGames.achievementsUIShown);
    }

    [Fact]
    public void J12_refused_sign_in_shows_info_panel_and_autologin_off_skips_it()
    {
        GooglePlayGames.PlayGamesPlatform.signInAccepted = false;
        SceneMenu menu = Menu();
        // Half a second after a refused sign-in the info panel is up. In the second case,
        // autologin off means that after a full second neither the panel nor an authenticated user
        // appears.
        Engine.Run(0.5f);
        Assert.True(menu.panelPlayGamesInfo.activeSelf);
        Engine.Reset();
        PlayerPrefs.SetInt("GPGS_autoSignIn", 0);
        menu = Menu();
        Engine.Run(1f);
        Assert.False(menu.panelPlayGamesInfo.activeSelf || Social.localUser.authenticated);
    }

    /// <summary>
    /// The useAds, questItems, containsMultipleItems and useWallhack settings are parallel per
    /// item. Item 0 is flagged as a group with wallhack and item 1 as a single object without. One
    /// Engine.Step runs before the controller is returned.
    /// </summary>
    static IngameAdController InGameAds(Transform[] items, bool useAds = true)
    {
        Level();
        IngameAdController ads = Ads(a => (a.useAds, a.questItems, a.containsMultipleItems, a.useWallhack) = (useAds, items, new[] { true, false }, new[] { true, false }));
        Engine.Step();
        return ads;
    }

    /// <summary>
    /// Each item gets a MeshRenderer because the wallhack test reads its material. The position is
    /// set before SetParent, which keeps world position by default, so a parent does not move it.
    /// </summary>
    static Transform Item(string name, Vector3 at, Transform parent = null)
    {
        var item = new GameObject(name);
        item.AddComponent<MeshRenderer>();
        item.transform.position = at;
        item.transform.SetParent(parent);
        return item.transform;
    }

    [Fact]
    public void J43_ingame_ad_points_at_the_quest_item_until_reached()
    {
        Transform birds = new GameObject("Birds").transform;
        // Both birds sit at z=20 under a parent at the origin. The key at x=30 is the second quest
        // item.
        Transform[] group = { Item("Bird1", new Vector3(0, 0, 20), birds), Item("Bird2", new Vector3(0, 0, 20), birds) };
        IngameAdController ads = InGameAds(new[] { birds, Item("Key", new Vector3(30, 0, 0)) });
        Text label = ads.buttonShowAd.GetComponent<Text>();
        Game.ButtonPause();
        // While paused, the first ad fails: the fail message shows, the button stays usable and
        // the label is unchanged.
        Game.ButtonShowAd();
        Assert.True(ads.adFailMessage.activeSelf && ads.buttonShowAd.interactable);
        Assert.Equal("Watch an ad", label.text);
        Game.ButtonAdFailBack();
        Engine.Run(3.5f);
        // After backing out and waiting 3.5 s the ad succeeds. Time scale returns to 1, the button
        // text changes and the arrow's first child appears.
        Game.ButtonShowAd();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("You already watched an ad in this level!", label.text);
        Assert.True(Game.targetArrow.transform.GetChild(0).gameObject.activeSelf);
        // Single requires that exactly one of the two birds got the wallhack shader, tinted
        // magenta.
        Material marked = group.Select(b => b.GetComponent<Renderer>().material).Single(m => m.shader == ads.wallhackShader);
        Assert.Equal(Color.magenta, marked.color);
        Engine.Run(2f);
        Assert.True(Game.targetArrow.transform.GetChild(0).gameObject.activeSelf);
        // At z=18.5 the player is 1.5 units from the birds at z=20. One second later the arrow
        // hides, so this counts as reaching the item.
        Player.transform.position = new Vector3(0, 0, 18.5f);
        Engine.Run(1f);
        Assert.False(Game.targetArrow.transform.GetChild(0).gameObject.activeSelf);
        // Advancing to the key and watching another ad brings the arrow back. Advancing past the
        // last of the two items hides it again.
        ads.NextItem();
        Engine.Run(3.5f);
        Game.ButtonShowAd();
        Assert.True(Game.targetArrow.transform.GetChild(0).gameObject.activeSelf);
        ads.NextItem();
        Assert.False(Game.targetArrow.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void Ingame_ad_button_locked_on_insane_and_without_ads()
    {
        // On Insane the button is locked with its own text even though ads are on. The second case
        // turns ads off and expects a different message.
        PlayerPrefs.SetString("CurrentDifficulty", "Insane");
        IngameAdController ads = InGameAds(new Transform[0]);
        Assert.False(ads.buttonShowAd.interactable);
        Assert.Equal("This feature is not available in this difficult level!", ads.buttonShowAd.GetComponent<Text>().text);
        Engine.Reset();
        ads = InGameAds(new Transform[0], useAds: false);
        Assert.False(ads.buttonShowAd.interactable);
        Assert.EndsWith("not available in this level.", ads.buttonShowAd.GetComponent<Text>().text);
    }

    [Fact]
    public void J80_play_games_reports_retries_and_maps_names()
    {
        Boot();
        GooglePlayGamesController gpg = GooglePlayGamesController.Instance;
        Assert.Same(PlayGames, Social.Active);
        // Before sign-in these two calls make 6 report attempts in total and record no progress.
        gpg.AchievementUnlock("a");
        gpg.AchievementIncrement("b", 2);
        Assert.Equal(6, PlayGames.reportAttempts);
        Assert.Empty(PlayGames.progress);
        // After sign-in the four calls add one attempt each, for 10 in total. Unlock stores 100,
        // reveal stores 0, and the increments add 2+3=5 steps.
        SignIn();
        gpg.AchievementUnlock("a");
        gpg.AchievementReveal("c");
        gpg.AchievementIncrement("b", 2);
        gpg.AchievementIncrement("b", 3);
        Assert.Equal((10, 100.0, 0.0, 5), (PlayGames.reportAttempts, PlayGames.progress["a"], PlayGames.progress["c"], PlayGames.steps["b"]));
        // Trigger names map to achievement IDs: achievement_thats_all becomes ID_02. An unknown
        // name only writes the German log line, so progress holds 3 entries: a, c and ID_02.
        gpg.AchievementUnlockFromTrigger("achievement_thats_all");
        gpg.AchievementUnlockFromTrigger("achievement_unknown");
        Assert.Equal(100.0, PlayGames.progress["YOUR_ACHIEVEMENT_ID_02"]);
        Assert.Contains("achievement_unknown konnte keinem Erfolg in AchievementsUnlockFromTrigger zugeordnet werden.", Debug.logs);
        Assert.Equal(3, PlayGames.progress.Count);
    }

    /// <summary>
    /// Each expected string lists the last two characters of every reported ID, prefixed with r
    /// when progress is 0 (revealed, not unlocked). For example, LevelDungeon on Hard unlocks 10
    /// and 12 and reveals 02, and an empty difficulty on LevelSmallTown still yields 15 and r16.
    /// </summary>
    [Theory]
    [InlineData("LevelTutorial", "Normal", "04")]
    [InlineData("LevelIntro_Part1", "Normal", "05")]
    [InlineData("LevelForest", "Insane", "07 08 r03 r09")]
    [InlineData("LevelDungeon", "Normal", "12 r02")]
    [InlineData("LevelDungeon", "Hard", "10 12 r02")]
    [InlineData("LevelDungeon", "Insane", "11 12 r02")]
    [InlineData("LevelSmallTown", "Hard", "13 15 r16")]
    [InlineData("LevelSmallTown", "Insane", "14 15 r16")]
    [InlineData("LevelSmallTown", "", "15 r16")]
    [InlineData("LevelOther", "Hard", "")]
    public void Level_achievements_by_scene_and_difficulty(string scene, string difficulty, string expected)
    {
        Boot();
        SignIn();
        PlayerPrefs.SetString("LevelCurrentScene", scene);
        PlayerPrefs.SetString("CurrentDifficulty", difficulty);
        GooglePlayGamesController.Instance.AchievementUnlockLevel();
        var got = PlayGames.progress.Select(p => (p.Value == 0 ? "r" : "") + p.Key[^2..]);
        // Ordinal order puts digits (0x30–0x39) before 'r' (0x72), so revealed entries always come
        // last.
        Assert.Equal(expected, string.Join(" ", got.OrderBy(k => k, System.StringComparer.Ordinal)));
    }

    [Fact]
    public void J81_ad_init_throttle_fallbacks_and_late_chartboost_event()
    {
        Boot();
        AdvertisementController ads = AdvertisementController.Instance;
        Application.platform = RuntimePlatform.LinuxPlayer;
        // The first init runs while the platform reads as Linux. After switching to Android and
        // waiting 3.5 s, the Unity Ads init still leaves Advertisement uninitialized.
        ads.InitializeNormalAdvertisements();
        Application.platform = RuntimePlatform.Android;
        Engine.Run(3.5f);
        ads.InitializeAd_UnityAds();
        Assert.False(Advertisement.isInitialized);
        Random.InitState(1);
        // With seed 1 the random pick shows a Chartboost interstitial at the Default location.
        ads.ShowRandomNormalAdvertisement();
        Assert.Equal(new[] { "interstitial Default" }, Chartboost.shown);
        Engine.Run(4.5f);
        // After 4.5 s more (8 s from the first call) the normal init does initialize Unity Ads.
        ads.InitializeNormalAdvertisements();
        Assert.True(Advertisement.isInitialized);
        Engine.Run(3.5f);
        Assert.False(Chartboost.hasInterstitial(CBLocation.Default));
        // With no interstitial cached at Default and seed 0, the random ad is a Unity Ads video.
        Random.InitState(0);
        ads.ShowRandomNormalAdvertisement();
        Assert.Equal(new[] { "video" }, Advertisement.shown);
        SceneMenu menu = LockedLevel();
        Engine.Run(3.5f);
        // The rewarded unlock is served by Chartboost at the Main Menu location and unlocks the
        // forest.
        menu.OnButtonUnlockLevel();
        Assert.Equal("rewarded Main Menu", Chartboost.shown.Last());
        Assert.Equal(1, PlayerPrefs.GetInt("LevelUnlockedLevelForest"));
        // After the prefs are wiped, a rewarded video cached and shown straight through
        // Chartboost, not through the unlock button, is expected to leave the level locked.
        PlayerPrefs.DeleteAll();
        Chartboost.cacheRewardedVideo(CBLocation.MainMenu);
        Engine.Run(3.1f);
        Chartboost.showRewardedVideo(CBLocation.MainMenu);
        Assert.Equal(0, PlayerPrefs.GetInt("LevelUnlockedLevelForest"));
    }
}
