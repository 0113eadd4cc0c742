// Stand-in for the Unity engine (not Unity's code): plain physics with axis-aligned boxes (rotation is
// ignored): ray casts, gravity and forces, resting on boxes, and trigger enter/stay/exit messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotation = 112
    }

    public class Collider : Component
    {
        static int count;
        internal readonly int id = ++count;

        [SerializeField]
        bool m_Enabled = true;
        [SerializeField]
        bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        internal bool Working
        {
            get { return m_Enabled && !destroyed && !go.template && go.activeInHierarchy; }
        }

        /// <summary>
        /// Only BoxCollider overrides this, so any other collider here is a single point at its
        /// position, with no volume for overlaps or ray casts.
        /// </summary>
        internal virtual void GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField]
        Vector3 m_Center;
        [SerializeField]
        Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
        /// The box stays aligned with the world axes: rotation is ignored, unlike Unity's oriented
        /// box, and lossyScale only stretches it.
        /// </summary>
        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 middle = transform.position + Vector3.Scale(m_Center, scale);
            Vector3 half = Vector3.Scale(m_Size, scale) / 2f;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = middle - half;
            max = middle + half;
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField]
        float m_Mass = 1f;
        [SerializeField]
        float m_Drag;
        [SerializeField]
        bool m_UseGravity = true;
        [SerializeField]
        RigidbodyConstraints m_Constraints;

        Vector3 force;
        Vector3 impulse;
        Vector3? movePosition;
        Quaternion? moveRotation;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 position)
        {
            movePosition = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            moveRotation = rotation;
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Impulse)
                impulse += force;
            else
                this.force += force;
        }

        /// <summary>
        /// Not a full solver as in Unity: a body is stopped only while moving down onto the top
        /// face of a non-trigger box that its own box lies over; sideways and upward motion pass
        /// through other boxes, and angularVelocity and constraints are never applied.
        /// </summary>
        internal void Simulate(float dt, List<Collider> colliders)
        {
            Vector3 v = velocity;
            if (m_UseGravity)
                v += Physics.gravity * dt;
            v += force / m_Mass * dt + impulse / m_Mass;
            v *= 1f / (1f + m_Drag * dt);
            force = impulse = Vector3.zero;

            Vector3 start = movePosition ?? position;
            Vector3 next = start + v * dt;
            movePosition = null;

            Collider body = colliders.Find(c => !c.isTrigger && ReferenceEquals(c.attachedRigidbody, this));
            if (body != null && v.y <= 0)
            {
                body.GetBox(out Vector3 min, out Vector3 max);
                float offset = min.y - position.y;
                Vector3 shift = next - position;
                float top = float.MinValue;
                foreach (Collider other in colliders)
                {
                    if (other.isTrigger || ReferenceEquals(other.attachedRigidbody, this))
                        continue;
                    other.GetBox(out Vector3 omin, out Vector3 omax);
                    bool above = min.x + shift.x < omax.x && max.x + shift.x > omin.x && min.z + shift.z < omax.z && max.z + shift.z > omin.z;
                    if (above && start.y + offset >= omax.y - 1e-3f && next.y + offset < omax.y)
                        top = Math.Max(top, omax.y);
                }
                if (top > float.MinValue)
                {
                    next.y = top - offset;
                    v.y = 0;
                }
            }
            velocity = v;
            position = next;
            if (moveRotation.HasValue)
                rotation = moveRotation.Value;
            moveRotation = null;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Fixed and internal here, whereas Unity's Physics.gravity is public and can be set.
        /// </summary>
        internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> WorkingColliders()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider collider && collider.Working)
                        colliders.Add(collider);
                }
            }
            return colliders;
        }

        internal static void Step(float dt)
        {
            List<Collider> colliders = WorkingColliders();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if (rb != null)
                    rb.Simulate(dt, colliders);
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i].id < colliders[j].id ? colliders[i] : colliders[j];
                    Collider b = ReferenceEquals(a, colliders[i]) ? colliders[j] : colliders[i];
                    Rigidbody ra = a.attachedRigidbody;
                    Rigidbody rb = b.attachedRigidbody;
                    if ((!a.isTrigger && !b.isTrigger) || (ra == null && rb == null) || ReferenceEquals(ra, rb) || !Overlap(a, b))
                        continue;
                    now.Add((a, b));
                    Notify(a, b, contacts.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
                }
            }
            foreach ((Collider a, Collider b) in contacts)
            {
                if (!now.Contains((a, b)) && a.Working && b.Working)
                    Notify(a, b, "OnTriggerExit");
            }
            contacts = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.GetBox(out Vector3 amin, out Vector3 amax);
            b.GetBox(out Vector3 bmin, out Vector3 bmax);
            return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;
        }

        static void Notify(Collider a, Collider b, string message)
        {
            foreach (Component c in a.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    Engine.Send(mb, message, b);
            }
            foreach (Component c in b.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    Engine.Send(mb, message, a);
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        // The nearest box the ray enters; boxes that hold the ray's origin are skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in WorkingColliders())
            {
                c.GetBox(out Vector3 min, out Vector3 max);
                float near = float.NegativeInfinity;
                float far = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float dir = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                    float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                    float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                    if (Math.Abs(dir) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / dir;
                    float t2 = (hi - o) / dir;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!miss && near <= far && near >= 0 && near <= best)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = c, point = origin + d * near, distance = near };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
