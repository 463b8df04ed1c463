using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Shows one message at a time and blocks player movement while it is visible; the interact action
/// closes it.
/// </summary>
public class DialogBox : MonoBehaviour
{
    public Player Player;

    /// <summary>
    /// The backdrop of the display prompt.
    /// </summary>
    public GameObject DialogHolder;

    /// <summary>
    /// The text box to display text in.
    /// </summary>
    public Text Dialog;

    /// <summary>
    /// Activates the dialog on start and disables player input.
    /// </summary>
    void Start()
    {
        gameObject.SetActive(true);
        Player.DisableInput();
        // The handler is never removed here, so it stays on the shared input mapping for the
        // lifetime of that mapping.
        GameManager.Instance.InputMapping.Player.Interact.performed += OnInteract;
    }

    /// <summary>
    /// Hide dialog text when interact button is pushed.
    /// </summary>
    private void OnInteract(InputAction.CallbackContext obj)
    {
        // Interact presses arrive even with no dialog open, so this guard keeps them from
        // re-enabling input the ghost or a room change disabled.
        if (!DialogHolder.activeSelf)
        {
            return;
        }

        DialogHolder.GetComponent<Image>().enabled = false;
        Dialog.enabled = false;
        DialogHolder.SetActive(false);
        Player.EnableInput();
    }

    /// <summary>
    /// Shows the given text the the user.
    /// </summary>
    /// <param name="text">The text the show.</param>
    public void ShowText(string text)
    {
        Dialog.text = text;
        DialogHolder.GetComponent<Image>().enabled = true;
        Dialog.enabled = true;
        DialogHolder.SetActive(true);
        Player.DisableInput();
    }
}
