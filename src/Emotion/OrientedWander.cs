/*
 * Produces a wander point that drifts smoothly. An angle built up from random steps times
 * myWanderRate is measured from the agent's orientation in radians. That angle places a point on a
 * circle of myWanderRadius, centred myWanderOffset ahead of the agent.
 */
using ni.utils.math;
using UnityEngine;

namespace Emotion
{
    public class OrientedWander
    {
        private float myWanderOrientation;
        private float myWanderOffset = 1.5f;
        private float myWanderRadius = 4f;
        private float myWanderRate = 0.4f;

        public OrientedWander(float radius, float offset, float rate, float orientation = 0f)
        {
            myWanderRadius = radius;
            myWanderOrientation = orientation;
            myWanderOffset = offset;
            myWanderRate = rate;
        }

        public Vector3 ComputeWanderPosition(Vector3 position, float orientation)
        {
            // The drift persists between calls, so the target turns gradually instead of jumping.
            myWanderOrientation += NIMathUtils.randomBinomial() * myWanderRate;
            float targetOrientation = myWanderOrientation + orientation;

            return position
                   + RotationSteering.AngleToVector(orientation) * myWanderOffset
                   + RotationSteering.AngleToVector(targetOrientation) * myWanderRadius;
        }
    }
}
