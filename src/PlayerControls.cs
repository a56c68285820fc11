using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions: WASD movement, Left Shift sprint, R reload and the left mouse button
/// to shoot.
/// </summary>
public class PlayerControls
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable()
    {
        Player.Enable();
    }

    public void Disable()
    {
        Player.Disable();
    }

    public class PlayerActions
    {
        public InputAction Movement { get; } = new InputAction("Movement", InputActionType.Value);
        public InputAction Sprint { get; } = new InputAction("Sprint", InputActionType.Button, "<Keyboard>/leftShift");
        public InputAction Reload { get; } = new InputAction("Reload", InputActionType.Button, "<Keyboard>/r");
        public InputAction Shoot { get; } = new InputAction("Shoot", InputActionType.Button, "<Mouse>/leftButton");

        public PlayerActions()
        {
            Movement.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
        }

        public void Enable()
        {
            Movement.Enable();
            Sprint.Enable();
            Reload.Enable();
            Shoot.Enable();
        }

        public void Disable()
        {
            Movement.Disable();
            Sprint.Disable();
            Reload.Disable();
            Shoot.Disable();
        }
    }
}
