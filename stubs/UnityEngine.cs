// Stand-in for the Unity engine (UnityEngine), which hosts these scripts and is not served here: just the
// members that the game, player/ and the tests call, each doing its work in the plainest form on .NET.
// Host is the host's side of it: scenes, frames and keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => (object)obj != null && !obj.destroyed;

        public static void DontDestroyOnLoad(Object target) => ((target as GameObject) ?? ((Component)target).gameObject).kept = true;
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// In this stub SetActive only ever sends Awake; deactivating sends no OnDisable and
        /// reactivating no OnEnable, unlike Unity, which sends both to the object's enabled
        /// scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy) Awaken();
        }

        // Awake runs when a script's object first becomes active, its children's with it.
        void Awaken()
        {
            foreach (var script in components.OfType<MonoBehaviour>().ToArray()) script.Awaken();
            foreach (var child in transform.children.ToArray()) if (child.gameObject.activeSelf) child.gameObject.Awaken();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour script) script.Awaken();
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here sends no OnEnable or OnDisable, unlike Unity; it only decides
        /// whether Host sends Start and Update.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Awaken()
        {
            if (awoken) return;
            awoken = true;
            Host.Send(this, "Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Host.Start(this, routine);
        public void StopCoroutine(IEnumerator routine) => Host.coroutines.RemoveAll(c => c.routine == routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal double resumeAt;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parent;
        public Vector3 position;
        public Quaternion rotation;

        public int childCount => children.Count;
        // Out of range it throws, as Unity's "Transform child out of bounds" does.
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    // A rotation is only copied from a spawn point here, never read.
    public struct Quaternion { }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        internal static double time;
    }

    // Kept in a file, as Unity keeps them on the device; the setting PLAYERPREFS_FILE points it elsewhere.
    public static class PlayerPrefs
    {
        public static readonly string File = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
        static readonly SortedDictionary<string, object> prefs = Load();

        static SortedDictionary<string, object> Load()
        {
            var loaded = new SortedDictionary<string, object>();
            if (System.IO.File.Exists(File))
                foreach (var parts in System.IO.File.ReadAllLines(File).Select(line => line.Split('\t')))
                    loaded[parts[0]] = Convert.ChangeType(parts[2], Type.GetType("System." + parts[1]), CultureInfo.InvariantCulture);
            return loaded;
        }

        static void Save() => System.IO.File.WriteAllLines(File, prefs.Select(p =>
            p.Key + "\t" + p.Value.GetType().Name + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));

        static void Set(string key, object value) { prefs[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static void DeleteKey(string key) { prefs.Remove(key); Save(); }
        public static void DeleteAll() { prefs.Clear(); Save(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
    }

    public static class Application
    {
        /// <summary>
        /// Prints the URL instead of opening it, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
    }

    public static class Handheld
    {
        /// <summary>
        /// Prints a line instead of vibrating a device.
        /// </summary>
        public static void Vibrate() => Console.WriteLine("The phone vibrates");
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static KeyCode? down;
        public static bool GetKeyDown(KeyCode key) => down == key;
    }

    public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

    public static class QualitySettings
    {
        static int level;
        public static int vSyncCount, antiAliasing;
        /// <summary>
        /// The applyExpensiveChanges argument is ignored, and vSyncCount and antiAliasing are plain
        /// fields with no effect here.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        // No animation plays here, so a parameter has nothing to drive.
        public void SetBool(string name, bool value) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play and Stop only set isPlaying; no sound is made, unlike Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        // No sound device here: a one-shot leaves nothing to hear or to keep.
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class BoxCollider : Component
    {
        public bool isTrigger;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class AudioClip : Object { }
    public class Texture : Object { }
    public class Sprite : Object { }
    public class RuntimeAnimatorController : Object { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }

    public class AsyncOperation
    {
        internal int scene;
        public bool allowSceneActivation = true;
    }

    // The host's side: builds each scene from a builder registered for its build index and runs frames,
    // 30 a second: Start, Update, then the coroutines; a scene load asked for happens at the frame's end.
    public static class Host
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int activeScene = -1, pendingScene = -1;
        internal static AsyncOperation pendingAsync;
        static int frame;
        static KeyCode? pressed;

        public static IEnumerable<GameObject> Objects => GameObject.all;
        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;
        public static void PressKey(KeyCode key) => pressed = key;

        public static void Run(float seconds)
        {
            // Frames here are fixed at 1/30 second of game time and run as fast as the loop
            // allows, unlike Unity, where frame length follows real time.
            for (int i = (int)Math.Round(seconds * 30); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.deltaTime = Time.timeScale / 30;
            Time.time += Time.deltaTime;
            Input.down = pressed;
            pressed = null;
            foreach (var script in Running().Where(s => !s.started).ToArray()) { script.started = true; Send(script, "Start"); }
            foreach (var script in Running().Where(s => s.started).ToArray()) Send(script, "Update");
            foreach (var c in coroutines.ToArray())
                if (coroutines.Contains(c) && frame >= c.resumeFrame && Time.time >= c.resumeAt - 1e-6) Step(c);
            Input.down = null;
            if (pendingAsync != null && pendingAsync.allowSceneActivation) pendingScene = pendingAsync.scene;
            if (pendingScene >= 0) Load(pendingScene);
        }

        static IEnumerable<MonoBehaviour> Running() =>
            GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.awoken && s.enabled);

        // Destroys every object not kept with DontDestroyOnLoad, then builds the scene.
        static void Load(int buildIndex)
        {
            pendingScene = -1;
            pendingAsync = null;
            var doomed = GameObject.all.Where(o => !Root(o).kept).ToList();
            // Objects torn down by a scene load get OnDisable but never OnDestroy, unlike Unity,
            // which sends both.
            foreach (var script in Running().Where(s => doomed.Contains(s.gameObject)).ToArray()) Send(script, "OnDisable");
            foreach (var o in doomed)
            {
                GameObject.all.Remove(o);
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            coroutines.RemoveAll(c => c.owner.destroyed);
            Console.WriteLine("Scene " + buildIndex + " loaded");
            activeScene = buildIndex;
            scenes[buildIndex]();
        }

        static GameObject Root(GameObject o) => o.transform.parent == null ? o : Root(o.transform.parent.gameObject);

        internal static void Send(MonoBehaviour script, string message)
        {
            var method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { method?.Invoke(script, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // Runs the routine at once up to its first yield, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { coroutines.Remove(c); return; }
            c.resumeFrame = frame + 1;
            // Only WaitForSeconds delays a coroutine here; any other yielded value, including a
            // nested IEnumerator or Coroutine, resumes it next frame, unlike Unity, which waits
            // for a nested routine to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        // Sprites have no size in this stand-in, so there is nothing to resize.
        public void SetNativeSize() { }
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Host.pendingAsync = new AsyncOperation { scene = sceneBuildIndex };
        /// <summary>
        /// Before the first load the build index is -1.
        /// </summary>
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.activeScene };
    }
}
