/*
 * Squashing norms that keep PAD magnitudes bounded.
 */
using System;

namespace Emotion
{
    public static class NormMath
    {
        /// <summary>
        /// tanh(v·π/2) squared lies in [0, 1); for v = 1 it is about 0.917² ≈ 0.84. EuclideanNorm
        /// of n values therefore stays below √n, and it is 0 when given no values.
        /// </summary>
        public static double SquaredTanh(double value)
        {
            double thanValue = Math.Tanh(value * Math.PI / 2d);
            return thanValue * thanValue;
        }

        public static double EuclideanNorm(params double[] values)
        {
            double acc = 0d;
            for (int i = 0; i < values.Length; i++)
            {
                acc += SquaredTanh(values[i]);
            }
            return Math.Sqrt(acc);
        }
    }
}
