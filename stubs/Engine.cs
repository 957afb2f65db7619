// Stand-in for the Unity engine: its frame loop, and the small surface that the host (example/) drives it by:
// scenes registered by name, prefabs kept out of the scene, one frame at a time, a key or a click held for a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double until;
            public int frame;
            public bool done;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static bool loading, clicked;
        private static int frame;
        internal static double clock;
        internal static bool quit;
        internal static KeyCode? key;
        internal static string sceneToLoad;

        public static IReadOnlyList<GameObject> Roots => roots;

        public static void Register(string scene, Action build) => scenes[scene] = build;

        public static GameObject Prefab(GameObject gameObject)
        {
            roots.Remove(gameObject);
            return gameObject;
        }

        public static void Key(KeyCode pressed) => key = pressed;

        public static void Click(Vector2 point)
        {
            Input.mousePosition = point;
            clicked = true;
        }

        /// <summary>
        /// Runs one frame of 1/60 s; false once the game has quit.
        /// </summary>
        public static bool Frame()
        {
            frame++;
            // Every frame lasts exactly 1/60 s scaled by timeScale, whereas Unity's deltaTime
            // measures how long each real frame took.
            Time.deltaTime = Time.timeScale / 60f;
            clock += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                if (!behaviour.gameObject.activeInHierarchy)
                    continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Physics();
            if (clicked)
            {
                Collider2D hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero).collider;
                if (!(hit is null))
                    Send(hit.gameObject, "OnMouseDown");
                foreach (PlayerInput input in Active().Select(g => g.GetComponent<PlayerInput>()).Where(p => !(p is null)).ToList())
                    input.onClick?.Invoke(default);
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
                if (behaviour.gameObject.activeInHierarchy)
                    Send(behaviour, "Update");
            var due = invokes.Where(i => i.at <= clock + 1e-6).ToList();
            invokes.RemoveAll(due.Contains);
            foreach (var call in due.Where(i => i.owner != null))
                Send(call.owner, call.method);
            foreach (Routine routine in routines.ToList())
                if (!routine.done && routine.frame < frame && clock + 1e-6 >= routine.until)
                    Step(routine);
            routines.RemoveAll(r => r.done);
            key = null;
            clicked = false;
            if (sceneToLoad != null)
                Load();
            foreach (GameObject gameObject in destroying.ToList())
                Kill(gameObject);
            destroying.Clear();
            return !quit;
        }

        internal static IEnumerable<GameObject> Tree(GameObject gameObject, bool activeOnly)
        {
            if (activeOnly && !gameObject.activeSelf)
                yield break;
            yield return gameObject;
            foreach (Transform child in gameObject.transform)
                foreach (GameObject below in Tree(child.gameObject, activeOnly))
                    yield return below;
        }

        internal static IEnumerable<GameObject> Active() => roots.ToList().SelectMany(r => Tree(r, true));

        internal static IEnumerable<Collider2D> Colliders() => Active().Select(g => g.GetComponent<Collider2D>()).Where(c => !(c is null));

        private static List<MonoBehaviour> Behaviours() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        // In a loaded scene (not a prefab, not a scene being built) and active.
        internal static bool Live(GameObject gameObject)
        {
            GameObject root = gameObject;
            while (!(root.transform.parent is null))
                root = root.transform.parent.gameObject;
            return !loading && gameObject.activeInHierarchy && roots.Contains(root);
        }

        internal static void Activate(GameObject gameObject, bool on)
        {
            if (!Live(gameObject))
                return;
            foreach (MonoBehaviour behaviour in Tree(gameObject, true).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (on)
                {
                    Enable(behaviour);
                    continue;
                }
                Send(behaviour, "OnDisable");
                routines.ForEach(r => r.done |= ReferenceEquals(r.owner, behaviour));
            }
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            if (!behaviour.awake)
            {
                behaviour.awake = true;
                Send(behaviour, "Awake");
            }
            Send(behaviour, "OnEnable");
        }

        // A public or [SerializeField] list or array is never null, as after a scene load.
        internal static void FillLists(Component component)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetValue(component) != null)
                    continue;
                if (field.FieldType.IsArray)
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            }
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
                messages[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Print(e.InnerException);
            }
        }

        private static void Send(GameObject target, string message, params object[] args)
        {
            foreach (Component component in target.components.ToList())
                Send(component, message, args);
        }

        private static void Print(Exception e) => Console.WriteLine($"{e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}");

        internal static void Run(Routine routine)
        {
            routines.Add(routine);
            Step(routine);
        }

        // The step under way finishes even if it stops its own routine.
        private static void Step(Routine routine)
        {
            routine.frame = frame;
            bool ended;
            try
            {
                ended = !routine.steps.MoveNext();
            }
            catch (Exception e)
            {
                Print(e);
                ended = true;
            }
            routine.done = routine.done || ended;
            routine.until = routine.steps.Current is WaitForSeconds wait ? clock + wait.seconds : clock;
        }

        // Plain physics: gravity, velocity, and a message when two boxes begin to overlap.
        private static void Physics()
        {
            // Runs once per frame on that frame's deltaTime, not on Unity's separate fixed step.
            // Boxes never rotate, and solid overlaps push nothing apart, unlike Unity's solver.
            List<GameObject> active = Active().ToList();
            foreach (Rigidbody2D body in active.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => !(b is null)))
            {
                body.linearVelocity += new Vector2(0, -9.81f * body.gravityScale * Time.deltaTime);
                body.transform.position += (Vector3)(body.linearVelocity * Time.deltaTime);
            }
            var colliders = active.Select(g => g.GetComponent<Collider2D>()).Where(c => !(c is null))
                .Select(c => (collider: c, body: c.GetComponent<Rigidbody2D>() != null)).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i].collider, b = colliders[j].collider;
                    if (!(colliders[i].body || colliders[j].body) || !a.Holds(b.transform.position, b.size))
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    // Only the enter messages are sent. No Stay or Exit message follows, though
                    // Unity sends both.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter2D", b);
                        Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            }
            touching = now;
        }

        internal static GameObject Enter(GameObject gameObject)
        {
            Activate(gameObject, true);
            return gameObject;
        }

        /// <summary>
        /// Copies an object with its children and components; references into the original's own hierarchy
        /// point at the copy's parts.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, map);
            copy.name = original.name + "(Clone)";
            if (!(parent is null))
                copy.transform.parent = parent;
            foreach (Component component in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(component, Remap(field.GetValue(component), map));
            return copy;
        }

        private static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                Component twin = (Component)component.Copy();
                copy.components.Add(twin);
                map[component] = twin;
            }
            foreach (Transform child in original.transform)
                Clone(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out Object twin))
                return twin;
            if (!(value is Object[] array))
                return value;
            var copy = (Object[])array.Clone();
            for (int i = 0; i < copy.Length; i++)
                copy[i] = (Object)Remap(copy[i], map);
            return copy;
        }

        private static void Kill(GameObject gameObject)
        {
            if (gameObject.dead)
                return;
            // Components get OnDisable but never OnDestroy, which Unity calls on every component
            // of a destroyed object.
            Activate(gameObject, false);
            foreach (GameObject below in Tree(gameObject, false).ToList())
                below.dead = true;
            if (gameObject.transform.parent is null)
                roots.Remove(gameObject);
            else
                gameObject.transform.parent.children.Remove(gameObject.transform);
            kept.Remove(gameObject);
        }

        // Everything but the DontDestroyOnLoad objects goes, then the new scene is built and woken.
        private static void Load()
        {
            string scene = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject gameObject in roots.Where(r => !kept.Contains(r)).ToList())
                Kill(gameObject);
            int first = roots.Count;
            loading = true;
            scenes[scene]();
            loading = false;
            foreach (GameObject gameObject in roots.Skip(first).ToList())
                Activate(gameObject, true);
        }
    }
}
