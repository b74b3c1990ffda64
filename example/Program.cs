// The start: does Unity's part for the first scene (the boot objects and the splash screen, then the menu when
// "Menu" loads) on the engine stand-in, and prints what the player would see until the menu is up.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Engine.Reset();
SceneMenu menu = null;
string scene = "(none)";
// Plays each scene's part: on every load it prints the change, then creates what that scene would
// hold; the menu is kept so the loop below can tell it is up.
SceneManager.sceneLoaded += (loaded, mode) =>
{
    Console.WriteLine($"Scene: {scene} -> {loaded.name}");
    scene = loaded.name;
    if (loaded.name == "Splash")
    {
        Engine.Spawn<GlobalGameController>();
        Engine.Spawn<AdvertisementController>();
        Engine.Spawn<GooglePlayGamesController>();
        // Spawn runs this setup while the object is still inactive, so these fields are set before
        // the splash's Awake and OnEnable run.
        Engine.Spawn<SplashScreen>(setup: splash =>
        {
            splash.allTextElements = new[] { new GameObject("Title").AddComponent<Text>() };
            splash.allImageElements = new[] { new GameObject("Logo").AddComponent<Image>() };
            splash.disableOnLoading = new[] { splash.canvasMain };
            // Hidden at the start; the loop below prints the loading text only while it is active
            // in the hierarchy.
            foreach (GameObject hidden in new[] { splash.txtpermission, splash.errorText, splash.btnForceLoading, splash.loadingText.gameObject })
                hidden.SetActive(false);
        });
    }
    else if (loaded.name == "Menu")
    {
        menu = Engine.Spawn<SceneMenu>(setup: m =>
        {
            m.gameObject.tag = "MenuScript";
            m.btnUnlockLevel.AddComponent<Button>();
            foreach (GameObject panel in new[] { m.panelWarningEarlyAcces, m.panelSelectLevel, m.panelVrInformation, m.panelSelectDisplayMode,
                m.panelWarningAdFail, m.panelSelectDifficulty, m.panelSettings, m.panelPlayGamesInfo, m.panelMedals })
                panel.SetActive(false);
        });
    }
};

SceneManager.LoadScene("Splash");
string shownText = null;
// Runs at most 3000 frames of the default 0.02 s step, and stops sooner once the menu exists and
// Time.time has reached 20.
for (int frame = 0; frame < 3000 && (menu == null || Time.time < 20f); frame++)
{
    Engine.Step();
    var splash = UnityEngine.Object.FindObjectOfType<SplashScreen>();
    // Prints a loading text only when it changes, not once per frame.
    if (splash != null && splash.loadingText.gameObject.activeInHierarchy && splash.loadingText.text != shownText)
        Console.WriteLine($"{Time.time,6:F2}s loading text: {(shownText = splash.loadingText.text)}");
}

if (menu == null)
{
    Console.WriteLine("The menu did not come up.");
    return 1;
}
Console.WriteLine($"Menu medals: {menu.txtMedals.text}");
Console.WriteLine($"Menu level: {menu.txtLevelNumber.text} {menu.txtLevelName.text}");
Console.WriteLine($"Early-access warning shown: {menu.panelWarningEarlyAcces.activeSelf}");
Console.WriteLine($"Signed in to Play Games: {Social.localUser.authenticated}");
Console.WriteLine($"Script exceptions: {Debug.exceptions.Count}");
return Debug.exceptions.Count == 0 ? 0 : 1;
