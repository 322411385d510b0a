using UnityEngine;

/// <summary>
/// Keeps this object at target.position + offset, keeping its own z. A smooth of 0 sticks exactly;
/// otherwise it catches up over about smooth seconds.
/// </summary>
public class Follow : MonoBehavclops {

    public Transform target;
    public Vector3 offset;
    public float smooth;

    public void LateUpdate() {
        if (target == null)
            return;

        Vector3 goal = target.position + offset;
        goal.z = Position.z;

        if (smooth <= 0) {
            Position = goal;
        } else {
            Position = Vector3.Lerp(Position, goal, Mathf.Min(Time.deltaTime / smooth, 1.0f));
        }
    }
}
