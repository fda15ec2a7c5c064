// Stand-in for Unity's Time, Input, Application, Debug, PlayerPrefs, WWW and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public static class Time
    {
        public static float time => (float)EngineLoop.time;
        /// <summary>
        /// Each frame is a fixed 1/60 s, whereas Unity measures the real frame time.
        /// </summary>
        public static float deltaTime => EngineLoop.FrameStep;
        public static int frameCount => EngineLoop.frameCount;
        /// <summary>
        /// Gives game time here, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)EngineLoop.time;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 acceleration { get; set; }

        /// <summary>A key press that GetKeyDown reports during the next frame.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() => down.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Report("log: " + message);
    }

    public static class Application
    {
        /// <summary>The folder PLAYER_DATA_PATH names, else one under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PLAYER_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "racing-game-player");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Returns a fixed identifier, whereas Unity reads the one set in the player settings.
        /// </summary>
        public static string identifier => "com.example.racinggame";

        public static void OpenURL(string url) => EngineLoop.Report("open URL: " + url);

        /// <summary>
        /// Unity exits the player, whereas this stub only raises a flag.
        /// </summary>
        public static void Quit()
        {
            EngineLoop.Report("Application.Quit");
            EngineLoop.QuitRequested = true;
        }

        public static AsyncOperation LoadLevelAsync(int index) => EngineLoop.LoadSceneAsync(index);
    }

    /// <summary>Unity's key-value store, kept in a file under persistentDataPath, one "type key value" line each.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Reload() => data = null;

        static Dictionary<string, object> Data
        {
            get
            {
                var file = File;
                if (data != null && loadedFrom == file) return data;
                loadedFrom = file;
                data = new Dictionary<string, object>();
                if (!System.IO.File.Exists(file)) return data;
                foreach (var line in System.IO.File.ReadAllLines(file))
                {
                    var parts = line.Split('\t');
                    if (parts.Length < 3) continue;
                    var value = Uri.UnescapeDataString(parts[2]);
                    data[Uri.UnescapeDataString(parts[1])] = parts[0] == "int" ? int.Parse(value, CultureInfo.InvariantCulture)
                        : parts[0] == "float" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                }
                return data;
            }
        }

        /// <summary>
        /// Every set rewrites the file at once, whereas Unity writes PlayerPrefs to disk on Save or
        /// on quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Data[key] = value;
            System.IO.File.WriteAllLines(File, data.Select(kv =>
                (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    /// <summary>
    /// A real HTTP GET. PLAYER_WWW_SERVER (a server on this machine, e.g. http://127.0.0.1:8080) takes
    /// every request in place of the address's own host; unset, this machine is offline and the request
    /// fails at once.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<HttpResponseMessage> request;
        bool done;

        public string url { get; }
        public string error { get; private set; }
        public string text { get; private set; } = "";

        public WWW(string url)
        {
            this.url = url;
            var server = Environment.GetEnvironmentVariable("PLAYER_WWW_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                error = "Cannot resolve destination host";
                done = true;
                return;
            }
            request = client.GetAsync(server.TrimEnd('/') + new Uri(url).PathAndQuery);
        }

        public bool isDone => done || request.IsCompleted && WaitDone();

        /// <summary>Waits for the answer; the frame loop calls it so that a request ends within one frame.</summary>
        internal bool WaitDone()
        {
            if (done) return true;
            try
            {
                var response = request.GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
            done = true;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly EngineLoop.SceneData data;
        internal Scene(EngineLoop.SceneData data) { this.data = data; }
        public int buildIndex => data?.buildIndex ?? -1;
        public bool IsValid() => data != null;
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => EngineLoop.LoadSceneAsync(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene(EngineLoop.activeScene);
    }
}
