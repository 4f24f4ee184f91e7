// Unity engine stand-in: Unity itself can't run here. A plain world of objects and components that
// sends Unity's messages (Awake, OnEnable, Start, Update), runs coroutines and frames of game time,
// with only the members that the game's scripts call. Members marked host-side let the example and
// the tests play the rest of Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host-side: the one static world and its frame loop.</summary>
    public static class Engine
    {
        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static List<Action> nextFrame = new List<Action>();
        internal static readonly List<Object> doomed = new List<Object>();
        static double time;
        static int frames;

        /// <summary>Host-side: the objects of the scene that have no parent.</summary>
        public static IEnumerable<GameObject> Roots => objects.Where(g => g.transform.parent == null);

        /// <summary>Host-side: runs frames of 1/60 s of game time.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / Time.deltaTime - 0.001); n > 0; n--)
                Frame();
        }

        /// <summary>Host-side: forgets every object, saved pref, held key, asset, declared shader and store setting.</summary>
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            nextFrame.Clear();
            doomed.Clear();
            time = 0;
            frames = 0;
            PlayerPrefs.saved.Clear();
            Input.heldKeys.Clear();
            Resources.assets.Clear();
            Shader.declared.Clear();
            Application.platform = RuntimePlatform.Android;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            EventSystems.EventSystem.current.currentSelectedGameObject = null;
            SceneManagement.SceneManager.loadedBuildIndex = -1;
            Purchasing.UnityPurchasing.catalogue.Clear();
            Purchasing.UnityPurchasing.paid = false;
            LeanTween.tweens.Clear();
            Facebook.Unity.FB.IsLoggedIn = false;
        }

        internal static void NextFrame(Action action) => nextFrame.Add(action);

        static void Frame()
        {
            time += Time.deltaTime;
            frames++;
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var b in live)
                if (b && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (var b in live)
                if (b)
                    b.Send("Update");
            foreach (var r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (frames > r.frame && time >= r.until - 1e-6 && !(r.body.Current is AsyncOperation a && !a.isDone))
                    Step(r);
            }
            LeanTween.Update();
            var due = nextFrame;
            nextFrame = new List<Action>();
            foreach (var action in due)
                action();
            foreach (var o in doomed.ToList())
                o.Kill();
            doomed.Clear();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frames;
            r.until = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
        }
    }

    public enum HideFlags { DontSave }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public HideFlags hideFlags { get; set; }

        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object o) => Engine.doomed.Add(o);

        /// <summary>No scene is ever unloaded here, so every object already outlives a load.</summary>
        public static void DontDestroyOnLoad(Object o) { }

        /// <summary>
        /// Copying a component copies only that component and keeps its gameObject, unlike Unity,
        /// which clones the whole object the component is on and returns the clone's component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Copy();

        internal virtual void Kill() => destroyed = true;

        internal virtual Object Copy() => (Object)MemberwiseClone();

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating sends no OnDisable here, unlike Unity, which sends it to each enabled
        /// behaviour that leaves the active hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
                Activate();
        }

        void Activate()
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                b.Wake();
            foreach (var child in transform.children.ToList())
                if (child.gameObject.activeSelf)
                    child.gameObject.Activate();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy)
                b.Wake();
            return c;
        }

        /// <summary>
        /// No OnDestroy message is sent here, unlike Unity, which sends it to each behaviour of a
        /// destroyed object.
        /// </summary>
        internal override void Kill()
        {
            base.Kill();
            foreach (var c in components)
                c.destroyed = true;
            foreach (var child in transform.children.ToList())
                child.gameObject.Kill();
            transform.SetParent(null);
            Engine.objects.Remove(this);
        }

        /// <summary>Takes the object and its children out of the scene, as an asset is.</summary>
        internal void Unlist()
        {
            Engine.objects.Remove(this);
            foreach (var child in transform.children)
                child.gameObject.Unlist();
        }

        internal override Object Copy()
        {
            var copy = CopyTree();
            copy.name += "(Clone)";
            copy.SetActive(activeSelf);
            return copy;
        }

        GameObject CopyTree()
        {
            var copy = new GameObject(name) { activeSelf = false };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var k = (Component)c.Copy();
                k.gameObject = copy;
                if (k is MonoBehaviour b)
                    b.awake = b.started = false;
                copy.components.Add(k);
            }
            foreach (var child in transform.children)
            {
                var part = child.gameObject.CopyTree();
                part.transform.SetParent(copy.transform);
                part.activeSelf = child.gameObject.activeSelf;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal override void Kill()
        {
            base.Kill();
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled sends neither OnEnable nor OnDisable here, unlike Unity, which sends
        /// them when the behaviour of an active object is switched.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake;
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
            if (enabled)
                Send("OnEnable");
        }

        /// <summary>Sends a message as Unity does: to the method of that name, private ones too.</summary>
        internal void Send(string message)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>Its children are enumerated as Unity's are.</summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        public Transform root => parent == null ? this : parent.root;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform FindChild(string childName) => children.FirstOrDefault(c => c.name == childName);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s, unlike Unity, where it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Saved values, kept in memory.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> saved = new Dictionary<string, object>();

        /// <summary>Host-side: every saved value.</summary>
        public static IReadOnlyDictionary<string, object> all => saved;

        public static bool HasKey(string key) => saved.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => saved.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static void SetInt(string key, int value) => saved[key] = value;

        public static string GetString(string key) => saved.TryGetValue(key, out var v) && v is string s ? s : "";

        public static void SetString(string key, string value) => saved[key] = value;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The device's; host-side settable.</summary>
        public static RuntimePlatform platform { get; set; }

        /// <summary>The device's; host-side settable.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Prints the address that it would open.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public enum KeyCode { UpArrow, DownArrow }

    public static class Input
    {
        /// <summary>Host-side: the keys that the player holds.</summary>
        public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => heldKeys.Contains(key);
    }

    public enum ForceMode { Acceleration }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7f;

        public Vector3 angularVelocity;

        /// <summary>Acceleration: adds torque times deltaTime; the spin stays within maxAngularVelocity.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // The torque is added as given, not turned from the body's local axes into world axes
            // as Unity does for a relative torque.
            angularVelocity = angularVelocity + torque * Time.deltaTime;
            float length = angularVelocity.magnitude;
            if (length > maxAngularVelocity)
                angularVelocity = angularVelocity * (maxAngularVelocity / length);
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Shader : Object
    {
        static readonly List<string> properties = new List<string>();
        internal static readonly Dictionary<string, Shader> declared = new Dictionary<string, Shader>();

        public static int PropertyToID(string propertyName)
        {
            if (!properties.Contains(propertyName))
                properties.Add(propertyName);
            return properties.IndexOf(propertyName);
        }

        internal static string PropertyName(int id) => properties[id];

        /// <summary>The shaders that the host declared, else null.</summary>
        public static Shader Find(string shaderName) => declared.TryGetValue(shaderName, out var s) ? s : null;

        /// <summary>Host-side: a shader that the build holds.</summary>
        public static void Declare(string shaderName) => declared[shaderName] = new Shader { name = shaderName };
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        /// <summary>
        /// The shader argument is ignored, unlike Unity, where the material keeps it as its shader.
        /// </summary>
        public Material(Shader shader) { }

        public void SetFloat(int nameID, float value) => floats[nameID] = value;

        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var v) ? v : 0f;

        public override string ToString() => name + string.Concat(floats.Select(f => $" {Shader.PropertyName(f.Key)}={f.Value}"));
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        /// <summary>Prints the clip that it plays.</summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("PlayOneShot " + clip.name);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host-side: puts an asset at that path; a GameObject leaves the scene, as a prefab.</summary>
        public static void Put(string path, Object asset)
        {
            assets[path] = asset;
            (asset as GameObject)?.Unlist();
        }

        public static Object Load(string path) => assets.TryGetValue(path, out var a) ? a : null;

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Audio
{
    using System.Collections.Generic;

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>Prints and keeps the value.</summary>
        public bool SetFloat(string name, float value)
        {
            System.Console.WriteLine($"AudioMixer {name} = {value}");
            values[name] = value;
            // Always true here, whereas Unity returns false when no exposed parameter has that
            // name.
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Prints and remembers the scene that it loads; no scene is built here.</summary>
    public static class SceneManager
    {
        /// <summary>Host-side: the build index of the last scene loaded, -1 before any.</summary>
        public static int loadedBuildIndex { get; internal set; } = -1;

        public static void LoadScene(int sceneBuildIndex)
        {
            loadedBuildIndex = sceneBuildIndex;
            System.Console.WriteLine("LoadScene " + sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            // Already done on return, unlike Unity, where the load goes on over later frames.
            return new AsyncOperation { isDone = true };
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>Host-side settable: the button that the player tapped.</summary>
        public GameObject currentSelectedGameObject { get; set; }
    }
}
