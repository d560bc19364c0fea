// Stand-in for the Unity engine's player loop (namespace UnityEngine): the host's side (Engine: scene
// builders, frames, input, printed lines) and the runtime statics the game reads (Time, Input, Screen,
// Application, SceneManager, PlayerPrefs, JsonUtility, Debug, Resources). Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> loads = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int building;
        internal static string activeScene = "", buildingScene;
        static bool inEndOfFrame;

        /// <summary>Every line the stand-ins printed, in order, for tests to read.</summary>
        public static readonly List<string> Lines = new List<string>();
        /// <summary>Exceptions thrown by the game's scripts (also printed).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }

        public static void Print(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Registers the code that builds a scene; it makes the scene's objects with new GameObject(...)
        /// and sets their fields, and Awake and OnEnable run once it returns, as when Unity loads a scene.</summary>
        public static void AddScene(string name, Action build) => builders[name] = build;

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

        /// <summary>Destroys every object and puts time, input and loaded preferences back to the start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); loads.Clear(); Lines.Clear(); Errors.Clear();
            Time.Reset(); Input.Reset(); PlayerPrefs.loadedPath = null;
            activeScene = ""; QuitRequested = false;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !QuitRequested; i--) Frame();
        }

        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            // Exactly one FixedUpdate a frame while time runs, where Unity runs as many fixed
            // steps as the elapsed time needs, which may be none or several.
            if (Time.timeScale > 0) SendAll("FixedUpdate");
            // LateUpdate is never sent, where Unity calls it each frame after Update and the
            // coroutines that yielded null.
            SendAll("Update");
            ResumeCoroutines();
            inEndOfFrame = true;
            ResumeCoroutines();
            inEndOfFrame = false;
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            LoadScenes();
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
        }

        // Host input for the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.nextKeys.Add(key);
            if (key == KeyCode.Space) PressButton("Jump"); // as Unity's default input settings map it
        }
        public static void PressButton(string button) => Input.nextButtons.Add(button);
        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
        public static void SetTouch(Vector2 position) => Input.SetTouch(position);
        public static void LiftTouch() => Input.LiftTouch();

        internal static void Register(GameObject go)
        {
            go.scene = building > 0 && buildingScene != null ? buildingScene : activeScene;
            objects.Add(go);
        }

        internal static void LoadScene(string name, LoadSceneMode mode, AsyncOperation op)
        {
            // An unknown scene throws here, where Unity logs this message as an error and loads
            // nothing.
            if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            if (mode == LoadSceneMode.Single) loads.RemoveAll(l => l.mode == LoadSceneMode.Single);
            loads.Add((name, mode, op));
        }

        static void LoadScenes()
        {
            foreach (var (name, mode, op) in loads.ToList())
            {
                loads.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.dontDestroy).ToList()) DestroyNow(go);
                    activeScene = name;
                }
                Build(name);
                if (op != null) op.isDone = true;
            }
        }

        /// <summary>Loads a scene at once (the host's first scene).</summary>
        public static void Load(string name)
        {
            SceneManager.LoadScene(name);
            LoadScenes();
        }

        static void Build(string name)
        {
            int first = objects.Count;
            building++; buildingScene = name;
            try { builders[name](); }
            finally { building--; buildingScene = null; }
            foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent == null).ToList()) ActivateTree(go);
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            building++;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, parent, map);
            foreach (Component c in map.Values.OfType<Component>())
                foreach (FieldInfo f in Fields(c.GetType()))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
            building--;
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, original.transform.GetType()) { tag = original.tag, layer = original.layer, active = original.active };
            map[original] = copy;
            copy.transform.SetParent(parent, false);
            for (int i = 0; i < original.components.Count; i++)
            {
                Component source = original.components[i];
                Component c = i == 0 ? copy.transform : copy.AddComponent(source.GetType());
                // Every field is copied as it stands, private ones included, where Unity's
                // Instantiate copies only serialized fields; lists and arrays end up shared by the
                // original and the copy instead of duplicated, and only fields that hold an Object
                // directly are remapped into the copy.
                foreach (FieldInfo f in Fields(source.GetType()))
                    if (f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(Object) && f.Name != "children" && f.Name != "parentTransform")
                        f.SetValue(c, f.GetValue(source));
                if (c is MonoBehaviour mb) mb.awoken = mb.enabledSent = mb.started = false;
                map[source] = c;
            }
            foreach (Transform child in original.transform.children.ToList()) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static MethodInfo FindMessage(Type type, string name, int args)
        {
            if (messages.TryGetValue((type, name, args), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return messages[(type, name, args)] = m;
        }

        /// <summary>Calls a message on a behaviour if it has it; an exception is printed, as Unity logs it.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object arg = null, bool withArg = true)
        {
            MethodInfo m = (withArg ? FindMessage(mb.GetType(), name, 1) : null) ?? FindMessage(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Print(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void SendAll(string name)
        {
            foreach (GameObject go in objects.ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (mb.started && mb.enabled && !mb.destroyed && go.activeInHierarchy) Send(mb, name, null, false);
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (GameObject go in objects.ToList())
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                        if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && go.activeInHierarchy)
                        {
                            mb.started = any = true;
                            Send(mb, "Start", null, false);
                        }
            }
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (building > 0 || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake", null, false);
            }
            if (mb.enabled && !mb.enabledSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enabledSent = true;
                Send(mb, "OnEnable", null, false);
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledSent) return;
            mb.enabledSent = false;
            Send(mb, "OnDisable", null, false);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (building > 0 || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Awaken(mb);
            foreach (Transform child in go.transform.children.ToList()) ActivateTree(child.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                Disable(mb);
                coroutines.ForEach(c => c.done |= c.owner == mb);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
        }

        internal static void QueueDestroy(Object o)
        {
            if (o != null) destroyQueue.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                if (go.activeInHierarchy) DeactivateTree(go);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            if (!(o is Component comp)) { o.destroyed = true; return; }
            if (comp is MonoBehaviour mb)
            {
                Disable(mb);
                coroutines.ForEach(c => c.done |= c.owner == mb);
                if (mb.awoken) Send(mb, "OnDestroy", null, false);
            }
            comp.gameObject.components.Remove(comp);
            comp.destroyed = true;
        }

        /// <summary>Runs a coroutine on until its next yield.</summary>
        internal static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                c.atEndOfFrame = inEndOfFrame;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds - 1e-4f;
                return;
            }
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.owner == null) { c.done = true; continue; }
                bool ready;
                if (inEndOfFrame) ready = c.wait is WaitForEndOfFrame && !(c.frame == Time.frameCount && c.atEndOfFrame);
                else if (c.frame == Time.frameCount || c.wait is WaitForEndOfFrame) ready = false;
                else if (c.wait is WaitForSeconds) ready = Time.time >= c.resumeAt;
                else if (c.wait is AsyncOperation op) ready = op.isDone;
                else if (c.wait is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) Step(c);
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float fixedDeltaTime => Engine.FrameTime; // one physics step a frame here
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = 0; frameCount = 0; timeScale = 1;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        internal static HashSet<string> buttons = new HashSet<string>(), nextButtons = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch touch;
        static bool touching, touched;

        public static bool touchSupported { get; set; } = true;
        public static bool multiTouchEnabled { get; set; }
        public static bool simulateMouseWithTouches { get; set; }
        public static int touchCount => touched ? 1 : 0;
        /// <summary>
        /// The index is ignored and always gives the one touch, where Unity throws for an index
        /// outside touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => touch;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetButtonDown(string name) => buttons.Contains(name);
        /// <summary>
        /// Returns the value the host set, without the smoothing Unity applies to its input axes.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;

        internal static void SetTouch(Vector2 position)
        {
            touch = touching
                ? new Touch { position = position, deltaPosition = position - touch.position, phase = TouchPhase.Moved }
                : new Touch { position = position, phase = TouchPhase.Began };
            touching = true;
        }

        internal static void LiftTouch()
        {
            if (!touching) return;
            touch.phase = TouchPhase.Ended;
            touch.deltaPosition = Vector2.zero;
            touching = false;
        }

        internal static void BeginFrame()
        {
            (keys, nextKeys) = (nextKeys, keys);
            (buttons, nextButtons) = (nextButtons, buttons);
            nextKeys.Clear(); nextButtons.Clear();
            touched = touching || touch.phase == TouchPhase.Ended;
        }

        internal static void EndFrame()
        {
            keys.Clear(); buttons.Clear();
            if (touching) { touch.phase = TouchPhase.Stationary; touch.deltaPosition = Vector2.zero; }
            else touch.phase = TouchPhase.Canceled;
        }

        internal static void Reset()
        {
            keys.Clear(); nextKeys.Clear(); buttons.Clear(); nextButtons.Clear(); axes.Clear();
            touching = touched = false;
            touch = new Touch { phase = TouchPhase.Canceled };
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese, English, French, German, Hungarian, Italian, Portuguese, Russian, Spanish, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>Unity reads the device's language; here the machine's UI language (LANG) stands for it.</summary>
        public static SystemLanguage systemLanguage { get; set; } = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "zh" => SystemLanguage.Chinese, "en" => SystemLanguage.English, "fr" => SystemLanguage.French, "de" => SystemLanguage.German,
            "hu" => SystemLanguage.Hungarian, "it" => SystemLanguage.Italian, "pt" => SystemLanguage.Portuguese, "ru" => SystemLanguage.Russian,
            "es" => SystemLanguage.Spanish, _ => SystemLanguage.Unknown
        };
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");

        /// <summary>
        /// Prints the address instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("Open URL: " + url);

        public static void Quit()
        {
            Engine.Print("Application quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// A null message prints a null line here, where Unity prints the word Null.
        /// </summary>
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogWarning(object message) => Engine.Print("Warning: " + message);
        public static void LogError(object message) => Engine.Print("Error: " + message);
    }

    public static class Resources
    {
        // The stand-in ships no asset bundle, so nothing is found.
        public static Object Load(string path) => null;
    }

    /// <summary>In memory; Save writes a file under Application.persistentDataPath, read at first use.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Ints, floats and strings are kept apart, so one key can hold a value of each type, where
        /// Unity keeps a single value per key.
        /// </summary>
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static Store store;
        internal static string loadedPath;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Prefs
        {
            get
            {
                if (loadedPath != FilePath)
                {
                    loadedPath = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Prefs.ints[key] = value;
        public static void SetFloat(string key, float value) => Prefs.floats[key] = value;
        public static void SetString(string key, string value) => Prefs.strings[key] = value;

        /// <summary>
        /// Only Save writes the file here, whereas Unity also writes its preferences when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, options));
        }
    }

    /// <summary>Reads and writes an object's public fields, as Unity's serializer does.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Public fields only: private fields marked SerializeField, which Unity's serializer
        /// includes, are left out.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => (f.Attributes & FieldAttributes.NotSerialized) == 0);

        public static string ToJson(object obj) =>
            JsonSerializer.Serialize(Fields(obj.GetType()).ToDictionary(f => f.Name, f => f.GetValue(obj)));

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                FieldInfo f = Fields(objectToOverwrite.GetType()).FirstOrDefault(x => x.Name == p.Name);
                f?.SetValue(objectToOverwrite, p.Value.Deserialize(f.FieldType));
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, LoadSceneMode.Single, null);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.LoadScene(sceneName, mode, op);
            return op;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
