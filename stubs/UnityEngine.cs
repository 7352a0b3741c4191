// Stand-in for the Unity engine: the scripting API that src/ calls (objects, components, lifecycle
// messages, scenes, math, input, time, player prefs) and the host API (Engine) that example/ and
// tests/ use to build scenes, play frames, give touches and report contacts. No physics, no drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) {
            if (obj != null) Engine.destroys.Add((Time.time + t, obj));
        }
        /// <summary>
        /// Any object, root or child, is only flagged, and Load removes only root objects, so a
        /// flagged child still goes with its parent; Unity accepts only root objects and their
        /// components and moves them into a separate scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Copy(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Copy(original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            T copy = Engine.Copy(original, null, false);
            GameObject go = copy as GameObject ?? (copy as Component).gameObject;
            go.transform.position = position;
            go.transform.rotation = rotation;
            Engine.Wake(go);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object {
            var found = new List<T>();
            foreach (GameObject go in Engine.objects.ToList()) {
                if (go == null || go.prefab || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                found.AddRange(go.components.OfType<T>().Where(c => (Object)c != null));
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, prefab;
        internal string scene;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name) {
            this.name = name;
            scene = Engine.sceneBuilding ?? Engine.activeScene;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Deactivating sends no OnDisable, and reactivating sends OnEnable only to behaviours that
        /// were never woken, because Wake skips awoken ones; Unity sends OnDisable and OnEnable on
        /// every change.
        /// </summary>
        public void SetActive(bool value) {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => c != null).OfType<T>().FirstOrDefault(); }
        public T GetComponentInParent<T>() {
            for (Transform t = transform; t != null; t = t.parent) {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(g => g != null && !g.prefab && g.activeInHierarchy && g.name == name);
        }

        /// <summary>
        /// Every MonoBehaviour on the object is tried, even on an inactive object, and a message
        /// that no behaviour handles is dropped silently; Unity sends no messages to inactive
        /// objects and, with its default RequireReceiver option, logs an error when nothing handles
        /// the message.
        /// </summary>
        public void SendMessage(string method, object value = null) {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
                MethodInfo m = Engine.Method(b.GetType(), method, value == null ? Type.EmptyTypes : new[] { value.GetType() })
                               ?? Engine.Method(b.GetType(), method, Type.EmptyTypes);
                if (m != null) m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        // Called on a copy made by Instantiate, so a stand-in component can copy the state it keeps
        // in collections instead of sharing it with the original.
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component {
        /// <summary>
        /// A plain field here, so setting it sends neither OnEnable nor OnDisable; in Unity it is a
        /// property that sends them.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;
        public void Invoke(string methodName, float time) {
            Engine.invokes.Add((Time.time + time, Engine.order++, this, methodName));
        }
    }

    public class Transform : Component, IEnumerable {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        public Transform parent {
            get { return parentTransform; }
            set {
                Vector3 p = position, e = eulerAngles;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                eulerAngles = e;
            }
        }
        internal void SetParentLocal(Transform value) {
            parentTransform = value;
            value?.children.Add(this);
        }
        /// <summary>
        /// World position is the parent's position plus localPosition, and rotation combines only
        /// z, so a parent's rotation and scale never move a child. For example, a parent at (1,0,0)
        /// turned 90° about z with a child at local (1,0,0) puts the child at (2,0,0) here and at
        /// (1,1,0) in Unity.
        /// </summary>
        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
        public Vector3 eulerAngles {
            get { return parent == null ? localEulerAngles : new Vector3(localEulerAngles.x, localEulerAngles.y, parent.eulerAngles.z + localEulerAngles.z); }
            set { localEulerAngles = parent == null ? value : new Vector3(value.x, value.y, value.z - parent.eulerAngles.z); }
        }
        public Quaternion rotation {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(float d, Vector2 a) { return a * d; }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override bool Equals(object o) { return o is Vector2 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00})", x, y); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0f ? target : current + d / m * maxDistanceDelta;
        }
    }

    // Keeps the Euler angles it was made from; nothing here needs real rotation maths.
    public struct Quaternion {
        public Vector3 eulerAngles;
        public static Quaternion identity { get { return new Quaternion(); } }
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
        public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }
    }

    public static class Mathf {
        public const float Rad2Deg = 57.29578f;
        public const float Deg2Rad = 0.01745329f;
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
    }

    public static class Random {
        /// <summary>
        /// Seeded with 1, and seeded again by Engine.Reset, so every run draws the same numbers;
        /// Unity seeds its generator differently on each run.
        /// </summary>
        internal static System.Random rng = new System.Random(1);
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white { get { return new Color(1, 1, 1); } }
        public override string ToString() { return string.Format("RGBA({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", r, g, b, a); }
    }

    public struct Ray {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct Plane {
        public Vector3 normal;
        public float distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) {
            normal = inNormal.normalized;
            distance = -(normal.x * inPoint.x + normal.y * inPoint.y + normal.z * inPoint.z);
        }
        public bool Raycast(Ray ray, out float enter) {
            float dn = normal.x * ray.direction.x + normal.y * ray.direction.y + normal.z * ray.direction.z;
            float on = normal.x * ray.origin.x + normal.y * ray.origin.y + normal.z * ray.origin.z;
            if (Math.Abs(dn) < 1e-6f) { enter = 0f; return false; }
            enter = -(on + distance) / dn;
            return enter > 0f;
        }
    }

    // An orthographic camera of size 5 over a 1920x1080 screen, looking along +z.
    public class Camera : Behaviour {
        /// <summary>
        /// Returns the first camera on an active object, enabled or not and whatever its tag; Unity
        /// returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        /// <summary>
        /// Ignores the camera's rotation and its projection settings and uses 10/1080 world units
        /// per pixel, so screen point (1920, 540) maps to x = p.x + 960 × 10/1080 ≈ p.x + 8.89 at
        /// the camera's z; Unity uses the real screen and the camera's projection.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) {
            float unit = 10f / 1080f;
            Vector3 p = transform.position;
            return new Ray(new Vector3(p.x + (pos.x - 960f) * unit, p.y + (pos.y - 540f) * unit, p.z), Vector3.forward);
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum CollisionDetectionMode2D { Discrete, Continuous }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType;
        public CollisionDetectionMode2D collisionDetectionMode;
        public RigidbodyInterpolation2D interpolation;
        public bool isKinematic {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }
        /// <summary>
        /// Adds force × 0.02 to velocity at once, ignoring mass, and nothing ever moves a body by
        /// its velocity or gravity; Unity applies the force in the next physics step, divided by
        /// mass.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force * 0.02f; }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Collider2D : Behaviour { }

    public class Collision2D {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public struct JointAngleLimits2D {
        public float min, max;
    }

    public class HingeJoint2D : Behaviour {
        public Rigidbody2D connectedBody;
        public Vector2 anchor;
        public JointAngleLimits2D limits;
        public bool autoConfigureConnectedAnchor;
    }

    public class AnimationClip : Object {
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class RuntimeAnimatorController : Object {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    // Keeps the triggers that are set; there is no state machine.
    public class Animator : Behaviour {
        public RuntimeAnimatorController runtimeAnimatorController;
        public HashSet<string> triggers = new HashSet<string>();
        /// <summary>
        /// Triggers stay set until ResetTrigger, because nothing consumes them; in Unity a
        /// transition that uses a trigger clears it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void Stop() { }
        public void StopPlayback() { }
        public void Update(float deltaTime) { }
        public void Rebind() { }
        internal override void Cloned() { triggers = new HashSet<string>(triggers); }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public struct GradientColorKey {
        public Color color;
        public float time;
    }

    public struct GradientAlphaKey {
        public float alpha, time;
    }

    public class Gradient {
        public GradientColorKey[] colorKeys = new GradientColorKey[2];
        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[2];
    }

    public class LineRenderer : Behaviour {
        public Gradient colorGradient = new Gradient();
        public Color startColor = Color.white, endColor = Color.white;
        /// <summary>
        /// Always holds exactly two points, so SetPosition with an index above 1 throws
        /// IndexOutOfRangeException; Unity sizes the points by positionCount.
        /// </summary>
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        internal override void Cloned() { positions = (Vector3[])positions.Clone(); colorGradient = new Gradient(); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public int played { get; private set; }
        /// <summary>
        /// Plays no sound and accepts any clip, even null; it only counts calls in played.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { played++; }
    }

    public class HideInInspector : Attribute { }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public static class Time {
        /// <summary>
        /// Every frame lasts exactly timeScale/60 s (about 0.0167 s at scale 1, and 0 when
        /// timeScale is 0), whereas Unity's deltaTime follows the real frame time.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { None, A, D }

    public static class Input {
        internal static bool held, down, up;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Only mouse button 0 exists, driven by Engine.Touch, and any other button is never
        /// pressed; a key from Engine.Key counts as down only until that frame's updates end.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    // Kept in memory for the life of the process.
    public static class PlayerPrefs {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public static class Application {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Fixed at Android whatever machine runs the code, whereas Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>
        /// Only logs the URL, whereas Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public static class SystemInfo {
        public static OperatingSystemFamily operatingSystemFamily { get { return OperatingSystemFamily.Linux; } }
    }

    public static class LayerMask {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
        public static int NameToLayer(string name) {
            // An unknown name gets a new number instead of -1: Default is 0, the first new name
            // gets 7 + 1 = 8, the next gets 9, and a name keeps its number on later calls; Unity
            // returns -1 for a layer the project does not define.
            if (!layers.TryGetValue(name, out int layer)) layers[name] = layer = 7 + layers.Count;
            return layer;
        }
    }

    /// <summary>
    /// The host's side: scene builders, frames, input and contacts, for example/ and tests/.
    /// </summary>
    public static class Engine {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(float due, Object obj)> destroys = new List<(float, Object)>();
        internal static readonly List<(float due, long order, MonoBehaviour target, string method)> invokes = new List<(float, long, MonoBehaviour, string)>();
        internal static long order;
        internal static string sceneBuilding, activeScene = "";
        private static bool inFrame, pendingPressed;
        private static Vector3 pendingPosition;
        private static readonly List<(string name, SceneManagement.LoadSceneMode mode)> pendingLoads = new List<(string, SceneManagement.LoadSceneMode)>();
        private static readonly Dictionary<(Type, string, string), MethodInfo> methods = new Dictionary<(Type, string, string), MethodInfo>();

        /// <summary>Plays frames of 1/60 s until that much unscaled time passed, at least one.</summary>
        public static void Run(float seconds) {
            int frames = Math.Max(1, (int)Math.Round(seconds * 60f));
            for (int i = 0; i < frames; i++) Frame();
        }

        private static void Frame() {
            inFrame = true;
            Input.down = pendingPressed && !Input.held;
            Input.up = !pendingPressed && Input.held;
            Input.held = pendingPressed;
            Input.mousePosition = pendingPosition;
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> live = Behaviours().Where(b => b.awoken && b.enabled).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started)) {
                if (b == null || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (string message in new[] { "Update", "LateUpdate" }) {
                foreach (MonoBehaviour b in live) {
                    if (b != null && b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
                }
            }
            Input.keys.Clear();
            Input.down = Input.up = false;

            long invokedBefore = order;
            while (true) {
                var due = invokes.Where(i => i.due <= Time.time && i.order < invokedBefore).OrderBy(i => i.due).ThenBy(i => i.order).FirstOrDefault();
                if (due.target is null) break;
                invokes.Remove(due);
                if (due.target != null) Send(due.target, due.method);
            }
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList()) {
                destroys.Remove(d);
                Remove(d.obj);
            }
            inFrame = false;
            var loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (var load in loads) SceneManagement.SceneManager.LoadScene(load.name, load.mode);
        }

        /// <summary>Takes the hierarchy out of the scene: an asset for Instantiate.</summary>
        public static GameObject Prefab(GameObject go) {
            foreach (GameObject g in Hierarchy(go)) g.prefab = true;
            return go;
        }

        /// <summary>Input for the next frame: the touch (mouse button 0) at that screen point.</summary>
        public static void Touch(Vector3 screenPosition, bool pressed) {
            pendingPosition = screenPosition;
            pendingPressed = pressed;
        }

        public static void Key(KeyCode key) { Input.keys.Add(key); }

        /// <summary>Sends OnCollisionEnter2D to both objects.</summary>
        public static void Collide(GameObject a, GameObject b, Vector2 relativeVelocity) {
            foreach (var (self, other) in new[] { (a, b), (b, a) }) {
                var coll = new Collision2D {
                    gameObject = other,
                    collider = other.GetComponent<Collider2D>(),
                    rigidbody = other.GetComponentInParent<Rigidbody2D>(),
                    relativeVelocity = relativeVelocity
                };
                Message(self, "OnCollisionEnter2D", typeof(Collision2D), coll);
            }
        }

        /// <summary>Sends OnTriggerEnter2D (OnTriggerExit2D when it leaves) to both objects, each with the other's collider.</summary>
        public static void Trigger(GameObject body, GameObject trigger, bool exit = false) {
            string message = exit ? "OnTriggerExit2D" : "OnTriggerEnter2D";
            Message(trigger, message, typeof(Collider2D), body.GetComponent<Collider2D>());
            Message(body, message, typeof(Collider2D), trigger.GetComponent<Collider2D>());
        }

        /// <summary>Forgets every object, prefab, Invoke, input and the time, without messages.</summary>
        public static void Reset() {
            foreach (GameObject go in objects) {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            destroys.Clear();
            invokes.Clear();
            pendingLoads.Clear();
            Input.keys.Clear();
            Input.held = Input.down = Input.up = pendingPressed = false;
            Time.time = 0f;
            Time.timeScale = 1f;
            activeScene = "";
            Random.rng = new System.Random(1);
        }

        private static void Message(GameObject go, string method, Type parameter, object value) {
            if (go == null || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) {
                if (b != null && b.awoken) Send(b, method, parameter, value);
            }
        }

        internal static void Send(MonoBehaviour b, string method, Type parameter = null, object value = null) {
            MethodInfo m = Method(b.GetType(), method, parameter == null ? Type.EmptyTypes : new[] { parameter });
            if (m == null) return;
            try {
                m.Invoke(b, parameter == null ? null : new[] { value });
            } catch (TargetInvocationException e) {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static MethodInfo Method(Type type, string name, Type[] parameters) {
            var key = (type, name, string.Join(",", parameters.Select(p => p.FullName)));
            if (!methods.TryGetValue(key, out MethodInfo m)) {
                for (Type t = type; t != null && m == null; t = t.BaseType) {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                methods[key] = m;
            }
            return m;
        }

        private static IEnumerable<MonoBehaviour> Behaviours() {
            return objects.Where(g => !g.prefab && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static List<GameObject> Hierarchy(GameObject go) {
            var list = new List<GameObject> { go };
            foreach (Transform child in go.transform.children) list.AddRange(Hierarchy(child.gameObject));
            return list;
        }

        // Awake then OnEnable, once, for the behaviours of an active scene object and its children;
        // inside a scene builder this waits until the builder returns.
        internal static void Wake(GameObject go) {
            if (sceneBuilding != null || go.prefab || !go.activeInHierarchy) return;
            foreach (GameObject g in Hierarchy(go)) {
                if (!g.activeInHierarchy) continue;
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) {
                    if (b.awoken || b.destroyed) continue;
                    b.awoken = true;
                    Send(b, "Awake");
                    if (!b.destroyed && b.enabled) Send(b, "OnEnable");
                }
            }
        }

        internal static void Remove(Object obj) {
            if (obj == null) return;
            if (obj is GameObject go) {
                go.transform.parent?.children.Remove(go.transform);
                foreach (GameObject g in Hierarchy(go)) {
                    foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>()) {
                        if (b.awoken && !b.destroyed) Send(b, "OnDestroy");
                    }
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
            } else if (obj is Component c) {
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            } else {
                obj.destroyed = true;
            }
        }

        // Copies the whole hierarchy of original; fields that referred inside it point at the copies.
        internal static T Copy<T>(T original, Transform parent, bool wake = true) where T : Object {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CopyObject(source, map, pairs);
            root.name = source.name + "(Clone)";
            if (parent != null) root.transform.SetParentLocal(parent);
            foreach (var (from, to) in pairs) {
                // A built-in component is copied whole; a script only by its serialized (public) fields.
                bool script = from is MonoBehaviour;
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        // Scripts copy only public fields that are not [NonSerialized], so private
                        // [SerializeField] fields keep the values a fresh instance gets. A value
                        // that is not an Object, such as a List or an int array, is shared with
                        // the original by reference, and an Object array is copied only when it
                        // refers inside the hierarchy; Unity's Instantiate gives the copy its own
                        // serialized copies.
                        if (t == typeof(MonoBehaviour) || script && (!f.IsPublic || f.IsNotSerialized)) continue;
                        object value = f.GetValue(from);
                        if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                        else if (value is Object[] array && array.Any(e => e != null && map.ContainsKey(e))) {
                            var copy = (Object[])array.Clone();
                            for (int i = 0; i < copy.Length; i++) if (copy[i] != null && map.TryGetValue(copy[i], out Object m)) copy[i] = m;
                            value = copy;
                        }
                        f.SetValue(to, value);
                    }
                }
                to.Cloned();
            }
            if (wake) Wake(root);
            return (T)map[original];
        }

        private static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.activeSelf = source.activeSelf;
            map[source] = go;
            Transform st = source.transform, t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localEulerAngles = st.localEulerAngles;
            t.localScale = st.localScale;
            foreach (Component c in source.components) {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.children) {
                CopyObject(child.gameObject, map, pairs).transform.SetParentLocal(t);
            }
            return go;
        }

        internal static void Load(string name, SceneManagement.LoadSceneMode mode) {
            if (inFrame) {
                pendingLoads.Add((name, mode));
                return;
            }
            if (mode == SceneManagement.LoadSceneMode.Single) {
                foreach (GameObject go in objects.ToList()) {
                    if (!go.destroyed && !go.prefab && !go.keep && go.transform.parent == null) Remove(go);
                }
                activeScene = name;
            }
            if (!Scenes.TryGetValue(name, out Action builder)) return;
            int first = objects.Count;
            sceneBuilding = name;
            try {
                builder();
            } finally {
                sceneBuilding = null;
            }
            foreach (GameObject go in objects.Skip(first).ToList()) {
                if (!go.destroyed && go.transform.parent == null) Wake(go);
            }
        }

        internal static void Unload(string name) {
            foreach (GameObject go in objects.ToList()) {
                if (!go.destroyed && !go.prefab && !go.keep && go.scene == name && go.transform.parent == null) Remove(go);
            }
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Image : Behaviour {
        public Sprite sprite;
        public Color color = Color.white;
        public Transform rectTransform { get { return transform; } }
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.Load(sceneName, mode); }
        public static void UnloadScene(string sceneName) { Engine.Unload(sceneName); }
    }
}
