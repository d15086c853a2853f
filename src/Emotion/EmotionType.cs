/*
 * Named emotions, each a fixed pleasure-arousal-dominance point, with the constructor taking
 * gamma, beta, alpha in that order. ToPad hands out copies, which matters because PadVector.Scale
 * rewrites its target in place. EmotionalAgent chains ToPad(null).Scale(...), and without the copy
 * it would alter the shared constant.
 */
using ni.utils.math;

namespace Emotion
{
    public class EmotionType
    {
        public static readonly EmotionType Admiration = new EmotionType(0.5, 0.3, -0.2, "Admiration");
        public static readonly EmotionType Anger = new EmotionType(-0.51, 0.59, 0.25, "Anger");
        public static readonly EmotionType Distress = new EmotionType(-0.4, -0.2, -0.5, "Distress");
        public static readonly EmotionType Gloating = new EmotionType(0.3, -0.3, -0.1, "Gloating");
        public static readonly EmotionType Gratification = new EmotionType(0.6, 0.5, 0.4, "Gratification");
        public static readonly EmotionType Gratitude = new EmotionType(0.4, 0.2, -0.3, "Gratitude");
        public static readonly EmotionType HappyFor = new EmotionType(0.4, 0.2, 0.2, "HappyFor");
        public static readonly EmotionType Hate = new EmotionType(-0.6, 0.6, 0.3, "Hate");
        public static readonly EmotionType Joy = new EmotionType(0.4, 0.2, 0.1, "Joy");
        public static readonly EmotionType Love = new EmotionType(0.3, 0.1, 0.2, "Love");
        /// <summary>
        /// Same PAD point as Distress, just as Shame matches Remorse, so each pair differs only by
        /// name.
        /// </summary>
        public static readonly EmotionType Pity = new EmotionType(-0.4, -0.2, -0.5, "Pity");
        public static readonly EmotionType Pride = new EmotionType(0.4, 0.3, 0.3, "Pride");
        public static readonly EmotionType Remorse = new EmotionType(-0.3, 0.1, -0.6, "Remorse");
        public static readonly EmotionType Reproach = new EmotionType(-0.3, -0.1, 0.4, "Reproach");
        public static readonly EmotionType Resentment = new EmotionType(-0.2, -0.3, -0.2, "Resentment");
        public static readonly EmotionType Shame = new EmotionType(-0.3, 0.1, -0.6, "Shame");

        /// <summary>
        /// Kept private and only copied out by ToPad.
        /// </summary>
        private readonly PadVector myPadVector;
        private readonly string myName;

        private EmotionType(double gamma, double beta, double alpha, string name)
        {
            myPadVector = new PadVector(gamma, beta, alpha);
            myName = name;
        }

        /// <summary>
        /// With no buffer a new vector is allocated. With one, the values are copied into it and
        /// that same object is returned, so callers can reuse a buffer and avoid allocating.
        /// </summary>
        public PadVector ToPad(PadVector result = null)
        {
            if (result == null)
            {
                result = new PadVector(myPadVector.Pleasure(), myPadVector.Arousal(), myPadVector.Dominance());
            }
            else
            {
                result.CopyFrom(myPadVector);
            }

            return result;
        }

        /// <summary>
        /// Returns the name, which ProcessEvent's debug log prints.
        /// </summary>
        public override string ToString()
        {
            return myName;
        }
    }
}
