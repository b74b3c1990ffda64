// The host's part of the Unity stand-in: what the engine does around the scripts and the scripts never call
// (the frame loop, message dispatch, destruction, scene loading, and spawning what a scene would hold). Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
            internal int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        internal static int frame;
        static bool inStep, pastEndOfFrame;
        const double Epsilon = 1e-5;

        /// <summary>Destroys every object and puts time, input, settings and every service stand-in back to their start state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear();
            frame = 0;
            Time.Reset(); PlayerPrefs.DeleteAll(); Input.Reset(); Application.Reset(); Debug.Reset(); Random.Reset();
            SceneManager.Reset(); Gizmos.Reset(); EventSystem.current = null;
            UnityEngine.Advertisements.Advertisement.Reset(); ChartboostSDK.Chartboost.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset(); UltimateJoystick.Reset(); GooglePlayDownloader.Reset();
        }

        /// <summary>Runs frames until that much frame time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (double elapsed = 0; elapsed < seconds - Epsilon; elapsed += deltaTime) Step(deltaTime);
        }

        /// <summary>
        /// One frame: Start, FixedUpdate (once per 0.02 s of game time passed), Update, Invoke, coroutines, end of frame,
        /// destruction, scene loads.
        /// </summary>
        public static void Step(float deltaTime = 0.02f)
        {
            frame++;
            inStep = true; pastEndOfFrame = false;
            Time.Advance(deltaTime);
            foreach (MonoBehaviour mb in Running(false)) if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            for (float frameDeltaTime = Time.deltaTime; Time.NextFixedStep(frameDeltaTime);)
            {
                // Only FixedUpdate and the WaitForFixedUpdate resumes run in a fixed step; no
                // physics simulation and no collision or trigger messages follow them, as they do
                // in Unity.
                foreach (MonoBehaviour mb in Running(true)) Call(mb, "FixedUpdate");
                Resume(c => c.waitingFor is WaitForFixedUpdate);
            }
            foreach (MonoBehaviour mb in Running(true)) Call(mb, "Update");
            foreach (Invocation inv in invokes.Where(i => i.frame <= frame && Time.now >= i.at - Epsilon).ToList())
                if (invokes.Remove(inv) && inv.owner) Invoke(inv.owner, inv.method, null);
            Resume(c => c.waitingFor == null || c.waitingFor is WaitForSeconds && Time.now >= c.resumeAt - Epsilon);
            foreach (NavMeshAgent agent in Active<NavMeshAgent>()) agent.Tick();
            // No LateUpdate, OnGUI or render step runs in this frame; in Unity, LateUpdate comes
            // after Update and after the coroutines resumed above.
            Resume(c => c.waitingFor is WaitForEndOfFrame);
            pastEndOfFrame = true;
            Input.EndFrame();
            foreach (var d in destroys.Where(d => Time.now >= d.at - Epsilon).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
            SceneManager.Process();
            inStep = false;
        }

        /// <summary>
        /// What a scene would hold for T: an inactive GameObject with T whose still-null public fields of engine or SDK
        /// types get fresh objects, null arrays empty and null strings ""; then setup (which links the game's own
        /// scripts, as a scene does); then activated.
        /// </summary>
        public static T Spawn<T>(string name = null, Action<T> setup = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!(field.GetValue(component) is null)) continue;
                Type type = field.FieldType;
                if (type == typeof(string)) field.SetValue(component, "");
                else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.Assembly == typeof(Engine).Assembly) field.SetValue(component, Placeholder(type, field.Name));
            }
            setup?.Invoke(component);
            go.SetActive(true);
            return component;
        }

        static object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject)) return new GameObject(name);
            if (type == typeof(Transform)) return new GameObject(name).transform;
            if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name).AddComponent(type);
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            return null;
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(go => !go.destroyed).ToList();

        /// <summary>The live components of type T on active objects.</summary>
        internal static List<T> Active<T>() => Live().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToList();

        static List<MonoBehaviour> Running(bool startedOnly) =>
            Active<MonoBehaviour>().Where(mb => mb.enabled && (mb.started || !startedOnly)).ToList();

        // ---------------- activation ----------------

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            if (go.activeInHierarchy == before) return;
            if (!before) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            // Children that a script switches on from here are activated by that switch, not again below.
            List<Transform> children = go.transform.Cast<Transform>().Where(child => child.gameObject.activeSelf).ToList();
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (go.activeInHierarchy && !mb.destroyed) Wake(mb);
            foreach (Transform child in children) if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                StopCoroutines(c => c.owner == mb);
            }
            foreach (Transform child in go.transform) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        // ---------------- destruction ----------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj) destroys.Add((obj, t > 0 ? Time.now + t : double.NegativeInfinity));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) Forget(c);
                go.transform.parentTransform?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.isActiveAndEnabled) Call(mb, "OnDisable");
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(co => co.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
        }

        /// <summary>
        /// A copy of the object with its components (fields copied) and children, placed, then activated like the original.
        /// As in Unity, a copied field that refers to the original, one of its children or their components refers to the
        /// copy's counterpart.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            (copy.transform.position, copy.transform.rotation) = (position, rotation);
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                foreach (FieldInfo f in Fields(c.GetType())) f.SetValue(c, Remap(f.GetValue(c), map));
            copy.SetActive(original.activeSelf);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name) { tag = original.tag };
            copy.SetActive(false);
            (map[original], map[original.transform]) = (copy, copy.transform);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var target = (Component)Activator.CreateInstance(c.GetType(), true);
                target.gameObject = copy;
                target.name = copy.name;
                // Copies every instance field of the script's own classes by reference, private
                // and non-serialized ones included; Unity's Instantiate copies only serialized
                // fields, giving the copy its own lists, arrays and plain serializable classes,
                // and leaves the rest as the constructor set them.
                foreach (FieldInfo f in Fields(c.GetType())) f.SetValue(target, f.GetValue(c));
                if (c is Behaviour b) ((Behaviour)target).enabled = b.enabled;
                copy.components.Add(target);
                map[c] = target;
            }
            foreach (Transform child in original.transform) Copy(child.gameObject, copy.transform, map).SetActive(child.gameObject.activeSelf);
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.GetValueOrDefault(o, o);
            // Object arrays get a remapped copy, but a List or other collection stays shared with
            // the original and keeps pointing at its objects; Unity also remaps references inside
            // serialized lists.
            if (!(value is Object[] array)) return value;
            var mapped = (Object[])array.Clone();
            for (int i = 0; i < mapped.Length; i++) mapped[i] = (Object)Remap(mapped[i], map);
            return mapped;
        }

        // ---------------- reflection calls ----------------

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>A lifecycle message: called when the script has it; an exception is logged and the loop goes on.</summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            if (Find(mb.GetType(), name, 0) != null) Invoke(mb, name, null);
        }

        internal static object Invoke(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo method = Find(mb.GetType(), name, args?.Length ?? 0) ?? Find(mb.GetType(), name, 0);
            if (method == null) { Debug.LogError($"Trying to Invoke method: {mb.GetType().Name}.{name} couldn't be called."); return null; }
            object[] converted = null;
            if (method.GetParameters().Length == 1)
            {
                Type p = method.GetParameters()[0].ParameterType;
                object arg = args?[0];
                converted = new[] { arg == null || p.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, p) };
            }
            try { return method.Invoke(mb, converted); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy)
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (Find(mb.GetType(), name, value == null ? 0 : 1) != null || Find(mb.GetType(), name, 0) != null)
                    {
                        received = true;
                        Invoke(mb, name, value == null ? null : new[] { value });
                    }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {name} has no receiver!");
        }

        internal static void ScheduleInvoke(MonoBehaviour mb, string name, float time) =>
            invokes.Add(new Invocation { owner = mb, method = name, at = Time.now + time, frame = frame + 1 });

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.Where(c => match(c))) co.done = true;
            coroutines.RemoveAll(match);
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.resumeFrame > frame) continue;
                if (co.waitingFor is Coroutine other) { if (!other.done) continue; }
                else if (!due(co)) continue;
                Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = current;
                co.resumeFrame = current is WaitForEndOfFrame && inStep && !pastEndOfFrame || current is WaitForFixedUpdate ? frame : frame + 1;
                if (current is WaitForSeconds wait) co.resumeAt = Time.now + wait.seconds;
                return;
            }
        }
    }
}
