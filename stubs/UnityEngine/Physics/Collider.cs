// Stand-in for Unity's Collider, BoxCollider and SphereCollider (world bounds only, no shapes).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool _enabled = true;
        [SerializeField] private bool _isTrigger;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // A plain Collider has no shape: a point at the transform.
        public virtual Bounds bounds
        {
            // Unity returns an empty box for a disabled collider or an inactive object. This stub,
            // here and in both subclasses, computes the box regardless.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // World AABB of a local box (center, size) under the transform's rotation and lossy scale.
        internal Bounds boxBounds(Vector3 localCenter, Vector3 localSize)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            Quaternion r = t.rotation;
            Vector3 half = Vector3.Scale(localSize, scale) * 0.5f;
            Vector3 ax = r * Vector3.right;
            Vector3 ay = r * Vector3.up;
            Vector3 az = r * Vector3.forward;
            Vector3 extents = new Vector3(
                Math.Abs(ax.x * half.x) + Math.Abs(ay.x * half.y) + Math.Abs(az.x * half.z),
                Math.Abs(ax.y * half.x) + Math.Abs(ay.y * half.y) + Math.Abs(az.y * half.z),
                Math.Abs(ax.z * half.x) + Math.Abs(ay.z * half.y) + Math.Abs(az.z * half.z));
            return new Bounds(t.position + r * Vector3.Scale(localCenter, scale), extents * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 _center;
        [SerializeField] private Vector3 _size = Vector3.one;

        public Vector3 center { get { return _center; } set { _center = value; } }
        public Vector3 size { get { return _size; } set { _size = value; } }

        public override Bounds bounds
        {
            get { return boxBounds(_center, _size); }
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 _center;
        [SerializeField] private float _radius = 0.5f;

        public Vector3 center { get { return _center; } set { _center = value; } }
        public float radius { get { return _radius; } set { _radius = value; } }

        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 s = t.lossyScale;
                float r = _radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(t.position + t.rotation * Vector3.Scale(_center, s), new Vector3(r, r, r) * 2f);
            }
        }
    }
}
