// Plain stand-in for the Unity engine, not a rebuild: box colliders, raycasts and a
// CharacterController that slides along boxes and enters triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// The collider as a box in the world: its centre, rotation and half extents.
        /// </summary>
        internal abstract void GetBox(out Vector3 center, out Quaternion rotation, out Vector3 extents);

        internal Vector3 ClosestPoint(Vector3 point)
        {
            GetBox(out Vector3 center, out Quaternion rotation, out Vector3 extents);
            Vector3 local = Quaternion.Inverse(rotation) * (point - center);
            for (int i = 0; i < 3; i++)
            {
                local[i] = Mathf.Clamp(local[i], -extents[i], extents[i]);
            }
            return center + rotation * local;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 extents)
        {
            worldCenter = transform.TransformPoint(center);
            rotation = transform.rotation;
            Vector3 scaled = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            extents = new Vector3(Mathf.Abs(scaled.x), Mathf.Abs(scaled.y), Mathf.Abs(scaled.z));
        }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>
    /// An upright capsule of this radius and height around the object's position.
    /// </summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public float slopeLimit = 45f;
        HashSet<Collider> touchedTriggers = new HashSet<Collider>();

        public CollisionFlags collisionFlags { get; private set; }
        public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

        internal override void GetBox(out Vector3 center, out Quaternion rotation, out Vector3 extents)
        {
            center = transform.position;
            rotation = Quaternion.identity;
            // Raycast and ClosestPoint see the controller as this axis-aligned box around its
            // position; Unity's CharacterController is a capsule, and its center property can
            // shift it away from the position.
            extents = new Vector3(radius, height / 2, radius);
        }

        internal override void OnCloned() { touchedTriggers = new HashSet<Collider>(); }

        /// <summary>
        /// Moves in steps shorter than half the radius, pushing the capsule out of every solid
        /// collider after each, so that it slides along walls, floors and ramps.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            collisionFlags = CollisionFlags.None;
            int steps = Mathf.Max(1, Mathf.CeilToInt(motion.magnitude / (radius * 0.5f)));
            Collider[] colliders = Physics.Colliders().Where(c => c != this).ToArray();
            Collider[] solids = colliders.Where(c => !c.isTrigger).ToArray();
            for (int i = 0; i < steps; i++)
            {
                transform.position += motion / steps;
                for (int pass = 0; pass < 2; pass++)
                {
                    foreach (Collider solid in solids)
                    {
                        PushOutOf(solid);
                    }
                }
            }
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                if (Distance(trigger, out _, out _) >= radius)
                {
                    touchedTriggers.Remove(trigger);
                }
                else if (touchedTriggers.Add(trigger))
                {
                    Engine.QueueTrigger(trigger, this);
                }
            }
            return collisionFlags;
        }

        void PushOutOf(Collider solid)
        {
            float distance = Distance(solid, out Vector3 onAxis, out Vector3 onBox);
            if (distance >= radius)
            {
                return;
            }
            Vector3 normal;
            float depth = radius - distance;
            if (distance > 1e-6f)
            {
                normal = (onAxis - onBox) / distance;
            }
            else
            {
                // The axis is inside the box: out through the nearest face.
                solid.GetBox(out Vector3 center, out Quaternion rotation, out Vector3 extents);
                Vector3 local = Quaternion.Inverse(rotation) * (onAxis - center);
                int face = Enumerable.Range(0, 3).OrderBy(i => extents[i] - Mathf.Abs(local[i])).First();
                Vector3 axis = Vector3.zero;
                axis[face] = local[face] < 0 ? -1 : 1;
                normal = rotation * axis;
                depth += extents[face] - Mathf.Abs(local[face]);
            }
            float floorCos = MathF.Cos(slopeLimit * Mathf.Deg2Rad);
            if (normal.y >= floorCos)
            {
                // A floor or a walkable slope lifts the body straight up, so it does not creep
                // downhill.
                transform.position += Vector3.up * (depth / normal.y);
                collisionFlags |= CollisionFlags.Below;
            }
            else
            {
                transform.position += normal * depth;
                collisionFlags |= normal.y <= -floorCos ? CollisionFlags.Above : CollisionFlags.Sides;
            }
        }

        /// <summary>
        /// Distance from the capsule's inner segment to the box, with the two nearest points.
        /// </summary>
        float Distance(Collider box, out Vector3 onAxis, out Vector3 onBox)
        {
            float half = Mathf.Max(0, height / 2 - radius);
            Vector3 bottom = transform.position - Vector3.up * half;
            onAxis = transform.position;
            onBox = box.ClosestPoint(onAxis);
            for (int i = 0; i < 4; i++)
            {
                float along = half > 0 ? Mathf.Clamp(onBox.y - bottom.y, 0, 2 * half) : 0;
                onAxis = bottom + Vector3.up * along;
                onBox = box.ClosestPoint(onAxis);
            }
            return (onAxis - onBox).magnitude;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// With no collider this throws NullReferenceException, where Unity's RaycastHit.transform
        /// gives null, and it prefers an attached Rigidbody's transform.
        /// </summary>
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        internal static IEnumerable<Collider> Colliders()
        {
            return Object.FindObjectsByType<Collider>(FindObjectsSortMode.None).Where(c => c.enabled);
        }

        /// <summary>
        /// The nearest collider along the ray, triggers included; a collider that the ray starts
        /// inside is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 dir = direction.normalized;
            foreach (Collider collider in Colliders())
            {
                collider.GetBox(out Vector3 center, out Quaternion rotation, out Vector3 extents);
                Quaternion inverse = Quaternion.Inverse(rotation);
                Vector3 o = inverse * (origin - center);
                Vector3 d = inverse * dir;
                float near = float.MinValue;
                float far = float.MaxValue;
                int face = -1;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Mathf.Abs(d[i]) < 1e-8f)
                    {
                        if (Mathf.Abs(o[i]) > extents[i])
                        {
                            near = float.MaxValue;
                        }
                        continue;
                    }
                    float t1 = (-extents[i] - o[i]) / d[i];
                    float t2 = (extents[i] - o[i]) / d[i];
                    if (Mathf.Min(t1, t2) > near)
                    {
                        near = Mathf.Min(t1, t2);
                        face = i;
                    }
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (face < 0 || near > far || near < 0 || near > maxDistance || near >= hitInfo.distance)
                {
                    continue;
                }
                Vector3 normal = Vector3.zero;
                normal[face] = d[face] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { point = origin + dir * near, normal = rotation * normal, distance = near, collider = collider };
            }
            return hitInfo.collider != null;
        }
    }
}
