// Stand-in for the Unity engine's components and assets that the game uses (audio, animator, 2D bodies and
// colliders, sprites, camera, shader globals, gizmos), its script attributes, UnityEvent and the UI's Text
// and Image. No sound is made and nothing is drawn; the state they hold is real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays from Play until Stop, or until the clip's length has passed when not looping.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;

        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;

        public bool isPlaying => _playing && clip != null && (loop || Time.time < _startTime + clip.length);

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
            if (clip != null)
            {
                // Unlike Unity's Play, this one also records the clip's name in
                // Host.SoundsStarted, which Commands.Screen prints and clears.
                Host.SoundsStarted.Add(clip.name);
            }
        }

        public void Stop()
        {
            _playing = false;
        }

        /// <summary>
        /// Plays the clip on a new object at the position; the object stays until the scene is cleared.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            // Unity destroys its one-shot object once the clip ends; this stub never does.
            var source = new GameObject("One shot audio").AddComponent<AudioSource>();
            source.transform.position = position;
            source.clip = clip;
            source.Play();
        }
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored here, while Unity's Animator only sets parameters its controller
        /// defines and warns on any other.
        /// </summary>
        public void SetFloat(string name, float value) => _floats[name] = value;

        public float GetFloat(string name) => _floats.TryGetValue(name, out float value) ? value : 0;
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public sealed class SpriteRenderer : Component
    {
        public bool enabled = true;
        public bool flipX;
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main => Host.Objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, float> Floats = new Dictionary<int, float>();

        public static int PropertyToID(string name)
        {
            if (!Ids.TryGetValue(name, out int id))
            {
                Ids[name] = id = Ids.Count + 1;
            }

            return id;
        }

        public static void SetGlobalFloat(int nameID, float value) => Floats[nameID] = value;

        public static float GetGlobalFloat(string name) => Floats.TryGetValue(PropertyToID(name), out float value) ? value : 0;
    }

    /// <summary>
    /// Prints what it would draw.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            Console.WriteLine($"gizmo: wire sphere at {center}, radius {radius:F2}, {color}");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] Types;

        public RequireComponent(params Type[] types)
        {
            Types = types;
        }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The min and max values are dropped here; Unity's RangeAttribute keeps them as public
        /// fields for the inspector.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public sealed class TextAreaAttribute : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : System.Attribute
    {
        /// <summary>
        /// The oldName value is dropped here; Unity's attribute keeps it for renaming serialized
        /// fields.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => _calls.Add(call);

        public void Invoke() => _calls.ToList().ForEach(call => call());

        /// <summary>
        /// A copy whose listeners on objects in the map call their counterparts.
        /// </summary>
        internal UnityEvent Remap(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (UnityAction call in _calls)
            {
                copy._calls.Add(call.Target is Object target && map.TryGetValue(target, out Object clone)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), clone, call.Method)
                    : call);
            }

            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
    }
}
