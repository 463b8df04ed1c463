/*
 * Player movement and interaction. Update reads movement input into _movement, starts or stops the
 * looping walk sound, and feeds the animator. FixedUpdate turns _movement into velocity.
 * Interactables add and remove themselves through their triggers. Each Interact action tries every
 * registered interactable and drops those that return true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource))]
public class Player : MonoBehaviour
{
    [SerializeField] private float _speed = 200f;
    [SerializeField] private AudioClip _walkingSound;
    /// <summary>
    /// This field is public because Ghost reads it to pause its chase. GameManager and DialogBox
    /// toggle it through EnableInput and DisableInput.
    /// </summary>
    public bool inputEnabled = true;

    private Vector2 _movement;
    private Rigidbody2D _rigidbody;
    private Animator _animator;
    private bool _isInteracting;
    private List<Interactable> _interactables = new List<Interactable>();
    private AudioSource _audioSource;

    public void EnableInput()
    {
        inputEnabled = true;
    }

    public void DisableInput()
    {
        inputEnabled = false;
    }

    /// <summary>
    /// Registers an interactable, which enables it to be interacted with by the player.
    /// </summary>
    /// <param name="interactable">The interactable to register.</param>
    public void RegisterInteractable(Interactable interactable)
    {
        // While OnInteract walks the list, only that loop may change it; a registration during the
        // walk is dropped, not deferred.
        if (_isInteracting)
        {
            return;
        }

        _interactables.Add(interactable);
    }

    /// <summary>
    /// Unregisters an interactable, so it can no longer be interacted with by the player.
    /// </summary>
    /// <param name="interactable">The interactable to unregister.</param>
    public void UnregisterInteractable(Interactable interactable)
    {
        if (_isInteracting)
        {
            return;
        }

        _interactables.Remove(interactable);
    }

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _animator = GetComponent<Animator>();
    }

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.clip = _walkingSound;
        _audioSource.loop = true;
        // The subscription relies on GameManager.Awake having created InputMapping and is removed
        // again in OnDestroy.
        GameManager.Instance.InputMapping.Player.Interact.performed += OnInteract;
    }

    void OnDestroy()
    {
        GameManager.Instance.InputMapping.Player.Interact.performed -= OnInteract;
    }

    /// <summary>
    /// Run all code not regarding Physics.
    /// </summary>
    void Update()
    {
        // With input disabled the movement is zero, so the walk sound stops and FixedUpdate sets
        // zero velocity.
        _movement = inputEnabled ?
            GameManager.Instance.InputMapping.Player.Movement.ReadValue<Vector2>() :
            Vector2.zero;

        if (_movement.magnitude > Mathf.Epsilon)
        {
            if (!_audioSource.isPlaying)
            {
                _audioSource.Play();
            }
        }
        else
        {
            _audioSource.Stop();
        }

        _animator.SetFloat("Horizontal", _movement.x);
        _animator.SetFloat("Vertical", _movement.y);
        _animator.SetFloat("Speed", _movement.magnitude);

        // The last direction is only stored while moving, so the idle animation keeps facing the
        // last way walked.
        if (_movement.sqrMagnitude > Mathf.Epsilon)
        {
            _animator.SetFloat("LastHorizontal", _movement.x);
            _animator.SetFloat("LastVertical", _movement.y);
        }
    }

    /// <summary>
    /// Run all Physics code.
    /// </summary>
    void FixedUpdate()
    {
        // Normalizing keeps diagonal movement as fast as straight movement; 200 with a 0.02 step
        // gives 4 units per second.
        _rigidbody.velocity = _movement.normalized * (_speed * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Runs all interactable triggers while input is on.
    /// </summary>
    void OnInteract(InputAction.CallbackContext context)
    {
        if (!inputEnabled)
        {
            return;
        }

        _isInteracting = true;
        // Iterating backwards lets the loop remove the current entry without skipping the next
        // one.
        for (int i = _interactables.Count - 1; i >= 0; i--)
        {
            Interactable interactable = _interactables[i];
            if (interactable.Interact())
            {
                _interactables.Remove(interactable);
            }
        }

        _isInteracting = false;
    }
}
