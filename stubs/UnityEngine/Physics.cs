// Stand-in for the Unity engine (not served by any registry): plain 2D physics of axis-aligned
// boxes, and 3D ray casts against boxes, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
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
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal bool Live => enabled && !_destroyed && gameObject.activeInHierarchy && !gameObject.IsPrefab;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        /// <summary>Takes the transform's position and scale; a negative scale mirrors the offset only.</summary>
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var center = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
                // Axis-aligned only: the transform's rotation is ignored and the depth is zero,
                // whereas Unity's BoxCollider2D turns with its transform.
                return new Bounds(center, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        private const float Gravity = -9.81f;
        private const float Skin = 1e-4f;
        private const float Contact = 0.01f;
        internal static readonly List<Collider2D> Colliders = new List<Collider2D>();
        private static readonly HashSet<(Collider2D, Collider2D)> Ignored = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            Colliders.Clear(); Ignored.Clear(); _contacts.Clear();
        }

        private static IEnumerable<Collider2D> Live => Colliders.Where(c => c.Live).ToList();

        public static void IgnoreCollision(Collider2D a, Collider2D b)
        {
            // Always ignores the pair; Unity's IgnoreCollision takes a third argument that can
            // restore it.
            Ignored.Add((a, b));
            Ignored.Add((b, a));
        }

        /// <summary>The nearest collider on the mask that the segment crosses; a start inside a collider hits it.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = -1)
        {
            // The default mask of -1 takes every layer, Ignore Raycast included; Unity's default
            // for Linecast and OverlapCircle leaves that layer out.
            var best = new RaycastHit2D();
            var bestT = float.MaxValue;
            foreach (var c in Live.Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                if (Segment(c.bounds, start, end, out var t) && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D { collider = c, point = (Vector2)(start + (end - start) * t) };
                }
            }
            return best;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1) =>
            Live.FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && CircleHits(c.bounds, point, radius));

        private static bool CircleHits(Bounds b, Vector2 p, float r)
        {
            var dx = p.x - Mathf.Clamp(p.x, b.min.x, b.max.x);
            var dy = p.y - Mathf.Clamp(p.y, b.min.y, b.max.y);
            return dx * dx + dy * dy <= r * r;
        }

        private static bool Segment(Bounds b, Vector2 from, Vector2 to, out float t)
        {
            float tMin = 0, tMax = 1;
            t = 0;
            var d = to - from;
            for (var axis = 0; axis < 2; axis++)
            {
                var o = axis == 0 ? from.x : from.y;
                var dir = axis == 0 ? d.x : d.y;
                var min = axis == 0 ? b.min.x : b.min.y;
                var max = axis == 0 ? b.max.x : b.max.y;
                if (Math.Abs(dir) < 1e-9f)
                {
                    if (o < min || o > max) return false;
                    continue;
                }
                var t1 = (min - o) / dir;
                var t2 = (max - o) / dir;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return false;
            }
            t = tMin;
            return true;
        }

        private static bool Overlap(Bounds a, Bounds b, float margin) =>
            a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;

        /// <summary>How far a reaches into b along the axis it would leave by most easily.</summary>
        private static float Depth(Bounds a, Bounds b) =>
            Math.Min(Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x), Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y));

        private static bool Ignores(Collider2D a, Collider2D b) => Ignored.Contains((a, b));

        /// <summary>In four substeps, so a fast body meets a thin trigger before it lands: gravity moves dynamic bodies,
        /// solid colliders of other objects stop them, then the contact messages go out.</summary>
        internal static void Step(float dt)
        {
            for (var i = 0; i < 4; i++) Substep(dt / 4);
        }

        private static void Substep(float dt)
        {
            foreach (var body in Live.Select(c => c.attachedRigidbody).Where(b => b != null).Distinct().ToList())
            {
                body.velocity = new Vector2(body.velocity.x, body.velocity.y + Gravity * body.gravityScale * dt);
                var own = Live.Where(c => !c.isTrigger && c.attachedRigidbody == body).ToList();
                var solids = Live.Where(c => !c.isTrigger && c.attachedRigidbody != body).ToList();
                body.velocity = new Vector2(Move(body, own, solids, new Vector3(body.velocity.x * dt, 0)) ? 0 : body.velocity.x, body.velocity.y);
                body.velocity = new Vector2(body.velocity.x, Move(body, own, solids, new Vector3(0, body.velocity.y * dt)) ? 0 : body.velocity.y);
            }
            SendContacts();
        }

        private static bool Move(Rigidbody2D body, List<Collider2D> own, List<Collider2D> solids, Vector3 delta)
        {
            var blocked = false;
            foreach (var c in own)
            {
                var from = c.bounds;
                foreach (var s in solids.Where(s => !Ignores(c, s)))
                {
                    var other = s.bounds;
                    var to = new Bounds(from.center + delta, from.size);
                    if (!Overlap(to, other, -Skin)) continue;
                    // A solid that moved into the body lets it move out, not deeper in.
                    if (Overlap(from, other, -Skin) && Depth(to, other) <= Depth(from, other)) continue;
                    blocked = true;
                    if (delta.x > 0) delta.x = Math.Max(0, other.min.x - from.max.x);
                    if (delta.x < 0) delta.x = Math.Min(0, other.max.x - from.min.x);
                    if (delta.y > 0) delta.y = Math.Max(0, other.min.y - from.max.y);
                    if (delta.y < 0) delta.y = Math.Min(0, other.max.y - from.min.y);
                }
            }
            body.transform.position += delta;
            return blocked;
        }

        private static void SendContacts()
        {
            var live = Live;
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in live.Where(c => c.attachedRigidbody != null))
            {
                foreach (var b in live.Where(b => b != a && b.attachedRigidbody != a.attachedRigidbody && !Ignores(a, b)))
                {
                    var trigger = a.isTrigger || b.isTrigger;
                    if (!Overlap(a.bounds, b.bounds, trigger ? -Skin : Contact)) continue;
                    var key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    now.Add(key);
                }
            }
            foreach (var (a, b) in _contacts.Where(p => !now.Contains(p)).ToList()) Notify(a, b, "Exit");
            foreach (var (a, b) in now) Notify(a, b, _contacts.Contains((a, b)) ? "Stay" : "Enter");
            _contacts = now;
        }

        private static void Notify(Collider2D a, Collider2D b, string phase)
        {
            var trigger = a.isTrigger || b.isTrigger;
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        private static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self._destroyed || !self.gameObject.activeInHierarchy) return;
            var message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            object argument = trigger ? other : new Collision2D { collider = other };
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var b in targets.SelectMany(g => g._components).OfType<MonoBehaviour>().ToList()) Engine.Send(b, message, argument);
        }
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near and far planes of an orthographic camera that looks along +z.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            // Uses only the camera's position and orthographic size, ignoring its rotation and the
            // orthographic flag; Unity builds the planes from the camera's real projection and
            // orientation.
            var c = camera.transform.position;
            var h = camera.orthographicSize;
            var w = h * camera.aspect;
            return new[]
            {
                new Plane(Vector3.right, -(c.x - w)), new Plane(Vector3.left, c.x + w),
                new Plane(Vector3.up, -(c.y - h)), new Plane(Vector3.down, c.y + h),
                new Plane(Vector3.forward, -(c.z + camera.nearClipPlane)), new Plane(-Vector3.forward, c.z + camera.farClipPlane),
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) => planes.All(p =>
        {
            var n = p.normal;
            var corner = new Vector3(n.x >= 0 ? bounds.max.x : bounds.min.x, n.y >= 0 ? bounds.max.y : bounds.min.y, n.z >= 0 ? bounds.max.z : bounds.min.z);
            return p.GetDistanceToPoint(corner) >= 0;
        });
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest 3D box collider on the mask that the ray reaches within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var best = float.MaxValue;
            direction = direction.normalized;
            foreach (var box in Engine.LiveObjects().Where(g => (layerMask & 1 << g.layer) != 0).SelectMany(g => g._components.OfType<BoxCollider>()))
            {
                var s = box.transform.lossyScale;
                var center = box.transform.position + Vector3.Scale(s, box.center);
                var half = Vector3.Scale(s, box.size) / 2;
                // Starting tMin at 0 makes a ray whose origin lies inside a box hit it at the
                // origin, while Unity's Physics.Raycast does not detect colliders that contain the
                // origin; boxes are axis-aligned here, with rotation ignored.
                float tMin = 0, tMax = maxDistance;
                var hit = true;
                for (var axis = 0; axis < 3 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float d = axis == 0 ? direction.x : axis == 1 ? direction.y : direction.z;
                    float c = axis == 0 ? center.x : axis == 1 ? center.y : center.z;
                    float e = Math.Abs(axis == 0 ? half.x : axis == 1 ? half.y : half.z);
                    if (Math.Abs(d) < 1e-9f) { hit = o >= c - e && o <= c + e; continue; }
                    var t1 = (c - e - o) / d;
                    var t2 = (c + e - o) / d;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                    hit = tMin <= tMax;
                }
                if (hit && tMin < best)
                {
                    best = tMin;
                    hitInfo = new RaycastHit { point = origin + direction * tMin, transform = box.transform };
                }
            }
            return best < float.MaxValue;
        }
    }
}
