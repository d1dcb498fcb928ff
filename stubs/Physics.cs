// A plain stand-in for the Unity engine, not the engine: box colliders that follow their transform,
// raycasts against them, a character controller on a flat floor with no walls, and triggers.
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public class Collider : Component
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public bool isTrigger { get; set; }

        internal Vector3 worldCenter => transform.position + transform.rotation * center;

        /// <summary>A world point or direction in the box's own frame, from its centre.</summary>
        internal Vector3 ToBox(Vector3 point) => Quaternion.Inverse(transform.rotation) * (point - worldCenter);
        internal Vector3 ToBoxDirection(Vector3 direction) => Quaternion.Inverse(transform.rotation) * direction;

        internal bool Contains(Vector3 point) =>
            N.Vector3.Abs(ToBox(point)) is var p && p.X <= size.x / 2 && p.Y <= size.y / 2 && p.Z <= size.z / 2;
    }

    public class BoxCollider : Collider { }

    /// <summary>The player's body: a box that triggers see, moved along a flat floor with no walls.</summary>
    public class CharacterController : Collider
    {
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public class Camera : Component
    {
        private const float FieldOfView = 60f, Aspect = 16f / 9f;

        /// <summary>Viewport (0,0) is the bottom left, (1,1) the top right of a 60 degree view.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float h = System.MathF.Tan(FieldOfView / 2f * Mathf.Deg2Rad);
            var local = new Vector3((position.x - 0.5f) * 2f * h * Aspect, (position.y - 0.5f) * 2f * h, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);
        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        private int _mask;
        public static implicit operator int(LayerMask mask) => mask._mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { _mask = mask };
    }

    public static class Physics
    {
        private static HashSet<(Collider trigger, CharacterController body)> _inside = new HashSet<(Collider, CharacterController)>();

        /// <summary>
        /// The nearest active box hit within maxDistance; a box the ray starts inside is not hit.
        /// Every object is on the default layer 0.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            if ((layerMask & 1) == 0) return false;
            float nearest = maxDistance;
            foreach (Collider box in Object.FindObjectsByType<Collider>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
            {
                N.Vector3 o = box.ToBox(ray.origin), d = box.ToBoxDirection(ray.direction), half = (N.Vector3)box.size / 2f;
                N.Vector3 t1 = (-half - o) / d, t2 = (half - o) / d;
                N.Vector3 near = N.Vector3.Min(t1, t2), far = N.Vector3.Max(t1, t2);
                float enter = System.MathF.Max(near.X, System.MathF.Max(near.Y, near.Z));
                float exit = System.MathF.Min(far.X, System.MathF.Min(far.Y, far.Z));
                if (enter > 0f && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Sends OnTriggerEnter/OnTriggerExit to a trigger's behaviours as a character controller's
        /// centre enters or leaves its box; a pair with an inactive side is dropped with no exit.
        /// </summary>
        internal static void CheckTriggers()
        {
            Collider[] active = Object.FindObjectsByType<Collider>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
            HashSet<(Collider, CharacterController)> now = (
                from trigger in active where trigger.isTrigger
                from body in active.OfType<CharacterController>() where trigger.Contains(body.worldCenter)
                select (trigger, body)).ToHashSet();
            foreach ((Collider trigger, CharacterController body) in _inside.Where(p => !now.Contains(p)))
            {
                if (active.Contains(trigger) && active.Contains(body)) Send(trigger, "OnTriggerExit", body);
            }
            foreach ((Collider trigger, CharacterController body) in now.Where(p => !_inside.Contains(p)))
                Send(trigger, "OnTriggerEnter", body);
            _inside = now;
        }

        internal static void Reset() => _inside.Clear();

        private static void Send(Collider trigger, string message, Collider other)
        {
            foreach (MonoBehaviour b in trigger.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled))
                b.Send(message, other);
        }
    }
}
