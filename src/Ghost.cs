/*
 * Ghost enemy that idles until a player-tagged collider enters its wide trigger. It then plays a
 * random scream clip at a random pitch and volume, and chases that player. While chasing, the
 * trigger shrinks to the catching radius. A second trigger entry from the same transform clears
 * the target and calls GameManager.KillPlayer. The ghost stands still whenever it has no target or
 * the target player's input is disabled. Its sprite flips to face its horizontal motion and bobs
 * on a sine wave.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource))]
public class Ghost : MonoBehaviour
{
    [SerializeField] private float _speed = 200f;
    [SerializeField] private Transform _target;
    [SerializeField] private AudioClip[] _screams;
    
    [SerializeField] private float _catchingTriggerRadius = 0.2f;
    [SerializeField] private float _idleTriggerRadius = 1.5f;
    [Range(0, 2)] [SerializeField] private float _minScreamPitch = 0.8f;
    [Range(0, 2)] [SerializeField] private float _maxScreamPitch = 1.2f;
    [Range(0, 1)] [SerializeField] private float _minScreamVolume = 0.5f;
    [Range(0, 1)] [SerializeField] private float _maxScreamVolume = 0.8f;
    [SerializeField] private float _bobbingMultiplier = 0.5f;
    [SerializeField] private float _bobbingFrequency = 1f;
    
    private Rigidbody2D _rigidbody;
    private CircleCollider2D _collider;
    private AudioSource _screamAudioSource;
    [SerializeField] private SpriteRenderer _sprite;

    /// <summary>
    /// Sets the target to the given transform.
    /// </summary>
    /// <param name="target">The target transform to set.</param>
    public void SetTarget(Transform target)
    {
        // The smaller radius means a later trigger entry from the target only happens this close
        // to the ghost, which OnTriggerEnter2D treats as the catch.
        _collider.radius = _catchingTriggerRadius;
        _target = target;
    }

    /// <summary>
    /// Clears the target, allowing the ghost to begin idling.
    /// </summary>
    public void ClearTarget()
    {
        _target = null;
        // The ghost goes back to the wide radius so it can notice the player again from a
        // distance.
        _collider.radius = _idleTriggerRadius;
    }

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _collider = GetComponent<CircleCollider2D>();
        _screamAudioSource = GetComponent<AudioSource>();
        _collider.radius = _idleTriggerRadius;
    }

    /// <summary>
    /// Runs all code rendering sprites.
    /// </summary>
    void Update()
    {
        // The sprite faces left only while moving left; at zero velocity it stays unflipped.
        _sprite.flipX = _rigidbody.velocity.x < 0;
        // Sin ranges from -1 to 1, so with the defaults the sprite bobs between -0.5 and 0.5
        // around the body, one cycle about every 6.28 seconds.
        _sprite.transform.localPosition =
            new Vector3(0, (float)Math.Sin(Time.time * _bobbingFrequency) * _bobbingMultiplier, 0);
    }

    /// <summary>
    /// Runs all physics interactions.
    /// </summary>
    void FixedUpdate()
    {
        // The chase pauses while the player's input is disabled, for example during a dialog or a
        // camera move to the next room.
        if (_target == null || !_target.GetComponent<Player>().inputEnabled)
        {
            _rigidbody.velocity = Vector2.zero;
            return;
        }

        Vector3 targetPosition = _target.position;
        Vector3 ourPosition = transform.position;
        Vector3 direction = targetPosition - ourPosition;
        direction.Normalize();
        
        // Speed is scaled by the fixed step: 200 with a 0.02 step gives a velocity of 4 units per
        // second.
        _rigidbody.velocity = direction * (_speed * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Sets the target to the given transform to the given collider's transform.
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        
        // With no target yet, any player entering the wide trigger becomes the target.
        if (_target == null)
        {
            SetTarget(other.transform);
            _screamAudioSource.clip = PickRandomScream();
            _screamAudioSource.pitch = Random.Range(_minScreamPitch, _maxScreamPitch);
            _screamAudioSource.volume = Random.Range(_minScreamVolume, _maxScreamVolume);
            _screamAudioSource.Play();
        }
        else
        {
            // Once a target is set, other player-tagged colliders are ignored.
            if (other.transform != _target)
            {
                return;
            }

            // The target is cleared before the kill so the ghost is idle with the wide radius
            // afterwards.
            ClearTarget();
            Player player = other.GetComponent<Player>();
            if (player != null)
            {
                GameManager.Instance.KillPlayer(player);
            }
        }
    }

    private AudioClip PickRandomScream()
    {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length -
        // 1.
        int index = Random.Range(0, _screams.Length);
        return _screams[index];
    }

    /// <summary>
    /// Red marks the idle detection radius and green marks the catching radius.
    /// </summary>
    void OnDrawGizmos()
    {
        Vector3 position = transform.position;
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(position, _idleTriggerRadius);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(position, _catchingTriggerRadius);
    }
}
