// Stand-in for Unity's Collision, ContactPoint and RaycastHit (filled by the plain Physics).
namespace UnityEngine
{
    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint contact)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
            // There is always a single contact here, unlike Unity, which can report several
            // contact points for one collision.
            contacts = new ContactPoint[] { contact };
        }

        public Collider collider { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
        public ContactPoint[] contacts { get; private set; }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point)
        {
            this.point = point;
        }

        public Vector3 point { get; private set; }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, float distance)
        {
            this.collider = collider;
            this.distance = distance;
        }

        public Collider collider { get; private set; }
        public float distance { get; private set; }
    }
}
