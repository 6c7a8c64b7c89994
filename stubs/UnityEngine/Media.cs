// Stand-in for the engine's audio, rendering, particles, legacy GUI and camera (UnityEngine).
// They keep their state and draw or play nothing; the host's `show` reads that state.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying;
        public string lastOneShot;

        /// <summary>
        /// Here isPlaying stays true until Stop is called, even after a clip that does not loop has
        /// run its length. The engine clears it when playback ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip?.name; }
        /// <summary>
        /// This stub plays nothing and creates nothing. The engine makes a temporary object with an
        /// audio source at the position and removes it after the clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        public Color color = Color.white;

        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            color = source.color;
        }
        public void SetTextureOffset(string propertyName, Vector2 offset) => mainTextureOffset = offset;
        public void SetTextureScale(string propertyName, Vector2 scale) => mainTextureScale = scale;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool m_Instanced;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    m_Instanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        /// <summary>
        /// Here visibility is only the enabled flag and the object's hierarchy state. The engine
        /// reports whether any camera is actually rendering the object.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class ParticleRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public int particleCount;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { particleCount = 0; }
        public void Simulate(float t) { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
        public float minSize = 0.1f, maxSize = 0.1f;
        public int particleCount;
        public void Emit() { particleCount++; }
        public void ClearParticles() { particleCount = 0; }
    }

    public class ParticleAnimator : Component { }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class GUISkin : Object { }

    public static class GUI
    {
        public static GUISkin skin { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        float m_Aspect = -1;

        public float aspect { get => m_Aspect > 0 ? m_Aspect : (float)Screen.width / Screen.height; set => m_Aspect = value; }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
                return null;
            }
        }

        /// <summary>A plain perspective mapping: (0.5, 0.5) is straight ahead, z is the depth.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float depth = Math.Max(local.z, 1e-3f), half = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(0.5f + local.x / (2 * depth * half * aspect), 0.5f + local.y / (2 * depth * half), local.z);
        }
    }
}
