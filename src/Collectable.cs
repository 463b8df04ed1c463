using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An <see cref="Interactable"/> that the <see cref="Player"/> can pick up.
/// </summary>
[RequireComponent(typeof(CircleCollider2D), typeof(AudioSource))]
public class Collectable : Interactable
{
    /// <summary>
    /// Item to collect.
    /// </summary>
    [SerializeField]
    private Item _item;

    /// <summary>
    /// SFX to play when collected.
    /// </summary>
    [SerializeField]
    private AudioClip _collectedSfx;

    /// <summary>
    /// Event to run when collected.
    /// </summary>
    [SerializeField]
    private UnityEvent _onItemCollected;
    
    private AudioSource _audioSource;

    /// <summary>
    /// Sets collider to trigger only.
    /// Sets SFX.
    /// </summary>
    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.clip = _collectedSfx;
        
        // Forced to be a trigger so the player passes through and the Interactable enter and exit
        // callbacks fire.
        GetComponent<CircleCollider2D>().isTrigger = true;
    }

    /// <summary>
    /// Adds the item to the player's inventory, calls the ScriptableObject's interact
    /// method, runs the event for when it's collected, plays the music and destroys
    /// the object.
    /// </summary>
    /// <returns>Always returns true</returns>
    public override bool Interact()
    {
        GameManager.Instance.AddItem(_item);
        _item.Interact();
        // The event is raised before the object is destroyed, so listeners still see the
        // collectable.
        _onItemCollected?.Invoke();
        // The clip plays on an object of its own, so destroying this one does not cut it off.
        AudioSource.PlayClipAtPoint(_collectedSfx, transform.position);
        Destroy(gameObject);
        // Returning true makes the Player drop this interactable from its list.
        return true;
    }
}
