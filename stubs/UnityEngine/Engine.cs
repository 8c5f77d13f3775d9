// Stand-in for the Unity engine's API: only the members that the scripts in src/ and the player example call.
// It is not Unity; it keeps what the scripts give it so that the player can show it.
using System.Globalization;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using StbImageSharp;
using UnityEngine.SceneManagement;
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator -(Vector3 v) => new Vector3(-v.x, -v.y, -v.z);
        public static implicit operator Num.Vector3(Vector3 v) => new Num.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Num.Quaternion rotation = Num.Quaternion.Identity;
        public Vector3 right => Num.Vector3.Transform(Num.Vector3.UnitX, rotation);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis), angle * MathF.PI / 180);
            rotation = Num.Quaternion.Concatenate(rotation, turn);
            position = (Num.Vector3)point + Num.Vector3.Transform((Num.Vector3)position - point, turn);
        }
    }

    public class MonoBehaviour : Component
    {
        // Every yield in src/ waits on a web request that has already finished, so the routine runs to its end here.
        public void StartCoroutine(System.Collections.IEnumerator routine)
        {
            while (routine.MoveNext()) { }
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class GameObject
    {
        public string name;
        public bool activeSelf = true;
        public readonly Transform transform = new Transform();
        public readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            SceneManager.objects.Add(this);
        }

        /// <summary>
        /// Only sets the flag: no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Only constructs the component: no Awake or OnEnable is called, unlike Unity, which
            // calls them at once on an active object.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => SceneManager.objects.Find(o => o.activeSelf && o.name == name);

        // Calls the method on each of the object's scripts that has it; what it throws reaches the caller.
        public void SendMessage(string methodName)
        {
            // When no component has the method, this stub does nothing, whereas Unity by default
            // logs an error that the message has no receiver.
            foreach (var component in components.ToArray())
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                    ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool quitRequested;   // the player ends after the frame in which Quit is called

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static NetworkReachability internetReachability =>
            NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        public static void Quit() => quitRequested = true;
    }

    public enum KeyCode { Space = 32 }

    // The current frame's input, set by the player.
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly bool[] mouseButtons = new bool[3];
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButton(int button) => mouseButtons[button];
        /// <summary>
        /// An axis name that was not set gives 0 here, whereas Unity throws an ArgumentException
        /// for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(
            Environment.MachineName + (File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id") : "")))).ToLowerInvariant();
    }

    public class Texture2D
    {
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Takes the size of the PNG or JPEG in data; false when data is no image.
        public bool LoadImage(byte[] data)
        {
            try
            {
                var image = ImageResult.FromMemory(data);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class Sprite
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// The pivot argument is ignored; Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Material
    {
        readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        public void SetTexture(string name, Texture2D value) => textures[name] = value;
        public Texture2D GetTexture(string name) => textures.GetValueOrDefault(name);
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = Array.Empty<Material>();
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        public string url = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly List<GameObject> objects = new List<GameObject>();   // the current scene's objects
        public static string sceneToLoad;   // the player loads it at the end of the frame

        public static void LoadScene(string sceneName) => sceneToLoad = sceneName;
    }
}
