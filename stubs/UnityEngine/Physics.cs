// Stand-in for the engine's physics (UnityEngine), kept plain: every collider counts as a sphere,
// triggers report enter and exit once a fixed step between colliders of different objects of which
// one moves (a rigidbody or a character controller), rigidbodies fall onto the ground plane y = 0,
// character controllers move where they are told but slide along another solid collider they meet
// (the part of the motion toward its centre, on the ground plane, left out), and rays hit spheres or
// the ground.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Physics.Step runs once a fixed step over the live colliders. It first advances each distinct
    /// rigidbody, then finds the touching trigger pairs and sends every OnTriggerExit before any
    /// OnTriggerEnter, keeping the pairs in s_Touching for the next step. CharacterController.Move
    /// asks Blocking about the colliders the host reports as live. ForceMode has only Impulse here,
    /// unlike Unity's four modes.
    /// </summary>
    public enum ForceMode { Impulse }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        protected virtual float LocalRadius => 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        // A collider moves with a rigidbody or a character controller on its object or above it.
        internal bool IsDynamic
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent(typeof(Rigidbody)) != null || t.GetComponent(typeof(CharacterController)) != null) return true;
                return false;
            }
        }

        internal bool DetectsCollisions
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (t.GetComponent(typeof(Rigidbody)) is Rigidbody rb && !rb.detectCollisions) return false;
                    if (t.GetComponent(typeof(CharacterController)) is CharacterController cc && !cc.detectCollisions) return false;
                }
                return true;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        protected override float LocalRadius => radius;
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public bool detectCollisions = true;
        public Vector3 velocity { get; private set; }
        protected override float LocalRadius => radius;

        /// <summary>
        /// Returns nothing and sends no OnControllerColliderHit, unlike Unity, whose Move returns
        /// CollisionFlags and sends that message when it hits a collider.
        /// </summary>
        public void Move(Vector3 motion)
        {
            motion = Step(motion);
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
        }

        /// <summary>
        /// Always returns true and adds no gravity, unlike Unity, which applies gravity and returns
        /// whether the controller is grounded.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            speed.y = 0;
            Move(speed * Time.deltaTime);
            return true;
        }

        // A move that would bring it closer into another solid collider keeps only its part along that
        // collider, and is made when that part is free; it gives the motion made.
        Vector3 Step(Vector3 motion)
        {
            Collider wall = detectCollisions ? Physics.Blocking(this, motion) : null;
            if (wall != null)
            {
                Vector3 toWall = wall.WorldCenter - WorldCenter;
                toWall.y = 0;
                toWall = toWall.normalized;
                motion -= toWall * Vector3.Dot(motion, toWall);
                if (Physics.Blocking(this, motion) != null) return Vector3.zero;
            }
            transform.position += motion;
            return motion;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            Vector3 p = transform.position + velocity * dt;
            if (p.y <= 0 && velocity.y <= 0) { p.y = 0; velocity = Vector3.zero; }
            transform.position = p;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> s_Ignored = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { s_Ignored.Clear(); s_Touching.Clear(); }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (a == null || b == null) return;
            if (ignore) { s_Ignored.Add((a, b)); s_Ignored.Add((b, a)); }
            else { s_Ignored.Remove((a, b)); s_Ignored.Remove((b, a)); }
        }

        internal static void Step(List<Collider> colliders, float dt)
        {
            var bodies = new List<Rigidbody>();
            foreach (Collider c in colliders)
                if (c.GetComponent(typeof(Rigidbody)) is Rigidbody rb && !bodies.Contains(rb)) bodies.Add(rb);
            foreach (Rigidbody rb in bodies) rb.Step(dt);

            var live = colliders.FindAll(c => c.DetectsCollisions);
            var liveSet = new HashSet<Collider>(live);
            var dynamic = new HashSet<Collider>(live.FindAll(c => c.IsDynamic));
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.transform.root == b.transform.root || s_Ignored.Contains((a, b))) continue;
                    if (!dynamic.Contains(a) && !dynamic.Contains(b)) continue;
                    if ((a.WorldCenter - b.WorldCenter).magnitude <= a.WorldRadius + b.WorldRadius) now.Add((a, b));
                }
            var exits = new List<(Collider, Collider)>();
            foreach (var pair in s_Touching)
                if (!now.Contains(pair) && liveSet.Contains(pair.Item1) && liveSet.Contains(pair.Item2)) exits.Add(pair);
            var enters = new List<(Collider, Collider)>();
            foreach (var pair in now) if (!s_Touching.Contains(pair)) enters.Add(pair);
            s_Touching.Clear();
            s_Touching.UnionWith(now);
            foreach (var (a, b) in exits)
            {
                EngineHost.SendTrigger(a.gameObject, "OnTriggerExit", b);
                EngineHost.SendTrigger(b.gameObject, "OnTriggerExit", a);
            }
            foreach (var (a, b) in enters)
            {
                EngineHost.SendTrigger(a.gameObject, "OnTriggerEnter", b);
                EngineHost.SendTrigger(b.gameObject, "OnTriggerEnter", a);
            }
        }

        internal static Collider Blocking(Collider mover, Vector3 motion)
        {
            Vector3 from = mover.WorldCenter, to = from + motion;
            foreach (Collider c in EngineHost.LiveColliders())
            {
                if (c == mover || c.isTrigger || !c.DetectsCollisions || c.transform.root == mover.transform.root || s_Ignored.Contains((mover, c))) continue;
                float reach = mover.WorldRadius + c.WorldRadius;
                Vector3 center = c.WorldCenter;
                if ((to - center).magnitude < reach && (to - center).magnitude < (from - center).magnitude) return c;
            }
            return null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            Vector3 d = direction.normalized;
            if (d.y < 0 && origin.y >= 0 && origin.y / -d.y <= maxDistance) return true;
            foreach (Collider c in EngineHost.LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 toCenter = c.WorldCenter - origin;
                float r = c.WorldRadius;
                if (toCenter.magnitude <= r) continue;
                float along = Vector3.Dot(toCenter, d);
                if (along < 0) continue;
                float miss = (toCenter - d * along).sqrMagnitude;
                if (miss > r * r) continue;
                if (along - Mathf.Sqrt(r * r - miss) <= maxDistance) return true;
            }
            return false;
        }
    }
}
