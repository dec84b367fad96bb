// Stand-in for the rest of UnityEngine that the game calls: animation parameters and curves, audio
// that prints what starts, cameras and image-effect chains without a renderer, textures, materials,
// UI, events, settings and attributes. Plain code, not Unity's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public float speed = 1;
        /// <summary>
        /// A trigger stays at 1 until ResetTrigger is called, because nothing here consumes it. Any
        /// name can be set or read without a declared parameter; an unknown one reads as 0. In
        /// Unity a transition consumes the trigger, and a parameter the controller does not define
        /// draws a warning.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = 1;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public bool GetBool(string name) => GetFloat(name) != 0;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => (int)GetFloat(name);
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out float v) ? v : 0;
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        private readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys.OrderBy(k => k.time).ToArray();

        /// <summary>
        /// Evaluation is piecewise linear between neighbouring keys and clamps to the first or last
        /// value outside their range; Unity instead evaluates a Hermite curve through each key's
        /// tangents. For keys (0,0) and (2,10), Evaluate(0.5) gives 2.5 here.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here unless the field is set, which drives isPlaying for
        /// non-looping sources; in Unity the length is the clip's real duration.
        /// </summary>
        public float length = 1;
        public AudioClip(string name) => this.name = name;
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public float pitch = 1;
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        private float startTime = float.NaN;

        public bool isPlaying => clip != null && (loop || Time.time - startTime < clip.length);

        private void Awake()
        {
            if (playOnAwake && clip != null) Play();
        }

        public void Play()
        {
            startTime = Time.time;
            Announce(clip);
        }

        public void PlayOneShot(AudioClip oneShot) => Announce(oneShot);

        private void Announce(AudioClip c)
        {
            if (!AudioListener.pause)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound {0}: {1} volume {2:F2} pitch {3:F2}", name, c?.name, volume, pitch));
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public bool isReadable = true;
        public Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color32[] GetPixels32()
        {
            if (!isReadable) throw new UnityException("Texture '" + name + "' is not readable.");
            return pixels.Select(c => (Color32)c).ToArray();
        }

        public Color GetPixelBilinear(float u, float v)
        {
            // Texture coordinates outside 0..1 are clamped to the edge pixel; Unity samples
            // according to the texture's wrap mode instead.
            float x = Mathf.Clamp(u * width - 0.5f, 0, width - 1), y = Mathf.Clamp(v * height - 0.5f, 0, height - 1);
            int x0 = (int)x, y0 = (int)y, x1 = Math.Min(x0 + 1, width - 1), y1 = Math.Min(y0 + 1, height - 1);
            Color Mix(Color a, Color b, float t) => new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
            Color Pixel(int px, int py) => pixels[py * width + px];
            return Mix(Mix(Pixel(x0, y0), Pixel(x1, y0), x - x0), Mix(Pixel(x0, y1), Pixel(x1, y1), x - x0), y - y0);
        }
    }

    /// <summary>An image buffer; it remembers the material whose pass last filled it.</summary>
    public class RenderTexture : Texture
    {
        public Material lastMaterial;
        public RenderTexture(int width, int height) { this.width = width; this.height = height; }
        public RenderTexture(RenderTexture other) : this(other.width, other.height) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot argument is dropped and no pivot is stored, while Unity keeps it on the
        /// sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static readonly Dictionary<string, Matrix4x4> globalMatrices = new Dictionary<string, Matrix4x4>();

        public static Shader Find(string name)
        {
            // Any name yields a shader, created and cached on first request, so this never returns
            // null; Unity's Shader.Find returns null for a shader it cannot find.
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static void SetGlobalMatrix(string name, Matrix4x4 value) => globalMatrices[name] = value;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source) : this(source.shader)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        private T Get<T>(string key) => properties.TryGetValue(key, out object v) ? (T)v : default;
        public void SetColor(string key, Color c) => properties[key] = c;
        public Color GetColor(string key) => Get<Color>(key);
        public void SetFloat(string key, float f) => properties[key] = f;
        public float GetFloat(string key) => Get<float>(key);
        public void SetInt(string key, int i) => properties[key] = i;
        public int GetInt(string key) => Get<int>(key);
        public void SetTexture(string key, Texture t) => properties[key] = t;
        public void SetTextureOffset(string key, Vector2 offset) => properties[key + "_ST"] = offset;
    }

    public class Renderer : Component
    {
        private Material instance;
        public Material sharedMaterial;

        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get => instance ?? (instance = sharedMaterial == null ? null : new Material(sharedMaterial));
            set => instance = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Both sizes are fixed at 320 by 180 for every camera; in Unity they follow the screen or
        /// the target texture.
        /// </summary>
        public const int pixelWidth = 320, pixelHeight = 180;
        public float fieldOfView = 60;
        public float aspect = (float)pixelWidth / pixelHeight;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        public RenderTexture targetTexture;

        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public Matrix4x4 projectionMatrix => Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;

        /// <summary>Draws the view into targetTexture (the screen when null) through this object's image effects, in order.</summary>
        public void Render()
        {
            var image = new RenderTexture(pixelWidth, pixelHeight);
            var effects = gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled && Engine.Has(b, "OnRenderImage", 2)).ToList();
            if (effects.Count == 0) Graphics.Blit(image, targetTexture);
            for (int i = 0; i < effects.Count; i++)
            {
                RenderTexture destination = i == effects.Count - 1 ? targetTexture : new RenderTexture(pixelWidth, pixelHeight);
                Engine.Send(effects[i], "OnRenderImage", image, destination);
                image = destination;
            }
        }
    }

    public static class Graphics
    {
        /// <summary>The material whose pass last filled the screen.</summary>
        public static Material screenMaterial;

        public static void Blit(RenderTexture source, RenderTexture dest, Material mat = null)
        {
            Material content = mat ?? source?.lastMaterial;
            if (dest == null) screenMaterial = content;
            else dest.lastMaterial = content;
        }
    }

    public static class GL
    {
        /// <summary>
        /// The projection comes back unchanged for both argument values; Unity adjusts it to the
        /// graphics API's conventions, such as depth range and a flip when rendering into a
        /// texture.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Nothing is drawn; in Unity the line appears in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();
        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host ends the program when it sees it.</summary>
        public static bool isQuitting;
        public static void Quit() => isQuitting = true;
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the process and only floats are kept; Unity writes
        /// PlayerPrefs to persistent storage.
        /// </summary>
        private static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public static float GetFloat(string key, float defaultValue = 0) => floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => floats[key] = value;
        public static void DeleteAll() => floats.Clear();
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public static class Resources
    {
        /// <summary>Loads Resources/PATH.txt from beside the running program as a TextAsset; null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        C = 99,
        E = 101
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class ImageEffectOpaque : Attribute { }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public sealed class HelpURLAttribute : Attribute { public HelpURLAttribute(string url) { } }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Holds the namespace that the game names; no mixer is rebuilt.</summary>
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => listeners.ToList().ForEach(l => l(arg0));
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class RectTransform : Component
    {
        public Rect rect;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point relative to the rect's pivot, which stands at its transform's position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera argument is ignored, as are the rect's size, pivot and any rotation or
            // scale; Unity projects the screen point through the camera onto the rectangle's
            // plane.
            localPoint = screenPoint - (Vector2)rect.transform.position;
            return true;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Image : Behaviour
    {
        public Sprite sprite;
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick;
    }

    public class Slider : Behaviour
    {
        private float current;
        public UnityEvent<float> onValueChanged;

        public float value
        {
            get => current;
            set
            {
                // The value is stored as given, with no minimum, maximum or whole-number clamp,
                // which Unity's Slider applies before notifying listeners.
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public class StandaloneInputModule : Behaviour
    {
        public bool forceModuleActive;
    }
}
