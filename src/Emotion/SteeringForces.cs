/*
 * Same stateless xy-plane steering helpers as RotationSteering, except that turning applies a
 * torque to a Rigidbody through ApplyAlignTorque instead of setting a rotation. The two classes
 * are separate copies, so a change to one does not carry over to the other.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Emotion
{
    public static class SteeringForces
    {
        /// <summary>
        /// After Normalize, a nonzero vector has squared length 1, so the check only filters out
        /// zero or tiny input. The torque about z turns the body's heading (its x axis, as in
        /// RotationSteering.RotateTowards) the shorter way to the direction, in proportion to the
        /// angle left and to speed, scaled by frame time.
        /// </summary>
        public static void ApplyAlignTorque(Vector2 direction, Rigidbody body, float speed)
        {
            direction.Normalize();
            if (direction.sqrMagnitude > 0.001f)
            {
                float turn = Mathf.DeltaAngle(body.transform.rotation.eulerAngles.z, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
                body.AddTorque(new Vector3(0f, 0f, turn * Mathf.Deg2Rad * speed * Time.deltaTime));
            }
        }

        /// <summary>
        /// Clamps target to maxValue, then caps only upward steps at maxDelta; any step down lands
        /// on target. Example: 0 toward 5 with maxDelta 2 gives 2.
        /// </summary>
        public static float MoveTowardsClamped(float current, float target, float maxValue, float maxDelta)
        {
            if (target > maxValue)
            {
                target = maxValue;
            }

            float delta = target - current;
            if (delta > maxDelta)
            {
                delta = maxDelta;
                current += delta;
            }
            else
            {
                current = target;
            }

            return current;
        }

        public static Vector3 SteerDirection(Vector3 position, Vector3 target, float maxSpeed)
        {
            // Radii of -1 disable stopping and slowing, so this seeks at maxSpeed. At zero offset
            // Normalize leaves a zero vector, so the force is zero.
            return ArriveForce(position, target, -1f, -1f, maxSpeed);
        }

        public static Vector3 ArriveForce(Vector3 position, Vector3 target, float stopRadius, float slowRadius, float maxSpeed)
        {
            Vector3 toTarget = target - position;
            toTarget.z = 0f;

            float distance = toTarget.magnitude;
            // Inside stopRadius there is no force. The offset is flattened to xy first, so height
            // differences do not count.
            if (distance < stopRadius)
            {
                return Vector3.zero;
            }

            // Between stopRadius and slowRadius, speed scales with distance, e.g. distance 1 with
            // slowRadius 5 gives a fifth of maxSpeed.
            float speed = distance > slowRadius ? maxSpeed : maxSpeed * (distance / slowRadius);

            toTarget.Normalize();
            toTarget *= speed;
            return toTarget;
        }

        public static Vector3 RepulsionForce(Vector3 position, float radius, Vector3 obstacle, float obstacleRadius, float range, float strength)
        {
            Vector3 away = position - obstacle;
            float distance = away.magnitude;

            if (distance < range)
            {
                // At range the force is 0. At contact, where distance equals radius plus
                // obstacleRadius, it is exactly strength, and any closer it exceeds strength.
                float force = strength * (range - distance) / (range - radius - obstacleRadius);
                away.Normalize();
                return away * force;
            }

            return Vector3.zero;
        }

        public static Vector3 SumRepulsion(Vector3 position, float radius, ICollection<Rigidbody> bodies, float range, float strength)
        {
            Vector3 total = Vector3.zero;

            foreach (Rigidbody body in bodies)
            {
                // This pre-check matches RepulsionForce's own range test and spares
                // GetScaledRadius for distant bodies.
                if ((position - body.position).magnitude < range)
                {
                    total += RepulsionForce(position, radius, body.position, GetScaledRadius(body.transform), range, strength);
                }
            }

            return total;
        }

        public static Vector3 AvoidFromHit(Vector3 direction, RaycastHit hit, float distance)
        {
            return OffsetFromSurface(direction, hit.point, hit.normal, distance);
        }

        public static Vector3 OffsetFromSurface(Vector3 direction, Vector3 point, Vector3 normal, float distance)
        {
            Vector3 target = point + normal * distance;

            // A direction nearly parallel to the normal means a head-on approach, so adding the
            // quarter-turned normal shifts the target to one side.
            if (Vector3.Cross(direction, normal).magnitude < 0.005f)
            {
                target += new Vector3(-normal.y, normal.x, normal.z);
            }

            return target;
        }

        public static float GetScaledRadius(Transform transform)
        {
            // Each body passed in needs a SphereCollider, whose radius is scaled by the largest
            // localScale axis.
            SphereCollider sphere = transform.GetComponent<SphereCollider>();
            Vector3 scale = transform.localScale;
            return Mathf.Max(scale.x, scale.y, scale.z) * sphere.radius;
        }

        public static bool RaycastAlongPath(Vector3 origin, Vector3[] directions, float mainLength, float sideLength, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            bool found = false;

            for (int i = 0; i < directions.Length; i++)
            {
                // The first direction uses mainLength and the others use sideLength. Every ray
                // cast is drawn for debugging, up to the first hit.
                float length = i == 0 ? mainLength : sideLength;
                Debug.DrawLine(origin, origin + directions[i] * length);

                RaycastHit rayHit;
                if (Physics.Raycast(origin, directions[i], out rayHit, length))
                {
                    found = true;
                    hit = rayHit;
                    // Stops at the first direction that hits, so earlier directions take priority
                    // over closer hits later in the array.
                    break;
                }
            }

            return found;
        }

        public static float VectorToAngle(Vector3 vector)
        {
            // Angle in radians from the +x axis, the inverse of AngleToVector.
            return Mathf.Atan2(vector.y, vector.x);
        }

        public static Vector3 AngleToVector(float angle)
        {
            return new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
        }
    }
}
