// Stand-ins for the device-side assets and SDKs: the Cardboard VR SDK, the UltimateJoystick touch joystick, the
// MotionBlur image effect, the Play OBB downloader, and the imported-only first-person Standard Assets namespace.
// Not the devices: the host moves joysticks and presses the back key (Escape) as a person would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Cardboard : MonoBehaviour
{
    /// <summary>The scene's Cardboard, or a new one.</summary>
    public static Cardboard SDK => FindObjectOfType<Cardboard>() ?? new GameObject("Cardboard").AddComponent<Cardboard>();

    public event Action OnBackButton;
    public int recenterCount { get; private set; }
    public void Recenter() => recenterCount++;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) OnBackButton?.Invoke();
    }
}

/// <summary>Joysticks register by their object's name while enabled.</summary>
public class UltimateJoystick : MonoBehaviour
{
    static readonly Dictionary<string, UltimateJoystick> joysticks = new Dictionary<string, UltimateJoystick>();
    Vector2 position;

    void OnEnable() => joysticks[name] = this;

    void OnDisable()
    {
        if (joysticks.GetValueOrDefault(name) == this) joysticks.Remove(name);
    }

    /// <summary>Where a touch has moved the stick, -1..1 on each axis; zero when released or not there.</summary>
    public static Vector2 GetPosition(string joystickName) =>
        joysticks.TryGetValue(joystickName, out UltimateJoystick j) ? j.position : Vector2.zero;

    public static void ResetJoystick(string joystickName)
    {
        if (joysticks.TryGetValue(joystickName, out UltimateJoystick j)) j.position = Vector2.zero;
    }

    /// <summary>The host: a finger drags the stick to that place (held inside the stick's circle).</summary>
    public void Touch(Vector2 place) => position = place.magnitude > 1f ? place.normalized : place;

    internal static void Reset() => joysticks.Clear();
}

/// <summary>The game's expansion (OBB) files are looked for in the folder that ExpansionFilePath names.</summary>
public static class GooglePlayDownloader
{
    static string Default => Environment.GetEnvironmentVariable("EXPANSION_FILE_PATH") ?? Path.Combine(AppContext.BaseDirectory, "obb");
    public static string ExpansionFilePath = Default;

    public static string GetExpansionFilePath() => ExpansionFilePath;

    /// <summary>The path of a main*.obb file in the folder, or null.</summary>
    public static string GetMainOBBPath(string expansionFilePath) =>
        Directory.Exists(expansionFilePath) ? Directory.GetFiles(expansionFilePath, "main*.obb").FirstOrDefault() : null;

    internal static void Reset() => ExpansionFilePath = Default;
}

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour
    {
        public float blurAmount = 0.8f;
        public bool extraBlur;
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    /// <summary>Placeholder: the files only import this namespace.</summary>
    public class FirstPersonController : MonoBehaviour { }
}
