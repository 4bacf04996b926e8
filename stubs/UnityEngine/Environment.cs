// Stands in for Unity's Screen, SystemInfo, Input (no input device: no touches, mouse up),
// Resources (files under Assets/**/Resources), TextAsset, SceneManagement, Rendering and
// Assertions, as the editor on this machine would report them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static partial class Screen
    {
        /// <summary>
        /// Fixed portrait values, as are dpi and safeArea below; Unity reports the size and density
        /// of the actual game view or display.
        /// </summary>
        private static int s_Width = 1080, s_Height = 1920;

        public static int width => s_Width;
        public static int height => s_Height;
        public static float dpi => 96f;
        public static Rect safeArea => new Rect(0, 0, s_Width, s_Height);
    }

    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public static partial class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static OperatingSystemFamily operatingSystemFamily =>
            OperatingSystem.IsLinux() ? OperatingSystemFamily.Linux : OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX : OperatingSystemFamily.Other;
        public static string deviceModel => ReadFirstLine("/sys/devices/virtual/dmi/id/product_name") ?? RuntimeInformation.OSArchitecture + " PC";
        public static string deviceUniqueIdentifier
        {
            get
            {
                var id = ReadFirstLine("/etc/machine-id") ?? ReadFirstLine("/var/lib/dbus/machine-id");
                if (string.IsNullOrEmpty(id))
                    id = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
                return id;
            }
        }

        private static string ReadFirstLine(string path)
        {
            try { return File.Exists(path) ? File.ReadLines(path).FirstOrDefault()?.Trim() : null; }
            catch (Exception) { return null; }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum TouchType { Direct, Indirect, Stylus }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public TouchType type { get; set; }
        public float maximumPossiblePressure { get; set; }
        public float radius { get; set; }
        public float radiusVariance { get; set; }
        public float altitudeAngle { get; set; }
        public float azimuthAngle { get; set; }
    }

    /// <summary>Unity's AssetBundle: the stand-in engine has no bundle reader, so loading one fails
    /// as Unity does for data it cannot read (an error logged, null returned).</summary>
    public partial class AssetBundle : Object
    {
        private AssetBundle() { }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            Debug.LogError("Failed to read data for the AssetBundle 'Memory'.");
            return null;
        }

        public string[] GetAllAssetNames() => Array.Empty<string>();
        public T LoadAsset<T>(string name) where T : Object => null;
        public void Unload(bool unloadAllLoadedObjects) => DestroyImmediate(this);
    }

    /// <summary>The editor has no touch screen and the host moves no mouse: no touches, no buttons down.</summary>
    public static partial class Input
    {
        public static int touchCount => 0;
        public static bool touchSupported => false;
        public static bool mousePresent => false;
        public static Vector3 mousePosition => Vector3.zero;

        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
    }

    public partial class TextAsset : Object
    {
        private readonly byte[] _bytes;
        internal TextAsset(byte[] bytes, string name) { _bytes = bytes; this.name = name; }
        public string text => System.Text.Encoding.UTF8.GetString(_bytes);
        public override string ToString() => text;
    }

    /// <summary>Resources: the files under any Assets/**/Resources folder of the project.</summary>
    public static partial class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".yaml", ".html", ".htm", ".fnt" };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (var file in Candidates(path))
            {
                var ext = Path.GetExtension(file).ToLowerInvariant();
                var name = Path.GetFileNameWithoutExtension(file);
                // Only files with the text extensions above load, always as a TextAsset; any other
                // file, such as a texture or prefab, gives null here, where Unity would load it as
                // its own asset type.
                if (TextExtensions.Contains(ext) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                    return new TextAsset(File.ReadAllBytes(file), name);
            }
            return null;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object => GetBuiltinResource(typeof(T), path) as T;

        public static Object GetBuiltinResource(Type type, string path)
        {
            // Any path asked for as a Font gives a new Font named after the file, whether or not
            // Unity ships a built-in resource of that name.
            if (typeof(Font).IsAssignableFrom(type)) return new Font(Path.GetFileNameWithoutExtension(path));
            return null;
        }

        private static IEnumerable<string> Candidates(string path)
        {
            var assets = Application.dataPath;
            if (!Directory.Exists(assets) || path == null) yield break;
            foreach (var dir in Directory.EnumerateDirectories(assets, "Resources", SearchOption.AllDirectories))
            {
                var full = Path.Combine(dir, path);
                var parent = Path.GetDirectoryName(full);
                if (!Directory.Exists(parent)) continue;
                var name = Path.GetFileName(full);
                foreach (var f in Directory.EnumerateFiles(parent, name + ".*").Where(f => !f.EndsWith(".meta")))
                    yield return f;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        public GameObject[] GetRootGameObjects() =>
            UnityEngine.Scene.All.ToArray().Where(g => g && g.transform.parent == null && !g.m_DontDestroyOnLoad).ToArray();
    }

    public static partial class SceneManager
    {
        /// <summary>
        /// Gives a default Scene on every call, where Unity returns the scene that is loaded and
        /// active.
        /// </summary>
        public static Scene GetActiveScene() => new Scene();
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21, WebGPU = 25
    }
}

namespace UnityEngine.Assertions
{
    // Unity's Assert class; the SDK only names the namespace (it calls Debug.Assert).
    public static partial class Assert { }
}

namespace UnityEngine.iOS
{
    // Unity's iOS device class; the SDK only names the namespace (no iOS device in the editor).
    public static partial class Device { }
}
