// Stand-in for the Unity engine's 2D physics: rigidbodies move by their velocity each frame, box
// and circle colliders report overlaps as trigger or collision messages, and overlap queries
// answer by layer mask. Nothing is pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The layer names the host declares (Unity reads them from the project's settings); user
        // layers start at 8.
        internal static string[] names = new string[0];

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>
        /// Of Unity's built-in layer names only Default is known here; Ignore Raycast, Water or UI
        /// give -1 in this stub unless listed in names (and then map to 8 and up), where Unity
        /// returns 2, 4 and 5.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (name == "Default") return 0;
            var index = Array.IndexOf(names, name);
            return index < 0 ? -1 : index + 8;
        }

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var name in layerNames)
            {
                var layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    /// <summary>
    /// Bodies in this stub only drift by velocity and angularVelocity: no gravity, drag or mass
    /// acts and isKinematic changes nothing, whereas Unity pulls a non-kinematic body down by
    /// gravity.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal Vector2 Center { get { return transform.position; } }
        internal float Angle { get { return transform.rotation.eulerAngles.z * Mathf.Deg2Rad; } }

        // The point of this collider nearest to p.
        internal abstract Vector2 ClosestPoint(Vector2 p);

        // The point of this collider's edge nearest to p, where a collision touches.
        internal abstract Vector2 SurfacePoint(Vector2 p);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Vector2 HalfSize
        {
            get
            {
                var scale = transform.lossyScale;
                return new Vector2(Mathf.Abs(size.x * scale.x) / 2, Mathf.Abs(size.y * scale.y) / 2);
            }
        }

        public Bounds bounds
        {
            get
            {
                var h = HalfSize;
                float c = Mathf.Abs(Mathf.Cos(Angle)), s = Mathf.Abs(Mathf.Sin(Angle));
                return new Bounds(Center, new Vector3(2 * (c * h.x + s * h.y), 2 * (s * h.x + c * h.y), 0));
            }
        }

        internal override Vector2 ClosestPoint(Vector2 p)
        {
            var local = Physics2D.Rotate(p - Center, -Angle);
            var h = HalfSize;
            local = new Vector2(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y));
            return Center + Physics2D.Rotate(local, Angle);
        }

        internal override Vector2 SurfacePoint(Vector2 p)
        {
            var local = Physics2D.Rotate(ClosestPoint(p) - Center, -Angle);
            var h = HalfSize;
            if (h.x - Mathf.Abs(local.x) < h.y - Mathf.Abs(local.y)) local.x = Mathf.Sign(local.x) * h.x;
            else local.y = Mathf.Sign(local.y) * h.y;
            return Center + Physics2D.Rotate(local, Angle);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                var scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }

        internal override Vector2 ClosestPoint(Vector2 p)
        {
            var offset = p - Center;
            return offset.magnitude <= WorldRadius ? p : Center + offset.normalized * WorldRadius;
        }

        internal override Vector2 SurfacePoint(Vector2 p) { return Center + (p - Center).normalized * WorldRadius; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<int> ignored = new HashSet<int>();
        internal static readonly Dictionary<Tuple<Collider2D, Collider2D>, bool> contacts = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            foreach (var key in new[] { layer1 * 32 + layer2, layer2 * 32 + layer1 })
                if (ignore) ignored.Add(key);
                else ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains(layer1 * 32 + layer2); }

        internal static Vector2 Rotate(Vector2 v, float radians)
        {
            float c = Mathf.Cos(radians), s = Mathf.Sin(radians);
            return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
        }

        static IEnumerable<Collider2D> Colliders()
        {
            return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled);
        }

        // Moves the bodies, then sends enter, stay and exit messages for the pairs that overlap.
        internal static void Simulate(float deltaTime)
        {
            foreach (var body in Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody2D>()).ToList())
            {
                body.transform.position += (Vector3)(body.velocity * deltaTime);
                if (body.angularVelocity != 0)
                    body.transform.rotation = Quaternion.Euler(0, 0, body.transform.rotation.eulerAngles.z + body.angularVelocity * deltaTime);
            }

            var colliders = Colliders().ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<Tuple<Collider2D, Collider2D>, bool>();
            for (var i = 0; i < colliders.Count; i++)
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any pair with at least one body, kinematic or not, gets collision messages
                    // here; Unity sends only trigger messages between two kinematic bodies or
                    // between a kinematic body and a collider with no body.
                    if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j]) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || !Overlap(a, b)) continue;
                    now[Tuple.Create(a, b)] = a.isTrigger || b.isTrigger;
                }

            foreach (var pair in now)
                Report(pair.Key.Item1, pair.Key.Item2, pair.Value, contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in contacts.Where(p => !now.ContainsKey(p.Key)).ToList())
                Report(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
            contacts.Clear();
            foreach (var pair in now) contacts[pair.Key] = pair.Value;
        }

        static void Report(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            foreach (var side in new[] { Tuple.Create(a, b), Tuple.Create(b, a) })
            {
                if (side.Item1.destroyed || side.Item2.destroyed) continue;
                if (trigger)
                {
                    side.Item1.SendMessage("OnTrigger" + phase + "2D", side.Item2);
                    continue;
                }
                var point = side.Item2.SurfacePoint(side.Item1.Center);
                var collision = new Collision2D { collider = side.Item2, contacts = new[] { new ContactPoint2D { point = point } } };
                side.Item1.SendMessage("OnCollision" + phase + "2D", collision);
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            var circleA = a as CircleCollider2D;
            var circleB = b as CircleCollider2D;
            if (circleA != null && circleB != null)
                return (a.Center - b.Center).magnitude < circleA.WorldRadius + circleB.WorldRadius;
            if (circleA != null) return (b.ClosestPoint(a.Center) - a.Center).magnitude < circleA.WorldRadius;
            if (circleB != null) return (a.ClosestPoint(b.Center) - b.Center).magnitude < circleB.WorldRadius;
            var boxA = (BoxCollider2D)a;
            var boxB = (BoxCollider2D)b;
            return BoxesOverlap(a.Center, boxA.HalfSize, a.Angle, b.Center, boxB.HalfSize, b.Angle);
        }

        // Separating axis test for two rotated rectangles.
        static bool BoxesOverlap(Vector2 centerA, Vector2 halfA, float angleA, Vector2 centerB, Vector2 halfB, float angleB)
        {
            var axes = new[] { Rotate(Vector2.right, angleA), Rotate(Vector2.up, angleA), Rotate(Vector2.right, angleB), Rotate(Vector2.up, angleB) };
            var d = centerB - centerA;
            foreach (var axis in axes)
            {
                var ra = halfA.x * Mathf.Abs(Vector2.Dot(Rotate(Vector2.right, angleA), axis)) + halfA.y * Mathf.Abs(Vector2.Dot(Rotate(Vector2.up, angleA), axis));
                var rb = halfB.x * Mathf.Abs(Vector2.Dot(Rotate(Vector2.right, angleB), axis)) + halfB.y * Mathf.Abs(Vector2.Dot(Rotate(Vector2.up, angleB), axis));
                if (Mathf.Abs(Vector2.Dot(d, axis)) >= ra + rb) return false;
            }
            return true;
        }

        static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders().Where(c => InMask(c, layerMask) && (c.ClosestPoint(point) - point).magnitude <= radius).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = ~(1 << 2))
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            var found = OverlapCircleAll(point, radius, layerMask);
            var count = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, count);
            return count;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            var center = (pointA + pointB) / 2;
            var half = new Vector2(Mathf.Abs(pointA.x - pointB.x) / 2, Mathf.Abs(pointA.y - pointB.y) / 2);
            return Colliders().Where(c => InMask(c, layerMask) && (c is CircleCollider2D
                ? (new Vector2(Mathf.Clamp(c.Center.x, center.x - half.x, center.x + half.x), Mathf.Clamp(c.Center.y, center.y - half.y, center.y + half.y)) - c.Center).magnitude < ((CircleCollider2D)c).WorldRadius
                : BoxesOverlap(center, half, 0, c.Center, ((BoxCollider2D)c).HalfSize, c.Angle))).ToArray();
        }
    }
}
