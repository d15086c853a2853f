/*
 * Emotional state as pleasure, arousal and dominance, stored in the x, y and z of a Vec3. Combine
 * adds values in tangent space so results stay within [-1, 1], and Magnitude uses NormMath so it
 * stays below √3.
 */
using ni.utils.math;

namespace Emotion
{
    public class PadVector
    {
        /// <summary>
        /// Maps an atan result back into the [-1, 1] range.
        /// </summary>
        private const double _2_DIV_PI = 2d / System.Math.PI ;
        readonly Vec3 myData = new Vec3();

        #region Public methods

        public PadVector(double gamma = 0d, double beta = 0d, double alpha = 0d)
        {
            myData.set(gamma, beta, alpha);
        }

        public PadVector(PadVector other)
        {
            CopyFrom(other);
        }

        public void Set(double gamma = 0d, double beta = 0d, double alpha = 0d)
        {
            myData.set(gamma, beta, alpha);
        }

        public void CopyFrom(PadVector other)
        {
            myData.set(other.Pleasure(), other.Arousal(), other.Dominance());
        }

        #endregion
        
        #region Getters

        public double Pleasure()
        {
            return myData.getX();
        }

        public double Arousal()
        {
            return myData.getY();
        }

        public double Dominance()
        {
            return myData.getZ();
        }

        public Vec3 Vector()
        {
            return myData;
        }
        
        #endregion

        public double DistanceSquared(PadVector other)
        {
            return VectorMath.distanceSqr(myData, other.myData);
        }

        /// <summary>
        /// With no result, the vector rescales itself in place and returns itself, so
        /// ToPad().Scale(a).Scale(b) multiplies one vector by a·b. A shared instance must be copied
        /// before scaling.
        /// </summary>
        public PadVector Scale(double scalar, PadVector result = null)
        {
            if (result == null)
            {
                result = this;
            }

            double gamma = result.Pleasure() * scalar;
            double beta = result.Arousal() * scalar;
            double alpha = result.Dominance() * scalar;

            result.myData.set(gamma, beta, alpha);
            return result;
        }

        public double Magnitude()
        {
            return NormMath.EuclideanNorm(Pleasure(), Arousal(), Dominance());
        }

        /// <summary>
        /// For each axis, maps each value v to tan(v·π/2), adds the two, and maps back with
        /// (2/π)·atan. Example: 0.5 and 0.5 give tan values 1 + 1 = 2, which maps back to about
        /// 0.705, and 0 is the identity. All three axes are computed before result is written, so
        /// result may be this or other, as ProcessEvent uses it.
        /// </summary>
        public PadVector Combine(PadVector other, PadVector result)
        {
            double gammaTanh = _2_DIV_PI * System.Math.Atan( System.Math.Tan(Pleasure() * System.Math.PI / 2d) 
                                                             + System.Math.Tan(other.Pleasure() * System.Math.PI / 2d)) ;
            
            double betaTanh = _2_DIV_PI * System.Math.Atan( System.Math.Tan(Arousal() * System.Math.PI / 2d) 
                                                            + System.Math.Tan(other.Arousal() * System.Math.PI / 2d)) ;
            
            double alphaTanh = _2_DIV_PI * System.Math.Atan( System.Math.Tan(Dominance() * System.Math.PI / 2d) 
                                                             + System.Math.Tan(other.Dominance() * System.Math.PI / 2d)) ;

            // A null result allocates a new vector instead of writing into an existing one.
            if (result == null)
            {
                result = new PadVector(gammaTanh, betaTanh, alphaTanh);
            }
            else
            {
                result.myData.set(gammaTanh, betaTanh, alphaTanh);
            }

            return result;
        }
        
        public override string ToString()
        {
            return "PAD[pleasure=" + Pleasure() + ", arousal=" + Arousal() + ", dominance=" + Dominance() + "]";
        }
    }
}
