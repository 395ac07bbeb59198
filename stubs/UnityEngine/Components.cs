// Stand-in for Unity's camera, rendering, physics 2D, audio, animation and asset types (plain data holders).
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    // Identity-like camera: world (canvas) coordinates are screen coordinates.
    public class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public static Camera main
        {
            get
            {
                foreach (var g in StandIn.SceneObjects())
                    if (g.tag == "MainCamera" && g.activeInHierarchy) { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        Material _material;
        /// <summary>
        /// The first read makes a blank Material; Unity instead clones the renderer's shared
        /// material.
        /// </summary>
        public Material material { get => _material ??= new Material(); set => _material = value; }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Texture : Object
    {
        internal int w = 2, h = 2;
        public virtual int width => w;
        public virtual int height => h;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; internal set; } = new Rect(0, 0, 2, 2);
        public Texture2D texture { get; internal set; }
        /// <summary>
        /// The pivot argument is ignored.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public class AudioClip : Object { }

    public enum AudioType { UNKNOWN = 0, MPEG = 13 }

    // Plays nothing; what was asked is recorded in StandIn.AudioLog.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; StandIn.AudioLog.Add("Play " + (clip == null ? "null" : clip.name)); }
        public void Stop() { isPlaying = false; StandIn.AudioLog.Add("Stop " + (clip == null ? "null" : clip.name)); }
        public void PlayOneShot(AudioClip clip) => StandIn.AudioLog.Add("PlayOneShot " + (clip == null ? "null" : clip.name));
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string animation)
        {
            // Any name gets a new state and Play returns true; Unity returns false when the
            // component has no clip by that name.
            if (!states.Exists(s => s.name == animation)) states.Add(new AnimationState { name = animation });
            isPlaying = true;
            return true;
        }
        public void Stop() { isPlaying = false; }
        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }
    public class PolygonCollider2D : Collider2D { }
    public class Rigidbody2D : Component { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }
    public struct ContactFilter2D { }

    public class Physics2D
    {
        /// <summary>
        /// Always gives a hit with no collider; Unity casts the ray against the scene's 2D
        /// colliders.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => default;
    }
}
