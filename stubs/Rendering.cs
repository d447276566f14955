// Plain stand-in for the Unity engine, not a rebuild: camera, renderers, materials, particles and
// sound. Nothing is drawn or heard: Play prints one line naming its object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get { return Array.Find(FindObjectsByType<Camera>(FindObjectsSortMode.None), c => c.enabled && c.CompareTag("MainCamera")); }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly HashSet<string> keywords = new HashSet<string>();

        // The colour properties of Unity's Standard shader.
        public Material()
        {
            colors["_Color"] = Color.white;
            colors["_EmissionColor"] = Color.black;
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            keywords = new HashSet<string>(source.keywords);
        }

        public Color color
        {
            get { return colors["_Color"]; }
            set { colors["_Color"] = value; }
        }

        public bool HasProperty(string name) { return colors.ContainsKey(name); }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        bool ownsMaterial;

        /// <summary>
        /// Reading it gives this renderer its own copy of the material, as in Unity.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    shared = shared == null ? new Material() : new Material(shared);
                    ownsMaterial = true;
                }
                return shared;
            }
        }

        internal override void OnCloned() { ownsMaterial = false; }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public float duration;
        }

        /// <summary>
        /// In Unity, main is a property, and changing a copied MainModule still changes the
        /// particle system; here it is a plain struct field, so only a change made directly on this
        /// field takes effect.
        /// </summary>
        public MainModule main = new MainModule { duration = 5f };

        public void Play() { Console.WriteLine("(particles) " + gameObject.name); }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { Console.WriteLine("(sound) " + gameObject.name); }
    }

    public class Sprite : Object { }
}
