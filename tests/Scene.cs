// Test helpers: every test starts from Engine.Reset(); Scene builds what the game's scenes would hold.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    protected EngineTest() => Engine.Reset();

    /// <summary>No script threw along the way.</summary>
    public void Dispose() => Assert.Empty(Debug.exceptions);

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary>The boot scene's persistent controllers.</summary>
    protected static void Boot()
    {
        Engine.Spawn<GlobalGameController>();
        Engine.Spawn<AdvertisementController>();
        Engine.Spawn<GooglePlayGamesController>();
    }

    /// <summary>Steps until the condition holds, at most the given seconds; true when it held.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds, float step = 0.02f)
    {
        for (float t = 0; t < seconds; t += step)
        {
            if (condition()) return true;
            Engine.Step(step);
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

/// <summary>A script that counts what the engine sends it.</summary>
public class Probe : MonoBehaviour
{
    public int enables, pings;
    public Vector3 enabledAt;
    void OnEnable() => (enables, enabledAt) = (enables + 1, transform.position);
    void Ping() => pings++;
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

    /// <summary>
    /// A level as the scenes build it: the player tagged Player (T on it, with MobileFPSController, CharacterController,
    /// AudioSource, PlayerHealth, the camera with MotionBlur as first child), GameController with its GUI and PlayerSounds,
    /// the two joysticks; a quest on the player is linked to the GameController and an IngameAdController.
    /// </summary>
    protected static GameController Level(bool vr = false) => Level<MobileFPSController>(vr);

    protected static GameController Level<T>(bool vr = false, Action<T> setup = null) where T : Component
    {
        PlayerPrefs.SetInt("VR", vr ? 1 : 0);
        PlayerPrefs.SetString("CurrentDifficulty", PlayerPrefs.GetString("CurrentDifficulty", "Normal"));
        Boot();
        Move = new GameObject("Movement").AddComponent<UltimateJoystick>();
        Look = new GameObject("Rotation").AddComponent<UltimateJoystick>();
        T main = Engine.Spawn<T>("Player", p =>
        {
            p.tag = "Player";
            var player = p as MobileFPSController ?? p.gameObject.AddComponent<MobileFPSController>();
            p.gameObject.AddComponent<CharacterController>();
            p.gameObject.AddComponent<AudioSource>();
            player.myCamera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            player.myCamera.transform.SetParent(p.transform, false);
            player.myCamera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.MotionBlur>().enabled = false;
            player.playerCameraVr = new GameObject("CameraVR").transform;
            player.playerCameraVr.SetParent(p.transform, false);
            player.footstepSounds = new[] { Clip(), Clip(), Clip() };
            PlayerHealth health = p.gameObject.AddComponent<PlayerHealth>();
            (health.visualDamage, health.damageSound, health.dyingSound) = (new GameObject("VisualDamage"), Clip(), Clip());
        });
        PlayerSounds sounds = Engine.Spawn<PlayerSounds>("PlayerSounds", s =>
        {
            s.tag = "PlayerSounds";
            s.soundsBreath = Enumerable.Range(0, 20).Select(_ => Clip(2f)).ToArray();
        });
        GameController game = Engine.Spawn<GameController>("GameController", g =>
        {
            g.tag = "GameController";
            g.firstPersonController = main.gameObject;
            (g.targetArrow, g.targetArrow_VR) = (Arrow(), Arrow("TargetArrow_VR"));
            g.controlsImages = new[] { new GameObject("Stick").AddComponent<Image>() };
            sounds.transform.SetParent(g.transform);
        });
        if (main is Quest quest) (quest.gameController, quest.ingameAdController) = (game.gameObject, Ads());
        setup?.Invoke(main);
        return game;
    }

    /// <summary>The level's IngameAdController, its button labelled "Watch an ad".</summary>
    protected static IngameAdController Ads(Action<IngameAdController> setup = null)
    {
        IngameAdController ads = Engine.Spawn<IngameAdController>(setup: a =>
        {
            (a.gameController, a.player, a.targetArrow) = (Game, Player.transform, Game.targetArrow);
            a.buttonShowAd.gameObject.AddComponent<Text>().text = "Watch an ad";
            setup?.Invoke(a);
        });
        Game.ingameAdController = ads;
        return ads;
    }

    protected static bool MessageShown(string start, float within) => RunUntil(() => Game.GetGuiTextMessage().text.StartsWith(start), within);
    protected static bool VoiceShown(string text, float within) => RunUntil(() => Game.guiQuestText.text.StartsWith("Voice: \"" + text), within);

    /// <summary>A one-shot source of AudioSource.PlayClipAtPoint is playing that clip.</summary>
    protected static bool Played(AudioClip clip) =>
        GameObject.FindGameObjectsWithTag("Untagged").Any(go => go.name == "One shot audio" && go.GetComponent<AudioSource>().clip == clip);

    protected static GameObject Thing(string name = "Thing", Transform parent = null, bool active = true)
    {
        var thing = new GameObject(name);
        thing.transform.SetParent(parent);
        thing.SetActive(active);
        return thing;
    }

    protected static T Main<T>() where T : Component => Player.GetComponent<T>();

    /// <summary>A collider of that tag, as the physics engine hands it to OnTriggerEnter.</summary>
    protected static Collider Touching(string tag) => new GameObject(tag) { tag = tag }.AddComponent<SphereCollider>();

}
