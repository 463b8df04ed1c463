// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, ScriptableObject, coroutines). Nothing is drawn; objects, messages and the scene really run,
// driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool Destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Unity's rule: a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed;
            bool bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        /// <summary>
        /// Unity's Equals treats a destroyed object as equal to null, just as == does. Here Equals
        /// compares references only, so a destroyed object is not Equals to null.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Destroys the object at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Host.Doomed.Add(obj);
            }
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Host.Clone(original, position, rotation);
        }

        /// <summary>
        /// The first such object that is active in the scene.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.Active.OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.Objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activating wakes every behaviour that is now active in the hierarchy for the first time.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in require.Types.Where(t => !t.IsAbstract && GetComponent(t) == null))
                {
                    AddComponent(required);
                }
            }

            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            Host.Wake(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        internal Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// This object and its descendants, those active in the hierarchy only.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return Host.Tree(this).Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<T>().ToArray();
        }

        public bool CompareTag(string value) => tag == value;
    }

    public class Component : Object
    {
        internal bool Awoken;
        internal bool Started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public bool CompareTag(string value) => gameObject.CompareTag(value);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so setting it runs no OnEnable or OnDisable. In Unity, enabled is a
        /// property that does run them.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine to its first yield at once; Host resumes it after Update.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Host.Routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Host.Routines.Remove(routine);
        }
    }

    /// <summary>
    /// Positions take the parent's position and scale; the parent's rotation is ignored.
    /// </summary>
    public sealed class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Divide(value - parent.position, parent.lossyScale);
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        /// <summary>
        /// Unity's SetParent(Transform) keeps the world position by default. This stub keeps
        /// localPosition instead, so the world position moves with the new parent.
        /// </summary>
        public void SetParent(Transform value)
        {
            parent?.Children.Remove(this);
            parent = value;
            value?.Children.Add(this);
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public sealed class Coroutine
    {
        private readonly IEnumerator _routine;
        internal readonly MonoBehaviour Owner;
        internal float ResumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _routine = routine;
        }

        internal void Step()
        {
            if (!_routine.MoveNext())
            {
                Host.Routines.Remove(this);
                return;
            }

            ResumeAt = Time.time + (_routine.Current is WaitForSeconds wait ? wait.Seconds : 0);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }
}
