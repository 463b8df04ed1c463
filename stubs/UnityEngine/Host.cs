// Stand-in for the Unity player's own loop, its 2D physics and its prefab cloning: the host's part, with a
// small API of its own for the example and the tests (run frames, press and release keys, draw gizmos,
// clear the scene).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> Doomed = new List<Object>();
        internal static readonly List<Coroutine> Routines = new List<Coroutine>();
        internal static readonly HashSet<string> Held = new HashSet<string>();
        private static readonly List<string> Pressed = new List<string>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        private static int _frames;

        /// <summary>
        /// Seconds between frames, one fixed step each.
        /// </summary>
        public const float FrameStep = 0.02f;

        /// <summary>
        /// Names of the clips that started playing, for the host's screen to read and clear.
        /// </summary>
        public static readonly List<string> SoundsStarted = new List<string>();

        /// <summary>
        /// Runs frames for the given time: keys, Start, a fixed step with physics, Start, Update,
        /// coroutines, tweens, destroys.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / FrameStep); frame > 0; frame--)
            {
                Time.time = ++_frames * FrameStep;
                foreach (string path in Pressed)
                {
                    InputAction.Raise(path);
                }

                Pressed.Clear();
                StartAll();
                Each("FixedUpdate");
                StepPhysics();

                StartAll();
                Each("Update");
                foreach (Coroutine routine in Routines.ToArray())
                {
                    if (routine.Owner == null || !routine.Owner.gameObject.activeInHierarchy)
                    {
                        Routines.Remove(routine);
                    }
                    else if (Routines.Contains(routine) && Time.time >= routine.ResumeAt - 1e-4f)
                    {
                        routine.Step();
                    }
                }

                DOTween.Update(FrameStep);
                DestroyDoomed();
            }
        }

        /// <summary>
        /// Puts a key down, as "&lt;Keyboard&gt;/e"; actions bound to it perform at the next frame.
        /// </summary>
        public static void Press(string path)
        {
            if (Held.Add(path))
            {
                Pressed.Add(path);
            }
        }

        public static void Release(string path)
        {
            Held.Remove(path);
        }

        /// <summary>
        /// One gizmo pass over the scene.
        /// </summary>
        public static void DrawGizmos()
        {
            Each("OnDrawGizmos");
        }

        /// <summary>
        /// Unloads the scene: every object is destroyed, keys and actions are let go, time starts again.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject obj in Objects)
            {
                obj.Destroyed = true;
                obj.Components.ForEach(c => c.Destroyed = true);
            }

            Objects.Clear();
            Held.Clear();
            Pressed.Clear();
            SoundsStarted.Clear();
            InputAction.Enabled.Clear();
            Time.time = _frames = 0;
        }

        /// <summary>
        /// The components of the objects active in the scene.
        /// </summary>
        internal static IEnumerable<Component> Active => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components);

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            return new[] { root }.Concat(root.transform.Children.ToArray().SelectMany(child => Tree(child.gameObject)));
        }

        /// <summary>
        /// Awake, once, for each component of the object and its descendants that is active in the hierarchy.
        /// </summary>
        internal static void Wake(GameObject obj)
        {
            if (!obj.activeInHierarchy)
            {
                return;
            }

            foreach (Component component in obj.Components.ToArray().Where(c => !c.Awoken))
            {
                component.Awoken = true;
                Send(component, "Awake");
            }

            foreach (Transform child in obj.transform.Children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        /// <summary>
        /// Calls the message by name, private ones and those of base classes too.
        /// </summary>
        internal static void Send(Component component, string message, object argument = null)
        {
            var key = (component.GetType(), message);
            if (!Messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                }

                Messages[key] = method;
            }

            object[] arguments = method?.GetParameters().Length > 0 ? new[] { argument } : null;
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>
        /// Sends the message to each enabled behaviour active in the scene that has started, or with
        /// starting set, to each that has not and marks it started. Returns how many got it.
        /// </summary>
        private static int Each(string message, bool starting = false)
        {
            int count = 0;
            foreach (Behaviour behaviour in Objects.ToArray().SelectMany(o => o.Components.ToArray()).OfType<Behaviour>())
            {
                if (behaviour.enabled && behaviour.Awoken && !behaviour.Destroyed &&
                    behaviour.gameObject.activeInHierarchy && behaviour.Started != starting)
                {
                    behaviour.Started = true;
                    count++;
                    Send(behaviour, message);
                }
            }

            return count;
        }

        private static void StartAll()
        {
            while (Each("Start", true) > 0)
            {
            }
        }

        /// <summary>
        /// Bodies move by their velocity; overlapping pairs with a trigger and a body get enter and exit.
        /// </summary>
        private static void StepPhysics()
        {
            foreach (Rigidbody2D body in Active.OfType<Rigidbody2D>())
            {
                body.transform.position += (Vector3)body.velocity * Time.fixedDeltaTime;
            }

            List<Collider2D> colliders = Active.OfType<Collider2D>().Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) &&
                        (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && Overlap(a, b))
                    {
                        touching.Add((a, b));
                    }
                }
            }

            HashSet<(Collider2D, Collider2D)> before = _touching;
            _touching = touching;
            foreach (var (a, b) in touching.Where(pair => !before.Contains(pair)))
            {
                Tell(a, b, "OnTriggerEnter2D");
            }

            foreach (var (a, b) in before.Where(pair => !touching.Contains(pair) && Live(pair.Item1) && Live(pair.Item2)))
            {
                Tell(a, b, "OnTriggerExit2D");
            }
        }

        private static bool Live(Collider2D collider)
        {
            return collider != null && collider.enabled && collider.gameObject.activeInHierarchy;
        }

        private static void Tell(Collider2D a, Collider2D b, string message)
        {
            foreach (var (target, other) in new[] { (a, b), (b, a) })
            {
                foreach (Component component in target.gameObject.Components.ToArray())
                {
                    Send(component, message, other);
                }
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                (a, b) = (b, a);
            }

            Vector2 pa = a.transform.position, pb = b.transform.position;
            if (a is CircleCollider2D circle)
            {
                float radius = circle.radius * Scale(a);
                if (b is CircleCollider2D other)
                {
                    return (pa - pb).magnitude < radius + other.radius * Scale(b);
                }

                Vector2 hb = HalfSize((BoxCollider2D)b);
                var closest = new Vector2(Math.Clamp(pa.x, pb.x - hb.x, pb.x + hb.x), Math.Clamp(pa.y, pb.y - hb.y, pb.y + hb.y));
                return (pa - closest).magnitude < radius;
            }

            Vector2 ha = HalfSize((BoxCollider2D)a), half = HalfSize((BoxCollider2D)b);
            return Math.Abs(pa.x - pb.x) < ha.x + half.x && Math.Abs(pa.y - pb.y) < ha.y + half.y;
        }

        private static float Scale(Collider2D collider)
        {
            Vector3 scale = collider.transform.lossyScale;
            return Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
        }

        private static Vector2 HalfSize(BoxCollider2D box)
        {
            Vector3 scale = box.transform.lossyScale;
            return new Vector2(box.size.x * Math.Abs(scale.x), box.size.y * Math.Abs(scale.y)) * 0.5f;
        }

        /// <summary>
        /// Each doomed object goes, a GameObject with its children; behaviours that woke get OnDestroy.
        /// </summary>
        private static void DestroyDoomed()
        {
            foreach (Object obj in Doomed.ToArray().Where(o => !o.Destroyed))
            {
                var gone = obj as GameObject;
                List<Component> components = gone != null
                    ? Tree(gone).SelectMany(o => o.Components).ToList()
                    : new List<Component> { (Component)obj };
                foreach (Component component in components)
                {
                    if (component.Awoken)
                    {
                        Send(component, "OnDestroy");
                    }

                    component.Destroyed = true;
                }

                if (gone == null)
                {
                    components[0].gameObject.Components.Remove(components[0]);
                    continue;
                }

                foreach (GameObject child in Tree(gone).ToList())
                {
                    child.Destroyed = true;
                    Objects.Remove(child);
                }

                gone.transform.SetParent(null);
            }

            Doomed.Clear();
        }

        /// <summary>
        /// Clones the hierarchy and the serialized fields of its components; fields that point inside the
        /// original point at the clone. The clone is a root and wakes at once.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = Copy(original, null, map);
            foreach (var (from, to) in map.Where(pair => pair.Key is Component))
            {
                for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            object value = field.GetValue(from);
                            field.SetValue(to, value is Object obj && map.TryGetValue(obj, out Object clone) ? clone
                                : value is UnityEvent unityEvent ? unityEvent.Remap(map) : value);
                        }
                    }
                }
            }

            root.name = original.name + "(Clone)";
            root.transform.position = position;
            root.transform.rotation = rotation;
            Wake(root);
            return root;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.SetParent(parent);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.Components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(clone);
                map[component] = clone;
            }

            foreach (Transform child in original.transform.Children)
            {
                Copy(child.gameObject, copy.transform, map);
            }

            return copy;
        }
    }
}
