// Stand-in for the Unity engine (not served by any registry): camera, renderers, animation and
// audio keep their state only; nothing is drawn or heard. Written for this project.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;

        /// <summary>The first live camera tagged MainCamera.</summary>
        public static Camera main => Engine.LiveObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Sprite : Object
    {
        /// <summary>Stand-in only: a blank placeholder sprite with a name.</summary>
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; mainTextureOffset = source.mainTextureOffset; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        [System.NonSerialized] private Material _instance;

        /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
        public Material material => _instance ??= new Material(sharedMaterial ?? new Material("Default"));
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class CanvasRenderer : Component
    {
        [SerializeField] private Color _color = Color.white;
        public void SetColor(Color color) => _color = color;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component { }

    public class Animator : Behaviour
    {
        [System.NonSerialized] private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out var v) && v;
    }

    public class AudioClip : Object
    {
        /// <summary>Stand-in only: a blank placeholder clip with a name.</summary>
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Logs what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public void Play()
        {
            Debug.Log("Music: " + (clip != null ? clip.name : "none"));
        }

        public void PlayOneShot(AudioClip oneShot) => Debug.Log("Sound: " + (oneShot != null ? oneShot.name : "none"));
    }
}
