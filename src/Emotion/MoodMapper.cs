/*
 * Maps a PAD vector to one of eight moods by the sign of each axis; exact zero on all three axes
 * gives Neutral.
 */
using ni.ai.emotions;

namespace Emotion
{
    public static class MoodMapper
    {
        private static MoodTypeEnum[] MOOD_TYPES = new MoodTypeEnum[]
        {
            MoodTypeEnum.Neutral,
            MoodTypeEnum.Exuberant,
            MoodTypeEnum.Dependent,
            MoodTypeEnum.Relaxed,
            MoodTypeEnum.Docile,
            MoodTypeEnum.Hostile,
            MoodTypeEnum.Anxious,
            MoodTypeEnum.Disdainful,
            MoodTypeEnum.Bored
        };

        public static MoodTypeEnum GetMoodType(PadVector pad)
        {
            double gamma = pad.Pleasure();
            double beta = pad.Arousal();
            double alpha = pad.Dominance();

            if (gamma == 0d && beta == 0d && alpha == 0d)
            {
                return MoodTypeEnum.Neutral ;
            }

            // Negative pleasure adds 4, negative arousal adds 2 and negative dominance adds 1, and
            // the final +1 skips Neutral; zero counts as positive. Example: (-0.3, 0.2, -0.1)
            // gives 4 + 1 = 5, so index 6, Anxious.
            int moodPos = 0 ;

            moodPos = (gamma < 0d) ? 4 : moodPos ;
            moodPos = (beta < 0d) ? moodPos + 2 : moodPos ;
            moodPos = (alpha < 0d) ? moodPos + 1 : moodPos ;

            return MOOD_TYPES[moodPos + 1] ;
        }
    }
}
