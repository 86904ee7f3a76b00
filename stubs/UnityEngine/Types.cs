// Stand-in for Unity's value types and services (Vector2/3, Color, Rect, Debug, Random, Application,
// Screen, Input, JsonUtility, Resources, WWW) and the assets and components with no renderer behind
// them (Sprite, AudioClip, AudioSource, Animator, Camera, Canvas, CanvasGroup).
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Debug
    {
        public static void Log(object message) => Loop.Print(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Loop.Print("warning: " + message);
        public static void LogError(object message) => Loop.Print("error: " + message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        /// <summary>
        /// max is never returned here, as NextDouble stays below 1; Unity's float Range may return
        /// max itself.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer, tvOS }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    /// <summary>Settings: GAME_DATA_PATH sets persistentDataPath (the save), GAME_NETWORK=off turns the
    /// network off.</summary>
    public static class Application
    {
        public static string persistentDataPath => Folder(Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EscapeGame"));
        public static string temporaryCachePath => Folder(Path.Combine(Path.GetTempPath(), "EscapeGameCache"));
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Always LinuxPlayer here, whatever machine runs it.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("GAME_NETWORK") == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) => Loop.Print("open url: " + url);

        /// <summary>No renderer: writes a blank picture; a bare file name lands under persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));

        static string Folder(string path) { Directory.CreateDirectory(path); return path; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes here; Unity reports the real screen.
        /// </summary>
        public static int width => 640;
        public static int height => 1136;
        public static float dpi => 320f;
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        /// <summary>
        /// System.Text.Json writes public properties as well as public fields and leaves out
        /// private [SerializeField] fields; Unity's JsonUtility writes fields only, those private
        /// ones included.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    /// <summary>Art and sound are not in this source: a load gives a blank asset named after its path.</summary>
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            // A path with no asset behind it still gives an asset here; Unity's Resources.Load
            // returns null.
            var asset = (Object)Activator.CreateInstance(systemTypeInstance);
            asset.name = path;
            return asset;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }

    /// <summary>Reads a local file path; there is no network download here.</summary>
    public class WWW : AsyncOperation, IDisposable
    {
        public readonly byte[] bytes;
        public WWW(string url)
        {
            bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
            isDone = true;
        }
        /// <summary>No native buffer stands behind the bytes here, so there is nothing to release.</summary>
        public void Dispose() { }
    }

    /// <summary>A speaker stand-in: prints what starts, pauses, resumes and stops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>
        /// isPlaying stays true after Play until Stop or Pause, as no clip runs out here; in Unity
        /// it turns false when a clip that doesn't loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; Loop.Print("sound: " + clip?.name + " (volume " + volume.ToString("0.##") + ")"); }
        public void Stop() { if (isPlaying) Loop.Print("sound stopped: " + clip?.name); isPlaying = false; }
        public void Pause() { if (isPlaying) Loop.Print("sound paused: " + clip?.name); isPlaying = false; }
        public void UnPause() { if (!isPlaying && clip != null) Loop.Print("sound resumed: " + clip.name); isPlaying = clip != null; }
    }

    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        public static bool isFinished => true;
    }
}
