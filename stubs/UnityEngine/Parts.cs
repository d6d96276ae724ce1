// Stands for Unity's engine API: built-in components and assets (audio, animation, rendering, colliders, text),
// which hold what is set and draw or play nothing; and the attributes scripts put on their members.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }
    public class Texture : Object { }
    public class Texture2D : Texture
    {
        /// <summary>
        /// Every texture reports 64 by 64, where Unity gives its real size.
        /// </summary>
        public int width => 64;
        public int height => 64;
    }
    public class MovieTexture : Texture { }
    public class AnimationCurve { }
    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader name it does not know; here any name gives a new shader.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; floats = new Dictionary<string, float>(source.floats); }
        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        /// <summary>Only a looping source keeps playing: nothing here has a length.</summary>
        public bool isPlaying => playing && loop;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class AnimationState { }
    public class Animation : Behaviour
    {
        public AnimationState PlayQueued(string animation, QueueMode mode = QueueMode.CompleteOthers) => new AnimationState();
    }

    public class Animator : Behaviour
    {
        string state = "";
        public float speed { get; set; } = 1;
        public void Play(string name) => state = name;
        /// <summary>
        /// The fade time is ignored and the new state counts as current at once.
        /// </summary>
        public void CrossFade(string name, float time) => state = name;
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        internal AnimatorStateInfo(string name) { this.name = name; }
        public bool IsName(string n) => n == name;
        public bool IsTag(string tag) => false;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        /// <summary>The camera tagged MainCamera; the scene always has one.</summary>
        public static Camera main
        {
            get
            {
                // Unity returns null when no object is tagged MainCamera; here a blank one is made
                // and tagged.
                var g = GameObject.FindGameObjectWithTag("MainCamera") ?? Engine.Blank("Main Camera", null);
                g.tag = "MainCamera";
                return g.GetComponent<Camera>();
            }
        }
        /// <summary>
        /// The point comes back unchanged, with no projection to screen pixels as in Unity.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class Collider : Component { }
    public class Collider2D : Behaviour
    {
        [NonSerialized] internal HashSet<Collider2D> touched = new HashSet<Collider2D>();
        public bool isTrigger { get; set; }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material m;
        public Material material { get => m ??= new Material((Shader)null); set => m = value; } // a renderer always has one
        public int sortingOrder { get; set; }
        /// <summary>
        /// Here material and sharedMaterial are one object; in Unity reading material gives this
        /// renderer its own copy.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
    }
    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; }
        public float startLifetime { get; set; }
        /// <summary>Nothing is emitted, so no system stays playing.</summary>
        public bool isPlaying => false;
        public void Play() { }
        public void Stop() { }
    }

    public class GUIElement : Behaviour { }
    public class GUITexture : GUIElement
    {
        public Color color { get; set; } = Color.gray;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; alignment = other.alignment; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }
    public class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
        public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string item) { } }
    [AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
}
