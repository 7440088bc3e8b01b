// A plain stand-in for the Unity engine, not the engine: bodies, colliders, raycasts and the camera's ray.
// No gravity, friction or collision detection: the host reports contacts through Engine.Collide and
// Engine.Trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>Mass 1: the velocity grows by force times deltaTime.</summary>
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    /// <summary>
    /// Unity's PhysicMaterial carries friction and bounciness settings, but this class is empty.
    /// </summary>
    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public PhysicMaterial material;
    }

    public class CapsuleCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = Vector3.Normalize(direction);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public ContactPoint[] contacts;

        internal Collision(Collider other, Vector3 normal)
        {
            Transform body = Engine.BodyOf(other);
            gameObject = body != null ? body.gameObject : other.gameObject;
            collider = other;
            contacts = new[] { new ContactPoint { normal = normal } };
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((a, b));
                ignored.Add((b, a));
            }
            else
            {
                ignored.Remove((a, b));
                ignored.Remove((b, a));
            }
        }

        internal static bool Ignored(Collider a, Collider b) => ignored.Contains((a, b));

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) =>
            Raycast(new Ray(origin, direction), out hit);

        /// <summary>The nearest box of an enabled collider that the ray enters; a box that holds the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider collider in Engine.Active<Collider>().Where(c => c.enabled))
            {
                // Every collider, sphere and capsule ones too, is tested as the axis-aligned box
                // of its transform. Unity tests each collider against its own shape.
                var (min, max) = collider.transform.box;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis), low = Axis(min, axis), high = Axis(max, axis);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        if (o < low || o > high)
                        {
                            exit = float.NegativeInfinity;
                        }
                        continue;
                    }
                    float t1 = (low - o) / d, t2 = (high - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > 0 && enter <= exit && enter < hit.distance)
                {
                    hit = new RaycastHit { point = ray.origin + ray.direction * enter, distance = enter, collider = collider };
                }
            }
            return hit.collider != null;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    /// <summary>
    /// ScreenPointToRay takes p.x and p.y as world offsets along the camera's right and up. Unity
    /// takes them as screen pixels and maps them through the camera's projection.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The active camera tagged "MainCamera".</summary>
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        /// <summary>Plain orthographic: from position + right x p.x + up x p.y, along forward.</summary>
        public Ray ScreenPointToRay(Vector3 p) =>
            new Ray(transform.position + transform.rotation * Vector3.right * p.x + transform.rotation * Vector3.up * p.y, transform.forward);
    }
}
