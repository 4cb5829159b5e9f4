// Stand-in for the Unity engine (namespace UnityEngine): only the types and members that the game's
// scripts call, plain, plus the frame loop that runs them (Engine). No rendering, physics, sound or
// animation. Scenes come from builders that the host registers with SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal virtual void Remove() { destroyed = true; }

        /// <summary>
        /// Destroys at once, so the object equals null and leaves Engine's list on return, whereas
        /// Unity holds actual destruction until after the current update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                obj.Remove();
        }

        /// <summary>
        /// Takes only a GameObject; Unity also accepts a component and keeps its object, where this
        /// cast throws.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        /// <summary>Copies a prefab, with its components' field values, to a place in the scene and runs Awake.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject prefab = (GameObject)original;
            // The copy keeps the prefab's name, where Unity adds (Clone), and gets no children.
            // MemberwiseClone copies field references as they are, while Unity points references
            // within the prefab at the copy's parts.
            GameObject copy = new GameObject(prefab.name);
            copy.tag = prefab.tag;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component component in prefab.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Component component in copy.components.ToList())
                Engine.Call(component, "Awake");
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();
        private readonly bool isPrefab;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            transform = AddComponent<Transform>();
            if (!prefab)
                Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (!isPrefab)
                Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>
        /// Sets only this object's flag, and Engine skips scripts by their own object's flag alone.
        /// So children of an inactive parent still run and no OnDisable or OnEnable is called,
        /// unlike Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        /// <summary>Calls the method of that name on each script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A method that no script has is skipped silently; with its default options Unity logs
            // an error when nothing receives the message.
            foreach (Component component in components.ToList())
                Engine.Call(component, methodName, value);
        }

        internal override void Remove()
        {
            base.Remove();
            Engine.objects.Remove(this);
            foreach (Component component in components)
                component.destroyed = true;
            foreach (Transform child in transform.children)
                Destroy(child.gameObject);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal override void Remove()
        {
            base.Remove();
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine up to its first yield now, then on game time in the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) { Engine.coroutines.Remove(routine); }

        public void StopAllCoroutines() { Engine.coroutines.RemoveAll(c => c.owner == this); }
    }

    public class Transform : Component
    {
        /// <summary>
        /// World position only: a child does not move with its parent, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) { position += rotation * translation; }

        /// <summary>
        /// Matches a direct child's name only; Unity's Find also takes a path through descendants.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }

        public void SetParent(Transform parent) { parent.children.Add(this); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double wakeAt;
        internal int steppedAt;

        internal void Step()
        {
            steppedAt = Engine.frame;
            if (!routine.MoveNext())
                Engine.coroutines.Remove(this);
            else
                wakeAt = Engine.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The frame loop that Unity runs; the host calls Frame and presses keys.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static double time;
        internal static int frame;

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        /// <summary>A prefab: kept outside the running scene, its scripts wake only in copies.</summary>
        public static GameObject Prefab(string name, string tag)
        {
            return new GameObject(name, true) { tag = tag };
        }

        public static void Press(KeyCode key) { pressed.Add(key); }

        /// <summary>Start for new scripts, then FixedUpdate, Update, due coroutines and LateUpdate.</summary>
        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            foreach (MonoBehaviour script in Scripts(false))
            {
                script.started = true;
                Call(script, "Start");
            }
            Each("FixedUpdate");
            Each("Update");
            foreach (Coroutine c in coroutines.Where(c => c.steppedAt < frame && c.wakeAt <= time + 1e-6).ToList())
            {
                if (c.owner == null)
                    coroutines.Remove(c);
                else if (coroutines.Contains(c))
                    c.Step();
            }
            Each("LateUpdate");
            pressed.Clear();
        }

        private static void Each(string method)
        {
            foreach (MonoBehaviour script in Scripts(true))
                Call(script, method);
        }

        private static List<MonoBehaviour> Scripts(bool started)
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(s => s.enabled && s.started == started).ToList();
        }

        internal static void Call(Component target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null && !target.destroyed)
                info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : args, null);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Each Frame advances time by exactly this, where Unity's deltaTime is the measured length
        /// of the last frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.pressed.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Strings kept in a file in the working folder, so saves outlast a run.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FileName)
                ? File.ReadAllLines(FileName).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }

        public static string GetString(string key) { return Read().TryGetValue(key, out string value) ? value : ""; }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value;
            File.WriteAllLines(FileName, values.Select(p => p.Key + "\t" + p.Value));
        }

        // SetString has already written the file.
        public static void Save() { }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine name, where Unity gives an identifier unique to the device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public class Camera : Behaviour
    {
        public float orthographicSize;
        public float aspect;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Renderer : Component
    {
        public Bounds bounds;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) { this.text = text; }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Plays nothing: keeps the last trigger set.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public string trigger;
        public void SetTrigger(string name) { trigger = name; }
    }

    public class AudioClip : Object { }

    /// <summary>Plays nothing: writes a line naming the clip.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + clip.name); }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    /// <summary>A contact as physics would report it; the host makes them.</summary>
    public class Collision2D
    {
        public readonly GameObject gameObject;
        public readonly ContactPoint2D[] contacts;

        public Collision2D(GameObject other, Vector2 normal)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { normal = normal } };
        }
    }
}
