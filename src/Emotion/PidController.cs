/*
 * PID controller over Vector3 errors. The integral and the last error persist between calls, so
 * one instance must track one signal.
 */
using UnityEngine;

namespace Emotion
{
    public class PidController
    {
        public float pFactor;
        public float iFactor;
        public float dFactor;

        private Vector3 integral;
        private Vector3 lastError;

        public PidController(float pFactor, float iFactor, float dFactor)
        {
            this.pFactor = pFactor;
            this.iFactor = iFactor;
            this.dFactor = dFactor;
        }

        public Vector3 update(Vector3 currentError, float timeFrame)
        {
            integral += currentError * timeFrame;
            // lastError starts at zero, so the first derivative is the whole error divided by
            // timeFrame, which must be nonzero.
            Vector3 derivative = (currentError - lastError) / timeFrame;
            lastError = currentError;
            return currentError * pFactor + integral * iFactor + derivative * dFactor;
        }
    }
}
