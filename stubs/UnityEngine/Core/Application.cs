// Stand-in for Unity's Application, Debug, PlayerPrefs, Resources, Screen, SystemInfo and QualitySettings.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string data = Path.GetFullPath("data");
        static string persistent;

        public static event LogCallback logMessageReceived;

        public static void SetDataPath(string dataPath, string persistentDataPath = null)
        {
            data = Path.GetFullPath(dataPath).TrimEnd('/', '\\');
            persistent = persistentDataPath == null ? null : Path.GetFullPath(persistentDataPath);
            PlayerPrefs.Unload();
        }

        public static string dataPath { get { return data; } }
        public static string streamingAssetsPath { get { return data + "/StreamingAssets"; } }
        public static string persistentDataPath { get { return Folder(persistent ?? data + "/Persistent"); } }
        public static string temporaryCachePath { get { return Folder(data + "/Cache"); } }

        static string Folder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// isEditor is always false and isPlaying always true here, while Unity reports where and
        /// in which mode the code really runs.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            PlayerLoop.quitRequested = true;
        }

        /// <summary>
        /// This writes the PNG of a new Texture2D sized to the screen times superSize, not the
        /// rendered frame that Unity captures.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            int k = Math.Max(1, superSize);
            File.WriteAllBytes(filename, new Texture2D(Screen.width * k, Screen.height * k).EncodeToPNG());
            Debug.Log("CaptureScreenshot " + filename);
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        static readonly object gate = new object();

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        static void Write(LogType type, object message)
        {
            Emit(type, message == null ? "Null" : message is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString(), new StackTrace(2, true).ToString());
        }

        static void Emit(LogType type, string text, string stackTrace)
        {
            lock (gate)
            {
                (type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : type + ": " + text);
            }
            Application.Raise(text, stackTrace, type);
        }

        /// <summary>
        /// DrawLine does nothing here, while Unity draws the line for debugging in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return values;
            }
        }

        internal static void Unload() { values = null; }

        public static void SetInt(string key, int value) { Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, 'i', out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, 'f', out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue; }

        static bool Get(string key, char kind, out string value)
        {
            value = null;
            if (Values.TryGetValue(key, out string raw) && raw.Length > 0 && raw[0] == kind)
            {
                value = raw.Substring(1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Here values reach disk only through Save, while Unity also writes PlayerPrefs when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string name = Path.GetFileName(path);
            string file = Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
            if (file == null)
            {
                return null;
            }
            // Every file is loaded as a TextAsset, so a request for any other type yields null,
            // while Unity returns the asset of its imported type.
            var asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = name;
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation completes at once and unloads nothing, while Unity frees assets that
            // nothing references.
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static bool supportsImageEffects { get { return true; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int masterTextureLimit { get; set; }
        static int level;
        public static int GetQualityLevel() { return level; }
        /// <summary>
        /// Only the index is stored here, while Unity also applies the settings of that quality
        /// level.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
    }
}
