// Stand-in for Unity's Rigidbody (plain physics, no solver; Physics.Simulate integrates it).
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        Acceleration = 5
    }

    public class Rigidbody : Component
    {
        private const float SleepSqrSpeed = 0.01f;
        private const float MaxAngularSpeed = 7f;

        [SerializeField] private float _mass = 1f;
        [SerializeField] private float _drag;
        [SerializeField] private float _angularDrag = 0.05f;
        [SerializeField] private bool _useGravity = true;
        [SerializeField] private bool _isKinematic;
        [SerializeField] private Vector3 _centerOfMass;

        private Vector3 _velocity;
        private Vector3 _angularVelocity;
        private Vector3 _force;
        private Vector3 _acceleration;
        private Vector3 _velocityChange;
        private Vector3 _torque;
        private Vector3 _angularAcceleration;
        private Vector3 _angularVelocityChange;

        public float mass { get { return _mass; } set { _mass = Math.Max(value, 1e-7f); } }
        public float drag { get { return _drag; } set { _drag = value; } }
        public float angularDrag { get { return _angularDrag; } set { _angularDrag = value; } }
        public bool useGravity { get { return _useGravity; } set { _useGravity = value; } }
        public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; } }
        public Vector3 centerOfMass { get { return _centerOfMass; } set { _centerOfMass = value; } }
        public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
        public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public bool IsSleeping()
        {
            return _velocity.sqrMagnitude < SleepSqrSpeed && _angularVelocity.sqrMagnitude < SleepSqrSpeed;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _force += force; break;
                case ForceMode.Acceleration: _acceleration += force; break;
                case ForceMode.Impulse: _velocityChange += force / _mass; break;
                default: _velocityChange += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        // Plain rigid-body rotation: the inertia is taken as the mass on every axis.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _torque += torque; break;
                case ForceMode.Acceleration: _angularAcceleration += torque; break;
                case ForceMode.Impulse: _angularVelocityChange += torque / _mass; break;
                default: _angularVelocityChange += torque; break;
            }
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.rotation * torque, mode);
        }

        // Pushes away from the explosion (lowered by upwardsModifier), fading linearly to the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 p = position;
            float distance = Vector3.Distance(p, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            Vector3 direction = (p - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            if (direction == Vector3.zero)
            {
                direction = Vector3.up;
            }
            float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(direction * (explosionForce * scale), mode);
        }

        // One plain step: forces and gravity, drag, then move and turn. Returns the displacement.
        internal Vector3 integrate(float dt, Vector3 gravity)
        {
            Vector3 accel = _force / _mass + _acceleration + (_useGravity ? gravity : Vector3.zero);
            _velocity = (_velocity + accel * dt + _velocityChange) * (1f / (1f + _drag * dt));
            _angularVelocity = (_angularVelocity + (_torque / _mass + _angularAcceleration) * dt + _angularVelocityChange) * (1f / (1f + _angularDrag * dt));
            _angularVelocity = Vector3.ClampMagnitude(_angularVelocity, MaxAngularSpeed);
            clearForces();
            Transform t = transform;
            Vector3 displacement = _velocity * dt;
            t.position += displacement;
            float angularSpeed = _angularVelocity.magnitude;
            if (angularSpeed > 0f)
            {
                t.rotation = Quaternion.AngleAxis(angularSpeed * dt * Mathf.Rad2Deg, _angularVelocity) * t.rotation;
            }
            return displacement;
        }

        internal void clearForces()
        {
            _force = _acceleration = _velocityChange = Vector3.zero;
            _torque = _angularAcceleration = _angularVelocityChange = Vector3.zero;
        }
    }
}
