// A stand-in for the Unity engine (UnityEngine), not the engine: only the members that the scripts
// in src/ call, plus StandIn, through which the start plays the host's part. It runs the scripts
// for real: lifecycle messages, a frame loop, scaled time, coroutines, audio that plays for its
// length and scenes that a host builds in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Destruction happens at once here, and only a GameObject is destroyed; passing a
        /// component does nothing. Unity destroys a component on its own and delays the destruction
        /// to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject && !gameObject.destroyed)
            {
                gameObject.destroyed = true;
                GameObject.all.Remove(gameObject);
                foreach (Component component in gameObject.components)
                {
                    component.SendMessageToSelf("OnDisable");
                    component.SendMessageToSelf("OnDestroy");
                    component.destroyed = true;
                }
            }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o && this == o; }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public bool CompareTag(string tag) { return gameObject.tag == tag; }

        internal bool isActiveAndEnabled { get { return gameObject.activeSelf && (!(this is Behaviour b) || b.enabled); } }

        // Messages are private methods found by name, as Unity finds them.
        internal void SendMessageToSelf(string methodName, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal virtual void Advance(float seconds) { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            StandIn.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        /// <summary>
        /// Only the flag changes here; Unity's SetActive also sends OnEnable or OnDisable to the
        /// object's components.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.m_Type0.IsInstanceOfType)) AddComponent(required.m_Type0);
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            component.SendMessageToSelf("Awake");
            if (component != null) component.SendMessageToSelf("OnEnable");
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// A message that no component handles is silently dropped here, whereas Unity's default
        /// SendMessage logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray()) component.SendMessageToSelf(methodName, value);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 forward { get { return localRotation * new Vector3(0f, 0f, 1f); } }

        public void LookAt(Transform target)
        {
            Vector3 d = (target.position - position).normalized;
            localRotation = Quaternion.Euler(-MathF.Asin(d.y) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return GameObject.all.Where(g => g.activeSelf && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public class Light : Behaviour { }

    public class Collider : Component { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal int steppedFrame;

        // Runs to the next yield, which it waits for from the next frame on.
        internal void Step()
        {
            steppedFrame = StandIn.frameCount;
            if (!routine.MoveNext())
            {
                StandIn.coroutines.Remove(this);
                return;
            }
            wait = routine.Current is WaitForSeconds w ? w.seconds : 0f;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
    }

    // Kept in memory for the program's run: across scenes, not across starts.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetString(string key, string value) { values[key] = value; }

        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out string value) ? value : defaultValue; }

        public static void Save() { }
    }

    public static class Application
    {
        /// <summary>
        /// This only sets the flag that ends Main's read loop; unlike Unity's player, no
        /// OnApplicationQuit is sent and nothing is torn down.
        /// </summary>
        public static void Quit() { StandIn.hasQuit = true; }
    }

    public enum CursorLockMode { None }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    /// <summary>
    /// The host's side of the stand-in: what Unity's player does around the scripts.
    /// </summary>
    public static class StandIn
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene;
        internal static string sceneToLoad;
        internal static bool hasQuit;
        internal static int frameCount;

        public static bool HasQuit { get { return hasQuit; } }

        /// <summary>Starts the player afresh with the scenes the host builds, and loads the first.</summary>
        public static void Boot(Dictionary<string, Action> sceneBuilders, string firstScene)
        {
            foreach (GameObject gameObject in GameObject.all.ToArray()) Object.Destroy(gameObject);
            coroutines.Clear();
            PlayerPrefs.values.Clear();
            Time.timeScale = 1f;
            hasQuit = false;
            scenes = sceneBuilders;
            sceneToLoad = firstScene;
            LoadPendingScene();
        }

        /// <summary>
        /// One frame: Start, then the host's events of this frame (input, physics), Update,
        /// coroutines, audio and video, then a pending scene load.
        /// </summary>
        public static void RunFrame(float seconds, Action hostEvents = null)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            MonoBehaviour[] behaviours = GameObject.all.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour != null && !behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    behaviour.SendMessageToSelf("Start");
                }
            }
            hostEvents?.Invoke();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour != null && behaviour.started && behaviour.isActiveAndEnabled) behaviour.SendMessageToSelf("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeSelf)
                {
                    coroutines.Remove(coroutine);
                    continue;
                }
                if (coroutine.steppedFrame == frameCount) continue;
                coroutine.wait -= Time.deltaTime;
                if (coroutine.wait <= 0f) coroutine.Step();
            }
            foreach (Component component in GameObject.all.ToArray().SelectMany(g => g.components.ToArray()))
            {
                if (component.isActiveAndEnabled) component.Advance(seconds);
            }
            LoadPendingScene();
        }

        private static void LoadPendingScene()
        {
            if (sceneToLoad == null) return;
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject gameObject in GameObject.all.ToArray()) Object.Destroy(gameObject);
            coroutines.Clear();
            activeScene = name;
            scenes[name]();
        }
    }
}
