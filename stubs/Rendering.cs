// Stand-in for Unity's rendering and animation types (Camera, Renderer, MeshRenderer, Material, Shader, Sprite, Light,
// Gizmos, Animator, Animation); not a renderer. They keep the values set on them so a run can read what the scripts did.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Shader : Object { }
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Shader shader { get; set; }
    }

    public class Renderer : Component
    {
        Material instance;
        public bool enabled { get; set; } = true;

        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material => instance ??= new Material();
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    /// <summary>Keeps every line drawn, so a run can read what the editor would show.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static readonly List<(Vector3 from, Vector3 to)> lines = new List<(Vector3, Vector3)>();
        public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to));
        public static void DrawWireSphere(Vector3 center, float radius) { }
        internal static void Reset() { lines.Clear(); color = Color.white; }
    }

    /// <summary>Triggers stay set until reset, and GetBool reads them.</summary>
    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        public float speed { get; set; } = 1f;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public bool GetBool(string name) => triggers.Contains(name);
    }

    public class Animation : Behaviour
    {
        string playing;
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; playing = null; return true; }
        public bool Play(string animation) { isPlaying = true; playing = animation; return true; }
        public bool IsPlaying(string name) => isPlaying && playing == name;
    }
}
