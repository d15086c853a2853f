/*
 * Catalogue of appraisal kinds, each a fixed instance that holds a five-trait Personality as its
 * influence profile. The static initializers run in declaration order and hand out sequential IDs,
 * so Undefined is 0 and Hate is 24. Once the type is initialised, GetNextId reports 25, the number
 * of instances created. ComputeSimilarity scores any personality against one instance's profile.
 */
using Agents;
using ni.utils.math;

namespace Emotion
{
    public class AppraisalType
    {
        
        /// <summary>
        /// This must stay declared above the instances. Static initializers run in text order, so
        /// moving it below them would reset the counter to 0 after the IDs were already handed out.
        /// </summary>
        private static int next_id = 0 ;
        public static AppraisalType Undefined = new AppraisalType(new Personality(0d, 0d, 0d, 0d, 0d)) ;
        public static AppraisalType Joy = new AppraisalType(new Personality(1d, 0d, 1d, 0d, 0d)) ;
        public static AppraisalType Distress = new AppraisalType(new Personality(1d, 0d, 0d, 0d, 1d)) ;
        public static AppraisalType HappyFor = new AppraisalType(new Personality(1d, 0d, 1d, 1d, 0d)) ;
        public static AppraisalType Gloating = new AppraisalType(new Personality(1d, 1d, 0d, -1d, 1d)) ;
        public static AppraisalType Resentment = new AppraisalType(new Personality(1d, 1d, 0d, -1d, 1d)) ;
        public static AppraisalType Pity = new AppraisalType(new Personality(1d, 0d, 0d, 1d, 1d)) ;
        public static AppraisalType Hope = new AppraisalType(new Personality(0d, 0d, 1d, 0d, 0d)) ;
        public static AppraisalType Fear = new AppraisalType(new Personality(-1d, 0d, 0d, 0d, 1d)) ;
        public static AppraisalType Satisfaction = new AppraisalType(new Personality(1d, 0d, 1d, 0d, 0d)) ;
        public static AppraisalType Relief = new AppraisalType(new Personality(0d, 0d, 1d, 0d, 0d)) ;
        public static AppraisalType FearsConfirmed = new AppraisalType(new Personality(-1d, 0d, 0d, 0d, 1d)) ;
        public static AppraisalType Disappointment = new AppraisalType(new Personality(-1d, 0d, 0d, 0d, 1d)) ;
        public static AppraisalType Pride = new AppraisalType(new Personality(1d, 0d, 1d, 0d, 0d)) ;
        public static AppraisalType Admiration = new AppraisalType(new Personality(1d, 0d, 1d, 1d, 0d)) ;
        public static AppraisalType Shame = new AppraisalType(new Personality(-1d, 0d, 0d, 0d, 1d)) ;
        public static AppraisalType Reproach = new AppraisalType(new Personality(0d, 0d, 0d, -1d, 1d)) ;
        public static AppraisalType Liking = new AppraisalType(new Personality(1d, 0d, 1d, 1d, 0d)) ;
        public static AppraisalType Disliking = new AppraisalType(new Personality(0d, 0d, 0d, -1d, 1d)) ;
        public static AppraisalType Gratitude = new AppraisalType(new Personality(1d, 0d, 1d, 0d, 0d)) ;
        public static AppraisalType Anger = new AppraisalType(new Personality(0d, 0d, 0d, -1d, 1d)) ;
        public static AppraisalType Gratification = new AppraisalType(new Personality(1d, 0d, 1d, 0d, 0d)) ;
        public static AppraisalType Remorse = new AppraisalType(new Personality(1d, 0d, 0d, 0d, 1d)) ;
        public static AppraisalType Love = new AppraisalType(new Personality(1d, 0d, 1d, 1d, 0d)) ;
        public static AppraisalType Hate = new AppraisalType(new Personality(1d, 0d, 0d, -1d, 1d)) ;
        
        /// <summary>
        /// Trait weights this appraisal kind carries, set once by the constructor.
        /// </summary>
        private Personality myInfluence;

        public int ID;

        /// <summary>
        /// The constructor is private, so the static fields are the only instances and the IDs stay
        /// dense from 0.
        /// </summary>
        private AppraisalType(Personality influence)
        {
            myInfluence = influence;
            ID = next_id++;
        }

        #region Public methods

        /// <summary>
        /// Returns the ID the next instance would receive, which equals the count of instances once
        /// the type is initialised.
        /// </summary>
        public static int GetNextId()
        {
            return next_id ;
        }
        #endregion

        #region Getter

        public Personality GetInfluence()
        {
            return myInfluence;
        }
        #endregion

        /// <summary>
        /// Dot product of the five traits of other and of this influence. A pair adds when both
        /// values share a sign and subtracts when they differ, and a trait that is zero on either
        /// side adds nothing.
        /// </summary>
        public double ComputeSimilarity(Personality other)
        {
                        return other.Openness() * myInfluence.Openness() + other.Conscientiousness() * myInfluence.Conscientiousness() + other.Extroversion() * myInfluence.Extroversion() + other.Agreeableness() * myInfluence.Agreeableness() + other.Neuroticism() * myInfluence.Neuroticism();
        }
    }
}
