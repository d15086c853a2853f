/*
 * Picks wander points ahead of an agent. A target kept on a circle of myWanderRadius in the xy
 * plane jitters randomly each frame, and the circle sits myWanderDistance along the heading. Call
 * RandomizeTarget first, otherwise the first jitter starts from the zero vector.
 */
using UnityEngine;

namespace Emotion
{
    public class JitterWander
    {
        private Vector3 myWanderTarget;
        private float myWanderRadius = 1.2f;
        private float myWanderDistance = 2f;
        private float myWanderJitter = 40f;

        public JitterWander(float radius, float distance, float jitter)
        {
            myWanderRadius = radius;
            myWanderDistance = distance;
            myWanderJitter = jitter;
        }

        public void RandomizeTarget()
        {
            float angle = Random.value * 2f * Mathf.PI;
            myWanderTarget = new Vector3(myWanderRadius * Mathf.Cos(angle), myWanderRadius * Mathf.Sin(angle), 0f);
        }

        public Vector3 ComputeJitterWander(Vector3 position, Vector3 heading, float deltaTime)
        {
            float jitter = myWanderJitter * deltaTime;

            // The nudge on each axis is at most jitter times deltaTime, e.g. 40 × 0.016 = 0.64.
            // Renormalising then snaps the target back onto the circle.
            myWanderTarget += new Vector3(Random.Range(-1f, 1f) * jitter, Random.Range(-1f, 1f) * jitter, 0f);
            myWanderTarget.Normalize();
            myWanderTarget *= myWanderRadius;

            return position + heading * myWanderDistance + myWanderTarget;
        }
    }
}
