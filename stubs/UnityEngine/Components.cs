// Stand-in for the Unity engine's built-in components (namespaces UnityEngine, UnityEngine.UI,
// UnityEngine.EventSystems, UnityEngine.Events, UnityEngine.Audio). Physics is not simulated: Raycast tests enabled,
// non-trigger box colliders as axis-aligned boxes, and the host moves the ball and sends the trigger and
// collision messages. The renderer draws nothing: textures hold blank pixels that can still be read,
// written, resized and encoded. Sounds are printed; particles, lights, renderers and widgets keep their
// state only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum KeyCode
    {
        /// <summary>
        /// The numeric values are not Unity's (there Backspace is 8 and A is 97), so only the names
        /// match the engine's.
        /// </summary>
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public struct LayerMask
    {
        static Dictionary<string, int> layers;

        public int value { get; set; }
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
        public static implicit operator int(LayerMask mask) => mask.value;

        /// <summary>Built-in layers as in the engine; the project's own are read from Data/Layers.txt
        /// (lines of index=name) beside the program.</summary>
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                layers = new Dictionary<string, int> { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
                string file = Path.Combine(AppContext.BaseDirectory, "Data", "Layers.txt");
                foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                {
                    string[] parts = line.Split('=');
                    if (parts.Length == 2) layers[parts[1].Trim()] = int.Parse(parts[0]);
                }
            }
            return layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; set; }
        public ContactPoint[] contacts { get; set; }
        public Vector3 impulse { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // The sphere is always centred on the transform: this stub has no center offset,
                // which Unity's SphereCollider has.
                return new Bounds(transform.position, Vector3.one * 2 * radius * Math.Max(s.x, Math.Max(s.y, s.z)));
            }
        }
    }

    public class MeshCollider : Collider { }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 d = direction.normalized;
            // Only enabled, non-trigger box colliders are tested: sphere and mesh colliders are
            // never hit, and triggers are skipped even though Unity's default query settings hit
            // them.
            foreach (BoxCollider box in Engine.Objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components).OfType<BoxCollider>().Where(b => b.enabled && !b.isTrigger))
            {
                Bounds b = box.bounds;
                float enter = 0, exit = maxDistance;
                Vector3 normal = Vector3.zero;
                bool hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float v = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                    float min = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
                    float max = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(v) < 1e-8f) { hit = o >= min && o <= max; continue; }
                    float t1 = (min - o) / v, t2 = (max - o) / v;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter)
                    {
                        enter = t1;
                        normal = Vector3.zero;
                        if (axis == 0) normal.x = -Math.Sign(v); else if (axis == 1) normal.y = -Math.Sign(v); else normal.z = -Math.Sign(v);
                    }
                    exit = Math.Min(exit, t2);
                    hit = enter <= exit;
                }
                // A ray that starts inside a box keeps enter at 0 and hits it at distance 0 with
                // the normal pointing back along the ray, where Unity ignores a collider that the
                // ray starts inside.
                if (hit && enter < hitInfo.distance)
                    hitInfo = new RaycastHit { point = origin + d * enter, normal = normal == Vector3.zero ? -d : normal, distance = enter, collider = box };
            }
            return hitInfo.collider != null;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool isKinematic { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        static Vector3 Change(Vector3 f, ForceMode mode, float mass) =>
            mode == ForceMode.Force ? f / mass * Time.deltaTime :
            mode == ForceMode.Acceleration ? f * Time.deltaTime :
            mode == ForceMode.Impulse ? f / mass : f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Change(force, mode, mass);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Torque is divided by mass here, whereas Unity divides it by the body's inertia
            // tensor.
            Vector3 w = angularVelocity + Change(torque, mode, mass);
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }

        /// <summary>The active, enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.Objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // Nothing is drawn: the target keeps its blank pixels.
        public void Render() { }

        /// <summary>A plain perspective projection: pixels from the bottom left, z the depth along the view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            float aspect = (float)Screen.width / Screen.height;
            // The whole screen stands for the viewport, where Unity projects into the camera's own
            // pixel rect.
            return new Vector3((p.x / (p.z * tan * aspect) + 1) / 2 * Screen.width, (p.y / (p.z * tan) + 1) / 2 * Screen.height, p.z);
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal Color[] pixels;
        public int width { get; protected set; }
        public int height { get; protected set; }

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) : base(width, height) { }
    }

    /// <summary>Pixels are stored row by row from the bottom, as in Unity.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height) { }
        /// <summary>
        /// The format and mip chain are ignored: every texture stores float colours, so values are
        /// neither rounded to 8 bits nor clamped as an RGBA32 texture in Unity would be.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : base(width, height) { }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }

        /// <summary>Copies a block of the active render texture (the screen is blank) into this one.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            Texture from = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j;
                    bool inside = from != null && sx >= 0 && sy >= 0 && sx < from.width && sy < from.height;
                    pixels[(destY + j) * width + destX + i] = inside ? from.pixels[sy * from.width + sx] : Color.clear;
                }
        }

        public void Apply() { }

        /// <summary>Changes the size; the pixels' contents are undefined afterwards, as in Unity.</summary>
        public bool Resize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
            pixels = new Color[newWidth * newHeight];
            return true;
        }

        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    int at = (y * width + x) * 4;
                    data[at] = (byte)(Mathf.Clamp01(c.r) * 255); data[at + 1] = (byte)(Mathf.Clamp01(c.g) * 255);
                    data[at + 2] = (byte)(Mathf.Clamp01(c.b) * 255); data[at + 3] = (byte)(Mathf.Clamp01(c.a) * 255);
                }
            using MemoryStream stream = new MemoryStream();
            new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        int lastFrame = -2;

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public void PlayOneShot(AudioClip clip, float volumeScale) => Print(clip, volume * volumeScale);

        public void Play()
        {
            // Restarted every frame, the clip plays on: it prints once, when it starts.
            if (Time.frameCount > lastFrame + 1) Print(clip, volume);
            lastFrame = Time.frameCount;
        }

        // Printed as InAudio.Play prints a sound.
        void Print(AudioClip sound, float level)
        {
            if (sound != null)
                Engine.Print("Audio: play " + sound.name + " on " + gameObject.name + " volume=" + level.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop(bool withChildren = true) => isPlaying = false;
        /// <summary>
        /// Does nothing here; in Unity, Emit spawns that many particles at once.
        /// </summary>
        public void Emit(int count) { }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }

    public class GraphicRaycaster : Behaviour { }

    public class CanvasScaler : Behaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// current is set on enable and never cleared, where Unity moves it to another enabled
        /// EventSystem, or to null, once this one is disabled.
        /// </summary>
        void OnEnable() => current = this;
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }

        public InputButton button { get; set; }
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A button's listeners, run in the order they were added.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public IReadOnlyList<UnityAction> Listeners => listeners; // host side: the methods a press runs

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>The engine's audio mixer namespace; the game only imports it.</summary>
    public class AudioMixerGroup : Object { }
}
