// Stand-in for Unity's Rigidbody (plain physics, no solver; Physics.Simulate integrates it).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Sleep here is judged only from the current speeds, with squared linear and angular speed
    /// both under 0.01; Unity reports the physics engine's sleep state, which uses the body's
    /// sleepThreshold on kinetic energy.
    /// </summary>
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
        private Vector3 _torque;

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

        /// <summary>
        /// Only the plain force form exists here, summed and divided by mass at the next integrate;
        /// Unity also takes a ForceMode for impulses, accelerations and velocity changes.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            _force += force;
        }

        public void AddRelativeForce(Vector3 force)
        {
            AddForce(transform.rotation * force);
        }

        // Plain rigid-body rotation: the inertia is taken as the mass on every axis.
        public void AddTorque(Vector3 torque)
        {
            _torque += torque;
        }

        public void AddRelativeTorque(Vector3 torque)
        {
            AddTorque(transform.rotation * torque);
        }

        // Pushes away from the explosion (lowered by upwardsModifier), fading linearly to the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f)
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
            AddForce(direction * (explosionForce * scale));
        }

        // One plain step: forces and gravity, drag, then move and turn. Returns the displacement.
        internal Vector3 integrate(float dt, Vector3 gravity)
        {
            Vector3 accel = _force / _mass + (_useGravity ? gravity : Vector3.zero);
            _velocity = (_velocity + accel * dt) * (1f / (1f + _drag * dt));
            _angularVelocity = (_angularVelocity + _torque / _mass * dt) * (1f / (1f + _angularDrag * dt));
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
            _force = _torque = Vector3.zero;
        }
    }
}
