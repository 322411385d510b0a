/*
 * Turns mouse or touch drags into a movement direction for the game's player. Positions are scaled
 * so the screen height spans 40 units. Each drag frame turns movement since the last position into
 * a velocity, smooths the player's current direction toward it and writes it back. A press raises
 * OnDown and resets the reference position.
 */
using UnityEngine;

public class TouchInput : MonoBehavclops {
    public event System.Action OnDown;
    public float dashThreshold;
    public Vector2 direction;
    public float directionSmooth = 0.1f;
    public float directionAttenuation = 0.6f;

    private float _xDirectionSmoothVelocity;
    private float _yDirectionSmoothVelocity;
    private Vector2 _lastMousePosition;
    private float _unitsPerPixel;

    private float smoothedInput;

    public void Start() {
        // This is set only in Start, so positions read before Start are scaled by zero. For
        // example, an 800 px screen gives 0.05 units per pixel.
        _unitsPerPixel = 40 / (float)Screen.height;
    }

    public void OnMouseDown() {
        if (OnDown != null) {
            OnDown();
        }

        _lastMousePosition = GetMousePosition();
    }

    public void OnMouseDrag() {
        var mousePosition = GetMousePosition();
        // Per-second velocity, so a 10-unit move over 0.02 s with attenuation 0.6 gives 300.
        var input = (mousePosition - _lastMousePosition) * directionAttenuation / Time.deltaTime;

        // Moving average that keeps 90% of the previous speed each drag frame.
        smoothedInput = 0.9f * smoothedInput + 0.1f * input.magnitude;

        // Smoothing starts from the player's current direction, and the damping velocities carry
        // over between frames in the fields.
        direction = Game.Instance.player.Direction;
        direction.x = Mathf.SmoothDamp(direction.x, input.x, ref _xDirectionSmoothVelocity, directionSmooth);
        direction.y = Mathf.SmoothDamp(direction.y, input.y, ref _yDirectionSmoothVelocity, directionSmooth);

        Game.Instance.player.Direction = direction;

        _lastMousePosition = mousePosition;
    }

    private Vector2 GetMousePosition() {
        return Input.mousePosition * _unitsPerPixel;
    }
}
