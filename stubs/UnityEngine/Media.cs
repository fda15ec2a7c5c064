// Stand-in for Unity's audio, animation, camera, physics body, render settings, materials, textures and
// sprites: the state the scripts set and read, with no renderer and no physics.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>Records the state it last played, so a run can show which panel opened.</summary>
    public class Animator : Behaviour
    {
        public string lastPlayed { get; private set; }
        public void Play(string stateName) => lastPlayed = stateName;
        /// <summary>
        /// The layer and normalizedTime arguments are ignored here and only the state name is
        /// recorded, whereas Unity starts the state on that layer at that time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => lastPlayed = stateName;
        public void StopPlayback() { }
    }

    public class Camera : Behaviour { }
    public class Canvas : Behaviour { }
    public class Skybox : Behaviour { }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    /// <summary>
    /// Velocity and constraints are only stored here; nothing moves or constrains the body, unlike
    /// Unity's physics.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
    }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static FogMode fogMode { get; set; }
        public static float fogDensity { get; set; }
        public static Color fogColor { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads a PNG's size from its header; the pixels are not kept.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data passes this check; Unity's LoadImage also decodes JPG, which returns
            // false here.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is ignored here, unlike Unity.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Texture mainTexture { get; set; }

        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            mainTexture = source.mainTexture;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : new Color(0, 0, 0, 0);
        public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out var f) ? f : 0;
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
    }

    /// <summary>material is this renderer's own copy of sharedMaterial, made on first use.</summary>
    public class Renderer : Component
    {
        Material instance;
        public Material sharedMaterial { get; set; }
        public Material material
        {
            get => instance ??= new Material(sharedMaterial);
            set => instance = value;
        }
    }
}
