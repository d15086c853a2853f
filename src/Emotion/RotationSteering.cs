/*
 * Stateless 2D steering helpers working in the xy plane, with z as the rotation axis. They cover
 * turning a transform, speed limiting, seek and arrive forces, repulsion from nearby rigidbodies,
 * surface avoidance and angle conversions in radians. SteeringForces repeats every helper except
 * RotateTowards as a separate copy, so a change here does not reach it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Emotion
{
    public static class RotationSteering
    {
        public static void RotateTowards(Vector2 direction, Transform transform, float blend)
        {
            direction.Normalize();
            // A normalised vector has squared length 1 unless the input was zero or tiny, so this
            // check only skips such input.
            if (direction.sqrMagnitude > 0.001f)
            {
                float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                // LerpAngle takes the shorter way round: blend 1 snaps to the target and 0 keeps
                // the current angle. Any rotation about x and y is discarded.
                float angle = Mathf.LerpAngle(transform.rotation.eulerAngles.z, targetAngle, blend);
                transform.rotation = Quaternion.Euler(0f, 0f, angle);
            }
        }

        /// <summary>
        /// Caps target at maxValue and limits only increases. Current 2, target 10, maxValue 8,
        /// maxDelta 1 gives 3, while target 1 returns 1 at once.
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
            // Negative radii make both checks in ArriveForce fall through, so any nonzero offset
            // gets full maxSpeed.
            return ArriveForce(position, target, -1f, -1f, maxSpeed);
        }

        public static Vector3 ArriveForce(Vector3 position, Vector3 target, float stopRadius, float slowRadius, float maxSpeed)
        {
            Vector3 toTarget = target - position;
            toTarget.z = 0f;

            float distance = toTarget.magnitude;
            if (distance < stopRadius)
            {
                return Vector3.zero;
            }

            // Linear slow-down inside slowRadius: maxSpeed 10, slowRadius 4 and distance 2 give
            // speed 5.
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
                // Equals strength when the bodies just touch (distance = radius + obstacleRadius)
                // and falls linearly to 0 at range. Unlike ArriveForce, z is kept.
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
                // Same range test RepulsionForce applies, done first so out-of-range bodies skip
                // the collider lookup. Each in-range body needs a SphereCollider.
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

            // When the heading is almost parallel to the normal, adds (-normal.y, normal.x,
            // normal.z), the normal with its xy part turned a quarter, so the target moves
            // sideways instead of straight back.
            if (Vector3.Cross(direction, normal).magnitude < 0.005f)
            {
                target += new Vector3(-normal.y, normal.x, normal.z);
            }

            return target;
        }

        public static float GetScaledRadius(Transform transform)
        {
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
                // Index 0 is the main ray and the rest are side rays; the first hit in array order
                // is returned, not the nearest one.
                float length = i == 0 ? mainLength : sideLength;
                Debug.DrawLine(origin, origin + directions[i] * length);

                RaycastHit rayHit;
                if (Physics.Raycast(origin, directions[i], out rayHit, length))
                {
                    found = true;
                    hit = rayHit;
                    break;
                }
            }

            return found;
        }

        public static float VectorToAngle(Vector3 vector)
        {
            return Mathf.Atan2(vector.y, vector.x);
        }

        public static Vector3 AngleToVector(float angle)
        {
            return new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
        }
    }
}
