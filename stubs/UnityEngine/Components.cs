// Stand-in for the Unity engine: the built-in components the game's scripts use. They hold the
// values the scripts set and read; nothing is drawn, simulated or played aloud.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public enum TextureWrapMode
    {
        Clamp
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>
    /// A texture without pixels: nothing is rendered, read back or decoded here.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public byte[] EncodeToPNG()
        {
            return new byte[0];
        }

        public bool LoadImage(byte[] data)
        {
            // Always false, so nothing is loaded; Unity decodes PNG or JPG bytes into the texture
            // and returns true when that works.
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
        }

        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>
        /// Starts as null here; Unity reports "Default" for a renderer on the default sorting
        /// layer.
        /// </summary>
        public string sortingLayerName { get; set; }
        /// <summary>
        /// A plain property that gives back what was set, or null; Unity's getter instead makes and
        /// returns a copy of the material owned by this renderer.
        /// </summary>
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Nothing is drawn, so the line's widths and points are not kept.
    /// </summary>
    public class LineRenderer : Renderer
    {
        public void SetWidth(float start, float end)
        {
        }

        public void SetPosition(int index, Vector3 position)
        {
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// Keeps the state last played and the parameters and triggers set, for the host to read.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> Parameters;

        public float speed { get; set; } = 1.0f;
        public string PlayedState { get; private set; }

        public void Play(string stateName)
        {
            PlayedState = stateName;
        }

        public void SetTrigger(string name)
        {
            Set(name, true);
        }

        public void SetBool(string name, bool value)
        {
            Set(name, value);
        }

        public void SetFloat(string name, float value)
        {
            Set(name, value);
        }

        public bool GetBool(string name)
        {
            return Parameters != null && Parameters.TryGetValue(name, out object value) && value is bool set && set;
        }

        public float GetFloat(string name)
        {
            return Parameters != null && Parameters.TryGetValue(name, out object value) && value is float set ? set : 0.0f;
        }

        void Set(string name, object value)
        {
            Parameters = Parameters ?? new Dictionary<string, object>();
            Parameters[name] = value;
        }
    }

    public class ParticleSystem : Component
    {
        MinMaxCurve Rate = new MinMaxCurve(10.0f);

        /// <summary>
        /// Particles emitted so far; none die, as nothing is simulated.
        /// </summary>
        public int particleCount { get; private set; }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Emit(int count)
        {
            particleCount += count;
        }

        /// <summary>
        /// A view on its particle system: setting rate through a copy changes the system.
        /// </summary>
        public struct EmissionModule
        {
            readonly ParticleSystem System;

            internal EmissionModule(ParticleSystem system)
            {
                System = system;
            }

            public MinMaxCurve rate
            {
                get { return System.Rate; }
                set { System.Rate = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMax = constant;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1.0f;
        public float pitch { get; set; } = 1.0f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Sets isPlaying even when no clip is set; in Unity a source with no clip does not
            // start playing.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// An orthographic camera. Screen points are taken as world points: the host gives world
    /// coordinates.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5.0f;
        public float nearClipPlane { get; set; }
        public float farClipPlane { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// The enabled camera on the active object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public void Render()
        {
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - 0.5f) * Width, centre.y + (position.y - 0.5f) * Height, centre.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3((position.x - centre.x) / Width + 0.5f, (position.y - centre.y) / Height + 0.5f, position.z - centre.z);
        }

        float Height
        {
            get { return orthographicSize * 2.0f; }
        }

        float Width
        {
            get { return Height * Screen.width / Screen.height; }
        }
    }
}
