// Stand-in for Unity's physics: BoxCollider raycasts (Physics.Raycast, RaycastHit) and a Rigidbody that moves under velocity and gravity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange = 2 }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit) { hit = default(RaycastHit); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformVector(ray.direction);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0f || tmin > maxDistance || axis < 0) return false;
            hit = new RaycastHit { collider = this, point = ray.GetPoint(tmin), distance = tmin };
            return true;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.Raycast(ray, float.PositiveInfinity, out RaycastHit h) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
            }
            return found;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        /// <summary>
        /// angularDrag and maxAngularVelocity are fixed at Unity's default values here, while Unity
        /// lets scripts set both.
        /// </summary>
        public float angularDrag { get; } = 0.05f;
        public float maxAngularVelocity { get; } = 7f;

        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += force; }
        public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity = Vector3.ClampMagnitude(angularVelocity + torque, maxAngularVelocity); }

        /// <summary>
        /// Bodies move only under velocity and gravity, once per frame by Time.deltaTime, and pass
        /// through every collider; Unity steps physics at a fixed timestep and resolves contacts.
        /// </summary>
        internal static void Simulate(List<Component> components)
        {
            float dt = Time.deltaTime;
            if (dt <= 0f) return;
            foreach (Component c in components.ToArray())
            {
                if (!(c is Rigidbody rb) || rb.destroyed || rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += Physics.gravity * dt;
                if (rb.angularDrag > 0f) rb.angularVelocity *= Math.Max(0f, 1f - dt * rb.angularDrag);
                Transform t = rb.transform;
                t.position += rb.velocity * dt;
                Vector3 w = rb.angularVelocity;
                float speed = w.magnitude;
                if (speed > 0f) t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * t.rotation;
            }
        }
    }
}
