// Stand-in for the rest of UnityEngine 4.x that the game calls: Application, Resources, Time, Input,
// Debug, PlayerPrefs, WWW (HTTP to this machine only), Screen and the component and asset classes
// (Camera, audio, renderers, colliders, Animator, textures) as plain headless objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Gives headless versions of the remaining engine services. Values come from Engine,
    /// PlayerPrefs lives in a text file, and WWW requests run on background tasks that WaitPending
    /// collects. Drawing, audio, GUI and input calls keep simple state or do nothing.
    /// </summary>
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum KeyCode { None, Escape, Home }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class Application
    {
        public static string persistentDataPath { get { return Engine.persistentDataPath; } }
        public static NetworkReachability internetReachability { get { return Engine.reachability; } }
        public static string loadedLevelName { get { return Engine.loadedLevel; } }
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        /// <summary>
        /// Only logs the URL; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Engine.Quit(); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.LoadResource(path); }
        public static Object[] LoadAll(string path) { return Engine.LoadAllResources(path, null); }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return Engine.LoadAllResources(path, systemTypeInstance); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Same as Time.time here; Unity's counts real seconds since startup, apart from game time.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Log("Warning: " + message); }
        public static void LogError(object message) { Engine.Log("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    /// <summary>Kept as lines of key=value in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Engine.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Read()
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) d[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                }
            return d;
        }
        public static bool HasKey(string key) { return Read().ContainsKey(key); }
        public static string GetString(string key) { string v; return Read().TryGetValue(key, out v) ? v : ""; }
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> d = Read();
            d[key] = value;
            Directory.CreateDirectory(Engine.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> p in d) lines.Add(Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value));
            File.WriteAllLines(FilePath, lines);
        }
    }

    /// <summary>
    /// HTTP through HttpClient. Only this machine is reached: a host named in the setting GAME_HOSTS
    /// ("name=127.0.0.1:port,...", like a hosts-file entry) goes to that loopback address, loopback
    /// itself is reached as it is, and any other host gets an error without a connection.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<Task> pending = new List<Task>();
        readonly Task task;
        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get { return task == null || task.IsCompleted; } }
        /// <summary>
        /// A new bundle named after the URL's file name is made on each read; Unity builds the
        /// bundle from the downloaded bytes.
        /// </summary>
        public AssetBundle assetBundle { get { return error == null && bytes != null ? new AssetBundle { m_name = System.IO.Path.GetFileNameWithoutExtension(url) } : null; } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            Uri target;
            string reason = Resolve(url, out target);
            if (reason != null) { error = reason; return; }
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = postData == null ? await client.GetAsync(target)
                        : await client.PostAsync(target, new ByteArrayContent(postData) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } });
                    byte[] body = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    bytes = body;
                }
                catch (Exception e) { error = e.InnerException != null ? e.InnerException.Message : e.Message; }
            });
            lock (pending) pending.Add(task);
        }

        /// <summary>Headless frames run faster than the clock: each frame first lets the requests made before it finish.</summary>
        internal static void WaitPending()
        {
            Task[] now;
            lock (pending) { now = pending.ToArray(); pending.Clear(); }
            Task.WaitAll(now, TimeSpan.FromSeconds(15));
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so each call makes a fresh request.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        /// <summary>The loopback address a URL reaches, or why it can't be reached.</summary>
        public static string Resolve(string url, out Uri target)
        {
            target = null;
            Uri u;
            if (!Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Scheme != "http" && u.Scheme != "https")) return "Couldn't resolve host name: " + url;
            string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "";
            foreach (string entry in hosts.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = entry.Split('=');
                if (kv.Length == 2 && kv[0].Trim().Equals(u.Host, StringComparison.OrdinalIgnoreCase))
                {
                    string[] hp = kv[1].Trim().Split(':');
                    UriBuilder b = new UriBuilder(u) { Host = hp[0], Scheme = "http" };
                    if (hp.Length > 1) b.Port = int.Parse(hp[1]);
                    u = b.Uri;
                    break;
                }
            }
            if (!u.IsLoopback) return "Couldn't resolve host name: " + u.Host;
            target = u;
            return null;
        }

        public void Dispose() { }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() { data = new byte[0]; }
        public TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public override string ToString() { return text; }
    }

    public class AssetBundle : Object
    {
        Object main;
        /// <summary>The bundle's main prefab: a blank placeholder, as missing art is.</summary>
        public Object mainAsset { get { return main ?? (main = Engine.BuildAsset(m_name)); } }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class Texture : Object
    {
        public int width = 64, height = 64;
    }
    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Rect rect;
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioBehaviour : Behaviour { }
    public class AudioSource : AudioBehaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f, volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true after Play until Stop, even for a clip that isn't looping; in Unity
        /// it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }
    public class AudioListener : Behaviour { }

    public class Renderer : Component
    {
        public int sortingOrder;
        public bool enabled = true;
        /// <summary>
        /// A box centred on the position with the world scale as its size; Unity's bounds come from
        /// the rendered mesh or sprite.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }
    public class Collider2D : Behaviour
    {
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class CircleCollider2D : Collider2D { }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }
    public class Animator : Behaviour
    {
        string state;
        float startedAt;
        public void Play(string stateName) { state = stateName; startedAt = Time.time; }
        /// <summary>Each state lasts a second.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = state == null ? 1f : Time.time - startedAt };
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes that code may assign; Unity's are read-only and give the actual window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>An orthographic camera of orthographicSize half-heights over the screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 1f;
        public bool orthographic = true;
        public float pixelWidth { get { return Screen.width; } }
        public float pixelHeight { get { return Screen.height; } }
        /// <summary>
        /// Finds a camera without looking at tags; Unity returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return UnityEngine.Object.FindObjectOfType<Camera>(); } }
        float Scale { get { return Screen.height / 2f / orthographicSize; } }

        /// <summary>
        /// Camera rotation, fieldOfView and orthographic are not used, and z is the world z offset,
        /// so results differ from Unity's for a rotated or perspective camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(Screen.width / 2f + d.x * Scale, Screen.height / 2f + d.y * Scale, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / Scale, c.y + (p.y - Screen.height / 2f) / Scale, c.z + p.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
    }
    public sealed class GUILayoutOption { }

    /// <summary>Immediate-mode GUI: nothing is drawn and no button is ever pressed.</summary>
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
    }
}
