// Stand-in for the Unity engine, which can't run here: a plain replacement holding only the members that the
// scripts in src/ call, written from those calls. It is not the engine and rebuilds none of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using N = System.Numerics;

#pragma warning disable CS0660, CS0661 // == treats a destroyed object as null; equality stays by reference

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        internal virtual bool destroyed => false;

        internal Object Copy() => (Object)MemberwiseClone();

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original) => Engine.Enter(Engine.Copy(original, null));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject copy = Engine.Copy(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Engine.Enter(copy);
        }

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj) => Engine.destroying.Add(obj);

        public static void DontDestroyOnLoad(Object target) => Engine.kept.Add((target as Component)?.gameObject ?? (GameObject)target);
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws for a tag the project doesn't define.
        /// </summary>
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool dead;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        internal override bool destroyed => dead;

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Engine.FillLists(component);
            components.Add(component);
            if (component is MonoBehaviour behaviour && Engine.Live(this))
                Engine.Enable(behaviour);
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            if (!value)
                Engine.Activate(this, false);
            activeSelf = value;
            if (value)
                Engine.Activate(this, true);
        }

        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal bool awake, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool destroyed => gameObject.dead;

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Searches inactive children too; Unity's default skips them.
        /// </summary>
        public T GetComponentInChildren<T>() => Engine.Tree(gameObject, false).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Returns nothing and starts even on an inactive object; Unity returns a Coroutine and
        /// refuses an inactive one.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Run(new Engine.Routine { owner = this, steps = routine });

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.clock + time));
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            // Keeps the local position, so the world position shifts with the new parent; Unity's
            // parent setter keeps the world position.
            set
            {
                if (parentTransform is null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
                parentTransform = value;
                if (value is null) Engine.roots.Add(gameObject); else value.children.Add(this);
            }
        }

        // Children follow their parent's position and rotation; scale moves nothing.
        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform is null ? value : parentTransform.rotation.Inverse() * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : parentTransform.rotation.Inverse() * value;
        }

        public Vector3 up => rotation * Vector3.up;

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static float Distance(Vector2 a, Vector2 b) => N.Vector2.Distance(new N.Vector2(a.x, a.y), new N.Vector2(b.x, b.y));

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);

        internal N.Vector3 n => new N.Vector3(x, y, z);

        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        /// <summary>
        /// Only the exact zero vector gives zero here; Unity also gives zero for very small
        /// magnitudes.
        /// </summary>
        public Vector3 normalized => n == N.Vector3.Zero ? zero : From(N.Vector3.Normalize(n));

        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
        public static Vector3 operator *(Vector3 a, float d) => From(a.n * d);
        public static Vector3 operator /(Vector3 a, float d) => From(a.n / d);
    }

    public struct Quaternion
    {
        internal N.Quaternion q;

        public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };

        public static Quaternion Euler(Vector3 euler) =>
            new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad) };

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion { q = N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)) };

        internal Quaternion Inverse() => new Quaternion { q = N.Quaternion.Inverse(q) };

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
        public static Vector3 operator *(Quaternion r, Vector3 v) => Vector3.From(N.Vector3.Transform(v.n, r.q));
    }

    public static class Mathf
    {
        public const float PI = MathF.PI, Infinity = float.PositiveInfinity, Rad2Deg = 180f / MathF.PI, Deg2Rad = MathF.PI / 180f;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Log10(float f) => MathF.Log10(f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (random.Next(16777217) / 16777216f);

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }

        public static float time => (float)Engine.clock;
    }

    /// <summary>
    /// Only three keys exist here; Unity's KeyCode has many more, with other numeric values.
    /// </summary>
    public enum KeyCode { None, Space, F }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => Engine.key == key;
    }

    public class Camera : Component
    {
        /// <summary>
        /// Takes the first active camera whatever its tag; Unity picks a camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Active().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // The screen maps to the world one to one.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>
    /// AddForce ignores its mode, so Force adds the whole force at once, like Impulse; Unity scales
    /// a Force by the step and the mass.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float gravityScale = 1;

        // Mass 1: an impulse adds the force to the velocity.
        public void AddForce(Vector2 force, ForceMode2D mode) => linearVelocity += force;
    }

    // A box of the given size around its object.
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal bool Holds(Vector2 point, Vector2 margin) =>
            Math.Abs(point.x - transform.position.x) < (size.x + margin.x) / 2 && Math.Abs(point.y - transform.position.y) < (size.y + margin.y) / 2;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // Only the zero direction is used: the collider whose box holds the point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Engine.Colliders().FirstOrDefault(c => c.Holds(origin, Vector2.zero)) };
    }

    /// <summary>
    /// Prints each call and keeps no parameters, so nothing animates.
    /// </summary>
    public class Animator : Component
    {
        public void SetTrigger(string trigger) => Console.WriteLine($"[anim] {gameObject.name} {trigger}");

        public void SetBool(string parameter, bool value) => Console.WriteLine($"[anim] {gameObject.name} {parameter} {value}");
    }

    public class AudioSource : Component
    {
        public void Play() => Console.WriteLine("[sound] " + gameObject.name);
    }

    public static class Application
    {
        /// <summary>
        /// Comes from PERSISTENT_DATA_PATH or a fixed local folder, where Unity derives it from the
        /// company and product names.
        /// </summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BubbleShooter");

        // Ends the program after this frame.
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }

    // Kept in a file in persistentDataPath, so that a value lasts from one run to the next.
    public static class PlayerPrefs
    {
        private static Dictionary<string, float> values;

        private static string path => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, float> Values => values ??= File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, float>>(File.ReadAllText(path))
            : new Dictionary<string, float>();

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static float GetFloat(string key) => Values.TryGetValue(key, out float value) ? value : 0;

        /// <summary>
        /// Stores only floats and writes the file on every call; Unity holds prefs in memory until
        /// Save or quit.
        /// </summary>
        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Unlike Unity's JsonUtility, this writes public properties and skips private
        /// [SerializeField] fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
