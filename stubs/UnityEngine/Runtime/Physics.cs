// Stand-in for Unity's physics (Physics, Rigidbody, colliders, RaycastHit, Collision): no simulation; raycasts hit
// only the collider that the host's tap is on (picking by the host's word), bodies keep their state and AddForce
// changes velocity plainly, colliders keep enabled and give their bounds.
namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>The collider under the finger while the host's tap lasts; null otherwise.</summary>
        public static Collider Picked { get; set; }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = Picked ? new RaycastHit(Picked) : default(RaycastHit);
            return Picked;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray, out hitInfo); }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider hit) : this() { collider = hit; point = hit.transform.position; }
        public Collider collider { get; private set; }
        public Vector3 point { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>World bounds: a point at the transform for a shapeless collider.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var e = size * 0.5f;
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public class Collision
    {
        /// <summary>A contact with the given collider (physics never makes one here; tests may).</summary>
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        private bool _sleeping;

        /// <summary>A force over one physics step: velocity grows by force / mass * fixedDeltaTime.</summary>
        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; _sleeping = false; }
        public void Sleep() { _sleeping = true; velocity = Vector3.zero; }
        public void WakeUp() { _sleeping = false; }
        public bool IsSleeping() { return _sleeping; }
    }
}
