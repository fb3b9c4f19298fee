// Part of the stand-in for the Unity engine: blank art and media (textures, sprites, materials, renderers, sound, particles).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Shader : Object
    {
        static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name gives a shader here, made on first use and cached under that name, unlike
        /// Unity, which returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                shaders[name] = s;
            }
            return s;
        }
    }

    // A blank material: it keeps what it is given; its shader, a placeholder, declares no properties.
    public class Material : Object
    {
        [NonSerialized]
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        internal Material()
        {
        }

        public bool HasProperty(string propertyName)
        {
            return m_Floats.ContainsKey(propertyName);
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material sharedMaterial;

        /// <summary>
        /// This returns the shared material itself, so a change to it reaches every renderer
        /// sharing it, unlike Unity, which gives each renderer its own copy on first access.
        /// </summary>
        public Material material
        {
            get
            {
                if ((object)sharedMaterial == null)
                {
                    sharedMaterial = new Material();
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return new Material[] { material }; }
            set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        // A unit square around the object's position, scaled with it.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// This is always zero here, whereas Unity gives the clip's duration in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float time;
        /// <summary>
        /// Nothing is heard: Play only rewinds time, and PlayOneShot does nothing, unlike Unity.
        /// </summary>
        public void Play()
        {
            time = 0f;
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    // Holds its settings; it plays no particles, and is alive while played and not stopped.
    public sealed class ParticleSystem : Component
    {
        public float startSize = 1f;
        public Color startColor = Color.white;
        [NonSerialized]
        bool m_Playing;

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Clear()
        {
        }

        public bool IsAlive()
        {
            return m_Playing;
        }
    }
}
