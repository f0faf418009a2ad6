// Stand-in for the Unity engine's 2D physics: bodies move by their velocity and are damped by
// their drag, overlaps of circles and edge lines call OnTriggerEnter2D, rays find circles. Nothing
// blocks: it is no physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Impulse
    }

    /// <summary>
    /// No gravity acts on these bodies; in Unity a Rigidbody2D falls under gravity scale 1 by
    /// default.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float drag;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = new Vector2(velocity.x + force.x / mass, velocity.y + force.y / mass);
        }
    }

    public class Collider2D : Component
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// Points are relative to the object.
    /// </summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
    }

    public struct LayerMask
    {
        // Layer numbers are given in the order the names are first asked for; 0 is the default.
        static List<string> names = new List<string> { "Default" };
        int mask;

        /// <summary>
        /// An unknown name is added and given the next number; Unity returns -1 for a layer name
        /// that is not defined.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!names.Contains(name))
            {
                names.Add(name);
            }
            return names.IndexOf(name);
        }

        public static int GetMask(string name) => 1 << NameToLayer(name);
        public static implicit operator LayerMask(int mask) => new LayerMask { mask = mask };
        public static implicit operator int(LayerMask layerMask) => layerMask.mask;
    }

    public struct RaycastHit2D
    {
        public Transform transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// The nearest circle on the ray, within the distance, whose object's layer is in the mask.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D nearest = default;
            Vector3 along = ((Vector3)direction).normalized;
            foreach (GameObject obj in Engine.SceneObjects())
            {
                CircleCollider2D circle = obj.GetComponent<CircleCollider2D>();
                if (circle == null || (layerMask & 1 << obj.layer) == 0)
                {
                    continue;
                }
                Vector3 toCentre = obj.transform.position - origin;
                float centre = Dot(toCentre, along);
                float halfChord2 = circle.radius * circle.radius - (Dot(toCentre, toCentre) - centre * centre);
                if (halfChord2 < 0)
                {
                    continue;
                }
                float halfChord = (float)Math.Sqrt(halfChord2);
                float enter = Math.Max(0, centre - halfChord);
                if (centre + halfChord >= 0 && enter <= distance)
                {
                    distance = enter;
                    nearest.transform = obj.transform;
                }
            }
            return nearest;
        }

        internal static void Step(float deltaTime)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject obj in Engine.SceneObjects())
            {
                Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    obj.transform.position += (Vector3)body.velocity * deltaTime;
                    body.velocity = body.velocity * (1 / (1 + deltaTime * body.drag));
                }
                colliders.AddRange(obj.components.OfType<Collider2D>());
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.gameObject.inScene || !b.gameObject.inScene || a.gameObject == b.gameObject || !Touch(a, b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        // OnTriggerEnter2D is sent for every new overlap, with no trigger flag and
                        // no Rigidbody2D needed. Unity sends it only when one of the colliders is
                        // a trigger and a Rigidbody2D is involved.
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
            }
            touching = now;
        }

        static void Enter(Collider2D self, Collider2D other)
        {
            foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>())
            {
                script.Call("OnTriggerEnter2D", other);
            }
        }

        static bool Touch(Collider2D a, Collider2D b)
        {
            if (a is EdgeCollider2D)
            {
                (a, b) = (b, a);
            }
            if (!(a is CircleCollider2D circle))
            {
                return false;
            }
            Vector3 centre = circle.transform.position;
            if (b is CircleCollider2D other)
            {
                return (other.transform.position - centre).magnitude < circle.radius + other.radius;
            }
            Vector2[] points = ((EdgeCollider2D)b).points;
            for (int i = 1; i < points.Length; i++)
            {
                Vector3 start = b.transform.position + points[i - 1];
                Vector3 edge = (Vector3)points[i] - points[i - 1];
                Vector3 toCentre = centre - start;
                float t = Math.Clamp(Dot(toCentre, edge) / Dot(edge, edge), 0, 1);
                if ((toCentre - edge * t).magnitude < circle.radius)
                {
                    return true;
                }
            }
            return false;
        }

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y;
    }
}
