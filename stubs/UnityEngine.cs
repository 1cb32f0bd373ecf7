// Stand-in for Unity's engine (UnityEngine): a plain replacement for the members that the game's
// scripts call, and the frame loop, scene loads and messages that the host in example/ drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Marks the object and its children dead at once, where Unity destroys at the end of the
        /// frame. The cast means a Component argument throws here, while Unity would remove just
        /// that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = (GameObject)obj;
            go.alive = false;
            foreach (Transform child in go.transform.children)
                Destroy(child.gameObject);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = target is GameObject go ? go.transform : ((Component)target).transform;
            while (t.parent != null)
                t = t.parent;
            t.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        public static List<GameObject> all = new List<GameObject>();
        public string tag = "Untagged";
        public Transform transform;
        public List<Component> components = new List<Component>();
        public bool alive = true;
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.alive && g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.alive && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool CompareTag(string tag) => this.tag == tag;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal IEnumerator routine;
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localEulerAngles;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            // Only appends to the new parent's list, so the old parent keeps this child, and a
            // null value throws. Unity moves the child and takes null as detaching it.
            set { parentTransform = value; value.children.Add(this); }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches direct children by exact name only, while Unity's lookup also follows
        /// slash-separated paths.
        /// </summary>
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);

        // Unity's Euler convention: z, then x, then y (M = Ry * Rx * Rz), left-handed.
        static float[,] Matrix(Vector3 e)
        {
            double x = e.x * Math.PI / 180, y = e.y * Math.PI / 180, z = e.z * Math.PI / 180;
            double cx = Math.Cos(x), sx = Math.Sin(x), cy = Math.Cos(y), sy = Math.Sin(y), cz = Math.Cos(z), sz = Math.Sin(z);
            return new float[,] {
                { (float)(cy * cz + sy * sx * sz), (float)(-cy * sz + sy * sx * cz), (float)(sy * cx) },
                { (float)(cx * sz), (float)(cx * cz), (float)-sx },
                { (float)(-sy * cz + cy * sx * sz), (float)(sy * sz + cy * sx * cz), (float)(cy * cx) } };
        }

        static Vector3 Apply(float[,] m, Vector3 v) => new Vector3(
            m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z,
            m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z,
            m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z);

        static float Degrees(double radians) => (float)((radians * 180 / Math.PI % 360 + 360) % 360);

        public void Translate(float x, float y, float z)
        {
            position += Apply(Matrix(localEulerAngles), new Vector3(x, y, z));
        }

        public void Rotate(float x, float y, float z)
        {
            float[,] a = Matrix(localEulerAngles), b = Matrix(new Vector3(x, y, z)), m = new float[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    m[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j];
            localEulerAngles = new Vector3(Degrees(Math.Asin(Math.Clamp(-m[1, 2], -1f, 1f))),
                Degrees(Math.Atan2(m[0, 2], m[2, 2])), Degrees(Math.Atan2(m[1, 0], m[1, 1])));
        }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            localEulerAngles = new Vector3(Degrees(Math.Atan2(-d.y, Math.Sqrt(d.x * d.x + d.z * d.z))), Degrees(Math.Atan2(d.x, d.z)), 0);
        }
    }

    public class RectTransform : Component
    {
        public Vector2 anchorMin, anchorMax;
    }

    public class Renderer : Component
    {
        public Material material;
        public bool enabled = true;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1, volume = 1;
        /// <summary>
        /// Only prints the clip's name; no sound plays.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("PlayOneShot " + clip?.name);
    }

    public class AudioClip : Object { }
    public class Material : Object { }

    public class Texture2D : Object
    {
        public int width, height;
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Keeps neither texture nor pivot; the sprite only gets a name made from the rect's size.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = "sprite " + rect.width + "x" + rect.height };
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);

        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 360) % 360;
            return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
        }

        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// NextDouble stays below 1, so max is never returned, whereas Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Fixed at a thirtieth of a second times timeScale rather than measured: 30 frames at
        /// scale 1 advance one second, and at scale 0 nothing moves by time.
        /// </summary>
        public static float deltaTime => timeScale / 30f;
    }

    public static class Screen
    {
        public static int width = 800;
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static float horizontal;
        public static Vector3 acceleration;
        public static Touch[] touches = new Touch[0];
        public static List<KeyCode> keysDown = new List<KeyCode>();
        /// <summary>
        /// Only the Horizontal axis reads the field; any other name gives 0, where Unity throws for
        /// an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    // PlayerPrefs live in PlayerPrefs.txt in the working folder, one key=value a line.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static string Get(string key) => Prefs.TryGetValue(key, out string v) ? v : null;
        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key) is string v ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key) is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void SetInt(string key, int value) => Prefs[key] = value.ToString();
        public static void SetFloat(string key, float value) => Prefs[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
        public static void DeleteAll() => Prefs.Clear();
    }

    public static class Application
    {
        public static string loadedLevelName;
        public static bool quit;
        public static void LoadLevel(string name) => Engine.Load(name);
        /// <summary>
        /// Loads exactly like LoadLevel and returns nothing, where Unity's returns an
        /// AsyncOperation.
        /// </summary>
        public static void LoadLevelAsync(string name) => Engine.Load(name);
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        /// <summary>
        /// Only prints and sets a flag the tests read; the process keeps running, unlike a Unity
        /// player.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit: the game quits");
            quit = true;
        }
    }

    // A real HTTP GET (HttpClient follows HTTP_PROXY), done before the coroutine that yields it goes on.
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text = "", error;
        public Texture2D texture;

        /// <summary>
        /// Fetches inside the constructor and blocks until done, with a ten-second timeout, where
        /// Unity's WWW downloads in the background. A failure is stored in error rather than
        /// thrown.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                byte[] bytes = http.GetByteArrayAsync(url).Result;
                text = System.Text.Encoding.UTF8.GetString(bytes);
                // Width and height are read as big-endian integers at bytes 16 and 20 of whatever
                // came back, with no check of the format, whereas Unity decodes the image.
                if (bytes.Length >= 24)
                    texture = new Texture2D { width = BigEndian(bytes, 16), height = BigEndian(bytes, 20) };
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }

    // Unity's part: scene loads at the end of a frame, messages found by name, contacts between colliders.
    public static class Engine
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Load(string name)
        {
            if (scenes.ContainsKey(name))
                pending = name;
            else
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        public static void LoadNow(string name)
        {
            pending = null;
            foreach (GameObject go in GameObject.all.ToArray())
            {
                Transform root = go.transform;
                while (root.parent != null)
                    root = root.parent;
                if (!root.gameObject.kept)
                    go.alive = false;
            }
            GameObject.all.RemoveAll(g => !g.alive);
            Application.loadedLevelName = name;
            Console.WriteLine("scene " + name);
            scenes[name]();
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        static List<MonoBehaviour> Behaviours() => GameObject.all.Where(g => g.alive).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static object Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length != args.Length)
                return null;
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        // A script's exception is printed, as Unity's console does, and the frame goes on.
        public static void Report(Exception e) => Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);

        static void Step(MonoBehaviour b)
        {
            try
            {
                if (!b.routine.MoveNext())
                    b.routine = null;
            }
            catch (Exception e)
            {
                Report(e);
                b.routine = null;
            }
        }

        public static void Frame()
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                if (b.gameObject.alive && Send(b, "Start") is IEnumerator routine)
                {
                    b.routine = routine;
                    Step(b);
                }
            }
            Contacts();
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && b.started))
                Send(b, "Update");
            foreach (MonoBehaviour b in Behaviours().Where(b => b.routine != null))
                Step(b);
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && b.started))
                Send(b, "LateUpdate");
            Input.keysDown.Clear();
            Input.touches = new Touch[0];
            if (pending != null)
                LoadNow(pending);
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            return Math.Abs(d.x) < (a.size.x + b.size.x) / 2 && Math.Abs(d.y) < (a.size.y + b.size.y) / 2 && Math.Abs(d.z) < (a.size.z + b.size.z) / 2;
        }

        static void Contacts()
        {
            List<Collider> colliders = GameObject.all.Where(g => g.alive).Select(g => g.GetComponent<Collider>()).Where(c => c != null && c.enabled).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    bool was = touching.Contains((a, b)), touches = a.gameObject.alive && b.gameObject.alive && Overlap(a, b);
                    if (touches)
                        now.Add((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (touches && !was)
                            Both(a, b, "OnTriggerEnter", a, b);
                        if (touches)
                            Both(a, b, "OnTriggerStay", a, b);
                        if (!touches && was)
                            Both(a, b, "OnTriggerExit", a, b);
                    }
                    else if (touches && !was)
                        Both(a, b, "OnCollisionEnter", new Collision { gameObject = a.gameObject }, new Collision { gameObject = b.gameObject });
                }
            touching = now;
        }

        // Sends the message to a's behaviours with b's side of the contact, and to b's with a's.
        static void Both(Collider a, Collider b, string message, object aSide, object bSide)
        {
            foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(m, message, bSide);
            foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(m, message, aSide);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
