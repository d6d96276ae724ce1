// Stands for Unity's engine API: the static services (Application, Debug, Time, Input, Screen, Cursor,
// QualitySettings, PlayerPrefs, Resources, GUI), scene management and the uGUI input field.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isLoadingLevel => Engine.pending != null;
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        /// <summary>
        /// OpenURL only logs the address in this stub, unlike Unity, which opens it in the system's
        /// browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        /// <summary>
        /// Quit only sets Engine.QuitRequested in this stub, unlike Unity's player, which closes.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime { get; internal set; }
    }

    /// <summary>Nothing is pressed but what the host presses: a key for one frame, an axis until set back to 0.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static void Press(KeyCode key) => down.Add(key);
        public static void Hold(string axis, float value) => axes[axis] = value;
        public static bool GetKey(KeyCode key) => down.Contains(key);
        /// <summary>
        /// GetKeyDown answers the same as GetKey here, true while the key is in the pressed set,
        /// unlike Unity, which gives true only in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out var v) ? v : 0;
        /// <summary>
        /// The mouse position is always zero in this stub, unlike Unity, which reports the
        /// pointer's position in pixels.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        /// <summary>Full screen unless the player was put in a window; kept in PlayerPrefs, as Unity's player keeps it.</summary>
        public static bool fullScreen { get => PlayerPrefs.GetInt("Screen.fullScreen", 1) == 1; set => PlayerPrefs.SetInt("Screen.fullScreen", value ? 1 : 0); }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Cursor
    {
        /// <summary>
        /// SetCursor does nothing in this stub, whereas Unity changes the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }

    /// <summary>Kept in a JSON file under the user's folder (env PLAYERPREFS_FILE overrides the path).</summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> prefs;
        static Dictionary<string, string> All()
        {
            var f = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity-standin", "playerprefs.json");
            if (f != file) { file = f; prefs = File.Exists(f) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>(); }
            return prefs;
        }
        static void Set(string key, string v)
        {
            All()[key] = v;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            // Every setter rewrites the whole file at once here, whereas Unity keeps changes in
            // memory until PlayerPrefs.Save or quitting.
            File.WriteAllText(file, JsonConvert.SerializeObject(prefs));
        }
        static string Get(string key) => All().TryGetValue(key, out var v) ? v : null;
        public static bool HasKey(string key) => All().ContainsKey(key);
        public static int GetInt(string key, int def = 0) => int.TryParse(Get(key), NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : def;
        public static float GetFloat(string key, float def = 0) => float.TryParse(Get(key), NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : def;
        public static string GetString(string key, string def = "") => Get(key) ?? def;
        public static void SetInt(string key, int v) => Set(key, v.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float v) => Set(key, v.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string v) => Set(key, v);
    }

    /// <summary>Reads Assets/Resources/&lt;path&gt;.json beside the program into the ScriptableObject named by "$type".</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly JsonSerializer json = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } });

        public static Object Load(string path) => Find(path) ?? new GameObject(Path.GetFileName(path), true) { placeholder = true };

        internal static Object Find(string path)
        {
            if (cache.TryGetValue(path, out var o)) return o;
            var f = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path + ".json");
            if (!File.Exists(f)) return null;
            var jo = JObject.Parse(File.ReadAllText(f));
            var name = (string)jo["$type"];
            jo.Remove("$type");
            var t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).First(x => x.Name == name && typeof(ScriptableObject).IsAssignableFrom(x));
            var so = ScriptableObject.CreateInstance(t);
            json.Populate(jo.CreateReader(), so);
            so.name = Path.GetFileName(path);
            return cache[path] = so;
        }

        static Type[] Types(System.Reflection.Assembly a)
        {
            try { return a.GetTypes(); } catch { return Type.EmptyTypes; }
        }
    }

    /// <summary>Nothing is drawn; the host's click on a button's text (or image name) answers once in the next OnGUI pass.</summary>
    public static class GUI
    {
        internal static string clicked;
        public static void Click(string text) => clicked = text;
        static bool Hit(string text) { if (text == null || text != clicked) return false; clicked = null; return true; }
        public static GUISkin skin { get; set; } = ScriptableObject.CreateInstance<GUISkin>();
        /// <summary>
        /// Nothing is drawn, and the result is true only for a host click whose text matches,
        /// unlike Unity, which draws the button and answers the user's click.
        /// </summary>
        public static bool Button(Rect position, string text) => Hit(text);
        public static bool Button(Rect position, Texture image) => Hit(image?.name);
        public static void Box(Rect position, string text, GUIStyle style) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    /// <summary>Loads swap the scene at the end of the frame.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.buildIndex, name = Engine.ActiveScene };
        public static void LoadScene(string name)
        {
            var s = Engine.Scene(name);
            if (s == null) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            else Engine.pending = s.Name;
        }
        public static void LoadScene(int index)
        {
            var s = Engine.Scenes.FirstOrDefault(x => x.BuildIndex == index);
            if (s == null) Debug.LogError("Scene with build index " + index + " couldn't be loaded");
            else Engine.pending = s.Name;
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour { }
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
