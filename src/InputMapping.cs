/*
 * Builds the input actions in code rather than loading them. Property initializers create both
 * actions before the PlayerActions constructor body runs, and that body then gives Movement its
 * four W/A/S/D parts. Enable switches both actions on.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions: Player/Movement, a 2D vector from W/A/S/D, and Player/Interact on E.
/// </summary>
public class InputMapping
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable()
    {
        Player.Movement.Enable();
        Player.Interact.Enable();
    }

    public class PlayerActions
    {
        public PlayerActions()
        {
            Movement.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
        }

        public InputAction Movement { get; } = new InputAction("Movement", InputActionType.Value);

        public InputAction Interact { get; } = new InputAction("Interact", InputActionType.Button, "<Keyboard>/e");
    }
}
