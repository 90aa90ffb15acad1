// Stand-in for the Unity engine: the parts with no output here (rendering, audio, particles, animation, IMGUI) and the
// Java calls of Android, handed to the stand-ins of stubs/Android.
// They keep their state so that the game reads back what it set; nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Always returns a new Shader with the given name, where Unity returns null when no shader of
    /// that name is found.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }

    public class Font : Object { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_pPixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; m_pPixels = new Color[width * height]; }
        /// <summary>
        /// An out-of-range x or y throws here or reads another row, where Unity clamps or repeats
        /// the coordinates by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return m_pPixels[y * width + x]; }
        public void SetPixel(int x, int y, Color color) { m_pPixels[y * width + x] = color; }
        public void Apply() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_dicProps = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; m_dicProps = new Dictionary<string, object>(source.m_dicProps); }
        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return m_dicProps.TryGetValue("_MainTex", out object t) ? (Texture)t : null; } set { m_dicProps["_MainTex"] = value; } }
        public void SetColor(string name, Color value) { m_dicProps[name] = value; }
        public Color GetColor(string name) { return m_dicProps.TryGetValue(name, out object c) ? (Color)c : Color.white; }
        public void SetFloat(string name, float value) { m_dicProps[name] = value; }
        public float GetFloat(string name) { return m_dicProps.TryGetValue(name, out object f) ? (float)f : 0f; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_pMaterials = { new Material((Shader)null) };
        public bool enabled = true;
        public Material material { get { return m_pMaterials[0]; } set { m_pMaterials[0] = value; } }
        public Material[] materials { get { return m_pMaterials; } set { m_pMaterials = value; } }
    }
    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 1f;
        public bool orthographic;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// Does not check that the Camera found is enabled; Unity's Camera.main gives only an
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }

        /// <summary>Screen pixels to world: the camera looks down its forward axis; an orthographic one spans 2*orthographicSize high.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z), w = h * aspect;
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
            return transform.TransformPoint(Vector3.Scale(local, Inv(transform.lossyScale)));
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Vector3.Scale(transform.InverseTransformPoint(world), transform.lossyScale);
            float h = HalfHeight(local.z), w = h * aspect;
            return new Vector3((local.x / w + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
        }
        float HalfHeight(float z) { return orthographic ? orthographicSize : Math.Max(Math.Abs(z), 1e-4f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        static Vector3 Inv(Vector3 s) { return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z); }
    }

    public class Light : Behaviour { public Color color = Color.white; }

    public class AudioClip : Object { public float length { get; set; } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop; in Unity it turns
        /// false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { isPlaying = false; }
    }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; particleCount = 0; }
        /// <summary>
        /// particleCount only grows until Stop, since no particle here ever dies; in Unity
        /// particles are removed when their lifetime ends.
        /// </summary>
        public void Emit(int count) { particleCount += count; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_strName;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return m_strName == name; }
    }

    /// <summary>Keeps the triggers and parameters set; its current state is the last trigger set (or "Idle", where it starts
    /// over each time it is enabled).</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_dicParams = new Dictionary<string, object>();
        string m_strState = "Idle";
        float m_fStateStart;
        public float speed = 1f;
        void OnEnable() { m_strState = "Idle"; m_fStateStart = Time.time; }
        public void SetTrigger(string name) { m_strState = name; m_fStateStart = Time.time; }
        public void SetFloat(string name, float value) { m_dicParams[name] = value; }
        public void Play(string stateName) { SetTrigger(stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // normalizedTime is seconds since the state began times speed, not a fraction of the
            // clip's length as in Unity, where 1 means one full play of the clip.
            return new AnimatorStateInfo { m_strName = m_strState, normalizedTime = (Time.time - m_fStateStart) * speed };
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string animation) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }


    /// <summary>Java calls happen only on Android. A Java class is the stand-in type of the same full name (stubs/Android),
    /// a Java object a stand-in derived from this class; a call runs the stand-in's method of that name and argument
    /// count (a missing one throws, as Java does). A class with no stand-in does nothing and answers the default.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly Type m_type;
        public AndroidJavaObject(string className, params object[] args) { m_type = Type.GetType(className); }
        protected AndroidJavaObject() { m_type = GetType(); }
        public void Call(string methodName, params object[] args) { CallByName(this, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return (T)(CallByName(this, methodName, args) ?? default(T)); }
        public void CallStatic(string methodName, params object[] args) { CallByName(null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)(CallByName(null, methodName, args) ?? default(T)); }
        public T GetStatic<T>(string fieldName)
        {
            System.Reflection.FieldInfo f = m_type == null ? null : m_type.GetField(fieldName);
            return f == null ? default(T) : (T)f.GetValue(null);
        }
        protected virtual object CallByName(object target, string methodName, object[] args)
        {
            if (m_type == null)
                return null;
            System.Reflection.MethodInfo m = Array.Find(m_type.GetMethods(), x => x.Name == methodName && x.IsStatic == (target == null) && x.GetParameters().Length == args.Length);
            if (m == null)
                throw new MissingMethodException(m_type.FullName, methodName);
            return m.Invoke(target, args);
        }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

    public static class GUILayout
    {
        public static void BeginHorizontal(params object[] options) { }
        public static void EndHorizontal() { }
        public static bool Button(string text, params object[] options) { return false; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
    }
}
