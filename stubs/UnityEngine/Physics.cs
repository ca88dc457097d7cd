// Stand-in for the Unity engine: 2D bodies, colliders and joints that hold their values, and a
// point query over the colliders. There is no simulation; contact messages come from the host
// through SendMessage, as the physics engine would send them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1.0f;

        /// <summary>
        /// Forces applied and not yet simulated; an impulse changes the velocity at once.
        /// </summary>
        public Vector2 totalForce { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force * (1.0f / mass);
            }
            else
            {
                totalForce += force;
            }
        }

        /// <summary>
        /// Turning needs the simulation, which the stand-in does not run.
        /// </summary>
        public void AddTorque(float torque)
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public PhysicsMaterial2D sharedMaterial { get; set; }

        internal virtual bool Contains(Vector2 point)
        {
            return false;
        }
    }

    /// <summary>
    /// A box of size times the object's scale around the object's position.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Contains(Vector2 point)
        {
            Vector2 centre = transform.position;
            Vector3 scale = transform.localScale;
            return Mathf.Abs(point.x - centre.x) <= size.x * Mathf.Abs(scale.x) / 2.0f
                && Mathf.Abs(point.y - centre.y) <= size.y * Mathf.Abs(scale.y) / 2.0f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool Contains(Vector2 point)
        {
            Vector3 scale = transform.localScale;
            return (point - (Vector2)transform.position).magnitude <= radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
        }
    }

    /// <summary>
    /// What a contact message carries: the other object's collider.
    /// </summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        public Collider2D collider { get; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Called with a zero direction, as the scripts do, this is a point query: every enabled
        /// collider on an active object that contains the point.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go.Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider2D collider in go.GetComponents<Collider2D>())
                {
                    if (collider.enabled && collider.Contains(origin))
                    {
                        hits.Add(new RaycastHit2D { collider = collider });
                    }
                }
            }
            return hits.ToArray();
        }
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class HingeJoint2D : Joint2D
    {
        public bool useMotor { get; set; }
        public JointMotor2D motor { get; set; }
    }

    /// <summary>
    /// Layer names are numbered as they are first asked for, after the built-in ones.
    /// </summary>
    public static class LayerMask
    {
        static readonly List<string> Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            if (!Names.Contains(layerName))
            {
                Names.Add(layerName);
            }
            return Names.IndexOf(layerName);
        }
    }
}
