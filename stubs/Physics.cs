/* Stand-in for the engine's physics, plain: axis-aligned boxes (rotation ignored), bodies moved by
   their velocity each fixed step and stopped by static or kinematic solids, friction bringing a body
   that touches a solid to rest, gravity, trigger and collision messages, and Physics.Raycast. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector3 Size { get { return Vector3.one; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 s = Vector3.Scale(transform.lossyScale, Size);
            Vector3 e = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2f;
            Vector3 c = transform.position;
            min = c - e;
            max = c + e;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Size { get { return size; } }
    }

    /* A unit-cube mesh: the box the object's scale gives. */
    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        internal Vector3 force;

        /// <summary>
        /// This stub has no mass, whereas Unity divides the force by the body's mass. Step adds the
        /// summed force to the velocity as an acceleration, as if the mass were 1, and clears it
        /// each step.
        /// </summary>
        public void AddForce(Vector3 f)
        {
            force += f;
        }
    }

    /* Placeholder: the scripts hold one but the 2D physics is not used. */
    public class Rigidbody2D : Component
    {
    }

    public class Collision
    {
        internal Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        const float Touch = 0.01f;
        static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static readonly Dictionary<Tuple<Collider, Collider>, bool> contacts = new Dictionary<Tuple<Collider, Collider>, bool>();

        /* A live collider with its world box and body, taken once per use. */
        sealed class Shape
        {
            internal Collider c;
            internal Rigidbody rb;
            internal Vector3 min, max;
        }

        static List<Shape> Shapes()
        {
            List<Shape> all = new List<Shape>();
            foreach (GameObject go in Engine.Scene())
            {
                foreach (Component c in go.comps)
                {
                    if (c is Collider && c.live)
                    {
                        Shape s = new Shape { c = (Collider)c, rb = ((Collider)c).attachedRigidbody };
                        s.c.Box(out s.min, out s.max);
                        all.Add(s);
                    }
                }
            }
            return all;
        }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float slack)
        {
            return amin.x < bmax.x + slack && bmin.x < amax.x + slack && amin.y < bmax.y + slack && bmin.y < amax.y + slack
                && amin.z < bmax.z + slack && bmin.z < amax.z + slack;
        }

        internal static void Step(float dt)
        {
            List<Shape> all = Shapes();
            foreach (GameObject go in Engine.Scene())
            {
                Rigidbody rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if (rb == null)
                {
                    continue;
                }
                if (!rb.isKinematic)
                {
                    rb.velocity += (rb.force + (rb.useGravity ? gravity : Vector3.zero)) * dt;
                    // Only the first non-trigger collider on the body's own object blocks its
                    // movement. Colliders on child objects, which Unity treats as part of the same
                    // body, are left out here.
                    Move(rb, all.Find(s => s.c.gameObject == go && !s.c.isTrigger), all, dt);
                }
                rb.force = Vector3.zero;
            }
            all = Shapes();
            Dictionary<Tuple<Collider, Collider>, bool> now = new Dictionary<Tuple<Collider, Collider>, bool>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Shape a = all[i], b = all[j];
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    // Here a pair still gets messages when its only body is kinematic, when both
                    // bodies are kinematic, or when a trigger meets a collider and neither has a
                    // body. Unity sends no collision messages for a kinematic body against a
                    // static or kinematic collider, and no trigger messages unless a Rigidbody is
                    // involved.
                    if (a.c.gameObject != b.c.gameObject && (a.rb == null || a.rb != b.rb) && (trigger || a.rb != null || b.rb != null)
                        && Overlap(a.min, a.max, b.min, b.max, Touch))
                    {
                        now[a.c.id < b.c.id ? Tuple.Create(a.c, b.c) : Tuple.Create(b.c, a.c)] = trigger;
                    }
                }
            }
            foreach (KeyValuePair<Tuple<Collider, Collider>, bool> kv in now)
            {
                bool had = contacts.Remove(kv.Key);
                Tell(kv.Key, kv.Value, had ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<Tuple<Collider, Collider>, bool> kv in contacts)
            {
                if (kv.Key.Item1 && kv.Key.Item2)
                {
                    Tell(kv.Key, kv.Value, "Exit");
                }
            }
            contacts.Clear();
            foreach (KeyValuePair<Tuple<Collider, Collider>, bool> kv in now)
            {
                contacts[kv.Key] = kv.Value;
            }
        }

        /* Moves a body axis by axis. A static or kinematic solid stops it: one it does not overlap
           where they meet, one it already overlaps on the axis they overlap least (so a body set a
           little into the ground rests there). Touching a solid slows it to rest. */
        static void Move(Rigidbody rb, Shape own, List<Shape> all, float dt)
        {
            Vector3 v = rb.velocity, shift = v * dt;
            bool touching = false;
            if (own != null)
            {
                Vector3 omin = own.min, omax = own.max;
                for (int axis = 0; axis < 3; axis++)
                {
                    float d = shift[axis];
                    foreach (Shape s in all)
                    {
                        if (d == 0f || s.c.isTrigger || s.rb == rb || (s.rb != null && !s.rb.isKinematic))
                        {
                            continue;
                        }
                        float was = d;
                        if (Overlap(omin, omax, s.min, s.max, 0f))
                        {
                            int least = 0;
                            float best = float.MaxValue;
                            for (int k = 0; k < 3; k++)
                            {
                                float pen = Math.Min(omax[k] - s.min[k], s.max[k] - omin[k]);
                                if (pen < best)
                                {
                                    best = pen;
                                    least = k;
                                }
                            }
                            if (least == axis && (s.min[axis] + s.max[axis] - omin[axis] - omax[axis]) * d > 0f)
                            {
                                d = 0f;
                            }
                        }
                        else
                        {
                            Vector3 mn = omin, mx = omax;
                            mn[axis] += d;
                            mx[axis] += d;
                            if (Overlap(mn, mx, s.min, s.max, 0f))
                            {
                                d = d > 0f ? s.min[axis] - omax[axis] : s.max[axis] - omin[axis];
                            }
                        }
                        if (d != was)
                        {
                            touching = true;
                            v[axis] = 0f;
                        }
                    }
                    omin[axis] += d;
                    omax[axis] += d;
                    shift[axis] = d;
                }
                touching |= all.Exists(s => s != own && !s.c.isTrigger && s.rb != rb && Overlap(omin, omax, s.min, s.max, Touch));
            }
            rb.transform.position += shift;
            if (touching)
            {
                v *= Math.Max(0f, 1f - 10f * dt);
                if (v.magnitude < 0.05f)
                {
                    v = Vector3.zero;
                }
            }
            rb.velocity = v;
        }

        static void Tell(Tuple<Collider, Collider> pair, bool trigger, string phase)
        {
            Send(pair.Item1, pair.Item2, trigger, phase);
            Send(pair.Item2, pair.Item1, trigger, phase);
        }

        static void Send(Collider to, Collider other, bool trigger, string phase)
        {
            if (to.gameObject.activeInHierarchy)
            {
                Engine.Broadcast(to.gameObject, (trigger ? "OnTrigger" : "OnCollision") + phase,
                    trigger ? (object)other : new Collision { collider = other });
            }
        }

        /* The nearest collider the ray meets within maxDistance, skipping those holding the origin. */
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            // Layers are not checked, so colliders on the Ignore Raycast layer are hit too.
            // Unity's default layer mask leaves that layer out.
            foreach (Shape s in Shapes())
            {
                Vector3 min = s.min, max = s.max;
                float near = 0f, far = best;
                bool inside = true, miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = origin[axis], d = dir[axis], lo = min[axis], hi = max[axis];
                    inside &= o >= lo && o <= hi;
                    if (Math.Abs(d) < 1e-9f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && !inside && near <= best)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = s.c };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
