// Stand-in for the Unity engine: the frame loop, scene loading, time, coroutines, input, logging and settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does each frame, and the small API that the start program and the tests use:
    /// register scene builders, load a scene, run frames, mark prefabs, read what was logged and heard.
    /// </summary>
    public static class Engine
    {
        public static float Step = 0.02f;
        public static int Scene = -1;
        public static Action<string> Log = Console.WriteLine;
        public static readonly List<string> Sounds = new List<string>();
        public static int Errors;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static int building;
        static int pendingScene = -1;
        static int frames;

        internal class Invocation { public MonoBehaviour owner; public string name; public float due; }

        public static void Register(int scene, Action build) { builders[scene] = build; }

        /// <summary>Bumped whenever objects, their components, parents or active states change; the lists below are kept until then.</summary>
        internal static int version;
        static int cachedVersion = -1;
        static List<GameObject> live;
        static readonly Dictionary<Type, IList> active = new Dictionary<Type, IList>();

        /// <summary>Objects of the running scene (and those kept across loads), prefabs left out.</summary>
        public static IEnumerable<GameObject> Live => Cache() ?? live;

        /// <summary>The components of that type on the active objects of the scene.</summary>
        internal static List<T> Active<T>()
        {
            Cache();
            if (!active.TryGetValue(typeof(T), out IList list))
                active[typeof(T)] = list = live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
            return (List<T>)list;
        }

        static List<GameObject> Cache()
        {
            if (cachedVersion == version) return null;
            live = Objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToList();
            active.Clear();
            cachedVersion = version;
            return live;
        }

        /// <summary>Components of every object, inactive ones and prefabs included.</summary>
        public static List<T> All<T>() => Objects.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>Marks an object as a prefab: it is not part of the scene and only its copies run.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isAsset = true;
            version++;
            return go;
        }

        /// <summary>Forgets every object, timer and setting in memory, as a restart of the program does.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects) go.destroyed = true;
            Objects.Clear(); destroyQueue.Clear(); version++; coroutines.Clear(); invokes.Clear(); Sounds.Clear();
            Scene = pendingScene = -1;
            frames = 0;
            Time.time = 0f;
            Input.Clear();
            PlayerPrefs.Forget();
            QualitySettings.SetQualityLevel(2);
            RenderSettings.fog = false;
        }

        /// <summary>Loads a scene at once: what SceneManager.LoadScene does at the end of a frame.</summary>
        public static void LoadScene(int scene)
        {
            foreach (GameObject go in Live.Where(g => !g.transform.root.gameObject.keepOnLoad)) Destroy(go);
            Scene = scene;
            building++;
            try { builders[scene](); }
            finally { building--; }
            foreach (GameObject go in Live.Where(g => g.transform.parent == null)) Awaken(go);
        }

        internal static void RequestScene(int scene) { pendingScene = scene; }

        public static void Frame()
        {
            // Every frame lasts exactly Step seconds, so deltaTime never varies and time is the
            // frame count times Step, unlike Unity, where both follow the real clock.
            Time.deltaTime = Step;
            Time.time = ++frames * Step;
            Input.NextFrame();
            List<GameObject> live = Live.ToList();
            foreach (Behaviour b in Running(live).Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
            // times per frame depending on elapsed time.
            foreach (Behaviour b in Running(live)) Call(b, "FixedUpdate");
            Physics.Simulate(Step);
            foreach (Behaviour b in Running(Live)) Call(b, "Update");
            foreach (Invocation i in invokes.Where(i => i.due <= Time.time + Step / 2).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.name);
            }
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.wake <= Time.time + Step / 2 && c.startFrame != Time.frame) Advance(c);
            coroutines.RemoveAll(c => c.done);
            EndOfFrame();
        }

        static IEnumerable<Behaviour> Running(IEnumerable<GameObject> objects)
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>().ToList())
                .Where(b => b.awoken && b.enabled && !b.destroyed).ToList();
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> queue = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in queue) Destroy(o);
            }
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadScene(scene);
            }
        }

        static void Destroy(Object o)
        {
            version++;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                go.transform.SetParent(null, false);
                Objects.Remove(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>Awake and OnEnable for the components of an object and its children that are active.</summary>
        internal static void Awaken(GameObject go, bool reenable = false)
        {
            if (building > 0 || !go.activeInHierarchy || go.transform.root.gameObject.isAsset) return;
            foreach (Component c in go.components.ToList())
            {
                if (c.destroyed) continue;
                bool first = !c.awoken;
                c.awoken = true;
                if (first) Call(c, "Awake");
                if (c is Behaviour b && b.enabled && !b.destroyed && (first || reenable)) Call(c, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToList()) Awaken(child.gameObject, reenable);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a script's method by name, private ones too; an exception is logged and the game goes on.</summary>
        internal static object Call(Component target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Errors++;
                Log("Exception in " + target.GetType().Name + "." + name + ": " + e.InnerException);
                return null;
            }
        }

        /// <summary>Sends a message to every script on the object, as the physics events do.</summary>
        internal static void Send(GameObject go, string name, object arg)
        {
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList()) if (!m.destroyed) Call(m, name, arg);
        }

        internal static void Advance(Coroutine c)
        {
            if (c.routine == null || !c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            c.startFrame = Time.frame;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Errors++;
                c.done = true;
                Log("Exception in coroutine " + c.owner.GetType().Name + "." + c.name + ": " + e);
                return;
            }
            // Only WaitForSeconds delays a coroutine: any other yielded value, a nested Coroutine
            // or IEnumerator included, resumes it in the next frame, while Unity waits for a
            // yielded Coroutine to finish.
            c.wake = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
        }

        /// <summary>Copies the public fields of a prefab's component, pointing references into the copied tree at the copies.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Only public, non-readonly fields are copied, so a private [SerializeField] field
            // keeps its initializer value in the copy, unlike Unity's Instantiate; values that are
            // neither engine objects, arrays nor generic lists are passed over as they are, so a
            // class instance ends up shared with the prefab.
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsInitOnly) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal float wake;
        internal int startFrame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        internal static int frame => (int)Math.Round(time / Engine.Step);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());
    }

    public static class Application
    {
        /// <summary>
        /// A fixed value that scripts may also set, unlike Unity, where version is read-only and
        /// comes from the project settings.
        /// </summary>
        public static string version { get; set; } = "0.1";
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Starts at level 2, a fixed value; in Unity the starting level comes from the project's
        /// quality settings.
        /// </summary>
        static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) { level = index; }
    }

    /// <summary>Keys the start program presses: down in one frame, up in the next.</summary>
    public static class Input
    {
        static readonly List<string> queued = new List<string>();
        static readonly List<string> down = new List<string>();
        static readonly List<string> up = new List<string>();

        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyUp(string name) => up.Contains(name);

        /// <summary>Presses a key in the next frame and releases it in the one after.</summary>
        public static void Press(string name) { queued.Add(name); }

        internal static void NextFrame()
        {
            up.Clear();
            up.AddRange(down);
            down.Clear();
            down.AddRange(queued);
            queued.Clear();
        }

        internal static void Clear() { queued.Clear(); down.Clear(); up.Clear(); }
    }

    /// <summary>Settings kept in memory, written on Save to the plain file that PLAYERPREFS_FILE names, read back at first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(Path))
                    foreach (string line in File.ReadAllLines(Path))
                    {
                        string[] part = line.Split('\t', 3);
                        values[part[1]] = part[0] == "i" ? int.Parse(part[2], CultureInfo.InvariantCulture)
                            : part[0] == "f" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)part[2];
                    }
                return values;
            }
        }

        internal static void Forget() { values = null; }

        public static int GetInt(string key) => Values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => Values.TryGetValue(key, out object v) && v is float f ? f : 0f;
        public static string GetString(string key) => Values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Values reach the file only when Save is called; Unity also writes them to disk when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(Path, Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t"
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture).Replace('\n', ' ')));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}

namespace UnityEngine.AI
{
    /// <summary>Imported by BuildManager; nothing of it is used.</summary>
    public static class NavMesh { }
}
