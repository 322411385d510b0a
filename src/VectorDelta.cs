/*
 * Precomputes, once at construction, the offset from one position to another, with its unit
 * direction, length and heading.
 */
using UnityEngine;

/// <summary>
/// Helper struct that will calculate direction, distance, etc. given a position to and from.
/// </summary>
public struct VectorDelta
{
    private Vector3 _fromPos;
    private Vector3 _toPos;
    
    public Vector3 delta;
    public Vector3 direction;
    public float magnitude;
    public float angle;
    
    public VectorDelta(Transform fromTransform, Transform toTransform)
    {
        _fromPos = fromTransform.position;
        _toPos = toTransform.position;
        
        delta = _toPos - _fromPos;
        direction = delta.normalized;
        magnitude = delta.magnitude;
        // Heading in radians within the XZ plane, measured from +X toward +Z. Direction (0,0,1)
        // gives π/2. With equal points, every value is zero.
        angle = Mathf.Atan2(direction.z, direction.x);
    }
    
    public VectorDelta(Vector3 fromPos, Vector3 toPos)
    {
        _fromPos = fromPos;
        _toPos = toPos;
        
        delta = _toPos - _fromPos;
        direction = delta.normalized;
        magnitude = delta.magnitude;
        angle = Mathf.Atan2(direction.z, direction.x);
    }
}
