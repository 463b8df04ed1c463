using UnityEngine;

/// <summary>
/// Base class for all interactable objects in the game.
/// </summary>
public abstract class Interactable : MonoBehaviour
{
    /// <summary>
    /// The renderer the renders the "press" text.
    /// </summary>
    public SpriteRenderer PressText;

    /// <summary>
    /// This method is called when the <see cref="Interactable"/> is asked
    /// to be interacted with, caused by the <see cref="Player"/>.
    /// </summary>
    /// <returns>True when the interaction succeeds.</returns>
    public abstract bool Interact();

    /// <summary>
    /// If the object that entered is the player, render the "press" text and register
    /// the interactable to the player.
    /// </summary>
    /// <param name="other">Collider of the player</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.gameObject.CompareTag("Player"))
        {
            return;
        }

        // The prompt is shown even if the player ignores the registration during an interaction
        // loop.
        PressText.enabled = true;
        other.gameObject.GetComponent<Player>().RegisterInteractable(this);
    }

    /// <summary>
    /// If the object that left is the player, hide the "press" text and un-register
    /// the interactable to the player.
    /// </summary>
    /// <param name="other">Collider of the player</param>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.gameObject.CompareTag("Player"))
        {
            return;
        }

        PressText.enabled = false;
        // If the object is destroyed while the player is inside, this exit callback may never run,
        // so Player removes it on a true result instead.
        other.gameObject.GetComponent<Player>().UnregisterInteractable(this);
    }
}
