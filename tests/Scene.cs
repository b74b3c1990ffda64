// Test helpers: every test starts from Engine.Reset(); Scene builds what the game's scenes would hold.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
    protected EngineTest() => Engine.Reset();

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary>The boot scene's persistent controllers.</summary>
    protected static void Boot()
    {
        Engine.Spawn<GlobalGameController>();
        Engine.Spawn<AdvertisementController>();
        Engine.Spawn<GooglePlayGamesController>();
    }

    /// <summary>Steps until the condition holds, at most the given seconds; true when it held.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            if (condition()) return true;
            Engine.Step();
        }
        return condition();
    }

    /// <summary>Runs for the given seconds and returns each distinct value read, in order.</summary>
    protected static List<T> Watch<T>(Func<T> read, float seconds)
    {
        var seen = new List<T>();
        for (float t = 0; t < seconds; t += 0.02f)
        {
            Engine.Step();
            T value = read();
            if (seen.Count == 0 || !Equals(seen[^1], value)) seen.Add(value);
        }
        return seen;
    }
}

public abstract class MenuTest : EngineTest
{
    /// <summary>The Menu scene: the boot controllers, then SceneMenu on the object tagged MenuScript, started.</summary>
    protected static SceneMenu Menu(Action<SceneMenu> setup = null)
    {
        Boot();
        SceneMenu menu = Engine.Spawn<SceneMenu>(setup: m =>
        {
            m.gameObject.tag = "MenuScript";
            m.btnUnlockLevel.AddComponent<UnityEngine.UI.Button>();
            setup?.Invoke(m);
        });
        Engine.Step();
        return menu;
    }

    protected static void SignIn() => Social.localUser.Authenticate(ok => { });
    protected static GooglePlayGames.PlayGamesPlatform PlayGames => GooglePlayGames.PlayGamesPlatform.Instance;
}
