// Stand-in for the Unity engine's cameras and physics (UnityEngine): an orthographic camera, boxes
// for colliders, 2D bodies under gravity with trigger and collision messages, and the raycasts the
// game's scripts make. Not Unity's code: axis-aligned boxes only, rotation ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Looks along z; screen pixels map to world x and y.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main {
            get {
                foreach (var g in Engine.Objects) {
                    var camera = g.GetComponent<Camera>();
                    if (camera != null && g.tag == "MainCamera" && g.activeInHierarchy) return camera;
                }
                return null;
            }
        }

        float UnitsPerPixel {
            get { return 2 * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            var p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * UnitsPerPixel, p.y + (position.y - Screen.height / 2f) * UnitsPerPixel, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            var p = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - p.x) / UnitsPerPixel, Screen.height / 2f + (position.y - p.y) / UnitsPerPixel, position.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 position) {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
        }
    }

    /// <summary>
    /// A 3D box of the given size around its object's position.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box on a layer in the mask that the ray meets within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (var g in Engine.Objects) {
                if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (var c in g.components.OfType<Collider>()) {
                    // Enter starts near at 0, so a ray whose origin lies inside a box hits it at
                    // distance 0 here, unlike Unity, whose raycasts ignore colliders that contain
                    // the origin.
                    if (Enter(ray, g.transform.position, c.size, out float t) && t <= best) {
                        best = t;
                        hitInfo.collider = c;
                    }
                }
            }
            return hitInfo.collider != null;
        }

        static bool Enter(Ray ray, Vector3 center, Vector3 size, out float enter) {
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x - center.x, ray.origin.y - center.y, ray.origin.z - center.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] h = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++) {
                if (Math.Abs(d[i]) < 1e-9f) {
                    if (Math.Abs(o[i]) > h[i]) near = float.MaxValue;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            enter = near;
            return near <= far;
        }
    }

    /// <summary>
    /// A 2D box of the given size around its object's x and y; z is ignored.
    /// </summary>
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;
        internal Vector2 force;

        /// <summary>
        /// The force acts over the next physics step.
        /// </summary>
        public void AddForce(Vector2 force) {
            this.force += force;
        }
    }

    public struct ContactPoint2D
    {
        /// <summary>
        /// Points from the other body toward the one that receives the contact.
        /// </summary>
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform {
            // With no hit, collider is null and this throws in this stub, unlike Unity, which
            // gives null.
            get { return collider.transform; }
        }

        public static implicit operator bool(RaycastHit2D hit) {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        static Dictionary<(Collider2D, Collider2D), Vector2> touching = new Dictionary<(Collider2D, Collider2D), Vector2>();

        /// <summary>
        /// With a zero direction: the collider under the point, nearest the camera first.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
            // The direction is never read in this stub. Any direction finds only the colliders
            // that contain origin, unlike Unity, which casts along a nonzero direction.
            var hit = new RaycastHit2D();
            foreach (var c in Colliders()) {
                var p = c.transform.position;
                if (Math.Abs(origin.x - p.x) <= c.size.x / 2 && Math.Abs(origin.y - p.y) <= c.size.y / 2
                    && (hit.collider == null || p.z < hit.collider.transform.position.z)) hit.collider = c;
            }
            return hit;
        }

        static List<Collider2D> Colliders() {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).OrderBy(c => c.id).ToList();
        }

        internal static void Clear() {
            touching.Clear();
        }

        /// <summary>
        /// Moves the bodies, pushes a body out of a solid collider without a body, and sends the
        /// trigger and collision messages of the pairs that touch and of those that parted.
        /// </summary>
        internal static void Step(float dt) {
            foreach (var g in Engine.Objects.ToArray()) {
                var rb = g.GetComponent<Rigidbody2D>();
                if (rb == null || !g.activeInHierarchy) continue;
                rb.velocity += (new Vector2(0, -9.81f * rb.gravityScale) + rb.force / rb.mass) * dt;
                rb.force = Vector2.zero;
                g.transform.position += (Vector3)(rb.velocity * dt);
            }
            var now = new Dictionary<(Collider2D, Collider2D), Vector2>();
            var colliders = Colliders();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.GetComponent<Rigidbody2D>(), rb = b.GetComponent<Rigidbody2D>();
                    if (a.gameObject == b.gameObject || (ra == null && rb == null)) continue;
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    float ox = (a.size.x + b.size.x) / 2 - Math.Abs(pa.x - pb.x);
                    float oy = (a.size.y + b.size.y) / 2 - Math.Abs(pa.y - pb.y);
                    if (ox <= 0 || oy <= 0) continue;
                    var normal = ox < oy ? new Vector2(pa.x < pb.x ? -1 : 1, 0) : new Vector2(0, pa.y < pb.y ? -1 : 1);
                    // Only a body touching a collider without a body is pushed out. Two
                    // overlapping bodies stay overlapped and just get messages here, unlike Unity,
                    // which separates them.
                    if (!a.isTrigger && !b.isTrigger) {
                        if (rb == null) Push(ra, normal, Math.Min(ox, oy));
                        else if (ra == null) Push(rb, -normal, Math.Min(ox, oy));
                    }
                    now[(a, b)] = normal;
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now) {
                var (a, b) = pair.Key;
                if (a.isTrigger || b.isTrigger) {
                    // Triggers get only OnTriggerEnter2D in this stub, never OnTriggerStay2D or
                    // OnTriggerExit2D, which Unity sends while they overlap and when they part.
                    if (before.ContainsKey(pair.Key)) continue;
                    Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
                } else {
                    string message = before.ContainsKey(pair.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                    Collide(a, b, message, pair.Value);
                    Collide(b, a, message, -pair.Value);
                }
            }
            foreach (var pair in before) {
                var (a, b) = pair.Key;
                if (now.ContainsKey(pair.Key) || a.isTrigger || b.isTrigger) continue;
                Collide(a, b, "OnCollisionExit2D", null);
                Collide(b, a, "OnCollisionExit2D", null);
            }
        }

        static void Push(Rigidbody2D body, Vector2 normal, float depth) {
            body.transform.position += (Vector3)(normal * depth);
            float into = Vector2.Dot(body.velocity, normal);
            if (into < 0) body.velocity -= normal * into;
        }

        static void Collide(Collider2D receiver, Collider2D other, string message, Vector2? normal) {
            if (!receiver || !receiver.gameObject.activeInHierarchy) return;
            var contacts = normal == null ? new ContactPoint2D[0] : new[] { new ContactPoint2D { normal = normal.Value } };
            Engine.SendAll(receiver.gameObject, message, new Collision2D { gameObject = other.gameObject, contacts = contacts });
        }
    }
}
