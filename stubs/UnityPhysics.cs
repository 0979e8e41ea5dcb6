// Stand-in for Unity's physics (UnityEngine.Rigidbody, colliders, Collision and the contact messages).
// Plain on purpose: bodies move by their velocity, colliders only report overlaps; no gravity, drag or
// contact response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;

        /// <summary>An impulse adds force / mass to the velocity; a plain force that times 0.02 s.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity = velocity + force / mass * (mode == ForceMode.Impulse ? 1 : 0.02f);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>Axis-aligned, centred on its object.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    static class Physics
    {
        static Dictionary<(GameObject, GameObject), (Collider, Collider)> triggers = new Dictionary<(GameObject, GameObject), (Collider, Collider)>();
        static HashSet<(GameObject, GameObject)> solids = new HashSet<(GameObject, GameObject)>();

        /// <summary>
        /// Moves the bodies, then finds the touching pairs of objects, at least one with a Rigidbody:
        /// a trigger touch where either overlapping collider is a trigger, a solid one where two
        /// non-triggers overlap. Enter messages go once per pair, triggers before collisions.
        /// </summary>
        internal static void Step()
        {
            var active = Engine.objects.Where(o => o.activeInHierarchy).ToList();
            foreach (var body in active.Select(o => o.GetComponent<Rigidbody>()).Where(r => r))
                body.transform.position += body.velocity * Time.deltaTime;
            var nowTriggers = new Dictionary<(GameObject, GameObject), (Collider, Collider)>();
            var nowSolids = new HashSet<(GameObject, GameObject)>();
            var shapes = active.Select(o => o.components.OfType<Collider>().Where(c => c.enabled).ToList()).ToList();
            var moving = active.Select(o => (bool)o.GetComponent<Rigidbody>()).ToList();
            for (int i = 0; i < active.Count; i++)
                for (int j = i + 1; j < active.Count; j++)
                {
                    if (!moving[i] && !moving[j]) continue;
                    foreach (var a in shapes[i])
                        foreach (var b in shapes[j].Where(b => Overlap(a, b)))
                            if (a.isTrigger || b.isTrigger) nowTriggers.TryAdd((active[i], active[j]), (a, b));
                            else nowSolids.Add((active[i], active[j]));
                }
            var entered = nowTriggers.Where(t => !triggers.ContainsKey(t.Key)).ToList();
            var exited = triggers.Where(t => !nowTriggers.ContainsKey(t.Key)).ToList();
            var touched = nowSolids.Where(s => !solids.Contains(s)).ToList();
            triggers = nowTriggers;
            solids = nowSolids;
            foreach (var ((a, b), (ca, cb)) in entered)
            {
                Engine.SendMessage(a, "OnTriggerEnter", cb);
                Engine.SendMessage(b, "OnTriggerEnter", ca);
            }
            foreach (var ((a, b), (ca, cb)) in exited)
            {
                Engine.SendMessage(a, "OnTriggerExit", cb);
                Engine.SendMessage(b, "OnTriggerExit", ca);
            }
            foreach (var (a, b) in touched)
            {
                Engine.SendMessage(a, "OnCollisionEnter", new Collision { gameObject = b });
                Engine.SendMessage(b, "OnCollisionEnter", new Collision { gameObject = a });
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            if (a is SphereCollider sa && b is SphereCollider sb) return (pa - pb).magnitude < sa.radius + sb.radius;
            if (a is BoxCollider ba && b is BoxCollider bb)
            {
                Vector3 d = pa - pb, s = (ba.size + bb.size) / 2;
                return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
            }
            var box = a as BoxCollider ?? (BoxCollider)b;
            var sphere = a as SphereCollider ?? (SphereCollider)b;
            Vector3 c = sphere.transform.position, p = box.transform.position, h = box.size / 2;
            var closest = new Vector3(Math.Clamp(c.x, p.x - h.x, p.x + h.x), Math.Clamp(c.y, p.y - h.y, p.y + h.y), Math.Clamp(c.z, p.z - h.z, p.z + h.z));
            return (closest - c).magnitude < sphere.radius;
        }
    }
}
