// Stand-in for Unity's runtime services: Debug, Application's folders, PlayerPrefs (kept in a file),
// WWW (HttpClient for http(s), a file read otherwise), Input, the scene manager and the script
// attributes. Placeholders for UnityEngine.Networking and UnityEngine.Purchasing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

        /// <summary>A folder that exists, as on a device; the host or a test may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(dataPath).FullName; }
            set { dataPath = value; }
        }
        public static string streamingAssetsPath = Path.Combine(Environment.CurrentDirectory, "StreamingAssets");
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        /// <summary>The saved values, read from the file of the current persistentDataPath.</summary>
        public static Dictionary<string, int> All
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.LastIndexOf('=');
                            values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                        }
                }
                return values;
            }
        }

        static void Save()
        {
            File.WriteAllLines(FilePath, All.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key)
        {
            int v;
            return All.TryGetValue(key, out v) ? v : 0;
        }

        public static void SetInt(string key, int value)
        {
            All[key] = value;
            Save();
        }

        public static bool HasKey(string key) { return All.ContainsKey(key); }

        public static void DeleteAll()
        {
            All.Clear();
            Save();
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> load;

        public WWW(string url)
        {
            load = url.StartsWith("http") ? client.GetByteArrayAsync(url) : Task.Run(() => File.ReadAllBytes(url));
            // Waits here, so that a frame never ends with the download half done.
            ((IAsyncResult)load).AsyncWaitHandle.WaitOne();
        }

        public bool isDone { get { return load.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public byte[] bytes { get { return load.Status == TaskStatus.RanToCompletion ? load.Result : new byte[0]; } }
        public string error
        {
            get { return load.IsFaulted ? load.Exception.InnerException.Message : null; }
        }
        public void Dispose() { }
    }

    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>();
        public static bool GetKey(string name) { return held.Contains(name); }
        /// <summary>Host call: the player holds or releases a key.</summary>
        public static void Hold(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; private set; }
        public Scene(string name) : this() { this.name = name; }
    }

    public static class SceneManager
    {
        internal static Scene active;

        /// <summary>Raised after the old scene's objects are gone; the host builds the new scene's objects here.</summary>
        public static event Action<Scene> sceneLoaded;

        internal static void Loaded(Scene scene) { if (sceneLoaded != null) sceneLoaded(scene); }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
            if (!Engine.inFrame)
                Engine.LoadNow();
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Placeholder so that the scripts' using line resolves.</summary>
    public class UnityWebRequest { }
}

namespace UnityEngine.Purchasing
{
    /// <summary>Placeholder so that the scripts' using line resolves.</summary>
    public class ProductCatalog { }
}
