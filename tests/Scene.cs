// Test helpers: every test starts from Engine.Reset(); Scene builds what the game's scenes would hold.
using System;
using System.Collections.Generic;
using System.Linq;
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
            foreach (GameObject panel in new[] { m.panelWarningEarlyAcces, m.panelSelectLevel, m.panelVrInformation, m.panelSelectDisplayMode,
                m.panelWarningAdFail, m.panelSelectDifficulty, m.panelSettings, m.panelPlayGamesInfo, m.panelMedals })
                panel.SetActive(false);
            setup?.Invoke(m);
        });
        Engine.Step();
        return menu;
    }

    protected static void SignIn() => Social.localUser.Authenticate(ok => { });
    protected static GooglePlayGames.PlayGamesPlatform PlayGames => GooglePlayGames.PlayGamesPlatform.Instance;
}

public abstract class LevelTest : MenuTest
{
    protected static UltimateJoystick Move, Look;
    protected static GameController Game => GameController.Instance;
    protected static MobileFPSController Player => Game.firstPersonController.GetComponent<MobileFPSController>();
    protected static AudioClip Clip(float seconds = 1f) => AudioClip.Create("clip", (int)(44100 * seconds), 1, 44100, false);

    /// <summary>An arrow object whose first child is the visible arrow.</summary>
    protected static TargetArrow Arrow(string name = "TargetArrow")
    {
        var arrow = new GameObject(name);
        new GameObject("Arrow").transform.SetParent(arrow.transform);
        return arrow.AddComponent<TargetArrow>();
    }

    /// <summary>A level as the scenes build it: the player (camera child with MotionBlur first), GameController with its GUI, PlayerSounds, joysticks.</summary>
    protected static GameController Level(bool vr = false)
    {
        PlayerPrefs.SetInt("VR", vr ? 1 : 0);
        PlayerPrefs.SetString("CurrentDifficulty", PlayerPrefs.GetString("CurrentDifficulty", "Normal"));
        Boot();
        Move = new GameObject("Movement").AddComponent<UltimateJoystick>();
        Look = new GameObject("Rotation").AddComponent<UltimateJoystick>();
        MobileFPSController player = Engine.Spawn<MobileFPSController>("Player", p =>
        {
            p.tag = "Player";
            p.gameObject.AddComponent<CharacterController>();
            p.gameObject.AddComponent<AudioSource>();
            p.myCamera.tag = "MainCamera";
            p.myCamera.transform.SetParent(p.transform, false);
            p.myCamera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.MotionBlur>().enabled = false;
            p.playerCameraVr.SetParent(p.transform, false);
            p.footstepSounds = new[] { Clip(), Clip(), Clip() };
            p.gameObject.AddComponent<PlayerHealth>().visualDamage = new GameObject("VisualDamage");
        });
        PlayerSounds sounds = Engine.Spawn<PlayerSounds>("PlayerSounds", s =>
        {
            s.tag = "PlayerSounds";
            s.soundsBreath = Enumerable.Range(0, 20).Select(_ => Clip(2f)).ToArray();
        });
        return Engine.Spawn<GameController>("GameController", g =>
        {
            g.tag = "GameController";
            g.firstPersonController = player.gameObject;
            (g.targetArrow, g.targetArrow_VR) = (Arrow(), Arrow("TargetArrow_VR"));
            g.controlsImages = new[] { new GameObject("Stick").AddComponent<Image>() };
            sounds.transform.SetParent(g.transform);
        });
    }
}
