// Stand-in for the Unity engine: a plain physics step, no physics engine. Rigidbodies move by their
// velocity and gravity; overlapping box colliders (one a trigger) get trigger messages; rays hit
// axis-aligned boxes; character controllers do not pass through each other. Collisions with the
// voxel world are the game's own code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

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
    }

    /// <summary>
    /// An axis-aligned box around the object, scaled by the object's scale.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Rotation is ignored and the center is scaled but not turned: unlike Unity, where a box
        /// collider turns with its transform, this box stays aligned with the world axes.
        /// </summary>
        internal Vector3 Min => transform.position + Vector3.Scale(center, transform.lossyScale) - Half;
        internal Vector3 Max => transform.position + Vector3.Scale(center, transform.lossyScale) + Half;
        Vector3 Half
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale) / 2;
                return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal bool Contains(Vector3 p)
        {
            Vector3 min = Min, max = Max;
            return p.x >= min.x && p.y >= min.y && p.z >= min.z && p.x <= max.x && p.y <= max.y && p.z <= max.z;
        }
    }

    /// <summary>
    /// Moves its transform, but not into another character controller: the horizontal part of a
    /// motion that would make two overlap is dropped, each a box of half width radius, 2 high.
    /// </summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f;

        /// <summary>
        /// Returns nothing and checks only other character controllers; Unity's Move returns
        /// CollisionFlags and stops at any collider.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 to = transform.position + motion;
            if (Engine.components.OfType<CharacterController>().Any(other => other != this && other.enabled && Engine.Live(other)
                && Overlaps(other, to) && !Overlaps(other, transform.position)))
                motion = new Vector3(0, motion.y, 0);
            transform.position += motion;
        }

        bool Overlaps(CharacterController other, Vector3 pos)
        {
            Vector3 d = other.transform.position - pos;
            float reach = radius + other.radius;
            return Mathf.Abs(d.x) < reach && Mathf.Abs(d.z) < reach && Mathf.Abs(d.y) < 2;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        static BoxCollider[] Boxes()
        {
            // Only box colliders are gathered, so a character controller, which Unity's raycasts
            // and triggers do see, is never hit here and gets no trigger messages.
            return Engine.components.OfType<BoxCollider>().Where(b => b.enabled && Engine.Live(b)).ToArray();
        }

        /// <summary>
        /// The nearest enabled box along the ray, skipping a box that holds the origin.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (BoxCollider box in Boxes())
            {
                if (box.Contains(origin))
                    continue;
                float near = 0, far = maxDistance;
                Vector3 min = box.Min, max = box.Max;
                bool hit = Slab(origin.x, dir.x, min.x, max.x, ref near, ref far)
                    && Slab(origin.y, dir.y, min.y, max.y, ref near, ref far)
                    && Slab(origin.z, dir.z, min.z, max.z, ref near, ref far);
                if (hit && near <= best)
                {
                    best = near;
                    hitInfo.collider = box;
                    hitInfo.point = origin + dir * near;
                }
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Mathf.Abs(dir) < 1E-08f)
                return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            if (t1 > t2)
                (t1, t2) = (t2, t1);
            near = t1 > near ? t1 : near;
            far = t2 < far ? t2 : far;
            return near <= far;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody body in Engine.components.OfType<Rigidbody>().ToArray())
                if (!body.isKinematic && Engine.Live(body))
                {
                    body.velocity += gravity * deltaTime;
                    body.transform.position += body.velocity * deltaTime;
                }

            BoxCollider[] boxes = Boxes();
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    // Any two boxes with one a trigger count, and boxes under the same root never
                    // do; Unity also needs a Rigidbody on one of the pair.
                    if (!(a.isTrigger || b.isTrigger) || a.transform.root == b.transform.root || !Overlap(a, b))
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
                    }
                    Engine.SendToObject(a.gameObject, "OnTriggerStay", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerStay", a);
                }
            // Pairs that stop touching are just dropped with no OnTriggerExit message, unlike
            // Unity, which sends one.
            touching = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }
    }
}
