// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// coroutines and the script attributes); not the engine. The frame loop that drives it is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives just the name; Unity's ToString also adds the type in parentheses, as in "Player
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        /// <summary>Takes effect at the end of the frame, or t seconds of game time later.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks any GameObject, child or root; Unity applies DontDestroyOnLoad only to root
            // objects and warns for the others.
            if (go != null) go.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = Engine.Clone(original as GameObject ?? ((Component)(Object)original).gameObject, position, rotation);
            if (original is GameObject) return (T)(Object)copy;
            return (T)(Object)copy.GetComponent(original.GetType());
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Active<T>().FirstOrDefault();
    }

    public sealed class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this, name = name };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool before = activeInHierarchy;
            activeSelf = value;
            Engine.ActiveChanged(this, before);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            // The component keeps its own copy of the name; in Unity a component's name is its
            // GameObject's name, so a later rename shows on both.
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Engine.Wake(mb);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (activeInHierarchy) found.AddRange(GetComponents<T>());
            foreach (Transform child in transform) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Engine.SendMessage(this, methodName, value, options);

        /// <summary>Active objects only.</summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from
        /// FindGameObjectWithTag; Unity throws a UnityException for such a tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.Live().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            gameObject.SendMessage(methodName, value, options);    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var routine = (IEnumerator)Engine.Invoke(this, methodName, value == null ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.owner == this && c.routine == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);

        /// <summary>Calls the parameterless method of that name after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) => Engine.ScheduleInvoke(this, methodName, time);
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        Quaternion local = Quaternion.identity;

        /// <summary>Kept normalized, as Unity does with a rotation given to a transform.</summary>
        public Quaternion localRotation
        {
            get => local;
            set { float n = (float)Math.Sqrt(Quaternion.Dot(value, value)); local = new Quaternion(value.x / n, value.y / n, value.z / n, value.w / n); }
        }

        Transform Alive => destroyed ? throw new MissingReferenceException("The object of type 'Transform' has been destroyed but you are still trying to access it.") : this;

        public Vector3 position
        {
            get => Alive.parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            // Only the getters go through Alive, so setting position or rotation on a destroyed
            // transform goes through here; Unity throws MissingReferenceException for this.
            set => localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => Alive.parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            bool before = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
            Engine.ActiveChanged(gameObject, before);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
